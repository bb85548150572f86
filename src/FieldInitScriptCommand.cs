/*
 * Exposes game functions to MoonSharp Lua scripts. RegistCOmmand binds delegates into a Script's
 * globals, and from then on Lua code can play sound events by name and change the field BGM level.
 * Lua can also queue a script function in MainGamePersistData, write to the Unity log, and read or
 * write script flags. Event names from Lua become ids by reflecting over AK.EVENTS. The class
 * keeps no instance state, and every effect goes to static SoundManager, GameSound or
 * MainGamePersistData.
 */
using MoonSharp.Interpreter;
using System;

// LuaScript内で用いる、GameSoundCueを再生する関数を管理する
public class FieldInitScriptCommand
{
    public FieldInitScriptCommand()
    {
    }

    /// <summary>
    /// Binds the functions into dst.Globals, replacing any global of the same name. It must run
    /// before Lua code calls these functions, which is why LuaScriptManager calls it before
    /// DoString. Each method group is cast to a concrete Action or Func so MoonSharp receives a
    /// delegate of known signature and can convert Lua arguments to it.
    /// </summary>
    public void RegistCOmmand(Script dst)
    {
        // それぞれのGlobal用関数をLuaに登録してしていく
        dst.Globals["PlayWwiseEvent"] = (Action<string>)PlayWwiseEvent;
        dst.Globals["SetBGMLevel1"] = (Action)SetBGMLevel1;
        dst.Globals["SetBGMLevel2"] = (Action)SetBGMLevel2;
        dst.Globals["SetBGMLevel3"] = (Action)SetBGMLevel3;
        dst.Globals["SetFactoryBGMLevel"] = (Action<int>)SetFactoryBGMLevel;
        dst.Globals["SetEventFactoryBGMLevel"] = (Action<int>)SetEventFactoryBGMLevel;
        dst.Globals["ReserveScript"] = (Action<string, bool, bool>)ReserveScript;
        dst.Globals["Log"] = (Action<string>)Log;
        dst.Globals["SetFlag"] = (Action<string, int>)SetFlag;
        // GetFlag is the one binding that hands a value back to Lua, the int flag value.
        dst.Globals["GetFlag"] = (Func<string, int>)GetFlag;
        dst.Globals["SetFlagForce"] = (Action<string, int>)SetFlagForce;
        dst.Globals["PlayBGM"] = (Action<string>)PlayBGM;
    }




    private void PlayWwiseEvent(string str)
    {
        // An event name with no matching AK.EVENTS field fails inside this lookup and throws, so
        // the sound call never happens.
        uint eventID = StringToWwiseEvent(str);

        SoundManager.PosEvent(eventID, null);
    }


    static private uint StringToWwiseEvent(string str)
    {
        Type type = typeof(AK.EVENTS);
        // GetField returns null when no public field has this exact name. The GetValue call below
        // then throws NullReferenceException.
        System.Reflection.FieldInfo member = type.GetField(str);
        // For a static field, GetValue ignores its object argument, so passing str has no effect.
        // The (uint) unboxing needs the field to be uint. For example, "PLAY_BGM_FACTORY" yields
        // 3049878819.
        uint value = (uint)member.GetValue(str);
        return value;
    }

    private void SetBGMLevel1()
    {
        // The three SetBGMLevel functions pass zero-based indexes: Level1 gives 0, Level2 gives 1
        // and Level3 gives 2. This matches SetFactoryBGMLevel's level - 1.
        GameSound.SetFieldBGMLevel(0);
    }

    private void SetBGMLevel2()
    {
        uint factoryState;
        // The current GMAELEVEL state is read first so the move to level 2 can depend on it.
        SoundManager.GetState(AK.STATES.GMAELEVEL.GROUP, out factoryState);

        //GMAEレベル1の場合のみ、レベル２に変化させる
        if (factoryState == AK.STATES.GMAELEVEL.STATE.LV1)
        {
            // This runs only when the current state is LV1. From any higher level, SetBGMLevel2
            // does nothing, so it never lowers the BGM.
            GameSound.SetFieldBGMLevel(1);
        }
    }

    private void SetBGMLevel3()
    {
        uint factoryState;
        SoundManager.GetState(AK.STATES.GMAELEVEL.GROUP, out factoryState);

        //フレアが起きたら無条件でレベル３に移行
        GameSound.SetFieldBGMLevel(2);
    }

    private void Log(string str)
    {
        UnityEngine.Debug.Log(str);
    }

    private void SetFactoryBGMLevel(int level)
    {
        // Lua passes a 1-based level, so SetFactoryBGMLevel(3) becomes SetFieldBGMLevel(2). There
        // is no range check, and 0 passes through as -1.
        GameSound.SetFieldBGMLevel(level - 1);
    }


    private void SetEventFactoryBGMLevel(int level)
    {
        int bgmLevel = level - 1; // 配列の為、-1する。

        // This writes the state group directly through SoundManager and GameSound is not involved.
        // Level 1 from Lua becomes GetInteractiveSoundLevel(0).
        SoundManager.SetState(AK.STATES.GMAELEVEL.GROUP, InteractiveSoundLevel.GetInteractiveSoundLevel(bgmLevel));
    }


    private void ReserveScript(string ReserveFuncName,bool IsReserveScriptDisableEventBar,bool IsDisableMapChangeFadeIn)
    {
        // These three static fields hold a single reservation. A second ReserveScript call
        // overwrites the first, and only the last one stays.
        MainGamePersistData.ReserveScriptFunc = string.Copy(ReserveFuncName);
        MainGamePersistData.IsReserveScriptDisableEventBar = IsReserveScriptDisableEventBar;
        MainGamePersistData.IsDisableMapChangeFadeIn = IsDisableMapChangeFadeIn;
    }

    private void SetFlag(string flagName, int val)
    {
        // When MainGamePersistData.IsExist is false, the write is skipped without any error.
        if (MainGamePersistData.IsExist)
        {
            MainGamePersistData.ScriptFlags.SetValue(flagName, val);
        }
    }

    private int GetFlag(string flagName)
    {
        // GetFlag reads ScriptFlags directly and has no IsExist test like SetFlag's.
        return MainGamePersistData.ScriptFlags.GetValue(flagName);

    }

    private void SetFlagForce(string flagName, int val)
    {
        if (MainGamePersistData.IsExist)
        {
            //ScriptFlagsの値を変更しつつ
            MainGamePersistData.ScriptFlags.SetValue(flagName, val);
            //LastCheckPointSaveDataあるスクリプトフラグも強制更新する。
            for (int i = 0; i < MainGamePersistData.MainGameProcess.LastCheckPointSaveData.scriptFlags.Count; ++i)
            {
                // Every checkpoint entry whose flagName equals the given name is updated. If no
                // entry matches, none is added, so the checkpoint keeps only flags it already had.
                SerializeFlags.FlagData data = MainGamePersistData.MainGameProcess.LastCheckPointSaveData.scriptFlags[i];
                if (data.flagName == flagName)
                {
                    data.val = val;
                    // The data is written back at index i so the new val is stored in scriptFlags
                    // itself.
                    MainGamePersistData.MainGameProcess.LastCheckPointSaveData.scriptFlags[i] = data;
                }
            }
        }
        
    }

    private void PlayBGM(string bgmEventID)
    {
        // Resolves the name the same way as PlayWwiseEvent, so any AK.EVENTS name works here, and
        // an unknown name throws before GameSound.PlayBGM runs.
        uint eventID = StringToWwiseEvent(bgmEventID);

        GameSound.PlayBGM(eventID, true);
    }

}
