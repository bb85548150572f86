namespace Box2D {

using System;
using System.Runtime.InteropServices;

public class b2DynamicTree : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2DynamicTree(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public b2DynamicTree() : this(Box2DPINVOKE.new_b2DynamicTree(), true) {
  }

  internal static HandleRef getCPtr(b2DynamicTree obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2DynamicTree() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2DynamicTree(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Returns the integer id that all other methods take. userData is stored as an opaque pointer;
  /// the garbage collector does not track what it refers to.
  /// </summary>
  public int CreateProxy(b2AABB aabb, IntPtr userData) {
    int ret = Box2DPINVOKE.b2DynamicTree_CreateProxy(swigCPtr, b2AABB.getCPtr(aabb), userData);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Do not pass this id again after destroying it.
  /// </summary>
  public void DestroyProxy(int proxyId) {
    Box2DPINVOKE.b2DynamicTree_DestroyProxy(swigCPtr, proxyId);
  }

  /// <summary>
  /// True only when aabb1 no longer fits the stored fat box and the proxy was reinserted.
  /// displacement stretches the fat box along the motion.
  /// </summary>
  public bool MoveProxy(int proxyId, b2AABB aabb1, b2Vec2 displacement) {
    bool ret = Box2DPINVOKE.b2DynamicTree_MoveProxy(swigCPtr, proxyId, b2AABB.getCPtr(aabb1), b2Vec2.getCPtr(displacement));
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public IntPtr GetUserData(int proxyId) {
    IntPtr ret = Box2DPINVOKE.b2DynamicTree_GetUserData(swigCPtr, proxyId);
    return ret;
  }

  /// <summary>
  /// Non-owning view of the stored box; read it rather than keeping it across later changes to the
  /// tree.
  /// </summary>
  public b2AABB GetFatAABB(int proxyId) {
    b2AABB ret = new b2AABB(Box2DPINVOKE.b2DynamicTree_GetFatAABB(swigCPtr, proxyId), false);
    return ret;
  }

  public void Validate() {
    Box2DPINVOKE.b2DynamicTree_Validate(swigCPtr);
  }

  public int GetHeight() {
    int ret = Box2DPINVOKE.b2DynamicTree_GetHeight(swigCPtr);
    return ret;
  }

  public int GetMaxBalance() {
    int ret = Box2DPINVOKE.b2DynamicTree_GetMaxBalance(swigCPtr);
    return ret;
  }

  public float GetAreaRatio() {
    float ret = Box2DPINVOKE.b2DynamicTree_GetAreaRatio(swigCPtr);
    return ret;
  }

  public void RebuildBottomUp() {
    Box2DPINVOKE.b2DynamicTree_RebuildBottomUp(swigCPtr);
  }

}

}
