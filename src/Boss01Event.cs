/*
 * Receives Unity animation events, which call these methods by name, and forwards each one to the
 * Boss01 that registered itself through SetEnemy during setup. SwordThrow always passes false, and
 * Attack03 maps to Attack03_Start.
 */
using UnityEngine;

public class Boss01Event : MonoBehaviour
{
    private Boss01 enemy = null;

    public void SetEnemy(Boss01 enemy)
    {
        this.enemy = enemy;
    }

    void SwordThrow()
    {
        this.enemy.SwordThrow(false);
    }

    void PillarSlash()
    {
        this.enemy.PillarSlash();
    }

    void Attack01_Start()
    {
        this.enemy.Attack01_Start();
    }

    void Attack02_Start()
    {
        this.enemy.Attack02_Start();
    }

    void Attack01_End()
    {
        this.enemy.Attack01_End();
    }

    void Attack02_End()
    {
        this.enemy.Attack02_End();
    }

    void Attack03()
    {
        this.enemy.Attack03_Start();
    }

    void Appeal_Start()
    {
        this.enemy.Appeal_Start();
    }

    void EMP_Start()
    {
        this.enemy.EMP_Start();
    }

    void Sword_Open()
    {
        this.enemy.Sword_Open();
    }

    void Sword_Close()
    {
        this.enemy.Sword_Close();
    }
}
