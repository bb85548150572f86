/*
 * Keeps a registry of live effect objects, advances their time and animators every frame, and
 * freezes or resumes their particles and trails on pause. Effects are instantiated from a per-path
 * cache of loaded resources and wrapped in an EffectObject. The EffectObject's destroy event
 * removes it from the registry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectManager : EnumlateProcessBase {
    List<EffectObject> particleObjects = new List<EffectObject>();
    Dictionary<string, Object> effectResources = new Dictionary<string, Object>();

    public EffectManager(string processName) : base(processName) { }

    #region override function
    protected override IEnumerator Update() {
        while(true) {
            foreach(var item in particleObjects) {
                item.time += Time.deltaTime;
                foreach(var anim in item.animator) {
                    if(anim != null) {
                        anim.UpdateAnimation();
                    }
                }
            }
            yield return null;
        }
    }

    public Object LoadParticleResources(string path) {
        // Each path is loaded once; a path that fails to load stores null and keeps returning it.
        if(!effectResources.ContainsKey(path))
            effectResources[path] = Resources.Load(path);
        return effectResources[path];
    }

    protected override void OnPause() {
        foreach(var item in particleObjects) {
            SetPause(item, true);
        }
    }

    protected override void OnUnPause() {
        foreach(var item in particleObjects) {
            SetPause(item, false);
        }
    }

    static void SetPause(EffectObject item, bool isPause) {
        foreach(var particle in item.particles) {
            if(particle != null) {
                // Pause sets playback speed to 0 and resume sets it to 1, so any other playback
                // speed is not kept.
                particle.playbackSpeed = isPause ? 0 : 1;
            }
        }
        foreach(var renderer in item.trailRenderer) {
            if(renderer != null && renderer.trail != null) {
                if(isPause) {
                    // A trail is frozen by saving its fade time and setting it to float.MaxValue,
                    // so existing segments do not fade; unpause restores the saved time.
                    renderer.time = renderer.trail.time;
                    renderer.trail.time = float.MaxValue;
                } else {
                    renderer.trail.time = renderer.time;
                }
            }
        }
    }
    #endregion

    public EffectObject Add(GameObject rootObject) {
        // On an active object, AddComponent runs EffectObject.Awake at once, so its particle,
        // trail and animator lists are filled before registration.
        var effectObject = rootObject.AddComponent<EffectObject>();
        Regist(effectObject);
        return effectObject;
    }

    private void Regist(EffectObject effectObject) {
        // This subscription is what removes the entry again when the GameObject is destroyed.
        effectObject.OnDestroyEvent += EffectObjectOnDestroyEvent;
        particleObjects.Add(effectObject);
    }

    private void EffectObjectOnDestroyEvent(EffectObject obj) {
        particleObjects.Remove(obj);
    }

    public void GetRootParticle(GameObject root, ref List<ParticleSystem> list) {
        // Works depth-first, appending the root's own ParticleSystems and then each child's
        // subtree to the caller's list, which must not be null.
        list.AddRange(root.GetComponents<ParticleSystem>());
        foreach(Transform child in root.transform) {
            GetRootParticle(child.gameObject, ref list);
        }
    }

    public GameObject GetEffect(string path) {
        var resource = LoadParticleResources(path);
        var effectObject = Add(Object.Instantiate(resource) as GameObject);
        return effectObject.gameObject;
    }

    public GameObject GetEffect(string path, Vector3 pos, Quaternion rot) {
        var resource = LoadParticleResources(path);
        var effectObject = Add(Object.Instantiate(resource) as GameObject);
        effectObject.gameObject.transform.position = pos;
        effectObject.gameObject.transform.rotation = rot;
        return effectObject.gameObject;
    }

    public void RegistEffectObject(GameObject item) {
        EffectObject com = item.GetComponent<EffectObject>();
        // Reuses an existing EffectObject or adds one; the Component overload ignores anything
        // that is not an EffectObject.
        if(com == null) com = item.AddComponent<EffectObject>();
        RegistEffectObject(com);
    }
    public void RegistEffectObject(Component item) {
        if(item is EffectObject)
            Regist(item as EffectObject);
    }

    internal GameObject GetEffectFromInstanceID(int instanceID) {
        // Searches registered effects in order and returns null when none matches.
        foreach(EffectObject particle in particleObjects) {
            if(particle.gameObject.GetInstanceID() == instanceID) {
                return particle.gameObject;
            }
        }
        return null;
    }
}
