using UnityEngine;

/// <summary>
/// 敵０２アニメイベント
/// </summary>
public class Enemy02Event : EnemyEventBase
{
    /// <summary>
    /// Null until SetEnemy runs or if another enemy type is stored, so these forwards throw in that
    /// case.
    /// </summary>
    public Enemy02 Enemy { get { return enemyBase as Enemy02; } }

    public void SetEnemy(Enemy02 enemy)
    {
        this.enemyBase = enemy;
    }

    /// <summary>
    /// 攻撃１開始
    /// </summary>
    void Attack01_Start()
    {
        Enemy.Attack01_Start();
    }

    /// <summary>
    /// 攻撃１終了
    /// </summary>
    void Attack01_End()
    {
        Enemy.Attack01_End();
    }

    /// <summary>
    /// 攻撃２開始
    /// </summary>
    void Attack02_Start()
    {
        Enemy.Attack02_Start();
    }

    /// <summary>
    /// 攻撃２終了
    /// </summary>
    void Attack02_End()
    {
        Enemy.Attack02_End();
    }

    /// <summary>
    /// 攻撃３開始
    /// </summary>
    void Attack03_Start()
    {
        Enemy.Attack03_Start();
    }


    /// <summary>
    /// 攻撃３当たり判定発生
    /// </summary>
    void Attack03_Hit()
    {
        Enemy.Attack03_Hit();
    }

    /// <summary>
    /// 攻撃３終了
    /// </summary>
    void Attack03_End()
    {
        Enemy.Attack03_End();
    }

    /// <summary>
    /// The foot-step events are forwarded for the dust effects under the feet.
    /// </summary>
    void Foot_L()
    {
        Enemy.Foot_L();
    }

    void Foot_R()
    {
        Enemy.Foot_R();
    }
}
