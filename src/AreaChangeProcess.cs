/*
 * Swaps the playing area for another one in a fixed order of steps. Initialize first hides the
 * boss HP bar, resets the stage BGM and raises the AreaChange status flag. It then finalizes the
 * old field process and waits for it to finish, clears every land object and spawns a new player.
 * Next it steps the stage builder until the area is built and starts a new paused field process.
 * Once every child process has initialized, it calls the area's Lua script, requests its own
 * finalize and lowers the flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ステージを切り替えるためのプロセス
/// </summary>
public class AreaChangeProcess : EnumlateProcessBase
{
    FieldProcess fieldmap;
    MainGameProcess mainProcess;
    int areaId;

    /// <summary>
    /// 変更先となる地形エリアを構築する
    /// </summary>
    /// <param name="mainProcess"></param>
    internal AreaChangeProcess(string name, MainGameProcess mainProcess, FieldProcess field, int areaId) : base(name)
    {
        this.fieldmap = field;
        this.mainProcess = mainProcess;
        this.areaId = areaId;
        // The new area id is written to the main process at construction, before Initialize has
        // torn anything down.
        mainProcess.AreaId = areaId;
    }

    /// <summary>
    /// フィールド処理
    /// </summary>
    public FieldProcess Fieldmap
    {
        get { return fieldmap; }
        private set { fieldmap = value; }
    }

    /// <summary>
    /// いまあるステージデータの削除を実施する
    /// </summary>
    /// <returns></returns>
    protected override IEnumerator Initialize()
    {
        mainProcess.HudManager.BossHpBar.SetHpVisible(false);
        // ステージBGM ストップ
        GameSound.ResetStageBGM();
        //AreaChange中（フィールド更新やめます）の旗を上げる
        GameSystem.GameStatus.status.SetFlag(GameStatusFlag.AreaChange);

        //フィールド処理がすでに使われていれば、フィールド解放処理を実施する
        if (Fieldmap != null)
        {
            //ゲームオブジェクトマネージャの全オブジェクトリストを強制クリア
            Fieldmap.GameObjectManager.AllObjectList.Clear();

            //終了通知及び、終了するまで待つ
            Fieldmap.SetFinalizeRequest();
            while (!Fieldmap.IsFinish) yield return null;
        }
        // Waits one more frame after the old field has finished, before the land objects are
        // cleared.
        yield return null;

        //オブジェクトのすべてを再構築するので何もかも削除する
        GameSystem.LandObjectManager.RemoveAllObject();
        yield return null;

        //プレイヤーを生成する
        UnityEngine.Object playerRes = Resources.Load("Prefabs/Character/Player");
        // The player is spawned at the origin before the stage is built.
        GameObject.Instantiate(playerRes, Vector2.zero, Quaternion.identity);

        //ステージ構築処理を開始させる
        mainProcess.StageBuilder.BuildArea(areaId, mainProcess.SaveGameData);
        // The condition is checked again each time the wait is polled, and every check advances
        // the builder one step; the wait ends on the first check where BuilderMoveNext returns
        // false.
        yield return new WaitCondition(() =>
        {
            return !mainProcess.StageBuilder.BuilderMoveNext();
        });
        
        //フィールド処理の開始
        Fieldmap = mainProcess.AddFieldProcess();
        Fieldmap.AreaID = areaId;
        // The new field starts paused, and nothing in this class unpauses it.
        Fieldmap.SetPause(true);

        //前のステージの持続SEをストップさせる
        SoundManager.PosEvent(AK.EVENTS.STOP_SE);

        //すべからく初期化処理が終わるまで待つ
        while (Fieldmap.CheckHaveUnInitializedProcess()) yield return null;

        //エリア遷移時に呼びたい関数を呼ぶ
        CallAreaChangeScript();

        //エリアチェンジ完了のお知らせ
        SetFinalizeRequest();
        // The flag comes down in the same step as the finalize request, so nothing observes a
        // finished change with the flag still raised.
        GameSystem.GameStatus.status.RemoveFlag(GameStatusFlag.AreaChange);
    }

    /// <summary>
    /// エリアチェンジ時に呼ぶスクリプトを呼び出す
    /// </summary>
    void CallAreaChangeScript()
    {
        //読み込まれているエリアデータからエリア名を取得
        List<string> nameList = mainProcess.StageBuilder.GetAreaNameList();

        //エリア名が登録されていれば呼びこみ処理を開始する
        if (!string.IsNullOrEmpty(nameList[areaId]))
        {
            //Memo主な呼び出し関数はscr_area_change_エリア名
            string funcName = "scr_area_change_" + nameList[areaId];
            // areaId must be a valid index into the name list; with areaId 2 and name "forest",
            // the function called is "scr_area_change_forest", and an empty name skips the call.
            LuaScriptManager.CallFunc(mainProcess.ScriptStatus, "/InitScript", funcName);
        }
    }
}
