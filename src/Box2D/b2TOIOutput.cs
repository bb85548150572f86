/*
 * Wraps a native b2TOIOutput pointer with an ownership flag. getCPtr returns its handle, or a zero
 * handle for null, and Dispose frees the native object only if this wrapper owns it.
 */
namespace Box2D {

using System;
using System.Runtime.InteropServices;

public class b2TOIOutput : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2TOIOutput(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(b2TOIOutput obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2TOIOutput() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // The flag is cleared first, which keeps the delete to a single call even if Dispose
          // runs again.
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2TOIOutput(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

}

}
