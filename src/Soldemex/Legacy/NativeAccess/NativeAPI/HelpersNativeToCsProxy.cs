/*
 * Lets native code reach three Helpers calls: converting text to a handle, a handle to text, and
 * freeing a handle. Handles cross as void* and are wrapped as IntPtr without being dereferenced,
 * so their meaning is left to Helpers. Text comes in as a UTF-8 pointer plus a byte count and goes
 * out into a buffer supplied by the caller. Native code must call the register method before using
 * any of these routes.
 */
using Soldemex.Legacy.NativeAccess;

namespace Soldemex.Legacy.NativeAccess.NativeAPI
{
    /// <summary>
    /// Exposes the Helpers handle and string routines to native code; every proxy traps exceptions
    /// and turns them into the error state through SetSoldemexErrorState.
    /// </summary>
    internal static class HelpersNativeToCsProxy
    {
        #region Marshals: native->Cs method routing
        
        /// <summary>
        /// Entry points follow the RegisterHelpers_ plus method name convention that the native
        /// library exports.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "RegisterHelpers_Free")]
        private static extern void RegisterHelpers_Free(FreeProxyDelegate d);
        
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "RegisterHelpers_HandleToString")]
        private static extern void RegisterHelpers_HandleToString(HandleToStringProxyDelegate d);
        
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "RegisterHelpers_StringToHandle")]
        private static extern void RegisterHelpers_StringToHandle(StringToHandleProxyDelegate d);
        #endregion
        
        /// <summary>
        /// Passing the static fields keeps each delegate reachable, so the function pointers held
        /// by native code stay valid.
        /// </summary>
        internal static void RegisterDelegatesToEnableCSCallsFromNativeCode()
        {
            RegisterHelpers_Free(g_ReferenceToFreeProxyDelegateToKeepItFromBeingGarbageCollected);
            RegisterHelpers_HandleToString(g_ReferenceToHandleToStringProxyDelegateToKeepItFromBeingGarbageCollected);
            RegisterHelpers_StringToHandle(g_ReferenceToStringToHandleProxyDelegateToKeepItFromBeingGarbageCollected);
        }
        
        #region Proxies: called by soldemex ThinAPI C code
        /// <summary>
        /// Nothing is returned, so a failure in Helpers.Free shows up only in the error state.
        /// </summary>
        internal static unsafe void FreeProxy(void* objectHandle_proxy)
        {
            System.IntPtr objectHandle = new System.IntPtr(objectHandle_proxy);
            try
            {
                Helpers.Free(objectHandle);
            }
            catch (System.Exception ex)
            {
                ex.SetSoldemexErrorState();
            }
        }
        
        /// <summary>
        /// Uses the same buffer protocol as the other out-string proxies. The buffer is zeroed,
        /// then at most text_buffer_size_proxy bytes are copied, and the full UTF-8 byte count goes
        /// to *text_length_proxy. The caller can compare that count with its buffer size to detect
        /// truncation.
        /// </summary>
        internal static unsafe void HandleToStringProxy(void* objectHandle_proxy, byte* text_proxy, int text_buffer_size_proxy, int* text_length_proxy)
        {
            System.IntPtr objectHandle = new System.IntPtr(objectHandle_proxy);
            try
            {
                System.String text;
                Helpers.HandleToString(objectHandle, out text);
                System.Byte[] _text_bytes = UTF8.GetBytes(text);
                System.Diagnostics.Trace.Assert(_text_bytes.Length <= text_buffer_size_proxy, "BUG: native string buffer too small to hold the output", "Please report this bug to Soldemex support.");
                System.Runtime.InteropServices.Marshal.Copy(new byte[text_buffer_size_proxy], 0, (System.IntPtr) text_proxy, text_buffer_size_proxy);
                System.Runtime.InteropServices.Marshal.Copy(_text_bytes, 0, (System.IntPtr) text_proxy, System.Math.Min(_text_bytes.Length, text_buffer_size_proxy));
                *text_length_proxy = _text_bytes.Length;
            }
            catch (System.Exception ex)
            {
                ex.SetSoldemexErrorState();
            }
        }
        
        /// <summary>
        /// The text is decoded from text_length_proxy bytes. A null pointer is returned if
        /// Helpers.StringToHandle throws.
        /// </summary>
        internal static unsafe void* StringToHandleProxy(byte* text_proxy, int text_length_proxy)
        {
            System.String text = new System.String((sbyte*) text_proxy, 0, text_length_proxy, UTF8);
            void* returnValue_proxy = (void*) new System.IntPtr();
            try
            {
                returnValue_proxy = (void*)Helpers.StringToHandle(text);
            }
            catch (System.Exception ex)
            {
                ex.SetSoldemexErrorState();
            }
            return returnValue_proxy;
        }
        #endregion
        
        #region Delegate declarations
        /// <summary>
        /// These must match the native callback prototypes. All three are unsafe because they take
        /// raw pointers.
        /// </summary>
        private unsafe delegate void FreeProxyDelegate(void* objectHandle_proxy);
        private unsafe delegate void HandleToStringProxyDelegate(void* objectHandle_proxy, byte* text_proxy, int text_buffer_size_proxy, int* text_length_proxy);
        private unsafe delegate void* StringToHandleProxyDelegate(byte* text_proxy, int text_length_proxy);
        #endregion
        
        #region Proxy delegate variables                
        /// <summary>
        /// This encoding decodes invalid bytes into replacement characters instead of throwing, and
        /// writes no byte-order mark.
        /// </summary>
        private static readonly System.Text.UTF8Encoding UTF8 = new System.Text.UTF8Encoding();
        /// <summary>
        /// Created once per process and never reassigned, so the delegate registered with native
        /// code is never collected.
        /// </summary>
        private static readonly unsafe FreeProxyDelegate g_ReferenceToFreeProxyDelegateToKeepItFromBeingGarbageCollected = new FreeProxyDelegate(FreeProxy);
        private static readonly unsafe HandleToStringProxyDelegate g_ReferenceToHandleToStringProxyDelegateToKeepItFromBeingGarbageCollected = new HandleToStringProxyDelegate(HandleToStringProxy);
        private static readonly unsafe StringToHandleProxyDelegate g_ReferenceToStringToHandleProxyDelegateToKeepItFromBeingGarbageCollected = new StringToHandleProxyDelegate(StringToHandleProxy);
        #endregion
    }
}
