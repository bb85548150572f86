/*
 * Wraps a native ray cast callback behind a handle so that C# subclasses can receive fixture
 * reports. The public constructor creates a native object that the wrapper owns. When a subclass
 * overrides ReportFixture, the constructor also gives native code a delegate to a static
 * forwarder. That forwarder wraps each raw pointer in a non-owning wrapper and calls ReportFixture
 * on the single instance stored by SetRayCastCallback.
 */
namespace Box2D
{

using System;
using System.Runtime.InteropServices;

public class b2RayCastCallback : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// When true, Dispose deletes the native object; wrappers built around pointers arriving from
  /// native code get false.
  /// </summary>
  protected bool swigCMemOwn;

  internal b2RayCastCallback(IntPtr cPtr, bool cMemoryOwn)
  {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public b2RayCastCallback() : this(Box2DPINVOKE.new_b2RayCastCallback(), true) {
    SwigDirectorConnect();
  }

  /// <summary>
  /// One slot shared by every instance; each SetRayCastCallback call replaces the previous
  /// callback.
  /// </summary>
  private static b2RayCastCallback rayCastCallback;

  /// <summary>
  /// Every native report goes to the instance stored here, not to the one that was connected, so
  /// set it before a ray cast runs.
  /// </summary>
  public static void SetRayCastCallback(b2RayCastCallback callback)
  {
      rayCastCallback = callback;
  }

  public delegate float SwigDelegateb2RayCastCallback_0(IntPtr context, IntPtr fixture, IntPtr point, IntPtr normal, float fraction);

  internal static HandleRef getCPtr(b2RayCastCallback obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2RayCastCallback() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      // Zeroing the handle below makes repeated Dispose calls, including the finalizer's, do
      // nothing.
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2RayCastCallback(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual float ReportFixture(b2RayCastCallback context, b2Fixture fixture, b2Vec2 point, b2Vec2 normal, float fraction) {
    float ret = Box2DPINVOKE.b2RayCastCallback_ReportFixture(swigCPtr, b2RayCastCallback.getCPtr(context), b2Fixture.getCPtr(fixture), b2Vec2.getCPtr(point), b2Vec2.getCPtr(normal), fraction);
    // Rethrows a managed exception recorded while the native call ran.
    if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  private void SwigDirectorConnect() {
    // Without an override the delegate stays null, and null is what gets connected.
    if (SwigDerivedClassHasMethod("ReportFixture", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateb2RayCastCallback_0(SwigDirectorReportFixture);

    Box2DPINVOKE.b2RayCastCallback_director_connect(swigCPtr, swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // GetMethod returns the most derived match, so the declaring type is a subclass only when
    // ReportFixture is overridden with exactly these parameter types.
    bool hasDerived = ((System.Reflection.MemberInfo)methodInfo).DeclaringType.IsSubclassOf(typeof(b2RayCastCallback));
    return hasDerived;
  }

  [AOT.MonoPInvokeCallback (typeof(b2RayCastCallback.SwigDelegateb2RayCastCallback_0))]
  private static float SwigDirectorReportFixture(IntPtr context, IntPtr fixture, IntPtr point, IntPtr normal, float fraction) {
    return rayCastCallback.ReportFixture((context == IntPtr.Zero) ? null : new b2RayCastCallback(context, false), (fixture == IntPtr.Zero) ? null : new b2Fixture(fixture, false), new b2Vec2(point, false), new b2Vec2(normal, false), fraction);
  }

  /// <summary>
  /// Held in a field so the delegate handed to native code stays reachable.
  /// </summary>
  private SwigDelegateb2RayCastCallback_0 swigDelegate0;

  private static Type[] swigMethodTypes0 = new Type[] { typeof(b2RayCastCallback), typeof(b2Fixture), typeof(b2Vec2), typeof(b2Vec2), typeof(float) };
}

}
