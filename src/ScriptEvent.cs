/*
 * A trigger that, the first time the event becomes callable, runs its named area script unless the
 * vanish flag is set. The script goes through the event manager, or runs once on the spot via
 * Exec1F when the event bar is disabled. After firing, the event is disabled and marked finished,
 * even when ScriptName is empty.
 */
using UnityEngine;

/// イベントを直接指定して、当たったら関数を呼んでもらう機構
/// スクリプトエディタが保持しているのはこのクラスです。
/// ScriptNameが有効なら呼ばれます
public class ScriptEvent : EventBase
{
	/// スクリプト名
	public string			ScriptName;
	/// 非表示関数利用
	public string			VanishFlagName;
	/// GameEventBarを無効化する
	public bool				isDisableEventBar;

	/// 終了フラグ
	protected bool			isFinish = false;

	/// フィールドプロセス
	protected FieldProcess	FieldProcess { get; set; }

	/// 初期化
	public override void InitializeParam(ObjectInitializeManager manager) {
		base.InitializeParam(manager);

		// フィールドプロセス取得
		this.FieldProcess = manager.FieldProcess;
	}
	public override void EventBaseUpdate() {
		//このイベントの当たり判定箱を描く
		GetComponent<BoxFixtureB2D>().SetDrawAreaBox();
		
		//終了していたら何もしない
		if(isFinish){
			return;
		}
		//イベント活性化時に一度だけ実行
		if(IsCanCallEvent)
		{
			//表示関数が登録されていて、起動する場合は終了する
			if((VanishFlagName != string.Empty)
			   && 0 != MainGamePersistData.ScriptFlags.GetValue(VanishFlagName))
			{
				// Returning without setting isFinish means the flag is checked again on every
				// later frame while callable.
				return;
			}

			//スクリプトをフィールドで起動する
			if(!string.IsNullOrEmpty(ScriptName)){
				if(!isDisableEventBar){
					//生成したイベントをイベントマネージャへ登録して実行
					MainGamePersistData.Field.EventManager.EventRequest(GetEvent());
				}
				else{
					// With the event bar disabled the script runs at once in this frame instead of
					// being queued.
					Exec1F();
				}
			}
			SetRange(false);//このイベントを使えないようにする
			isFinish = true;
		}
	}

	/// スクリプト付属イベントを取得するか、nullで回避する関数
	/// 派生クラスでオーバーライドして使う
	protected override IEvent GetEvent() {
		//スクリプトファイル名でラムダ式を実行する
		return new FieldScriptEvent(FieldProcess)
					.LoadAreaScript(ScriptName, isDisableEventBar, null);
	}

	/// スクリプトの１F処理
	private void Exec1F()
	{
		FieldScriptEvent fsevt = new FieldScriptEvent(FieldProcess)
			.LoadAreaScript(ScriptName, isDisableEventBar, null);
		fsevt.Exec1F();
	}
}
