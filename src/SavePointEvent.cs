/*
 * A save point that heals the player and starts the FieldSave Lua script when up is pressed in
 * range. The script is given a Save function that plays the save sound, attaches the activation
 * effect and runs a SaveGameEvent as a child event. The idle effect animates at 2.5 times speed
 * while the event can be called and at normal speed otherwise.
 */
using UnityEngine;
using MoonSharp.Interpreter;

/// <summary>
/// セーブポイントのイベント用
/// </summary>
public class SavePointEvent : EventBase
{
	FieldProcess FieldProcess { get; set; }
	GameObject root;
	AnimatorObject animator;
	//接触時の待機時アニメーション再生速度
	float inRangeSpeed = 2.5f;

	public override void InitializeParam(ObjectInitializeManager manager) {
		base.InitializeParam(manager);
		this.FieldProcess = manager.FieldProcess;
		root = transform.FindChild ("Effect").gameObject;
		// The first child of the Effect object is taken as the idle effect's animator.
		animator = root.transform.GetChild (0).GetComponent<AnimatorObject> ();
	}

	void SetAnimSpeed(float speed)
	{
		// Speed is changed only when an animator was found.
		if(animator)
		{
			animator.Speed = speed;
		}
	}

	public override void EventBaseUpdate() {
		if(IsCanCallEvent)
		{
			////////////////////////////
			// 入力処理
			////////////////////////////
			if(this.FieldProcess.MainProcess.InputManager.GetButtonTrigger(BUTTON.UP))
			{
				//回復しておく
				MainGamePersistData.Field.CharacterManager.Player.Heal();

				//スクリプトイベント開始
				EventManager.EventRequest(GetEvent());
				// Disabling the range keeps the script from being requested again while it runs.
				SetRange(false);
			}

			//何かに触れている場合はアニメーション速度をあげる
			SetAnimSpeed(inRangeSpeed);
		}
		else{
			SetAnimSpeed(1.0f);
		}
	}

	protected override IEvent GetEvent() {
		//スクリプトを実行するイベント生成
		var scrEvent = new FieldScriptEvent(FieldProcess)
			.LoadScriptFromAssets("LuaModules/SaveEvent", "FieldSave", true, RegistCommand);
		return scrEvent as FieldScriptEvent;
	}

	//スクリプトにセーブイベント処理を登録
	void RegistCommand(Script scr)
	{
		// CallSaveEvent is exposed to Lua as the global Save, so saving happens only when the
		// script calls it.
		scr.Globals["Save"] = (System.Action)CallSaveEvent;
	}

//----------------------
// セーブ処理
//----------------------
	void CallSaveEvent()
	{
		//SEを流す
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_USESAVEPOINT, gameObject);
		
		//ゲームマネージャから資源をロード（インスタンス生成しており参照だけ）
		GameObject effObj = MainGamePersistData.Field.FieldEffectManager.GetEffect("Prefabs/Effect/Gimmick/ge_save_activate_o");
		
		//エフェクトの親を取る
		root			  = transform.FindChild ("Effect").gameObject;
		// Passing false keeps the effect's local transform under the Effect object.
		effObj.transform.SetParent(root.transform ,false);//親子設定

		//セーブイベントへ
		var saveEvent = new SaveGameEvent(FieldProcess.MainProcess, transform.position);

		//割り込み用し子イベントにする
		EventManager.SetChildEvent(saveEvent);
	}
}
