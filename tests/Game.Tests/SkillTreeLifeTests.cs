using System.Linq;
using UnityEngine;
using Xunit;
using static PauseTests;

/// <summary>
/// The life-up and heal-speed skills that the player reads are in the skill table and the tree.
/// </summary>
public class SkillTreeLifeTests
{
	[Fact]
	public void SkillTreeBuysALifeUpAndAHealSpeedAfterAutoHeal()
	{
		// New game with five points in the save: up the tree to Duck Lock, Drill Recall, Auto Heal (S17) and the first
		// heal speed above it, then back down to Duck Lock and right to a life-up.
		var run = Field();
		GameData.saveGameData.AddSkillPoint(5);
		Tap(run, "Tab");
		run.StepUntil(() => Current is PauseApplication && Selected == "Map", 60);
		Tap(run, "S");
		Tap(run, "Return");
		run.StepUntil(() => Current is SkillTreeApplication && Current.IsInitialized);
		foreach (var (keys, name, id) in new[] { ("W", "Duck Lock", "S07"), ("W", "Drill Recall", "S13"), ("W", "Auto Heal", "S17"),
			("W", "Heal Speed I", "S22"), ("SSSD", "Life Up III", "S08") })
		{
			foreach (char k in keys) Tap(run, k.ToString(), 20);
			Assert.Equal(name, Label("SkillTreeCanvas(Clone)/SkillPanel/Label/Text"));
			Confirm(run, 0);
			run.Step(20);
			Assert.True(MainGamePersistData.SkillFlags.IsAcquired(id));
		}
		Assert.Equal(0, GameData.saveGameData.GetSkillPoint());
		Tap(run, "Escape");
		run.StepUntil(() => Current is PauseApplication && Selected == "Map", 120);
		for (int i = 0; i < 5; i++) Tap(run, "S");
		Tap(run, "Return");
		run.StepUntil(() => !MainGamePersistData.MainGameProcess.IsPause, 60);
		run.Step(2);
		var hp = MainGamePersistData.PlayerData.hpManager;
		Assert.Equal((6, 6), (hp.MaxHp, hp.Hp));
		var dots = GameObject.Find("HudCanvas(Clone)/Root/HpBarRoot").GetComponentsInChildren<HpBarDot>();
		Assert.Equal(6, dots.Count(d => d.transform.Find("full").gameObject.activeSelf));
		Assert.Equal(6, dots.Count(d => new[] { "full", "empty", "heal1", "heal2" }.Any(n => d.transform.Find(n).gameObject.activeSelf)));
		Assert.Equal(60, Object.FindObjectOfType<Player>().skillManager.LefeHealSpeed);
		Assert.DoesNotContain("Missing flag", run.Log);
		Assert.DoesNotContain("Exception", run.Log);
	}
}
