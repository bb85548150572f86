/*
 * Builds a navigable skill tree from a GameObject hierarchy under the canvas in which every node
 * carries a SkillDataHeader. Setup finds the root node, maps each node to a TreeInformation (its
 * skill data, direction from its parent and child nodes), and clones opened and closed icon and
 * connector prefabs, showing the set that matches the node's acquired flag. Direction input moves
 * the tree via SkillTreeCamera, and the cursor follows when the move ends. Confirming on an
 * unacquired node whose parent is acquired, with points left, opens a yes/no window. Yes spends a
 * point, sets the flag, spawns an effect and queues animations whose end calls OpenSkill. While an
 * effect exists (isExistParticle) or an iTween is on the root, input is ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkillTreeApplication : GUIApplication
{
  private enum ElementType
  {
    Panel,
    Line,
    Max,
  }

  /// <summary>
  /// Child indexes inside an info window: Label 0 holds the name and Text 1 holds the body.
  /// </summary>
  private enum PanelType
  {
    Label,
    Text,
    Max,
  }

  private enum PrefabsElementType
  {
    Panel,
    Line,
    Max,
  }

  /// <summary>
  /// Indexes into prefabs, in LoadPrefabs order: 0 is the canvas, System 1, then the effects 2 to
  /// 5. NormalMax equals System (1), EffectStart equals EffectBlue (2), so EffectGreen is 3,
  /// EffectRed 4, EffectYellow 5 and Max 6.
  /// </summary>
  private enum PrefabsID
  {
    System = 1,
    EffectBlue,
    NormalMax = System,
    EffectStart = EffectBlue,
    EffectGreen,
    EffectRed,
    EffectYellow,
    Max,
  }

  /// <summary>
  /// Row index into TreeInformation.status: Closed 0 holds the plain clones and Opend 1 holds the
  /// Active clones.
  /// </summary>
  private enum StatusType
  {
    Closed,
    Opend,
    Max,
  }

  private enum WindowType
  {
    SkillPoint,
    Skill,
    Max,
  }

  private SkillTreeInputModule inputModule = null;
  private SkillTreeAnimatorManager animatorManager = null;

  private GameObject rootTree = null;
  /// <summary>
  /// The node under the cursor. It is set by SetCursor and is the node that OnOpenWindow and
  /// OnInputDir act on.
  /// </summary>
  private GameObject current = null;

  /// <summary>
  /// ツリー情報一覧
  /// </summary>
  private Dictionary<GameObject, TreeInformation> treeInformation = null;
  /// <summary>
  /// Maps a skill's iconID to the effect prefab spawned when that skill is acquired.
  /// </summary>
  private Dictionary<string, PrefabsID> effectID = null;

  /// <summary>
  /// ツリー情報
  /// </summary>
  private class TreeInformation
  {
    public SkillDB.SkillData skillData = null;
    public InputDir direction = default(InputDir);
    /// <summary>
    /// Indexed [StatusType][ElementType]; filled by SetupSkillTree.
    /// </summary>
    public GameObject[][] status = null;
    /// <summary>
    /// Direct child nodes in transform order; CreateSkillList fills it.
    /// </summary>
    public GameObject[] child = null;
  }

  /// <summary>
  /// True from the moment an effect is spawned until its ParticleAutoDestroy callback runs; while
  /// true, movement, opening and cancel are refused.
  /// </summary>
  private bool isExistParticle = false;
  private string[] tailList = null;
  /// <summary>
  /// Combined with the "Line" suffix this gives "SkillLine" and "ActiveSkillLine".
  /// </summary>
  private string lineName = null;

  public SkillTreeApplication(string processName, ProcessBase parentProcess) : base(processName, parentProcess)
  {
    lineName = "Skill";
  }

  private GameObject cursor
  {
    get
    {
      // Found by name under the canvas on every access.
      Transform element = canvas.transform.FindChild("Cursor");
      return element.gameObject;
    }
  }

  /// <summary>
  /// The camera is the tree root itself: moving the root scrolls the whole tree.
  /// </summary>
  private GameObject camera
  {
    get
    {
      return rootTree;
    }
  }

  private bool isCameraMoving
  {
    get
    {
      // A move counts as running for as long as an iTween component is attached to the root.
      return camera.GetComponent<iTween>() != null;
    }
  }

  private string skillName
  {
    set
    {
      // Path: Skill window, Label child (0), its first child, then its Text.
      Transform window = windows[(int)WindowType.Skill].transform;
      Transform panel = window.GetChild((int)PanelType.Label);
      Transform element = panel.GetChild((int)ElementType.Panel);
      Text text = element.gameObject.GetComponent<Text>();
      text.text = value;
    }
  }

  private string skillText
  {
    set
    {
      Transform window = windows[(int)WindowType.Skill].transform;
      // The same path as skillName, but through the Text child (1).
      Transform panel = window.GetChild((int)PanelType.Text);
      Transform element = panel.GetChild((int)ElementType.Panel);
      Text text = element.gameObject.GetComponent<Text>();
      text.text = value;
    }
  }

  private string skillPointText
  {
    set
    {
      Transform window = windows[(int)WindowType.SkillPoint].transform;
      Transform panel = window.GetChild((int)PanelType.Text);
      Transform element = panel.GetChild((int)ElementType.Panel);
      Text text = element.gameObject.GetComponent<Text>();
      text.text = value;
    }
  }

  private int skillPoint
  {
    get
    {
      // Read from the save data each time, so it reflects SubSkillPoint immediately.
      return GameData.saveGameData.GetSkillPoint();
    }
  }

  public override void SetInputModule(BaseInputModule module)
  {
    inputModule = module as SkillTreeInputModule;
    // Four command groups: a direction change toggles the yes/no buttons, direction input moves
    // the cursor, a plain action marks the system window as cancelled (read later by
    // OnCloseWindow), and three bool functions handle opening, cancelling and confirming.
    inputModule.commands = new GUICommand
    (
      new GUICommandParameter<System.Action<InputDir>>(
        OnChangeRequest
      ),
      new GUICommandParameter<System.Func<InputDir, bool>>(
        OnInputDir
      ),
      new GUICommandParameter<System.Action>(
        () => { systemWindow.isCancel = true; }
      ),
      new GUICommandParameter<System.Func<bool>>(
        OnOpenWindow,
        OnCancel,
        OnWindowOk
      )
    );
  }

  private void CreateSkillList(GameObject element)
  {
    // Every node in the subtree needs a SkillDataHeader, since header.ID is read without a null
    // check.
    SkillDataHeader header = element.GetComponent<SkillDataHeader>();
    TreeInformation information = new TreeInformation();

    information.skillData = SkillDB.GetSkillData(header.ID);

    GameObject[] child = new GameObject[element.transform.childCount];
    information.child = child;
    // Each node is registered before its children are visited, so after the call the whole subtree
    // is in treeInformation.
    treeInformation[element] = information;

    for (int i = 0; i < element.transform.childCount; i++)
    {
      Transform transform = element.transform.GetChild(i);

      child[i] = transform.gameObject;

      CreateSkillList(transform.gameObject);
    }
  }

  private string GetSkillObjectName(string name, PrefabsElementType type, bool isActive)
  {
    // For example, name "Normal", Panel, active gives "ActiveNormalPanel", and lineName with Line,
    // inactive gives "SkillLine".
    string resultName = name + tailList[(int)type];

    if (isActive)
    {
      resultName = "Active" + resultName;
    }

    return resultName;
  }

  private GameObject CloneSkillObject(string name, bool isActive)
  {
    // Instantiates the first loaded prefab with an exact name match and returns null when none
    // matches. Callers use the result directly, so each built name must match a loaded prefab.
    foreach (object item in prefabs)
    {
      Object element = item as Object;

      if (element.name != name) { continue; }

      GameObject result = Object.Instantiate(element) as GameObject;

      result.SetActive(isActive);
      return result;
    }

    return null;
  }

  private void CloneSkillLine(GameObject element, GameObject[][] statusList)
  {
    TreeInformation information = treeInformation[element];

    // The direction comes from the local offset to the parent, with x tested first: (100, 0) gives
    // Right, (0, -80) gives Down. An offset of exactly zero leaves the default value.
    if (element.transform.localPosition.x > 0.0f)
    {
      information.direction = InputDir.Right;
    }
    else if (element.transform.localPosition.x < 0.0f)
    {
      information.direction = InputDir.Left;
    }
    else if (element.transform.localPosition.y > 0.0f)
    {
      information.direction = InputDir.Up;
    }
    else if (element.transform.localPosition.y < 0.0f)
    {
      information.direction = InputDir.Down;
    }

    for (int i = 0; i < statusList.Length; i++)
    {
      GameObject current = element;
      // Row 1 (Opend) uses the Active prefab and row 0 the plain one.
      bool isActive = i == (int)StatusType.Opend;
      GameObject obj = CloneSkillObject(GetSkillObjectName(lineName, PrefabsElementType.Line, isActive), true);
      obj.transform.SetParent(current.transform);

      // Uses y when it is non-zero, otherwise x, and scales the line by 0.0125 per unit. For an
      // offset of (0, 160), the x scale is 2.0, the line is rotated 90 degrees, and its local
      // position is (0, -80, 1), which is halfway back toward the parent.
      float size = Mathf.Abs(element.transform.localPosition.y) > float.Epsilon
        ? element.transform.localPosition.y
        : element.transform.localPosition.x;
      float distance = size * 0.0125f;
      obj.transform.localPosition = Vector3.forward - element.transform.localPosition / 2.0f;
      obj.transform.localScale = new Vector3(distance, 1.0f, 1.0f);

      if (Mathf.Abs(element.transform.localPosition.y) > float.Epsilon)
      {
        obj.transform.localRotation = Quaternion.AngleAxis(90.0f, Vector3.forward);
      }

      statusList[i][(int)ElementType.Line] = obj;
    }
  }

  private void CloneSkillIcon(GameObject element, GameObject[][] statusList)
  {
    // The icon prefab is chosen by iconID; "Attack" gives "AttackPanel" and "ActiveAttackPanel".
    SkillDB.SkillData data = treeInformation[element].skillData;

    for (int i = 0; i < statusList.Length; i++)
    {
      GameObject current = element;
      bool isActive = i == (int)StatusType.Opend;
      GameObject obj = CloneSkillObject(GetSkillObjectName(data.iconID, PrefabsElementType.Panel, isActive), true);
      obj.transform.SetParent(current.transform);
      obj.transform.localPosition = Vector3.zero;
      obj.transform.localScale = Vector3.one;

      statusList[i][(int)ElementType.Panel] = obj;
    }
  }

  /// <summary>
  /// Shows every clone in the Opend row and hides the Closed row when opened is true, and the
  /// reverse when it is false; this covers the icon and the line together.
  /// </summary>
  private void ChangeSkill(GameObject element, bool opened)
  {
    TreeInformation information = treeInformation[element];
    GameObject[][] status = information.status;
    {
      GameObject[] lines = status[(int)StatusType.Opend];

      foreach (GameObject item in lines)
      {
        item.SetActive(opened);
      }
    }
    {
      GameObject[] existLines = status[(int)StatusType.Closed];

      foreach (GameObject item in existLines)
      {
        item.SetActive(!opened);
      }
    }
  }

  /// <summary>
  /// Post-order: children are built first, then this node. The root (parent null) gets rows of
  /// length 1 with only a Panel; every other node also gets a Line slot.
  /// </summary>
  private void SetupSkillTree(GameObject element, GameObject parent)
  {
    for (int i = 0; i < element.transform.childCount; i++)
    {
      Transform transform = element.transform.GetChild(i);

      SetupSkillTree(transform.gameObject, element);
    }

    TreeInformation information = treeInformation[element];
    GameObject[][] statusList = new GameObject[(int)StatusType.Max][];

    for (int i = 0; i < statusList.Length; i++)
    {
      int skillLines = parent != null ? 2 : 1;

      statusList[i] = new GameObject[skillLines];
    }

    information.status = statusList;

    if (parent != null)
    {
      CloneSkillLine(element, statusList);
    }

    CloneSkillIcon(element, statusList);

    SkillDB.SkillData data = information.skillData;
    // The first visible state follows the skill's acquired flag.
    ChangeSkill(element, IsOpend(data));
  }

  public override IEnumerator LoadPrefabs()
  {
    // This order fixes the indexes that PrefabsID relies on.
    return LoadPrefabs(
      "Prefabs/Application/SkillTree/SkillTreeCanvas",
      "Prefabs/Application/UI/system",
      "Prefabs/Effect/Ui/ui_skilltree_open_blu",
      "Prefabs/Effect/Ui/ui_skilltree_open_grn",
      "Prefabs/Effect/Ui/ui_skilltree_open_red",
      "Prefabs/Effect/Ui/ui_skilltree_open_yel",
      "Prefabs/Application/SkillTree/NormalPanel",
      "Prefabs/Application/SkillTree/AbilityPanel",
      "Prefabs/Application/SkillTree/AttackPanel",
      "Prefabs/Application/SkillTree/UnlockPanel",
      "Prefabs/Application/SkillTree/SkillLine",
      "Prefabs/Application/SkillTree/ActiveNormalPanel",
      "Prefabs/Application/SkillTree/ActiveAbilityPanel",
      "Prefabs/Application/SkillTree/ActiveAttackPanel",
      "Prefabs/Application/SkillTree/ActiveUnlockPanel",
      "Prefabs/Application/SkillTree/ActiveSkillLine"
    );
  }

  public override IEnumerator Setup()
  {
    animatorManager = new SkillTreeAnimatorManager("SkillTree AnimatorManager");
    AddChildProcess(animatorManager);

    // Only prefab 0, the canvas prefab, is instantiated here; the others are cloned later as
    // needed.
    gameobject = new GameObject[1];

    for (int i = 0; i < gameobject.Length; i++)
    {
      GameObject obj = Object.Instantiate(prefabs[i]) as GameObject;
      obj.SetActive(true);
      gameobject[i] = obj;
    }

    GameObject root = canvas;

    // The tree root is the first direct child of the canvas that has a SkillDataHeader; the canvas
    // must contain one.
    for (int i = 0; i < root.transform.childCount; i++)
    {
      Transform transform = root.transform.GetChild(i);

      if (transform.gameObject.GetComponent<SkillDataHeader>() == null)
      {
        continue;
      }

      rootTree = transform.gameObject;
      break;
    }

    AttachWindow(canvas, "SkillPointPanel", "SkillPanel");

    treeInformation = new Dictionary<GameObject, TreeInformation>();

    tailList = new string[(int)PrefabsElementType.Max];
    tailList[(int)PrefabsElementType.Panel] = "Panel";
    tailList[(int)PrefabsElementType.Line] = "Line";

    // Must run before SetupSkillTree, which reads treeInformation for every node.
    CreateSkillList(rootTree);
    SetupSkillTree(rootTree, null);

    SetupSystemPanel(prefabs[(int)PrefabsID.System]);

    // Runs after SetupSkillTree so that acquired nodes show opened and their children show as
    // reachable.
    OpenAllSkill(rootTree);

    skillPointText = skillPoint.ToString();
    SetCursor(rootTree);

    // Effect
    effectID = new Dictionary<string, PrefabsID>();
    effectID["Attack"] = PrefabsID.EffectGreen;
    // Unlock maps to EffectStart, which is the same value as EffectBlue (2).
    effectID["Unlock"] = PrefabsID.EffectStart;
    effectID["Ability"] = PrefabsID.EffectRed;
    effectID["Normal"] = PrefabsID.EffectYellow;

    yield return null;
  }

  public override void Dispose()
  {
    // Stops running iTween tweens, including camera moves, before the base dispose.
    iTween.Stop();
    base.Dispose();
  }

  /// <summary>
  /// Used as the end callback of the open animation. It shows this node opened and marks each child
  /// as reachable: closed icon with an opened line. That also overwrites acquired children, which
  /// is why OpenAllSkill opens parents before children.
  /// </summary>
  private bool OpenSkill(GameObject element)
  {
    TreeInformation information = treeInformation[element];

    ChangeSkill(element, true);

    foreach (GameObject item in information.child)
    {
      GameObject[][] childState = treeInformation[item].status;

      childState[(int)StatusType.Opend][(int)ElementType.Panel].SetActive(false);
      childState[(int)StatusType.Opend][(int)ElementType.Line].SetActive(true);
      childState[(int)StatusType.Closed][(int)ElementType.Panel].SetActive(true);
      childState[(int)StatusType.Closed][(int)ElementType.Line].SetActive(false);
    }

    skillPointText = skillPoint.ToString();
    // The cursor returns to its Normal state because the node is now acquired.
    ActiveCursor(false);

    return true;
  }

  private bool IsOpenWindow()
  {
    if (isExistParticle) { return false; }
    if (isCameraMoving) { return false; }
    // With no points left the window is refused.
    if (skillPoint == 0) { return false; }
    if (systemWindowObject.activeSelf) { return false; }
    return true;
  }

  private bool OnOpenWindow()
  {
    if (!IsOpenWindow()) { return false; }
    // The current node must be unacquired and its parent acquired; the root always counts as
    // having an acquired parent.
    if (IsOpenSkill(current)) { return false; }
    if (!IsOpenParentSkill(current)) { return false; }

    systemWindow.Activate(ConvertString("SK_MSG_SKILL_POINT"), GUISystemWindow.ButtonType.No);
    // The first exit action opens the skill unless the window was cancelled; the second closes
    // without opening.
    System.Action[] actions = new System.Action[] { () => { OnCloseWindow(!systemWindow.isCancel); }, () => { OnCloseWindow(false); } };
    systemWindow.SetExitCall(actions);

    return true;
  }

  private bool OnCancel()
  {
    // Leaves the application only when no system window is open and no effect is playing.
    if (systemWindow.gameObject.activeSelf) { return false; }
    if (isExistParticle) { return false; }

    SetFinalizeRequest();

    return true;
  }

  private bool OnInputDir(InputDir inputDir)
  {
    if (isExistParticle) { return false; }
    if (isCameraMoving) { return false; }
    if (systemWindowObject.activeSelf) { return false; }

    // A child lying in the pressed direction takes priority; otherwise the parent is chosen if the
    // press points back toward it.
    GameObject target = GetNextSkillObject(current, inputDir);

    if (target == null)
    {
      target = GetPrevSkillObject(current, inputDir);
    }

    if (target)
    {
      StartCameraMove(target);
    }

    // Returns true only when a camera move was started.
    return target != null;
  }

  private void OnCloseWindow(bool isOpened)
  {
    if (isOpened)
    {
      OpenSkillStart(current);
    }

    systemWindowObject.SetActive(false);
    // Clears held input so that the closing press does not also act on the tree.
    inputModule.ResetInput();
  }

  private void OnChangeRequest(InputDir inputDir)
  {
    systemWindow.ToggleYesNoButton();
  }

  private bool OnWindowOk()
  {
    // OK means the first button (index 0) is selected.
    return systemWindow.selected == 0;
  }

  private GameObject GetNextSkillObject(GameObject element, InputDir inputDir)
  {
    // Returns the first child whose direction from this node equals the input.
    foreach (GameObject obj in treeInformation[element].child)
    {
      TreeInformation information = treeInformation[obj];

      if (information.direction != inputDir) { continue; }

      return obj;
    }

    return null;
  }

  private GameObject GetPrevSkillObject(GameObject element, InputDir inputDir)
  {
    // The root's parent is the canvas, which is not in treeInformation, so from the root this
    // returns null.
    GameObject obj = element.transform.parent.gameObject;

    if (!treeInformation.ContainsKey(obj))
    {
      return null;
    }

    // Maps each pressed direction to the direction a node must lie from its parent for that press
    // to go back. A node to the Right of its parent returns to it on Left.
    Dictionary<InputDir, System.Func<InputDir, bool>> actionList = new Dictionary<InputDir, System.Func<InputDir, bool>>();
    actionList[InputDir.Right] = delegate(InputDir direction) { return direction == InputDir.Left; };
    actionList[InputDir.Left] = delegate(InputDir direction) { return direction == InputDir.Right; };
    actionList[InputDir.Up] = delegate(InputDir direction) { return direction == InputDir.Down; };
    actionList[InputDir.Down] = delegate(InputDir direction) { return direction == InputDir.Up; };
    TreeInformation information = treeInformation[element];
    return actionList[inputDir](information.direction) ? obj : null;
  }

  private bool IsOpenSkill(GameObject element)
  {
    return IsOpend(treeInformation[element].skillData);
  }

  private bool IsOpenParentSkill(GameObject element)
  {
    Transform parent = element.transform.parent;
    // The root counts as having an opened parent.
    return element == rootTree ? true : IsOpenSkill(parent.gameObject);
  }

  /// <summary>
  /// Parent first, then children, so that OpenSkill on a child runs after its parent has reset it
  /// to closed.
  /// </summary>
  private void OpenAllSkill(GameObject element)
  {
    if (IsOpenSkill(element))
    {
      OpenSkill(element);
    }

    foreach (GameObject obj in treeInformation[element].child)
    {
      OpenAllSkill(obj);
    }
  }

  private void ActiveCursor(bool isActive)
  {
    Animator animator = cursor.GetComponent<Animator>();
    // Plays "Active" when the node under the cursor is still unacquired and "Normal" otherwise.
    animator.Play(isActive ? "Active" : "Normal");
  }

  public void SetCursor(GameObject element)
  {
    current = element;
    TreeInformation information = treeInformation[element];
    SkillDB.SkillData data = information.skillData;

    skillName = data.skillName;
    skillText = data.skillInformation;
    // Also updates the name and description panels for the new node.
    ActiveCursor(!IsOpend(data));
  }

  private void StartCameraMove(GameObject element)
  {
    // Sent to the root's component; SetCursor is the end callback, so current changes only after
    // the move has finished.
    camera.SendMessage(
      "MoveToAnimationStart",
      new SkillTreeCamera.MoveToParameter()
      {
        currentElement = current,
        nextElement = element,
        commands = new GUICommand(
          new GUICommandParameter<System.Action<GameObject>>(SetCursor)
        )
      }
    );
  }

  private bool OpenSkillStart(GameObject element)
  {
    TreeInformation information = treeInformation[element];
    GameObject[][] status = information.status;
    SkillDB.SkillData data = information.skillData;

    // Plays the skill's effect state on the closed icon; when it ends, OpenSkill(element) swaps in
    // the opened visuals.
    animatorManager.Add
    (
      new SkillTreeAnimationObject.Parameter()
      {
        currentElement = status[(int)StatusType.Closed][(int)ElementType.Panel],
        nextElement = element,
        stateName = data.effectID,
        commands = new GUICommand(
          new GUICommandParameter<System.Func<GameObject, bool>>(OpenSkill)
        )
      }
    );

    foreach (GameObject item in information.child)
    {
      GameObject[][] childState = treeInformation[item].status;

      // Each child's closed line plays the same state with no end callback.
      animatorManager.Add
      (
        new SkillTreeAnimationObject.Parameter()
        {
          currentElement = childState[(int)StatusType.Closed][(int)ElementType.Line],
          stateName = data.effectID,
        }
      );
    }

    // The flag and the point are committed at once, before any animation ends.
    MainGamePersistData.SkillFlags.SetAcquired(data.skillID);
    GameData.saveGameData.SubSkillPoint(1);
    // The effect is chosen by iconID and spawned at the node's position; isExistParticle blocks
    // input until the effect's Call runs.
    GameObject target = Object.Instantiate(prefabs[(int)effectID[data.iconID]]) as GameObject;
    target.transform.position = element.transform.position;
    ParticleAutoDestroy particleInformation = target.GetComponent<ParticleAutoDestroy>();
    particleInformation.Call = () => { isExistParticle = false; };
    isExistParticle = true;

    return true;
  }

  private bool IsOpend(SkillDB.SkillData data)
  {
    return (MainGamePersistData.SkillFlags.IsAcquired(data.skillID));
  }
}
