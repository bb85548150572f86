/*
 * Drives a lift whose Up body is pushed down at DownSpeed except during a timed rise. LiftUp wakes
 * the body, attaches splash effects, plays the idle animation and sets upTimer. The Action
 * coroutine, advanced by MoveNext, counts the timer down and then removes the splashes. Afterwards
 * it pushes the body down and watches for it stopping. Every step it also scales the idle effect
 * to the gap between Up and Base.
 */
using UnityEngine;
using System.Collections;

public class GimmickLift : MonoBehaviour,IFieldObject, IInitializableObject {

    private GameObject baseObject;
    private GameObject upObject;
    private GameObject baseEffectObject;
    private GameObject upEffectObject;
    private GameObject idleEffectObject;
    private GameObject idleEffectScaleObject;

    private float yPos;

    public int UpTime = 5;
    public float DownSpeed = 15;

    private float upHeight = 6;
    private float yOffset = 0.42f;

    private bool isStack;

    private Frame upTimer = new Frame(0);

    private string animName = string.Empty;
    
    private Frame yPosSameCnt = new Frame(0);

    /// <summary>
    /// Creating the iterator runs none of Action. The loop starts on the first MoveNext, which
    /// needs InitializeParam to have found the Up and Base children.
    /// </summary>
    public GimmickLift() {
        this.Updater = Action();
    }

    public IEnumerator[] SequenceUpdater { get; set; }

    public void InitializeParam(ObjectInitializeManager manager) {
        manager.FieldObjectManager.Add(this);
        baseObject = transform.FindChild("Base").gameObject;
        upObject = transform.FindChild("Up").gameObject;
        Vector3 pos = this.transform.position;
        pos.y += yOffset;
        idleEffectObject = MainGamePersistData.Field.FieldEffectManager.GetEffect("Prefabs/Effect/Gimmick/ge_lift_idle_o");
        idleEffectObject.transform.position = pos;
        idleEffectObject.transform.rotation = Quaternion.identity;
        idleEffectObject.transform.SetParent(this.transform, true);
        idleEffectObject.SetActive(false);
        idleEffectObject.GetComponent<Animator>().enabled = true;
        idleEffectScaleObject = idleEffectObject.transform.FindChild("Yscale").gameObject;
        idleEffectScaleObject.transform.localScale = new Vector3(1, 0, 1);
        animName = "lift_model_on";
        // ptnCounter is shared by all lifts and cycles 0, 1, 2 across initialisations. Successive
        // lifts therefore get lift_model_on, then _2, then _3, then the cycle repeats.
        if (ptnCounter != 0) {
            animName += ptnCounter == 1 ? "_2" : "_3";
        }
        ptnCounter++;
        ptnCounter %= 3;
    }

    private static int ptnCounter = 0;

    public IEnumerator InitializeProcess() {
        yield return null;
    }

    public bool IsEndInitialize {
        get; set;
    }

    public void LiftUp() {
        upObject.GetComponent<BodyB2D>().Body.SetAwake(true);

        // Destroyed effects compare equal to null in Unity, so once Action destroys them, a later
        // LiftUp makes new ones. A LiftUp while they still exist skips them and the sound, and
        // only restarts the rise.
        if (baseEffectObject == null) {
            baseEffectObject = MainGamePersistData.Field.FieldEffectManager.GetEffect("Prefabs/Effect/Gimmick/ge_lift_splash_base_o", Vector3.zero, Quaternion.identity);
            baseEffectObject.transform.SetParent(baseObject.transform, false);
        }

        if (upEffectObject == null) {
            upEffectObject = MainGamePersistData.Field.FieldEffectManager.GetEffect("Prefabs/Effect/Gimmick/ge_lift_splash_up_o", Vector3.zero, Quaternion.identity);
            upEffectObject.transform.SetParent(upObject.transform, false);
            SoundManager.PosEvent(AK.EVENTS.PLAY_SE_LIFT_UP, gameObject);
        }

        idleEffectObject.SetActive(true);
        idleEffectObject.GetComponent<Animator>().Play(animName);

        upTimer.Set(this.UpTime * Frame.FPS);
        isStack = false;
    }

    protected IEnumerator Updater { private get; set; }

    public bool MoveNext() {
        return this.Updater.MoveNext();
    }

    protected IEnumerator Action() {
        while (true) {
            // Measures the gap between Up and Base, minus 0.5 once the rise has ended. For
            // example, a gap of 4.5 scales the effect to 4.5/6, or 0.75, while rising, and to 4/6
            // afterwards.
            float upHeight = this.upObject.transform.position.y - this.baseObject.transform.position.y -
                                    (this.upTimer > 0 ? 0 : 0.5f);
            upHeight = this.isStack ? 0 : Mathf.Clamp(upHeight, 0, this.upHeight);
            if (this.idleEffectScaleObject) {
                this.idleEffectScaleObject.transform.localScale = new Vector3(1, upHeight / this.upHeight, 1);
            }
            // Before any LiftUp, upTimer is 0, so this branch runs from the start and holds the Up
            // body down.
            if (this.upTimer <= 0) {
                this.upObject.GetComponent<BodyB2D>().Body.SetLinearVelocity(new Box2D.b2Vec2(0f, -this.DownSpeed));
                if (this.isStack == false && this.idleEffectObject.activeSelf) {
                    // The stuck check runs only after a LiftUp has shown the idle effect. The
                    // second consecutive update with under 0.05 of movement sets isStack, which
                    // zeroes the effect.
                    if (Mathf.Abs(this.yPos - this.upObject.transform.position.y) < 0.05f) {
                        if (++this.yPosSameCnt > 1) {
                            this.isStack = true;
                        }
                    }
                    else {
                        this.yPosSameCnt.Set(0);
                    }
                    this.yPos = this.upObject.transform.position.y;
                }
            }
            else {
                --this.upTimer;
                // On the last rise update, the splash effects are destroyed and the stuck check
                // restarts from the current height.
                if (this.upTimer == 0) {
                    this.idleEffectObject.GetComponent<Animator>().Play("lift_model_off");
                    SoundManager.PosEvent(AK.EVENTS.PLAY_SE_LIFT_STOP, this.gameObject);
                    DestroyImmediate(this.baseEffectObject);
                    DestroyImmediate(this.upEffectObject);
                    this.yPos = this.upObject.transform.position.y;
                    this.yPosSameCnt.Set(0);
                }
            }
            yield return null;
        }
    }
}
