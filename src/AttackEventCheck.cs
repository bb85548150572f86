/*
 * Chooses which attack state the player enters next from the current input, the held stock and the
 * player's state. GetNextState splits on HaveStock: with a stocked ball it tries the skill
 * commands first and then the directional stock attacks, and without one it tries the plain
 * attacks. A null result means no attack state was chosen. Every branch ends in SelectState, which
 * picks the land, move or air variant from the player's current state type, so the result depends
 * on which state is active when the check runs.
 */
using System;
using UnityEngine;

/// <summary>
/// 攻撃判断
/// </summary>
public class AttackEventCheck : PlayerEventCheckBase
{
    /// <summary>
    /// Fills every slot with its default state type; the public setters let other code swap any
    /// mapping after construction.
    /// </summary>
    public AttackEventCheck()
    {
        NormalAttackFrontLand = typeof(PlayerStateAttackLandFront);
        NormalAttackUpLand = typeof(PlayerStateAttackLandUp);
        NormalAttackDownLand = typeof(PlayerStateAttackLandDown);
        NormalAttackMoveLand = typeof(PlayerStateAttackLandMove);
        NormalAttackFrontAir = typeof(PlayerStateAttackAirFront);
        NormalAttackUpAir = typeof(PlayerStateAttackAirUp);
        NormalAttackDownAir = typeof(PlayerStateAttackAirDown);

        FrontStockAttackLand = typeof(PlayerStateAttackStockLandFront);
        UpStockAttackLand = typeof(PlayerStateAttackStockLandUp);
        DownStockAttackLand = typeof(PlayerStateAttackStockLandDown);
        MoveStockAttackLand = typeof(PlayerStateAttackStockLandMove);
        FrontStockAttackAir = typeof(PlayerStateAttackStockAirFront);
        UpStockAttackAir = typeof(PlayerStateAttackStockAirUp);
        DownStockAttackAir = typeof(PlayerStateAttackStockAirDown);

        SwordAttackLand = typeof(PlayerStateSwordAttackLand);
        SwordAttackMove = typeof(PlayerStateSwordAttackMove);
        SwordAttackAir = typeof(PlayerStateSwordAttackAir);

        JavelinLand = typeof(PlayerStateJavelinAttackLand);
        JavelinAir = typeof(PlayerStateJavelinAttackAir);

        DrilAttack = typeof(PlayerStateShootDrillLand);
        DrilAttackAir = typeof(PlayerStateShootDrillAir);


        LockLand = typeof(PlayerStateLockLand);
        LockMove = typeof(PlayerStateLockMove);
        LockAir = typeof(PlayerStateLockAir);
    }

    public Type NormalAttackFrontLand { get; set; }
    public Type NormalAttackUpLand { get; set; }
    public Type NormalAttackDownLand { get; set; }
    public Type NormalAttackMoveLand { get; set; }
    public Type NormalAttackFrontAir { get; set; }
    public Type NormalAttackUpAir { get; set; }
    public Type NormalAttackDownAir { get; set; }


    public Type FrontStockAttackLand { get; set; }
    public Type UpStockAttackLand { get; set; }
    public Type DownStockAttackLand { get; set; }
    public Type MoveStockAttackLand { get; set; }
    public Type FrontStockAttackAir { get; set; }
    public Type UpStockAttackAir { get; set; }
    public Type DownStockAttackAir { get; set; }


    public Type SwordAttackLand { get; set; }
    public Type SwordAttackMove { get; set; }
    public Type SwordAttackAir { get; set; }

    public Type JavelinLand { get; set; }
    public Type JavelinAir { get; set; }


    public Type DrilAttack { get; set; }
    public Type DrilAttackAir { get; set; }

    public Type LockLand { get; set; }
    public Type LockAir { get; set; }
    public Type LockMove { get; set; }

    /// <summary>
    /// Returns a state Type for the caller to enter, or null when the input or the player's skills
    /// allow no attack.
    /// </summary>
    public override Type GetNextState(Player player)
    {
        if (HaveStock(player))
        {
            return GetStockAttackState(player);
        }
        else
        {
            return GetNormalAttackState(player);
        }
    }

    /// <summary>
    /// Plain attacks need IsEnableAttack and no tutorial running; otherwise the result is null
    /// before any input is read.
    /// </summary>
    private Type GetNormalAttackState(Player player)
    {
        if (!player.skillManager.IsEnableAttack) { return null; }

        // Any tutorial mode other than None blocks all plain attacks, including the tutorial
        // matching a skill.
        if (MainGamePersistData.MainGameProcess.SaveGameData.tutorialMode != Player.TutorialMode.None)
        {
            return null;
        }

        // Checked in order AttackUp, AttackDown, Attack, so if AttackUp and Attack are both set,
        // the up attack wins.
        if (CheckInput(player, Player.Input.AttackUp))
        {
            return SelectState(player, NormalAttackUpLand, NormalAttackUpAir);
        }
        else if (CheckInput(player, Player.Input.AttackDown))
        {
            return SelectState(player, NormalAttackDownLand, NormalAttackDownAir);
        }
        else if (CheckInput(player, Player.Input.Attack))
        {
            // Only the forward attack has a running variant; up and down use just the land and air
            // types.
            return SelectState(player, NormalAttackFrontLand, NormalAttackMoveLand, NormalAttackFrontAir);
        }

        return null;
    }

    private Type GetStockAttackState(Player player)
    {
        if (!player.skillManager.IsEnableAttack) { return null; }

        // Skill commands take precedence over the Attack button; these commands are reached only
        // through this stock path, so they need a stocked ball.
        var commandAttack = GetCommandAtatckState(player);
        if (commandAttack != null)
        {
            return commandAttack;
        }

        // With no command matched, the Attack button alone starts a directional stock attack.
        if (player.input[Player.Input.Attack])
        {
            return GetStockDirAttackState(player);
        }

        return null;
    }

    /// <summary>
    /// Tries drill, then javelin, then lock, then sword. Each needs its skill enabled, the tutorial
    /// mode to be None or that skill's own mode, and its input set.
    /// </summary>
    private Type GetCommandAtatckState(Player player)
    {
        if (player.skillManager.IsEnableDrill && CheckTutorialUse(Player.TutorialMode.Drill) && CheckInput(player, Player.Input.GunAttack))
        {
            return SelectState(player, DrilAttack, DrilAttackAir);
        }
        else if (player.skillManager.IsEnableJavelin && CheckTutorialUse(Player.TutorialMode.Javelin) && CheckInput(player, Player.Input.JavelinAttack))
        {
            return SelectState(player, JavelinLand, JavelinAir);
        }

        // This test is a separate if, but the drill and javelin branches both return, so lock is
        // still reached only when neither matched.
        if (player.skillManager.IsEnableLock && CheckTutorialUse(Player.TutorialMode.Lock) && CheckInput(player, Player.Input.Lock))
        {
            return SelectState(player, LockLand, LockMove, LockAir);
        }

        else if (player.skillManager.IsEnableSword && CheckTutorialUse(Player.TutorialMode.Sword) && CheckInput(player, Player.Input.SwordAttack))
        {
            return SelectState(player, SwordAttackLand, SwordAttackMove, SwordAttackAir);
        }

        return null;
    }

    /// <summary>
    /// Unlike the command attacks, directional stock attacks are blocked during every tutorial
    /// mode.
    /// </summary>
    private Type GetStockDirAttackState(Player player)
    {
        if (MainGamePersistData.MainGameProcess.SaveGameData.tutorialMode != Player.TutorialMode.None)
        {
            return null;
        }

        // Direction comes from the plain Up and Down inputs here, not from AttackUp and AttackDown
        // as in the plain attack path.
        if (CheckInput(player, Player.Input.Up))
        {
            return SelectState(player, UpStockAttackLand, UpStockAttackAir);
        }
        else if (CheckInput(player, Player.Input.Down))
        {
            return SelectState(player, DownStockAttackLand, DownStockAttackAir);
        }

        // With neither Up nor Down set, the forward attack is used; this method never returns null
        // once the tutorial check passes.
        return SelectState(player, FrontStockAttackLand, MoveStockAttackLand, FrontStockAttackAir);
    }

    /// <summary>
    /// For example, with tutorialMode Javelin, Javelin passes and Drill fails; with None, every
    /// mode passes.
    /// </summary>
    private bool CheckTutorialUse(Player.TutorialMode enableMode)
    {
        return (MainGamePersistData.MainGameProcess.SaveGameData.tutorialMode == Player.TutorialMode.None
            || MainGamePersistData.MainGameProcess.SaveGameData.tutorialMode == enableMode);
    }


}

/// <summary>
/// イベント判定ベースクラス
/// </summary>
public abstract class PlayerEventCheckBase : IActionEventCheck
{
    public abstract Type GetNextState(Player player);

    /// <summary>
    /// Air only when the current state is JumpUp or JumpDown; any other state, walking included,
    /// gets the land type.
    /// </summary>
    protected static Type SelectState(Player player, Type land, Type air)
    {
        if (PlayerStateChecker.IsInAirState(player))
        {
            return air;
        }

        return land;

    }

    /// <summary>
    /// Air takes priority over move: a jumping player gets the air type even if move input is also
    /// set.
    /// </summary>
    protected static Type SelectState(Player player, Type land, Type move, Type air)
    {
        if (PlayerStateChecker.IsInAirState(player))
        {
            return air;
        }
        else if (PlayerStateChecker.IsMoveState(player))
        {
            return move;
        }

        return land;
    }

    /// <summary>
    /// Reads the player's input flag for the given enum value.
    /// </summary>
    protected bool CheckInput(Player player, Enum inputType)
    {
        return player.input[inputType];
    }

    /// <summary>
    /// プレイヤーがストックボールどっちかを持っているか判定
    /// </summary>
    public static bool HaveStock(Player player)
    {
        // An empty ball (size SS) holds nothing: it attacks as the plain attacks do.
        return player.stockManager.CurrentMold.StockSize != Stock.Size.None
            && player.stockManager.CurrentMold.StockSize != Stock.Size.SS
            && IsHaveStockBall(player);
    }

    /// <summary>
    /// プレイヤーがストックボールを持っているか判定
    /// </summary>
    public static bool IsHaveStockBall(Player player)
    {
        // Only StockBall and StockRubberBall molds count; any other mold type gives false even if
        // it holds a stock.
        return player.stockManager.CurrentMold is StockBall
            || player.stockManager.CurrentMold is StockRubberBall;
    }

}
