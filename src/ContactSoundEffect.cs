/*
 * Plays a collision sound for a physics object when a contact is strong enough, with a frame
 * cooldown between sounds. AddContactSE attaches the component and registers it for contacts once
 * the PhysicsObject's physics is initialised, either at once or from its OnInitialized event.
 * PostSound sets the size, material and strength parameters before posting EventID.
 */
using UnityEngine;

public class ContactSoundEffect : MonoBehaviour, IBeginContactB2D
{
	public int waitFrame = 0;

	private readonly int waitFrameMax = 10;

	private readonly float minPow = 5;



	public bool IsEnable = true;

	protected virtual uint EventID { get { return AK.EVENTS.PLAY_SE_BLOCK_COLLIDE; } }

	public static void AddContactSE(GameObject obj) {
        obj.AddComponent<ContactSoundEffect>();

        PhysicsObject physicsObject = obj.GetComponent<PhysicsObject>();
        if( physicsObject.IsPhysicsInitialized == true ) {
            ContactSoundEffect.DropPiecePhysicsObjectOnInitialized(physicsObject);
        }
        else {
            physicsObject.OnInitialized += DropPiecePhysicsObjectOnInitialized;
        }
	}

    protected static void DropPiecePhysicsObjectOnInitialized(PhysicsObject obj)
    {
        // The handler unsubscribes first so it runs only once. GetComponent also finds subclasses
        // such as ContactSoundEffectLock.
        obj.OnInitialized -= DropPiecePhysicsObjectOnInitialized;

        ContactSoundEffect comp = obj.GetComponent<ContactSoundEffect>();
        obj.AddBeginContact(comp);
    }


    public void Update ()
    {
        // Counts the cooldown down by one each frame, stopping at 0.
        this.waitFrame--;
        this.waitFrame = Mathf.Max(this.waitFrame, 0);
    }

    public void BeginContact(Box2D.b2Contact contact)
    {
        if(this.IsEnable && this.waitFrame <= 0)
        {
            var po = GetComponent<PhysicsObject>();
            // Strength is squared speed times mass and must exceed 5. Speed 2 with mass 2 gives 8
            // and plays, while speed 1 with mass 2 gives 2 and does not.
            var velLen = Mathf.Abs(po.LinearVelocity.LengthSquared());
            var mass = po.body.Body.GetMass();
            var pow = velLen * mass;
            if(this.minPow < pow) {

                var otherFix = GetComponent<PhysicsObject>().GetOtherFixture(contact);
                if(!otherFix.IsSensor)
                {
                    PostSound(po, otherFix, pow);

                    // After a sound, ten Update calls must pass before another can play.
                    this.waitFrame = this.waitFrameMax;
                }
            }
        }
    }

	public virtual void PostSound(PhysicsObject po, FixtureB2D otherFix, float pow) {
		if(po.stockParam.recallData.isRecalling == true)
		{
			return;
		}

		// エフェクトの大きさを分ける
		if(po.GetComponent<CombineBase>()) {
			// Combined blocks choose a size switch by child count: 15 or more is LL, 6 to 14 is L,
			// 3 to 5 is M and fewer is S. Other objects use SS.
			int childAreaNum = po.transform.childCount;
			if(15 <= childAreaNum) {
				SoundManager.SetSwitch(AK.SWITCHES.CONTACTBOLOCKSIZE.GROUP, AK.SWITCHES.CONTACTBOLOCKSIZE.SWITCH.LL, po.gameObject);
			}
			else if(6 <= childAreaNum) {
				SoundManager.SetSwitch(AK.SWITCHES.CONTACTBOLOCKSIZE.GROUP, AK.SWITCHES.CONTACTBOLOCKSIZE.SWITCH.L, po.gameObject);
			}
			else if(3 <= childAreaNum) {
				SoundManager.SetSwitch(AK.SWITCHES.CONTACTBOLOCKSIZE.GROUP, AK.SWITCHES.CONTACTBOLOCKSIZE.SWITCH.M, po.gameObject);
			}
			else {
				SoundManager.SetSwitch(AK.SWITCHES.CONTACTBOLOCKSIZE.GROUP, AK.SWITCHES.CONTACTBOLOCKSIZE.SWITCH.S, po.gameObject);
			}
		}
		else {
			SoundManager.SetSwitch(AK.SWITCHES.CONTACTBOLOCKSIZE.GROUP, AK.SWITCHES.CONTACTBOLOCKSIZE.SWITCH.SS, po.gameObject);
		}


		// エフェクトのマテリアルを分ける
		uint mtbID = MaterialParam.GetWwiseMaterialID(po.materialParam.mainType);
		SoundManager.SetSwitch(AK.SWITCHES.LANDMATERIAL.GROUP, mtbID, po.gameObject);

		SoundManager.SetRTPCValue(AK.GAME_PARAMETERS.STRENGTHLEVEL, pow, po.gameObject);

		SoundManager.PosEvent(this.EventID, po.gameObject);
	}


}
