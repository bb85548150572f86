/*
 * Shows a save-slot sub-window with three buttons, waits for the player's choice, then runs the
 * matching follow-up. InitializeProcess loads the canvas and wires each button's click and cancel
 * events to handlers that write the shared resutl field. UpdateApplication plays "In", selects the
 * first button, waits until a handler changes resutl from None, turns input off, then hands
 * control to StartGame, DeleteGame or ReturnSaveSelect through SetNextUpdater. SetInputModule must
 * run before InitializeProcess, because both InitializeProcess and UpdateApplication set IsEnable
 * on the stored module.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using UnityEngine.EventSystems;

/// <summary>
/// セーブウィンドウのサブウィンドウアプリケーション
/// </summary>
public class SaveSubWindow : ApplicationBase
{

  /// <summary>
  /// ウィンドウの選択結果
  /// </summary>
  private enum SelectResult
  {
    /// <summary>
    /// None is the waiting state; UpdateApplication blocks until a click or cancel handler replaces
    /// it.
    /// </summary>
    StartGame,        //ゲームスタート
    DeleteGame,       //ゲームのデータを削除
    Return,           //戻った場合
    None,
  }

  /// <summary>
  /// Receives the MainGameSetupProcess when the player starts a game; platformManager is passed on
  /// to that process.
  /// </summary>
  private ProcessManager mainGameParentProcess;
  private PlatformManager platformManager;
  private Animator animator;
  private CanvasManager canvas;
  /// <summary>
  /// The handler at action[i] is attached to "Button" + i, so button 0 starts the game, 1 deletes
  /// the save and 2 returns.
  /// </summary>
  private CancelButtonBase[] buttons;
  private UnityAction[] action;
  private SaveInputModule inputModule;
  /// <summary>
  /// Written by the click and cancel handlers and read by UpdateApplication's wait condition.
  /// </summary>
  private SelectResult resutl = SelectResult.None;

  public SaveSubWindow(string processName, ProcessManager mainGameParentProcess, PlatformManager platformManager)
    : base(processName)
  {
    this.mainGameParentProcess = mainGameParentProcess;
    this.platformManager = platformManager;
  }

  /// <summary>
  /// ゲームが開始したか
  /// </summary>
  public bool isStartGame
  {
    // Set to true only at the end of StartGame, after the fade has finished and the main game
    // process has been added.
    get;
    private set;
  }

  public override void SetInputModule(BaseInputModule module)
  {
    // The cast gives null for any module that is not a SaveInputModule, and later IsEnable
    // assignments would then throw.
    inputModule = module as SaveInputModule;
  }

  /// <summary>
  /// 初期化プロセス
  /// </summary>
  /// <returns></returns>
  protected override IEnumerator InitializeProcess()
  {
    canvas = new CanvasManager("Prefabs/Application/Save/SaveWindowCanvas");
    Debug.Log(canvas);
    //キャンバスの初期化を待つ
    IEnumerator init = canvas.InitializeCanvas();
    // Steps the canvas initializer by hand, one step per frame. init.Current is discarded, so each
    // step takes one frame whatever it yields.
    while (init.MoveNext())
    {
      yield return null;
    }

    // The animator on the "Root" child plays the "In" and "Out" states used later.
    animator = canvas.gameObject.transform.FindChild("Root").GetComponent<Animator>();

    //各ウィンドウの初期化
    buttons = new CancelButtonBase[3];
    action = new UnityAction[]
    {
      StartGame_OnClick, 
      DeleteGame_OnClick, 
      ReturnSaveSelect_OnClick
    };

    // The canvas prefab must contain Button0 to Button2 as CancelButtonBase; otherwise the lookup
    // or cast gives null and AddListener throws. Cancel on any button goes to Save_OnCancel, the
    // same as the return button.
    for (int i = 0; i < 3; ++i)
    {
      buttons[i] = canvas.Buttons["Button" + i] as CancelButtonBase;  //ボタン
      buttons[i].onClick.AddListener(action[i]);
      buttons[i].onCancel.AddListener(Save_OnCancel);
      //selectの更新
      buttons[i].OnSelectAction += OnSelectChange;
    }

    //最初のキーマトリクスの更新を防ぐ
    input.SkipNextTrigger();

    // Input is turned on here and again at the start of each UpdateApplication run, because that
    // run turns it off once a choice is made.
    inputModule.IsEnable = true;
  }

  public override IEnumerator UpdateApplication()
  {
    // Turned back on for each run, since the previous run turned it off after a choice.
    inputModule.IsEnable = true;
    animator.Play("In");
    // The first button is selected only after the "In" animation has finished.
    yield return new WaitAnime(animator, "In");
    Debug.Log("start");

    //選択状態の初期化
    buttons[0].Select();
    // Reset on every run so that a choice left over from an earlier run cannot meet the wait
    // condition at once.
    resutl = SaveSubWindow.SelectResult.None;

    //選択結果が出るまで待つ
    yield return new WaitCondition(() => resutl != SaveSubWindow.SelectResult.None);

    // Stops further clicks from changing resutl while the chosen follow-up runs.
    inputModule.IsEnable = false;

    //次の処理をセットする
    switch (resutl)
    {
      // The wait above ensures resutl is not None here, so one of these three cases always runs.
      case SaveSubWindow.SelectResult.StartGame:
        SetNextUpdater(StartGame());
        break;
      case SaveSubWindow.SelectResult.DeleteGame:
        SetNextUpdater(DeleteGame());
        break;
      case SaveSubWindow.SelectResult.Return:
        SetNextUpdater(ReturnSaveSelect());
        break;
    }
  }

  /// <summary>
  /// セーブデータから始める
  /// </summary>
  /// <returns></returns>
  private IEnumerator StartGame()
  {
    // Marks the title state as exiting and stops the BGM before the fade-out begins.
    VolatilityData.TitleState = VolatilityData.TitleProcessState.Exit;
    GameSound.StopBGM();

    //フェードアウトする
    FadeManager.FadeOut(FadeSpeed.DefaultSpeed, false);

    //フェードの終了を待つ
    while (!FadeManager.IsEnd)
    {
      // Polls the fade every frame; the main game process is added only after the screen has fully
      // faded.
      yield return null;
    }

    //メインゲームのプロセスを追加する
    mainGameParentProcess.AddProcess(new MainGameSetupProcess(
      "MainGameSetupProcess",
      MainGameProcess.Mode.Story,
      AppManger,
      platformManager,
      VolatilityData.SelectSaveIndex));

    // This updater does not request finalize; it only raises the flag.
    isStartGame = true;
  }

  /// <summary>
  /// データの削除
  /// </summary>
  /// <returns></returns>
  private IEnumerator DeleteGame()
  {
    //システムのメッセージウィンドウ
    MessageWindow msgWin = MessageWindow.GetMessageWindow(MessageWindowProcess.WinType.System);
    // Opens the system message window with the delete confirmation key, then waits until the
    // message has finished.
    msgWin.SetMessage("SV_DELETE_CHECK");
    msgWin.Open();

    //メッセージの終了を待つ
    while (!msgWin.isEndMsg)
    {
      yield return null;
    }

    //選択ウィンドウを出す
    YesNoWindow.Result resutl = YesNoWindow.Result.None;
    // The callback writes to this local resutl, which hides the field of the same name, so the
    // yes/no answer stays inside this coroutine.
    YesNoWindow yesNoWin = new YesNoWindow("YesNoWindow", (ret) =>
    {
      resutl = ret;
    });

    // The yes/no window runs as a child process, and the loop below polls IsFinish on it.
    AddChildProcess(yesNoWin);

    //結果が出るまで待つ
    while (!yesNoWin.IsFinish)
    {
      yield return null;
    }

    //YES
    if (resutl == YesNoWindow.Result.Yes)
    {
      //データを削除する
      SaveData.DeleteSaveData(VolatilityData.SelectSaveIndex);
      // The same message window is reused for the completion message. On No, the code skips
      // straight to closing it.
      msgWin.Open();
      msgWin.SetMessage("SV_DELETE_END");
      while (!msgWin.isEndMsg)
      {
        yield return null;
      }
    }

    //ウィンドウを閉じる
    msgWin.Close();
    //ウィンドウが閉じるまで待つ
    while (msgWin.IsOpen)
    {
      // Waits until the window has fully closed before asking to finalize.
      yield return null;
    }

    //終了リクエスト
    SetFinalizeRequest();
    // After the finalize request, this updater does not end; it yields once every frame.
    while (true)
    {
      yield return null;
    }
  }

  /// <summary>
  /// 最初の画面に戻る
  /// </summary>
  /// <returns></returns>
  private IEnumerator ReturnSaveSelect()
  {
    // Only the return path plays "Out"; the delete path finalizes without it.
    animator.Play("Out");
    yield return new WaitAnime(animator, "Out");
    //終了リクエスト
    SetFinalizeRequest();
    while (true)
    {
      yield return null;
    }
  }

  /// <summary>
  /// 終了プロセス
  /// </summary>
  /// <returns></returns>
  protected override IEnumerator FinalizeProcess()
  {
    // The canvas is disposed before the base finalize steps run, which are then pumped one per
    // frame like the initializer.
    canvas.Dispose();
    IEnumerator finalize = base.FinalizeProcess();
    while (finalize.MoveNext())
    {
      yield return null;
    }
  }

  /// <summary>
  /// ゲームスタートボタン
  /// </summary>
  private void StartGame_OnClick()
  {
    resutl = SelectResult.StartGame;
    // Clears the EventSystem selection so that no button stays selected; the next
    // UpdateApplication run selects button 0 again.
    EventSystem.current.SetSelectedGameObject(null);
  }

  /// <summary>
  /// データ削除ボタン
  /// </summary>
  private void DeleteGame_OnClick()
  {
    resutl = SelectResult.DeleteGame;
    EventSystem.current.SetSelectedGameObject(null);
  }

  /// <summary>
  /// 戻るボタン
  /// </summary>
  private void ReturnSaveSelect_OnClick()
  {
    // The return button shares the cancel handler, so both give SelectResult.Return.
    Save_OnCancel();
  }

  /// <summary>
  /// キャンセル
  /// </summary>
  private void Save_OnCancel()
  {
    resutl = SelectResult.Return;
    EventSystem.current.SetSelectedGameObject(null);
  }

  /// <summary>
  /// セレクトの変更が起こった場合
  /// </summary>
  /// <param name="eventData"></param>
  private void OnSelectChange(BaseEventData eventData)
  {
  }
}
