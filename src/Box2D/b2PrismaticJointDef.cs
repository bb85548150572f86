namespace Box2D
{

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Settings for a joint that lets two bodies slide along one axis. Only an instance made through
/// the public constructor owns and frees its native object.
/// </summary>
public class b2PrismaticJointDef : b2JointDef {
  private HandleRef swigCPtr;

  /// <summary>
  /// The base receives the pointer after native conversion to b2JointDef, which need not equal
  /// cPtr, so this class keeps its own copy.
  /// </summary>
  internal b2PrismaticJointDef(IntPtr cPtr, bool cMemoryOwn) : base(Box2DPINVOKE.b2PrismaticJointDef_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public b2PrismaticJointDef() : this(Box2DPINVOKE.new_b2PrismaticJointDef(), true) {
  }

  internal static HandleRef getCPtr(b2PrismaticJointDef obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2PrismaticJointDef() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        // Ownership is dropped before the delete so a second Dispose, including the one run by the
        // finalizer, cannot free the object twice.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2PrismaticJointDef(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      // swigCMemOwn is the inherited flag and is already false here, so the base does not delete
      // the same object again.
      base.Dispose();
    }
  }

  /// <summary>
  /// Box2D derives the local anchors, local axis and reference angle from the world-space anchor
  /// and axis. An error raised in native code is rethrown here as a managed exception.
  /// </summary>
  public void Initialize(b2Body bodyA, b2Body bodyB, b2Vec2 anchor, b2Vec2 axis) {
    Box2DPINVOKE.b2PrismaticJointDef_Initialize(swigCPtr, b2Body.getCPtr(bodyA), b2Body.getCPtr(bodyB), b2Vec2.getCPtr(anchor), b2Vec2.getCPtr(axis));
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
  }

  public b2Vec2 localAnchorA {
    set {
      Box2DPINVOKE.b2PrismaticJointDef_localAnchorA_set(swigCPtr, b2Vec2.getCPtr(value));
    } 
    get {
      IntPtr cPtr = Box2DPINVOKE.b2PrismaticJointDef_localAnchorA_get(swigCPtr);
      // The returned vector does not own its native memory, so disposing it frees nothing.
      b2Vec2 ret = (cPtr == IntPtr.Zero) ? null : new b2Vec2(cPtr, false);
      return ret;
    } 
  }

  public b2Vec2 localAnchorB {
    set {
      Box2DPINVOKE.b2PrismaticJointDef_localAnchorB_set(swigCPtr, b2Vec2.getCPtr(value));
    } 
    get {
      IntPtr cPtr = Box2DPINVOKE.b2PrismaticJointDef_localAnchorB_get(swigCPtr);
      b2Vec2 ret = (cPtr == IntPtr.Zero) ? null : new b2Vec2(cPtr, false);
      return ret;
    } 
  }

  public b2Vec2 localAxisA {
    set {
      Box2DPINVOKE.b2PrismaticJointDef_localAxisA_set(swigCPtr, b2Vec2.getCPtr(value));
    } 
    get {
      IntPtr cPtr = Box2DPINVOKE.b2PrismaticJointDef_localAxisA_get(swigCPtr);
      b2Vec2 ret = (cPtr == IntPtr.Zero) ? null : new b2Vec2(cPtr, false);
      return ret;
    } 
  }

  public float referenceAngle {
    set {
      Box2DPINVOKE.b2PrismaticJointDef_referenceAngle_set(swigCPtr, value);
    } 
    get {
      float ret = Box2DPINVOKE.b2PrismaticJointDef_referenceAngle_get(swigCPtr);
      return ret;
    } 
  }

  public bool enableLimit {
    set {
      Box2DPINVOKE.b2PrismaticJointDef_enableLimit_set(swigCPtr, value);
    } 
    get {
      bool ret = Box2DPINVOKE.b2PrismaticJointDef_enableLimit_get(swigCPtr);
      return ret;
    } 
  }

  /// <summary>
  /// Box2D expects lowerTranslation to be no greater than upperTranslation, and both apply only
  /// while enableLimit is true.
  /// </summary>
  public float lowerTranslation {
    set {
      Box2DPINVOKE.b2PrismaticJointDef_lowerTranslation_set(swigCPtr, value);
    } 
    get {
      float ret = Box2DPINVOKE.b2PrismaticJointDef_lowerTranslation_get(swigCPtr);
      return ret;
    } 
  }

  public float upperTranslation {
    set {
      Box2DPINVOKE.b2PrismaticJointDef_upperTranslation_set(swigCPtr, value);
    } 
    get {
      float ret = Box2DPINVOKE.b2PrismaticJointDef_upperTranslation_get(swigCPtr);
      return ret;
    } 
  }

  public bool enableMotor {
    set {
      Box2DPINVOKE.b2PrismaticJointDef_enableMotor_set(swigCPtr, value);
    } 
    get {
      bool ret = Box2DPINVOKE.b2PrismaticJointDef_enableMotor_get(swigCPtr);
      return ret;
    } 
  }

  /// <summary>
  /// This cap applies only while enableMotor is true.
  /// </summary>
  public float maxMotorForce {
    set {
      Box2DPINVOKE.b2PrismaticJointDef_maxMotorForce_set(swigCPtr, value);
    } 
    get {
      float ret = Box2DPINVOKE.b2PrismaticJointDef_maxMotorForce_get(swigCPtr);
      return ret;
    } 
  }

  public float motorSpeed {
    set {
      Box2DPINVOKE.b2PrismaticJointDef_motorSpeed_set(swigCPtr, value);
    } 
    get {
      float ret = Box2DPINVOKE.b2PrismaticJointDef_motorSpeed_get(swigCPtr);
      return ret;
    } 
  }

}

}
