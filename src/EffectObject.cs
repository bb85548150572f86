/*
 * Gathers an effect's particle systems, trail renderers and animators once in Awake, including
 * inactive children. It raises a destroy notification for whoever registered it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EffectObject : MonoBehaviour {
    public class TrailRendererData {
        public TrailRenderer trail;
        /// <summary>
        /// The original trail fade time, kept so a pause can restore it.
        /// </summary>
        public float time;
    }

    public event Action<EffectObject> OnDestroyEvent;
    public float time;

    public List<ParticleSystem> particles;
    public List<AnimatorObject> animator;
    public List<TrailRendererData> trailRenderer;

    void Awake() {
        animator = new List<AnimatorObject>();

        particles = new List<ParticleSystem>(GetComponentsInChildren<ParticleSystem>(true));
        trailRenderer = new List<TrailRendererData>();
        var trails = GetComponentsInChildren<TrailRenderer>(true);
        foreach(var trail in trails) {
            var data = new TrailRendererData();
            data.trail = trail;
            data.time = trail.time;
            trailRenderer.Add(data);
        }
        var animators = new List<Animator>(GetComponentsInChildren<Animator>(true));
        foreach(var item in animators) {
            var anim = item.gameObject.GetComponent<AnimatorObject>();
            // Every Animator gets an AnimatorObject, reusing one already on the same GameObject,
            // and that AnimatorObject is initialized with the Animator.
            if(anim == null) anim = item.gameObject.AddComponent<AnimatorObject>();
            anim.Initialize(item);
            animator.Add(anim);
        }
    }

    void OnDestroy() {
        if(OnDestroyEvent != null) OnDestroyEvent(this);
    }
}
