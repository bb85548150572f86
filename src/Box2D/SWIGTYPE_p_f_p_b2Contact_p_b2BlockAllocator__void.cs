/*
 * Stores a native address for getCPtr to pass to interop code.
 */
namespace Box2D {

using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_f_p_b2Contact_p_b2BlockAllocator__void {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_f_p_b2Contact_p_b2BlockAllocator__void(IntPtr cPtr, bool futureUse) {
    // Using this as the wrapper keeps the object reachable while a call uses the handle.
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_f_p_b2Contact_p_b2BlockAllocator__void() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_f_p_b2Contact_p_b2BlockAllocator__void obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

}
