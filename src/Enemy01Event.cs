using UnityEngine;

/// <summary>
/// 敵０１アニメイベント
/// </summary>
public class Enemy01Event : EnemyEventBase
{
    /// <summary>
    /// Null if enemyBase was never set or holds another enemy type.
    /// </summary>
    public Enemy01 Enemy { get { return enemyBase as Enemy01; } }
    public void SetEnemy(Enemy01 enemy)
    {
        enemyBase = enemy;
    }

    /// <summary>
    /// 移動開始
    /// </summary>
    void Move_Start()
    {
        Enemy.Move_Start();
    }

    /// <summary>
    /// 攻撃１開始
    /// </summary>
    void Attack01_Start()
    {
        Enemy.Attack01_Start();
    }

    /// <summary>
    /// 攻撃１当たり判定発生
    /// </summary>
    void Attack01_Hit()
    {
        Enemy.Attack01_Hit();
    }

    /// <summary>
    /// 攻撃１終了
    /// </summary>
    void Attack01_End()
    {
        Enemy.Attack01_End();
    }
}
