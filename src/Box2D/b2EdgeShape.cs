namespace Box2D {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// This class holds its own handle to the derived native object, while the base class holds the
/// upcast pointer to the same object.
/// </summary>
public class b2EdgeShape : b2Shape {
  private HandleRef swigCPtr;

  /// <summary>
  /// The pointer is upcast natively before reaching the base, since the b2Shape part need not sit
  /// at the same address.
  /// </summary>
  internal b2EdgeShape(IntPtr cPtr, bool cMemoryOwn) : base(Box2DPINVOKE.b2EdgeShape_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public b2EdgeShape() : this(Box2DPINVOKE.new_b2EdgeShape(), true) {
  }

  internal static new HandleRef getCPtr(b2EdgeShape obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2EdgeShape() {
    Dispose();
  }

  /// <summary>
  /// Order matters. Ownership is cleared and the object deleted through the edge deleter first.
  /// base.Dispose then sees swigCMemOwn false and only zeroes its own handle instead of deleting
  /// again.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2EdgeShape(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public void Set(b2Vec2 v1, b2Vec2 v2) {
    Box2DPINVOKE.b2EdgeShape_Set(swigCPtr, b2Vec2.getCPtr(v1), b2Vec2.getCPtr(v2));
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The copy comes back as a plain b2Shape that does not own it. Its memory belongs to the given
  /// allocator, so this wrapper never frees it. Use GetShape to treat it as an edge.
  /// </summary>
  public override b2Shape Clone(b2BlockAllocator allocator) {
    IntPtr cPtr = Box2DPINVOKE.b2EdgeShape_Clone(swigCPtr, b2BlockAllocator.getCPtr(allocator));
    b2Shape ret = (cPtr == IntPtr.Zero) ? null : new b2Shape(cPtr, false);
    return ret;
  }

  /// <summary>
  /// An edge has exactly one child, so childIndex for RayCast and ComputeAABB is 0.
  /// </summary>
  public override int GetChildCount() {
    int ret = Box2DPINVOKE.b2EdgeShape_GetChildCount(swigCPtr);
    return ret;
  }

  public override bool TestPoint(b2Transform transform, b2Vec2 p) {
    bool ret = Box2DPINVOKE.b2EdgeShape_TestPoint(swigCPtr, b2Transform.getCPtr(transform), b2Vec2.getCPtr(p));
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public override bool RayCast(b2RayCastOutput output, b2RayCastInput input, b2Transform transform, int childIndex) {
    bool ret = Box2DPINVOKE.b2EdgeShape_RayCast(swigCPtr, b2RayCastOutput.getCPtr(output), b2RayCastInput.getCPtr(input), b2Transform.getCPtr(transform), childIndex);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public override void ComputeAABB(b2AABB aabb, b2Transform transform, int childIndex) {
    Box2DPINVOKE.b2EdgeShape_ComputeAABB(swigCPtr, b2AABB.getCPtr(aabb), b2Transform.getCPtr(transform), childIndex);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// An edge has no area, so the mass comes out zero for any density.
  /// </summary>
  public override void ComputeMass(b2MassData massData, float density) {
    Box2DPINVOKE.b2EdgeShape_ComputeMass(swigCPtr, b2MassData.getCPtr(massData), density);
  }

  public b2Vec2 m_vertex1 {
    set {
      Box2DPINVOKE.b2EdgeShape_m_vertex1_set(swigCPtr, b2Vec2.getCPtr(value));
    } 
    get {
      IntPtr cPtr = Box2DPINVOKE.b2EdgeShape_m_vertex1_get(swigCPtr);
      b2Vec2 ret = (cPtr == IntPtr.Zero) ? null : new b2Vec2(cPtr, false);
      return ret;
    } 
  }

  public b2Vec2 m_vertex2 {
    set {
      Box2DPINVOKE.b2EdgeShape_m_vertex2_set(swigCPtr, b2Vec2.getCPtr(value));
    } 
    get {
      IntPtr cPtr = Box2DPINVOKE.b2EdgeShape_m_vertex2_get(swigCPtr);
      b2Vec2 ret = (cPtr == IntPtr.Zero) ? null : new b2Vec2(cPtr, false);
      return ret;
    } 
  }

  /// <summary>
  /// m_vertex0 and m_vertex3 are the neighbours before vertex1 and after vertex2. They only affect
  /// collision when m_hasVertex0 or m_hasVertex3 is true.
  /// </summary>
  public b2Vec2 m_vertex0 {
    set {
      Box2DPINVOKE.b2EdgeShape_m_vertex0_set(swigCPtr, b2Vec2.getCPtr(value));
    } 
    get {
      IntPtr cPtr = Box2DPINVOKE.b2EdgeShape_m_vertex0_get(swigCPtr);
      b2Vec2 ret = (cPtr == IntPtr.Zero) ? null : new b2Vec2(cPtr, false);
      return ret;
    } 
  }

  public b2Vec2 m_vertex3 {
    set {
      Box2DPINVOKE.b2EdgeShape_m_vertex3_set(swigCPtr, b2Vec2.getCPtr(value));
    } 
    get {
      IntPtr cPtr = Box2DPINVOKE.b2EdgeShape_m_vertex3_get(swigCPtr);
      b2Vec2 ret = (cPtr == IntPtr.Zero) ? null : new b2Vec2(cPtr, false);
      return ret;
    } 
  }

  public bool m_hasVertex0 {
    set {
      Box2DPINVOKE.b2EdgeShape_m_hasVertex0_set(swigCPtr, value);
    } 
    get {
      bool ret = Box2DPINVOKE.b2EdgeShape_m_hasVertex0_get(swigCPtr);
      return ret;
    } 
  }

  public bool m_hasVertex3 {
    set {
      Box2DPINVOKE.b2EdgeShape_m_hasVertex3_set(swigCPtr, value);
    } 
    get {
      bool ret = Box2DPINVOKE.b2EdgeShape_m_hasVertex3_get(swigCPtr);
      return ret;
    } 
  }

  /// <summary>
  /// Views an existing base shape as an edge without taking ownership. Returns null when the native
  /// side gives a zero pointer.
  /// </summary>
  public static new b2EdgeShape GetShape(b2Shape iShape) {
    IntPtr cPtr = Box2DPINVOKE.b2EdgeShape_GetShape(b2Shape.getCPtr(iShape));
    b2EdgeShape ret = (cPtr == IntPtr.Zero) ? null : new b2EdgeShape(cPtr, false);
    return ret;
  }
}

}
