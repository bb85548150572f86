using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// キャラクター固有の入力インターフェースのベースクラス
/// </summary>
public abstract class CharacterInputInterfaceBase : ICharacterInputInterface
{
    //入力チェックを行うメソッドを登録しておいて後々はそのチェックする処理が登録されたボタンを調べる
    private Dictionary<Type, Dictionary<Enum, Func<bool>>> checkFuncTable = new Dictionary<Type, Dictionary<Enum, Func<bool>>>();

    //現在と前の入力状態を保存して後にEnumを指定して取得する
    private Dictionary<Type, Dictionary<Enum, bool>> nowInputState = new Dictionary<Type, Dictionary<Enum, bool>>();
    private Dictionary<Type, Dictionary<Enum, bool>> inputRequest = new Dictionary<Type, Dictionary<Enum, bool>>();
    private Dictionary<Type, Dictionary<Enum, bool>> oldInputState = new Dictionary<Type, Dictionary<Enum, bool>>();

    /// <summary>
    /// 指定したEnumの入力状態のキーを追加する
    /// </summary>
    /// <typeparam name="InputType"></typeparam>
    /// <param name="buttonType"></param>
    private void AddInterFaceKey<InputType>(Enum buttonType)
    {
        if (!checkFuncTable.ContainsKey(typeof(InputType)))
            checkFuncTable[typeof(InputType)] = new Dictionary<Enum, Func<bool>>();
        if (!inputRequest.ContainsKey(typeof(InputType)))
            inputRequest[typeof(InputType)] = new Dictionary<Enum, bool>();
        if (!nowInputState.ContainsKey(typeof(InputType)))
            nowInputState[typeof(InputType)] = new Dictionary<Enum, bool>();
        if (!oldInputState.ContainsKey(typeof(InputType)))
            oldInputState[typeof(InputType)] = new Dictionary<Enum, bool>();
    }

    /// <summary>
    /// キャラクター固有の入力インターフェースを生成して登録
    /// </summary>
    /// <param name="inputButton">登録する入力</param>
    /// <param name="checkFunk"> trueを適切に返す入力を調べる処理</param>
    /// <typeparam name="InputType"></typeparam>
    public virtual void AddInterface<InputType>(Enum inputButton, Func<bool> checkFunk)
    {
        AddInterFaceKey<InputType>(inputButton);
        // Registering the same button again replaces its check and resets all its states to false.
        checkFuncTable[typeof(InputType)][inputButton] = checkFunk;
        inputRequest[typeof(InputType)][inputButton] = false;
        nowInputState[typeof(InputType)][inputButton] = false;
        oldInputState[typeof(InputType)][inputButton] = false;
    }

    /// <summary>
    /// キャラクター固有の入力インターフェースを生成して登録
    /// </summary>
    /// <param name="inputButton">登録する入力</param>
    /// <typeparam name="InputType"></typeparam>
    public void AddInterface<InputType>(Enum inputButton)
    {
        AddInterface<InputType>(inputButton, null);
    }

    /// <summary>
    /// 任意で入力状態をtrueにしたい場合これ
    /// 基本はチェック関数で判定してください。
    /// </summary>
    /// <param name="inputButton"></param>
    public void SetInputRequest<InputType>(Enum inputButton)
    {
        // Throws KeyNotFoundException unless the button was registered first. The request takes
        // effect at the next UpdateInputState.
        inputRequest[typeof(InputType)][inputButton] = true;
    }

    /// <summary>
    /// Enumで取れるのを明示するためにインデクサで書いているだけ。
    /// 空の関数を呼ぶと入力状態を見れるようにしている。
    /// 現在はCheck(inputButton)と同様
    /// </summary>
    /// <param name="checkButton">チェックするボタン</param>
    /// <returns>チェック結果</returns>
    public bool this[Enum checkButton]
    {
        get
        {
            return Check(checkButton);
        }
    }

    /// <summary>
    /// 現在の入力状態を取得する
    /// </summary>
    private bool Check(Enum inputButton)
    {
        // Looks up by the button's own enum type, so a button must be registered with InputType
        // equal to that type. An unregistered button throws KeyNotFoundException.
        return nowInputState[inputButton.GetType()][inputButton];
    }

    /// <summary>
    /// 現時点での入力状態をフレームの更新で更新する。
    /// </summary>
    public void UpdateInputState()
    {
        foreach (var type in checkFuncTable.Keys)
        {
            foreach (var menber in checkFuncTable[type].Keys)
            {
                var checkFunc = checkFuncTable[type][menber];
                // The old state is copied before the new one is computed, so it always holds the
                // previous frame's value.
                oldInputState[type][menber] = nowInputState[type][menber];
                // A null check function means only SetInputRequest can set this button to true.
                nowInputState[type][menber] = (checkFunc != null && checkFunc()) || inputRequest[type][menber];
                // A request counts for exactly one update and is then cleared.
                inputRequest[type][menber] = false;
            }
        }
        // Runs after every button has been refreshed, so overrides see this frame's states.
        Update();
    }

    protected virtual void Update()
    {

    }

    public virtual void SetupInterface()
    {
        // Overrides should call the base, or Check on these three buttons throws.
        AddInterface<Character.Input>(Character.Input.MoveLeft, InputMoveLeft);
        AddInterface<Character.Input>(Character.Input.MoveRight, InputMoveRight);
        AddInterface<Character.Input>(Character.Input.Jump, InputJump);
    }

    /// <summary>
    /// 左移動したいか
    /// </summary>
    /// <returns></returns>
    protected virtual bool InputMoveLeft()
    {
        // Default checks return false, so a button stays false unless a subclass overrides it or a
        // request is made.
        return false;
    }

    /// <summary>
    /// 右移動したいか
    /// </summary>
    /// <returns></returns>
    protected virtual bool InputMoveRight()
    {
        return false;
    }

    /// <summary>
    /// ジャンプの入力
    /// </summary>
    /// <returns></returns>
    protected virtual bool InputJump()
    {
        return false;
    }

    /// <summary>
    /// 入力方向
    /// </summary>
    public virtual InputDir InputDir
    {
        get
        {
            return global::InputDir.None;
        }
    }
}
