namespace Box2D {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Velocity used by the solver. v is linear velocity and w is angular velocity in radians per
/// second.
/// </summary>
public class b2Velocity : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2Velocity(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public b2Velocity() : this(Box2DPINVOKE.new_b2Velocity(), true) {
  }

  internal static HandleRef getCPtr(b2Velocity obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2Velocity() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2Velocity(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public b2Vec2 v {
    set {
      Box2DPINVOKE.b2Velocity_v_set(swigCPtr, b2Vec2.getCPtr(value));
    } 
    // Returns a non-owning view, so disposing it frees nothing. It stays valid only as long as
    // this object's native memory.
    get {
      IntPtr cPtr = Box2DPINVOKE.b2Velocity_v_get(swigCPtr);
      b2Vec2 ret = (cPtr == IntPtr.Zero) ? null : new b2Vec2(cPtr, false);
      return ret;
    } 
  }

  public float w {
    set {
      Box2DPINVOKE.b2Velocity_w_set(swigCPtr, value);
    } 
    get {
      float ret = Box2DPINVOKE.b2Velocity_w_get(swigCPtr);
      return ret;
    } 
  }

}

}
