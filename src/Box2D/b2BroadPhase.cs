namespace Box2D {
    public class b2BroadPhase : System.IDisposable {
        private System.Runtime.InteropServices.HandleRef swigCPtr;
        protected bool swigCMemOwn;

        internal b2BroadPhase(System.IntPtr cPtr, bool cMemoryOwn) {
            swigCMemOwn = cMemoryOwn;
            // HandleRef keeps this wrapper reachable while a native call uses the pointer, so the
            // finalizer cannot run mid-call.
            swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
        }

        /// <summary>
        /// Owns the new native object, so Dispose or the finalizer deletes it.
        /// </summary>
        public b2BroadPhase() : this(Box2DPINVOKE.new_b2BroadPhase(), true) {
        }

        public static readonly int e_nullProxy = Box2DPINVOKE.b2BroadPhase_e_nullProxy_get();

        internal static System.Runtime.InteropServices.HandleRef getCPtr(b2BroadPhase obj) {
            // A null wrapper maps to a zero pointer instead of throwing.
            return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero) : obj.swigCPtr;
        }

        ~b2BroadPhase() {
            Dispose();
        }

        public virtual void Dispose() {
            lock (this) {
                if (swigCPtr.Handle != System.IntPtr.Zero) {
                    if (swigCMemOwn) {
                        // Ownership is cleared before the delete, so a repeated Dispose from the
                        // finalizer or another caller never frees the native object twice.
                        swigCMemOwn = false;
                        Box2DPINVOKE.delete_b2BroadPhase(swigCPtr);
                    }
                    swigCPtr = new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero);
                }
                // Runs on every call, so an explicit Dispose stops the finalizer from running
                // later.
                System.GC.SuppressFinalize(this);
            }
        }

        public int CreateProxy(b2AABB aabb, System.IntPtr userData) {
            int ret = Box2DPINVOKE.b2BroadPhase_CreateProxy(swigCPtr, b2AABB.getCPtr(aabb), userData);
            // The SWIG layer stores native errors and rethrows them here as managed exceptions.
            if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
            return ret;
        }

        public void DestroyProxy(int proxyId) {
            Box2DPINVOKE.b2BroadPhase_DestroyProxy(swigCPtr, proxyId);
        }

        public void MoveProxy(int proxyId, b2AABB aabb, b2Vec2 displacement) {
            Box2DPINVOKE.b2BroadPhase_MoveProxy(swigCPtr, proxyId, b2AABB.getCPtr(aabb), b2Vec2.getCPtr(displacement));
            if (Box2DPINVOKE.SWIGPendingException.Pending) throw Box2DPINVOKE.SWIGPendingException.Retrieve();
        }

        public void TouchProxy(int proxyId) {
            Box2DPINVOKE.b2BroadPhase_TouchProxy(swigCPtr, proxyId);
        }

        public b2AABB GetFatAABB(int proxyId) {
            // false: the returned box does not own its native memory, so disposing it frees
            // nothing.
            b2AABB ret = new b2AABB(Box2DPINVOKE.b2BroadPhase_GetFatAABB(swigCPtr, proxyId), false);
            return ret;
        }

        public System.IntPtr GetUserData(int proxyId) {
            System.IntPtr ret = Box2DPINVOKE.b2BroadPhase_GetUserData(swigCPtr, proxyId);
            return ret;
        }

        public bool TestOverlap(int proxyIdA, int proxyIdB) {
            bool ret = Box2DPINVOKE.b2BroadPhase_TestOverlap(swigCPtr, proxyIdA, proxyIdB);
            return ret;
        }

        public int GetProxyCount() {
            int ret = Box2DPINVOKE.b2BroadPhase_GetProxyCount(swigCPtr);
            return ret;
        }

        public int GetTreeHeight() {
            int ret = Box2DPINVOKE.b2BroadPhase_GetTreeHeight(swigCPtr);
            return ret;
        }

        public int GetTreeBalance() {
            int ret = Box2DPINVOKE.b2BroadPhase_GetTreeBalance(swigCPtr);
            return ret;
        }

        public float GetTreeQuality() {
            float ret = Box2DPINVOKE.b2BroadPhase_GetTreeQuality(swigCPtr);
            return ret;
        }
    }
}
