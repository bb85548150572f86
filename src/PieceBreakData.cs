/*
 * Container pairing the piece combines and the physics objects produced by one block break; both
 * lists start empty.
 */
using UnityEngine;
using System.Collections.Generic;
using Box2D;

/*
 * PieceBreakData
 * 
 * ブロック破壊時のピースの情報
 */

public class PieceBreakData
{
    // 孤立してるピースの設定
    public List<PieceCombine> pieceCombineList = new List<PieceCombine>();
    public List<PhysicsObject> dropObjectList = new List<PhysicsObject>();
}
