/*
 * Wraps an integer frame count at a fixed 60 frames per second. It converts between frames and
 * seconds and implicitly to and from int, and Times offers a call throttle.
 */
using System;

public class Frame {
	int frame = 0;
	int times = 0;

	public static readonly int FPS = 60;
	static readonly float ONE_FRAME_TIME = 1.0f / FPS;

	public Frame( int frame = 0 ) {
		Set( frame );
	}

	public bool IsPositive {
		get {
			return 0 < frame;
		}
	}

	/// <summary>
	/// Zero counts as negative, so exactly one of IsPositive and IsNegative is true.
	/// </summary>
	public bool IsNegative {
		get {
			return 0 >= frame;
		}
	}

	public void Set( int frame ) {
		this.frame = frame;
	}

	public override string ToString () {
		return frame.ToString();
	}

	/// <summary>
	/// デリゲートを実行する
	/// </summary>
	/// <param name="func">Func.</param>
	public void Next( Action func ) {
		func();
	}

	/// <summary>
	/// n フレーム以上になったフレームで実行
	/// </summary>
	/// <param name="time">Time.</param>
	/// <param name="func">Func.</param>
	public void Times( int time, Action func ) {
		// The counter starts at 0, so the first call runs func. With time 2 it then runs on every
		// third call, which is once per time+1 calls.
		times--;
		if ( times <= -1 ) {
			func();
			times = time;
		}
	}

	/// <summary>
	/// 前のフレームとの時間差を frame 単位で求める
	/// </summary>
	/// <value>The time delta frame.</value>
	public static float TimeDeltaFrame {
		get {
			// At 60 FPS, a 0.0333 s frame gives about 2.
			return UnityEngine.Time.deltaTime * FPS;
		}
	}

	/// <summary>
	/// フレーム値を時間[s]へ変換する
	/// フレーム値を小数で持つ可能性を排除
	/// </summary>
	/// <returns>The to time.</returns>
	/// <param name="frame">Frame.</param>
	public static float FrameToTime( int frame ) {
		// For example, 30 frames gives 0.5 s.
		return frame * ONE_FRAME_TIME;
	}

	public static float TimeToFrame( float time ) {
		return time / ONE_FRAME_TIME;
	}

	public static int FrameToFrame( int frame ) {
		return frame;
	}


	/// <summary>
	/// +, - and * change and return the left operand itself, while ++ and -- build a new Frame.
	/// </summary>
	public static Frame operator +( Frame a, int b ) {
		a.frame = a.frame + b;
		return a;
	}

	public static Frame operator - ( Frame a, int b ) {
		a.frame = a.frame - b;
		return a;
	}

	public static Frame operator * ( Frame a, int b ) {
		a.frame = a.frame * b;
		return a;
	}

	public static Frame operator ++( Frame a ) {
		var result = new Frame( a.frame + 1 );
		return result;
	}

	public static Frame operator --( Frame a ) {
		var result = new Frame( a.frame - 1 );
		return result;
	}

	public static implicit operator int( Frame val ) {
		return val.frame;
	}

	public static implicit operator Frame( int val ) {
		return new Frame( val );
	}
}
