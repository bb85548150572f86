namespace Box2D
{

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Managed base for area queries. Native code calls back through the delegate that the public
/// constructor connects.
/// </summary>
public class b2QueryCallback : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  /// <summary>
  /// Wrappers made here for native pointers are never connected, so native code cannot call back
  /// into them.
  /// </summary>
  internal b2QueryCallback(IntPtr cPtr, bool cMemoryOwn)
  {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public b2QueryCallback() : this(Box2DPINVOKE.new_b2QueryCallback(), true) {
    SwigDirectorConnect();
  }

  private static Type[] swigMethodTypes0 = new Type[] { typeof(b2QueryCallback), typeof(b2Fixture) };
  private static b2QueryCallback queryCallback;

  /// <summary>
  /// Every native report goes to the instance stored here, not to the one that was connected, so
  /// set it before a query runs.
  /// </summary>
  public static void SetQueryCallback(b2QueryCallback callback)
  {
      queryCallback = callback;
  }

  public delegate bool SwigDelegateb2QueryCallback_0(IntPtr context, IntPtr fixture);

  internal static HandleRef getCPtr(b2QueryCallback obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2QueryCallback() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2QueryCallback(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual bool ReportFixture(b2QueryCallback context, b2Fixture fixture) {
    bool ret = Box2DPINVOKE.b2QueryCallback_ReportFixture(swigCPtr, b2QueryCallback.getCPtr(context), b2Fixture.getCPtr(fixture));
    return ret;
  }

  private void SwigDirectorConnect() {
    // The delegate is created only when a subclass overrides ReportFixture; otherwise null is
    // passed to native code.
    if (SwigDerivedClassHasMethod("ReportFixture", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateb2QueryCallback_0(SwigDirectorReportFixture);

    Box2DPINVOKE.b2QueryCallback_director_connect(swigCPtr, swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerived = ((System.Reflection.MemberInfo)methodInfo).DeclaringType.IsSubclassOf(typeof(b2QueryCallback));
    return hasDerived;
  }

  [AOT.MonoPInvokeCallback (typeof(b2QueryCallback.SwigDelegateb2QueryCallback_0))]
  private static bool SwigDirectorReportFixture(IntPtr context, IntPtr fixture) {
    // Zero pointers become null, and nonzero ones are wrapped without ownership.
    return queryCallback.ReportFixture((context == IntPtr.Zero) ? null : new b2QueryCallback(context, false), (fixture == IntPtr.Zero) ? null : new b2Fixture(fixture, false));
  }

  /// <summary>
  /// Kept in a field so the delegate stays reachable while native code holds its function pointer.
  /// </summary>
  private SwigDelegateb2QueryCallback_0 swigDelegate0;
}

}
