/*
 * Loads, builds, edits and saves stages made of numbered areas, keeping the working stage in
 * CurrentStageData. The public Load, Save, Build and Set methods only store a coroutine in
 * builder, and nothing happens until the caller pumps it with BuilderMoveNext until it returns
 * false. Area files are read or written on worker threads, one per file, while the coroutine
 * yields each frame until they finish. Building and collecting scene objects goes through the
 * registered IStageSave factories, whose order sets the order of work. Editor stages live under
 * Levels as one stage file plus a folder of per-area files, story data comes from Resources, and
 * game saves go under Saves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using System.Reflection;
using System.Threading;

using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Wraps a StageSave so callers can read and write its fields directly, and adds originalFileCount,
/// the number of area files the last load or save left on disk.
/// </summary>
public class StageInterFace : IStageInterFace<StageSave, AreaSave>
{
	StageSave stageData;

	public StageInterFace()
	{
		stageData	= new StageSave();
	}
	public StageInterFace( StageSave stageData )
	{
		this.stageData	= stageData;
		originalFileCount = originalFileCount;
	}
	public StageSave StageData
	{
		get
		{
			return stageData;
		}
		set
		{
			stageData	= value;
		}
	}

	public int version { get { return StageData.version; } set { StageData.version = value; } }
	public string stageName { get { return StageData.stageName; } set { StageData.stageName = value; } }
	public string author { get { return StageData.author; } set { StageData.author = value; } }
	public int lastUniqId { get { return StageData.lastUniqId; } set { StageData.lastUniqId = value; } }
	public int startAreaID { get { return StageData.startAreaID; } set { StageData.startAreaID = value; } }
	public float startPlayerX { get { return StageData.startPlayerX; } set { StageData.startPlayerX = value; } }
	public float startPlayerY { get { return StageData.startPlayerY; } set { StageData.startPlayerY = value; } }
	/// <summary>
	/// This list is shared with loader threads, which replace entries by index, so it must already
	/// hold every index those threads write.
	/// </summary>
	public List<AreaSave> areaArray { get { return StageData.areaArray; } set { StageData.areaArray = value; } }
	public int originalFileCount { get; private set; }

	/// <summary>
	/// Replaces the list rather than clearing it, so a list still held elsewhere keeps its entries.
	/// </summary>
	public void ClearAreaList()
	{
		StageData.areaArray = new List<AreaSave>();
	}

	/// <summary>
	/// エリアをコピーする
	/// </summary>
	/// <param name="areaID">対象のエリアのID</param>
	/// <param name="from">コピー元のStageInterface</param>
	public void CopyArea( int areaID, StageInterFace from )
	{
		StageData.CopyArea( areaID, from.StageData );
	}

	/// <summary>
	/// エリアを登録する(増やす)
	/// </summary>
	public void SetArea( int areaID, AreaSave from )
	{
		StageData.SetArea( areaID, from );
	}

	public void CopyArea( int areaID, AreaInterFace from )
	{
		StageData.CopyArea( areaID, from.areaData );
	}

	/// <summary>
	/// The new wrapper starts with originalFileCount at zero rather than taking this one's value.
	/// </summary>
	public StageInterFace CloneStage()
	{
		StageInterFace stage = new StageInterFace( StageData.Clone() );
		return stage;
	}

	/// <summary>
	/// areaID is used as a list index here, so it must be in range.
	/// </summary>
	public AreaInterFace CloneArea( int areaID )
	{
		return new AreaInterFace( StageData.areaArray[areaID].Clone() );
	}

	/// <summary>
	/// 新しく領域を作る
	/// </summary>
	public void AddNewArea( string areaName, int lastUniqID )
	{
		AreaSave areaSave = new AreaSave();
		areaSave.areaName = areaName;
		areaSave.Clear();
		areaSave.lastUniqID = lastUniqID;
		SetArea( StageData.areaArray.Count, areaSave );
	}

	/// <summary>
	/// 現在のエリアの数を記録する
	/// </summary>
	public void SaveOriginalFileCount()
	{
		originalFileCount = areaArray.Count;
	}
}

public class AreaInterFace : IAreaInterFace<AreaSave>
{
	public AreaInterFace( AreaSave areaData )
	{
		this.areaData = areaData;
	}

	public AreaSave areaData
	{
		get;
		set;
	}
}


/// <summary>
/// Drives stage load, build and save as coroutines over the shared CurrentStageData.
/// </summary>
public class StageBuilder
{
	/// <summary>
	/// Resolves to the folder above the Unity data folder, so Saves and Levels sit beside the data
	/// folder rather than inside it.
	/// </summary>
	public static readonly string appFolderPath = UnityEngine.Application.dataPath + "/../";
	public static readonly string stageSaveFolderPath = appFolderPath + "Saves/";
	public static readonly string maingameLevelSaveFolderPath = stageSaveFolderPath + "MainGame/";

	public static readonly string streamingFolderPath = Application.streamingAssetsPath + "/MapEdit/";
	public static readonly string stageUserFolderPath = appFolderPath + "Levels/";
	private static readonly string stageUserEasyFolderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + "/";
	private static readonly string stageFileExt2 = ".level";

	/// <summary>
	/// Replaced outright by each load, so references taken before a load still point at the old
	/// stage.
	/// </summary>
	public StageInterFace CurrentStageData;
	// 新しく追加する処理はここに記載する。
	public List<IStageSave> StageSaveFactory = new List<IStageSave>();
	/// <summary>
	/// Maps each field type of AreaSave to its field, so a factory's save object can be stored by
	/// its runtime type; if two fields share a type, the later field wins.
	/// </summary>
	Dictionary<Type, FieldInfo> SaveFieldDictionary = new Dictionary<Type, FieldInfo>();
	/// <summary>
	/// The coroutine currently pumped by BuilderMoveNext; each new request overwrites it,
	/// abandoning any unfinished one.
	/// </summary>
	IEnumerator builder;
	GameObjectManager gameObjectManager;
	int nowVersion = 1;
	/// <summary>
	/// Size of the unique ID block given to each area, so area 3 starts its IDs at 30000.
	/// </summary>
	int areaIdRange = 10000;

	public GameObjectManager GameObjectManager
	{
		get
		{
			return gameObjectManager;
		}
	}

	protected class LoadThreadData
	{
		public StageInterFace stageInterFace;
		public string editorPath;
		public string textAsset;
	}

	protected class SaveThreadData
	{
		public string stageSaveFolder;
		public string stageName;
		public AreaSave area;
	}

	public enum LoadPathType
	{
		Editor,
		Main,
		Easy,
	}

	public struct AreaThemeData
	{
		public string bgPrefabPath;
		public string bgSpritePath;
	}

	Dictionary<string, AreaThemeData> areaThemeDataList = new Dictionary<string, AreaThemeData>();

	/// <summary>
	/// Registration order matters: BuildAreaScene runs the factories in this order and SetAreaData
	/// collects their save data in the same order.
	/// </summary>
	public StageBuilder( GameObjectManager gameObjectManager )
	{
		CurrentStageData	= new StageInterFace();
		Type type = typeof( AreaSave );
		foreach( var field in type.GetFields() )
		{
			SaveFieldDictionary[field.FieldType] = field;
		}

		// Makes sure the Levels folder exists so GetStageNameList and editor saves have a folder
		// to use.
		Directory.CreateDirectory( stageUserFolderPath );
		CurrentStageData.ClearAreaList();
		this.gameObjectManager = gameObjectManager;
		RegistFactory( new SerializeLandObject( gameObjectManager ) );
		RegistFactory( new SerializeBlockObject( gameObjectManager ) );
		RegistFactory( new SerializeStaticObject( gameObjectManager ) );
		RegistFactory( new SerializeDoorObject( gameObjectManager, this ) );
		RegistFactory( new SerializeEnemyObject( gameObjectManager ) );
		RegistFactory( new SerializeCameraObject( gameObjectManager ) );
		RegistFactory( new SerializeJointObject( gameObjectManager ) );
		RegistFactory( new SerializeBreakPieceObject( gameObjectManager ) );
		RegistFactory( new SerializeScriptEventObject( gameObjectManager ) );
		RegistFactory( new SerializeDataDeviceObject( gameObjectManager ) );
		RegistFactory( new SerializeDoorSwitchObject( gameObjectManager, this ) );
		RegistFactory( new SerializeSignBoardObject( gameObjectManager ) );
		RegistFactory( new SerializeTutorialDataDeviceObject(gameObjectManager));
		RegistFactory( new SerializeBeamCannon(gameObjectManager));
		RegistFactory( new SerializeLazerCannon(gameObjectManager));

		InitAreaThemeData();
	}

	public void RegistFactory( IStageSave stageSave )
	{
		StageSaveFactory.Add( stageSave );
	}

	/// <summary>
	/// ステージを作るマネージャー(Build)
	/// </summary>
	public void CreateNewStage( string stageName, string author, string areaName )
	{
		CurrentStageData = new StageInterFace();
		CurrentStageData.version = nowVersion;
		CurrentStageData.ClearAreaList();
		CurrentStageData.author = author;
		CurrentStageData.lastUniqId = 0;
		AddArea( areaName );
		SaveStage( stageName );
	}

	/// <summary>
	/// Removes the stage file, its folder of area files and their .meta companions; each deletion
	/// is guarded, so missing pieces are skipped.
	/// </summary>
	public void RemoveStage( string stageName )
	{
		string userFolderFileName = stageName + stageFileExt2;
		string filePath = stageUserFolderPath + userFolderFileName;
		string folderPath = stageUserFolderPath + stageName;
		if( File.Exists( filePath ) )
		{
			File.Delete( filePath );
		}
		string stageMetaFilePath = filePath + ".meta";
		if( File.Exists( stageMetaFilePath ) )
		{
			File.Delete( stageMetaFilePath );
		}
		string folderMetaFilePath = folderPath + ".meta";
		if( File.Exists( folderMetaFilePath ) )
		{
			File.Delete( folderMetaFilePath );
		}
		if( Directory.Exists( folderPath ) )
		{
			Directory.Delete( folderPath, true );
		}
	}

	public void LoadStage( string stageName, LoadPathType pathType = LoadPathType.Editor )
	{
		//ステージをまとめるフォルダのpath
		string folderPath = stageUserFolderPath;
		//ステージ保存用のファイルpath
		string stageDataPath = folderPath + stageName + stageFileExt2;
		//領域データを保存するフォルダのPath
		string areaDataFolderPath = folderPath + stageName + "/";

		// Easy and any other value leave builder unchanged, so the next BuilderMoveNext resumes
		// whatever coroutine was set before.
		switch( pathType )
		{
		case LoadPathType.Editor:
			builder	= LoadStageData( stageName, folderPath, stageDataPath, areaDataFolderPath );
			break;

		case LoadPathType.Main:
			builder	= LoadStageDataFromAssets( stageName );
			break;

		case LoadPathType.Easy:
		default:
			break;
		}
	}

	/// <summary>
	/// メインゲームの読み込み専用関数
	/// </summary>
	public string LoadOverwriteMainGameStageSave( int saveIndex, SaveStageInfo info, string stageName )
	{
		string stageDataPath = streamingFolderPath + stageName;
		builder = OverwriteLoadStageSave( saveIndex, info, stageName, streamingFolderPath );
		return stageDataPath;
	}

	/// <summary>
	/// スクリプトの読み込み先を取得する
	/// </summary>
	public ScriptStatus GetScriptStatus( string stageName, MainGameProcess.Mode mode )
	{
		var status = new ScriptStatus();
		status.folderPath = string.Empty;
		status.isUseAsserts = false;

		// Story gives isUseAsserts true, which then replaces the path with the Resources form
		// "StageData/<name>"; Edit, SubscribeTest and Debug use the Levels folder; any other mode
		// returns an empty path.
		switch( mode )
		{
		case MainGameProcess.Mode.Story:
			status.folderPath = streamingFolderPath + stageName;
			if( mode == MainGameProcess.Mode.Story )
			{
				status.isUseAsserts = true;
			}
			break;
		case MainGameProcess.Mode.Edit:
			status.folderPath = stageUserFolderPath + stageName ;
			break;
		case MainGameProcess.Mode.SubscribeTest:
		case MainGameProcess.Mode.Debug:
			status.folderPath = stageUserFolderPath + stageName ;
			break;

		default:
			break;
		}

		if( status.isUseAsserts )
		{
			status.folderPath = "StageData/" + stageName;
		}

		return status;
	}

	/// <summary>
	/// folderPath is joined by plain concatenation, so it must end with a separator.
	/// </summary>
	public void LoadStage( string stageName, string folderPath )
	{
		string path = folderPath + stageName + stageFileExt2;
		string areaDataFileFolder = folderPath + stageName + "/";
		builder = LoadStageData( stageName, folderPath, path, areaDataFileFolder );
	}

	public void SaveMainGame( int saveIndex )
	{
		CurrentStageData.version	= nowVersion;
		builder = SaveMainGameStage( saveIndex );
	}

	/// <summary>
	/// ステージを保存する
	/// </summary>
	public void SaveStage( string stageName, bool isEasyMode = false, string author = "")
	{
		if( stageName != string.Empty )
		{
			CurrentStageData.stageName	= stageName;
		}
		if( author != string.Empty )
		{
			CurrentStageData.author = author;
		}
		CurrentStageData.version	= nowVersion;
		if( !isEasyMode )
		{
			Directory.CreateDirectory( stageUserFolderPath + CurrentStageData.stageName );
		}
		builder	= SaveEditorStage();
	}

	/// <summary>
	/// ビルドエリアシーンの呼出
	/// </summary>
	public void BuildArea( int areaId, SaveData saveData = null )
	{
		builder	= BuildAreaScene( areaId, saveData );
	}

	/// <summary>
	/// エリアを追加する
	/// </summary>
	public void AddArea(string areaName)
	{
		// Pre-increment gives each new area a fresh block: with lastUniqId 2 it becomes 3 and the
		// area's IDs start at 30000.
		int lastUniqId = ++CurrentStageData.lastUniqId;
		int lastUniqIDBase = lastUniqId * areaIdRange;
		CurrentStageData.AddNewArea(areaName, lastUniqIDBase);
		CurrentStageData.SaveOriginalFileCount();
	}

	/// <summary>
	/// エリアを削除する
	/// </summary>
	public void RemoveArea( int id )
	{
		// Areas after the removed one shift down, and their areaID is renumbered to match the
		// index, because loaders place areas by areaID and editor files are named by index.
		CurrentStageData.areaArray.RemoveAt( id );

		for( int i = 0; i < CurrentStageData.areaArray.Count; i++ )
		{
			var area	= CurrentStageData.areaArray[i];
			area.areaID	= i;
		}
	}

	/// <summary>
	/// ゲームオブジェクト領域の保存コルーチンを呼び出す
	/// </summary>
	public void SetArea( int areaId, Vector2 startPosition )
	{
		builder	= SetAreaData( areaId, startPosition );
	}

	public int GetAreaCount()
	{
		return CurrentStageData.areaArray.Count;
	}

	/// <summary>
	/// Returns false once the current coroutine finishes; it must not be called before any request
	/// has set builder.
	/// </summary>
	public bool BuilderMoveNext()
	{
		return builder.MoveNext();
	}

	public int GetAreaLastUniqId( int areaId )
	{
		// An areaId past the end of the list gives 0.
		int lastUniqId = 0;

		if( CurrentStageData.areaArray.Count > areaId )
		{
			AreaSave areaData	= CurrentStageData.areaArray[areaId];
			lastUniqId	= areaData.lastUniqID;
		}

		return lastUniqId;
	}

	void InitAreaThemeData()
	{
		//エリアの追加情報の配列をジェネレド処理しても良い
		string[] areaNames	= { "FACTORY_00", "LABO_00", "LABO_01" };
		string[] resourceNames	= { "SkyFactory_00", "SkyLabo_00", "SkyLabo_01" };

		for( int i=0; i<resourceNames.Length; ++i )
		{
			AreaThemeData areaThemeData;
			areaThemeData.bgPrefabPath	= "Application/" + resourceNames[i];
			areaThemeData.bgSpritePath	= "Field/BG/Sky/" + resourceNames[i];
			areaThemeDataList.Add( areaNames[i], areaThemeData );
		}
	}

	/// <summary>
	/// 指定したエリアのプレハブ/スプライトの名前を取得する
	/// </summary>
	public AreaThemeData GetAreaThemeData( int areaId )
	{
		// Falls back to FACTORY_00 when the area is out of range or has no themeName; for
		// themeName LABO_01 the result is Application/SkyLabo_01 and Field/BG/Sky/SkyLabo_01. A
		// name missing from the table throws KeyNotFoundException.
		string areaName	= "FACTORY_00";

		//エリアの中に情報が入っていれば、それを取得するようにする。
		if( CurrentStageData.areaArray.Count > areaId )
		{
			AreaSave areaData	= CurrentStageData.areaArray[areaId];
			if( ( areaData.themeName != null )
			&&	( areaData.themeName != string.Empty ) )
			{
				areaName	= areaData.themeName;
			}
		}

		return areaThemeDataList[areaName];
	}

	public Vector2 GetPlayerStartPosition()
	{
		return new Vector2( CurrentStageData.startPlayerX, CurrentStageData.startPlayerY );
	}

	public int GetStartAreaID()
	{
		return CurrentStageData.startAreaID;
	}

	IEnumerator LoadStageData( string stageName, string folderPath, string stageDataPath, string areaDataFolderPath )
	{
		// A missing stage file ends the coroutine at once and leaves CurrentStageData unchanged.
		if( !File.Exists( stageDataPath ) )
		{
			yield break;
		}

		SetCurrentStageFromSave( stageDataPath, stageName );

		ThreadManager manager	= new ThreadManager();
		manager.StartThreadControl();

		// Area files are named by index rather than area name, so renaming an area does not break
		// the link to its file; indexes with no file keep the entry read from the stage file.
		for( int i=0; i<CurrentStageData.areaArray.Count; i++ )
		{
			//エリアファイルのパス名
			string areaFilePath	= string.Copy( areaDataFolderPath );
			string areaFileName	= stageName + "_" + i;	//areanameだけだと、エリア名が変わったら参照できなくなる（
			//ファイル名を絶対名に
			areaFilePath	+= areaFileName + stageFileExt2;

			if( File.Exists( areaFilePath ) )
			{
				Thread thread	= new Thread( LoadAreaSaveFromFileThread );
				manager.RegistThread( thread );
				LoadThreadData threadData	= new LoadThreadData();
				threadData.stageInterFace	= CurrentStageData;
				threadData.editorPath		= areaFilePath;
				thread.Start( threadData );
			}
		}

		// Yields a frame at a time until every worker thread has ended, and only then records the
		// file count.
		while( manager.IsAliveThread() )
		{
			yield return null;
		}

		manager.FinishThreadControl();

		//カウントを保存しておく
		CurrentStageData.SaveOriginalFileCount();
	}

	/// <summary>
	/// Calls to this method are removed at compile time unless DEBUG_ON is defined.
	/// </summary>
	[Conditional("DEBUG_ON")]
	void CheckCopyObject()
	{
		List<int> doorSwitchIdList	= new List<int>();
		List<int> doorIdList	= new List<int>();
		List<int> bankIdList	= new List<int>();
		List<int> containerIdList	= new List<int>();

		for( int i=0; i < CurrentStageData.areaArray.Count; ++i )
		{
			var doorSwitchList	= CurrentStageData.areaArray[i].DoorSwitchObject.AreaGameObjectList;
			foreach( var doorSwitch in doorSwitchList )
			{
				int index	= doorSwitchIdList.IndexOf( doorSwitch.header.uniqueID );
				if( index != -1 )
				{
					string areaName	= CurrentStageData.StageData.areaArray[i].areaName;
					Debug.LogError( "Same DoorSwitch!! areaName = " + areaName + "/areaIndex=" + i + "/" + doorSwitch.header.uniqueID );
				}
				doorSwitchIdList.Add( doorSwitch.header.uniqueID );
			}

			var doorList	= CurrentStageData.areaArray[i].DoorObject.AreaGameObjectList;
			foreach( var door in doorList )
			{
				int index	= doorIdList.IndexOf( door.header.uniqueID );
				if( index != -1 )
				{
					string areaName	= CurrentStageData.StageData.areaArray[i].areaName;
					Debug.LogError( "Same Door!! areaName = " + areaName + "/areaIndex=" + i + "/" + door.header.uniqueID );
				}
				doorIdList.Add( door.header.uniqueID );
			}

			var bankList	= CurrentStageData.areaArray[i].StaticObject.AreaGameObjectList;
			foreach( var bank in bankList )
			{
				if( bank.ItemID== "MBANK_OBJ" )
				{
					int index	= bankIdList.IndexOf( bank.header.uniqueID );
					if( index != -1 )
					{
						string areaName	= CurrentStageData.StageData.areaArray[i].areaName;
						Debug.LogError( "Same MBANK_OBJ!! areaName = " + areaName + "/areaIndex=" + i + "/" + bank.header.uniqueID );
					}
					bankIdList.Add( bank.header.uniqueID );
				}
			}

			var containerList	= CurrentStageData.areaArray[i].StaticObject.AreaGameObjectList;
			foreach( var container in containerList )
			{
				if( container.ItemID== "CHIPCONTAINER_00" )
				{
					int index	= containerIdList.IndexOf( container.header.uniqueID );
					if( index != -1 )
					{
						string areaName	= CurrentStageData.StageData.areaArray[i].areaName;
						Debug.LogError( "Same CHIPCONTAINER_00!! areaName = " + areaName + "/areaIndex=" + i + "/" + container.header.uniqueID );
					}
					containerIdList.Add( container.header.uniqueID );
				}
			}
		}

		Debug.Log( "doorSwitch count:"+ doorSwitchIdList.Count );
		Debug.Log( "door count:"+ doorIdList.Count );
		Debug.Log( "bank count:"+ bankIdList.Count );
		Debug.Log( "container count:"+ containerIdList.Count );
	}

	void SetCurrentStageFromSave( string path, string stageName )
	{
		// The stage name comes from the requested name, not from the file contents.
		CurrentStageData = new StageInterFace( ReadJson<StageSave>( path ) );
		CurrentStageData.stageName	= stageName;
	}

	IEnumerator OverwriteLoadStageSave( int saveIndex, SaveStageInfo info, string stageName, string folderPath )
	{
		ThreadManager manager	= new ThreadManager();
		manager.StartThreadControl();
		// Reads from the save slot folder using the naming of SaveMainGameAreaThread, the stage
		// name followed by the area name, and only for the areas that info lists for this stage.
		List<AreaSaveInfo> areaList	= info.GetTargetArea( stageName );
		string loadDirectoryPath	= GetSaveStageFolderPath( saveIndex );

		for( int i=0; i<areaList.Count; ++i )
		{
			string areaFileName	= stageName + areaList[i].areaName + stageFileExt2;
			string areaFilePath	= loadDirectoryPath + areaFileName;
			if( File.Exists( areaFilePath ) )
			{
				Thread thread	= new Thread( LoadAreaSaveFromFileThread );
				manager.RegistThread( thread );
				LoadThreadData threadData	= new LoadThreadData();
				threadData.stageInterFace	= CurrentStageData;
				threadData.editorPath		= string.Copy(areaFilePath);
				thread.Start( threadData );
			}
		}
		while( manager.IsAliveThread() )
		{
			yield return null;
		}
		manager.FinishThreadControl();
	}

	/// <summary>
	/// Runs on a worker thread and stores the raw file bytes with the area, so a later game save
	/// can write them back unchanged; the area goes into the slot given by its own areaID, so file
	/// order does not matter.
	/// </summary>
	void LoadAreaSaveFromFileThread( object obj )
	{
		LoadThreadData loadData	= obj as LoadThreadData;
		if( File.Exists( loadData.editorPath ) )
		{
			byte[] serializeData;
			AreaSave area = ReadJson<AreaSave>( loadData.editorPath, out serializeData );
			area.serializeData = serializeData;
			loadData.stageInterFace.areaArray[area.areaID] = area;
		}
	}
	SaveType ReadJson<SaveType>( string editorPath ) where SaveType : class
	{
		byte[] dummy;
		return ReadJson<SaveType>( editorPath, out dummy);
	}
	SaveType ReadJson<SaveType>( string editorPath, out byte[] serializeData ) where SaveType : class
	{
		// Reads the whole file in a single call and decodes it as UTF-8 before deserializing.
		FileStream fs = File.OpenRead( editorPath );
		byte[] data = new byte[ fs.Length ];
		fs.Read( data, 0, data.Length );
		string json = Encoding.UTF8.GetString( data );
		SaveType	retData	= DeserializeSaveStream<SaveType>( json );
		fs.Close();

		serializeData	= data;

		return retData;
	}
	SaveType ReadJsonFromAssets<SaveType>( string json ) where SaveType : class
	{
		byte[] dummy;
		return ReadJsonFromAssets<SaveType>( json, out dummy);
	}
	SaveType ReadJsonFromAssets<SaveType>( string json, out byte[] serializeData ) where SaveType : class
	{
		SaveType	retData	= DeserializeSaveStream<SaveType>( json );

		serializeData	= Encoding.UTF8.GetBytes( json );

		return retData;
	}
	/// <summary>
	/// 文字データをSaveType型の実体に変換する
	/// <param name="json">デシリアライズする文字データ</param>
	/// </summary>
	public static SaveType DeserializeSaveStream<SaveType>( string json ) where SaveType : class
	{
		SaveType retData = null;
		try
		{
		   retData	= UnityEngine.JsonUtility.FromJson<SaveType>( json );
		}
		catch( Exception e )
		{
		   Debug.LogError(e);
		   return null;
		}

		return retData;
	}

	/// <summary>
	/// Reads the stage and its areas from Resources; if the stage asset is missing, the coroutine
	/// ends without changing CurrentStageData.
	/// </summary>
	IEnumerator LoadStageDataFromAssets( string stageName )
	{
		string stageDataFile		= "StageData/" + stageName;
		string areaDataFolderPath	= "StageData/" + stageName + "/";

		TextAsset stage	= Resources.Load( stageDataFile ) as TextAsset;

		if( stage )
		{
			CurrentStageData	= new StageInterFace( ReadJsonFromAssets<StageSave>( stage.text ) );
			// Yields once only when the frame has already used its time budget.
			if( GameSystem.FrameTimeManager.IsOverflowFrameTime )
			{
				yield return null;
			}

			CurrentStageData.stageName	= stageName;

			List<ResourceRequest> resourceRequestList	= new List<ResourceRequest>();
			for( int i=0; i<CurrentStageData.areaArray.Count; i++ )
			{
				//エリアファイルのパス名
				var	areaFileName	=  stageName + "_" + i;
				var areaFilePath	= areaDataFolderPath + areaFileName;

				// Starts every area request at once, then waits for all of them before any parsing
				// begins.
				var resourceRequest	= Resources.LoadAsync( areaFilePath );
				resourceRequestList.Add( resourceRequest );
			}

			while( !IsAllDone( resourceRequestList ) )
			{
				yield return null;
			}

			//マルチスレッド用の設定
			var manager	= new ThreadManager();
			manager.StartThreadControl();

			for( int i=0; i<resourceRequestList.Count; ++i )
			{
				if( resourceRequestList[i].asset )
				{
					Thread thread	= new Thread( LoadFromAssets );
					manager.RegistThread( thread );
					LoadThreadData threadData	= new LoadThreadData();

					threadData.stageInterFace	= CurrentStageData;
					// The asset text is read here before the thread starts, so the thread only
					// receives a string.
					threadData.textAsset		= ( resourceRequestList[i].asset as TextAsset ).text;
					thread.Start( threadData );
				}
			}

			while( manager.IsAliveThread() )
			{
				yield return null;
			}

			manager.FinishThreadControl();
			//カウントを保存しておく
			CurrentStageData.SaveOriginalFileCount();
		}
	}

	void LoadFromAssets ( object obj )
	{
		LoadThreadData loadData	= obj as LoadThreadData;
		byte[] serializeData;
		//エリア保存用に変換
		var area	= ReadJsonFromAssets<AreaSave>( loadData.textAsset, out serializeData );
		//serialize用にデータを保存する
		area.serializeData	= serializeData;
		//areaデータを直接置き換える
		loadData.stageInterFace.areaArray[area.areaID] = area;
	}

	/// <summary>
	/// An empty list counts as done.
	/// </summary>
	public bool IsAllDone( List<ResourceRequest> list )
	{
		// 1つでも終了していない(非同期)リソース読み込みがあれば抜ける
		foreach( var x in list )
		{
			if( !x.isDone )
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// ステージを作る(Build)
	/// </summary>
	IEnumerator BuildAreaScene( int areaId, SaveData saveData )
	{
		// An areaId past the end of the list builds nothing and skips SetSaveObject.
		if( CurrentStageData.areaArray.Count > areaId )
		{
			gameObjectManager.ResetAreaInfo( areaId, GetAreaLastUniqId( areaId ) );

			//セーブされていない領域では実行しないように変更
			if( CurrentStageData.areaArray.Count > areaId )
			{
				AreaSave areasave	= CurrentStageData.areaArray[ areaId ];
				if( areasave != null )
				{
					foreach( var factory in StageSaveFactory )
					{
						var en	= factory.BuildGameObject( areasave );
						// Each factory's enumerator runs to the end, yielding a frame only when
						// the time budget is used up, so several steps can run in one frame.
						while( en.MoveNext() )
						{
							if( GameSystem.FrameTimeManager.IsOverflowFrameTime )
							{
								yield return null;
							}
						}
					}
				}
			}

			if( saveData != null ) saveData.SetSaveObject( gameObjectManager );
		}
	}

	/// <summary>
	/// ゲームデータ保存用
	/// 
	/// ただし、変更がないエリアにおいては保存処理を行わない。
	/// </summary>
	IEnumerator SaveMainGameStage( int saveIndex )
	{
		List<AreaSaveInfo> areaDataList	= CurrentStageData.StageData.CreateAreaDataList();
		SaveStageInfo stageInfo			= GameData.saveGameData.saveStageInfo;
		stageInfo.RegistAreaData( CurrentStageData.stageName, areaDataList );

		ThreadManager manager	= new ThreadManager();
		manager.StartThreadControl();
		//ディレクトリ作成
		string saveDirectoryPath	= GetSaveStageFolderPath( saveIndex );
		Directory.CreateDirectory( saveDirectoryPath );

		for( int i=0; i<CurrentStageData.areaArray.Count; i++ )
		{
			var areaData	= CurrentStageData.areaArray[i];
			if( !areaData.isChanged ) continue;
			Thread thread	= new Thread( SaveMainGameAreaThread );
			manager.RegistThread( thread );
			SaveThreadData araeSaveData	= new SaveThreadData();
			araeSaveData.area = CurrentStageData.areaArray[i];
			araeSaveData.stageSaveFolder = saveDirectoryPath;
			araeSaveData.stageName = CurrentStageData.stageName;
			thread.Start( araeSaveData );
		}
		while( manager.IsAliveThread() )
		{
			yield return null;
		}
		manager.FinishThreadControl();
		//保存を終わらせる
		SetSavedFlag();
		yield return null;
	}

	void SetSavedFlag()
	{
		for( int i=0; i<CurrentStageData.areaArray.Count; i++ )
		{
			CurrentStageData.areaArray[i].isChanged = false;
		}
	}

	/// <summary>
	/// Builds Saves/&lt;slot folder name&gt;/ with a trailing slash so file names can be appended.
	/// </summary>
	static string GetSaveStageFolderPath( int saveIndex )
	{
		return stageSaveFolderPath + SaveDataBase.GetSaveStageFolderName( saveIndex ) + "/";
	}

	//マルチスレッド用
	void SaveMainGameAreaThread( object obj )
	{
		SaveThreadData threadData	= obj as SaveThreadData;
		//エリア毎に名前を設定して保存(上書き)
		string areaFilePath	= threadData.stageSaveFolder + threadData.stageName + threadData.area.areaName + stageFileExt2;
		// Writes the bytes cached in serializeData when present, without serializing the area
		// again.
		WriteJson( areaFilePath, threadData.area, threadData.area.serializeData );
	}

	/// <summary>
	/// エディタ用の保存
	/// エリア毎のファイルとステージファイルを書き出す
	/// </summary>
	IEnumerator SaveEditorStage()
	{
		StageSave stageSave	= new StageSave();
		stageSave.Initialize( CurrentStageData );

		string areaDataFolderPath	= stageUserFolderPath + CurrentStageData.stageName;
		//ステージ保存用フォルダ＋クローンのデータ
		stageSave	= CurrentStageData.StageData.Clone();
		for( int i=0; i<CurrentStageData.areaArray.Count; i++ )
		{
			//エリア毎に名前を設定して保存(上書き)
			string areaFileName	= CurrentStageData.stageName + "_" + i + stageFileExt2;
			string areaFilePath	= areaDataFolderPath + "/" + areaFileName;
			// Each area is written in full to its own file named by index under Levels/<stage>/.
			WriteJson( areaFilePath, CurrentStageData.areaArray[i] );
			//stage用に余分なデータを取り除く
			stageSave.areaArray[i] = new AreaSave().Initialize( stageSave.areaArray[i] );
			stageSave.areaArray[i].RemoveRootUnusedData();
			if( GameSystem.FrameTimeManager.IsOverflowFrameTime )
			{
				yield return null;
			}
		}

		string stageFileName	= stageSave.stageName + stageFileExt2;
		string stageFilePath	= stageUserFolderPath + stageFileName;

		//stage用に余分なデータを取り除く
		stageSave.RemoveRootUnusedData();
		WriteJson( stageFilePath, stageSave );

		//変更があった場合、既存のファイルに余りがあれば削除する（
		int removeCount	= CurrentStageData.originalFileCount - CurrentStageData.areaArray.Count;

		for( int i=0; i<removeCount; i++ )
		{
			int removeAt	= CurrentStageData.originalFileCount - i - 1;

			//エリア毎に名前を設定して保存(上書き)
			string areaFileName	= CurrentStageData.stageName + "_" + removeAt + stageFileExt2;
			string areaFilePath	= areaDataFolderPath + "/" + areaFileName;
			string areaMetaFilePath = areaFilePath + ".meta";
			//ファイルが存在していたら削除する
			if ( File.Exists( areaFilePath ) )
			{
				File.Delete( areaFilePath );
			}
			//ファイルが存在していたら削除する
			if ( File.Exists( areaMetaFilePath ) )
			{
				File.Delete( areaMetaFilePath );
			}
		}
		//元のファイル数を再設定する
		CurrentStageData.SaveOriginalFileCount();
		SetSavedFlag();

		if( GameSystem.FrameTimeManager.IsOverflowFrameTime )
		{
			yield return null;
		}
	}

	/// <summary>
	/// FileMode.Create truncates any existing file. Given bytes are written as they are, otherwise
	/// the object is written as pretty-printed UTF-8 JSON.
	/// </summary>
	void WriteJson( string path, object src, byte[] serializedData = null )
	{
		using( FileStream fs = File.Open( path, FileMode.Create ) )
		{
			MemoryStream stream;
			if( serializedData != null )
			{
				stream = new MemoryStream();
				stream.Write( serializedData, 0, serializedData.Length );
			}
			else
			{
				stream	= GetBinaryStream( src );
			}
			fs.Write( stream.ToArray(), 0, (int)stream.Length );

			stream.Close();
			fs.Close();
		}
	}

	public MemoryStream GetBinaryStream( object obj )
	{
		var stream	= new MemoryStream();
		string areaJson	= UnityEngine.JsonUtility.ToJson( obj, true );
		byte[] data		= Encoding.UTF8.GetBytes( areaJson );
		stream.Write( data, 0, data.Length );
		return stream;
	}

	/// <summary>
	/// Collects the scene objects into the factories, builds a new AreaSave from their save data
	/// and replaces the stored area at areaId, marking it changed and setting the player start.
	/// </summary>
	IEnumerator SetAreaData( int areaId, Vector2 startPosition )
	{
		gameObjectManager.CollectGameObject();
		if( GameSystem.FrameTimeManager.IsOverflowFrameTime )
		{
			yield return null;
		}
		AreaSave areaSave	= new AreaSave();
		foreach( var element in StageSaveFactory )
		{
			var save	= element.GetSaveData();
			// A save object whose runtime type matches no AreaSave field type throws
			// KeyNotFoundException.
			SaveFieldDictionary[save.GetType()].SetValue( areaSave, save );
		}

		//ここで、リストサイズをareaIdまで大きくする必要あり。
		int start	= CurrentStageData.areaArray.Count;
		// Pads the list so areaId is a valid index: with 2 areas and areaId 4, Dummy areas are
		// added at 2, 3 and 4, and each also takes a new ID block.
		for( int i=start; i<=areaId; i++ )
		{
			AddArea( "Dummy" );
		}
		//ヘッダーデータだけ、リストの中のデータから流用する
		areaSave.CopyHeaderData( CurrentStageData.areaArray[areaId] );

		//uniqueIDの最終値を代入する。
		areaSave.lastUniqID	= gameObjectManager.LastUniqID;

		if( string.IsNullOrEmpty( areaSave.areaName ) )
		{
			areaSave.areaName	= "Area_" + areaId;
		}

		//マルチスレッドを使うようにする。その際に、jsonは、別に保存しておく、その為に、一度書き出してからserializeする
		//後で、リストだけ保存する必要がある。
		string areaJson	= UnityEngine.JsonUtility.ToJson( areaSave, true );
		byte[] data		= Encoding.UTF8.GetBytes( areaJson );
		areaSave.serializeData	= data;
		areaSave.isChanged = true;

		//セーブデータを上書きする
		CurrentStageData.SetArea( areaId, areaSave );
		SetStartInfo( areaId, startPosition.x, startPosition.y );
	}

	public void SetStartInfo( int areaId, float x, float y )
	{
		CurrentStageData.startAreaID	= areaId;
		CurrentStageData.startPlayerX	= x;
		CurrentStageData.startPlayerY	= y;
	}

	public static List<string> GetStageNameList()
	{
		List<string> stageList	= new List<string>();

		// Lists names of the stage files directly in Levels, without extension; area files inside
		// the stage folders are not included.
		string[] paths	= Directory.GetFiles( stageUserFolderPath, "*" + stageFileExt2 );
		foreach( var path in paths )
		{
			stageList.Add( Path.GetFileNameWithoutExtension( path ) );
		}

		return stageList;
	}

	public List<string> GetAreaNameList()
	{
		List<string> areaList	= new List<string>();

		foreach( var area in CurrentStageData.areaArray )
		{
			areaList.Add( area.areaName );
		}

		return areaList;
	}

	/// <summary>
	/// Joins the results of the start/goal check and the door connection check into one list.
	/// </summary>
	public List<int> CheckPublish()
	{
		List<int> publishList	= SerializeStaticObject.CheckStartGoalPoint( this );
		publishList.AddRange( SerializeDoorObject.CheckDoorConnection( this ) );
		return publishList;
	}

	/// <summary>
	/// Returns the index of the first area with that name, or -1 when none matches.
	/// </summary>
	public int GetAreaIDFromName( string areaName )
	{
		List<string> areaList	= new List<string>();

		for( int i=0 ; i<CurrentStageData.areaArray.Count ; i++ )
		{
			if( CurrentStageData.areaArray[i].areaName == areaName )
			{
				return i;
			}
		}

		return -1;
	}
}
