/*
 * Wraps a native b2Position pointer. A wrapper made with cMemoryOwn true deletes it once in
 * Dispose, whether Dispose is called directly or from the finalizer.
 */
namespace Box2D {

using System;
using System.Runtime.InteropServices;

public class b2Position : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2Position(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(b2Position obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2Position() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2Position(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Once Dispose has run the finalizer is no longer needed. A repeated call finds a zero
      // handle and skips the delete.
      GC.SuppressFinalize(this);
    }
  }

}

}
