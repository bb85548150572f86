namespace Box2D
{

using System;
using System.Runtime.InteropServices;

/// <summary>
/// A ray running from p1 toward p2. Only an instance made through the public constructor frees its
/// native object.
/// </summary>
public class b2RayCastInput : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2RayCastInput(IntPtr cPtr, bool cMemoryOwn)
  {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public b2RayCastInput() : this(Box2DPINVOKE.new_b2RayCastInput(), true) {
  }

  internal static HandleRef getCPtr(b2RayCastInput obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2RayCastInput() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        // Ownership is dropped before the delete so that repeated Dispose calls free the object
        // only once.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2RayCastInput(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public b2Vec2 p1 {
    set {
      Box2DPINVOKE.b2RayCastInput_p1_set(swigCPtr, b2Vec2.getCPtr(value));
    } 
    get {
      IntPtr cPtr = Box2DPINVOKE.b2RayCastInput_p1_get(swigCPtr);
      b2Vec2 ret = (cPtr == IntPtr.Zero) ? null : new b2Vec2(cPtr, false);
      return ret;
    } 
  }

  public b2Vec2 p2 {
    set {
      Box2DPINVOKE.b2RayCastInput_p2_set(swigCPtr, b2Vec2.getCPtr(value));
    } 
    get {
      IntPtr cPtr = Box2DPINVOKE.b2RayCastInput_p2_get(swigCPtr);
      b2Vec2 ret = (cPtr == IntPtr.Zero) ? null : new b2Vec2(cPtr, false);
      return ret;
    } 
  }

  /// <summary>
  /// The cast ends at p1 + maxFraction * (p2 - p1). With p1 (0,0), p2 (10,0) and maxFraction 0.5,
  /// the ray stops at (5,0).
  /// </summary>
  public float maxFraction {
    set {
      Box2DPINVOKE.b2RayCastInput_maxFraction_set(swigCPtr, value);
    } 
    get {
      float ret = Box2DPINVOKE.b2RayCastInput_maxFraction_get(swigCPtr);
      return ret;
    } 
  }
}

}
