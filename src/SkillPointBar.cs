using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class SkillPointBar : HudItem {
	private RectTransform hpBar;
    private Text skillPoint;
	private Font font0;
	private Font font1;

	public SkillPointBar(string processName, HudManager hudManager):base(processName, hudManager) {
	}
	static private readonly int PointBarWidth = 296;

	protected override IEnumerator Initialize() {
        var dotReq = Resources.LoadAsync("Prefabs/HUD/HpBarDot");
        yield return new WaitCondition(()=>dotReq.isDone);
		font0 = Resources.Load<Font>("UI/Fonts/HudFont_00");
		font1 = Resources.Load<Font>("UI/Fonts/HudFont_01");

		hpBar = hudManager.canvas.transform.FindChild("Root/SkillMeterBase/Mask/SkillMeterBar").GetComponent<RectTransform>();
        skillPoint = hudManager.canvas.transform.FindChild("Root/SkillNumBase/Text").gameObject.GetComponent<Text>();
		RefreshBar();
		yield return null;
	}
	protected override IEnumerator Update() {
		while (true) {
			RefreshBar();
			yield return null;
		}
	}

	/// <summary>ゲージの残量を更新する</summary>
	private void RefreshBar() {
		// The bar slides left behind its mask by the unfilled share of 200 crystals. For example,
		// 50 crystals gives a ratio of 0.75, which sets the offset to -222.
		float ratio = 1.0f - (GameData.saveGameData.GetNanoCrystal() / 200f);
		hpBar.localPosition = new Vector3(-PointBarWidth * ratio, 0, 0);

		int skillPointValue = GameData.saveGameData.GetSkillPoint();
		skillPoint.text = skillPointValue.ToString();
		// Zero or fewer attacks shows the count in the first font.
		skillPoint.font = skillPointValue <= 0 ? font0 : font1;
	}
}
