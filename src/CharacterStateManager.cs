/*
 * Holds one state instance per type and runs the current one. On each UpdateState, the current
 * state checks its events first; on a transition request the manager runs OutState, switches, runs
 * InState and plays the new state's animation. The current state's Update then runs, so a newly
 * entered state is updated in the same call.
 */
using System;
using System.Collections.Generic;

public class CharacterStateManager : ICharacterStateManager
{
    private ICharacterAnimeManager characterAnimeManager;


    /// <summary>
    /// 状態保持Dictionary
    /// </summary>
    private Dictionary<Type, CharacterState> stateDictionary = new Dictionary<Type, CharacterState>();
    

    public CharacterStateManager(ICharacterAnimeManager state)
    {
        characterAnimeManager = state;
    }

    /// <summary>
    /// 現在の状態
    /// </summary>
    public CharacterState CurrentState { get; private set; }

    /// <summary>
    /// 一つ前の状態
    /// </summary>
    public CharacterState LastState { get; private set; }
    

    /// <summary>
    /// 指定のステート型を取得 
    /// </summary>
    public StateType GetState<StateType>() where StateType : CharacterState
    {
        // Throws KeyNotFoundException for a type that was never added, and returns null when the
        // stored state is not a StateType, which can happen when it was registered under an
        // override key.
        return (stateDictionary[typeof(StateType)] as StateType);
    }

    /// <summary>
    /// 現在の状態をセット
    /// </summary>
    public void SetCurrentState<StateType>()
    {
        SetCurrentState(typeof(StateType));
    }
    /// <summary>
    /// 直前の状態をセット
    /// </summary>
    public void SetLastState<StateType>()
    {
        LastState = stateDictionary[typeof(StateType)];
    }
    /// <summary>
    /// 現在の状態をセット
    /// </summary>
    public void SetCurrentState(Type stateType)
    {
        // On the first call there is no previous state, so LastState keeps whatever it already
        // held.
        if (CurrentState != null)
        {
            LastState = CurrentState;
        }

        CurrentState = stateDictionary[stateType];
        CurrentState.continueCount = 0;
        CurrentState.LastState = LastState;
    }

    /// <summary>
    /// 状態の追加
    /// </summary>
    public ICharacterStateManager AddState(CharacterState state )
    {
        // Dictionary.Add throws on a duplicate key, so each type can be registered only once.
        stateDictionary.Add(state.GetType(), state);
        return this;
    }
    /// <summary>
    /// 状態の追加
    /// </summary>
    public ICharacterStateManager AddState(Type overrideType, CharacterState state)
    {
        // Lets a state be found under a type other than its own.
        stateDictionary.Add(overrideType, state);
        return this;
    }

    /// <summary>
    /// 状態更新
    /// </summary>
    public void UpdateState()
    {
        if (CurrentState == null)
        {
            return;
        }
        CheckStateChangeEvent();

        UpdateCurrentState();

    }

    /// <summary>
    /// 現在のStateの更新
    /// </summary>
    private void UpdateCurrentState()
    {
        CurrentState.Update();
        CurrentState.continueCount++;
    }

    /// <summary>
    /// ステート遷移チェック
    /// </summary>
    private void CheckStateChangeEvent()
    {
        CurrentState.CallEventCheck();

        if (CurrentState.isChangeState )
        {
            CharacterState currentState = CurrentState;

            CurrentState.OutState();

            // 直下の遷移で現在の状態が切り替わるので
            // ここで値を保持
            System.Type nextStateType = CurrentState.nextStateType;

            SetCurrentState(nextStateType );

            CurrentState.InState();

            characterAnimeManager.PlayStateAnime(nextStateType);

            // Clearing the outgoing state stops its request from firing again when it later
            // becomes current. For example, Idle requests Jump: Idle.OutState runs, Jump becomes
            // current with continueCount 0 and LastState Idle, Jump.InState and its animation run,
            // Idle is cleared, and then Jump.Update raises the count to 1.
            currentState.ClearNextState();
        }
    }

    public string CurrentStateName()
    {
        return CurrentState == null ? "None" : CurrentState.ToString();
    }
}
