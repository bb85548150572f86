/*
 * Plays the sound for locked landings. It keeps the base class's cooldown and strength check, but
 * posts the lock-landing event instead. It spawns a size-based effect on the first qualifying
 * contact only and runs the callback on every qualifying contact.
 */
using UnityEngine;

public class ContactSoundEffectLock : ContactSoundEffect
{
	private System.Action	OnContact;

	private Stock.Size		size = Stock.Size.S;



	private bool			isFirst = true;

	public static void AddContactSELock(GameObject obj, Stock.Size size, System.Action OnContact) {
		ContactSoundEffectLock comp = obj.AddComponent<ContactSoundEffectLock>();
		comp.size = size;
		comp.SetOnContact(OnContact);


        PhysicsObject physicsObject = obj.GetComponent<PhysicsObject>();
        if(physicsObject.IsPhysicsInitialized == true) {
            ContactSoundEffect.DropPiecePhysicsObjectOnInitialized(physicsObject);
        }
        else {
            physicsObject.OnInitialized += ContactSoundEffect.DropPiecePhysicsObjectOnInitialized;
        }
	}

	private void SetOnContact(System.Action OnContact) {
		this.OnContact = OnContact;
	}


	public override void PostSound(PhysicsObject po, FixtureB2D otherFix, float pow) {
		// Contacts with objects in the PLAYER category produce nothing, not even the callback. The
		// material switch comes from the other object rather than this one.
		if(otherFix.PhysicsObject.CategoryBits != PhysicsObject.CollisionFilterType.PLAYER)
		{
			SoundManager.SetSwitch(size, po.gameObject);
			SoundManager.SetSwitch(otherFix.PhysicsObject.materialParam.mainType, po.gameObject);

			SoundManager.SetRTPCValue(AK.GAME_PARAMETERS.STRENGTHLEVEL, pow, po.gameObject);

			SoundManager.PosEvent(AK.EVENTS.PLAY_SE_PLAYER_LOCKLANDING, po.gameObject);

			if(isFirst)
			{
				isFirst = false;

				// Picks the S, M or L effect according to the stored size.
				var effID = Stock.SelectFromSize(size,  	GameControlEffectManager.EffectID.LockContactS,
								  							GameControlEffectManager.EffectID.LockContactM,
								  							GameControlEffectManager.EffectID.LockContactL);

				MainGamePersistData.GameControlEffect.SetEffect(effID);
			}

			OnContact();
		}
	}
}
