/*
 * Wraps a native axis-aligned box given by two corner vectors. Each instance holds a native
 * pointer and, when it created the box itself, deletes it on Dispose or during finalization.
 */
namespace Box2D {

using System;
using System.Runtime.InteropServices;

public class b2AABB : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2AABB(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Allocates a fresh native box and takes ownership of it, so Dispose frees it.
  /// </summary>
  public b2AABB() : this(Box2DPINVOKE.new_b2AABB(), true) {
  }

  internal static HandleRef getCPtr(b2AABB obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2AABB() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2AABB(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public b2Vec2 lowerBound {
    set {
      Box2DPINVOKE.b2AABB_lowerBound_set(swigCPtr, b2Vec2.getCPtr(value));
    } 
    get {
      IntPtr cPtr = Box2DPINVOKE.b2AABB_lowerBound_get(swigCPtr);
      // A zero pointer gives null. Otherwise the returned vector wrapper does not own its pointer,
      // so disposing it leaves the native vector alone.
      b2Vec2 ret = (cPtr == IntPtr.Zero) ? null : new b2Vec2(cPtr, false);
      return ret;
    } 
  }

  public b2Vec2 upperBound {
    set {
      Box2DPINVOKE.b2AABB_upperBound_set(swigCPtr, b2Vec2.getCPtr(value));
    } 
    get {
      IntPtr cPtr = Box2DPINVOKE.b2AABB_upperBound_get(swigCPtr);
      b2Vec2 ret = (cPtr == IntPtr.Zero) ? null : new b2Vec2(cPtr, false);
      return ret;
    } 
  }

}

}
