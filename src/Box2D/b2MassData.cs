/*
 * Holds a native mass-data pointer with no managed accessors or public constructor. Ownership
 * given at construction decides whether Dispose deletes the native object.
 */
namespace Box2D {

using System;
using System.Runtime.InteropServices;

public class b2MassData : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2MassData(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(b2MassData obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2MassData() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2MassData(swigCPtr);
        }
        // Zeroing the handle makes repeat Dispose calls skip the delete.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

}

}
