/*
 * Wraps a native body definition that the public constructor allocates and owns. Its properties
 * read and write the native fields directly, so the managed object keeps no values of its own.
 */
namespace Box2D {

using System;
using System.Runtime.InteropServices;

public class b2BodyDef : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2BodyDef(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public b2BodyDef() : this(Box2DPINVOKE.new_b2BodyDef(), true) {
  }

  internal static HandleRef getCPtr(b2BodyDef obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2BodyDef() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2BodyDef(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public b2BodyType type {
    set {
      // The enum is stored as its int, and the getter casts back without a range check, so an int
      // that matches no member still comes back as a b2BodyType value.
      Box2DPINVOKE.b2BodyDef_type_set(swigCPtr, (int)value);
    } 
    get {
      b2BodyType ret = (b2BodyType)Box2DPINVOKE.b2BodyDef_type_get(swigCPtr);
      return ret;
    } 
  }

  public b2Vec2 position {
    set {
      Box2DPINVOKE.b2BodyDef_position_set(swigCPtr, b2Vec2.getCPtr(value));
    } 
    get {
      // A zero pointer gives null. Otherwise the returned vector does not own its memory and is
      // not freed when it is disposed.
      IntPtr cPtr = Box2DPINVOKE.b2BodyDef_position_get(swigCPtr);
      b2Vec2 ret = (cPtr == IntPtr.Zero) ? null : new b2Vec2(cPtr, false);
      return ret;
    } 
  }

  public float angle {
    set {
      Box2DPINVOKE.b2BodyDef_angle_set(swigCPtr, value);
    } 
    get {
      float ret = Box2DPINVOKE.b2BodyDef_angle_get(swigCPtr);
      return ret;
    } 
  }

  public float gravityScale {
    set {
      Box2DPINVOKE.b2BodyDef_gravityScale_set(swigCPtr, value);
    } 
    get {
      float ret = Box2DPINVOKE.b2BodyDef_gravityScale_get(swigCPtr);
      return ret;
    } 
  }

}

}
