namespace Box2D {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Every property reads or writes native memory directly; nothing is cached in C#.
/// </summary>
public class b2FixtureDef : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2FixtureDef(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public b2FixtureDef() : this(Box2DPINVOKE.new_b2FixtureDef(), true) {
  }

  internal static HandleRef getCPtr(b2FixtureDef obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2FixtureDef() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2FixtureDef(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public b2Shape shape {
    set {
      // Only the native pointer is stored, not the C# wrapper. Keep the shape object alive and
      // undisposed while this definition is in use.
      Box2DPINVOKE.b2FixtureDef_shape_set(swigCPtr, b2Shape.getCPtr(value));
    } 
    get {
      // Always a non-owning plain b2Shape, whatever the concrete type. Narrow it with
      // b2EdgeShape.GetShape.
      IntPtr cPtr = Box2DPINVOKE.b2FixtureDef_shape_get(swigCPtr);
      b2Shape ret = (cPtr == IntPtr.Zero) ? null : new b2Shape(cPtr, false);
      return ret;
    } 
  }

  /// <summary>
  /// Opaque pointer passed through unchanged; the garbage collector does not see it.
  /// </summary>
  public IntPtr userData {
    set {
      Box2DPINVOKE.b2FixtureDef_userData_set(swigCPtr, value);
    } 
    get {
      IntPtr ret = Box2DPINVOKE.b2FixtureDef_userData_get(swigCPtr);
      return ret;
    } 
  }

  public float friction {
    set {
      Box2DPINVOKE.b2FixtureDef_friction_set(swigCPtr, value);
    } 
    get {
      float ret = Box2DPINVOKE.b2FixtureDef_friction_get(swigCPtr);
      return ret;
    } 
  }

  public float restitution {
    set {
      Box2DPINVOKE.b2FixtureDef_restitution_set(swigCPtr, value);
    } 
    get {
      float ret = Box2DPINVOKE.b2FixtureDef_restitution_get(swigCPtr);
      return ret;
    } 
  }

  public float density {
    set {
      Box2DPINVOKE.b2FixtureDef_density_set(swigCPtr, value);
    } 
    get {
      float ret = Box2DPINVOKE.b2FixtureDef_density_get(swigCPtr);
      return ret;
    } 
  }

  public bool isSensor {
    set {
      Box2DPINVOKE.b2FixtureDef_isSensor_set(swigCPtr, value);
    } 
    get {
      bool ret = Box2DPINVOKE.b2FixtureDef_isSensor_get(swigCPtr);
      return ret;
    } 
  }

  public b2Filter filter {
    set {
      Box2DPINVOKE.b2FixtureDef_filter_set(swigCPtr, b2Filter.getCPtr(value));
    } 
    get {
      IntPtr cPtr = Box2DPINVOKE.b2FixtureDef_filter_get(swigCPtr);
      // A view into this definition's own filter. Edits through it change the definition, and it
      // is invalid once the definition is freed.
      b2Filter ret = (cPtr == IntPtr.Zero) ? null : new b2Filter(cPtr, false);
      return ret;
    } 
  }

}

}
