/*
 * Wraps a native distance joint definition as a b2JointDef subclass and adds the anchors, length
 * and soft-joint fields. The base gets an upcast pointer for bodyA and bodyB, while this class
 * keeps the original pointer for its own fields. Both wrappers share one ownership flag.
 */
namespace Box2D {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// frequencyHz and dampingRatio are Box2D 2.3's soft-joint settings; the native side turns them into a spring when the joint is created.
/// </summary>
public class b2DistanceJointDef : b2JointDef {
  private HandleRef swigCPtr;

  /// <summary>
  /// The upcast runs before the base constructor stores the pointer, so the base handle addresses
  /// the b2JointDef part of the same native object.
  /// </summary>
  internal b2DistanceJointDef(IntPtr cPtr, bool cMemoryOwn) : base(Box2DPINVOKE.b2DistanceJointDef_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public b2DistanceJointDef() : this(Box2DPINVOKE.new_b2DistanceJointDef(), true) {
  }

  internal static new HandleRef getCPtr(b2DistanceJointDef obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2DistanceJointDef() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // Clearing the shared flag first makes the b2JointDef.Dispose call below skip its delete
          // and only zero its handle, so the native object is deleted once.
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2DistanceJointDef(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public b2Vec2 localAnchorA {
    set {
      Box2DPINVOKE.b2DistanceJointDef_localAnchorA_set(swigCPtr, b2Vec2.getCPtr(value));
    } 
    get {
      IntPtr cPtr = Box2DPINVOKE.b2DistanceJointDef_localAnchorA_get(swigCPtr);
      // Zero gives null. Otherwise the vector wrapper does not own its memory.
      b2Vec2 ret = (cPtr == IntPtr.Zero) ? null : new b2Vec2(cPtr, false);
      return ret;
    } 
  }

  public b2Vec2 localAnchorB {
    set {
      Box2DPINVOKE.b2DistanceJointDef_localAnchorB_set(swigCPtr, b2Vec2.getCPtr(value));
    } 
    get {
      IntPtr cPtr = Box2DPINVOKE.b2DistanceJointDef_localAnchorB_get(swigCPtr);
      b2Vec2 ret = (cPtr == IntPtr.Zero) ? null : new b2Vec2(cPtr, false);
      return ret;
    } 
  }

  public float length {
    set {
      // The value is stored as given, with no range check on the managed side.
      Box2DPINVOKE.b2DistanceJointDef_length_set(swigCPtr, value);
    } 
    get {
      float ret = Box2DPINVOKE.b2DistanceJointDef_length_get(swigCPtr);
      return ret;
    } 
  }

  public float frequencyHz {
    set {
      Box2DPINVOKE.b2DistanceJointDef_frequencyHz_set(swigCPtr, value);
    } 
    get {
      float ret = Box2DPINVOKE.b2DistanceJointDef_frequencyHz_get(swigCPtr);
      return ret;
    } 
  }

  public float dampingRatio {
    set {
      Box2DPINVOKE.b2DistanceJointDef_dampingRatio_set(swigCPtr, value);
    } 
    get {
      float ret = Box2DPINVOKE.b2DistanceJointDef_dampingRatio_get(swigCPtr);
      return ret;
    } 
  }

}

}
