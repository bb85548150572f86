using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum ErrorLevel
{
    /// <summary>
    /// Numbering starts at 1, so default(ErrorLevel), which is 0, names no level. ErrorLevel_All is
    /// 3, which equals 1 | 2, so a bit test for either single level also matches All.
    /// </summary>
    ErrorLevel_Message = 1,
    ErrorLevel_Error = 2,
    ErrorLevel_All = 3
}

/// <summary>
/// HighSpeed has the smallest value and LowSpeed a larger one, so the number grows as the named
/// speed drops. Compare these by value, not by member order.
/// </summary>
public enum FadeSpeed
{
    DefaultSpeed = 20,
    HighSpeed = 10,
    LowSpeed = 40,
    DebugLogn = 400
}

public static class GUIParameter
{
    public enum CreateAreaActionID
    {
        Area,
        /// <summary>
        /// Max equals the count of the members above it, here 1. New actions belong above Max so
        /// that it stays equal to that count.
        /// </summary>
        Max
    }

    public enum MenuBarCommandType
    {
        Start,
        File,
        Area,
        Execute,
        Publish,
        TestPlay
    }

    public enum MenuCommandTypeID
    {
        Start,
        Normal,
        /// <summary>
        /// Max equals 2, the number of command types before it. Keep new members above it.
        /// </summary>
        Max
    }

    public enum InputWindowType
    {
        CreateStage,
        SaveStage,
        CreateArea,
        Publish
    }

    public enum NewStageActionID
    {
        Stage,
        Area,
        Author,
        /// <summary>
        /// Max equals 3, the number of fields before it. Keep new members above it.
        /// </summary>
        Max
    }

    public enum ComboBoxWindowType
    {
        LoadStage,
        DeleteStage,
        DeleteArea,
        ChangeArea
    }

    public enum SaveStageActionID
    {
        Stage,
        Author,
        /// <summary>
        /// Max equals 2, the number of fields before it. Keep new members above it.
        /// </summary>
        Max
    }

    public enum CommonParameterWindowFieledID
    {
        X,
        Y,
        Rotation
    }

    public enum YesNoWindowMessageID
    {
        DeleteStage,
        DeleteArea,
        Publish,
        /// <summary>
        /// Max equals 3, the number of messages before it. Keep new members above it.
        /// </summary>
        Max
    }
}

internal enum GameStatusFlag
{
    /// <summary>
    /// Only Save is numbered explicitly; the rest follow as 2, 3 and 4. The value 0 names no flag,
    /// so default(GameStatusFlag) matches none of them.
    /// </summary>
    Save = 1,
    AreaChange,
    GameStartup,
    NewGameSetup
}

internal interface IActionEventCheck
{
    System.Type GetNextState(Player player);
}

public interface IAreaInterFace<AreaDataType>
{
    AreaDataType areaData { get; set; }
}

public interface IBeginContactB2D
{
    void BeginContact(Box2D.b2Contact contact);
}

public interface IBox2D
{
    void Initialize();
    void InitializeBody(Box2D.b2World world);
    void InitializeJoint(Box2D.b2World world);
    void UpdateObject();
    void SetInitialized();
}

public interface IBox2DManager
{
    void InitializeAll();
    void InitializeQuick(IBox2D obj);
    void AddObject(IBox2D obj);
    void DeleteBody(BodyB2D body);
    void DeleteJoint(JointB2D joint);
    void RayCast(Box2D.b2RayCastCallback callback, Box2D.b2Vec2 point1, Box2D.b2Vec2 point2);
    void QueryAABB(Box2D.b2QueryCallback callback, Box2D.b2AABB aabb);
}

public interface IBreakObject
{
    bool IsBroken { get; set; }
}

public interface ICamera
{
    UnityEngine.Vector3 CalcDestPosition();

    float SmoothSpeed { get; }
}

public interface ICharacter
{
    ICharacterInputInterface input { get; }
    IBox2DManager box2DManager { get; }
    IStatusFlag statusFlag { get; }
    IFootingManager footingManager { get; }
    ICharacterAnimeManager anime { get; }
    System.Type CurrentState { get; }

    CharacterBase.Dir FrontDir { get; }

    void SetFrontDir(CharacterBase.Dir dir);

    bool Initialize(ICharacterManager characterManager, IInput padInput, PhysicsObjectManager physicsObjectManager,
        IBox2DManager box2DManagerm, FieldProcess fieldProcess);

    void Process();

    void AddModule(ICharacterModule module);
}

public interface ICharacterInputInterface
{
    /// <summary>
    /// In these two declarations InputType names the method's type parameter, which hides the
    /// InputType enum declared below. The enum can still be reached here as global::InputType.
    /// </summary>
    void AddInterface<InputType>(System.Enum enumValue, System.Func<bool> checkFunk);
    void SetInputRequest<InputType>(System.Enum inputButton);

    bool this[System.Enum checkButton] { get; }

    void SetupInterface();
    void UpdateInputState();

    InputDir InputDir { get; }
}

public interface ICharacterManager
{
    Player Player { get; }
    FieldObjectManager FieldObjectManager { get; }
}

public interface ICharacterModule
{
    bool IsEndInitialize { get; }
    void SetInitializeEndFlag();
    bool InitializeModule();
    void UpdateModule();
}

public interface ICharacterProcessor
{
    bool isFinishProcess { get; set; }
    bool InitializeProcessor();
    void Process();
}

public interface ICharacterStateManager
{
    ICharacterStateManager AddState(CharacterState state);

    /// <summary>
    /// Both overloads return a manager, so registrations can be chained in one expression.
    /// </summary>
    ICharacterStateManager AddState(System.Type overrideType, CharacterState state);

    /// <summary>
    /// The constraint limits lookups to CharacterState types. SetCurrentState and SetLastState take
    /// any type argument with no such constraint.
    /// </summary>
    StateType GetState<StateType>()
        where StateType : CharacterState;

    void SetCurrentState<StateType>();
    void SetLastState<StateType>();
    void UpdateState();
    string CurrentStateName();

    CharacterState CurrentState { get; }
    CharacterState LastState { get; }
}

public enum InputCheckType
{
    Hold,
    Trigger,
    Release,
    Repeat,
    Any
}

/// <summary>
/// None is 0, so a default InputDir means no direction. The diagonals sit next to their neighbours
/// rather than in one block, so a numeric range over these values does not select a single axis.
/// </summary>
public enum InputDir
{
    None,
    Right,
    Left,
    Up,
    RightUp,
    LeftUp,
    Down,
    RightDown,
    LeftDown
}

public enum InputType
{
    AxisPositive,
    AxisNegative,
    Button,
    JoystickPositive = AxisPositive,
    JoystickNegative = AxisNegative,
    Key = Button
}

public interface IDamageResponder
{
    void SetDamage(Damage damage, out Damage.Response response);
}

public delegate void InitializeAction(GUIInitializeActionData data);

public delegate void UpdateBonesDelegate(ISkeletonAnimation skeletonRenderer);

public interface IEndContactB2D
{
    void EndContact(Box2D.b2Contact contact);
}

public interface IEnemyAction
{
    void ActionAttack01();
    void ActionAttack02();
    void ActionGuardBreak();
    void ActionOptionBreak();
    void ActionDead();
    void ActionDeadEnd();
    void ActionGuard();
    void ActionIdle();
    void ActionMove();
    void ActionLanding();
}

public interface IEvent
{
    bool IsFinish { get; set; }
    bool DisablePause { get; }
    /// <summary>
    /// EventUpdate is stepped as an enumerator to advance the event. IsFinish is writable, so
    /// either the event or whatever drives it can end it.
    /// </summary>
    System.Collections.IEnumerator EventUpdate();
}

public interface IFieldObject
{
    bool MoveNext();
}

public interface IFootingManager
{
    bool ExistLeftWall { get; }
    bool ExistRightWall { get; }
    PhysicsObject.CollisionFilterType LeftFootingFilterType { get; }
    PhysicsObject.CollisionFilterType RightFootingFilterType { get; }
    MaterialParam.MaterialType FootingMaterialType { get; }
    bool IsFootingPiece { get; }
    bool ExistRightSlope { get; }
    bool IsLanding { get; }
    float FootingAngle { get; }
    float LeftFootingAngle { get; }
    float RightFootingAngle { get; }
    int FloorLeaveFrame { get; }
    bool IsImmediatelyLeaveFloor { get; }
    UnityEngine.Vector3 FootingObjectVelocity { get; set; }
    PhysicsObject FootingObject { get; }
    bool IsForceThroughPlatform { get; set; }
}

public interface IGUIActivePanel
{
    bool isOn { set; }
}

public interface IGUIAnimation
{
    void OnStartAnimation();
    void OnUpdateAnimation();
    void OnEndAnimation();
}

public interface IGUIAnimatorAnimation : System.IDisposable, IGUIAnimation
{
    void StartAnimator(string stateName);

    bool UpdateAnimator();
}

public interface IGUIButtonWindow
{
    int buttonID { get; }
}

/// <summary>
/// Action is a type parameter and hides any other type named Action inside this declaration.
/// IGUIEventListener&lt;Action&gt; already comes through IGUIPushEventListener&lt;Action&gt;, so
/// listing it again adds nothing.
/// </summary>
public interface IGUIComboBox<Item, Action> : IGUIPushEventListener<Action>, IGUIEventListener<Action>, IGUIDropDown<Item>
{
    int selectedID { get; set; }
    IEnumerable<Item> selectedItems { get; set; }

    void Select(int index);
    void Deselect(int index);
    void AddListener(int id, IEnumerable<Action> calls);
}

public interface IGUICommand
{
    void Execute();
}

public interface IGUICommandDropDown<Item> : IGUIDropDown<Item>
{
    void AddChangeCommand(System.Action<int, Item> command);
}

public interface IGUICommandListener : IGUIDelayListener
{
    GUICommand commands { get; set; }
}

public interface IGUICommandListenerEntity : IGUIDelayActionEntity
{
    void AddListener(GUICommand commands);
}

public interface IGUICursorManager
{
    int current { get; set; }

    int cursorMax { get; }

    UnityEngine.RectTransform cursorTransform { get; }

    void SetNextCursor();

    void SetPrevCursor();
}

public interface IGUIDelayListener
{
    IGUIDelayActionEntity entity { get; set; }

    void SetEntity(IGUIDelayActionEntity e);

    void AddListener();
}

public interface IGUIDropDown<Item>
{
    void SetItems(IEnumerable<Item> items);
}

public interface IGUIElement
{
    UnityEngine.RectTransform selfTransform { get; }

    IGUIElement[] childElement { get; set; }

    void DeleteElement();
}

/// <summary>
/// The entity is IDisposable, so whoever creates one must dispose it rather than just dropping its
/// GameObject references.
/// </summary>
public interface IGUIEntity : System.IDisposable
{
    event InitializeAction initializeAction;

    bool invalidate { get; set; }

    bool interactable { get; set; }

    UnityEngine.GameObject canvas { get; set; }

    UnityEngine.GameObject selfItem { get; set; }

    UnityEngine.GameObject parentItem { get; set; }

    UnityEngine.GameObject[] childItem { get; set; }

    IGUIEntity parentEntity { get; set; }

    IGUIEntity[] childEntity { get; set; }

    IGUIElement[] childElement { get; set; }

    UnityEngine.GameObject Initialize(GUIInitializeActionData data);
}

public interface IGUIEventListener<Action>
{
    void AddListener(Action call);
    void AddListener(IEnumerable<Action> calls);
}

public interface IGUIFactory<GUIObject>
{
    GUIObject Instantiate(Transform parent);
}

public interface IGUIItemElement<Item> : IGUIElement
{
    Item elementItem { get; set; }

    bool selected { get; set; }

    void Reset();
    void Select();
}

public interface IGUILabelPanel
{
    string label { get; set; }
    void ChangeLabel(int id);
}

public interface IGUIListenerParameter
{
    System.Type actionType { get; }
    System.Collections.IEnumerable commands { get; set; }
}

public interface IGUIMessageWindow
{
    void SetMessage(int id);
}

public interface IGUIPushEventListener<Action> : IGUIEventListener<Action>
{
    IEnumerable<Action> actions { get; set; }

    void AddListener();

    void AddListener(IEnumerable<Action> calls, bool instant);
}

public interface IGUIRequestData
{
    System.Collections.IEnumerable GetRequestData();
}

public interface IGUISyncLabelPanel : IGUILabelPanel
{
    void SyncPanel(bool isPositionOnly, bool isLabelOnly);
}

public interface IGUITemplateElement<Element> : IGUIElement, IGUITemplateFactory, IGUIFactory<Element>
{
    UnityEngine.Rect rect { get; }
    UnityEngine.Vector3 localPosition { get; set; }
    UnityEngine.Quaternion localRotation { get; set; }

    void Setup(Element original, UnityEngine.Transform parent);

    void Initialize(Vector3 position, Vector3 scale, Quaternion rotation);

    void SetSizeWithCurrentAnchors(RectTransform.Axis axis, float size);
}

public interface IGUITemplateFactory
{
    void SetActive(bool value);
}

/// <summary>
/// IGUIElement, IGUITemplateFactory and IGUIFactory&lt;Element&gt; already come through
/// IGUITemplateElement&lt;Element&gt;. Naming them again adds no members and does not change what
/// an implementer must provide.
/// </summary>
public interface IGUITemplateItemElement<Element, Item> : IGUIElement, IGUITemplateFactory, IGUITemplateElement<Element>,
    IGUIFactory<Element>,
    IGUIItemElement<Item>
{
    Vector3 space { get; set; }
}

public interface IGUITitlebar
{
    string title { get; set; }
}

public interface IGUIiTweenAnimation : IGUIAnimation
{
    void MoveToAnimationStart(UnityEngine.Vector2 position, float time, System.Action[] calls, iTween.EaseType easeType,
        bool isLocal);
}

/// <summary>
/// InitializeProcess returns an enumerator, so it can be stepped in parts like a Unity coroutine
/// rather than finishing in one call.
/// </summary>
public interface IInitializableObject
{
    void InitializeParam(ObjectInitializeManager manager);
    System.Collections.IEnumerator InitializeProcess();
    bool IsEndInitialize { get; set; }
    IEnumerator[] SequenceUpdater { get; set; }
}

public interface IInput
{
    bool GetButton(BUTTON button);

    bool GetButtonTrigger(BUTTON button);

    bool GetButtonRelease(BUTTON button);

    bool GetButtonRepeat(BUTTON button);

    InputDir GetInputDir();

    void SetVibration(float time, float power);

    event System.Action<bool> InputModeChange;
}

public interface IMapEditorHandler : UnityEngine.EventSystems.IEventSystemHandler
{
    void OnMouseButtonDown(MapEditorInputModule module, int id);
    void OnMouseButtonUp(MapEditorInputModule module, int id);
    void OnZoom(MapEditorInputModule module, bool zoomIn);
}

public interface IPauseProcess
{
    System.Func<ApplicationManager, PauseProcess, PauseWaitProcess, bool> CallApplication { get; set; }
}

public interface IPhysicsObject
{
    Box2D.b2Vec2 Position { get; set; }
    float Angle { get; set; }
    Box2D.b2Vec2 LinearVelocity { get; set; }
    float AngularVelocity { get; set; }

    void SetCollisionFilterType(PhysicsObject.CollisionFilterType type);
    bool IsMyBody(BodyB2D body);
    bool IsMyBody(Box2D.b2Body body);
    bool IsMyFixture(Box2D.b2Fixture fix);
    bool IsMyFixture(FixtureB2D fix);
    void AddBeginContact(IBeginContactB2D obj);
    void AddEndContact(IEndContactB2D obj);
    void AddPreSolve(IPreSolveB2D obj);
    void AddPostSolve(IPostSolveB2D obj);
    void DestroyPhysicsObject();
}

public interface IPostSolveB2D
{
    void PostSolve(Box2D.b2Contact contact, Box2D.b2ContactImpulse impulse);
}

public interface IPreSolveB2D
{
    void PreSolve(Box2D.b2Contact contact, Box2D.b2Manifold oldManifold);
}

public interface IProcessBase
{
    void SetPause(bool isPause);
    bool IsPause { get; }
    ProcessManager ChildProcessManager { get; }
    ReferenceCountingAction PauseReferenceCountControl { get; }
    string CurrentSequenceName { get; }
    string processName { get; }
    int priority { get; set; }
    bool IsInitialized { get; }
    bool IsFinish { get; }
    void Update(bool parentPauseStatus);
    void SetFinalizeRequest();
}

public interface IRecallReceiver
{
    void Recall();
}

public interface ISkeletonAnimation
{
    event UpdateBonesDelegate UpdateLocal;
    event UpdateBonesDelegate UpdateWorld;
    event UpdateBonesDelegate UpdateComplete;
    Spine.Skeleton Skeleton { get; }

    void LateUpdate();
}

public interface IStageInterFace<StageDataType, AreaDataType>
{
    int version { get; set; }
    string stageName { get; set; }
    string author { get; set; }
    int lastUniqId { get; set; }
    int startAreaID { get; set; }
    float startPlayerX { get; set; }
    float startPlayerY { get; set; }
    List<AreaDataType> areaArray { get; set; }

    void ClearAreaList();
    /// <summary>
    /// The copy and clone members use the concrete StageInterFace and AreaInterFace types, not the
    /// generic parameters. Implementations are tied to those types whatever StageDataType and
    /// AreaDataType are.
    /// </summary>
    void CopyArea(int areaID, StageInterFace from);
    void SetArea(int areaID, AreaDataType from);
    void CopyArea(int areaID, AreaInterFace from);
    StageInterFace CloneStage();
    AreaInterFace CloneArea(int areaID);
    void AddNewArea(string areaName, int lastUniqID);
}

public interface IStageSave
{
    object GetSaveData();
    IEnumerator BuildGameObject(AreaSave save);
}

public interface IStatusFlag
{
    StatusFlag AddFlagGroup<FlagType>();
    void SetFlag(System.Enum value);
    void RemoveFlag(System.Enum value);
    bool this[System.Enum flag] { get; set; }
    bool Check(System.Enum value);
}

public interface ISteamworksCommand : IGUICommand
{
    SteamworksManager commandManager { get; set; }
}

public interface ISteamworksCommandManager
{
    void AddCommand(IGUICommand command);
}

public interface ISubscribeMapApplicationCommand : IGUICommand
{
    SubscribeMapApplication application { get; set; }
}

public interface IWorkShopItem
{
    Steamworks.PublishedFileId_t publishedFileID { get; set; }
    string title { get; set; }
    string author { get; }
    string stageMode { get; }
    string stageCategory { get; }
    string stageSize { get; }

    uint votesUpNumber { get; }
    uint votesDownNumber { get; }
    uint votesNumber { get; }
    float stageRankRate { get; }
    string stageRank { get; }
    string stageRankMark { get; }

    string description { get; set; }
    string fileName { get; }
    string folderName { get; set; }
    bool verify { get; }

    void Create(string name, WorkShopMetaData meta);

    void Update(string name, string description, WorkShopMetaData meta, string log);

    void Subscribe();
    void RequestDetail(Steamworks.UGCQueryHandle_t handle, uint index);
    void RequestInstallInfo();
    void Vote(bool bVoteUp);
    void Favolite();
}

public enum MultiPositionType
{
    MultiPositionType_SingleSource,
    MultiPositionType_MultiSources,
    MultiPositionType_MultiDirections
}

/// <summary>
/// Both enums have three members in matching positions. Converting one to the other through its
/// integer value holds only while their orders stay in step.
/// </summary>
public enum MultiPositionTypeLabel
{
    Simple_Mode,
    Large_Mode,
    MultiPosition_Mode
}

public static class PLDef
{
    public const int defaultResrveTime = 15;
    public const int javelinResrveTime = 0;
    public const int lockResrveTime = 0;
    public const int recallResrveTime = 0;
    public const int recallRepeateFrame = 10;
}

public enum PreparationType
{
    Preparation_Load,
    Preparation_Unload
}

public enum RomVersion
{
    FACTORY,
    LABORATORY,
    MINE,
    STORY,
    DEVELOPER,
    /// <summary>
    /// CURRENT_VERSION is an alias holding 0, the same value as FACTORY, so it adds no new value. A
    /// switch cannot list both, and converting 0 back to a name may return either one.
    /// </summary>
    CURRENT_VERSION = FACTORY
}

public enum RTPCValue_type
{
    RTPCValue_Default,
    RTPCValue_Global,
    RTPCValue_GameObject,
    RTPCValue_Unavailable
}

/// <summary>
/// Members are numbered by position from 0, so Land is 0 and LazerCannon is 15. Inserting or moving
/// a member anywhere but the end renumbers every member after it.
/// </summary>
public enum SaveType
{
    Land,
    Block,
    Enemy,
    Door,
    Camera,
    StaticObj,
    JointObj,
    BreakPiece,
    ScriptEvent,
    JointDummy,
    DataDevice,
    DoorSwitch,
    SignBoard,
    TutorialDataDevice,
    BeamCannon,
    LazerCannon
}

namespace Box2D
{
    /// <summary>
    /// The order follows Box2D's own b2BodyType: static is 0, kinematic 1 and dynamic 2.
    /// </summary>
    public enum b2BodyType
    {
        b2_staticBody,
        b2_kinematicBody,
        b2_dynamicBody
    }

    /// <summary>
    /// Positions follow Box2D's numbering of joint types, from e_unknownJoint at 0 to e_ropeJoint
    /// at 10.
    /// </summary>
    public enum b2JointType
    {
        e_unknownJoint,
        e_revoluteJoint,
        e_prismaticJoint,
        e_distanceJoint,
        e_pulleyJoint,
        e_mouseJoint,
        e_gearJoint,
        e_wheelJoint,
        e_weldJoint,
        e_frictionJoint,
        e_ropeJoint
    }

    public enum b2LimitState
    {
        e_inactiveLimit,
        e_atLowerLimit,
        e_atUpperLimit,
        e_equalLimits
    }

    public enum b2PointState
    {
        b2_nullState,
        b2_addState,
        b2_persistState,
        b2_removeState
    }
}

namespace Character
{
    public enum Input
    {
        MoveLeft,
        MoveRight,
        Jump
    }

    public enum StatusFlag
    {
        IsLanding = 1,
        /// <summary>
        /// The values are separate bits, 1 and 2, so both can be set at once as 3. Without a Flags
        /// attribute a combined value prints as its number, not as names. A new member needs the
        /// next free bit, 1 &lt;&lt; 2.
        /// </summary>
        IsLandingTouch = (1 << 1)
    }
}

namespace Spine
{
    public enum AttachmentType
    {
        region,
        boundingbox,
        mesh,
        weightedmesh,
        linkedmesh,
        weightedlinkedmesh
    }

    public enum BlendMode
    {
        normal,
        additive,
        multiply,
        screen
    }

    public interface IUpdatable
    {
        void Update();
    }

    public interface IFfdAttachment
    {
        bool ApplyFFD(Attachment sourceAttachment);
    }

    public interface TextureLoader
    {
        void Load(AtlasPage page, string path);
        void Unload(object texture);
    }

    public enum TextureWrap
    {
        MirroredRepeat,
        ClampToEdge,
        Repeat
    }

    /// <summary>
    /// As in the Spine runtime, alpha blends between the current pose at 0 and this timeline's pose
    /// at 1. Events keyed after lastTime and up to time are added to events.
    /// </summary>
    public interface Timeline
    {
        void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> events, float alpha);
    }

    namespace Unity
    {
        namespace MeshGeneration
        {
            public interface ISimpleMeshGenerator
            {
                float Scale { set; }

                Mesh GenerateMesh(Skeleton skeleton);

                Mesh LastGeneratedMesh { get; }
            }

            public interface ISubmeshedMeshGenerator
            {
                SubmeshedMeshInstruction GenerateInstruction(Skeleton skeleton);
                MeshAndMaterials GenerateMesh(SubmeshedMeshInstruction wholeMeshInstruction);
                List<Slot> Separators { get; }
            }

            public interface ISubmeshSetMeshGenerator
            {
                MeshAndMaterials GenerateMesh(ExposedList<SubmeshInstruction> instructions, int startSubmesh,
                    int endSubmesh);

                bool GenerateNormals { get; set; }
            }
        }
    }
}

namespace Steamworks
{
    #region CallbackMsg_Stripped

    /// <summary>
    /// Field order, field types and Pack = 8 fix the memory layout used when this struct is
    /// marshalled, so no field may be reordered or retyped. With 8-byte pointers, m_pubParam lands
    /// at offset 8 and m_cubParam at 16, for 24 bytes in all. With 4-byte pointers the four fields
    /// pack to 16 bytes.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 8)]
    public struct CallbackMsg_t
    {
        public int m_hSteamUser;
        public int m_iCallback;
        public System.IntPtr m_pubParam;
        public int m_cubParam;
    }

    #endregion

    #region AudioPlayback_Status_Stripped

    public enum AudioPlayback_Status
    {
        /// <summary>
        /// Undefined is fixed at 0, so a zeroed or default status reads as undefined. The other
        /// members follow as 1, 2 and 3.
        /// </summary>
        AudioPlayback_Undefined = 0,
        AudioPlayback_Playing,
        AudioPlayback_Paused,
        AudioPlayback_Idle
    }

    #endregion
}
