/*
 * Counts nested requests. Request runs its action only when the count goes from 0 to 1, EndRequest
 * runs its action only when the count returns to 0, and every change raises OnChange.
 */
using System;

public class ReferenceCountingAction
{
	public event Action OnChange;

	private int _count = 0;

	public int count
	{
		get
		{
			return _count;
		}

		private set
		{
			_count = value;

			// 値が変わったので呼んでおく
			if(OnChange != null) OnChange();
		}
	}

	/// <summary>
	/// This raises OnChange even when the value is unchanged.
	/// </summary>
	public void CopyCount(ReferenceCountingAction src)
	{
		count = src.count;
	}

	public bool Request()
	{
		return Request(()=>{});
	}

	public bool Request(Action action)
	{
		bool doAction = false;

		// 最初の１回
		if(0 == count)
		{
			action();
			doAction = true;
		}

		count++;

		return doAction;
	}

	public bool EndRequest()
	{
		return EndRequest(()=>{});
	}

	public bool EndRequest(Action action)
	{
		bool doAction = false;

		// ここで度を超してるかだはチェックしない

		count--;

		if(0 == count)
		{
			action();
			doAction = true;
		}

		return doAction;
	}
}
