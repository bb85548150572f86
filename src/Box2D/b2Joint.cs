/*
 * Exposes a native joint through virtual methods that forward to Box2DPINVOKE. Unlike the body
 * accessors, the vectors it returns are owning wrappers.
 */
namespace Box2D {

using System;
using System.Runtime.InteropServices;

public class b2Joint : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2Joint(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(b2Joint obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2Joint() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          // A joint cannot be deleted through this wrapper. Only non-owning wrappers complete
          // Dispose without throwing.
          throw new MethodAccessException("C++ destructor does not have public access");
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual b2Vec2 GetAnchorA() {
    // The vector is built with ownership, so disposing or finalizing it deletes the native vector
    // it wraps.
    b2Vec2 ret = new b2Vec2(Box2DPINVOKE.b2Joint_GetAnchorA(swigCPtr), true);
    return ret;
  }

  public virtual b2Vec2 GetAnchorB() {
    b2Vec2 ret = new b2Vec2(Box2DPINVOKE.b2Joint_GetAnchorB(swigCPtr), true);
    return ret;
  }

  public virtual b2Vec2 GetReactionForce(float inv_dt) {
    // inv_dt is passed through unchanged, and the result is owned like the anchors.
    b2Vec2 ret = new b2Vec2(Box2DPINVOKE.b2Joint_GetReactionForce(swigCPtr, inv_dt), true);
    return ret;
  }

  public virtual float GetReactionTorque(float inv_dt) {
    float ret = Box2DPINVOKE.b2Joint_GetReactionTorque(swigCPtr, inv_dt);
    return ret;
  }

  public virtual void Dump() {
    Box2DPINVOKE.b2Joint_Dump(swigCPtr);
  }

}

}
