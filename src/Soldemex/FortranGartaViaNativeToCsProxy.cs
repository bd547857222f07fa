/*
 * Lets native code in the napaapi library call four FortranGartaVia methods. Each proxy method is
 * wrapped in a delegate stored in a static readonly field. The register method passes each
 * delegate to its native Register entry point, and the native side later calls back through the
 * resulting function pointer. Byte strings arrive as a pointer plus a byte count and are decoded
 * as UTF-8 before forwarding. Boolean results and the RunRuby pointers are passed straight
 * through.
 */
namespace Soldemex
{
    /// <summary>
    /// Routes calls from native code into FortranGartaVia; every proxy delegate is registered once
    /// through RegisterDelegatesToEnableCSCallsFromNativeCode.
    /// </summary>
    internal static class FortranGartaViaNativeToCsProxy
    {
        #region Marshals: native->Cs method routing
        
        /// <summary>
        /// Each import hands one delegate to the native side. The EntryPoint names are what the DLL
        /// must export, so renaming the C# method does not change the binding.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "RegisterFortranGartaVia_ScriptingInitialized")]
        private static extern void RegisterFortranGartaVia_ScriptingInitialized(ScriptingInitializedProxyDelegate d);
        
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "RegisterFortranGartaVia_Exception")]
        private static extern void RegisterFortranGartaVia_Exception(ExceptionProxyDelegate d);
        
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "RegisterFortranGartaVia_UnitTestRunning")]
        private static extern void RegisterFortranGartaVia_UnitTestRunning(UnitTestRunningProxyDelegate d);
        
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "RegisterFortranGartaVia_RunRuby")]
        private static extern void RegisterFortranGartaVia_RunRuby(RunRubyProxyDelegate d);
        #endregion
        
        /// <summary>
        /// Registration must happen before native code tries to call any of these four routes. The
        /// static readonly fields are passed instead of new delegates so that each delegate stays
        /// referenced for the life of the process. A delegate that only native code refers to can
        /// be garbage collected, which leaves native code holding a dangling function pointer.
        /// </summary>
        internal static void RegisterDelegatesToEnableCSCallsFromNativeCode()
        {
            RegisterFortranGartaVia_ScriptingInitialized(g_ReferenceToScriptingInitializedProxyDelegateToKeepItFromBeingGarbageCollected);
            RegisterFortranGartaVia_Exception(g_ReferenceToExceptionProxyDelegateToKeepItFromBeingGarbageCollected);
            RegisterFortranGartaVia_UnitTestRunning(g_ReferenceToUnitTestRunningProxyDelegateToKeepItFromBeingGarbageCollected);
            RegisterFortranGartaVia_RunRuby(g_ReferenceToRunRubyProxyDelegateToKeepItFromBeingGarbageCollected);
        }
        
        #region Proxies: called by soldemex ThinAPI C code
        internal static bool ScriptingInitializedProxy()
        {
            // The value from FortranGartaVia.ScriptingInitialized is returned unchanged. The false
            // initializer is overwritten on the next line.
            bool ret_proxy  = false;
            ret_proxy = FortranGartaVia.ScriptingInitialized();
            return ret_proxy;
        }
        
        internal static unsafe void ExceptionProxy(byte* message_proxy, int message_length_proxy, byte* stackTrace_proxy, int stackTrace_length_proxy)
        {
            // Both strings are decoded from exactly the given byte counts, so native code need not
            // null-terminate them. A length of 0 gives an empty string.
            System.String message = new System.String((sbyte*) message_proxy, 0, message_length_proxy, UTF8);
            System.String stackTrace = new System.String((sbyte*) stackTrace_proxy, 0, stackTrace_length_proxy, UTF8);
            FortranGartaVia.Exception(message, stackTrace);
        }
        
        /// <summary>
        /// Same pass-through shape as ScriptingInitializedProxy.
        /// </summary>
        internal static bool UnitTestRunningProxy()
        {
            bool ret_proxy  = false;
            ret_proxy = FortranGartaVia.UnitTestRunning();
            return ret_proxy;
        }
        
        /// <summary>
        /// The pointers are passed through unchanged; only FortranGartaVia.RunRuby interprets them,
        /// and valuesCount is the element count it relies on.
        /// </summary>
        internal static void RunRubyProxy(global::Soldemex.Legacy.SoldemexPointer valuesType_proxy, global::Soldemex.Legacy.SoldemexPointer numericValues_proxy, global::Soldemex.Legacy.SoldemexPointer stringValues_proxy, System.Int32 valuesCount_proxy)
        {
            global::Soldemex.Legacy.SoldemexPointer valuesType = valuesType_proxy;
            global::Soldemex.Legacy.SoldemexPointer numericValues = numericValues_proxy;
            global::Soldemex.Legacy.SoldemexPointer stringValues = stringValues_proxy;
            System.Int32 valuesCount = valuesCount_proxy;
            FortranGartaVia.RunRuby(valuesType, numericValues, stringValues, valuesCount);
        }
        #endregion
        
        #region Delegate declarations
        /// <summary>
        /// These signatures must match the callback prototypes on the native side. The
        /// pointer-taking ones are unsafe because they use byte*.
        /// </summary>
        private unsafe delegate void ExceptionProxyDelegate(byte* message_proxy, int message_length_proxy, byte* stackTrace_proxy, int stackTrace_length_proxy);
        private delegate void RunRubyProxyDelegate(global::Soldemex.Legacy.SoldemexPointer valuesType_proxy, global::Soldemex.Legacy.SoldemexPointer numericValues_proxy, global::Soldemex.Legacy.SoldemexPointer stringValues_proxy, System.Int32 valuesCount_proxy);
        private delegate bool ScriptingInitializedProxyDelegate();
        private delegate bool UnitTestRunningProxyDelegate();
        #endregion
        
        #region Proxy delegate variables                
        /// <summary>
        /// A UTF8Encoding built with the default constructor writes no byte-order mark, and when
        /// decoding it replaces invalid bytes instead of throwing.
        /// </summary>
        private static readonly System.Text.UTF8Encoding UTF8 = new System.Text.UTF8Encoding();
        /// <summary>
        /// Each field is built once, when the class is initialized, and is never reassigned. The
        /// instance passed to native code is therefore the one kept alive.
        /// </summary>
        private static readonly ScriptingInitializedProxyDelegate g_ReferenceToScriptingInitializedProxyDelegateToKeepItFromBeingGarbageCollected = new ScriptingInitializedProxyDelegate(ScriptingInitializedProxy);
        private static readonly unsafe ExceptionProxyDelegate g_ReferenceToExceptionProxyDelegateToKeepItFromBeingGarbageCollected = new ExceptionProxyDelegate(ExceptionProxy);
        private static readonly UnitTestRunningProxyDelegate g_ReferenceToUnitTestRunningProxyDelegateToKeepItFromBeingGarbageCollected = new UnitTestRunningProxyDelegate(UnitTestRunningProxy);
        private static readonly RunRubyProxyDelegate g_ReferenceToRunRubyProxyDelegateToKeepItFromBeingGarbageCollected = new RunRubyProxyDelegate(RunRubyProxy);
        #endregion
    }
}
