using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// キャラクター制御の基幹になるクラス
/// </summary>
public abstract class CharacterBase : MonoBehaviour, ICharacter
{
    [SerializeField] private PhysicsObject mainBody;
    public event Action OnDrawGizmosCharacterSelected;

    /// <summary>
    /// 初期化のシーケンス
    /// </summary>
    private enum InitializeSeq
    {
        CreateProcess,
        InitializeProcess,
        InitializeCharacter
    }

    /// <summary>
    /// 向きを表すEnum
    /// </summary>
    public enum Dir
    {
        Right,
        Left,
    }

    private InitializeSeq InitSeq { get; set; }

    /// <summary>
    /// アニメマネージャ
    /// </summary>
    public ICharacterAnimeManager anime { get; private set; }

    /// <summary>
    /// 入力を抽象化しようとしたInterface
    /// </summary>
    public ICharacterInputInterface input { get; private set; }

    /// <summary>
    /// StatusFlagの実体
    /// </summary>
    public IStatusFlag statusFlag { get; private set; }

    /// <summary>
    /// Box2dManagerのInterface
    /// </summary>
    public IBox2DManager box2DManager { get; private set; }

    /// <summary>
    /// 物理オブジェクトのマネージャ参照
    /// </summary>
    public PhysicsObjectManager physicsObjectManager { get; private set; }

    /// <summary>
    /// チャラクタマネージャ
    /// </summary>
    public ICharacterManager characterManager { get; private set; }

    /// <summary>
    /// 足場管理Managerの参照
    /// </summary>
    public IFootingManager footingManager { get; private set; }

    /// <summary>
    /// フィールド上のオブジェクトを管理するManager
    /// </summary>
    public FieldObjectManager fieldObjectManager { get; private set; }

    /// <summary>
    /// Rendererオブジェクト
    /// </summary>
    protected GameObject RendererObject { get; private set; }
    /// <summary>
    /// 攻撃判定のコライダーが登録されているオブジェクト
    /// </summary>
    protected GameObject AttackColliderRootObject { get; private set; }

    /// <summary>
    /// 向いている方向
    /// </summary>
    public Dir FrontDir { get; private set; }

    /// <summary>
    /// 向いている方向(ベクトル)
    /// </summary>
    public Vector2 FrontVector { get { return dirVecTable[(int)FrontDir]; } }

    /// <summary>
    /// 向きベクトルのテーブル
    /// </summary>
    static readonly Vector2[] dirVecTable = new Vector2[]
   {
        new Vector2(1,0),
        new Vector2(-1,0),
    };

    /// <summary>
    /// 現在のStateの型を取得
    /// </summary>
    public Type CurrentState { get { return stateManager.CurrentState.GetType(); } }
    /// <summary>
    /// 現在のStateの参照を取得
    /// </summary>
    public CharacterState CurrentCharacterState { get { return stateManager.CurrentState; } }

    /// <summary>
    /// ステートマシン
    /// </summary>
    protected ICharacterStateManager stateManager;
    /// <summary>
    /// 処理の中核(FSMを処理したりする)
    /// </summary>
    private ICharacterProcessor processor;
    /// <summary>
    /// 現在持っている制御モジュールのリスト
    /// </summary>
    private List<ICharacterModule> moduleList = new List<ICharacterModule>();

    /// <summary>
    /// アプリケーションデータ
    /// </summary>
    protected MainGamePersistData persistData;

    /// <summary>
    /// キャラクターの一部のデータを外部注入
    /// </summary>
    /// <param name="persistData"></param>
    public void SetPersistData(MainGamePersistData persistData)
    {
        this.persistData = persistData;
    }

    /// <summary>
    /// main bodyのgetter/setter
    /// </summary>
    public PhysicsObject MainBody
    {
        get
        {
            return mainBody;
        }
        set
        {
            mainBody = value;
        }
    }

    /// <summary>
    /// 向いている方向を変える
    /// </summary>
    /// <param name="dir"></param>
    public virtual void SetFrontDir(Dir dir)
    {
        // Stored before ChangeDir so overrides can read FrontDir. Needs the first Initialize call
        // to have run, because RendererObject and AttackColliderRootObject are null until then.
        this.FrontDir = dir;
        ChangeDir(FrontDir);
    }

    /// <summary>
    /// 向きに合わせて見た目を変える
    /// </summary>
    /// <param name="dir"></param>
    protected virtual void ChangeDir(Dir dir)
    {
        UpdateRendererScale(dir);
        UpdateAttackColliderScale(dir);
    }

    /// <summary>
    /// 可視部オブジェクトのY軸回転を更新する
    /// </summary>
    /// <param name="dir"></param>
    protected virtual void UpdateRendererScale(Dir dir)
    {
        SetYRotByDir(RendererObject, dir);
    }

    /// <summary>
    /// 攻撃判定部オブジェクトのY軸回転を更新する
    /// </summary>
    /// <param name="dir"></param>
    protected virtual void UpdateAttackColliderScale(Dir dir)
    {
        SetYRotByDir(AttackColliderRootObject, dir);
    }


    /// <summary>
    /// オブジェクトを向きから回転させる
    /// </summary>
    /// <param name="rotObject"></param>
    /// <param name="dir"></param>
    protected void SetYRotByDir(GameObject rotObject, Dir dir)
    {
        var rotEuler = rotObject.transform.rotation.eulerAngles;
        // Relies on Right being 0. Right sets 0°, any other value sets 180°, and X and Z are kept.
        // Facing is mirrored by rotation, not by scale.
        rotEuler.y = (int)dir == 0 ? 0 : 180;
        rotObject.transform.rotation = Quaternion.Euler(rotEuler);
    }

    /// <summary>
    /// 必須Moduleを生成していく
    /// </summary>
    protected virtual void CreateModule()
    {
        var footingModule = new FootingManager(this, box2DManager);
        footingManager = footingModule;
        AddModule(footingModule);
    }

    /// <summary>
    /// このクラスの初期化
    /// </summary>
    /// <param name="characterManager"></param>
    /// <param name="padInput"></param>
    /// <param name="physicsObjectManager"></param>
    /// <param name="box2DManager"></param>
    /// <returns></returns>
    public bool Initialize
        (
        ICharacterManager characterManager,
        IInput padInput,
        PhysicsObjectManager physicsObjectManager,
        IBox2DManager box2DManager,
        FieldProcess fieldProcess
        )
    {
        // Meant to be called repeatedly until it returns true. Each call advances at most one
        // stage, so the first call always returns false. The arguments are only read in the first
        // stage and are ignored afterwards.
        switch (InitSeq)
        {
            case InitializeSeq.CreateProcess:
                //生成〜
                InitializeParam(characterManager, physicsObjectManager, box2DManager);
                CreateProcess(padInput, fieldProcess);
                InitialieBase();
                CreateModule();
                InitSeq++;
                break;
            case InitializeSeq.InitializeProcess:

                // May take several calls; stay in this stage until the processor reports it is
                // ready.
                if (processor.InitializeProcessor())
                {
                    InitSeq++;
                }
                break;
            case InitializeSeq.InitializeCharacter:
                //各キャラ専用のInitialize
                if (InitializeCharacter())
                {
                    return true;
                }
                break;
            default:
                break;
        }
        return false;
    }

    /// <summary>
    /// 各キャラクターのInitialize処理
    /// </summary>
    /// <returns>完了状態 完了:true 未完了:false </returns>
    protected abstract bool InitializeCharacter();

    /// <summary>
    /// 初期化中のパラメータ初期化
    /// </summary>
    /// <param name="characterManager"></param>
    /// <param name="physicsObjectManager"></param>
    /// <param name="box2DManager"></param>
    private void InitializeParam(ICharacterManager characterManager, PhysicsObjectManager physicsObjectManager, IBox2DManager box2DManager)
    {

        // Both children must sit directly under this transform with these exact names. FindChild
        // returns null otherwise, and the next lines throw.
        var rendererRoot = transform.FindChild("Renderer");
        var attackCollisionRoot = transform.FindChild("AttackCollider");

        RendererObject = rendererRoot.gameObject;
        // Attaches a Wwise game object to the renderer, so that object can act as a sound emitter.
        RendererObject.AddComponent<AkGameObj>();
        AttackColliderRootObject = attackCollisionRoot.gameObject;

        this.physicsObjectManager = physicsObjectManager;
        this.box2DManager = box2DManager;
        this.characterManager = characterManager;

        fieldObjectManager = characterManager.FieldObjectManager;
    }

    /// <summary>
    /// 制御に使うModuleの追加
    /// </summary>
    /// <param name="module"></param>
    public void AddModule(ICharacterModule module)
    {
        moduleList.Add(module);
    }

    /// <summary>
    /// 処理中に必要なProcess系クラス、処理の中核クラス・状態を持っている系のものを生成する処理
    /// </summary>
    /// <param name="padInput"></param>
    private void CreateProcess(IInput padInput, FieldProcess fieldProcess)
    {
        anime = CreateAnimeManager();

        // anime must exist first because the state manager is constructed with it.
        stateManager = new CharacterStateManager(anime);
        statusFlag = new StatusFlag();
        input = CreateInputInterface(padInput);
        var factory = new CharacterFactory(stateManager, input, statusFlag, moduleList, fieldProcess);

        // Passed by ref, so a subclass may replace the factory. Resolve is called on whatever
        // instance it holds afterwards.
        CreateCharacterProcess(ref factory);

        processor = factory.Resolve();
    }

    /// <summary>
    /// ベースクラスで必要な初期化処理
    /// </summary>
    protected virtual void InitialieBase()
    {
        // A body assigned in the inspector or through MainBody is kept. Otherwise it is taken from
        // this GameObject and stays null if there is none.
        if (MainBody == null)
        {
            MainBody = GetComponent<PhysicsObject>();
        }
    }

    /// <summary>
    /// 各キャラ固定の生成処理
    /// </summary>
    /// <param name="factory"></param>
    protected abstract void CreateCharacterProcess(ref CharacterFactory factory);

    /// <summary>
    /// Character固有のInputインターフェースを生成してリターンしてください
    /// </summary>
    /// <returns></returns>
    protected abstract ICharacterInputInterface CreateInputInterface(IInput padInput);

    /// <summary>
    /// アニメ管理Managerの生成
    /// </summary>
    protected abstract ICharacterAnimeManager CreateAnimeManager();

    /// <summary>
    /// キャラクターの処理
    /// </summary>
    public virtual void Process()
    {
        // processor is null before the first Initialize call.
        processor.Process();
    }
}
