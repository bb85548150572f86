/*
 * Relays shell open and close animation events to the Enemy03 it was given.
 */
using UnityEngine;

/// <summary>
/// 敵０３アニメイベント
/// </summary>
public class Enemy03Event : EnemyEventBase
{
    public Enemy03 Enemy { get { return enemyBase as Enemy03; } }

    public void SetEnemy(Enemy03 enemy)
    {
        this.enemyBase = enemy;
    }

    /// <summary>
    /// シェル展開
    /// </summary>
    void Shell_Open()
    {
        // The Unity bool check skips the call before SetEnemy runs or once the enemy is destroyed.
        if(Enemy)
        {
            Enemy.Shell_Open();
        }
    }

    /// <summary>
    /// シェル収納
    /// </summary>
    void Shell_Close()
    {
        if (Enemy)
        {
            Enemy.Shell_Close();
        }
    }
}
