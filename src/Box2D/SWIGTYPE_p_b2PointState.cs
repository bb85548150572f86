/*
 * Holds a native address as a HandleRef that getCPtr hands to interop calls, with a zero handle
 * standing in for null.
 */
namespace Box2D {

using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_b2PointState {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_b2PointState(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_b2PointState() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_b2PointState obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

}
