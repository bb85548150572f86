/*
 * Loads a fixed list of player effect prefabs and spawns them through the shared EffectManager.
 * InitializeModule is a two-step state machine. The first call starts an asynchronous Resources
 * load for each path and returns false. Later calls return true only once every request has
 * finished. Each path is registered under its last segment, so the spawn methods take a short name
 * such as "pl_jump_o". They turn it back into the full path and ask EffectManager.GetEffect for an
 * instance. The variants differ in where the object is parented and how it is placed and rotated.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerEffectManager : PlayerModuleBase
{
    private enum InitSeq
    {
        LoadResouce,
        LoadWait,
    }

    /// <summary>
    /// Selects what the next InitializeModule call does; it moves to LoadWait after the loads are
    /// started and never goes back.
    /// </summary>
    InitSeq initSeq = InitSeq.LoadResouce;

    private EffectManager particleManager;

    /// <summary>
    /// The file name after the last '/' becomes the lookup key. Two entries with the same final
    /// segment would share one key, and the later one would win.
    /// </summary>
    List<string> effectPath = new List<string>
    {
        "Prefabs/Effect/Player/pl_footstep_o",
        "Prefabs/Effect/Player/pl_stock_s_o",
        "Prefabs/Effect/Player/pl_stock_m_o",
        "Prefabs/Effect/Player/pl_stock_l_o",
        "Prefabs/Effect/Player/pl_jump_o",
        "Prefabs/Effect/Player/pl_landing_o",
        "Prefabs/Effect/Player/pl_attack_land_o",
        "Prefabs/Effect/Player/pl_attack_land_down_o",
        "Prefabs/Effect/Player/pl_attack_land_up_o",
        "Prefabs/Effect/Player/pl_attack_move_o",
        "Prefabs/Effect/Player/pl_attack_air_o",
        "Prefabs/Effect/Player/pl_attack_air_down_o",
        "Prefabs/Effect/Player/pl_attack_air_up_o",
        "Prefabs/Effect/Player/pl_attack_trail_o",
        "Prefabs/Effect/Player/pl_blade_ss",
        "Prefabs/Effect/Player/pl_blade_s",
        "Prefabs/Effect/Player/pl_blade_m",
        "Prefabs/Effect/Player/pl_blade_l",
        "Prefabs/Effect/Player/pl_blade_air_ss",
        "Prefabs/Effect/Player/pl_blade_air_s",
        "Prefabs/Effect/Player/pl_blade_air_m",
        "Prefabs/Effect/Player/pl_blade_air_l",
        "Prefabs/Effect/Player/pl_javelin_shoot_o",
        "Prefabs/Effect/Player/pl_javelin_trail_o",
        "Prefabs/Effect/Player/pl_javelin_corrupt_o",
        "Prefabs/Effect/Player/pl_javelin_hit_o",
        "Prefabs/Effect/Player/pl_drill_shoot_o",
        "Prefabs/Effect/Player/pl_drill_fire_o",
        "Prefabs/Effect/Player/pl_drill_corrupt_o",
        "Prefabs/Effect/Player/pl_drill_digging_o",
        "Prefabs/Effect/Player/pl_lock_s_o",
        "Prefabs/Effect/Player/pl_lock_m_o",
        "Prefabs/Effect/Player/pl_lock_l_o",
        "Prefabs/Effect/Player/pl_lock_landing_s_o",
        "Prefabs/Effect/Player/pl_lock_landing_m_o",
        "Prefabs/Effect/Player/pl_lock_landing_l_o",
        "Prefabs/Effect/Player/katamari_ss_00",
        "Prefabs/Effect/Player/pl_recall_o",
        "Prefabs/Effect/Player/pl_damage_o",
        "Prefabs/Busou/katamari_s_00",
        "Prefabs/Busou/katamari_m_00",
        "Prefabs/Busou/katamari_l_00",
        "Prefabs/Effect/Player/pl_stock_rubber_s_o",
        "Prefabs/Effect/Player/pl_stock_rubber_m_o",
        "Prefabs/Effect/Player/pl_stock_rubber_l_o",

        "Prefabs/Effect/Player/pl_attack_trail_ss_o",
        "Prefabs/Effect/Player/pl_attack_trail_s_o",
        "Prefabs/Effect/Player/pl_attack_trail_m_o",
        "Prefabs/Effect/Player/pl_attack_trail_l_o",
    };
    /// <summary>
    /// Kept only so LoadWait can poll isDone on each pending request.
    /// </summary>
    Dictionary<string, ResourceRequest> effectResources = new Dictionary<string, ResourceRequest>();
    /// <summary>
    /// Maps a short name back to the full path, which is what GetEffect receives.
    /// </summary>
    Dictionary<string, string> effectResourcesPath = new Dictionary<string, string>();

    public PlayerEffectManager(Player player, EffectManager particleManager)
        :base(player)
    {
        this.particleManager = particleManager;
    }

    public override bool InitializeModule()
    {
        switch (initSeq)
        {
            case InitSeq.LoadResouce:
                foreach (string p in effectPath)
                {
                    // For "Prefabs/Busou/katamari_s_00", LastIndexOf finds the slash before
                    // "katamari_s_00", and Remove(0, index + 1) leaves exactly that name.
                    int index = p.LastIndexOf('/');
                    string name = p.Remove(0, index + 1);
                    effectResources[name] = Resources.LoadAsync(p);
                    effectResourcesPath[name] = p;
                }
                // The switch then breaks to the final return false, so the first call never
                // reports completion.
                initSeq = InitSeq.LoadWait;
                break;
            case InitSeq.LoadWait:
                foreach (var r in effectResources.Values)
                {
                    // One unfinished request is enough to report not-ready, and the caller has to
                    // call again on a later frame.
                    if (r.isDone == false)
                    {
                        return false;
                    }
                }
                // Also reached at once if the path list is empty.
                return true;
        }
        return false;
    }

    public GameObject Instantiate(string name)
    {
        // The Dictionary indexer throws KeyNotFoundException for a name that is not in the list,
        // so every spawn method needs a registered name.
        GameObject obj = particleManager.GetEffect(effectResourcesPath[name], Vector3.zero, Quaternion.identity);
        return obj;
    }

    public GameObject Instantiate(string name, Vector3 position)
    {
        GameObject obj = particleManager.GetEffect(effectResourcesPath[name], position, Quaternion.identity);
        return obj;
    }

    public GameObject InstantiateChrDir(string name, Transform parent)
    {
        // Yaw is 0 when facing right and 180 otherwise, which mirrors the effect to match the
        // player's facing.
        Quaternion rot = Quaternion.Euler(0f, this.Player.FrontDir == CharacterBase.Dir.Right ? 0 : 180, 0f);
        GameObject obj = particleManager.GetEffect(effectResourcesPath[name]);
        // The effect is attached under Player.EffectRoot. With worldPositionStays false the local
        // values are kept, and zeroing localPosition puts it at that root's origin.
        obj.transform.SetParent(Player.EffectRoot.transform, false);
        obj.transform.localPosition = Vector3.zero;
        // This is world rotation and is set after parenting, so facing does not depend on the
        // parent's own rotation.
        obj.transform.rotation = rot;
        return obj;
    }

    public GameObject InstantiateInChildDir(string name, Transform parent)
    {
        Quaternion rot = Quaternion.Euler(0f, this.Player.FrontDir == CharacterBase.Dir.Right ? 0 : 180, 0f);
        GameObject obj = particleManager.GetEffect(effectResourcesPath[name]);
        // Same as InstantiateChrDir except the effect is attached to the given parent.
        obj.transform.SetParent(parent, false);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.rotation = rot;
        return obj;
    }

    public GameObject InstantiateInChild(string name, Transform parent)
    {
        // Keeps whatever rotation GetEffect returned, relative to the new parent.
        GameObject obj = particleManager.GetEffect(effectResourcesPath[name]);
        obj.transform.SetParent(parent, false);
        obj.transform.localPosition = Vector3.zero;
        return obj;
    }

    public GameObject InstantiateInChild(string name, Transform parent, Quaternion rot)
    {
        GameObject obj = particleManager.GetEffect(effectResourcesPath[name]);
        obj.transform.SetParent(parent, false);
        obj.transform.localPosition = Vector3.zero;
        // World rotation, applied after the object is positioned at the parent's origin.
        obj.transform.rotation = rot;
        return obj;
    }

    public GameObject Instantiate(string name, Vector3 position, Quaternion rotation)
    {
        GameObject obj = particleManager.GetEffect(effectResourcesPath[name], position, rotation);
        return obj;
    }

    /// <summary>
    /// There is nothing to do per frame; the effects are owned by EffectManager once they are
    /// spawned.
    /// </summary>
    public override void UpdateModule() { }
}
