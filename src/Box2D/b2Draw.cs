namespace Box2D {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Debug-draw wrapper, built only from an existing native pointer; the Draw methods forward to the
/// native implementation.
/// </summary>
public class b2Draw : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2Draw(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// These values are read from the native side once, when the class is first initialised, so they
  /// always match the native bits. Combine them with OR, e.g. e_shapeBit | e_jointBit, and cast to
  /// uint for the flag methods.
  /// </summary>
  public readonly static int e_shapeBit = Box2DPINVOKE.b2Draw_e_shapeBit_get();
  public readonly static int e_jointBit = Box2DPINVOKE.b2Draw_e_jointBit_get();
  public readonly static int e_aabbBit = Box2DPINVOKE.b2Draw_e_aabbBit_get();
  public readonly static int e_pairBit = Box2DPINVOKE.b2Draw_e_pairBit_get();
  public readonly static int e_centerOfMassBit = Box2DPINVOKE.b2Draw_e_centerOfMassBit_get();

  internal static HandleRef getCPtr(b2Draw obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2Draw() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2Draw(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Replaces the whole mask. AppendFlags ORs bits in and ClearFlags removes only the given bits,
  /// leaving the rest as they were.
  /// </summary>
  public void SetFlags(uint flags) {
    Box2DPINVOKE.b2Draw_SetFlags(swigCPtr, flags);
  }

  public uint GetFlags() {
    uint ret = Box2DPINVOKE.b2Draw_GetFlags(swigCPtr);
    return ret;
  }

  public void AppendFlags(uint flags) {
    Box2DPINVOKE.b2Draw_AppendFlags(swigCPtr, flags);
  }

  public void ClearFlags(uint flags) {
    Box2DPINVOKE.b2Draw_ClearFlags(swigCPtr, flags);
  }

  /// <summary>
  /// vertices refers to the first of vertexCount consecutive native vectors, not to a single point.
  /// </summary>
  public virtual void DrawPolygon(b2Vec2 vertices, int vertexCount, b2Color color) {
    Box2DPINVOKE.b2Draw_DrawPolygon(swigCPtr, b2Vec2.getCPtr(vertices), vertexCount, b2Color.getCPtr(color));
    // Native errors are recorded as pending instead of crossing the boundary. Checking right after
    // the call raises them as a C# exception in the caller.
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void DrawSolidPolygon(b2Vec2 vertices, int vertexCount, b2Color color) {
    Box2DPINVOKE.b2Draw_DrawSolidPolygon(swigCPtr, b2Vec2.getCPtr(vertices), vertexCount, b2Color.getCPtr(color));
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void DrawCircle(b2Vec2 center, float radius, b2Color color) {
    Box2DPINVOKE.b2Draw_DrawCircle(swigCPtr, b2Vec2.getCPtr(center), radius, b2Color.getCPtr(color));
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void DrawSolidCircle(b2Vec2 center, float radius, b2Vec2 axis, b2Color color) {
    Box2DPINVOKE.b2Draw_DrawSolidCircle(swigCPtr, b2Vec2.getCPtr(center), radius, b2Vec2.getCPtr(axis), b2Color.getCPtr(color));
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void DrawSegment(b2Vec2 p1, b2Vec2 p2, b2Color color) {
    Box2DPINVOKE.b2Draw_DrawSegment(swigCPtr, b2Vec2.getCPtr(p1), b2Vec2.getCPtr(p2), b2Color.getCPtr(color));
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void DrawTransform(b2Transform xf) {
    Box2DPINVOKE.b2Draw_DrawTransform(swigCPtr, b2Transform.getCPtr(xf));
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
  }

}

}
