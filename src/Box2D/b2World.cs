/*
 * Owns a native world built from a gravity vector and forwards body, joint, listener and query
 * calls to it. Bodies and joints come back as non-owning wrappers, so disposing them never deletes
 * the native objects; DestroyBody and DestroyJoint pass them back to the native world. Disposing
 * an owning world deletes the native world once.
 */
namespace Box2D {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Step, QueryAABB and RayCast rethrow here an exception that a contact callback raised during the call.
/// </summary>
public class b2World : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal b2World(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// gravity crosses as a pointer. A problem recorded by the native constructor is rethrown after
  /// the wrapper is built.
  /// </summary>
  public b2World(b2Vec2 gravity) : this(Box2DPINVOKE.new_b2World(b2Vec2.getCPtr(gravity)), true) {
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
  }

  internal static HandleRef getCPtr(b2World obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2World() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2World(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public void SetContactListener(b2ContactListener listener) {
    // The wrapper keeps no reference to listener, so the caller must keep the managed listener
    // alive while the world uses it.
    Box2DPINVOKE.b2World_SetContactListener(swigCPtr, b2ContactListener.getCPtr(listener));
  }

  public b2Body CreateBody(b2BodyDef def) {
    IntPtr cPtr = Box2DPINVOKE.b2World_CreateBody(swigCPtr, b2BodyDef.getCPtr(def));
    // A zero pointer from the native call gives null; otherwise the b2Body wrapper returned is
    // non-owning.
    b2Body ret = (cPtr == IntPtr.Zero) ? null : new b2Body(cPtr, false);
    return ret;
  }

  public void DestroyBody(b2Body body) {
    // After this call, any existing b2Body wrapper for the body still holds its old pointer.
    Box2DPINVOKE.b2World_DestroyBody(swigCPtr, b2Body.getCPtr(body));
  }

  public b2Joint CreateJoint(b2JointDef def) {
    IntPtr cPtr = Box2DPINVOKE.b2World_CreateJoint(swigCPtr, b2JointDef.getCPtr(def));
    b2Joint ret = (cPtr == IntPtr.Zero) ? null : new b2Joint(cPtr, false);
    return ret;
  }

  public void DestroyJoint(b2Joint joint) {
    Box2DPINVOKE.b2World_DestroyJoint(swigCPtr, b2Joint.getCPtr(joint));
  }

  public void Step(float timeStep, int velocityIterations, int positionIterations) {
    Box2DPINVOKE.b2World_Step(swigCPtr, timeStep, velocityIterations, positionIterations);
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
  }

  public void QueryAABB(b2QueryCallback callback, b2AABB aabb) {
    Box2DPINVOKE.b2World_QueryAABB(swigCPtr, b2QueryCallback.getCPtr(callback), b2AABB.getCPtr(aabb));
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
  }

  public void RayCast(b2RayCastCallback callback, b2Vec2 point1, b2Vec2 point2) {
    Box2DPINVOKE.b2World_RayCast(swigCPtr, b2RayCastCallback.getCPtr(callback), b2Vec2.getCPtr(point1), b2Vec2.getCPtr(point2));
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
  }

}

}
