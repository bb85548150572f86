using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// ゲームの言語と文字テーブル情報
public class GameText : ScriptableObject{
	/// <summary>
	/// Message.Setup reads only sheets[0].
	/// </summary>
	public List<Sheet> sheets = new List<Sheet>();

	[System.SerializableAttribute]
	public class Sheet{
		public string name = string.Empty;
        public List<Param> list = new List<Param>();
    }

	[System.SerializableAttribute]
	public class Param{
        public string ID;
        public string Japanese;
        public string English;
		public string French;
		public string Italian;
		public string German;
		public string Spanish;
		public string Russian;
	}
}

/// メッセージ置き換え用クラス
public class Message{

	private static Hashtable stringToId;

	// 言語データの参照用
	private static List<GameText.Param> paraList = null;
	/// メッセージ取得
	private static string GetMessage( int id, SystemLanguage language ){
		{
			// Languages other than the seven listed return an empty string.
			string result = string.Empty;
			switch( language ){
				case SystemLanguage.English: 		result = paraList[id].English;		break;
				case SystemLanguage.Japanese:		result = paraList[id].Japanese;		break;
				case SystemLanguage.German:			result = paraList[id].German;		break;
				case SystemLanguage.Spanish:		result = paraList[id].Spanish;		break;
				case SystemLanguage.French:		result = paraList[id].French;		break;
				case SystemLanguage.Italian:		result = paraList[id].Italian;		break;
				case SystemLanguage.Russian:		result = paraList[id].Russian;		break;
			}
			return result;
		}
	}

	/// メッセージ取得
	public static string Get( string id, SystemLanguage language = SystemLanguage.Unknown ){
		// Requires Setup to have run. A null or unknown id gives the placeholder; Unknown uses
		// GameSystem.language.
		if( id != null && stringToId.ContainsKey( id ) ){
			if( language == SystemLanguage.Unknown ) 
				return GetMessage( (int)stringToId[id], GameSystem.language );
			else
				return GetMessage( (int)stringToId[id], language );
		}else{
			return "【Don't use】";
		}
	}

	/// 文章ID確認
	public static bool CheckID( string id )	{
		return stringToId.ContainsKey( id );
	}

	/// メッセージセットアップ
	public static void Setup(){
		stringToId = new Hashtable();

		GameText table = GameData.text;

		// With no table, the map stays empty and every Get returns the placeholder.
		if(table != null){
			var sheet = table.sheets[0];
			paraList = sheet.list;
			for( int i = 0; i < paraList.Count; i ++ ){
				// IDs are trimmed when stored but lookup keys are not; a duplicate ID keeps the
				// later row.
				stringToId[paraList[i].ID.Trim()] = i;
			}
		}
	}
}
