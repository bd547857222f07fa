using Soldemex.Legacy.NativeAccess;

namespace Soldemex.Legacy.Jservicefunctions.Invoker
{
    /// <summary>
    /// Exposes the .NET service functions (JSFInvoker.InvokeSFstatic) to native code: the host's
    /// script calls JN, DBC, FEMS and GCS through it. Failures reach the host in the error state.
    /// </summary>
    internal static class JSFInvokerNativeToCsProxy
    {
        #region Marshals: native->Cs method routing
        
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "RegisterJSFInvoker_InvokeSFstatic")]
        private static extern void RegisterJSFInvoker_InvokeSFstatic(InvokeSFstaticProxyDelegate d);
        #endregion
        
        /// <summary>
        /// Call once before native code calls a .NET service function; the static field keeps the
        /// registered delegate alive.
        /// </summary>
        internal static void RegisterDelegatesToEnableCSCallsFromNativeCode()
        {
            RegisterJSFInvoker_InvokeSFstatic(g_ReferenceToInvokeSFstaticProxyDelegateToKeepItFromBeingGarbageCollected);
        }
        
        #region Proxies: called by soldemex ThinAPI C code
        internal static unsafe void InvokeSFstaticProxy(byte* ssName_proxy, int ssName_length_proxy, byte* sfName_proxy, int sfName_length_proxy, long typerecPtr, long numrecPtr, long strrecPtr)
        {
            System.String ssName = new System.String((sbyte*) ssName_proxy, 0, ssName_length_proxy, UTF8);
            System.String sfName = new System.String((sbyte*) sfName_proxy, 0, sfName_length_proxy, UTF8);
            try
            {
                JSFInvoker.InvokeSFstatic(ssName, sfName, typerecPtr, numrecPtr, strrecPtr);
            }
            catch (System.Exception ex)
            {
                ex.SetSoldemexErrorState();
            }
        }
        #endregion
        
        #region Delegate declarations
        private unsafe delegate void InvokeSFstaticProxyDelegate(byte* ssName_proxy, int ssName_length_proxy, byte* sfName_proxy, int sfName_length_proxy, long typerecPtr, long numrecPtr, long strrecPtr);
        #endregion
        
        #region Proxy delegate variables                
        private static readonly System.Text.UTF8Encoding UTF8 = new System.Text.UTF8Encoding();
        private static readonly unsafe InvokeSFstaticProxyDelegate g_ReferenceToInvokeSFstaticProxyDelegateToKeepItFromBeingGarbageCollected = new InvokeSFstaticProxyDelegate(InvokeSFstaticProxy);
        #endregion
    }
}
