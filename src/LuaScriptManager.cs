/*
 * Builds MoonSharp scripts. Each method reads Lua source, creates a Script, registers
 * FieldInitScriptCommand's functions and runs the source so the script's functions exist. CallFunc
 * then calls one named global once and discards the script. LoadScript and LoadScriptFromAsset
 * also register caller-supplied functions, run the Resources text "LuaModules/MainModule" ahead of
 * the file, and return the script for later calls. Initialize and Update each end after a single
 * yield of null.
 */
using MoonSharp.Interpreter;
using System.Collections;

/// <summary>
/// MoonsharpLuaScriptの管理クラス。 主に、スクリプト呼び出し手順、共通モジュールの呼び出し管理を行う。
/// </summary>
public class LuaScriptManager : EnumlateProcessBase
{
    /// <summary>
    /// Passes processName on to EnumlateProcessBase unchanged.
    /// </summary>
    public LuaScriptManager(string processName) : base(processName)
    {
    }

    // 起動待機中の処理
    override protected IEnumerator Initialize()
    {
        // Ends after one yield of null.
        yield return null;
    }

    // メインの処理
    override protected IEnumerator Update()
    {
        // Same as Initialize: one yield of null, then the iterator ends.
        yield return null;
    }

    /// <summary>
    /// 指定したルーアスクリプトの指定した関数を実行する
    /// </summary>
    public static void CallFunc(ScriptStatus status,string filePath, string funcName)
    {
        // 指定したルーアスクリプトを読み込む
        string ScriptUsing = status.ReadText(filePath);

        // 読み込んだスクリプトが空なら関数を使用に行かないように
        if (string.IsNullOrEmpty(ScriptUsing))
        {
            // With null or empty text, CallFunc returns before any Script is created, so no Lua
            // code runs.
            return;
        }

        // MoonSharpにモジュールを積み込む
        Script script = new Script();

        // GameSound関係の命令も追加
        FieldInitScriptCommand command = new FieldInitScriptCommand();
        // Registration comes before DoString because top-level Lua code may call these functions
        // while the chunk runs.
        command.RegistCOmmand(script);

        // スクリプト解凍
        script.DoString(ScriptUsing);

        // 指定された関数をでコール
        object func = script.Globals[funcName];
        // A name that is not defined as a global reads as null here, so CallFunc returns without
        // calling anything.
        if (func != null)
        {
            script.Call(func);
        }
    }

    /// <summary>
    /// 指定したルーアスクリプトを読み込んで、MoonSharpに積み込んだ状態で返す。
    /// 引数のActionは、命令への命令の登録を行うための処理（ゲームから直接呼ぶ場合と、イベント起動で使うときとで違うので。
    /// </summary>
    public static Script LoadScript(ScriptStatus status, string filePath, System.Action<Script> commandRegistFunc)
    {
        // 指定したルーアスクリプトを読み込む
        UnityEngine.TextAsset CommonModules = UnityEngine.Resources.Load("LuaModules/MainModule") as UnityEngine.TextAsset;

        // The main module is loaded before this check, but an empty file still makes LoadScript
        // return null, which callers must handle.
        string ScriptUsing = status.ReadText(filePath);

        // 読み込んだスクリプトが空なら関数を使用に行かないように
        if (string.IsNullOrEmpty(ScriptUsing))
        {
            return null;
        }

        // MoonSharpにモジュールを積み込む
        Script script = new Script();

        // GameSound関係の命令も追加
        FieldInitScriptCommand command = new FieldInitScriptCommand();
        command.RegistCOmmand(script);

        // 指定されたActionで、命令の登録
        commandRegistFunc.Invoke(script);

        // スクリプト解凍
        script.DoString(CommonModules.text + ScriptUsing);

        // The Script has already run the module text and the file text as one chunk, module first,
        // so the file can use the module's definitions. The two are joined with no separator. If
        // the module's last line has no newline, it runs together with the file's first line.
        return script;
    }

    /// <summary>
    /// 指定したルーアスクリプトを読み込んで、MoonSharpに積み込んだ状態で返す。
    /// Resources内からスクリプトを指定して出なくて、Resource内の配置アセットから参照する為のもの。
    /// 
    /// 引数のActionは、命令への命令の登録を行うための処理（ゲームから直接呼ぶ場合と、イベント起動で使うときとで違うので。
    /// </summary>
    public static Script LoadScriptFromAsset(string filePath, System.Action<Script> commandRegistFunc)
    {
        // 指定したルーアスクリプトを読み込む
        UnityEngine.TextAsset CommonModules = UnityEngine.Resources.Load("LuaModules/MainModule") as UnityEngine.TextAsset;

        // Resources.Load takes a path relative to a Resources folder, without the file extension.
        // When no TextAsset is found there, this is null, and reading .text from it throws.
        UnityEngine.TextAsset ScriptUsingAsset = UnityEngine.Resources.Load(filePath) as UnityEngine.TextAsset;

        // MoonSharpにモジュールを積み込む
        Script script = new Script();

        // GameSound関係の命令も追加
        FieldInitScriptCommand command = new FieldInitScriptCommand();
        // The FieldInitScriptCommand functions go in before commandRegistFunc runs. Any global the
        // caller's function registers under the same name therefore replaces the default one.
        command.RegistCOmmand(script);

        // 指定されたActionで、命令の登録
        commandRegistFunc.Invoke(script);

        // スクリプト解凍
        script.DoString(CommonModules.text + ScriptUsingAsset.text);

        // Unlike LoadScript, this path never returns null for empty text. An empty asset still
        // yields a script that has run only the main module.
        return script;
    }

}
