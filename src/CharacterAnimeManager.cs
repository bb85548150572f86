/*
 * Maps character state types to animation names and drives an IAnimatorObject from them. States
 * are registered with AddStatePairAnime, then PlayStateAnime or PlayAnime(Type) looks up the name
 * and plays it. IsEndNowStateAnime tells whether the animation for the character's current state
 * has finished. Float parameters and playback speed are passed to the animator, and those calls
 * are skipped when the manager was built with a null animator.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class CharacterAnimeManager : CharacterModuleBase, ICharacterAnimeManager
{
    public struct StatePairName
    {
        public System.Type stateType;
        public string animeName;
    }

    IAnimatorObject animator;

    /// <summary>
    /// Keyed by state Type; registering the same type again replaces its name, and a type with no
    /// entry plays nothing.
    /// </summary>
    protected Dictionary<System.Type, string> statePairAnimeName = new Dictionary<Type, string>();

    public CharacterAnimeManager(IAnimatorObject rootAnimator)
    {
        animator = rootAnimator;
    }

    /// <summary>
    /// Throws KeyNotFoundException for an unregistered type, which is why the callers here check
    /// ContainsKey first.
    /// </summary>
    protected virtual string GetStateName(System.Type type)
    {
        return statePairAnimeName[type];
    }

    public override bool InitializeModule()
    {

        return true;
    }

    public override void UpdateModule()
    {

    }

    // ステートごとに再生するアニメーション名を登録する.
    public virtual void AddStatePairAnime(Type stateType, string animeName)
    {
        statePairAnimeName[stateType] = animeName;
    }
    public void AddStatePairAnime(StatePairName pairData)
    {
        AddStatePairAnime(pairData.stateType, pairData.animeName);
    }


    // ステートごとに指定したアニメーションステートを再生する.
    public virtual void PlayStateAnime(Type stateType)
    {
        PlayAnime(stateType);
    }
    public void PlayAnime(Type stateType)
    {
        if(statePairAnimeName.ContainsKey(stateType)) {
            PlayAnime(GetStateName(stateType));
        }
    }
    /// <summary>
    /// Returns without playing when the manager was built with a null animator.
    /// </summary>
    public virtual void PlayAnime(string animeName)
    {
        if(animator == null) {
            return;
        }
        animator.Play(animeName, 0);
    }
    // 現在のアニメステートを取得する.
    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex = 0)
    {
        return animator.GetCurrentAnimatorStateInfo(layerIndex);
    }

    public bool IsEndCurrentAnimatorState(int layerIndex = 0)
    {
        return animator.IsEndCurrentAnimatorState(layerIndex);
    }
    // 今のアニメが終了しているか.
    public bool IsEndNowStateAnime(CharacterBase cb, int layerIndex = 0)
    {
        // True only when the current state has a registered name, the animator's current state
        // matches that name and the animator reports it as ended, so an animation left over from a
        // previous state is not mistaken for this one's end; an unregistered state gives false.
        var state = animator.GetCurrentAnimatorStateInfo(layerIndex);
        if(statePairAnimeName.ContainsKey(cb.CurrentState)) {
            var animeName = GetStateName(cb.CurrentState);
            bool isStateEnd = state.IsName(animeName);
            bool isAnimeEnd = animator.IsEndCurrentAnimatorState();
            return isStateEnd && isAnimeEnd;
        }
        return false;
    }

    public void SetFloat(int id, float value)
    {
        if(animator != null) {
            animator.SetFloat(id, value);
        }
    }
    public void SetFloat(string name, float value)
    {
        if(animator != null) {
            animator.SetFloat(name, value);
        }
    }

    public void SetFloat(int id, float value, float dampTime, float deltaTime)
    {
        if(animator != null) {
            animator.SetFloat(id, value, dampTime, deltaTime);
        }
    }
    public void SetFloat(string name, float value, float dampTime, float deltaTime)
    {
        if(animator != null) {
            animator.SetFloat(name, value, dampTime, deltaTime);
        }
    }

    // animatorの再生速度取得・設定.
    public float Speed
    {
        get
        {
            // Reports 1 when there is no animator, and in that case the setter drops the value.
            return animator != null ? animator.Speed : 1f;
        }
        set
        {
            if(animator != null) {
                animator.Speed = value;
            }
        }
    }
}
