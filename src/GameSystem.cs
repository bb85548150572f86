using System.Threading;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class GameSound{
	////////////////////////////////////////
	// BGM
	////////////////////////////////////////

	/// フィールドBGMのイベントを取得
	public static uint GetFieldBGMEventID( string stageName ){
		if( stageName == "EditorSave" ) return AK.EVENTS.PLAY_BGM_FACTORY;
		return AK.EVENTS.PLAY_BGM_FACTORY;
	}

	/// BGM再生
	/// @note イベントが変わっていた場合は再生、同じイベントなら何もしない
	public static bool PlayBGM( uint in_eventID, bool isStopBGM = true ){
		// With BGM disabled, nothing is posted and CurrentBGM is left unchanged, so a later call
		// with the same event still plays.
		if( GameData.param.isEnableBgm == false ) return false;
		// Same event as the one recorded: returns false without restarting, so repeated calls do
		// not retrigger the track.
		if( MainGamePersistData.CurrentBGM == in_eventID ) return false;
		MainGamePersistData.CurrentBGM = in_eventID;
		// With isStopBGM false, the new event is posted without STOP_BGM first, leaving the
		// current track to the sound engine.
		if( isStopBGM ) SoundManager.PosEvent( AK.EVENTS.STOP_BGM, null );
		SoundManager.PosEvent( MainGamePersistData.CurrentBGM, null );
		return true;
	}
	
	/// フィールドBGM再生
	/// @note イベントが変わっていた場合は再生、同じイベントなら何もしない
	public static bool PlayFieldBGM( uint in_eventID, int level, bool isStopBGM = true ){
		if( GameData.param.isEnableBgm == false ) return false;
		if( MainGamePersistData.CurrentBGM == in_eventID ) return false;
		MainGamePersistData.CurrentStageBGM = in_eventID;
		// The level state is set before the play event is posted, so the new track starts at this
		// level.
		SetFieldBGMLevel( level );
		PlayBGM( MainGamePersistData.CurrentStageBGM, isStopBGM );
		return true;
	}
	
	/// 規制オブジェ数名変更（0-8）
	/// @note ステートを指定してるだけ、鳴ってない時に指定できる
	public static void SetFieldBGMLevel( int level ){
		// The raw level is saved as given, even outside 0-8; only the Wwise state falls back to
		// LV1.
		GameData.saveGameData.factorySoundLevel = level;
		// Index 0 maps to LV1 and 8 to LV9; any other value gives LV1 with a warning.
		MainGamePersistData.CurrentStageBGMLevel = InteractiveSoundLevel.GetInteractiveSoundLevel( level );
		SoundManager.SetState( AK.STATES.GMAELEVEL.GROUP, MainGamePersistData.CurrentStageBGMLevel );
	}

	/// BGMリセット
	public static void ResetStageBGM(){
		// If CurrentBGM already equals the stage BGM, PlayBGM skips, and only the level state is
		// reapplied.
		PlayBGM( MainGamePersistData.CurrentStageBGM );
		SoundManager.SetState( AK.STATES.GMAELEVEL.GROUP, MainGamePersistData.CurrentStageBGMLevel );
	}
		
	/// BGM停止
	public static void StopBGM(){
		// Both are zeroed, so a later play call with a nonzero event ID is not skipped as a
		// repeat.
		MainGamePersistData.CurrentBGM      = 0;
		MainGamePersistData.CurrentStageBGM = 0;
		SoundManager.PosEvent( AK.EVENTS.STOP_BGM, null );
	}

	/// SE停止
	public static void StopSE(){
		SoundManager.PosEvent( AK.EVENTS.STOP_SE, null );
	}
}

/// ゲームステージ規制度クラス
public class InteractiveSoundLevel{
	/// State名
	private static uint[] definedLevel = new uint[]{
		AK.STATES.GMAELEVEL.STATE.LV1
	,	AK.STATES.GMAELEVEL.STATE.LV2
	,	AK.STATES.GMAELEVEL.STATE.LV3
	,	AK.STATES.GMAELEVEL.STATE.LV4
	,	AK.STATES.GMAELEVEL.STATE.LV5
	,	AK.STATES.GMAELEVEL.STATE.LV6
	,	AK.STATES.GMAELEVEL.STATE.LV7
	,	AK.STATES.GMAELEVEL.STATE.LV8
	,	AK.STATES.GMAELEVEL.STATE.LV9
	};

	/// インデックスから規制度レベル取得
	public static uint GetInteractiveSoundLevel( int level ){
		if( level < 0 || definedLevel.Length <= level ){
			Debug.LogWarning( "illegal sound level:" + level );
			return AK.STATES.GMAELEVEL.STATE.LV1;
		}
		return definedLevel[level];
	}
}
/// サウンドマネージャー
public class SoundManager : EnumlateProcessBase{

	/// WwiseGlobalオブジェクト格納用
	private GameObject wwiseGlobal;
	/// AudioListenerオブジェクト格納用
	private GameObject audioListener;

	private System.Action finishFunc;

	public SoundManager( string processName )
	: base( processName ){
		
	}

	private static SoundManager soundManager = null;
	
	protected override IEnumerator Initialize(){
		// Assigned first; PosEvent and SetAudioListenerPos read this static.
		soundManager = this;

		CreateSoundObject();

		bool isLoadEnd = false;

		// バンクロード
		AkCallbackManager.BankCallback callback = ( in_bankID, in_InMemoryBankPtr, in_eLoadResult, in_memPoolId, in_Cookie )=>{
			isLoadEnd = true;
		};
		// The flag is cleared before each load, so the BGM wait cannot pass on the SE bank's
		// completion; SE finishes before BGM starts.
		isLoadEnd = false;
		AkBankManager.LoadBankAsync( "SE", callback );
		yield return new WaitCondition( ()=>isLoadEnd );
		isLoadEnd = false;
		AkBankManager.LoadBankAsync( "BGM", callback );
		yield return new WaitCondition( ()=>isLoadEnd );

		if( GameData.param.muteTestBus == true ){
			PosEvent( AK.EVENTS.MUTE_TEST_BUS, null ); 
		}

		SystemSaveData saveData = MainProces.saveData;
		// Saved volumes are applied only after both banks have loaded.
		SetRTPCValue( AK.GAME_PARAMETERS.BGM_VOLUME, (float)saveData.bgmVolume );
		SetRTPCValue( AK.GAME_PARAMETERS.SE_VOLUME, (float)saveData.seVolume );

		yield return null;
	}
	
	/// サウンドオブジェクトを生成
	private void CreateSoundObject(){
		// WwiseGlobalオブジェクトのプレハブを読み込み
		UnityEngine.Object prefabSource_WwiseGlobal = Resources.Load( "Prefabs/Tool/WwiseGlobal" );
		// WwiseGlobalオブジェクト生成します
		wwiseGlobal = UnityEngine.Object.Instantiate( prefabSource_WwiseGlobal ) as GameObject;
		
		// AudioListenerオブジェクトのプレハブを読み込み
		UnityEngine.Object prefabSource_AudioListener = Resources.Load( "Prefabs/Tool/AudioListener" );
		// AudioListenerオブジェクトを生成
		audioListener = UnityEngine.Object.Instantiate( prefabSource_AudioListener ) as GameObject;
	}

	protected override IEnumerator Update(){
		yield return null;
	}
	
	public void LoadResult( uint in_bankID, System.IntPtr in_InMemoryBankPtr, AKRESULT in_eLoadResult, uint in_memPoolId, object in_Cookie ){
		finishFunc();
	}
	
	public static void PosEvent( uint in_eventID, GameObject in_gameObjectID = null ){
		// A null object posts on the WwiseGlobal instance, which exists only after Initialize has
		// run.
		AkSoundEngine.PostEvent( in_eventID, ( in_gameObjectID != null ) ? in_gameObjectID : soundManager.wwiseGlobal );
	}
	/// ステートグループにステートを登録
	public static void SetState( uint in_stateGroup, uint in_state ){
		AkSoundEngine.SetState( in_stateGroup, in_state );
	}
	public static void GetState( uint in_stateGroup, out uint out_rState ){
		AkSoundEngine.GetState( in_stateGroup, out out_rState );
	}

	/// スイッチグループにスイッチを登録
	public static void SetSwitch( uint in_switchGroup, uint in_switchState, GameObject in_gameObjectID ){
		AkSoundEngine.SetSwitch( in_switchGroup, in_switchState, in_gameObjectID );
	}
	public static void SetSwitch( Stock.Size size, GameObject in_gameObjectID ){
		SetSwitch( AK.SWITCHES.SIZE.GROUP, Stock.GetWwiseSwitchFromSize( size ), in_gameObjectID );
	}
	public static void SetSwitch( MaterialParam.MaterialType type, GameObject in_gameObjectID ){
		uint switchType = MaterialParam.GetWwiseMaterialID( type );
		SetSwitch( AK.SWITCHES.LANDMATERIAL.GROUP, switchType, in_gameObjectID );
	}

	/// RTPC に値を登録
	public static void SetRTPCValue( uint in_rtpcID, float in_value, GameObject in_gameObjectID, int in_uValueChangeDuration = 0 ){
		AkSoundEngine.SetRTPCValue( in_rtpcID, in_value, in_gameObjectID, in_uValueChangeDuration );
	}
	public static void SetRTPCValue( uint in_rtpcID, float in_value ){
		AkSoundEngine.SetRTPCValue( in_rtpcID, in_value );
	}
	
	/// AudioListenerの更新
	public static void SetAudioListenerPos( Vector3 pos ){
		// Does nothing before Initialize.
		if( soundManager != null ) soundManager.audioListener.transform.position = pos;
	}
}
/// エリア情報（数値のみ）
public class AreaInfo : MonoBehaviour{
	[SerializeField]
	private int stageID;
	[SerializeField]
	private int areaID;

	public int StageID{
		get{
			return stageID;
		}
		private set{
			stageID = value;
		}
	}
	public int AreaID{
		get{
			return areaID;
		}
		private set{
			areaID = value;
		}
	}
}
/// マップ管理
public class StageMapManager : ProcessBase{

	/// ステージマップ格納用
	private GameObject stageMap;
	/// マップ読み込んだかどうか
	private bool isLoadedStageMap;

	/// 現在のマーカーの位置
	private RectTransform maker;
	/// 更新先のスクリーン上の位置
	private RectTransform zone;

	/// <summary>
	/// Zones in contact, in order of entry; the last one is the requested zone.
	/// </summary>
	public List<ZoneChangeEvent> RequestList = new List<ZoneChangeEvent>();

	public StageMapManager( string processName )
	: base( processName ){
		// Starts at -1, so the first update places the marker even for zone 0.
		ZoneID = -1;
	}

	/// ステージID
	public int StageID{ get; private set; }
	/// エリアID
	public int AreaID{ get; private set; }
	/// ゾーンID
	public int ZoneID{ get; private set; }

	/// ステージマップ読み込み
	public void LoadStageMap( AreaInfo info ){
		// ステージ情報が提示されていれば、マップを対応するものへ上書き
		if( info ){
			StageID = info.StageID;
			AreaID  = info.AreaID;
		}

		// マップ読み込み
		if( !isLoadedStageMap ){
			UnityEngine.Object prefabSource_StageMap =
					Resources.Load( "Prefabs/StageMap/StageMap" + StageID.ToString( "00" )	);
			stageMap = UnityEngine.Object.Instantiate( prefabSource_StageMap ) as GameObject;
			isLoadedStageMap = true;
		}
	}
	/// ゾーンID取得
	public int GetCurrentZoneID(){
		// With no zone in contact, the last placed ZoneID is returned, so the marker stays where
		// it was.
		return ( RequestList.Count > 0 ) ? RequestList[RequestList.Count - 1].ZoneID : ZoneID;
	}

	/// ゾーンにマーカーの位置を合わせる
	private void SetZoneMakerPosition( int zoneID ){
		RectTransform[] recttransforms = stageMap.GetComponentsInChildren<RectTransform>();
		foreach( RectTransform target in recttransforms ){
			// ゾーンマーカー取得
			if( target.name == "Marker" ){
				maker = target;
			} else if( target.name == "Zone" + zoneID.ToString( "00" ) ){
				zone = target;
			}
		}
		if( maker && zone ){
			maker.localPosition = zone.localPosition;
			ZoneID = zoneID;
		}
	}

	protected override IEnumerator UpdateProcess(){
		while( true ){
			int zoneID = GetCurrentZoneID();
			// The map is searched only when the requested zone differs from the one last placed;
			// LoadStageMap must have run first.
			if( zoneID != ZoneID ){
				SetZoneMakerPosition( zoneID );
			}
			yield return null;
		}
	}

	protected override IEnumerator FinalizeProcess(){

		GameObject.Destroy( stageMap );

		yield return null;
	}
}
/// マップのゾーン切り替え
public class ZoneChangeEvent : MonoBehaviour, IBeginContactB2D, IEndContactB2D, IInitializableObject{
	public int ZoneID = 0;

	public bool   IsEndInitialize     { get; set; }
	public bool   IsEndInitializeLast { get; set; }
	public IEnumerator[] SequenceUpdater { get; set; }

	internal StageMapManager StageMapManager { get; set; }

	public void InitializeParam( ObjectInitializeManager manager ){
		this.StageMapManager = manager.StageMapManager;
	}
	public IEnumerator InitializeProcess(){

		// Contact callbacks are registered only after the physics object reports it is
		// initialized.
		PhysicsObject po = base.GetComponent<PhysicsObject>();

		while( !po.IsPhysicsInitialized ) yield return null;

		po.AddBeginContact( this );
		po.AddEndContact( this );

		yield return null;
	}

	public void BeginContact( Box2D.b2Contact contact ){
		// List.Remove drops one matching entry per end, so paired begin and end calls keep the
		// list balanced even if contact begins twice.
		StageMapManager.RequestList.Add( this );
	}

	public void EndContact( Box2D.b2Contact contact ){
		StageMapManager.RequestList.Remove( this );
	}
}
/// スレッド管理
public class ThreadManager{

	/// スレッドのリスト
	private List<Thread> threadList = new List<Thread>();

	/// スレッド処理の開始
	public void StartThreadControl(){
		// Replaces the list; threads registered before this call are no longer tracked.
		threadList = new List<Thread>();
		// Alive threads are aborted on quit until FinishThreadControl unhooks this.
		GameSystem.OnApplicationQuit += this.Abort;
	}
	/// スレッドの登録
	public void RegistThread( Thread task ){
		threadList.Add( task );
	}
	/// スレッドを停止
	public void Abort(){
		foreach( Thread task in threadList ){
			if( task.IsAlive ){
				task.Abort();
			}
		}
	}
	/// スレッド処理の終了
	public void FinishThreadControl(){
		GameSystem.OnApplicationQuit -= this.Abort;
	}
	/// 有効なスレッドがあるか
	public bool IsAliveThread(){
		foreach( Thread task in threadList ){
			if( task.IsAlive ){
				return true;
			}
		}
		return false;
	}
}
/// アニメーション待機クラス
public class WaitAnime : EnumerateUpdate{
	/// アニメーション名を指定して動作
	public WaitAnime( Animator animator, string stateName	)
	:base( null ){
		this.Setup( WaitAnimeEnd( animator, stateName	));
	}
	/// アニメーションの終了待機
	private IEnumerator WaitAnimeEnd( Animator animator, string stateName ){
		// Waits one frame so that a state change requested just before is reflected.
		yield return null;
		// Ends when the state is no longer the named one or normalizedTime reaches 1.
		while( animator.GetCurrentAnimatorStateInfo(0).IsName( stateName )
		&& 	   animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f
		){
			yield return null;
		}
	}
}
/// 条件式かdelegateを指定して、条件が満たされるまで待つ
public class WaitCondition : EnumerateUpdate{
	/// コルーチンとして使用するためのコンストラクタ<br />
	/// 条件が満たされるまで待機する
	public WaitCondition( Func<bool> condition )
	:base( null ){
		this.Setup( ConditionCheck(condition));
	}
	/// 条件判定
	private IEnumerator ConditionCheck( Func<bool> condition ){
		// The condition is checked before yielding, so one that is already true finishes without
		// waiting a frame.
		while( !condition() ){
			yield return null;
		}
	}
}
/// 指定フレーム待機する
public class WaitTime : EnumerateUpdate{
	/// コルーチンとして使用するためのコンストラクタ<br />
	/// 指定時間経過まで待機する
	public WaitTime( Frame frame )
	:base( null ){
		this.Setup( WaitAnimeEnd( frame ));
	}
	/// 指定フレームの経過待機
	private IEnumerator WaitAnimeEnd( Frame frame ){
		// Yields once per frame counted: 3 gives three waits, and zero or negative finishes at
		// once.
		while( frame.IsPositive ){
			frame -= 1;
			yield return null;
		}
	}
}


public class TestCharacterState : CharacterState{
	private CharacterBase character;

	public TestCharacterState( CharacterBase character ){
		this.character = character;
	}

	protected override void EventCheck()	{
		if( character.input[Character.Input.MoveLeft] ) Debug.Log( "MoveLeft" );
	}
	public override void Update()	{
		if( character.input[Character.Input.Jump] ) character.input.SetInputRequest<Character.Input>( Character.Input.MoveLeft );
	}
}

class TestProcess : ProcessBase{
	public TestProcess( string processName, IInput input )
	: base( processName ){
		
	}
}

public class TestResponder : MonoBehaviour {
}

public class NordaraTestApplication : ApplicationBase {
	private EnumerateUpdate currentAction;
	private EnumerateUpdate nextAction;

	public NordaraTestApplication( string processName )
	: base( processName ){
	}
	public override IEnumerator UpdateApplication(){
		while( true ){
			if( this.currentAction != null )	this.currentAction.MoveNext();
			if( this.nextAction != null )		this.currentAction = this.nextAction;
												// Runs every loop, not only when nextAction was set;
												// the next action takes over after the current one
												// steps.
												this.nextAction = null;
			yield return null;
		}
	}
	public override void SetInputModule( UnityEngine.EventSystems.BaseInputModule module )	{}
	protected override IEnumerator InitializeProcess()	{ yield return null; }
	protected override IEnumerator UpdateProcess()	{ while( true ) yield return null;	}
	
}
