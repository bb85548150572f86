/*
 * Tracks a stock's nanomachine state and sets isParamChanged on each transition to Sticking.
 */
using UnityEngine;

[System.Serializable]
public class Nanomachine {
	[SerializeField] State state;
	public bool isParamChanged = false;
	/// <summary>
	/// Static fields are initialized before instance fields, so this starts from
	/// maxNanomachineFaintTime.
	/// </summary>
	public Frame aliveTime = new Frame(maxNanomachineFaintTime);
	/// <summary>
	/// 気絶してからの時間
	/// </summary>
	public static readonly int maxNanomachineFaintTime = 600;

	public enum State {
		None,
		Sticking,
		Faint
	}

	public bool IsHaveNanomachine { get { return state != State.None; } }
	/// <summary>
	/// True only moves None to Sticking; false always calls SetFaint, whatever the current state.
	/// </summary>
	public bool IsSticking {
		get { return state == State.Sticking; }
		set {
			if (value && state == State.None) {
				state = State.Sticking;
				isParamChanged = true;
			} else if (!value) {
				SetFaint();
			}
		}
	}
	public bool IsFaint {
		get { return state == State.Faint; }
	}

	/// <summary>
	/// Only a fainted nanomachine revives; it returns to Sticking and restarts aliveTime at 0.
	/// </summary>
	public void SetAlive() {
		if (state == State.Faint) {
			state = State.Sticking;
			isParamChanged = true;
			aliveTime.Set(0);
		}
	}

	public void SetFaint() {
	}
}
