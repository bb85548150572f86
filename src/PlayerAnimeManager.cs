/*
 * Chooses animation clip names for player states, adding a facing suffix to names registered as
 * left/right pairs. A state's clip comes from its selector function when one is set, and otherwise
 * from the name registered for that state. In both cases ConvertLRAnimeName appends "_L" or "_R"
 * only for names marked in enableLR.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PlayerAnimeManager : CharacterAnimeManager
{
    CharacterBase character;

    //LRで切り替えるアニメーションを名前で保管
    Dictionary<string, bool> enableLR = new Dictionary<string, bool>();

    Dictionary<Type, Func<string>> animeSelector = new Dictionary<Type, Func<string>>();

    public PlayerAnimeManager(IAnimatorObject rootAnimator, CharacterBase cb)
        : base(rootAnimator)
    {
        this.character = cb;
    }

    /// <summary>
    /// When a selector returns an empty name, nothing is played.
    /// </summary>
    public override void PlayStateAnime(Type stateType)
    {
        if (animeSelector.ContainsKey(stateType))
        {
            var animeName = animeSelector[stateType]();

            if (animeName != string.Empty)
            {
                PlayAnime(ConvertLRAnimeName(animeName));
            }
        }
        else
        {
            PlayAnime(GetStateName(stateType));
        }
    }

    /// <summary>
    /// Always adds the suffix, even for names that are not marked LR.
    /// </summary>
    public void PlayAnimeLR(string animeName)
    {
        var suffix = GetDirSuffix(character.FrontDir);
        PlayAnime(animeName + suffix);
    }

    public override void AddStatePairAnime(Type stateType, string animeName)
    {
        enableLR[animeName] = false;
        base.AddStatePairAnime(stateType, animeName);
    }

    public void AddStatePairAnimeLR(Type stateType, string animeName)
    {
        base.AddStatePairAnime(stateType, animeName);
        enableLR[animeName] = true;
    }

    public void SetStateAnimeSelector(Type stateType, Func<string> func)
    {
        animeSelector[stateType] = func;
    }

    protected override string GetStateName(Type type)
    {
        var animeName = statePairAnimeName[type];
        return ConvertLRAnimeName(animeName);
    }

    /// <summary>
    /// For example, "Idle" registered through AddStatePairAnimeLR with FrontDir Left becomes
    /// "Idle_L". A name that was never registered comes back unchanged.
    /// </summary>
    public string ConvertLRAnimeName(string animeName)
    {
        string suffix = string.Empty;
        if (enableLR.ContainsKey(animeName) && enableLR[animeName])
        {
            suffix = GetDirSuffix(character.FrontDir);
        }

        return animeName + suffix;
    }
    public static string GetDirSuffix(CharacterBase.Dir dir)
    {
        // Each facing returns its own suffix, so left and right play their own clips.
        return dir == CharacterBase.Dir.Left ? "_L" : "_R";
    }
}
