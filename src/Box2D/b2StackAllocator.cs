namespace Box2D {
using System;
using System.Runtime.InteropServices;

public class b2StackAllocator : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2StackAllocator(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public b2StackAllocator() : this(Box2DPINVOKE.new_b2StackAllocator(), true) {
  }

  internal static HandleRef getCPtr(b2StackAllocator obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2StackAllocator() {
    Dispose();
  }

  /// <summary>
  /// Runs under a lock and zeroes the handle, so a second call, including the finalizer's, skips
  /// the native delete. Only an owning wrapper frees native memory.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2StackAllocator(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The returned pointer is raw native memory. Hand it back through Free on this same allocator.
  /// </summary>
  public IntPtr Allocate(int size) {
    IntPtr ret = Box2DPINVOKE.b2StackAllocator_Allocate(swigCPtr, size);
    return ret;
  }

  public void Free(IntPtr p) {
    Box2DPINVOKE.b2StackAllocator_Free(swigCPtr, p);
  }

  public int GetMaxAllocation() {
    int ret = Box2DPINVOKE.b2StackAllocator_GetMaxAllocation(swigCPtr);
    return ret;
  }

}

}
