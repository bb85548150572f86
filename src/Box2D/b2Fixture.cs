/*
 * Exposes a native fixture attached to a body. Shape, body and filter calls forward to
 * Box2DPINVOKE, and the shape and body come back as non-owning wrappers. Fixtures come from
 * b2Body.CreateFixture, which also builds them without ownership.
 */
namespace Box2D {

using System;
using System.Runtime.InteropServices;

public class b2Fixture : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2Fixture(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(b2Fixture obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2Fixture() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        // A fixture cannot be deleted through this wrapper. Clearing the flag first lets a
        // repeated Dispose reach the handle reset.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          throw new MethodAccessException("C++ destructor does not have public access");
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public b2Shape GetShape() {
    IntPtr cPtr = Box2DPINVOKE.b2Fixture_GetShape__SWIG_0(swigCPtr);
    // The shape is wrapped as a plain b2Shape and not as a subclass such as b2CircleShape, so only
    // base members are reachable.
    b2Shape ret = (cPtr == IntPtr.Zero) ? null : new b2Shape(cPtr, false);
    return ret;
  }

  public void SetSensor(bool sensor) {
    Box2DPINVOKE.b2Fixture_SetSensor(swigCPtr, sensor);
  }

  public bool IsSensor() {
    bool ret = Box2DPINVOKE.b2Fixture_IsSensor(swigCPtr);
    return ret;
  }

  public void SetFilterData(b2Filter filter) {
    Box2DPINVOKE.b2Fixture_SetFilterData(swigCPtr, b2Filter.getCPtr(filter));
    // Rethrows an exception recorded during the native call.
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
  }

  public b2Body GetBody() {
    IntPtr cPtr = Box2DPINVOKE.b2Fixture_GetBody__SWIG_0(swigCPtr);
    b2Body ret = (cPtr == IntPtr.Zero) ? null : new b2Body(cPtr, false);
    return ret;
  }

  public IntPtr GetUserData() {
    // The opaque pointer is returned exactly as the native side holds it.
    IntPtr ret = Box2DPINVOKE.b2Fixture_GetUserData(swigCPtr);
    return ret;
  }

  public void SetUserData(IntPtr data) {
    Box2DPINVOKE.b2Fixture_SetUserData(swigCPtr, data);
  }

  public void SetFriction(float friction) {
    Box2DPINVOKE.b2Fixture_SetFriction(swigCPtr, friction);
  }

}

}
