/*
 * Releases a block piece into free fall. It makes the body dynamic and unanchored, sets the
 * falling collision filter and marks nanomachine pieces as sticking. It then applies an optional
 * DropForce, detaches the piece from its parent and fires the piece's drop callback. Tiled pieces
 * spawn a break effect, and a positive nanoCount spawns skill chip effects in story mode.
 */
using UnityEngine;

public class DropPieceObject {
    /// <summary>
    /// Size of one grouped skill chip effect, and the count at which grouping starts.
    /// </summary>
    private const int nanoBigCount = 20;

    public static void DropPiece( GameObject obj, DropForce froce, int nanoCount = 0 ) {
		PhysicsObject physObj = obj.GetComponent<PhysicsObject>();
		BodyB2D body = physObj.body;

		body.BodyType = Box2D.b2BodyType.b2_dynamicBody;
		physObj.dropPieceParam.isAnchor = false;
            physObj.SetCollisionFilterType( PhysicsObject.CollisionFilterType.FALL_OBJ );

        if ( physObj.dropPieceParam.isNanomachine ) {
            physObj.stockParam.nanomachine.IsSticking = true;
            // Only the children of the first child transform are marked as sticking.
            if ( obj.transform.childCount > 0 ) {
                foreach ( Transform child in obj.transform.GetChild( 0 ) ) {
                    PhysicsObject childObj = child.GetComponent<PhysicsObject>();
                    childObj.stockParam.nanomachine.IsSticking = true;
                }
            }
        }

		if ( froce != null ) froce.ApplyForce( physObj );
		// The body is enabled only after the force is set, and the piece is then unparented so it
		// no longer moves with its holder.
		body.enabled = true;
		obj.transform.parent = null;

		physObj.CallOnDropPieceEvent();

        TileResourceHeader resHeader = obj.GetComponent<TileResourceHeader>();
        if ( resHeader ) {
            // Stays "pumice" unless the piece has a "Pieces" child, in which case the name comes
            // from the tile's main material type.
            string effectname = "pumice";
            Transform pieces = obj.transform.FindChild( "Pieces" );
            if ( pieces ) {
                effectname = MaterialParam.GetBreakEffectType( resHeader.mainType );
            }
            MainGamePersistData.Field.FieldEffectManager.GetEffect( "Prefabs/Effect/Field/fe_block_break_" + effectname + "_o", obj.transform.position, Quaternion.identity );
        }

        if ( nanoCount > 0 ) SetSkillChipEffect( obj, nanoCount );
	}

    public static void SetSkillChipEffect( GameObject obj, int nanoCount ) {
        SetSkillChipEffect( obj.transform.position, nanoCount );
    }

    public static void SetSkillChipEffect( Vector3 pos, int nanoCount ) {
        // Chip effects are spawned only in Story mode.
        if ( MainGamePersistData.MainGameProcess.MainGameMode != MainGameProcess.Mode.Story ) return;
        // At 20 or more, chips are grouped: 45 gives effects of 20, 20 and 5 with indexes 0, 1 and
        // 2. Below 20, each chip gets its own effect of 1, so 7 gives indexes 0 to 6.
        if ( nanoCount >= nanoBigCount ) {
            int tmpNano = nanoCount;
            int loopc = 0;
            while ( tmpNano > 0 ) {
                new SkillChipGetEffect( pos, loopc, ( tmpNano >= nanoBigCount ) ? nanoBigCount : tmpNano );
                tmpNano -= nanoBigCount;
                loopc++;
            }
        } else {
            for ( int loop = 0; loop < nanoCount; loop++ ) new SkillChipGetEffect( pos, loop, 1 );
        }
    }
}

/// <summary>
/// Per-piece flags read when a piece is dropped; isAnchor is cleared by DropPiece.
/// </summary>
[System.Serializable]
public class DropPieceObjectParam {
	public bool isNanomachine;
	public bool isAnchor;
    public bool isPlayerThrough;
    public bool isSkillChipOption;
    public bool isSkillChipRandom;
}
