/*
 * Loads and instantiates the HUD canvas prefab, then adds the HP bar, skill point bar and boss HP
 * bar as child processes and waits until they have all initialized. The bars find their parent
 * objects under this canvas, so the canvas has to exist before they are added. Finish destroys the
 * canvas, and SetVisible toggles the whole HUD at once.
 */
using UnityEngine;
using System.Collections;

public class HudManager : EnumlateProcessBase
{
	public  GameObject  canvas;
	private HpBar       hpBar;
	private SkillPointBar skillPointBar;
	private BossHpBar bossHpBar;
	private HpManager   hpManager;

  public HudManager(string processName, HpManager hpManager) : base(processName)
  {
		this.hpManager = hpManager;
  }

	public BossHpBar BossHpBar
	{
		get
		{
			return this.bossHpBar;
		}
	}

	protected override IEnumerator Initialize()
	{
		ResourceRequest req = Resources.LoadAsync("Prefabs/HUD/HudCanvas");

		yield return new WaitCondition(() => req.isDone);

		// Set before the bars are created, because HpBar.Initialize looks up its root under this
		// canvas.
		this.canvas = Object.Instantiate(req.asset) as GameObject;
		hpBar = new HpBar("HpBar", this, this.hpManager);
		skillPointBar = new SkillPointBar("SkillPointBar", this);
		this.AddChildProcess(this.hpBar, ushort.MaxValue);
		this.AddChildProcess(this.skillPointBar, ushort.MaxValue);
		this.bossHpBar = new BossHpBar("BossHpBar", this);
		this.AddChildProcess(this.bossHpBar, ushort.MaxValue);

		// Initialization completes only after every child bar has initialized.
		yield return new WaitCondition(() => this.CheckHaveUnInitializedChildProcess() == false);
	}

	protected override IEnumerator Update()
	{
		while (true)
		{
			yield return null;
		}
	}

	protected override IEnumerator Finish()
	{
		Object.Destroy(this.canvas);
		yield return null;
	}

	public void SetVisible(bool isVisible)
	{
		this.canvas.SetActive(isVisible);
	}

	public bool GetVisible()
	{
		return this.canvas.activeSelf;
	}

	public void Refresh()
	{
		// Forces an immediate HP bar redraw instead of waiting for the bar's next Update frame.
		this.hpBar.RefreshBar();
	}
}
