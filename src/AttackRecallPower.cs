/*
 * Counts how many attacks can still be recalled. Power starts at 0 until SetMax refills it to the
 * constructor's maximum, and subtracting any number lowers it by exactly one, never below zero.
 */
using UnityEngine;

public class AttackRecallPower {

	const int DefaultMax = 1;
	int Max = DefaultMax;

	public AttackRecallPower(int max = DefaultMax) {
		this.Max = max;
	}

	//回収できる力. 通常は１
	private int Power {
		get;
		set;
	}

	public void SetMax() {
		Power = Max;
	}

	public bool IsEmpty {
		get {
			return Power <= 0;
		}
	}

	/// <summary>
	/// 攻撃を回収した時の計算、値を減らす
	/// </summary>
	public static AttackRecallPower operator -(AttackRecallPower a, int b) {
		a.Power--;
		a.Power = Mathf.Max(a.Power, 0);
		return a;
	}
}
