/*
 * Wraps a native polygon shape on top of the b2Shape wrapper. The base holds the upcast pointer
 * and the shared ownership flag, while this class keeps its own pointer for SetAsBox. Dispose
 * deletes through the polygon call and then lets the base zero its own handle.
 */
namespace Box2D {

using System;
using System.Runtime.InteropServices;

public class b2PolygonShape : b2Shape {
  private HandleRef swigCPtr;

  internal b2PolygonShape(IntPtr cPtr, bool cMemoryOwn) : base(Box2DPINVOKE.b2PolygonShape_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public b2PolygonShape() : this(Box2DPINVOKE.new_b2PolygonShape(), true) {
  }

  internal static new HandleRef getCPtr(b2PolygonShape obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2PolygonShape() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // swigCMemOwn belongs to b2Shape, so clearing it here makes base.Dispose skip a second
          // delete of the same object.
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2PolygonShape(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public void SetAsBox(float hx, float hy, b2Vec2 center, float angle) {
    Box2DPINVOKE.b2PolygonShape_SetAsBox__SWIG_1(swigCPtr, hx, hy, b2Vec2.getCPtr(center), angle);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
  }

  public static b2PolygonShape GetShape(b2Shape iShape) {
    IntPtr cPtr = Box2DPINVOKE.b2PolygonShape_GetShape(b2Shape.getCPtr(iShape));
    // The returned wrapper does not own the native shape, so disposing it never deletes the shape.
    // A zero pointer gives null.
    b2PolygonShape ret = (cPtr == IntPtr.Zero) ? null : new b2PolygonShape(cPtr, false);
    return ret;
  }

}

}
