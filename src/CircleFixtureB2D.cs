/*
 * Circle fixture that holds a radius, with an editor gizmo that draws the circle for the selected
 * object.
 */
using Box2D;
using UnityEngine;

/// <summary>
/// 円の衝突判定を持つフィクスチャ
/// </summary>
public class CircleFixtureB2D : FixtureB2D
{
    [SerializeField]
    private float radius = 0.5f;

    public float Radius
    {
        get { return radius; }
        set { radius = value; }
    }

	//エディタ用・・・FixtureB2Dに本来書くべきだが仕方なくここに書いてある
    void OnDrawGizmosSelected()
    {
        Gizmos.matrix = Matrix4x4.identity;
        Gizmos.color = GetGizmoColor();
        BodyB2D body = gameObject.GetComponent<BodyB2D>();
        // Before the Box2D body exists the circle is placed from the Unity transform, and after
        // that from the body's position and angle. Center is rotated by the z angle in both cases,
        // e.g. center (1,0) at 90 degrees is drawn at offset (0,1).
        if (body == null || body.Body == null)
        {
            Vector3 offset = Center;
            offset = Quaternion.Euler(0, 0, transform.rotation.eulerAngles.z) * offset;
            Gizmos.DrawWireSphere(transform.position + new Vector3(offset.x, offset.y), radius);
        }
        else
        {
            var b2body = body.Body;
            Vector3 offset = Center;
            offset = Quaternion.Euler(0, 0, b2body.GetAngle() * Mathf.Rad2Deg) * offset;
            Gizmos.DrawWireSphere(UtilB2D.ToVector2(b2body.GetPosition()) + new Vector2(offset.x, offset.y),
                radius);
        }
    }
}
