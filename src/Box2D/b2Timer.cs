namespace Box2D {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Native timer. GetMilliseconds reports the time elapsed since construction or since the last
/// Reset.
/// </summary>
public class b2Timer : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2Timer(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public b2Timer() : this(Box2DPINVOKE.new_b2Timer(), true) {
  }

  internal static HandleRef getCPtr(b2Timer obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2Timer() {
    Dispose();
  }

  /// <summary>
  /// Native memory is freed only when this wrapper owns it. Wrappers built with cMemoryOwn false
  /// just drop the handle.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2Timer(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public void Reset() {
    Box2DPINVOKE.b2Timer_Reset(swigCPtr);
  }

  public float GetMilliseconds() {
    float ret = Box2DPINVOKE.b2Timer_GetMilliseconds(swigCPtr);
    return ret;
  }

}

}
