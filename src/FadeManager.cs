/*
 * Drives full-screen colour fades through a static instance that the constructor sets. It also
 * owns a post-effect camera whose image effects and animator SetTimeWarpImageEffect switches on.
 * FadeOut and FadeIn store a ColorFade enumerator in fadeUpdater. UpdateProcess steps it once per
 * frame, and PauseUpdateProcess steps it during pause only when the fade asked for that or
 * application mode is held. When the enumerator ends, fadeUpdater is cleared, and IsEnd reports
 * exactly that. InitializeProcess must run before the static helpers that touch root, the camera
 * or the effect components.
 */
using UnityEngine;
using System.Collections;
using UI = UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using System.Collections.Generic;

public class FadeManager : ProcessBase {

	RenderTexture renderTexture;
	GameObject captureBox;
	Camera postEffectCamera;
	Animator timeWarpAnimator;
	Fisheye fisheye;
	ContrastEnhance contrastEnhance;
	VignetteAndChromaticAberration vignetteAndChromaticAberration;
	ColorCorrectionCurves colorCorrectionCurves;
	Vortex vortex;

	AnimatorObject animatorObject;

	// フェードするときに作成した関数
	IEnumerator fadeUpdater;
	/// <summary>
	/// Set from the isPauseUpdate argument of the latest FadeOut or FadeIn, and cleared when a fade
	/// finishes during pause.
	/// </summary>
	bool isPauseUpdate;

	// フェードボックス
	FadeObject root;
	/// <summary>
	/// Second overlay, changed only through SetForceColor; ColorFade never animates it.
	/// </summary>
	FadeObject forceRoot;


	// アプリケーション制御モード
	ReferenceCountingAction appControlModeReferenceCount = new ReferenceCountingAction();

	// 外部用シングルトン
	static FadeManager instance = null;
	/// <summary>
	/// Each construction replaces the static instance, so the static helpers act on the most
	/// recently built manager; capture() renders into the texture loaded here.
	/// </summary>
	public FadeManager( string name ) : base( name ) {
		FadeManager.instance = this;
		FadeManager.instance.renderTexture = Resources.Load<RenderTexture>("UI/Etc/Captcha");
	}

	// アプリケーション制御モードかどうか.
	bool isAppMode {
		get {
			// True while the counter driven by SetApplicationFadeMode is above zero.
			return 0 < appControlModeReferenceCount.count;
		}
	}

	// 終了しているかどうか
	public static bool IsEnd {
		get {
			// A finished, broken or never-started fade all read as ended, as does having no
			// instance at all.
			return instance == null || instance.fadeUpdater == null;
		}
	}

	/// <summary>
	/// 初期化プロセス
	/// </summary>
	/// <returns>The start.</returns>
	protected override IEnumerator InitializeProcess() {

		var postEffectRes = Resources.Load( "Prefabs/Effect/Gimmick/PostEffectCamera" );
		var postEffect = Instantiate( postEffectRes ) as GameObject;

		Object res = Resources.Load( "Prefabs/Fade/FadeRoot" );
		GameObject fadeObject = Instantiate( res ) as GameObject;

		Object forceFadeRes = Resources.Load( "Prefabs/Fade/ForceFadeRoot" );
		GameObject forceFadeObject = Instantiate( forceFadeRes ) as GameObject;

		// フェードの初期化.
		root = fadeObject.AddComponent< FadeObject >();
		// Initialize keeps the Image of the child named "Plane", which all colour writes target.
		root.Initialize( "Plane" );
		forceRoot = forceFadeObject.AddComponent<FadeObject>();
		forceRoot.Initialize( "Plane" );

		postEffectCamera = postEffect.GetComponent<Camera>();

		animatorObject = postEffect.GetComponent<AnimatorObject>();
		animatorObject.Initialize(
			postEffect.GetComponent<Animator>()
		);

		// The cube is shown only while a capture fade runs.
		captureBox = postEffectCamera.transform.FindChild("Cube").gameObject;
		// Must follow the postEffectCamera assignment, since ResetTimeWarpEffect reads it through
		// GetPostEffectCamera, which also needs instance to already be this object.
		ResetTimeWarpEffect();

		// The camera stays off until SetVisiblePostEffect(true) is called.
		SetVisiblePostEffect(false);

		yield return null;
	}

	/// <summary>
	/// アップデート処理
	/// </summary>
	/// <returns>The update.</returns>
	protected override IEnumerator UpdateProcess() {
		// Each pass advances the fade by one step; once MoveNext reports the end, the enumerator
		// is dropped so IsEnd turns true.
		for(;;) {
			// 画面全体をフェードさせる.
			if ( fadeUpdater != null && !fadeUpdater.MoveNext() ) {
				fadeUpdater = null;
			}

			// Advanced every frame, whether or not a fade is running.
			animatorObject.UpdateAnimation();

			yield return null;
		}
	}

	protected override IEnumerator PauseUpdateProcess() {
		for( ; ; ) {
			// While paused, the fade moves only if it was started with isPauseUpdate or
			// application mode is held; otherwise it freezes at its current colour and resumes in
			// UpdateProcess.
			if( fadeUpdater != null && ( isPauseUpdate || isAppMode ) ) {
				if( !fadeUpdater.MoveNext() ) {
					fadeUpdater = null;
					isPauseUpdate = false;
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Blends root's colour from currentColor to targetColor with smoothstep easing, one step per
	/// MoveNext, as t grows by 1/time. For 30 frames the speed is about 0.0333, so the loop ends
	/// after about 30 steps. For 0 frames the speed is infinite, SmoothStep clamps, and the target
	/// is reached in one step.
	/// </summary>
	IEnumerator ColorFade( Color currentColor, Color targetColor , Frame time, bool isCapture ) {
		// A capture fade renders the cameras into the capture texture and shows the cube before
		// the first step.
		if( isCapture ) {
			Capture();
			captureBox.SetActive( true );
		}

		float t = 0.0f;
		var speed = 1.0f / ( int )time;

		while( t < 1.0f ) {
			t += speed;

			// For example, t of 0.5 gives 0.5 and t of 0.25 gives about 0.156.
			float ratio = Mathf.SmoothStep(0.0f, 1.0f, t);
			Color color = GetTargetColor( currentColor, targetColor, ratio );
			root.Image.color = color;
			yield return null;
		}

		// Runs at the end of every completed fade, capture or not, hiding the cube and switching
		// all post effects off.
		captureBox.SetActive( false );
		ResetTimeWarpEffect();
	}

	/// <summary>
	/// Per-channel linear blend: with current alpha 0, target alpha 1 and ratio 0.25, the alpha is
	/// 0.25.
	/// </summary>
	static Color GetTargetColor( Color currentColor, Color targetColor, float ratio ) {
		var color = new Color(
			currentColor.r * ( 1.0f - ratio ) + targetColor.r * ratio,
			currentColor.g * ( 1.0f - ratio ) + targetColor.g * ratio,
			currentColor.b * ( 1.0f - ratio ) + targetColor.b * ratio,
			currentColor.a * ( 1.0f - ratio ) + targetColor.a * ratio
		);
		return color;
	}

	/// <summary>
	/// 直接色を変える
	/// </summary>
	/// <param name="color">Color.</param>
	public static void SetColor( Color color )
	{
		if ( instance != null )
		{
			instance.root.Image.color = color;
		}
	}
	/// <summary>
	/// 直接色を変える
	/// 強制フェード用.
	/// </summary>
	/// <param name="color">Color.</param>
	public static void SetForceColor( Color color )
	{
		if ( instance != null )
		{
			instance.forceRoot.Image.color = color;
		}
	}

	/// <summary>
	/// キャプチャ撮ってフェードアウトする.
	/// </summary>
	/// <param name="fadeSpeed">Fade speed.</param>
	public static void CaptureFadeOut( FadeSpeed fadeSpeed = FadeSpeed.DefaultSpeed ) {
		// Fades to opaque black with a capture; it does not step while paused.
		FadeOut( new Color(0.0f, 0.0f, 0.0f, 1.0f), fadeSpeed, true, false );
	}

	/// <summary>
	/// フェードアウト処理
	/// 黒でフェードアウト
	/// </summary>
	/// <param name="fadeSpeed">Fade speed.</param>
	/// <param name="isUseCapture">If set to <c>true</c> is use capture.</param>
	public static void FadeOut( FadeSpeed fadeSpeed = FadeSpeed.DefaultSpeed, bool isUseCapture = false ) {
		FadeOut( new Color(0.0f, 0.0f, 0.0f, 1.0f), fadeSpeed, isUseCapture, false );
	}

	/// <summary>
	/// フェードアウト処理
	/// 色を指定してフェードさせる
	/// </summary>
	/// <param name="color">Color.</param>
	public static void FadeOut( Color color, FadeSpeed fadeSpeed = FadeSpeed.DefaultSpeed, bool isUseCapture = false, bool isPauseUpdate = false) {
		if ( instance != null ) {
			var setColor = color;
			// Only the RGB of color matters, since alpha is forced to 1. The fade starts from the
			// overlay's current colour, so calling this mid-fade continues from the partial colour
			// rather than jumping.
			setColor.a = 1.0f;
			instance.fadeUpdater = instance.ColorFade( instance.root.Image.color, setColor, new Frame( ( int )fadeSpeed ), isUseCapture );
			instance.isPauseUpdate = isPauseUpdate;
		}
	}

	/// <summary>
	/// フェードイン処理.
	/// </summary>
	/// <param name="fadeSpeed">Fade speed.</param>
	public static void FadeIn( FadeSpeed fadeSpeed = FadeSpeed.DefaultSpeed ) {
		FadeIn( new Color( 0.0f, 0.0f, 0.0f, 0.0f ), fadeSpeed, false );
	}

	public static void FadeIn( Color color, FadeSpeed fadeSpeed = FadeSpeed.DefaultSpeed, bool isPauseUpdate = false ) {
		if ( instance != null ) {
			var setColor = color;
			// Alpha is forced to 0, so a fade-in ends fully transparent in the given tint; no
			// capture is taken.
			setColor.a = 0.0f;
			instance.fadeUpdater = instance.ColorFade( instance.root.Image.color, setColor , new Frame( ( int )fadeSpeed ), false );
			instance.isPauseUpdate = isPauseUpdate;
		}
	}

	/// <summary>
	/// フェードを強制終了させる.
	/// </summary>
	public static void FadeBreak() {
		if ( instance != null ) {
			// The overlay keeps the colour of the last step, and the post-effect reset that
			// ColorFade runs at its end does not happen.
			instance.fadeUpdater = null;
		}
	}

	/// <summary>
	/// 現在フレームの画像を生成する
	/// </summary>
	public static void Capture() {
		if ( instance != null ) {
			instance.capture();
		}
	}

	/// <summary>
	/// Renders each camera not on the ScreenEffect layer once into the capture texture. For that
	/// render it multiplies the orthographic size by a fixed factor, then restores the target and
	/// the size, so later normal rendering is unchanged.
	/// </summary>
	void capture() {
		var cameras = new List<Camera>();
		for ( var i = 0; i < Camera.allCamerasCount; i++ ) {
			cameras.Add( Camera.allCameras[ i ] );
		}
		for ( var i = 0; i < Camera.allCamerasCount; i++ ) {
			var orthographicSize = Camera.allCameras[ i ].orthographicSize;
			if ( cameras[ i ].gameObject.layer == LayerMask.NameToLayer( "ScreenEffect" ) ) {
				continue;
			}
			cameras[ i ].targetTexture = renderTexture;
			cameras[ i ].orthographicSize = orthographicSize * 1.7777778f;
			cameras[ i ].Render();
			cameras[ i ].targetTexture = null;
			cameras[ i ].orthographicSize = orthographicSize;
		}
	}

	/// <summary>
	/// Returns null when there is no instance, and also before InitializeProcess has assigned the
	/// camera.
	/// </summary>
	internal static Camera GetPostEffectCamera() {
		if ( instance != null ) {
			return instance.postEffectCamera;
		}
		return null;
	}

	public static void ResetTimeWarpEffect() {
		if ( instance != null ) {
			var camera = FadeManager.GetPostEffectCamera();

			// Components are fetched from the camera on every reset, and their shaders are looked
			// up by name again each time.
			instance.colorCorrectionCurves = camera.GetComponent<ColorCorrectionCurves>();
			instance.colorCorrectionCurves.colorCorrectionCurvesShader				= Shader.Find( "Hidden/ColorCorrectionCurves" );
			instance.colorCorrectionCurves.simpleColorCorrectionCurvesShader		= Shader.Find( "Hidden/ColorCorrectionCurvesSimple" );
			instance.colorCorrectionCurves.colorCorrectionSelectiveShader			= Shader.Find( "Hidden/ColorCorrectionSelective" );
			instance.colorCorrectionCurves.enabled = false;

			instance.fisheye = camera.GetComponent<Fisheye>();
			instance.fisheye.enabled = false;

			instance.contrastEnhance = camera.GetComponent<ContrastEnhance>();
			instance.contrastEnhance.separableBlurShader      = Shader.Find( "Hidden/SeparableBlur" );
			instance.contrastEnhance.contrastCompositeShader  = Shader.Find( "Hidden/ContrastComposite" );
			instance.contrastEnhance.enabled = false;

			instance.vignetteAndChromaticAberration = camera.GetComponent<VignetteAndChromaticAberration>();
			instance.vignetteAndChromaticAberration.enabled = false;

			instance.vortex = camera.GetComponent<Vortex>();
			// Radius and angle are reset as well as the effect being disabled.
			instance.vortex.radius = Vector2.one;
			instance.vortex.angle = 0.0f;
			instance.vortex.enabled = false;

			instance.timeWarpAnimator = camera.GetComponent<Animator>();
			// The controller is reloaded on every reset, and the animator stays disabled until
			// SetTimeWarpImageEffect.
			instance.timeWarpAnimator.runtimeAnimatorController = Resources.Load( "Effects/ge_reset_idle_o/ge_reset_camera_anim" ) as RuntimeAnimatorController;
			instance.timeWarpAnimator.enabled = false;
		}
	}

	/// <summary>
	/// Switches on each effect that ResetTimeWarpEffect switches off and restarts the camera
	/// animation at layer 0, time 0. It stays on until the next reset, which every completed
	/// ColorFade runs.
	/// </summary>
	public static void SetTimeWarpImageEffect() {
		if ( instance != null ) {
			instance.timeWarpAnimator.enabled				= true;
			instance.fisheye.enabled						= true;
			instance.contrastEnhance.enabled				= true;
			instance.vignetteAndChromaticAberration.enabled = true;
			instance.colorCorrectionCurves.enabled			= true;
			instance.vortex.enabled							= true;
			instance.timeWarpAnimator.enabled               = true;
			instance.timeWarpAnimator.Play( "ge_reset_camera_anim", 0, 0.0f );
		}
	}

	public static void SetVisiblePostEffect( bool isVisible ) {
		if ( instance != null ) {
			instance.postEffectCamera.enabled = isVisible;
		}
	}

	/// <summary>
	/// Requires an existing instance. Requests and EndRequests must be paired, and pause-time fade
	/// stepping lasts while isAppMode sees a count above zero.
	/// </summary>
	public static void SetApplicationFadeMode( bool isAppMode ) {
		if ( isAppMode ) {
			instance.appControlModeReferenceCount.Request();
		} else {
			instance.appControlModeReferenceCount.EndRequest();
		}
	}
}
