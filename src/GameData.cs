using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ゲーム全体で共有するデータ
/// </summary>
public class GameData {
	public class Param {
		public bool isEnableBgm = true;
		public bool muteTestBus;
		public bool debugSkillAll;
	}

	public static GameText text;
	/// <summary>
	/// Loaded by the title screen the first time it is shown.
	/// </summary>
	public static UpdateInfo updateInfo;
	public static SaveData saveGameData;
	public static Param param;

	public static void Setup() {
		param = new Param();
		saveGameData = new SaveData();

		// The text table is one tab-separated sheet whose header row names the GameText.Param fields.
		text = ScriptableObject.CreateInstance<GameText>();
		var sheet = new GameText.Sheet();
		text.sheets.Add( sheet );
		var rows = LoadTable( "Data/GameText" );
		for( int i = 1; i < rows.Count; i++ ) {
			var p = new GameText.Param();
			for( int c = 0; c < rows[i].Length && c < rows[0].Length; c++ ) {
				typeof( GameText.Param ).GetField( rows[0][c] ).SetValue( p, rows[i][c] );
			}
			sheet.list.Add( p );
		}
	}

	/// <summary>
	/// The system language when the text table has it, otherwise English.
	/// </summary>
	public static void ResetLanguage() {
		var language = Application.systemLanguage;
		var languages = new SystemLanguage[] { SystemLanguage.Japanese, SystemLanguage.English, SystemLanguage.French, SystemLanguage.Italian, SystemLanguage.German, SystemLanguage.Spanish, SystemLanguage.Russian };
		GameSystem.language = System.Array.IndexOf( languages, language ) < 0 ? SystemLanguage.English : language;
	}

	/// <summary>
	/// Rows of a tab-separated text in Resources; empty lines and lines starting with '#' are skipped; a backslash and n written in a row make a line break.
	/// </summary>
	public static List<string[]> LoadTable( string path ) {
		var rows = new List<string[]>();
		var asset = Resources.Load<TextAsset>( path );
		foreach( var line in asset.text.Split( '\n' ) ) {
			var row = line.TrimEnd( '\r' );
			if( row.Length == 0 || row[0] == '#' ) continue;
			rows.Add( row.Replace( "\\n", "\n" ).Split( '\t' ) );
		}
		return rows;
	}
}
