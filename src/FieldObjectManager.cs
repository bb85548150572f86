/*
 * Ticks every registered IFieldObject once per frame from a coroutine that never ends, removing
 * each object whose MoveNext returns false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Field object manager.
/// FieldObjectBaseとFiledObjectをフレーム毎に動作させます。
/// 毎フレーム起動して欲しい処理がある場合に拡張してください。
/// </summary>
public class FieldObjectManager : ProcessBase
{
	private List<IFieldObject> fieldObjectList = new List<IFieldObject>();
	public FieldObjectManager (string processName) : base(processName){}

	public void Add(IFieldObject fieldObject)
	{
		fieldObjectList.Add(fieldObject);
	}

	protected override IEnumerator UpdateProcess () {
		while (true) {
			//後ろから調べていき、戻り値がfalseならリストから削除する
			//新規追加においてリストの要素数が変動した場合に対応するため
			for(int i = fieldObjectList.Count-1; i>=0; i--){
				// Walking backwards means RemoveAt(i) only shifts entries already visited, so no
				// object is skipped in the same pass.
				if(!fieldObjectList[i].MoveNext()){
					fieldObjectList.RemoveAt(i);
				}
			}
			yield return null;
		}
	}
}
