/*
 * Wraps a native shape and forwards each query to Box2DPINVOKE with this wrapper's pointer, while
 * the ownership flag decides whether Dispose deletes the native shape. The methods are virtual, so
 * b2PolygonShape can override Dispose and chain back to this one. Objects such as aabb, massData
 * and output cross as pointers to the caller's objects rather than as return values.
 */
namespace Box2D {

using System;
using System.Runtime.InteropServices;

public class b2Shape : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2Shape(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(b2Shape obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2Shape() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2Shape(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual b2Shape Clone(b2BlockAllocator allocator) {
    IntPtr cPtr = Box2DPINVOKE.b2Shape_Clone(swigCPtr, b2BlockAllocator.getCPtr(allocator));
    // Clone hands back a non-owning b2Shape wrapper, or null when the native call returns zero, so
    // disposing the wrapper leaves the clone in place.
    b2Shape ret = (cPtr == IntPtr.Zero) ? null : new b2Shape(cPtr, false);
    return ret;
  }

  public virtual int GetChildCount() {
    int ret = Box2DPINVOKE.b2Shape_GetChildCount(swigCPtr);
    return ret;
  }

  public virtual bool TestPoint(b2Transform xf, b2Vec2 p) {
    bool ret = Box2DPINVOKE.b2Shape_TestPoint(swigCPtr, b2Transform.getCPtr(xf), b2Vec2.getCPtr(p));
    // Any exception the native side recorded during the call is rethrown here, before the result
    // is returned.
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual bool RayCast(b2RayCastOutput output, b2RayCastInput input, b2Transform transform, int childIndex) {
    bool ret = Box2DPINVOKE.b2Shape_RayCast(swigCPtr, b2RayCastOutput.getCPtr(output), b2RayCastInput.getCPtr(input), b2Transform.getCPtr(transform), childIndex);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual void ComputeAABB(b2AABB aabb, b2Transform xf, int childIndex) {
    Box2DPINVOKE.b2Shape_ComputeAABB(swigCPtr, b2AABB.getCPtr(aabb), b2Transform.getCPtr(xf), childIndex);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void ComputeMass(b2MassData massData, float density) {
    Box2DPINVOKE.b2Shape_ComputeMass(swigCPtr, b2MassData.getCPtr(massData), density);
  }

  /// <summary>
  /// No value is cached here: each get and each set goes straight to the native field.
  /// </summary>
  public float m_radius {
    set {
      Box2DPINVOKE.b2Shape_m_radius_set(swigCPtr, value);
    } 
    get {
      float ret = Box2DPINVOKE.b2Shape_m_radius_get(swigCPtr);
      return ret;
    } 
  }

}

}
