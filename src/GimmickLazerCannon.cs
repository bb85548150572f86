/*
 * Draws a laser that reflects off surfaces, recomputing its whole path every update from the
 * Cannon child's current angle. CalcBeamPath casts up to four 100-unit rays, each starting at the
 * previous hit and heading along the mirrored direction. SetLazerPath then shows one pooled beam
 * effect and hit effect per found segment and hides the rest. The pool built in
 * FieldObjectInitialize must therefore hold as many entries as the loop can produce.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Box2D;

/// <summary>
/// ギミック：レーザー発射 装置
/// </summary>
public class GimmickLazerCannon: FieldObjectBase{
    public struct PathData {
        public Vector3 startPos;
        public Vector3 dir;
        public Vector3 normal;
        public float length;
    }

    public struct LazerObject {
        public GameObject effect;
        public GameObject hitEffect;
        public GameObject scaleRoot;
    }


    /// <summary>
    /// Holds one beam and hit effect pair per possible segment, built once and reused every update.
    /// </summary>
    List<LazerObject> lazerEffect = new List<LazerObject>();

    private class BeamRayCast : b2RayCastCallback {
        private Vector2 rootPos;
        private Vector2 dir;
        private bool isContact = false;
        private float minLength;
        private float sqrMinLength;
        private Vector2 nextDir = new Vector2();
        private Vector2 contactPos = new Vector2();
        private Vector2 rayCastDir = new Vector2();

        private Vector2 normal = new Vector2();

        public BeamRayCast(Vector2 rootPos, Vector2 dir, float length) {
            this.rootPos = rootPos;
            this.dir = dir * length;
        }

        public override float ReportFixture(b2RayCastCallback context, b2Fixture fixture, b2Vec2 point, b2Vec2 normal, float fraction) {
            FixtureB2D fix = FixtureB2D.GetUserData(fixture);
            if (CheckContact(fix)) {
                Vector2 p = UtilB2D.ToVector2(point);
                Vector2 d = rootPos - p;
                float sqrLength = d.sqrMagnitude;
                // A hit no nearer than the best so far is skipped, so the closest qualifying
                // surface wins.
                if (sqrLength >= sqrMinLength)
                {
                    return 1;
                }
                sqrMinLength = sqrLength;
                minLength = d.magnitude;
                contactPos = p;
                this.normal = UtilB2D.ToVector2(normal).normalized;
                // Reflects the normalised cast direction about the normal, so the next ray leaves
                // the surface as if from a mirror.
                nextDir = CalcReflectVector(rayCastDir, this.normal);
                isContact = true;
            }
            return 1;
        }

        /// <summary>
        /// Counts only active, non-sensor fixtures in the land or falling-object categories.
        /// </summary>
        private static bool CheckContact(FixtureB2D fix) {
            return
                fix.Body.Body.IsActive() &&
                fix.Fixture.IsSensor() == false &&
                (
                    fix.PhysicsObject.CategoryBits == PhysicsObject.CollisionFilterType.LAND ||
                    fix.PhysicsObject.CategoryBits == PhysicsObject.CollisionFilterType.FALL_OBJ_GRP
                );
        }

        /// <summary>
        /// Uses the mirror formula front - 2(front·normal)normal with a unit normal; for example,
        /// front (0,1) against normal (0,-1) gives (0,-1).
        /// </summary>
        private Vector3 CalcReflectVector(Vector3 front,Vector3 normal) {
            return (front - 2 * Vector3.Dot(front,normal) * normal);
         }

        public bool GetNextDir(IBox2DManager manager,out float length,out Vector3 contactPos,out Vector3 nextDir,out Vector3 normal) {
            b2Vec2 p1 = new b2Vec2(rootPos.x, rootPos.y);
            b2Vec2 p2 = new b2Vec2(rootPos.x + dir.x, rootPos.y + dir.y);
            // Seeds the nearest distance with the full range squared (100 squared is 10000).
            sqrMinLength = dir.sqrMagnitude;
            rayCastDir = dir.normalized;
            manager.RayCast(this, p1, p2);
            length = minLength;
            nextDir = this.nextDir;
            contactPos = this.contactPos;
            normal = this.normal;
            return isContact;
        }
    }

    const float maxLazerLength = 100;

    GameObject cannonRoot;

    const int RefrectCount = 3;

    [NonSerialized]
    public int angle;

    public void SetAngle(int angle) {
        this.angle = angle;
        GetCannonRoot().transform.localEulerAngles = new Vector3(0,0,angle);
    }

    protected override void FieldObjectInitialize() {
        cannonRoot = GetCannonRoot();
        // The inclusive bound builds four pairs, matching the most segments CalcBeamPath can
        // return.
        for (int i = 0; i <= RefrectCount; i++) {
            LazerObject obj = new LazerObject();
            obj.effect = CreateLazerEffect();
            obj.hitEffect = CreateHitEffect();
            obj.scaleRoot = obj.effect.transform.FindChild("Yscale").gameObject;
            lazerEffect.Add(obj);
        }
        GameObject mz = CreateMuzzleEffect();
        mz.transform.parent = cannonRoot.transform.FindChild("LazerMachineMuzzle");
        mz.transform.transform.localPosition = Vector3.zero;
    }

    private GameObject GetCannonRoot() {
        return transform.FindChild("Cannon").gameObject;
    }

    private GameObject CreateLazerEffect() {
        GameObject effect = MainGamePersistData.Field.FieldEffectManager.GetEffect(
            "Prefabs/Effect/Gimmick/ge_lazer_o");
        effect.transform.parent = cannonRoot.transform;
        effect.transform.transform.localPosition = Vector3.zero;
        effect.transform.rotation = Quaternion.identity;
        effect.transform.localScale = new Vector3(1, 1, 1);
        return effect;
    }

    private GameObject CreateMuzzleEffect() {
        GameObject effect = MainGamePersistData.Field.FieldEffectManager.GetEffect(
            "Prefabs/Effect/Gimmick/ge_lazer_muzzle_o");
        effect.transform.parent = cannonRoot.transform;
        effect.transform.transform.localPosition = Vector3.zero;
        effect.transform.localRotation = Quaternion.identity;
        effect.transform.localScale = new Vector3(1, 1, 1);
        return effect;
    }

    private GameObject CreateHitEffect() {
        GameObject effect = MainGamePersistData.Field.FieldEffectManager.GetEffect(
            "Prefabs/Effect/Gimmick/ge_lazer_hit_o");
        // Parented to the gimmick root rather than the cannon; SetLazerPath places it in world
        // space anyway.
        effect.transform.parent = this.gameObject.transform;
        effect.transform.transform.localPosition = Vector3.zero;
        effect.transform.rotation = Quaternion.identity;
        effect.transform.localScale = new Vector3(1, 1, 1);
        return effect;
    }

    protected override void FieldObjectUpdate() {
        // Reapplied every update, so a new angle takes effect on the next frame.
        cannonRoot.transform.localEulerAngles = new Vector3(0,0,angle);
        Vector2 dir = GetBeamDir();
        List<PathData> pathData = CalcBeamPath(dir);
        SetLazerPath(pathData);
    }

    private void SetLazerPath(List<PathData> pathData) {
        // Shows exactly the first pathData.Count pairs and hides the rest before the visible ones
        // are placed.
        for(int i = 0; i <= RefrectCount;i++) {
            bool isActive = i < pathData.Count;
            lazerEffect[i].effect.gameObject.SetActive(isActive);
            lazerEffect[i].hitEffect.SetActive(isActive);
        }
        for (int i = 0; i < pathData.Count;i++ ) {
            SetLazerPath(i,pathData[i]);
        }
    }


    private List<PathData> CalcBeamPath(Vector2 dir) {
        List<PathData> pathList = new List<PathData>();
        Vector3 d = dir;
        Vector3 p = cannonRoot.transform.position;
        // Each pass casts from the last contact point along the reflected direction. A miss stops
        // the loop, so if the first ray hits nothing, no beam is drawn at all.
        for(int i =0;i <= RefrectCount;i++) {
            Vector3 nextDir;
            Vector3 front = d;
            BeamRayCast cast = new BeamRayCast(p, front, maxLazerLength);
            float length = 0;
            Vector3 n;
            Vector3 normal;
            // d receives the reflected direction and n the contact point, which become the next
            // ray's direction and start.
            if (cast.GetNextDir(MainGamePersistData.Field.Box2DManager, out length, out n, out d, out normal)) {
                PathData pathData = new PathData();
                pathData.startPos = p;
                pathData.length = length;
                pathData.dir = front;
                pathData.normal = normal;
                front = d;
                pathList.Add(pathData);
                p = n;
            } else break;
        }
        return pathList;
    }


    //ビームの向き
    private Vector2 GetBeamDir() {
        Vector2 val = new Vector2(0,1);
        val = cannonRoot.transform.rotation * val;
        return val;
    }


    public void SetLazerPath(int index,PathData data) {
        lazerEffect[index].effect.transform.position = data.startPos;
        // Computes a signed angle from up: Vector3.Angle is unsigned, so it is negated for
        // rightward directions. For example, (1,0) gives -90, which turns the effect's up axis
        // onto (1,0).
        float ang = Vector3.Angle(new Vector3(0,1,0),data.dir);
        if (data.dir.x > 0) ang *= -1f;
        lazerEffect[index].effect.transform.rotation = Quaternion.Euler(0,0,ang);
        // The Yscale child is stretched to the segment length.
        lazerEffect[index].scaleRoot.transform.localScale = new Vector3(1, data.length, 0);
        float ang2 = Vector3.Angle(new Vector3(0, 1, 0), data.normal);
        if (data.normal.x > 0) ang2 *= -1f;
        lazerEffect[index].hitEffect.transform.rotation = Quaternion.Euler(0, 0, ang2);
        // The hit effect sits at the segment end: the start plus the unit direction times the
        // length.
        lazerEffect[index].hitEffect.transform.position = data.startPos + data.dir.normalized * data.length;
    }
}
