namespace Box2D {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Node of the native AABB tree. parent, next, child1 and child2 are indices into the tree's node
/// array, not references, and Box2D uses -1 for none.
/// </summary>
public class b2TreeNode : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2TreeNode(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public b2TreeNode() : this(Box2DPINVOKE.new_b2TreeNode(), true) {
  }

  internal static HandleRef getCPtr(b2TreeNode obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2TreeNode() {
    Dispose();
  }

  /// <summary>
  /// Frees the node only if this wrapper allocated it. Nodes obtained from a tree arrive unowned.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2TreeNode(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// True when the node has no children, which Box2D tests as child1 == -1.
  /// </summary>
  public bool IsLeaf() {
    bool ret = Box2DPINVOKE.b2TreeNode_IsLeaf(swigCPtr);
    return ret;
  }

  public b2AABB aabb {
    set {
      Box2DPINVOKE.b2TreeNode_aabb_set(swigCPtr, b2AABB.getCPtr(value));
    } 
    get {
      IntPtr cPtr = Box2DPINVOKE.b2TreeNode_aabb_get(swigCPtr);
      b2AABB ret = (cPtr == IntPtr.Zero) ? null : new b2AABB(cPtr, false);
      return ret;
    } 
  }

  /// <summary>
  /// Raw pointer stored as given. The wrapper neither frees nor tracks what it points to.
  /// </summary>
  public IntPtr userData {
    set {
      Box2DPINVOKE.b2TreeNode_userData_set(swigCPtr, value);
    } 
    get {
      IntPtr ret = Box2DPINVOKE.b2TreeNode_userData_get(swigCPtr);
      return ret;
    } 
  }

  public int parent {
    set {
      Box2DPINVOKE.b2TreeNode_parent_set(swigCPtr, value);
    } 
    get {
      int ret = Box2DPINVOKE.b2TreeNode_parent_get(swigCPtr);
      return ret;
    } 
  }

  /// <summary>
  /// Box2D links unused nodes through this field.
  /// </summary>
  public int next {
    set {
      Box2DPINVOKE.b2TreeNode_next_set(swigCPtr, value);
    } 
    get {
      int ret = Box2DPINVOKE.b2TreeNode_next_get(swigCPtr);
      return ret;
    } 
  }

  public int child1 {
    set {
      Box2DPINVOKE.b2TreeNode_child1_set(swigCPtr, value);
    } 
    get {
      int ret = Box2DPINVOKE.b2TreeNode_child1_get(swigCPtr);
      return ret;
    } 
  }

  public int child2 {
    set {
      Box2DPINVOKE.b2TreeNode_child2_set(swigCPtr, value);
    } 
    get {
      int ret = Box2DPINVOKE.b2TreeNode_child2_get(swigCPtr);
      return ret;
    } 
  }

  /// <summary>
  /// A leaf has height 0, and Box2D marks free nodes with -1.
  /// </summary>
  public int height {
    set {
      Box2DPINVOKE.b2TreeNode_height_set(swigCPtr, value);
    } 
    get {
      int ret = Box2DPINVOKE.b2TreeNode_height_get(swigCPtr);
      return ret;
    } 
  }

}

}
