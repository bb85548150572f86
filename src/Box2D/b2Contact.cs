/*
 * Exposes a native contact between two fixtures: queries and setters forward to Box2DPINVOKE, and
 * fixtures come back as non-owning wrappers. The listener callbacks build these wrappers around
 * the contact pointer they receive, so none of them deletes the native contact.
 */
namespace Box2D {

using System;
using System.Runtime.InteropServices;

public class b2Contact : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2Contact(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(b2Contact obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2Contact() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        // Contacts cannot be deleted through this wrapper. Wrappers made without ownership go
        // straight to the handle reset below.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          throw new MethodAccessException("C++ destructor does not have public access");
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public void GetWorldManifold(b2WorldManifold worldManifold) {
    // Fills the caller's manifold object in place. A null argument is passed as a zero handle.
    Box2DPINVOKE.b2Contact_GetWorldManifold(swigCPtr, b2WorldManifold.getCPtr(worldManifold));
  }

  public bool IsTouching() {
    bool ret = Box2DPINVOKE.b2Contact_IsTouching(swigCPtr);
    return ret;
  }

  public void SetEnabled(bool flag) {
    Box2DPINVOKE.b2Contact_SetEnabled(swigCPtr, flag);
  }

  public bool IsEnabled() {
    bool ret = Box2DPINVOKE.b2Contact_IsEnabled(swigCPtr);
    return ret;
  }

  public b2Fixture GetFixtureA() {
    // Zero yields null. Otherwise the result is a wrapper that leaves the fixture alive when it is
    // disposed.
    IntPtr cPtr = Box2DPINVOKE.b2Contact_GetFixtureA__SWIG_0(swigCPtr);
    b2Fixture ret = (cPtr == IntPtr.Zero) ? null : new b2Fixture(cPtr, false);
    return ret;
  }

  public b2Fixture GetFixtureB() {
    IntPtr cPtr = Box2DPINVOKE.b2Contact_GetFixtureB__SWIG_0(swigCPtr);
    b2Fixture ret = (cPtr == IntPtr.Zero) ? null : new b2Fixture(cPtr, false);
    return ret;
  }

  public void SetFriction(float friction) {
    Box2DPINVOKE.b2Contact_SetFriction(swigCPtr, friction);
  }

  public void SetRestitution(float restitution) {
    Box2DPINVOKE.b2Contact_SetRestitution(swigCPtr, restitution);
  }

}

}
