/*
 * Builds a row of HP dot icons under the HUD canvas and redraws them from an HpManager. Initialize
 * loads the dot prefab asynchronously and creates HpMax dots at 16-unit spacing. Update then calls
 * RefreshBar every frame, and HudManager can also call RefreshBar directly.
 */
using UnityEngine;
using System.Collections;

public class HpBar : HudItem
{
	/// <summary>
	/// Number of dot slots. RefreshBar indexes hpBarDot by HP slot, so hpManager.MaxHp is expected
	/// to stay at or below this count.
	/// </summary>
	private static readonly int HpMax = 21;
	private HpBarDot[]      hpBarDot = new HpBarDot[HpBar.HpMax];
	private HpManager       hpManager;
	private GameObject      root;

	public HpBar(string processName, HudManager hudManager, HpManager hpManager) : base(processName, hudManager)
	{
		this.hpManager = hpManager;
	}

	protected override IEnumerator Initialize()
	{
		ResourceRequest dotReq = Resources.LoadAsync("Prefabs/HUD/HpBarDot");

		yield return new WaitCondition(() => dotReq.isDone);

		root = hudManager.canvas.transform.FindChild("Root/HpBarRoot").gameObject;
		for (int i = 0; i < HpBar.HpMax; ++i)
		{
			GameObject  dot  = Object.Instantiate(dotReq.asset) as GameObject;
			RectTransform rect = dot.transform.GetComponent<RectTransform>();

			rect.SetParent(root.transform);
			// Dot i sits 16 units right of the root's anchor, so dot 0 is at x=0 and dot 20 at
			// x=320.
			rect.anchoredPosition = new Vector2(16 * i, 0);
			rect.localScale = Vector3.one;

			this.hpBarDot[i] = dot.GetComponent<HpBarDot>();
			this.hpBarDot[i].Setup();
		}

		// Draws once right after setup, so the bar is correct before the first Update frame.
		this.RefreshBar();
	}

	protected override IEnumerator Update()
	{
		while (true)
		{
			this.RefreshBar();

			yield return null;
		}
	}

	/// <summary>
	/// Hides every slot, then handles each slot below MaxHp: slots below Hp show full, the first
	/// missing slot shows a heal dot, and the rest show empty. Example: MaxHp 5, Hp 3 and HealRatio
	/// 60 give full, full, full, heal2, empty, and slots 5 and up stay hidden.
	/// </summary>
	public void RefreshBar()
	{
		var isDrawHeal = true;
		for (int i = 0; i < HpBar.HpMax; ++i)
		{
			this.hpBarDot[i].SetHide();
		}

		for (int i = 0; i < this.hpManager.MaxHp; i++)
		{
			if (i < this.hpManager.Hp)
			{
				this.hpBarDot[i].SetFull();
			}
			else if (isDrawHeal)
			{
				// A HealRatio below 50 picks the first heal image, and 50 or more picks the
				// second.
				if (this.hpManager.HealRatio < 50)
				{
					this.hpBarDot[i].SetHeal1();
				}
				else
				{
					this.hpBarDot[i].SetHeal2();
				}
				isDrawHeal = false;
			}
			else
			{
				this.hpBarDot[i].SetEmpty();
			}
		}
	}
}
