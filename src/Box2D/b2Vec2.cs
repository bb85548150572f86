/*
 * Wraps a native vector whose x and y are read and written through Box2DPINVOKE on every access.
 * The public constructors create a native vector that this wrapper owns. Wrappers built with
 * cMemoryOwn false, as other classes here make them for the fields they expose, are views whose
 * values follow the native memory.
 */
namespace Box2D {

using System;
using System.Runtime.InteropServices;

public class b2Vec2 : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2Vec2(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// This wrapper owns the new vector, so Dispose or the finalizer deletes it.
  /// </summary>
  public b2Vec2() : this(Box2DPINVOKE.new_b2Vec2__SWIG_0(), true) {
  }

  public b2Vec2(float x, float y) : this(Box2DPINVOKE.new_b2Vec2__SWIG_1(x, y), true) {
  }

  internal static HandleRef getCPtr(b2Vec2 obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2Vec2() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2Vec2(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public void Set(float x_, float y_) {
    Box2DPINVOKE.b2Vec2_Set(swigCPtr, x_, y_);
  }

  public float Length() {
    float ret = Box2DPINVOKE.b2Vec2_Length(swigCPtr);
    return ret;
  }

  public float LengthSquared() {
    float ret = Box2DPINVOKE.b2Vec2_LengthSquared(swigCPtr);
    return ret;
  }

  public float Normalize() {
    float ret = Box2DPINVOKE.b2Vec2_Normalize(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Nothing is kept on the managed side, so two reads of x can differ if native code changed the
  /// vector in between.
  /// </summary>
  public float x {
    set {
      Box2DPINVOKE.b2Vec2_x_set(swigCPtr, value);
    } 
    get {
      float ret = Box2DPINVOKE.b2Vec2_x_get(swigCPtr);
      return ret;
    } 
  }

  public float y {
    set {
      Box2DPINVOKE.b2Vec2_y_set(swigCPtr, value);
    } 
    get {
      float ret = Box2DPINVOKE.b2Vec2_y_get(swigCPtr);
      return ret;
    } 
  }

}

}
