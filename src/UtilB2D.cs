using UnityEngine;
using Box2D;

namespace Box2D
{
    /// <summary>
    /// Conversions between Unity's vectors and b2Vec2, and b2Vec2 arithmetic; every result is a new b2Vec2.
    /// </summary>
    public static class UtilB2D
    {
        public static b2Vec2 ToB2Vec2(Vector2 v)
        {
            return new b2Vec2(v.x, v.y);
        }

        public static Vector2 ToVector2(b2Vec2 v)
        {
            return new Vector2(v.x, v.y);
        }

        public static b2Vec2 Add(b2Vec2 a, b2Vec2 b)
        {
            return new b2Vec2(a.x + b.x, a.y + b.y);
        }

        public static b2Vec2 Add(b2Vec2 a, Vector2 b)
        {
            return new b2Vec2(a.x + b.x, a.y + b.y);
        }

        public static b2Vec2 Sub(b2Vec2 a, b2Vec2 b)
        {
            return new b2Vec2(a.x - b.x, a.y - b.y);
        }

        public static b2Vec2 Mul(b2Vec2 a, float s)
        {
            return new b2Vec2(a.x * s, a.y * s);
        }

        // Compares by value (object.Equals would compare the wrappers).
        public static bool Equals(b2Vec2 a, b2Vec2 b)
        {
            return a.x == b.x && a.y == b.y;
        }
    }
}

/// <summary>
/// The extension forms of UtilB2D, outside namespace Box2D because files without "using Box2D" call them too.
/// </summary>
public static class UtilB2DExtension
{
    public static b2Vec2 ToB2Vec2(this Vector2 v)
    {
        return UtilB2D.ToB2Vec2(v);
    }

    public static b2Vec2 ToB2Vec2(this Vector3 v)
    {
        return UtilB2D.ToB2Vec2(v);
    }

    public static Vector2 ToVector2(this b2Vec2 v)
    {
        return UtilB2D.ToVector2(v);
    }

    public static b2Vec2 Sub(this b2Vec2 a, b2Vec2 b)
    {
        return UtilB2D.Sub(a, b);
    }

    public static b2Vec2 Mul(this b2Vec2 a, float s)
    {
        return UtilB2D.Mul(a, s);
    }
}
