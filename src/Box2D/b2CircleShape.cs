/*
 * Wraps a native circle shape as a b2Shape subclass. The base receives an upcast pointer, while
 * this class keeps the original pointer for circle-only calls such as m_p.
 */
namespace Box2D {

using System;
using System.Runtime.InteropServices;

public class b2CircleShape : b2Shape {
  private HandleRef swigCPtr;

  internal b2CircleShape(IntPtr cPtr, bool cMemoryOwn) : base(Box2DPINVOKE.b2CircleShape_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public b2CircleShape() : this(Box2DPINVOKE.new_b2CircleShape(), true) {
  }

  internal static new HandleRef getCPtr(b2CircleShape obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2CircleShape() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          // The inherited flag is cleared before base.Dispose runs, so the base no longer sees the
          // object as owned when its own Dispose executes.
          Box2DPINVOKE.delete_b2CircleShape(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public b2Vec2 m_p {
    set {
      Box2DPINVOKE.b2CircleShape_m_p_set(swigCPtr, b2Vec2.getCPtr(value));
    } 
    get {
      IntPtr cPtr = Box2DPINVOKE.b2CircleShape_m_p_get(swigCPtr);
      b2Vec2 ret = (cPtr == IntPtr.Zero) ? null : new b2Vec2(cPtr, false);
      return ret;
    } 
  }

}

}
