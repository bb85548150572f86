/*
 * Tracks the timed invincibility window after a hit and announces its start and end through two
 * callbacks, which Player hooks to blink and to change its collision mask.
 */
using UnityEngine;

public class PlayerDamageState
{
	enum Status
	{
		Normal,
		Invincible,
		Death,
	}

	public System.Action OnStartInvincible;
	public System.Action OnEndInvincible;

	Status status;

	public enum InvinsibleTime
	{
		Normal = 60,
	}

	Frame invincibleFrame = new Frame(0);

	public void UpdateState()
	{
		switch (status)
		{
			case Status.Normal:
				break;
			case Status.Invincible:
				invincibleFrame--;
				if (invincibleFrame <= 0)
				{
					status = Status.Normal;

					if (OnEndInvincible != null)
					{
						OnEndInvincible();
					}
				}
				break;
			case Status.Death:
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Always resets the counter, but OnStartInvincible fires only when called from Normal, so
	/// repeated calls extend the window without firing again. With the default of 60, the 60th
	/// UpdateState call afterwards ends the window and fires OnEndInvincible.
	/// </summary>
	public void SetInvincible(InvinsibleTime time = InvinsibleTime.Normal)
	{
		invincibleFrame.Set((int)time);

		if (status == Status.Normal)
		{
			if (OnStartInvincible != null)
			{
				OnStartInvincible();
			}

			status = Status.Invincible;
		}
	}

}
