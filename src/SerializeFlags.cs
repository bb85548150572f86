/*
 * Keeps a list of named integer flags for save data. Names come from file text, one per line, or
 * from lists, and each is trimmed and added once with value 0. Values are read and written by
 * exact name, with a warning and a default when the name is missing. The list is supplied through
 * SetCurrentSaveData, which must run before any register, get or set call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class SerializeFlags
{
    //フラグ格納クラス
    [Serializable]
    public struct FlagData
    {
        public string flagName;
        public int val;
    }

    //フラグのリスト
    List<FlagData> saveFlags;

    /// <summary>
    /// ファイルからフラグの登録処理
    /// </summary>
    /// <param name="status">ファイル読み込み用クラス</param>
    /// <param name="fileName">ファイルの名前(例 : "test.txt")</param>
    public void RegistFlagsForFile(ScriptStatus status, string fileName)
    {
        string txt = status.ReadText(fileName);
        if (!string.IsNullOrEmpty(txt))
        {
            // Lines are split on '\n' only; a trailing '\r' is removed by the Trim in RegistFlag,
            // and blank lines are skipped there.
            string[] txtLine = txt.Split('\n');
            RegistFlags(txtLine);
        }
    }

    //フラグの登録処理
    public void RegistFlags(List<string> flagNameList)
    {
        RegistFlags(flagNameList.ToArray());
    }
    public void RegistFlags(string[] flagNameList)
    {
        foreach (string flagName in flagNameList)
        {
            RegistFlag(flagName);
        }
    }
    public void RegistFlag(string flagName)
    {
        string flagNameTrim = flagName.Trim();
        // The duplicate check uses the trimmed name, so " a" and "a" register once.
        for (int i = 0; i < saveFlags.Count; i++)
        {
            //すでに登録しているフラグであるならば、飛ばす
            if (saveFlags[i].flagName == flagNameTrim)
            {
                return;
            }
        }
        if (!string.IsNullOrEmpty(flagNameTrim))
        {
            FlagData flagData = new FlagData();
            flagData.flagName = flagNameTrim;
            flagData.val = 0;
            saveFlags.Add(flagData);
        }
    }

    public void SetValue(string flagName, int val)
    {
        // Lookup does not trim, so " a" will not find a flag registered as "a".
        int idx = GetFlagIndex(flagName);
        if (idx <= -1)
        {
            Debug.LogWarning("Missing flag:" + flagName + "-");
            return;
        }
        FlagData data = saveFlags[idx];
        data.val = val;
        // FlagData is a struct and the list indexer returns a copy, so the changed copy must be
        // written back.
        saveFlags[idx] = data;
    }

    public int GetValue(string flagName)
    {
        int idx = GetFlagIndex(flagName);
        if (idx <= -1)
        {
            Debug.LogWarning("Missing flag:" + flagName + "-");
            // A missing flag reads as 0, the same as a registered flag that was never set.
            return 0;
        }
        return saveFlags[idx].val;
    }

    /// <summary>
    /// セーブ用のデータを取得
    /// </summary>
    /// <returns>シリアライズ用のデータ</returns>
    List<FlagData> GetSerializeData()
    {
        List<FlagData> retList = new List<FlagData>();

        return retList;
    }


    /// <summary>
    /// セーブデータを再生する
    /// </summary>
    /// <param name="saveFlags">再生したいデータ</param>
    internal void SetCurrentSaveData(List<FlagData> saveFlags)
    {
        // Keeps the given list object itself, so later registrations and SetValue calls change
        // that same list.
        this.saveFlags = saveFlags;
    }

    private int GetFlagIndex(string flagName)
    {
        for (int i = 0; i < saveFlags.Count; i++)
        {
            //同じ名前のフラグであれば、その位置を返す
            if (saveFlags[i].flagName == flagName)
            {
                return i;
            }
        }
        return -1;
    }
}
