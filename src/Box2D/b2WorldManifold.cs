/*
 * Wraps a native world manifold that this class can create and own, and exposes its normal and
 * points fields as b2Vec2 objects.
 */
namespace Box2D {

using System;
using System.Runtime.InteropServices;

public class b2WorldManifold : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2WorldManifold(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public b2WorldManifold() : this(Box2DPINVOKE.new_b2WorldManifold(), true) {
  }

  internal static HandleRef getCPtr(b2WorldManifold obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2WorldManifold() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2WorldManifold(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public b2Vec2 normal {
    set {
      // Passes the pointer of value to the native setter; a null value becomes a zero handle.
      Box2DPINVOKE.b2WorldManifold_normal_set(swigCPtr, b2Vec2.getCPtr(value));
    } 
    get {
      IntPtr cPtr = Box2DPINVOKE.b2WorldManifold_normal_get(swigCPtr);
      // The returned b2Vec2 does not own its memory. Its x and y read the manifold's field live,
      // and disposing it frees nothing.
      b2Vec2 ret = (cPtr == IntPtr.Zero) ? null : new b2Vec2(cPtr, false);
      return ret;
    } 
  }

  public b2Vec2 points {
    set {
      Box2DPINVOKE.b2WorldManifold_points_set(swigCPtr, b2Vec2.getCPtr(value));
    } 
    get {
      // As with normal, points comes back as a non-owning view at the address that the native
      // getter returns.
      IntPtr cPtr = Box2DPINVOKE.b2WorldManifold_points_get(swigCPtr);
      b2Vec2 ret = (cPtr == IntPtr.Zero) ? null : new b2Vec2(cPtr, false);
      return ret;
    } 
  }

}

}
