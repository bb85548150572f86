using UnityEngine;
using System.Collections.Generic;
using System;
/// <summary>
/// キャラクターの生成処理
/// </summary>
public class CharacterFactory
{
    private ICharacterStateManager stateManager;
    private ICharacterProcessor characterProcessor;
    private ICharacterInputInterface input;
    private IStatusFlag statusFlag;
    private List<ICharacterModule> moduleList;
    public FieldProcess fieldProcess;

    /// <summary>
    /// ファクトリのコンストラクタ
    /// </summary>
    /// <param name="stateManager"></param>
    /// <param name="input"></param>
    /// <param name="statusFlag"></param>
    /// <param name="moduleList"></param>
    /// <param name="fieldProcess"></param>
    public CharacterFactory
        (ICharacterStateManager stateManager,
         ICharacterInputInterface input,
         IStatusFlag statusFlag,
         List<ICharacterModule> moduleList,
         FieldProcess fieldProcess)
    {
        this.stateManager = stateManager;
        this.input = input;
        this.statusFlag = statusFlag;
        this.moduleList = moduleList;
        this.fieldProcess = fieldProcess;

        // Every character's status flags get the Character.StatusFlag group, whatever the subclass
        // adds later.
        statusFlag.AddFlagGroup<Character.StatusFlag>();
    }

    /// <summary>
    /// 使わないけど型を参照から最適化で普通のgetを使いにくいケースがある
    /// </summary>
    void _unusedMethod()
    {
        StatusFlag flag = new StatusFlag();
        flag.AddFlagGroup<Character.StatusFlag>();
        flag.AddFlagGroup<Player.StatusFlag>();
    }


    /// <summary>
    /// ステートの追加
    /// </summary>
    /// <param name="state"></param>
    public CharacterFactory AddState(CharacterState state)
    {
        stateManager.AddState(state);
        // Returns this so calls can be chained in CreateCharacterProcess.
        return this;
    }

    /// <summary>
    /// ステートの追加
    /// </summary>
    /// <param name="state"></param>
    public CharacterFactory AddState(Type overrideType, CharacterState state)
    {
        stateManager.AddState(overrideType, state);
        return this;
    }


    /// <summary>
    /// 最初のステートを設定
    /// </summary>
    public void SetCurrentState<StateType>()
    {
        // The first call fills LastState with the same type as the current state. Later calls
        // change only the current state.
        if (stateManager.LastState == null)
        {
            stateManager.SetLastState<StateType>();
        }
        stateManager.SetCurrentState<StateType>();
    }

    /// <summary>
    /// ファクトリの生成
    /// </summary>
    /// <returns></returns>
    public ICharacterProcessor Resolve()
    {
        characterProcessor = new CharacterProcessor(stateManager, input, statusFlag, moduleList);

        // Input checks are registered here, after the processor is built. A second Resolve builds
        // a new processor and registers the checks again. AddInterface overwrites existing
        // entries, so this does not throw.
        input.SetupInterface();

        return characterProcessor;
    }
}
