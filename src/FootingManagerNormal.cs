using UnityEngine;

public partial class FootingManager {
	/// <summary>
	/// The manifold's normal, normalized; false when it has no length.
	/// </summary>
	static bool GetNormalizeNormal(Box2D.b2WorldManifold worldManifold, out Vector2 normal) {
		Box2D.b2Vec2 b2Normal = worldManifold.normal;
		bool result = NormalizeNormal(b2Normal);
		normal = new Vector2(b2Normal.x, b2Normal.y);
		return result;
	}
}
