/*
 * Drives a one-shot data device. When the player presses Up while in range, it plays Activate,
 * requests the area script named by ScriptName and then goes dormant. If the script flag named by
 * ActiveScriptFlag is already nonzero at initialization, it starts in IdleOff with IsWakeUp false.
 */
using UnityEngine;

public class DataDeviceEvent : EventBase {

    //呼び出すスクリプトの名前
    public string ScriptName = string.Empty;

    //再活性化用スクリプトのフラグ名
    public string ActiveScriptFlag = string.Empty;

    #region Private メソッド

    private FieldProcess FieldProcess{ get; set; }

    public override void InitializeParam(ObjectInitializeManager manager) {
        base.InitializeParam(manager);
        FieldProcess = manager.FieldProcess;
        //再活性化用のフラグを見て、起動済みかチェック
        if ( MainGamePersistData.ScriptFlags.GetValue( ActiveScriptFlag ) != 0 ) {
            // Shows the device as already used so it cannot be triggered again.
            GetComponent<Animator>().Play( "IdleOff" );
            IsWakeUp = false;
        }
    }

    public override void EventBaseUpdate()
    {
        if (IsWakeUp)
        {
            if (IsCanCallEvent)
            {
                if (FieldProcess.MainProcess.InputManager.GetButtonTrigger(BUTTON.UP))
                {
                    //テキストスクリプトを実行する
                    GetComponent<Animator>().Play("Activate");
					// An empty ScriptName still plays Activate and disables the device, but
					// requests no event.
					if (ScriptName !=  string.Empty)
					{
						EventManager.EventRequest(GetEvent());
					}
                    // Clearing IsWakeUp and the range makes each device fire once.
                    IsWakeUp     = false;
                    SetRange(false);
                }
            }
        }
    }

    /// <summary>
    /// テキストスクリプトを呼び出す
    /// </summary>
    protected override IEvent GetEvent() {
        FieldScriptEvent scriptEvent = new FieldScriptEvent(FieldProcess).LoadAreaScript(ScriptName);
        // After the script finishes, the animator is switched to IdleOff.
        scriptEvent.OnFinish += FieldScriptEventOnFinish;
        return scriptEvent;
    }

    /// <summary>
    /// スクリプト終了時の挙動
    /// </summary>
    private void FieldScriptEventOnFinish()
    {
        // アニメは最後のフレームで止まる。二度と実行されない
        GetComponent<Animator>().Play("IdleOff");
    }
    #endregion
}
