/*
 * Measures time within a frame from a StartFrame mark against a one-frame budget of 1/60 s. Loops
 * such as FieldProcess initialization poll that budget through IsOverflowFrameTime. The
 * DISP_TIME-only methods log lap and total times.
 */
using UnityEngine;

public class FrameTimeManager
{
	public const float FPS = 60.0f;
	public const float ONE_FRAME_TIME = 1.0f / FPS; // 1 frame = 0.016666... sec

	public float debugLastTime;
	public float debugStartTime;

	public float frameStartTime;
	
	public FrameTimeManager() {
	}


	/// <summary>
	/// Calls to these three methods are removed unless DISP_TIME is defined.
	/// </summary>
	[System.Diagnostics.Conditional( "DISP_TIME" )]
	public void StartMeasure( string startName = "" ) {
		Debug.Log( "Start" + startName );
		debugLastTime  = Time.realtimeSinceStartup;
		debugStartTime = debugLastTime;
	}

	[System.Diagnostics.Conditional( "DISP_TIME" )]
	public void DebugDispTime( string name ) {
		// Logs the time since the previous log and since StartMeasure, to two decimals each, then
		// moves the lap mark.
		var current = Time.realtimeSinceStartup;
		Debug.Log( "Time["+name+"][" + ( current - debugLastTime ).ToString( "F2" ) + "][" + ( ( Time.realtimeSinceStartup - debugStartTime ).ToString( "F2" ) ) + "]" );
		debugLastTime = current;
	}

	[System.Diagnostics.Conditional( "DISP_TIME" )]
	public void EndMeasure() {
		Debug.Log( "End-total:" + ( Time.realtimeSinceStartup - debugStartTime ) );
	}

	/// <summary>
	/// 時間計測を開始する
	/// </summary>
	public void StartFrame() {
		frameStartTime = Time.realtimeSinceStartup;
	}

	public bool IsOverflowFrameTime {
		get {
			// Uses real time, so Time.captureFramerate does not affect it. It turns true once more
			// than about 16.7 ms have passed since StartFrame.
			return ONE_FRAME_TIME < Time.realtimeSinceStartup - frameStartTime;
		}
	}
}
