/*
 * Shows and animates a boss HP gauge under the HUD canvas, made of a mask bar for lost HP and a
 * trailing sub bar. Initialize finds both bars and the animator, then sets both bar widths to
 * zero. SetHp records the maximum and shows the gauge. Each SubHp call removes one point and
 * recomputes both widths. Update runs every frame and writes those widths to the bars, except
 * while FlashBar's timer is counting. During that time the mask is held full, and when the timer
 * ends both bars are set back to empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>ボスのHPバー</summary>
public class BossHpBar : HudItem
{
    /// <summary>sub bar delay dt</summary>
    private const int subBartime = 60;

    /// <summary>HP Mask</summary>
    private GameObject mask;

    /// <summary>HP Sub</summary>
    private GameObject sub;

    /// <summary>Start/End Animation</summary>
    private Animator anim;

    /// <summary>HP Max</summary>
    private int hpMax;

    /// <summary>HP(Mask Current)</summary>
    private int hp;

    /// <summary>HPScale</summary>
    private float scl;

    /// <summary>HP(Sub Current)</summary>
    private float subScl;

    /// <summary>Each HPScale</summary>
    private float eachHpScl;

    /// <summary>Bar Length</summary>
    private int barLength = 333;

    /// <summary>アニメーションタイマ</summary>
    private Frame animTimer = new Frame(0);

    /// <summary>Constructor</summary>
    /// <param name="processName"></param>
    /// <param name="hudManager"></param>
    public BossHpBar(string processName, HudManager hudManager) : base(processName, hudManager)
    {
        
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override IEnumerator Initialize()
    {
        // These lookups go by path under the HUD canvas, so the gauge objects and the animator
        // must already exist at these paths when Initialize runs.
        mask = hudManager.canvas.transform.FindChild("Root/BossHpBar/GageRoot/Mask").gameObject;
        sub = hudManager.canvas.transform.FindChild("Root/BossHpBar/GageRoot/Sub").gameObject;
        anim = hudManager.canvas.transform.FindChild("Root/BossHpBar").GetComponent<Animator>();

        // Both bars start at zero width, which shows no lost HP.
        HpBarReset();
        yield return null;
    }

    /// <summary>
    /// HPバーの初期化
    /// </summary>
    private void HpBarReset()
    {
        RectTransform rTr = sub.transform.GetComponent<RectTransform>();
        rTr.localScale = new Vector3(0, 1, 1);
        rTr = mask.transform.GetComponent<RectTransform>();
        rTr.localScale = new Vector3(0, 1, 1);

        scl = 0;
        subScl = 0;
    }

    /// <summary>
    /// HPバーの表示を切り替える
    /// </summary>
    public void SetHpVisible(bool isVisible)
    {
        hudManager.canvas.transform.FindChild("Root/BossHpBar").gameObject.SetActive(isVisible);
    }

    /// <summary>
    /// ボスのヒットポイントを指定します
    /// </summary>
    /// <param name="hp">ヒットポイント</param>
    public void SetHp(int hp)
    {
        this.hp = hp;
        hpMax = hp;
        // Each point is worth 1/hpMax of the bar width, so hp 10 gives 0.1. The int is promoted to
        // float, so an hp of 0 gives infinity instead of throwing.
        eachHpScl = 1.0f / hpMax;

        SetHpVisible(true);
        HpBarReset();
    }

    /// <summary>
    /// ダメージを受けます
    /// </summary>
    public void SubHp()
    {
        // Going below zero stops hp at zero.
        if ((hp -= 1) < 0)
        {
            hp = 0;
        }

        // The mask width is the fraction of HP lost. With hpMax 10 and hp 7 it is (10 - 7) × 0.1 =
        // 0.3. Once hp is clamped at zero, further calls keep scl at 1.
        scl = (hpMax - hp) * eachHpScl;
        // The sub bar starts one point wide after each hit. At full HP (scl 0) it stays hidden.
        subScl = scl <= 0 ? 0 : eachHpScl;
    }

    /// <summary>
    /// ダメージを受けます、アニメーションあり
    /// </summary>
    public void FlashBar()
    {
        var ts = mask.transform.GetComponent<RectTransform>();
        ts.localScale = new Vector3(1, 1, 1);

        // While this timer is non-zero, Update stops writing bar widths, so the full mask set just
        // above stays visible for 60 frames.
        animTimer.Set(subBartime);

        anim.Play("idleA");
    }

    /// <summary>
    /// HPのアニメーション処理
    /// </summary>
    protected override IEnumerator Update()
    {
        for (;;)
        {
            if (animTimer == 0)
            {
                RectTransform rTr = mask.transform.GetComponent<RectTransform>();
                rTr.localScale = new Vector3(scl, 1, 1);
                rTr = sub.transform.GetComponent<RectTransform>();
                // The sub bar is moved to the mask's end. For scl 0.3 that is -333 + 333 × 0.3 =
                // -233.1.
                rTr.localPosition = new Vector2(-barLength + barLength * scl, 0);
                rTr.localScale = new Vector3(subScl, 1, 1);
                if (subScl > 0)
                {
                    // The sliver loses 1/60 of a point's width per frame, so one hit's trail fades
                    // over about 60 frames.
                    subScl -= eachHpScl / 60;
                }
            }
            else
            {
                // 消えるまでアップデート
                if (--animTimer == 0)
                {
                    // HpBarReset also zeroes scl and subScl, so the gauge stays empty until the
                    // next SubHp recomputes it.
                    HpBarReset();
                }
            }

            yield return null;
        }
    }
}
