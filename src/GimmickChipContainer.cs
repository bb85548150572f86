/*
 * A breakable container. Any hit scatters skillChipNum skill chips, records the container in the
 * save data's broken-object list, and plays its break effect, sound and control effect. It then
 * removes its physics and hides itself. InitializeParam must run before a hit, because SetDamage
 * uses the FieldProcess it stores.
 */
using System.Collections;
using UnityEngine;

public class GimmickChipContainer : MonoBehaviour, IDamageResponder, IInitializableObject, IBreakObject {
    [SerializeField]
    private int skillChipNum = 20;

    private FieldProcess FieldProcess { get; set; }

    public bool IsEndInitialize { get; set; }

    public IEnumerator[] SequenceUpdater { get; set; }

    public bool IsBroken { get; set; }

    public void InitializeParam(ObjectInitializeManager manager) {
        this.FieldProcess = manager.FieldProcess;
        // A container already flagged as broken when initialised is removed at once, with no drops
        // or effects.
        if (this.IsBroken) {
            Destroy();
        }
    }

    private void Destroy() {
        this.transform.GetChild(0).GetComponent<PhysicsObject>().DestroyPhysicsObject();
        this.GetComponent<PhysicsObject>().DestroyPhysicsObject();
        this.gameObject.SetActive(false);
    }

    public IEnumerator InitializeProcess() {
        yield return null;
    }

    public void SetDamage(Damage damage, out Damage.Response response) {
        DropPieceObject.SetSkillChipEffect(this.transform.position, this.skillChipNum);
        response = new Damage.Response();
        this.IsBroken = true;
        this.FieldProcess.MainProcess.SaveGameData.AddBreakObjectList(this.gameObject);
        MainGamePersistData.Field.FieldEffectManager.GetEffect("Prefabs/Effect/Gimmick/ge_container_break_o", transform.position, Quaternion.identity);
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_CONTAINER_BREAK, gameObject);
        MainGamePersistData.GameControlEffect.SetEffect(GameControlEffectManager.EffectID.ChipContainerBreak, false);
        Destroy();
    }
}
