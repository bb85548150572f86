/*
 * A sign board that starts its area script through the event manager when up is pressed in range;
 * the event is disabled afterwards even when ScriptName is empty.
 */
using UnityEngine;

public class SignBoardEvent : EventBase
{
	//スクリプトの登録
	public string ScriptName = string.Empty;

	FieldProcess FieldProcess { get; set; }

	public override void InitializeParam(ObjectInitializeManager manager) {
		base.InitializeParam(manager);
		this.FieldProcess = manager.FieldProcess;
	}

	public override void EventBaseUpdate(){
		//範囲内でボタンを押していたら
		if(IsCanCallEvent)
		{
			if(FieldProcess.MainProcess.InputManager.GetButtonTrigger(BUTTON.UP))
			{
				//スクリプトがあるなら実行する
				if(ScriptName != string.Empty)
				{
					//スクリプトをフィールドで起動する
					EventManager.EventRequest(GetEvent());
				}

				SetRange(false);//このイベントを使えないようにする
			}
		}
	}

	//スクリプト付属のイベントを取得
	protected override IEvent GetEvent() {
		return new FieldScriptEvent(FieldProcess).LoadAreaScript(ScriptName);
	}
}
