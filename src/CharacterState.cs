/*
 * Base class for one character state: a subclass requests a transition by setting nextStateType
 * during EventCheck, and the state manager reads that request, switches states and then clears it.
 */
using System;

public abstract class CharacterState
{
    /// <summary>
    /// The manager resets this to 0 when the state becomes current and increments it after each
    /// Update, so it counts the updates since entry.
    /// </summary>
    public uint continueCount;

    /// <summary>
    /// 状態が保持している遷移先を
    /// 遷移先としてよいか確実にチェック
    /// </summary>
    bool isLockStateChange = true;

    /// <summary>
    /// 遷移先クラスのType
    /// </summary>
    public Type nextStateType { get; private set; }

    /// <summary>
    /// 直前の状態
    /// </summary>
    public CharacterState LastState { get; set; }

    /// <summary>
    /// 現在の状態が遷移するかどうか
    /// </summary>
    public virtual bool isChangeState
    {
        get { return nextStateType != null; }
    }

    public void CallEventCheck()
    {
        // isLockStateChange is false only while EventCheck runs.
        isLockStateChange = false;

        EventCheck();

        isLockStateChange = true;
    }
    protected abstract void EventCheck();
    public virtual void InState()
    {

    }
    public virtual void OutState()
    {

    }
    public abstract void Update();

    /// <summary>
    /// 遷移先ステートのセット
    /// </summary>
    protected void SetNextState<StateClassType>() where StateClassType : CharacterState
    {
        SetNextState(typeof(StateClassType));
    }
    /// <summary>
    /// 遷移先ステートのセット
    /// </summary>
    protected void SetNextState(Type type)
    {
        nextStateType = type;
    }
    /// <summary>
    /// 遷移先ステートのクリア
    /// </summary>
    internal void ClearNextState()
    {
        nextStateType = null;
    }
}
