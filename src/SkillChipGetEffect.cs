/*
 * Plays a crystal pickup effect that appears near a point, waits, then flies to the player and
 * awards crystals when it arrives. The constructor offsets the spawn point at random and picks the
 * big prefab when more than one crystal is given. It also registers the effect with the player's
 * field object manager, which runs Update. Update waits the staggered delay, then moves the effect
 * in steps toward a point above the player. Once it is close enough horizontally, it snaps in
 * place, adds the get effect and the crystals, and destroys itself.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// スキルチップを獲得したときのエフェクト
/// </summary>
public class SkillChipGetEffect : FieldObject
{
    /// <summary>飛び始めるまでの待ち時間の基準</summary>
    static readonly int lifeTime = 15;

    /// <summary>プレイヤーから離れた位置に登場して飛んでくるが、エフェクトの中心を調整する値</summary>
    static readonly float getPosY = 1.1f;

    /// <summary>プレイヤー</summary>
    private Player player;

    /// <summary>スキルチップのゲームオブジェクト</summary>
    private GameObject gameObject;

    /// <summary>ライフタイマ</summary>
    private int timer = lifeTime * 2;

    /// <summary>エフェクト上下のゆれ調整</summary>
    private float yOfs = 0;

    /// <summary>
    /// スキルチップゲット
    /// </summary>
    public SkillChipGetEffect(Vector2 putPosition, int id, int crystalCount = 1)
    {
        this.crystalCount = crystalCount;
        this.player = Object.FindObjectOfType(typeof(Player)) as Player;

        Vector3 pos = putPosition;
        // Int Random.Range excludes its upper bound, so each offset is -0.9 to 0.6 in steps of
        // 0.3.
        pos += new Vector3(Random.Range(-3, 3) * 0.3f, Random.Range(-3, 3) * 0.3f, 0);
        gameObject = MainGamePersistData.Field.FieldEffectManager.GetEffect(
            "Prefabs/Effect/Field/fe_skillchip" + (crystalCount > 1 ? "_big" : string.Empty) + "_o",
            pos,
            Quaternion.identity);
        player.fieldObjectManager.Add(this);

        // The id staggers the start. For id 2 the wait is 30 + 8 = 38 frames.
        this.timer += id * 4;
        // yOfs is -0.3 to 0.6. The effect's path bends by this amount per unit of horizontal
        // distance.
        this.yOfs = Random.Range(-1, 3) * 0.3f;
    }

    private int crystalCount = 1;

    private IEnumerator Wait()
    {
        yield return null;
    }

    protected override IEnumerator Update()
    {
        while (--timer > 0)
        {
            yield return null;
        }

        timer = lifeTime;
        for (; ; )
        {
            Vector3 plPos = player.transform.position;
            plPos.z -= 1;

            var distX = Mathf.Abs(gameObject.transform.position.x - plPos.x);

            // The target height changes with horizontal distance. With yOfs 0.6 and a distance of
            // 5, the target sits 3 units higher, then flattens as the effect closes in.
            plPos.y += getPosY + yOfs * distX;

            Vector3 pos = gameObject.transform.position - plPos;
            // Arrival is tested on x alone, within half a unit.
            if (distX < 0.5f)
            {
                gameObject.transform.position = new Vector3(
                    player.transform.position.x, player.transform.position.y + getPosY, player.transform.position.z - 1);

                GameObject obj = MainGamePersistData.Field.FieldEffectManager.GetEffect(
                    "Prefabs/Effect/Field/fe_skillchip_get" + (crystalCount > 1 ? "_big" : string.Empty) + "_o",
                    new Vector3(0, getPosY, 0),
                    Quaternion.identity);
                obj.transform.SetParent(player.transform.transform, false);

                // Parenting keeps the world position, so the effect then follows the player.
                gameObject.transform.SetParent(player.transform.transform, true);

                //スキルチップ取得
                GameData.saveGameData.AddNanoCrystal(crystalCount);
                SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CRYSTAL_GET, gameObject);
                break;
            }

            // The effect moves a fixed half unit per frame toward the target, whatever the
            // distance.
            pos = pos.normalized * 0.5f;
            gameObject.transform.position -= pos;
            yield return null;
        }

        // The big crystal's object lasts another 0.1 seconds; the small one is destroyed with no
        // delay.
        Object.Destroy(gameObject, (crystalCount > 1 ? 0.1f : 0));
    }
}
