/*
 * Holds the system settings (volumes, screen mode and size, graphics quality, controller mode) and
 * two 27-entry input binding tables, one for pad and one for keyboard. It persists them in a file
 * under GameDataFolderPath. ClearSave sets the defaults and fills both tables, and both Clone and
 * LoadSystemData copy through SetSaveData. Save and Load hand coroutines to SetNext from
 * SaveDataBase. Loading reads the whole file into memory and parses it as UTF-8 JSON with
 * JsonUtility. A table entry whose joystickIndex is -1 is exported as disabled.
 */
using System.IO;
using System.Collections;
using UnityEngine;

public class SystemSaveDataInfo
{
	/// <summary>
	/// New and cleared data receive this version, while loaded data keeps the version from the file
	/// because SetSaveData copies it.
	/// </summary>
	public const int SaveDataVersion = 1235;
}

public class SystemSaveData : SaveDataBase
{
	/// <summary>
	/// A struct, so assigning an element copies its three ints; inputType holds an InputType cast
	/// to int and keyCode holds a KeyCode cast to int.
	/// </summary>
	[System.Serializable]
	public struct Config
	{
		public int inputType;
		public int joystickIndex;
		public int keyCode;

		public Config(int inputType, int joystickIndex, int keyCode)
		{
			this.inputType		= inputType;
			this.joystickIndex	= joystickIndex;
			this.keyCode		= keyCode;
		}

		public Config(Config x) : this(x.inputType, x.joystickIndex, x.keyCode)
		{
		}
	};
	public int seVolume;
	public int bgmVolume;
	public int screenMode;
	public int screenSize;
	public int graphicQuality;
	public int controllerMode;

	public enum ScreenMode
	{
		Full = 0,
		Window,
	}

	public enum ScreenSize
	{
		ScreenSize1280_720 = 0,
		ScreenSize1360_768,
		ScreenSize1600_900,
		ScreenSize1776_1000,
		ScreenSize1920_1080,
	}

	public enum GraphicQuality
	{
		High = 0,
		Middle,
		Low,
	};

	public Config[] padConfig;
	public Config[] keyboardConfig;

	public SystemSaveData()
	{
		ClearSave();
		version = SystemSaveDataInfo.SaveDataVersion;
	}

	/// <summary>
	/// Axis-style binding: sets the sign through JoystickPositive or JoystickNegative, stores the
	/// given joystickIndex and clears the key. For example, pad LEFT becomes negative on 0 and pad
	/// RIGHT positive on 0.
	/// </summary>
	private void SetInputInfo(BUTTON_SAVE_TYPE saveType, BUTTON_IDX index, bool isPositive, int joystickIndex)
	{
		// All writes both tables; Keyboard or Pad writes only the one named.
		if (saveType == BUTTON_SAVE_TYPE.All || saveType == BUTTON_SAVE_TYPE.Keyboard)
		{
			if (isPositive)
			{
				keyboardConfig [(int)index].inputType = (int)InputType.JoystickPositive;
			}
			else
			{
				keyboardConfig [(int)index].inputType = (int)InputType.JoystickNegative;
			}
			keyboardConfig [(int)index].joystickIndex = joystickIndex;
			keyboardConfig [(int)index].keyCode = (int)KeyCode.None;
		}

		if (saveType == BUTTON_SAVE_TYPE.All || saveType == BUTTON_SAVE_TYPE.Pad)
		{
			if (isPositive)
			{
				padConfig [(int)index].inputType = (int)InputType.JoystickPositive;
			}
			else
			{
				padConfig [(int)index].inputType = (int)InputType.JoystickNegative;
			}
			padConfig [(int)index].joystickIndex = joystickIndex;
			padConfig [(int)index].keyCode = (int)KeyCode.None;
		}
	}

	/// <summary>
	/// Key binding: sets joystickIndex to 0 rather than -1, so the entry counts as enabled on
	/// export.
	/// </summary>
	private void SetInputInfo(BUTTON_SAVE_TYPE saveType, BUTTON_IDX index, KeyCode keyCode)
	{
		if (saveType == BUTTON_SAVE_TYPE.All || saveType == BUTTON_SAVE_TYPE.Keyboard)
		{
			keyboardConfig[(int)index].inputType    = (int)InputType.Key;
			keyboardConfig[(int)index].joystickIndex = 0;
			keyboardConfig[(int)index].keyCode      = (int)keyCode;
		}
		if (saveType == BUTTON_SAVE_TYPE.All || saveType == BUTTON_SAVE_TYPE.Pad)
		{
			padConfig[(int)index].inputType    = (int)InputType.Key;
			padConfig[(int)index].joystickIndex = 0;
			padConfig[(int)index].keyCode      = (int)keyCode;
		}
	}

	public void GetInputInfo(InputInfo[] table, bool isPad)
	{
		Config[] config = isPad ? this.padConfig : this.keyboardConfig;
		// Walks the chosen config table, so the table passed in must have at least as many entries
		// as config (27 after ClearSave).
		for (int i = 0; i < config.Length; ++i)
		{
			// An entry is disabled only when it holds -1. ClearSave leaves keyboard R_RIGHT
			// unbound, so that entry stays at -1 and exports as disabled.
			table [i].enable = config [i].joystickIndex != -1;
			table [i].inputType = (InputType)config [i].inputType;
			table [i].joystickIndex = config [i].joystickIndex;
			table [i].keyCode = (KeyCode)config [i].keyCode;
		}
	}

	/// <summary>
	/// The enable flag is not stored, so an entry is disabled by writing -1 into its joystickIndex.
	/// </summary>
	public void SetInputInfo(InputInfo[] table, bool isPad)
	{
		Config[] config = isPad ? this.padConfig : this.keyboardConfig;
		for (int i = 0; i < config.Length; ++i)
		{
			config [i].inputType = (int)table [i].inputType;
			config [i].joystickIndex = table [i].joystickIndex;
			config [i].keyCode = (int)table [i].keyCode;
		}
	}

	public override void ClearSave ()
	{
		version = SystemSaveDataInfo.SaveDataVersion;
		// Defaults are both volumes at 50, full screen at 1920x1080, High quality and controller
		// mode 1.
		seVolume = 50;
		bgmVolume = 50;
		screenMode = (int)ScreenMode.Full;
		screenSize = (int)ScreenSize.ScreenSize1920_1080;
		graphicQuality = (int)SystemSaveData.GraphicQuality.High;
		controllerMode = 1;

		//padConfig を初期化
		padConfig = new Config[27];	
		// Each element starts with all fields 0 and is then marked unbound with -1; every
		// BUTTON_IDX value used below must be under 27.
		for(int i = 0; i < padConfig.Length; ++i)
		{
			padConfig[i] = new Config();
			padConfig[i].joystickIndex = -1;
		}
		// The keyboard table gets the same 27-entry unbound start as the pad table.
		keyboardConfig = new Config[27];	
		for(int i = 0; i < keyboardConfig.Length; ++i)
		{
			keyboardConfig[i] = new Config();
			keyboardConfig[i].joystickIndex = -1;
		}

		SetInputInfo(BUTTON_SAVE_TYPE.Pad, BUTTON_IDX.RIGHT , true , 0);
		SetInputInfo(BUTTON_SAVE_TYPE.Pad, BUTTON_IDX.LEFT  , false, 0);
		SetInputInfo(BUTTON_SAVE_TYPE.Pad, BUTTON_IDX.UP    , false, 1);
		SetInputInfo(BUTTON_SAVE_TYPE.Pad, BUTTON_IDX.DOWN  , true , 1);

		SetInputInfo(BUTTON_SAVE_TYPE.Pad, BUTTON_IDX.R_UP   , KeyCode.JoystickButton3);
		SetInputInfo(BUTTON_SAVE_TYPE.Pad, BUTTON_IDX.R_DOWN , KeyCode.JoystickButton0);
		SetInputInfo(BUTTON_SAVE_TYPE.Pad, BUTTON_IDX.R_LEFT , KeyCode.JoystickButton2);
		SetInputInfo(BUTTON_SAVE_TYPE.Pad, BUTTON_IDX.R_RIGHT, KeyCode.JoystickButton1);

		SetInputInfo(BUTTON_SAVE_TYPE.Pad, BUTTON_IDX.OK, KeyCode.JoystickButton0);
		SetInputInfo(BUTTON_SAVE_TYPE.Pad, BUTTON_IDX.CANCEL, KeyCode.JoystickButton1);
		SetInputInfo(BUTTON_SAVE_TYPE.Pad, BUTTON_IDX.R1, KeyCode.JoystickButton5);
		SetInputInfo(BUTTON_SAVE_TYPE.Pad, BUTTON_IDX.L1, KeyCode.JoystickButton4);
		// R2 and L2 share index 2 with opposite signs, so one input separates them by direction.
		SetInputInfo(BUTTON_SAVE_TYPE.Pad, BUTTON_IDX.R2, false , 2);
		SetInputInfo(BUTTON_SAVE_TYPE.Pad, BUTTON_IDX.L2, true , 2);

		SetInputInfo(BUTTON_SAVE_TYPE.Pad, BUTTON_IDX.START, KeyCode.JoystickButton7);
		SetInputInfo(BUTTON_SAVE_TYPE.Pad, BUTTON_IDX.SELECT, KeyCode.JoystickButton6);

		SetInputInfo(BUTTON_SAVE_TYPE.Keyboard, BUTTON_IDX.RIGHT, KeyCode.D);
		SetInputInfo(BUTTON_SAVE_TYPE.Keyboard, BUTTON_IDX.LEFT , KeyCode.A);
		SetInputInfo(BUTTON_SAVE_TYPE.Keyboard, BUTTON_IDX.UP   , KeyCode.W);
		SetInputInfo(BUTTON_SAVE_TYPE.Keyboard, BUTTON_IDX.DOWN , KeyCode.S);

		SetInputInfo(BUTTON_SAVE_TYPE.Keyboard, BUTTON_IDX.R_UP   , KeyCode.K);
		SetInputInfo(BUTTON_SAVE_TYPE.Keyboard, BUTTON_IDX.R_DOWN , KeyCode.Space);
		SetInputInfo(BUTTON_SAVE_TYPE.Keyboard, BUTTON_IDX.R_LEFT , KeyCode.J);

		SetInputInfo(BUTTON_SAVE_TYPE.Keyboard, BUTTON_IDX.OK, KeyCode.Return);
		SetInputInfo(BUTTON_SAVE_TYPE.Keyboard, BUTTON_IDX.CANCEL, KeyCode.Escape);
		SetInputInfo(BUTTON_SAVE_TYPE.Keyboard, BUTTON_IDX.R1, KeyCode.I);
		SetInputInfo(BUTTON_SAVE_TYPE.Keyboard, BUTTON_IDX.L1, KeyCode.U);
		SetInputInfo(BUTTON_SAVE_TYPE.Keyboard, BUTTON_IDX.R2, KeyCode.Q);
		SetInputInfo(BUTTON_SAVE_TYPE.Keyboard, BUTTON_IDX.L2, KeyCode.V);

		SetInputInfo(BUTTON_SAVE_TYPE.Keyboard, BUTTON_IDX.START, KeyCode.Tab);
		SetInputInfo(BUTTON_SAVE_TYPE.Keyboard, BUTTON_IDX.SELECT, KeyCode.H);

		// The second set of directions uses indexes 5 and 6, with RIGHT3 positive on 5 and UP3
		// positive on 6.
		SetInputInfo(BUTTON_SAVE_TYPE.Pad, BUTTON_IDX.RIGHT3, true , 5);
		SetInputInfo(BUTTON_SAVE_TYPE.Pad, BUTTON_IDX.LEFT3, false, 5);
		SetInputInfo(BUTTON_SAVE_TYPE.Pad, BUTTON_IDX.UP3, true, 6);
		SetInputInfo(BUTTON_SAVE_TYPE.Pad, BUTTON_IDX.DOWN3, false, 6);

		SetInputInfo(BUTTON_SAVE_TYPE.Keyboard, BUTTON_IDX.RIGHT3, KeyCode.RightArrow);
		SetInputInfo(BUTTON_SAVE_TYPE.Keyboard, BUTTON_IDX.LEFT3 , KeyCode.LeftArrow);
		SetInputInfo(BUTTON_SAVE_TYPE.Keyboard, BUTTON_IDX.UP3  , KeyCode.UpArrow);
		SetInputInfo(BUTTON_SAVE_TYPE.Keyboard, BUTTON_IDX.DOWN3, KeyCode.DownArrow);

		// The zoom entries reuse the pad buttons bound to R1 and L1 (5 and 4), whereas the
		// keyboard gives them X and Z of their own.
		SetInputInfo(BUTTON_SAVE_TYPE.Pad, BUTTON_IDX.R_ZOOM, KeyCode.JoystickButton5);
		SetInputInfo(BUTTON_SAVE_TYPE.Pad, BUTTON_IDX.L_ZOOM, KeyCode.JoystickButton4);

		SetInputInfo(BUTTON_SAVE_TYPE.Keyboard, BUTTON_IDX.R_ZOOM, KeyCode.X);
		SetInputInfo(BUTTON_SAVE_TYPE.Keyboard, BUTTON_IDX.L_ZOOM, KeyCode.Z);
	}

	// コピー
	private void SetSaveData(SystemSaveData data)
	{
		// Clearing first guarantees 27-entry tables, and any entries past the source's length keep
		// their defaults; a source holding 20 pad entries leaves 20 through 26 at default. The
		// source tables must not exceed 27 entries.
		this.ClearSave();

		version = data.version;
		seVolume = data.seVolume;
		bgmVolume = data.bgmVolume;
		screenMode = data.screenMode;
		screenSize = data.screenSize;
		graphicQuality = data.graphicQuality;
		controllerMode = data.controllerMode;

		for( int i = 0; i < data.padConfig.Length; ++i )
		{
			padConfig[i] = data.padConfig[i];
		}

		for( int i = 0; i < data.keyboardConfig.Length; ++i )
		{
			keyboardConfig[i] = data.keyboardConfig[i];
		}
	}

	// コピー
	public SystemSaveData Clone()
	{
		// The constructor already clears, and SetSaveData then overwrites every field from this
		// instance.
		SystemSaveData clone = new SystemSaveData ();
		clone.SetSaveData (this);
		return clone;
	}

	// セーブファイルがあるか確認
	public static bool SystemSaveDataExists()
	{
		// The path is GameDataFolderPath joined directly to the file name, with no separator
		// added.
		return File.Exists (GameDataFolderPath + GetSaveSystemFileName ());
	}

	// セーブファイルを削除
	public static void DeleteSystemSaveData()
	{
		if (SystemSaveDataExists ())
		{
			File.Delete (GameDataFolderPath + GetSaveSystemFileName ());
		}
	}

	// シリアライズしたものを保存
	public void Save()
	{
		// Calling a C# iterator method runs none of its body, so nothing is written until
		// SetNext's consumer advances the enumerator.
		SetNext (SaveSystemData ());
	}

	// ロード
	public void Load()
	{
		SetNext (LoadSystemData ());
	}

	//セーブする
	public IEnumerator SaveSystemData()
	{
		// データフォルダがなかったら作る
		Directory.CreateDirectory (GameDataFolderPath);

		// データ作成
		FileStream fs = File.Open (GameDataFolderPath + GetSaveSystemFileName (), FileMode.Create);
		// Writes the whole content of the base class's stream into the file, which FileMode.Create
		// has truncated or created.
		var stream = GetBinaryStream ();
		fs.Write (stream.ToArray (), 0, (int)stream.Length);
		stream.Close ();
		fs.Close ();

		// A single yield means all of the work happens on the first MoveNext.
		yield return null;
	}

	//ロードする
	public IEnumerator LoadSystemData()
	{
		// OpenRead throws when the file is missing, so SystemSaveDataExists can be checked first.
		FileStream fs = File.OpenRead (GameDataFolderPath + GetSaveSystemFileName ());
		//一度配列に入れる
		byte[] buffer = new byte[fs.Length];
		// Reads the whole file into the buffer in one call and copies it into a MemoryStream.
		fs.Read(buffer, 0, buffer.Length);
		//byte配列をMemoryStreamに変換
		MemoryStream stream = new MemoryStream();
		stream.Write(buffer, 0, buffer.Length);

		// DeserializeSaveStream seeks back to the start itself, so the stream position left by
		// Write does not matter here.
		SystemSaveData data = DeserializeSaveStream (stream);
		// If parsing fails, the current settings are kept unchanged.
		if (data != null)
		{
			SetSaveData (data);
		}

		stream.Close ();
		fs.Close ();

		yield return null;
	}

	/// <summary>
	/// Reads the whole stream from position 0, decodes it as UTF-8 and parses it with JsonUtility;
	/// any exception is logged and turned into null.
	/// </summary>
	public static SystemSaveData DeserializeSaveStream (Stream st)
	{
		SystemSaveData data = null;

		try
		{
			byte[] bytes = new byte[st.Length];
			st.Seek( 0, SeekOrigin.Begin);
			st.Read (bytes, 0, (int)st.Length);
			string json = System.Text.Encoding.UTF8.GetString (bytes);
			data = JsonUtility.FromJson<SystemSaveData> (json);
		}
		catch (System.Exception e)
		{
			Debug.LogError (e);
			return null;
		}

		return data;
	}
};
