/*
 * Lets managed subclasses receive native contact events. The public constructor allocates the
 * native listener and then connects it. Only the callbacks a subclass overrides get a delegate,
 * and the native side receives those delegates together with null for the rest. Each delegate
 * wraps the raw pointers it is given in non-owning wrappers and calls the matching virtual method.
 */
namespace Box2D {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Managed base for contact callbacks. Native code calls back through the delegates that the public
/// constructor connects; an exception thrown in a callback is kept and rethrown by the b2World call
/// that was running.
/// </summary>
public class b2ContactListener : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  /// <summary>
  /// Builds a wrapper without connecting any callbacks. The director methods use this constructor
  /// to wrap the context pointer.
  /// </summary>
  internal b2ContactListener(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// The native object must exist before SwigDirectorConnect runs, because the connect call passes
  /// swigCPtr.
  /// </summary>
  public b2ContactListener() : this(Box2DPINVOKE.new_b2ContactListener(), true) {
    SwigDirectorConnect();
  }

  /// <summary>
  /// Each delegate receives only raw pointers, and the director methods below turn them into
  /// wrappers.
  /// </summary>
  public delegate void SwigDelegateb2ContactListener_0(IntPtr context, IntPtr contact);
  public delegate void SwigDelegateb2ContactListener_1(IntPtr context, IntPtr contact);
  public delegate void SwigDelegateb2ContactListener_2(IntPtr context, IntPtr contact, IntPtr oldManifold);
  public delegate void SwigDelegateb2ContactListener_3(IntPtr context, IntPtr contact, IntPtr impulse);

  internal static HandleRef getCPtr(b2ContactListener obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~b2ContactListener() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          Box2DPINVOKE.delete_b2ContactListener(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  // Box2D's own defaults do nothing.
  public virtual void BeginContact(b2ContactListener context, b2Contact contact) {
  }

  public virtual void EndContact(b2ContactListener context, b2Contact contact) {
  }

  public virtual void PreSolve(b2ContactListener context, b2Contact contact, b2Manifold oldManifold) {
  }

  public virtual void PostSolve(b2ContactListener context, b2Contact contact, b2ContactImpulse impulse) {
  }

  /// <summary>
  /// For example, a subclass that overrides only BeginContact gets swigDelegate0 set, while
  /// swigDelegate1 to swigDelegate3 stay null and are passed as null.
  /// </summary>
  private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("BeginContact", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateb2ContactListener_0(SwigDirectorBeginContact);
    if (SwigDerivedClassHasMethod("EndContact", swigMethodTypes1))
      swigDelegate1 = new SwigDelegateb2ContactListener_1(SwigDirectorEndContact);
    if (SwigDerivedClassHasMethod("PreSolve", swigMethodTypes2))
      swigDelegate2 = new SwigDelegateb2ContactListener_2(SwigDirectorPreSolve);
    if (SwigDerivedClassHasMethod("PostSolve", swigMethodTypes3))
      swigDelegate3 = new SwigDelegateb2ContactListener_3(SwigDirectorPostSolve);
    Box2DPINVOKE.b2ContactListener_director_connect(swigCPtr, swigDelegate0, swigDelegate1, swigDelegate2, swigDelegate3);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    // Looks up the method with the exact parameter types on the runtime type. For an override,
    // this lookup returns the subclass's declaration.
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // For a method that is not overridden, DeclaringType is b2ContactListener itself. IsSubclassOf
    // returns false for the same type, so no delegate is made.
    bool hasDerived = ((System.Reflection.MemberInfo)methodInfo).DeclaringType.IsSubclassOf(typeof(b2ContactListener));
    return hasDerived;
  }

  private void SwigDirectorBeginContact(IntPtr context, IntPtr contact) {
    // None of the wrappers own their pointers, so disposing them in a handler never deletes native
    // data. context becomes a new wrapper, not this instance.
    try { BeginContact(new b2ContactListener(context, false), new b2Contact(contact, false)); }
    catch (Exception e) { Box2DPINVOKE.SWIGPendingException.Set(e); }
  }

  private void SwigDirectorEndContact(IntPtr context, IntPtr contact) {
    try { EndContact(new b2ContactListener(context, false), new b2Contact(contact, false)); }
    catch (Exception e) { Box2DPINVOKE.SWIGPendingException.Set(e); }
  }

  private void SwigDirectorPreSolve(IntPtr context, IntPtr contact, IntPtr oldManifold) {
    // Catching every exception here means no managed exception propagates into the native caller.
    try { PreSolve(new b2ContactListener(context, false), new b2Contact(contact, false), new b2Manifold(oldManifold, false)); }
    catch (Exception e) { Box2DPINVOKE.SWIGPendingException.Set(e); }
  }

  private void SwigDirectorPostSolve(IntPtr context, IntPtr contact, IntPtr impulse) {
    try { PostSolve(new b2ContactListener(context, false), new b2Contact(contact, false), new b2ContactImpulse(impulse, false)); }
    catch (Exception e) { Box2DPINVOKE.SWIGPendingException.Set(e); }
  }

  // Kept in fields so the delegates stay reachable while native code holds their function pointers.
  private SwigDelegateb2ContactListener_0 swigDelegate0;
  private SwigDelegateb2ContactListener_1 swigDelegate1;
  private SwigDelegateb2ContactListener_2 swigDelegate2;
  private SwigDelegateb2ContactListener_3 swigDelegate3;

  /// <summary>
  /// These arrays must match the virtual methods' parameter lists exactly. Otherwise GetMethod
  /// returns null, and reading DeclaringType from it throws.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[] { typeof(b2ContactListener), typeof(b2Contact) };
  private static Type[] swigMethodTypes1 = new Type[] { typeof(b2ContactListener), typeof(b2Contact) };
  private static Type[] swigMethodTypes2 = new Type[] { typeof(b2ContactListener), typeof(b2Contact), typeof(b2Manifold) };
  private static Type[] swigMethodTypes3 = new Type[] { typeof(b2ContactListener), typeof(b2Contact), typeof(b2ContactImpulse) };
}

}
