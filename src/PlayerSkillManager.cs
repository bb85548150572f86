/*
 * Reads acquired skills from MainGamePersistData.SkillFlags and exposes them as flags and derived
 * values for the other player modules. GetSkillData does the reading and runs on InitializeModule,
 * which finishes in one call. ApplySkill runs it again after recomputing maximum HP from the
 * life-up skills. The derived values come from counting acquired ids in two lists, or from tiered
 * checks where the higher skill wins. The special idle animation names are rebuilt on each
 * refresh.
 */
using Box2D;
using System.Collections.Generic;
using UnityEngine;

public class PlayerSkillManager : PlayerModuleBase
{
    public bool IsEnableAttack { get; private set; }
    public bool IsEnableRecall { get; private set; }
    public bool IsEnableLock { get; private set; }
    public bool IsEnableSword { get; private set; }
    public bool IsEnableJavelin { get; private set; }
    public bool IsEnableDrill { get; private set; }
    public bool IsEnableTimeWarp { get; private set; }
    public bool IsEnableAutoHeal { get; private set; }
    public bool IsEnableSwordSizeAttack { get; private set; }
    public int LefeHealSpeed { get; private set; }
    public float StockAttackRange { get; set; }
    public int JavelinCreateNum { get; private set; }
    public bool IsEnableDrillRecall { get; private set; }
    public bool IsEnableDuckLock { get; private set; }

    public bool IsEnableSpecialIdle1 { get; private set; }
    public bool IsEnableSpecialIdle2 { get; private set; }
    public bool IsEnableSpecialIdle3 { get; private set; }

    /// <summary>
    /// Holds one animation name per acquired special idle, with the facing-direction suffix that
    /// was current at the last refresh.
    /// </summary>
    public List<string> specialIdleList { get; private set; }

    /// <summary>
    /// Each acquired id adds one to maximum HP, so all ten give DefaultHP + 10.
    /// </summary>
    private static readonly string[] LifeUpSkillList = {
        "S01", "S04", "S08", "S09", "S14", "S15", "S18", "S19", "S20", "S21",
    };

    /// <summary>
    /// Each acquired id adds 60 to LefeHealSpeed.
    /// </summary>
    private static readonly string[] LifeHealSpeedSkillList = {
        "S22", "S23", "S24", "S25", "S26",
    };


    public PlayerSkillManager(Player player)
        : base(player)
    {
    }

    public override bool InitializeModule()
    {
        GetSkillData();
        return true;
    }

    void GetSkillData()
    {
        IsEnableAutoHeal = MainGamePersistData.SkillFlags.IsAcquired("S17");
        IsEnableSwordSizeAttack = MainGamePersistData.SkillFlags.IsAcquired("S10");
        IsEnableDrillRecall = MainGamePersistData.SkillFlags.IsAcquired("S13");
        IsEnableDuckLock = MainGamePersistData.SkillFlags.IsAcquired("S07");

        IsEnableSpecialIdle1 = MainGamePersistData.SkillFlags.IsAcquired("S27");
        IsEnableSpecialIdle2 = MainGamePersistData.SkillFlags.IsAcquired("S28");
        IsEnableSpecialIdle3 = MainGamePersistData.SkillFlags.IsAcquired("S29");

        IsEnableAttack = MainGamePersistData.SkillFlags.IsAcquired("SKILL_ATTACK_00");
        IsEnableRecall = MainGamePersistData.SkillFlags.IsAcquired("SKILL_RECALL_00");
        IsEnableLock = MainGamePersistData.SkillFlags.IsAcquired("SKILL_LOCK_00");
        IsEnableSword = MainGamePersistData.SkillFlags.IsAcquired("SKILL_BLADE_00");
        IsEnableJavelin = MainGamePersistData.SkillFlags.IsAcquired("SKILL_JAVELIN_00");
        IsEnableDrill = MainGamePersistData.SkillFlags.IsAcquired("SKILL_DRILL_00");
        IsEnableTimeWarp = MainGamePersistData.SkillFlags.IsAcquired("SKILL_TIMEWARP_00");
        LefeHealSpeed = CalcLifeHealSpeed();
        // This overwrites any value set through the public setter since the last refresh.
        StockAttackRange = CalcAttackRange();
        JavelinCreateNum = CalcJavelinCreateNum();


        specialIdleList = new List<string>();

        if (IsEnableSpecialIdle1)
        {
            // The suffix is taken from the facing at refresh time, so the name does not follow
            // later turns.
            specialIdleList.Add("SpecialIdle01" + PlayerAnimeManager.GetDirSuffix(Player.FrontDir));
        }

        if (IsEnableSpecialIdle2)
        {
            specialIdleList.Add("SpecialIdle02" + PlayerAnimeManager.GetDirSuffix(Player.FrontDir));
        }

        if (IsEnableSpecialIdle3)
        {
            specialIdleList.Add("SpecialIdle03" + PlayerAnimeManager.GetDirSuffix(Player.FrontDir));
        }


    }

    internal void ApplySkill()
    {
        int additionalLife = GetAdditionalLife();
        int life = global::Player.DefaultHP + additionalLife;
        // HpManager.Initialize is called only when the maximum actually changes, so reapplying
        // unchanged skills leaves current HP alone.
        if (this.Player.HpManager.MaxHp != life)
        {
            this.Player.HpManager.Initialize(life);
        }

        // Refreshed after the HP step so the flags and derived values match the current
        // acquisitions.
        GetSkillData();
    }

    int GetAdditionalLife()
    {
        int num = 0;

        for (int i = 0; i < LifeUpSkillList.Length; i++)
        {
            if (MainGamePersistData.SkillFlags.IsAcquired(LifeUpSkillList[i]))
            {
                num++;
            }
        }

        return num;
    }


    int CalcLifeHealSpeed()
    {
        int num = 0;

        for (int i = 0; i < LifeHealSpeedSkillList.Length; i++)
        {
            if (MainGamePersistData.SkillFlags.IsAcquired(LifeHealSpeedSkillList[i]))
            {
                num++;
            }
        }
        // For example, three of the five acquired gives 180, and none gives 0.
        return num * 60;
    }


    float CalcAttackRange()
    {
        // S05 overrides S03, and without either the range is 0.5.
        if (MainGamePersistData.SkillFlags.IsAcquired("S05"))
        {
            return 1.0f;
        }
        else if (MainGamePersistData.SkillFlags.IsAcquired("S03"))
        {
            return 0.75f;
        }
        return 0.5f;
    }

    int CalcJavelinCreateNum()
    {
        // S12 overrides S11, and without either a single javelin is created.
        if (MainGamePersistData.SkillFlags.IsAcquired("S12"))
        {
            return 3;
        }

        if (MainGamePersistData.SkillFlags.IsAcquired("S11"))
        {
            return 2;
        }

        return 1;
    }
}
