/*
 * Runs a subclass's Update coroutine as the per-frame logic: the constructor stores it as Updater,
 * and IFieldObject.MoveNext forwards to the base MoveNext.
 */
using UnityEngine;
using System.Collections;

//----------------------------------
// スクリプトで制御するオブジェクトを作るとき
// FieldObjectBaseと上のどちらか好みの方を引き継いでください
//
// フレーム毎に制御したいときに
// 片方の機構があれば、処理できるようになります。
//----------------------------------
public abstract class FieldObject : EnumerateUpdate, IFieldObject 
{
	protected abstract IEnumerator Update();
	public FieldObject() : base(null){
		Updater = Update();
	}
	public bool IsEnd{ get; set; }
	bool IFieldObject.MoveNext () {
		return MoveNext ();
	}
}
