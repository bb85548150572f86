using UnityEngine;

/// <summary>
/// 敵００アニメイベント
/// </summary>
public class Enemy00Event : MonoBehaviour
{
    /// <summary>
    /// Stays null until SetEnemy is called, so an animation event firing before that throws.
    /// </summary>
    private Enemy00 enemy;

    /// <summary>
    /// Called once from Enemy00.CreateCharacterProcess.
    /// </summary>
    public void SetEnemy(Enemy00 enemy)
    {
        this.enemy = enemy;
    }

    /// <summary>
    /// 攻撃１当たり判定発生
    /// </summary>
    void Attack01_Hit()
    {
        enemy.Attack01_Hit();
    }

    /// <summary>
    /// 攻撃１開始
    /// </summary>
    void Attack01_Start()
    {
        enemy.Attack01_Start();
    }

    /// <summary>
    /// 攻撃１終了
    /// </summary>
    void Attack01_End()
    {
        enemy.Attack01_End();
    }
}
