using UnityEngine;
using System;

// HP管理を行うクラス
public class HpManager {
	public Action OnDeath;

	public HpManager() {
	}

	private int hp;
	/// <summary>
	/// Frames needed to regain 1 HP; UpdateAutoHeal can lower this with speedUpFrame.
	/// </summary>
	private static readonly int HealSpeed = 1200;
	Frame healFrame = new Frame(0);

	/// <summary>
	/// 体力
	/// </summary>
	/// <value>The hp.</value>
	public int Hp {
		get { return hp; }
		private set { this.hp = value; }
	}

    public int MaxHp { get; set; }

	/// <summary>
	/// 体力満タンかどうか?
	/// </summary>
	/// <value>If hp is full, be true; otherwise, false.</value>
	public bool IsFull {
		get { return Hp == MaxHp; }
	}

	/// <summary>
	/// 死んでいるかどうか
	/// </summary>
	/// <value><c>true</c> if hp is Zero or less[dead]; otherwise, <c>false</c>.</value>
	public bool IsDead {
		get { return Hp <= 0; }
	}

	public int HealRatio {
		get {
			// Progress toward the next point, in percent: 600 frames gives 50.
			return (int)((float)(int)healFrame / HealSpeed * 100f);
		}
	}

	public static int SizeToDamagePoint(Damage.Power power) {
		switch (power) {
			case Damage.Power.None:
				return 0;
			case Damage.Power.SS:
				return 1;
			case Damage.Power.S:
				return 2;
			case Damage.Power.M:
				return 3;
			case Damage.Power.L:
				return 4;
			case Damage.Power.X:
				// Meant to empty any normal HP bar in one hit.
				return 1000;
		}
		return 0;
	}

	/// <summary>
	/// 初期化するのだ
	/// </summary>
	/// <param name="hp">Hp.</param>
	public void Initialize(int hp) {
		Hp = hp;
	    MaxHp = hp;
	}

	/// <summary>
	/// ダメージをセットしてくれるぞ
	/// </summary>
	/// <param name="power">Power.</param>
	public void SetDamage(Damage.Power power) {
		SetDamage(SizeToDamagePoint(power));
	}

	public void SetDamage(int damage) {
		Hp -= damage;
		// HP never goes below 0. Taking damage resets the heal progress. OnDeath runs on every hit
		// that leaves HP at 0, including hits after death.
		Hp = Mathf.Max(Hp, 0);
		healFrame.Set(0);
		if (Hp <= 0 && OnDeath != null) {
			OnDeath();
		}
	}

	public void UpdateAutoHeal(int speedUpFrame) {
		if (IsFull == false) {
			healFrame++;
			// With speedUpFrame of 1200 or more, the threshold is 0 or less and HP rises every
			// frame. A dead character with HP 0 still heals.
			if (HealSpeed - speedUpFrame <= (int)healFrame) {
				Hp++;
				healFrame.Set(0);
			}
		}
	}

	/// <summary>
	/// 体力全回復
	/// </summary>
	public void HealFull() {
		hp = MaxHp;
	}
}
