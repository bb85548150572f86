/*
 * Switches from other applications to the main game. Its update step finalizes any save or title
 * application and waits for each, then fades out. It then builds a MainGameProcess, using the
 * stage-builder constructor when one was given and the save-slot constructor otherwise, and adds
 * it under the pause root process.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// メインゲームを生成するプロセス
public class MainGameSetupProcess : ProcessBase
{
  private MainGameProcess mainGameProcess;
  private PlatformManager platformManager;
  private ApplicationManager appManager;
  private StageBuilder stageBuilder;
  private int areaId;
  private Vector2 position;
  private int saveDataIndex;
  private MainGameProcess.Mode mode;

  /// <summary>
  /// Save-slot entry. areaId, position and stageBuilder keep their defaults, so CreateProcess picks
  /// the save constructor.
  /// </summary>
  internal MainGameSetupProcess(string name, MainGameProcess.Mode mode, ApplicationManager appManager, PlatformManager platformManager, int saveDataIndex) : base(name)
  {
    this.platformManager = platformManager;
    this.appManager = appManager;
    this.saveDataIndex = saveDataIndex;
    this.mode = mode;
  }

  /// <summary>
  /// Explicit start entry. If stageBuilder is left null, CreateProcess still uses the save-slot
  /// constructor, with saveDataIndex at its default of 0.
  /// </summary>
  internal MainGameSetupProcess(string name, MainGameProcess.Mode mode, ApplicationManager appManager, PlatformManager platformManager, int areaId, Vector2 position, StageBuilder stageBuilder = null) :
      base(name)
  {
    this.platformManager = platformManager;
    this.appManager = appManager;
    this.stageBuilder = stageBuilder;
    this.areaId = areaId;
    this.position = position;
    this.mode = mode;
  }

  public MainGameProcess MainGameProcess
  {
    get
    {
      return this.mainGameProcess;
    }

    set
    {
      this.mainGameProcess = value;
    }
  }

  /// 初期化を自前で行う　Updateまで進む
  protected override IEnumerator InitializeProcess()
  {
    // Completes after one frame; all the real work happens in UpdateProcess.
    yield return null;
  }

  protected override IEnumerator UpdateProcess()
  {
    // Drives SetupMainGame step by step with a frame between steps, so UpdateProcess ends once
    // setup is done.
    EnumerateUpdate updater = new EnumerateUpdate(this.SetupMainGame());

    while (updater.MoveNext())
    {
      yield return null;
    }
  }

  /// メインゲーム画面に移行する
  private IEnumerator SetupMainGame()
  {
    // Existing applications are removed before the main game is created.
    yield return new EnumerateUpdate(this.RemoveApplication());
    yield return new EnumerateUpdate(this.CreateProcess());
  }

  /// アプリケーション存在していれば終了する
  private IEnumerator RemoveApplication()
  {
    // Each application is finalized only if present, and awaited before the next check.
    SaveApplication saveApp = appManager.FindApplication<SaveApplication>();

    if (saveApp != null)
    {
      saveApp.SetFinalizeRequest();

      yield return new WaitCondition(() => saveApp.IsFinish);
    }

    TitleApplication titleApp = appManager.FindApplication<TitleApplication>();
    
    if (titleApp != null)
    {
      titleApp.SetFinalizeRequest();
      
      yield return new WaitCondition(() => titleApp.IsFinish);
    }
  }

  private IEnumerator CreateProcess()
  {
    // The main game is created only after the fade-out completes.
    FadeManager.FadeOut();

    yield return new WaitCondition(() => FadeManager.IsEnd);

    if (this.stageBuilder != null)
    {
      this.mainGameProcess = new MainGameProcess("MainGame", mode, appManager, platformManager, areaId, position, stageBuilder);
    }
    else
    {
      this.mainGameProcess = new MainGameProcess("MainGame", mode, appManager, platformManager, saveDataIndex);
    }

    GameSystem.pauseRootProcess.AddChildProcess(this.mainGameProcess, ushort.MaxValue);

    yield return null;
  }
}
