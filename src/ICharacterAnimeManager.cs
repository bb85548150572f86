using System;
using UnityEngine;

/// <summary>
/// What the states and the state manager ask of a character's animation.
/// </summary>
public interface ICharacterAnimeManager
{
    float Speed { get; set; }

    void AddStatePairAnime(Type stateType, string animeName);
    void PlayStateAnime(Type stateType);
    void PlayAnime(Type stateType);
    AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex = 0);
    bool IsEndNowStateAnime(CharacterBase cb, int layerIndex = 0);
}
