/*
 * Lets a MonoBehaviour join the per-frame field loop: InitializeParam registers it with the
 * manager's FieldObjectManager and then runs its own setup hook, after which each MoveNext calls
 * FieldObjectUpdate.
 */
using UnityEngine;
using System.Collections;

//----------------------------------
// スクリプトで制御するオブジェクトを作るとき
// FieldObjectと上のどちらか好みの方を引き継いでください
// 
// フレーム毎に制御したいときに
// 片方の機構があれば、処理できるようになります。
//----------------------------------
public class FieldObjectBase : MonoBehaviour, IFieldObject, IInitializableObject
{
	public IEnumerator[] SequenceUpdater{ get; set; }
	public bool IsEndInitialize{ get; set; }

	public virtual void InitializeParam(ObjectInitializeManager manager){
		manager.FieldObjectManager.Add(this);
		FieldObjectInitialize(); // 自前の初期化を呼ぶ(そのオブジェクトの初期化でないと呼ばれないので注意);
	}
	protected virtual void FieldObjectInitialize () {}
	protected virtual void FieldObjectUpdate () {}

	public virtual IEnumerator InitializeProcess ()
	{
		yield return null;
	}
	public bool MoveNext () {
		FieldObjectUpdate ();
		// Returning true keeps this object in the manager's list, so it is never removed.
		return true;
	}
}
