/*
 * Wraps a native collision filter with two 16-bit masks. The public constructor allocates and owns
 * the native filter, and b2Fixture.SetFilterData passes it by handle.
 */
namespace Box2D {

using System;
using System.Runtime.InteropServices;

public class b2Filter : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2Filter(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public b2Filter() : this(Box2DPINVOKE.new_b2Filter(), true) {
  }

  internal static HandleRef getCPtr(b2Filter obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2Filter() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2Filter(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public ushort categoryBits {
    set {
      // ushort limits the value to 0 through 65535, so each mask holds 16 bits. For example,
      // 0x0004 sets only bit 2.
      Box2DPINVOKE.b2Filter_categoryBits_set(swigCPtr, value);
    } 
    get {
      ushort ret = Box2DPINVOKE.b2Filter_categoryBits_get(swigCPtr);
      return ret;
    } 
  }

  public ushort maskBits {
    set {
      // 0xFFFF sets all 16 bits, and 0 sets none.
      Box2DPINVOKE.b2Filter_maskBits_set(swigCPtr, value);
    } 
    get {
      ushort ret = Box2DPINVOKE.b2Filter_maskBits_get(swigCPtr);
      return ret;
    } 
  }

}

}
