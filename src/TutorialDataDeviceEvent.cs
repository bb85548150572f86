/*
 * A ScriptEvent variant for tutorial data devices: when its vanish flag is already set at setup,
 * it shows IdleOff and is put to sleep. When callable and not yet finished, it always queues its
 * script through the event manager, whatever isDisableEventBar holds. The script can call
 * ActivateDataDevice and EndActivateDevice to drive the device's animation and sound.
 */
using UnityEngine;

/// <summary>
/// チュートリアル表示用のデータデバイス
/// </summary>
public class TutorialDataDeviceEvent : ScriptEvent
{
	public override void InitializeParam(ObjectInitializeManager manager) {
		base.InitializeParam(manager);

		//チュートリアルのクリアフラグがたっていたら表示を消す
		if((MainGamePersistData.ScriptFlags.GetValue(VanishFlagName)) != 0)
		{
			// A cleared tutorial shows the switched-off idle animation, and IsWakeUp is set to
			// false.
			GetComponent<Animator>().Play("IdleOff");
			IsWakeUp = false;
		}
	}

	/// <summary>
	/// Updates the after rule check.
	/// </summary>
	public override void EventBaseUpdate(){
		//このイベントの当たり判定箱を描く
		GetComponent<BoxFixtureB2D>().SetDrawAreaBox();

		//終了していたら何もしない
		if(!IsCanCallEvent || isFinish){
			return;
		}
		
		//スクリプト起動後フラグが更新されたら起動しない
		if((VanishFlagName != string.Empty)
		   && 0 != MainGamePersistData.ScriptFlags.GetValue(VanishFlagName))
		{
			// Returning without setting isFinish means the flag is checked again on later frames.
			return;
		}

		//スクリプトをイベントで起動する
		if(!string.IsNullOrEmpty(ScriptName)){
			EventManager.EventRequest(GetEvent());
		}
		SetRange(false);//このイベントを使えないようにする
		isFinish = true;
	}

	/// スクリプト付属イベントを取得するか、nullで回避する関数
	/// 派生クラスでオーバーライドして使う
	protected override IEvent GetEvent() {
		//スクリプトファイル名でラムダ式を実行する
		return new FieldScriptEvent(FieldProcess)
					.LoadAreaScript(ScriptName, isDisableEventBar,  RegistCommand);
	}

	//スクリプトにデータ表示処理を登録
	void RegistCommand(MoonSharp.Interpreter.Script scr)
	{
		// These are registered as Lua globals, so they run only when the tutorial script calls
		// them.
		scr.Globals["ActivateDataDevice"] = (System.Action)delegate{
			SoundManager.PosEvent(AK.EVENTS.PLAY_SE_DATATERMINAL, gameObject);
			GetComponent<Animator>().Play("Activate");
		};
		scr.Globals["EndActivateDevice"] = (System.Action)delegate{
			GetComponent<Animator>().Play("IdleOff");
		};
	}
}
