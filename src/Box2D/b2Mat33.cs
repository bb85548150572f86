/*
 * Holds a pointer to a native b2Mat33 and frees it through Box2DPINVOKE.delete_b2Mat33 only when
 * this wrapper owns it. Dispose and the finalizer share that path.
 */
namespace Box2D {

using System;
using System.Runtime.InteropServices;

public class b2Mat33 : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2Mat33(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(b2Mat33 obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2Mat33() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // Ownership is dropped and the handle zeroed before Dispose returns, so a second Dispose
          // does nothing.
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2Mat33(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

}

}
