namespace Box2D {
    using System;

    /// <summary>
    /// Every member is static and forwards to the native library, so an instance of this class
    /// carries no state.
    /// </summary>
    public class Box2D {
        public Box2D() {
        }

  /// <summary>
  /// These readonly fields are read from the native library once, when the type is first touched. A
  /// native failure there surfaces as a TypeInitializationException, and later changes on the
  /// native side are not seen here.
  /// </summary>
  public static readonly double b2_pi = Box2DPINVOKE.b2_pi_get();
  public static readonly int b2_maxManifoldPoints = Box2DPINVOKE.b2_maxManifoldPoints_get();
  public static readonly int b2_maxPolygonVertices = Box2DPINVOKE.b2_maxPolygonVertices_get();
  public static readonly double b2_aabbExtension = Box2DPINVOKE.b2_aabbExtension_get();
  public static readonly double b2_aabbMultiplier = Box2DPINVOKE.b2_aabbMultiplier_get();
  public static readonly double b2_linearSlop = Box2DPINVOKE.b2_linearSlop_get();
  public static readonly double b2_angularSlop = Box2DPINVOKE.b2_angularSlop_get();
  public static readonly double b2_polygonRadius = Box2DPINVOKE.b2_polygonRadius_get();
  public static readonly int b2_maxSubSteps = Box2DPINVOKE.b2_maxSubSteps_get();
  public static readonly int b2_maxTOIContacts = Box2DPINVOKE.b2_maxTOIContacts_get();
  public static readonly double b2_velocityThreshold = Box2DPINVOKE.b2_velocityThreshold_get();
  public static readonly double b2_maxLinearCorrection = Box2DPINVOKE.b2_maxLinearCorrection_get();
  public static readonly double b2_maxAngularCorrection = Box2DPINVOKE.b2_maxAngularCorrection_get();
  public static readonly double b2_maxTranslation = Box2DPINVOKE.b2_maxTranslation_get();
  /// <summary>
  /// This is the square of b2_maxTranslation, so a step can be compared against it without a square
  /// root. For example, a limit of 2 gives 4.
  /// </summary>
  public static readonly double b2_maxTranslationSquared = Box2DPINVOKE.b2_maxTranslationSquared_get();
  public static readonly double b2_maxRotation = Box2DPINVOKE.b2_maxRotation_get();
  public static readonly double b2_maxRotationSquared = Box2DPINVOKE.b2_maxRotationSquared_get();
  public static readonly double b2_baumgarte = Box2DPINVOKE.b2_baumgarte_get();
  public static readonly double b2_toiBaugarte = Box2DPINVOKE.b2_toiBaugarte_get();
  public static readonly double b2_timeToSleep = Box2DPINVOKE.b2_timeToSleep_get();
  public static readonly double b2_linearSleepTolerance = Box2DPINVOKE.b2_linearSleepTolerance_get();
  public static readonly double b2_angularSleepTolerance = Box2DPINVOKE.b2_angularSleepTolerance_get();
  public static readonly int b2_nullNode = Box2DPINVOKE.b2_nullNode_get();

  /// <summary>
  /// Memory from b2Alloc belongs to the native allocator, so it must be released with b2Free and
  /// not with a managed or other native free.
  /// </summary>
  public static IntPtr b2Alloc(int size) {
    IntPtr ret = Box2DPINVOKE.b2Alloc(size);
    return ret;
  }

  public static void b2Free(System.IntPtr mem) {
    Box2DPINVOKE.b2Free(mem);
  }

  public static void b2Log(string arg0) {
    Box2DPINVOKE.b2Log(arg0);
  }

  /// <summary>
  /// The getter wraps the native global with ownership false, so dropping the wrapper never frees
  /// it. It returns null if the native pointer is zero. The setter overwrites the native global
  /// itself.
  /// </summary>
  public static b2Version b2_version {
    set {
      Box2DPINVOKE.b2_version_set(b2Version.getCPtr(value));
    } 
    get {
      IntPtr cPtr = Box2DPINVOKE.b2_version_get();
      b2Version ret = (cPtr == IntPtr.Zero) ? null : new b2Version(cPtr, false);
      return ret;
    } 
  }

  /// <summary>
  /// This returns false for NaN and infinity, so it can screen values before they reach the solver.
  /// </summary>
  public static bool b2IsValid(float x) {
    bool ret = Box2DPINVOKE.b2IsValid(x);
    return ret;
  }

  /// <summary>
  /// The result approximates 1/sqrt(x) and is not bit-exact with 1f / Math.Sqrt(x).
  /// </summary>
  public static float b2InvSqrt(float x) {
    float ret = Box2DPINVOKE.b2InvSqrt(x);
    return ret;
  }

  /// <summary>
  /// This wraps the native constant without taking ownership. The ownership flag false means the
  /// wrapper never frees it.
  /// </summary>
  public static b2Vec2 b2Vec2_zero {
    get {
      IntPtr cPtr = Box2DPINVOKE.b2Vec2_zero_get();
      b2Vec2 ret = (cPtr == IntPtr.Zero) ? null : new b2Vec2(cPtr, false);
      return ret;
    } 
  }

  /// <summary>
  /// Native code may record an error instead of throwing across the boundary. The Pending check
  /// rethrows it here, so it must stay after the call and before any use of ret.
  /// </summary>
  public static float b2Dot(b2Vec2 a, b2Vec2 b) {
    float ret = Box2DPINVOKE.b2Dot__SWIG_0(b2Vec2.getCPtr(a), b2Vec2.getCPtr(b));
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// This is the scalar z of the 3D cross product, a.x*b.y - a.y*b.x. For example, (1,0) x (0,1) =
  /// 1.
  /// </summary>
  public static float b2Cross(b2Vec2 a, b2Vec2 b) {
    float ret = Box2DPINVOKE.b2Cross__SWIG_0(b2Vec2.getCPtr(a), b2Vec2.getCPtr(b));
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Argument order flips the sign. With a=(1,0) and s=2, b2Cross(a, s) gives (0,-2) while
  /// b2Cross(s, a) gives (0,2).
  /// </summary>
  public static b2Vec2 b2Cross(b2Vec2 a, float s) {
    // The flag true makes the wrapper own the fresh native copy, so the result is independent of a
    // and s.
    b2Vec2 ret = new b2Vec2(Box2DPINVOKE.b2Cross__SWIG_1(b2Vec2.getCPtr(a), s), true);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static b2Vec2 b2Cross(float s, b2Vec2 a) {
    b2Vec2 ret = new b2Vec2(Box2DPINVOKE.b2Cross__SWIG_2(s, b2Vec2.getCPtr(a)), true);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static b2Vec2 b2Mul(b2Mat22 A, b2Vec2 v) {
    b2Vec2 ret = new b2Vec2(Box2DPINVOKE.b2Mul__SWIG_0(b2Mat22.getCPtr(A), b2Vec2.getCPtr(v)), true);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// This multiplies by the transpose. For a rotation matrix that is the inverse, which maps back
  /// into the frame.
  /// </summary>
  public static b2Vec2 b2MulT(b2Mat22 A, b2Vec2 v) {
    b2Vec2 ret = new b2Vec2(Box2DPINVOKE.b2MulT__SWIG_0(b2Mat22.getCPtr(A), b2Vec2.getCPtr(v)), true);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static float b2Distance(b2Vec2 a, b2Vec2 b) {
    float ret = Box2DPINVOKE.b2Distance__SWIG_0(b2Vec2.getCPtr(a), b2Vec2.getCPtr(b));
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// This skips the square root, so compare it with squared thresholds. Points (0,0) and (3,4) give
  /// 25, while b2Distance gives 5.
  /// </summary>
  public static float b2DistanceSquared(b2Vec2 a, b2Vec2 b) {
    float ret = Box2DPINVOKE.b2DistanceSquared(b2Vec2.getCPtr(a), b2Vec2.getCPtr(b));
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static float b2Dot(b2Vec3 a, b2Vec3 b) {
    float ret = Box2DPINVOKE.b2Dot__SWIG_1(b2Vec3.getCPtr(a), b2Vec3.getCPtr(b));
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static b2Vec3 b2Cross(b2Vec3 a, b2Vec3 b) {
    b2Vec3 ret = new b2Vec3(Box2DPINVOKE.b2Cross__SWIG_3(b2Vec3.getCPtr(a), b2Vec3.getCPtr(b)), true);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static b2Mat22 b2Mul(b2Mat22 A, b2Mat22 B) {
    b2Mat22 ret = new b2Mat22(Box2DPINVOKE.b2Mul__SWIG_1(b2Mat22.getCPtr(A), b2Mat22.getCPtr(B)), true);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static b2Mat22 b2MulT(b2Mat22 A, b2Mat22 B) {
    b2Mat22 ret = new b2Mat22(Box2DPINVOKE.b2MulT__SWIG_1(b2Mat22.getCPtr(A), b2Mat22.getCPtr(B)), true);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static b2Vec3 b2Mul(b2Mat33 A, b2Vec3 v) {
    b2Vec3 ret = new b2Vec3(Box2DPINVOKE.b2Mul__SWIG_2(b2Mat33.getCPtr(A), b2Vec3.getCPtr(v)), true);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static b2Vec2 b2Mul22(b2Mat33 A, b2Vec2 v) {
    b2Vec2 ret = new b2Vec2(Box2DPINVOKE.b2Mul22(b2Mat33.getCPtr(A), b2Vec2.getCPtr(v)), true);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static b2Rot b2Mul(b2Rot q, b2Rot r) {
    b2Rot ret = new b2Rot(Box2DPINVOKE.b2Mul__SWIG_3(b2Rot.getCPtr(q), b2Rot.getCPtr(r)), true);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// This computes the inverse of q applied to r, so b2MulT(q, q) yields the identity rotation.
  /// </summary>
  public static b2Rot b2MulT(b2Rot q, b2Rot r) {
    b2Rot ret = new b2Rot(Box2DPINVOKE.b2MulT__SWIG_2(b2Rot.getCPtr(q), b2Rot.getCPtr(r)), true);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static b2Vec2 b2Mul(b2Rot q, b2Vec2 v) {
    b2Vec2 ret = new b2Vec2(Box2DPINVOKE.b2Mul__SWIG_4(b2Rot.getCPtr(q), b2Vec2.getCPtr(v)), true);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static b2Vec2 b2MulT(b2Rot q, b2Vec2 v) {
    b2Vec2 ret = new b2Vec2(Box2DPINVOKE.b2MulT__SWIG_3(b2Rot.getCPtr(q), b2Vec2.getCPtr(v)), true);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static b2Vec2 b2Mul(b2Transform T, b2Vec2 v) {
    b2Vec2 ret = new b2Vec2(Box2DPINVOKE.b2Mul__SWIG_5(b2Transform.getCPtr(T), b2Vec2.getCPtr(v)), true);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// This maps a world point into T's local frame and undoes b2Mul(T, v).
  /// </summary>
  public static b2Vec2 b2MulT(b2Transform T, b2Vec2 v) {
    b2Vec2 ret = new b2Vec2(Box2DPINVOKE.b2MulT__SWIG_4(b2Transform.getCPtr(T), b2Vec2.getCPtr(v)), true);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static b2Transform b2Mul(b2Transform A, b2Transform B) {
    b2Transform ret = new b2Transform(Box2DPINVOKE.b2Mul__SWIG_6(b2Transform.getCPtr(A), b2Transform.getCPtr(B)), true);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The result is the inverse of A composed with B, which expresses B relative to A.
  /// </summary>
  public static b2Transform b2MulT(b2Transform A, b2Transform B) {
    b2Transform ret = new b2Transform(Box2DPINVOKE.b2MulT__SWIG_5(b2Transform.getCPtr(A), b2Transform.getCPtr(B)), true);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static b2Vec2 b2Abs(b2Vec2 a) {
    b2Vec2 ret = new b2Vec2(Box2DPINVOKE.b2Abs__SWIG_1(b2Vec2.getCPtr(a)), true);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static b2Mat22 b2Abs(b2Mat22 A) {
    b2Mat22 ret = new b2Mat22(Box2DPINVOKE.b2Abs__SWIG_2(b2Mat22.getCPtr(A)), true);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static b2Vec2 b2Min(b2Vec2 a, b2Vec2 b) {
    b2Vec2 ret = new b2Vec2(Box2DPINVOKE.b2Min(b2Vec2.getCPtr(a), b2Vec2.getCPtr(b)), true);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static b2Vec2 b2Max(b2Vec2 a, b2Vec2 b) {
    b2Vec2 ret = new b2Vec2(Box2DPINVOKE.b2Max(b2Vec2.getCPtr(a), b2Vec2.getCPtr(b)), true);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Clamping is per component, so low must not exceed high in either axis.
  /// </summary>
  public static b2Vec2 b2Clamp(b2Vec2 a, b2Vec2 low, b2Vec2 high) {
    b2Vec2 ret = new b2Vec2(Box2DPINVOKE.b2Clamp(b2Vec2.getCPtr(a), b2Vec2.getCPtr(low), b2Vec2.getCPtr(high)), true);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// For example, 5 gives 8.
  /// </summary>
  public static uint b2NextPowerOfTwo(uint x) {
    uint ret = Box2DPINVOKE.b2NextPowerOfTwo(x);
    return ret;
  }

  public static bool b2IsPowerOfTwo(uint x) {
    bool ret = Box2DPINVOKE.b2IsPowerOfTwo(x);
    return ret;
  }

  /// <summary>
  /// Unlike the readonly fields above, these properties query the native side on every access.
  /// </summary>
  public static int b2_chunkSize {
    get {
      int ret = Box2DPINVOKE.b2_chunkSize_get();
      return ret;
    } 
  }

  public static int b2_maxBlockSize {
    get {
      int ret = Box2DPINVOKE.b2_maxBlockSize_get();
      return ret;
    } 
  }

  public static int b2_blockSizes {
    get {
      int ret = Box2DPINVOKE.b2_blockSizes_get();
      return ret;
    } 
  }

  public static int b2_chunkArrayIncrement {
    get {
      int ret = Box2DPINVOKE.b2_chunkArrayIncrement_get();
      return ret;
    } 
  }

  public static byte b2_nullFeature {
    get {
      byte ret = Box2DPINVOKE.b2_nullFeature_get();
      return ret;
    } 
  }

  /// <summary>
  /// Each state array must hold b2_maxManifoldPoints entries. Slots are compared between the
  /// manifold of the previous step and that of the current step.
  /// </summary>
  public static void b2GetPointStates(SWIGTYPE_p_b2PointState state1, SWIGTYPE_p_b2PointState state2, b2Manifold manifold1, b2Manifold manifold2) {
    Box2DPINVOKE.b2GetPointStates(SWIGTYPE_p_b2PointState.getCPtr(state1), SWIGTYPE_p_b2PointState.getCPtr(state2), b2Manifold.getCPtr(manifold1), b2Manifold.getCPtr(manifold2));
  }

  /// <summary>
  /// The result is written into manifold and nothing is returned. When the shapes do not touch, its
  /// point count is left at zero. Each transform places the shape that follows it.
  /// </summary>
  public static void b2CollideCircles(b2Manifold manifold, b2CircleShape circleA, b2Transform xfA, b2CircleShape circleB, b2Transform xfB) {
    Box2DPINVOKE.b2CollideCircles(b2Manifold.getCPtr(manifold), b2CircleShape.getCPtr(circleA), b2Transform.getCPtr(xfA), b2CircleShape.getCPtr(circleB), b2Transform.getCPtr(xfB));
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
  }

  public static void b2CollidePolygonAndCircle(b2Manifold manifold, b2PolygonShape polygonA, b2Transform xfA, b2CircleShape circleB, b2Transform xfB) {
    Box2DPINVOKE.b2CollidePolygonAndCircle(b2Manifold.getCPtr(manifold), b2PolygonShape.getCPtr(polygonA), b2Transform.getCPtr(xfA), b2CircleShape.getCPtr(circleB), b2Transform.getCPtr(xfB));
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
  }

  public static void b2CollidePolygons(b2Manifold manifold, b2PolygonShape polygonA, b2Transform xfA, b2PolygonShape polygonB, b2Transform xfB) {
    Box2DPINVOKE.b2CollidePolygons(b2Manifold.getCPtr(manifold), b2PolygonShape.getCPtr(polygonA), b2Transform.getCPtr(xfA), b2PolygonShape.getCPtr(polygonB), b2Transform.getCPtr(xfB));
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
  }

  public static void b2CollideEdgeAndCircle(b2Manifold manifold, b2EdgeShape polygonA, b2Transform xfA, b2CircleShape circleB, b2Transform xfB) {
    Box2DPINVOKE.b2CollideEdgeAndCircle(b2Manifold.getCPtr(manifold), b2EdgeShape.getCPtr(polygonA), b2Transform.getCPtr(xfA), b2CircleShape.getCPtr(circleB), b2Transform.getCPtr(xfB));
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
  }

  public static void b2CollideEdgeAndPolygon(b2Manifold manifold, b2EdgeShape edgeA, b2Transform xfA, b2PolygonShape circleB, b2Transform xfB) {
    Box2DPINVOKE.b2CollideEdgeAndPolygon(b2Manifold.getCPtr(manifold), b2EdgeShape.getCPtr(edgeA), b2Transform.getCPtr(xfA), b2PolygonShape.getCPtr(circleB), b2Transform.getCPtr(xfB));
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// vOut and vIn are treated as two-vertex arrays. The return value is how many of vOut were
  /// filled, from 0 to 2.
  /// </summary>
  public static int b2ClipSegmentToLine(b2ClipVertex vOut, b2ClipVertex vIn, b2Vec2 normal, float offset, int vertexIndexA) {
    int ret = Box2DPINVOKE.b2ClipSegmentToLine(b2ClipVertex.getCPtr(vOut), b2ClipVertex.getCPtr(vIn), b2Vec2.getCPtr(normal), offset, vertexIndexA);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// indexA and indexB pick the child primitive of each shape. Shapes with a single child use 0.
  /// </summary>
  public static bool b2TestOverlap(b2Shape shapeA, int indexA, b2Shape shapeB, int indexB, b2Transform xfA, b2Transform xfB) {
    bool ret = Box2DPINVOKE.b2TestOverlap__SWIG_0(b2Shape.getCPtr(shapeA), indexA, b2Shape.getCPtr(shapeB), indexB, b2Transform.getCPtr(xfA), b2Transform.getCPtr(xfB));
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Boxes that only touch at an edge count as overlapping.
  /// </summary>
  public static bool b2TestOverlap(b2AABB a, b2AABB b) {
    bool ret = Box2DPINVOKE.b2TestOverlap__SWIG_1(b2AABB.getCPtr(a), b2AABB.getCPtr(b));
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static bool b2PairLessThan(b2Pair pair1, b2Pair pair2) {
    bool ret = Box2DPINVOKE.b2PairLessThan(b2Pair.getCPtr(pair1), b2Pair.getCPtr(pair2));
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The cache warm-starts the search between calls. Its count must be set to 0 before the first
  /// query of a pair, or stale vertices are reused.
  /// </summary>
  public static void b2Distance(b2DistanceOutput output, b2SimplexCache cache, b2DistanceInput input) {
    Box2DPINVOKE.b2Distance__SWIG_1(b2DistanceOutput.getCPtr(output), b2SimplexCache.getCPtr(cache), b2DistanceInput.getCPtr(input));
  }

  /// <summary>
  /// The result state and the fraction of the sweep reached come back in output.
  /// </summary>
  public static void b2TimeOfImpact(b2TOIOutput output, b2TOIInput input) {
    Box2DPINVOKE.b2TimeOfImpact(b2TOIOutput.getCPtr(output), b2TOIInput.getCPtr(input));
  }

  public static int b2_stackSize {
    get {
      int ret = Box2DPINVOKE.b2_stackSize_get();
      return ret;
    } 
  }

  public static int b2_maxStackEntries {
    get {
      int ret = Box2DPINVOKE.b2_maxStackEntries_get();
      return ret;
    } 
  }

  /// <summary>
  /// The result is the geometric mean sqrt(f1*f2). For example, 0.25 and 1 give 0.5, and a zero on
  /// either side gives zero friction.
  /// </summary>
  public static float b2MixFriction(float friction1, float friction2) {
    float ret = Box2DPINVOKE.b2MixFriction(friction1, friction2);
    return ret;
  }

  /// <summary>
  /// The larger value wins, so 0.2 and 0.6 give 0.6 and one bouncy body makes the contact bouncy.
  /// </summary>
  public static float b2MixRestitution(float restitution1, float restitution2) {
    float ret = Box2DPINVOKE.b2MixRestitution(restitution1, restitution2);
    return ret;
  }

  public static float b2_minPulleyLength {
    get {
      float ret = Box2DPINVOKE.b2_minPulleyLength_get();
      return ret;
    } 
  }
    }
}
