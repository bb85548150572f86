/*
 * Tracks per-skill cooldowns that stop a skill input from repeating every frame. InitializeModule
 * registers each cooldown with its length, and UpdateModule ticks every registered cooldown down
 * by one frame, stopping at zero. A caller checks IsCanInput, and on acting calls SetAction to
 * restart the wait. The sword cooldown is the only entry registered, so Sword is null until
 * InitializeModule has run.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// スキルごとの入力制御モジュール
/// </summary>
public class PlayerSkillInputModule : PlayerModuleBase
{
    #region Variables
    RepeatedlyWaitData sword;
    readonly List<RepeatedlyWaitData> waitData = new List<RepeatedlyWaitData>();
    #endregion


    #region Proiperties
    public RepeatedlyWaitData Sword { get { return sword; } }
    #endregion


    public PlayerSkillInputModule(Player player)
        : base(player)
    {
    }

    /// <summary>
    /// Assigns the new entry to the caller's field and adds it to waitData, so UpdateModule ticks
    /// it down; an entry made any other way would never count down.
    /// </summary>
    private void Regist(out RepeatedlyWaitData data, int frame)
    {
        data = new RepeatedlyWaitData();
        data.repeatedlyWaitFrame = frame;
        data.inputWait = new Frame(0);
        waitData.Add(data);
    }

    public override bool InitializeModule()
    {
        // Sword waits 30 frames: after SetAction, IsCanInput turns true again once 30 updates have
        // brought inputWait to 0.
        Regist(out sword, 30);
        return true;
    }

    public override void UpdateModule()
    {
        for (int i = 0; i < waitData.Count; i++)
        {
            waitData[i].inputWait--;
            // Clamps at zero so a long idle period never leaves a negative wait.
            waitData[i].inputWait = (Frame)Mathf.Max((int)waitData[i].inputWait, 0);
        }
    }

    public class RepeatedlyWaitData
    {
        public int repeatedlyWaitFrame;
        public Frame inputWait;

        public bool IsCanInput { get { return (int)inputWait <= 0; } }
        public void SetAction() { inputWait = (Frame)repeatedlyWaitFrame; }
    }
}
