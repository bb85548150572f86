/*
 * Base wrapper for native joint definitions, holding the two bodies a joint connects. It has no
 * public constructor. Subclasses such as b2DistanceJointDef pass it an upcast pointer and share
 * the ownership flag that decides whether Dispose deletes.
 */
namespace Box2D {

using System;
using System.Runtime.InteropServices;

public class b2JointDef : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2JointDef(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(b2JointDef obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2JointDef() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2JointDef(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public b2Body bodyA {
    set {
      // A null body is passed as a zero handle.
      Box2DPINVOKE.b2JointDef_bodyA_set(swigCPtr, b2Body.getCPtr(value));
    } 
    get {
      IntPtr cPtr = Box2DPINVOKE.b2JointDef_bodyA_get(swigCPtr);
      // The getter turns a zero pointer into null, and the body wrapper never owns the body, so
      // disposing it only drops the handle.
      b2Body ret = (cPtr == IntPtr.Zero) ? null : new b2Body(cPtr, false);
      return ret;
    } 
  }

  public b2Body bodyB {
    set {
      Box2DPINVOKE.b2JointDef_bodyB_set(swigCPtr, b2Body.getCPtr(value));
    } 
    get {
      IntPtr cPtr = Box2DPINVOKE.b2JointDef_bodyB_get(swigCPtr);
      b2Body ret = (cPtr == IntPtr.Zero) ? null : new b2Body(cPtr, false);
      return ret;
    } 
  }

}

}
