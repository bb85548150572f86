/*
 * Exposes a native rigid body to managed code, and every method forwards its arguments through
 * Box2DPINVOKE with this wrapper's handle and the handles of any wrapper arguments. Fixtures,
 * contact edges, positions and transforms come back as non-owning wrappers, so their lifetime
 * follows the native body and not the managed objects. Calls that take vector arguments check for
 * an exception recorded during the native call and rethrow it before returning.
 */
namespace Box2D {

using System;
using System.Runtime.InteropServices;

public class b2Body : IDisposable {
  /// <summary>
  /// HandleRef pairs the native pointer with this wrapper, so the wrapper stays reachable until
  /// each native call that receives it returns.
  /// </summary>
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2Body(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(b2Body obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2Body() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        // An owning wrapper cannot delete a body here. The flag is cleared first, so a repeated
        // Dispose skips the throw and only zeroes the handle.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          throw new MethodAccessException("C++ destructor does not have public access");
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public b2Fixture CreateFixture(b2FixtureDef def) {
    // A null definition is passed as a zero handle. A zero result becomes null, and any other
    // pointer becomes a wrapper that never deletes the fixture.
    IntPtr cPtr = Box2DPINVOKE.b2Body_CreateFixture__SWIG_0(swigCPtr, b2FixtureDef.getCPtr(def));
    b2Fixture ret = (cPtr == IntPtr.Zero) ? null : new b2Fixture(cPtr, false);
    return ret;
  }

  public void DestroyFixture(b2Fixture fixture) {
    Box2DPINVOKE.b2Body_DestroyFixture(swigCPtr, b2Fixture.getCPtr(fixture));
  }

  public void SetTransform(b2Vec2 position, float angle) {
    Box2DPINVOKE.b2Body_SetTransform(swigCPtr, b2Vec2.getCPtr(position), angle);
    // Rethrows an exception recorded while the native call ran, so the caller sees it instead of
    // losing it.
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
  }

  public b2Transform GetTransform() {
    b2Transform ret = new b2Transform(Box2DPINVOKE.b2Body_GetTransform(swigCPtr), false);
    return ret;
  }

  public b2Vec2 GetPosition() {
    // The wrapper is built without ownership, so disposing the returned vector leaves the body's
    // native data untouched.
    b2Vec2 ret = new b2Vec2(Box2DPINVOKE.b2Body_GetPosition(swigCPtr), false);
    return ret;
  }

  public float GetAngle() {
    float ret = Box2DPINVOKE.b2Body_GetAngle(swigCPtr);
    return ret;
  }

  public b2Vec2 GetWorldCenter() {
    b2Vec2 ret = new b2Vec2(Box2DPINVOKE.b2Body_GetWorldCenter(swigCPtr), false);
    return ret;
  }

  public void SetLinearVelocity(b2Vec2 v) {
    Box2DPINVOKE.b2Body_SetLinearVelocity(swigCPtr, b2Vec2.getCPtr(v));
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
  }

  public b2Vec2 GetLinearVelocity() {
    b2Vec2 ret = new b2Vec2(Box2DPINVOKE.b2Body_GetLinearVelocity(swigCPtr), false);
    return ret;
  }

  public void SetAngularVelocity(float omega) {
    Box2DPINVOKE.b2Body_SetAngularVelocity(swigCPtr, omega);
  }

  public float GetAngularVelocity() {
    float ret = Box2DPINVOKE.b2Body_GetAngularVelocity(swigCPtr);
    return ret;
  }

  public void ApplyLinearImpulse(b2Vec2 impulse, b2Vec2 point, bool wake) {
    Box2DPINVOKE.b2Body_ApplyLinearImpulse(swigCPtr, b2Vec2.getCPtr(impulse), b2Vec2.getCPtr(point), wake);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
  }

  public float GetMass() {
    float ret = Box2DPINVOKE.b2Body_GetMass(swigCPtr);
    return ret;
  }

  public void SetGravityScale(float scale) {
    Box2DPINVOKE.b2Body_SetGravityScale(swigCPtr, scale);
  }

  public void SetAngularDamping(float angularDamping) {
    Box2DPINVOKE.b2Body_SetAngularDamping(swigCPtr, angularDamping);
  }

  public void SetType(b2BodyType type) {
    // The enum travels to the native side as its int value.
    Box2DPINVOKE.b2Body_SetType(swigCPtr, (int)type);
  }

  public void SetBullet(bool flag) {
    Box2DPINVOKE.b2Body_SetBullet(swigCPtr, flag);
  }

  public void SetAwake(bool flag) {
    Box2DPINVOKE.b2Body_SetAwake(swigCPtr, flag);
  }

  public void SetActive(bool flag) {
    Box2DPINVOKE.b2Body_SetActive(swigCPtr, flag);
  }

  public bool IsActive() {
    bool ret = Box2DPINVOKE.b2Body_IsActive(swigCPtr);
    return ret;
  }

  public void SetFixedRotation(bool flag) {
    Box2DPINVOKE.b2Body_SetFixedRotation(swigCPtr, flag);
  }

  public b2Fixture GetFixtureList() {
    IntPtr cPtr = Box2DPINVOKE.b2Body_GetFixtureList__SWIG_0(swigCPtr);
    b2Fixture ret = (cPtr == IntPtr.Zero) ? null : new b2Fixture(cPtr, false);
    return ret;
  }

  public b2ContactEdge GetContactList() {
    // Returns null when the native list pointer is zero. Otherwise it returns the first edge,
    // wrapped without ownership.
    IntPtr cPtr = Box2DPINVOKE.b2Body_GetContactList__SWIG_0(swigCPtr);
    b2ContactEdge ret = (cPtr == IntPtr.Zero) ? null : new b2ContactEdge(cPtr, false);
    return ret;
  }

  public IntPtr GetUserData() {
    // User data is an opaque pointer passed through unchanged, and managing whatever it refers to
    // is left to the caller.
    IntPtr ret = Box2DPINVOKE.b2Body_GetUserData(swigCPtr);
    return ret;
  }

  public void SetUserData(IntPtr data) {
    Box2DPINVOKE.b2Body_SetUserData(swigCPtr, data);
  }

}

}
