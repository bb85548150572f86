namespace Box2D {
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Every property reads or writes the native struct directly, so changes show up at once to native
/// code that holds the same cache.
/// </summary>
public class b2SimplexCache : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2SimplexCache(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public b2SimplexCache() : this(Box2DPINVOKE.new_b2SimplexCache(), true) {
  }

  internal static HandleRef getCPtr(b2SimplexCache obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2SimplexCache() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2SimplexCache(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public float metric { 
    set { 
      Box2DPINVOKE.b2SimplexCache_metric_set(swigCPtr, value);
    } 
    get { 
      float ret = Box2DPINVOKE.b2SimplexCache_metric_get(swigCPtr);
      return ret;
    } 
  }

  /// <summary>
  /// Native field is 16-bit unsigned. Values above 65535 do not compile without a cast, and a cast
  /// keeps only the low 16 bits.
  /// </summary>
  public ushort count { 
    set { 
      Box2DPINVOKE.b2SimplexCache_count_set(swigCPtr, value);
    } 
    get { 
      ushort ret = Box2DPINVOKE.b2SimplexCache_count_get(swigCPtr);
      return ret;
    } 
  }

  /// <summary>
  /// Opaque pointer to native bytes. The getter's wrapper does not own them, and the value is null
  /// when the native pointer is zero.
  /// </summary>
  public SWIGTYPE_p_unsigned_char indexA {
    set {
      // Passes only the pointer. A null value becomes a zero pointer.
      Box2DPINVOKE.b2SimplexCache_indexA_set(swigCPtr, SWIGTYPE_p_unsigned_char.getCPtr(value));
    } 
    get {
      IntPtr cPtr = Box2DPINVOKE.b2SimplexCache_indexA_get(swigCPtr);
      SWIGTYPE_p_unsigned_char ret = (cPtr == IntPtr.Zero) ? null : new SWIGTYPE_p_unsigned_char(cPtr, false);
      return ret;
    } 
  }

  public SWIGTYPE_p_unsigned_char indexB {
    set {
      Box2DPINVOKE.b2SimplexCache_indexB_set(swigCPtr, SWIGTYPE_p_unsigned_char.getCPtr(value));
    } 
    get {
      IntPtr cPtr = Box2DPINVOKE.b2SimplexCache_indexB_get(swigCPtr);
      SWIGTYPE_p_unsigned_char ret = (cPtr == IntPtr.Zero) ? null : new SWIGTYPE_p_unsigned_char(cPtr, false);
      return ret;
    } 
  }

}

}
