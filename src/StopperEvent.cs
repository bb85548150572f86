/*
 * A stopper that starts the StopperMes Lua script when up is pressed in range. If it is not awake
 * at setup, its physics is destroyed and the object is deactivated, so it never triggers.
 */
using UnityEngine;

/// スクリプト付属イベント
public class StopperEvent : EventBase
{
	FieldProcess FieldProcess { get; set; }

	public override void InitializeParam(ObjectInitializeManager manager) {
		base.InitializeParam(manager);
		this.FieldProcess = manager.FieldProcess;
		if(!IsWakeUp)
		{
			//あたり判定を削除して、表示も切る
			base.GetComponent<PhysicsObject>().DestroyPhysicsObject();
			gameObject.SetActive(false);
		}
	}

	public override void EventBaseUpdate()
	{
		//範囲内でボタンを押していたら
		if(IsCanCallEvent)
		{
			if(FieldProcess.MainProcess.InputManager.GetButtonTrigger(BUTTON.UP))
			{
				EventManager.EventRequest(GetEvent());
				SetRange(false);//このイベントを使えないようにする

			}
		}
	}

	//このイベントが実行された際に呼ぶ処理
	protected override IEvent GetEvent() {
		FieldScriptEvent testEvt = new FieldScriptEvent(FieldProcess)
			.LoadScriptFromAssets("LuaModules/StopperEvent", "StopperMes") as FieldScriptEvent;
		return testEvt;
	}
}
