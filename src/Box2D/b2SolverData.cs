namespace Box2D {
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Property getters return non-owning views into this object's native data. Disposing a view never
/// frees anything, and a view must not be used after this wrapper is disposed.
/// </summary>
public class b2SolverData : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2SolverData(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public b2SolverData() : this(Box2DPINVOKE.new_b2SolverData(), true) {
  }

  internal static HandleRef getCPtr(b2SolverData obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2SolverData() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2SolverData(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public b2TimeStep step { 
    set { 
      // A null value reaches native code as a zero pointer, because getCPtr maps null to a zero
      // handle.
      Box2DPINVOKE.b2SolverData_step_set(swigCPtr, b2TimeStep.getCPtr(value));
    } 
    get { 
      IntPtr cPtr = Box2DPINVOKE.b2SolverData_step_get(swigCPtr);
      // A zero native pointer comes back as null, not as an empty wrapper.
      b2TimeStep ret = (cPtr == IntPtr.Zero) ? null : new b2TimeStep(cPtr, false);
      return ret;
    } 
  }

  public b2Position positions {
    set {
      Box2DPINVOKE.b2SolverData_positions_set(swigCPtr, b2Position.getCPtr(value));
    } 
    get {
      IntPtr cPtr = Box2DPINVOKE.b2SolverData_positions_get(swigCPtr);
      b2Position ret = (cPtr == IntPtr.Zero) ? null : new b2Position(cPtr, false);
      return ret;
    } 
  }

  public b2Velocity velocities {
    set {
      Box2DPINVOKE.b2SolverData_velocities_set(swigCPtr, b2Velocity.getCPtr(value));
    } 
    get {
      IntPtr cPtr = Box2DPINVOKE.b2SolverData_velocities_get(swigCPtr);
      b2Velocity ret = (cPtr == IntPtr.Zero) ? null : new b2Velocity(cPtr, false);
      return ret;
    } 
  }

}

}
