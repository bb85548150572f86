namespace Box2D {
using System;
using System.Runtime.InteropServices;

/// <summary>
/// A definition only. Changing it after a joint has been created from it does not affect that
/// joint.
/// </summary>
public class b2RevoluteJointDef : b2JointDef {
  private HandleRef swigCPtr;

  /// <summary>
  /// The base gets the native upcast pointer, and swigCPtr keeps the derived one for
  /// revolute-specific calls.
  /// </summary>
  internal b2RevoluteJointDef(IntPtr cPtr, bool cMemoryOwn) : base(Box2DPINVOKE.b2RevoluteJointDef_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public b2RevoluteJointDef() : this(Box2DPINVOKE.new_b2RevoluteJointDef(), true) {
  }

  internal static HandleRef getCPtr(b2RevoluteJointDef obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2RevoluteJointDef() {
    Dispose();
  }

  /// <summary>
  /// Clears the shared ownership flag before base.Dispose, so the native definition is deleted
  /// once, via its derived type.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2RevoluteJointDef(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  /// <summary>
  /// Box2D derives both local anchors from the world anchor and takes referenceAngle from the
  /// bodies' current angles. Place the bodies before calling.
  /// </summary>
  public void Initialize(b2Body bodyA, b2Body bodyB, b2Vec2 anchor) {
    Box2DPINVOKE.b2RevoluteJointDef_Initialize(swigCPtr, b2Body.getCPtr(bodyA), b2Body.getCPtr(bodyB), b2Vec2.getCPtr(anchor));
    // An argument error raised inside the native call is queued as a pending exception. It is
    // rethrown here, after the call returns.
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
  }

  public b2Vec2 localAnchorA { 
    set { 
      Box2DPINVOKE.b2RevoluteJointDef_localAnchorA_set(swigCPtr, b2Vec2.getCPtr(value));
    } 
    get { 
      IntPtr cPtr = Box2DPINVOKE.b2RevoluteJointDef_localAnchorA_get(swigCPtr);
      // Non-owning view into this definition. Writing through it edits the definition, and it must
      // not outlive it.
      b2Vec2 ret = (cPtr == IntPtr.Zero) ? null : new b2Vec2(cPtr, false);
      return ret;
    } 
  }

  public b2Vec2 localAnchorB { 
    set { 
      Box2DPINVOKE.b2RevoluteJointDef_localAnchorB_set(swigCPtr, b2Vec2.getCPtr(value));
    } 
    get { 
      IntPtr cPtr = Box2DPINVOKE.b2RevoluteJointDef_localAnchorB_get(swigCPtr);
      b2Vec2 ret = (cPtr == IntPtr.Zero) ? null : new b2Vec2(cPtr, false);
      return ret;
    } 
  }

  public float referenceAngle { 
    set { 
      Box2DPINVOKE.b2RevoluteJointDef_referenceAngle_set(swigCPtr, value);
    } 
    get { 
      float ret = Box2DPINVOKE.b2RevoluteJointDef_referenceAngle_get(swigCPtr);
      return ret;
    } 
  }

  public bool enableLimit { 
    set { 
      Box2DPINVOKE.b2RevoluteJointDef_enableLimit_set(swigCPtr, value);
    } 
    get { 
      bool ret = Box2DPINVOKE.b2RevoluteJointDef_enableLimit_get(swigCPtr);
      return ret;
    } 
  }

  /// <summary>
  /// Radians. Keep lowerAngle &lt;= upperAngle. The limit applies only if enableLimit is true.
  /// </summary>
  public float lowerAngle { 
    set { 
      Box2DPINVOKE.b2RevoluteJointDef_lowerAngle_set(swigCPtr, value);
    } 
    get { 
      float ret = Box2DPINVOKE.b2RevoluteJointDef_lowerAngle_get(swigCPtr);
      return ret;
    } 
  }

  public float upperAngle { 
    set { 
      Box2DPINVOKE.b2RevoluteJointDef_upperAngle_set(swigCPtr, value);
    } 
    get { 
      float ret = Box2DPINVOKE.b2RevoluteJointDef_upperAngle_get(swigCPtr);
      return ret;
    } 
  }

  public bool enableMotor { 
    set { 
      Box2DPINVOKE.b2RevoluteJointDef_enableMotor_set(swigCPtr, value);
    } 
    get { 
      bool ret = Box2DPINVOKE.b2RevoluteJointDef_enableMotor_get(swigCPtr);
      return ret;
    } 
  }

  /// <summary>
  /// Radians per second. It has effect only if enableMotor is true, and the torque used is capped
  /// by maxMotorTorque.
  /// </summary>
  public float motorSpeed { 
    set { 
      Box2DPINVOKE.b2RevoluteJointDef_motorSpeed_set(swigCPtr, value);
    } 
    get { 
      float ret = Box2DPINVOKE.b2RevoluteJointDef_motorSpeed_get(swigCPtr);
      return ret;
    } 
  }

  public float maxMotorTorque { 
    set { 
      Box2DPINVOKE.b2RevoluteJointDef_maxMotorTorque_set(swigCPtr, value);
    } 
    get { 
      float ret = Box2DPINVOKE.b2RevoluteJointDef_maxMotorTorque_get(swigCPtr);
      return ret;
    } 
  }

}

}
