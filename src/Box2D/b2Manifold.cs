/*
 * Wraps a native manifold with no managed accessors. PreSolve receives one wrapped without
 * ownership, so disposing it there only drops the handle.
 */
namespace Box2D {

using System;
using System.Runtime.InteropServices;

public class b2Manifold : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2Manifold(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(b2Manifold obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2Manifold() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // The delete runs only for an owning wrapper, and the flag is cleared before it.
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2Manifold(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

}

}
