namespace Box2D {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Engine version held as three separate native ints. Each setter changes only its own field.
/// </summary>
public class b2Version : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2Version(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public b2Version() : this(Box2DPINVOKE.new_b2Version(), true) {
  }

  /// <summary>
  /// A null object yields a zero handle, which native calls receive as a null pointer.
  /// </summary>
  internal static HandleRef getCPtr(b2Version obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2Version() {
    Dispose();
  }

  /// <summary>
  /// Clearing swigCMemOwn before the delete keeps a later call or the finalizer from freeing twice.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2Version(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public int major {
    set {
      Box2DPINVOKE.b2Version_major_set(swigCPtr, value);
    } 
    get {
      int ret = Box2DPINVOKE.b2Version_major_get(swigCPtr);
      return ret;
    } 
  }

  public int minor {
    set {
      Box2DPINVOKE.b2Version_minor_set(swigCPtr, value);
    } 
    get {
      int ret = Box2DPINVOKE.b2Version_minor_get(swigCPtr);
      return ret;
    } 
  }

  public int revision {
    set {
      Box2DPINVOKE.b2Version_revision_set(swigCPtr, value);
    } 
    get {
      int ret = Box2DPINVOKE.b2Version_revision_get(swigCPtr);
      return ret;
    } 
  }

}

}
