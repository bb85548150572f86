/*
 * Runs a field by building its manager processes and adding them as child processes in a fixed
 * sequence. It waits for each to finish initializing, and decodes the scene's objects partway
 * through. Collected effect and event objects are then registered and the HUD is shown.
 * Afterwards, each frame it checks for player death outside events. It also keeps a reference
 * count of events that pauses and resumes input. The shared SceneDecoder learns which component
 * types to collect, here and through AddDecoderType, before decoding starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Box2D;
using MiniJSON;

/// <summary>
/// フィールド中のプロセス
/// </summary>
public class FieldProcess : ProcessBase
{
	MainGameProcess mainProcess;

	PhysicsObjectManager physicsObjectManager;
	FieldObjectManager fieldObjectManager;
	ObjectInitializeManager objectInitializeManager;
	AnimatorObjectManager animatorObjectManager;
	BackGroundManager backGroundManager;
	/// <summary>
	/// True when the latest DebugMove call moved the player.
	/// </summary>
	bool IsDebugMove;

	public MapChangeData mapChangeData {
		get; set;
	}

	SceneDecoder decoder = new SceneDecoder();

	//================================================================================
	// 公開フィールド
	//================================================================================

	public SceneDecoder Decoder {
		get { return decoder; }
		private set { decoder = value; }
	}

	internal MainGameProcess MainProcess {
		get { return mainProcess; }
		private set { mainProcess = value; }
	}

	//================================================================================
	// 公開フィールド
	//================================================================================

	public Input InputManager {
		get { return inputManager; }
	} Input inputManager;

	public EffectManager FieldEffectManager {
		get { return fieldEffectManager; }
		set { fieldEffectManager = value; }
	} EffectManager fieldEffectManager = new EffectManager("EffectManager");

	public GameObjectManager GameObjectManager {
		get { return gameObjectManager; }
	} GameObjectManager gameObjectManager;

	internal CharacterManager CharacterManager {
		get { return characterManager; }
		private set { characterManager = value; }
	}
	CharacterManager characterManager;

	internal CameraManager CameraManager {
		get { return cameraManager; }
		private set { cameraManager = value; }
	}
	CameraManager cameraManager;

	internal Box2DManager Box2DManager {
		get { return box2DManager; }
	}
	Box2DManager box2DManager;

	public GameControlEffectManager GameControlEffectManager {
		get { return gameControlEffectManager; }
		set { gameControlEffectManager = value; }
	}
	GameControlEffectManager gameControlEffectManager;

	public int AreaID {
		get { return areaID; }
		set { areaID = value; }
	}
	int areaID;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	internal FieldProcess( string name, MainGameProcess mainProcess ) : base( name ) {
		this.mainProcess = mainProcess;
		// The game object manager is taken from the main process's stage builder.
		gameObjectManager = this.mainProcess.StageBuilder.GameObjectManager;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <returns>The start.</returns>
	protected override IEnumerator InitializeProcess() {
		// These types are collected while decoding, so that area, effect and event objects can be
		// read back through GetCollectObjectList.
		var typeList = new System.Type[] { typeof( AreaInfo ), typeof( EffectObject ), typeof( EventBase ) };
		Decoder.AddCollectType( typeList );

		// 子プロセスの追加.
		CreateChildProcess();

		// Box2DManagerの順番を保証する.
		AddChildProcess( box2DManager, 1 );
		// Busy-waits for initialization and yields only once the frame's time budget is exceeded,
		// so several managers can finish within one frame; the same pattern repeats below.
		while( !box2DManager.IsInitialized ) {
			if( GameSystem.FrameTimeManager.IsOverflowFrameTime ) {
				yield return null;
			}
		}

		AddChildProcess( fieldObjectManager, 2 );
		while( !fieldObjectManager.IsInitialized ) {
			if( GameSystem.FrameTimeManager.IsOverflowFrameTime ) {
				yield return null;
			}
		}
		AddChildProcess( animatorObjectManager, 3 );
		while( !animatorObjectManager.IsInitialized ) {
			if( GameSystem.FrameTimeManager.IsOverflowFrameTime ) {
				yield return null;
			}
		}

		AddChildProcess( inputManager, 6 );
		while( !inputManager.IsInitialized ) {
			if( GameSystem.FrameTimeManager.IsOverflowFrameTime ) {
				yield return null;
			}
		}

		AddChildProcess( backGroundManager, 8 );
		while( !backGroundManager.IsInitialized ) {
			if( GameSystem.FrameTimeManager.IsOverflowFrameTime ) {
				yield return null;
			}
		}

		// シーン上にあるオブジェクトの配置.
		while( Decoder.DecodeScene() ) {
			// DecodeScene is called until it returns false. It runs after the background manager
			// and before the physics object manager, and the same frame budget decides when to
			// yield.
			if( GameSystem.FrameTimeManager.IsOverflowFrameTime ) {
				yield return null;
			}
		}

		// The physics, character, object-initialize and camera managers are added only after the
		// scene is decoded.
		AddChildProcess( physicsObjectManager, 0 );
		while( !physicsObjectManager.IsInitialized ) {
			if( GameSystem.FrameTimeManager.IsOverflowFrameTime ) {
				yield return null;
			}
		}

		AddChildProcess( characterManager, 5 );
		while( !characterManager.IsInitialized ) {
			if( GameSystem.FrameTimeManager.IsOverflowFrameTime ) {
				yield return null;
			}
		}

		AddChildProcess( objectInitializeManager, 4 );
		while( !objectInitializeManager.IsInitialized ) {
			if( GameSystem.FrameTimeManager.IsOverflowFrameTime ) {
				yield return null;
			}
		}

		AddChildProcess( cameraManager, 7 );
		while( !cameraManager.IsInitialized ) {
			if( GameSystem.FrameTimeManager.IsOverflowFrameTime ) {
				yield return null;
			}
		}

		// Effects and events found while decoding are registered before the effect manager is
		// added.
		var effectObjectList = Decoder.GetCollectObjectList()[ typeof( EffectObject ) ];
		foreach( var effect in effectObjectList ) {
			FieldEffectManager.RegistEffectObject( effect );
		}

		var eventObjectList = Decoder.GetCollectObjectList()[ typeof( EventBase ) ];
		foreach( var evnet in eventObjectList ) {
			EventManager.RegistEvent( evnet as EventBase );
		}

		AddChildProcess( FieldEffectManager, 9 );
		while( !FieldEffectManager.IsInitialized ) {
			if( GameSystem.FrameTimeManager.IsOverflowFrameTime ) {
				yield return null;
			}
		}
		// The HUD is shown only after every child process has initialized.
		MainProcess.HudManager.SetVisible( true );
	}

	/// <summary>
	/// Returns the first collected AreaInfo, or null when decoding found none.
	/// </summary>
	public AreaInfo GetCurrentAreaInfo() {
		var areaInfoList = Decoder.GetCollectObjectList()[ typeof( AreaInfo ) ];

		return areaInfoList.Count > 0 ? areaInfoList[ 0 ] as AreaInfo : null;
	}

	/// <summary>
	/// 自分の持つサブプロセスの生成.
	/// </summary>
	private void CreateChildProcess() {
		inputManager = AddDecoderType<Input>( new Input( "Input Manager" ) );
		AddDecoderType<Input>( inputManager );

		box2DManager = AddDecoderType<Box2DManager>( new Box2DManager( "Box2D Manager" ) );

		physicsObjectManager = AddDecoderType<PhysicsObjectManager>( new PhysicsObjectManager( "Physics Object Manager", box2DManager, this ) );

		fieldObjectManager = AddDecoderType<FieldObjectManager>( new FieldObjectManager( "Field Object Manager" ) );

		animatorObjectManager = AddDecoderType<AnimatorObjectManager>( new AnimatorObjectManager( "Anime Manager", true ) );

		// Managers are built in dependency order: each constructor receives managers created on
		// earlier lines.
		characterManager = AddDecoderType<CharacterManager>( new CharacterManager( "Characte Manager", inputManager, physicsObjectManager, box2DManager, fieldObjectManager, this ) );

		cameraManager = AddDecoderType<CameraManager>( new CameraManager( "Camera Manager", characterManager ) );

		backGroundManager = AddDecoderType<BackGroundManager>( new BackGroundManager( "BackGround Manager", mainProcess ) );

		objectInitializeManager = AddDecoderType<ObjectInitializeManager>( new ObjectInitializeManager( "Object Initialize Manager", this, physicsObjectManager, mainProcess, fieldObjectManager, characterManager ) );

		// Created here, but not added as a child process or registered with the decoder.
		gameControlEffectManager = new GameControlEffectManager( inputManager, cameraManager );
	}

	/// <summary>
	/// Registers the collect types of a MainGameChildProcessBase with the decoder and returns the
	/// same object, so construction and registration fit one expression; other types pass through
	/// unchanged.
	/// </summary>
	TProcess AddDecoderType<TProcess>( TProcess process ) {
		if( process is MainGameChildProcessBase ) {
			var cpb = process as MainGameChildProcessBase;
			var typelist = cpb.GetCollectinoComponentType();
			Decoder.AddCollectType( typelist );
		}

		return process;
	}
	/// <summary>
	/// 更新処理
	/// </summary>
	/// <returns>The update.</returns>
	protected override IEnumerator UpdateProcess() {
		// EventCheck runs every frame for the life of the process.
		for( ; ; ) {
			EventCheck();

			yield return null;
		}
	}

	protected override IEnumerator FinalizeProcess() {
		MessageWindow msgWin = mainProcess.MessageWindow.GetMessageWindow();
		// Closes an open message window, if there is one, when the field ends.
		if( msgWin ) {
			msgWin.Close();
		}
		yield return null;
	}

	/// <summary>
	/// (デバッグ用)動かし回して敵を起こす用
	/// </summary>
	[System.Diagnostics.Conditional( "DEBUG_ON" )]
	void DebugMove() {
		// Compiled in only with DEBUG_ON, and its calls vanish otherwise. Each held direction
		// button moves the player one unit, so up plus right moves by (1, 1). When movement starts
		// the player's body is deactivated, when it stops the body is reactivated, and both times
		// velocities are zeroed.
		var last = IsDebugMove;
		IsDebugMove = false;
		float speed = 1.0f;
		if( inputManager.GetButton( BUTTON.D_UP ) ) {
			SetDebugSpeed( new b2Vec2( 0.0f, speed ) );
		}
		if( inputManager.GetButton( BUTTON.D_DOWN ) ) {
			SetDebugSpeed( new b2Vec2( 0.0f, -speed ) );
		}
		if( inputManager.GetButton( BUTTON.D_RIGHT ) ) {
			SetDebugSpeed( new b2Vec2( speed, 0.0f ) );
		}
		if( inputManager.GetButton( BUTTON.D_LEFT ) ) {
			SetDebugSpeed( new b2Vec2( -speed, 0.0f ) );
		}

		if( last != IsDebugMove ) {
			characterManager.Player.MainBody.body.Body.SetActive( !IsDebugMove );
			characterManager.Player.footingManager.FootingObjectVelocity = Vector3.zero;
			characterManager.Player.MainBody.LinearVelocity = new b2Vec2( 0, 0 );
		}
	}

	private void SetDebugSpeed( b2Vec2 speed ) {
		// Moves the body by the offset, then clears the footing and linear velocities and resets
		// camera smoothing.
		characterManager.Player.MainBody.body.SetTransform( UtilB2D.Add( speed, characterManager.Player.MainBody.body.Body.GetTransform().p ) );
		characterManager.Player.footingManager.FootingObjectVelocity = Vector3.zero;
		characterManager.Player.MainBody.LinearVelocity = new b2Vec2( 0, 0 );
		CameraManager.ResetSmooth();
		IsDebugMove = true;
	}

	public override void SetPause( bool isPause ) {
		base.SetPause( isPause );
	}

	ReferenceCountingAction EventPauseReferenceCountControl = new ReferenceCountingAction();
	/// <summary>
	/// StartEvent and EndEvent go through a reference counter and must be paired. The start action
	/// pauses input and clears its data; the end action unpauses it and skips the next trigger.
	/// IsNowEvent reads the same count.
	/// </summary>
	public void StartEvent() {
		EventPauseReferenceCountControl.Request(
			() => {
				inputManager.SetPause( true );
				inputManager.ResetInputData();
			}
		);
	}

	public void EndEvent() {
		EventPauseReferenceCountControl.EndRequest(
			() => {
				inputManager.SetPause( false );
				inputManager.SkipNextTrigger();
			}
		);
	}

	public bool IsNowEvent() {
		return 0 < EventPauseReferenceCountControl.count;
	}

	/// <summary>
	/// イベントチェック
	/// </summary>
	void EventCheck() {
		// Nothing is checked while an event is running.
		if( mainProcess.EventManager.IsInEvent ) {
			return;
		}
		// A null player skips the check; a dead player reserves a PlayerDeadEvent.
		if( CharacterManager.Player && CharacterManager.Player.HpManager.IsDead ) {
			mainProcess.EventManager.ReserveEvent( new PlayerDeadEvent( this ) );
		}
	}
}
