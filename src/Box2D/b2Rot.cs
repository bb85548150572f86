namespace Box2D {
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Mutators change the native object in place. Every wrapper that shares its pointer sees the
/// change.
/// </summary>
public class b2Rot : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2Rot(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public b2Rot() : this(Box2DPINVOKE.new_b2Rot__SWIG_0(), true) {
  }

  /// <summary>
  /// Angle is in radians, as everywhere in Box2D.
  /// </summary>
  public b2Rot(float angle) : this(Box2DPINVOKE.new_b2Rot__SWIG_1(angle), true) {
  }

  internal static HandleRef getCPtr(b2Rot obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2Rot() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2Rot(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public void Set(float angle) {
    Box2DPINVOKE.b2Rot_Set(swigCPtr, angle);
  }

  public void SetIdentity() {
    Box2DPINVOKE.b2Rot_SetIdentity(swigCPtr);
  }

  public float GetAngle() {
    float ret = Box2DPINVOKE.b2Rot_GetAngle(swigCPtr);
    return ret;
  }

  public b2Vec2 GetXAxis() {
    // Wraps the returned vector as owning (true), so it is a separate native object freed when
    // this result is disposed, unlike borrowed field views.
    b2Vec2 ret = new b2Vec2(Box2DPINVOKE.b2Rot_GetXAxis(swigCPtr), true);
    return ret;
  }

  public b2Vec2 GetYAxis() {
    b2Vec2 ret = new b2Vec2(Box2DPINVOKE.b2Rot_GetYAxis(swigCPtr), true);
    return ret;
  }

  /// <summary>
  /// Written straight to the native field. The other field is left unchanged.
  /// </summary>
  public float s { 
    set { 
      Box2DPINVOKE.b2Rot_s_set(swigCPtr, value);
    } 
    get { 
      float ret = Box2DPINVOKE.b2Rot_s_get(swigCPtr);
      return ret;
    } 
  }

  public float c { 
    set { 
      Box2DPINVOKE.b2Rot_c_set(swigCPtr, value);
    } 
    get { 
      float ret = Box2DPINVOKE.b2Rot_c_get(swigCPtr);
      return ret;
    } 
  }

}

}
