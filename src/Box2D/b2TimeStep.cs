namespace Box2D {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Settings for one simulation step, held in native memory. Each property reads or writes a single
/// native field, so setting one never updates another.
/// </summary>
public class b2TimeStep : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2TimeStep(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public b2TimeStep() : this(Box2DPINVOKE.new_b2TimeStep(), true) {
  }

  internal static HandleRef getCPtr(b2TimeStep obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2TimeStep() {
    Dispose();
  }

  /// <summary>
  /// Once the handle is zeroed, repeated calls do nothing. Ownership is cleared before the native
  /// delete, so neither the finalizer nor a second call frees the memory again.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2TimeStep(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public float dt {
    set {
      Box2DPINVOKE.b2TimeStep_dt_set(swigCPtr, value);
    } 
    get {
      float ret = Box2DPINVOKE.b2TimeStep_dt_get(swigCPtr);
      return ret;
    } 
  }

  /// <summary>
  /// Box2D reads this as 1/dt, but setting dt does not update it. For example, dt of 0.0166 needs
  /// inv_dt of about 60.
  /// </summary>
  public float inv_dt {
    set {
      Box2DPINVOKE.b2TimeStep_inv_dt_set(swigCPtr, value);
    } 
    get {
      float ret = Box2DPINVOKE.b2TimeStep_inv_dt_get(swigCPtr);
      return ret;
    } 
  }

  public float dtRatio {
    set {
      Box2DPINVOKE.b2TimeStep_dtRatio_set(swigCPtr, value);
    } 
    get {
      float ret = Box2DPINVOKE.b2TimeStep_dtRatio_get(swigCPtr);
      return ret;
    } 
  }

  public int velocityIterations {
    set {
      Box2DPINVOKE.b2TimeStep_velocityIterations_set(swigCPtr, value);
    } 
    get {
      int ret = Box2DPINVOKE.b2TimeStep_velocityIterations_get(swigCPtr);
      return ret;
    } 
  }

  public int positionIterations {
    set {
      Box2DPINVOKE.b2TimeStep_positionIterations_set(swigCPtr, value);
    } 
    get {
      int ret = Box2DPINVOKE.b2TimeStep_positionIterations_get(swigCPtr);
      return ret;
    } 
  }

  public bool warmStarting {
    set {
      Box2DPINVOKE.b2TimeStep_warmStarting_set(swigCPtr, value);
    } 
    get {
      bool ret = Box2DPINVOKE.b2TimeStep_warmStarting_get(swigCPtr);
      return ret;
    } 
  }

}

}
