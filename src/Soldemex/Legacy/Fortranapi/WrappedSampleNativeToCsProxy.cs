/*
 * Lets native code call ten WrappedSample members through the napaapi library. It uses the same
 * registration pattern: one delegate per proxy, held in a static field and handed to a native
 * Register entry point. Incoming strings arrive as a UTF-8 pointer plus a byte count, and raw
 * pointers are wrapped as IntPtr. The instance method receives its object as a GCHandle value.
 * When an exception is recorded, a proxy returns its default value (0, false or a null pointer),
 * so native callers must read the error state to tell a failure from a real zero. Out and ref
 * strings are written back into a buffer the native caller owns.
 */
using Soldemex.Legacy.NativeAccess;

namespace Soldemex.Legacy.Fortranapi
{
    /// <summary>
    /// Routes the sample API from native code into WrappedSample. Every proxy catches all
    /// exceptions and records them with SetSoldemexErrorState, so none crosses into native code.
    /// </summary>
    internal static class WrappedSampleNativeToCsProxy
    {
        #region Marshals: native->Cs method routing
        
        /// <summary>
        /// The native side exports one Register function per method, named RegisterWrappedSample_
        /// plus the method name.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "RegisterWrappedSample_TrivialMethod")]
        private static extern void RegisterWrappedSample_TrivialMethod(TrivialMethodProxyDelegate d);
        
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "RegisterWrappedSample_SimpleMethod")]
        private static extern void RegisterWrappedSample_SimpleMethod(SimpleMethodProxyDelegate d);
        
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "RegisterWrappedSample_MyPointerMethod")]
        private static extern void RegisterWrappedSample_MyPointerMethod(MyPointerMethodProxyDelegate d);
        
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "RegisterWrappedSample_GetInstance")]
        private static extern void RegisterWrappedSample_GetInstance(GetInstanceProxyDelegate d);
        
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "RegisterWrappedSample_MyInstanceMethod")]
        private static extern void RegisterWrappedSample_MyInstanceMethod(MyInstanceMethodProxyDelegate d);
        
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "RegisterWrappedSample_MyLogicalMethod")]
        private static extern void RegisterWrappedSample_MyLogicalMethod(MyLogicalMethodProxyDelegate d);
        
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "RegisterWrappedSample_MethodThatRaisesAnException")]
        private static extern void RegisterWrappedSample_MethodThatRaisesAnException(MethodThatRaisesAnExceptionProxyDelegate d);
        
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "RegisterWrappedSample_MethodWithOutStringParam")]
        private static extern void RegisterWrappedSample_MethodWithOutStringParam(MethodWithOutStringParamProxyDelegate d);
        
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "RegisterWrappedSample_MethodWithRefStringParam")]
        private static extern void RegisterWrappedSample_MethodWithRefStringParam(MethodWithRefStringParamProxyDelegate d);
        
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "RegisterWrappedSample_CreateFromString")]
        private static extern void RegisterWrappedSample_CreateFromString(CreateFromStringProxyDelegate d);
        #endregion
        
        /// <summary>
        /// Must run before native code calls any WrappedSample route. Passing the static fields
        /// keeps the delegates reachable so their function pointers stay valid.
        /// </summary>
        internal static void RegisterDelegatesToEnableCSCallsFromNativeCode()
        {
            RegisterWrappedSample_TrivialMethod(g_ReferenceToTrivialMethodProxyDelegateToKeepItFromBeingGarbageCollected);
            RegisterWrappedSample_SimpleMethod(g_ReferenceToSimpleMethodProxyDelegateToKeepItFromBeingGarbageCollected);
            RegisterWrappedSample_MyPointerMethod(g_ReferenceToMyPointerMethodProxyDelegateToKeepItFromBeingGarbageCollected);
            RegisterWrappedSample_GetInstance(g_ReferenceToGetInstanceProxyDelegateToKeepItFromBeingGarbageCollected);
            RegisterWrappedSample_MyInstanceMethod(g_ReferenceToMyInstanceMethodProxyDelegateToKeepItFromBeingGarbageCollected);
            RegisterWrappedSample_MyLogicalMethod(g_ReferenceToMyLogicalMethodProxyDelegateToKeepItFromBeingGarbageCollected);
            RegisterWrappedSample_MethodThatRaisesAnException(g_ReferenceToMethodThatRaisesAnExceptionProxyDelegateToKeepItFromBeingGarbageCollected);
            RegisterWrappedSample_MethodWithOutStringParam(g_ReferenceToMethodWithOutStringParamProxyDelegateToKeepItFromBeingGarbageCollected);
            RegisterWrappedSample_MethodWithRefStringParam(g_ReferenceToMethodWithRefStringParamProxyDelegateToKeepItFromBeingGarbageCollected);
            RegisterWrappedSample_CreateFromString(g_ReferenceToCreateFromStringProxyDelegateToKeepItFromBeingGarbageCollected);
        }
        
        #region Proxies: called by soldemex ThinAPI C code
        /// <summary>
        /// Has no arguments or result. Only the exception path matters here.
        /// </summary>
        internal static void TrivialMethodProxy()
        {
            try
            {
                WrappedSample.TrivialMethod();
            }
            catch (System.Exception ex)
            {
                ex.SetSoldemexErrorState();
            }
        }
        
        /// <summary>
        /// The string is decoded from y_length_proxy bytes. If SimpleMethod throws, the value
        /// returned is the initial 0.
        /// </summary>
        internal static unsafe int SimpleMethodProxy(int x_proxy, byte* y_proxy, int y_length_proxy, double d_proxy)
        {
            System.Int32 x = x_proxy;
            System.String y = new System.String((sbyte*) y_proxy, 0, y_length_proxy, UTF8);
            System.Double d = d_proxy;
            System.Int32 returnValue_proxy = 0;
            try
            {
                returnValue_proxy = WrappedSample.SimpleMethod(x, y, d);
            }
            catch (System.Exception ex)
            {
                ex.SetSoldemexErrorState();
            }
            return returnValue_proxy;
        }
        
        internal static unsafe void* MyPointerMethodProxy(void* myPointer_proxy)
        {
            // The raw pointer is wrapped without being dereferenced. Its meaning is left to
            // WrappedSample.MyPointerMethod.
            System.IntPtr myPointer = new System.IntPtr(myPointer_proxy);
            // A default IntPtr is zero, so on an exception the native caller receives a null
            // pointer.
            void* returnValue_proxy = (void*) new System.IntPtr();
            try
            {
                returnValue_proxy = (void*)WrappedSample.MyPointerMethod(myPointer);
            }
            catch (System.Exception ex)
            {
                ex.SetSoldemexErrorState();
            }
            return returnValue_proxy;
        }
        
        /// <summary>
        /// The IntPtr from GetInstance goes to native code as a raw pointer. A null pointer comes
        /// back if GetInstance throws.
        /// </summary>
        internal static unsafe void* GetInstanceProxy()
        {
            void* returnValue_proxy = (void*) new System.IntPtr();
            try
            {
                returnValue_proxy = (void*)WrappedSample.GetInstance();
            }
            catch (System.Exception ex)
            {
                ex.SetSoldemexErrorState();
            }
            return returnValue_proxy;
        }
        
        /// <summary>
        /// Native code identifies the object by a pointer-sized handle, not by a managed reference.
        /// </summary>
        internal static unsafe int MyInstanceMethodProxy(void* __selfHandle_proxy)
        {
            System.Int32 returnValue_proxy = 0;
            // The pointer is turned back into a GCHandle, and its Target is cast to WrappedSample.
            // A handle whose target is not a WrappedSample makes the cast throw
            // InvalidCastException.
            WrappedSample __self = (WrappedSample) ((System.Runtime.InteropServices.GCHandle) new System.IntPtr(__selfHandle_proxy)).Target;
            try
            {
                returnValue_proxy = __self.MyInstanceMethod();
            }
            catch (System.Exception ex)
            {
                ex.SetSoldemexErrorState();
            }
            return returnValue_proxy;
        }
        
        /// <summary>
        /// The bool is passed through on both sides. False is returned when an exception is
        /// recorded.
        /// </summary>
        internal static bool MyLogicalMethodProxy(bool justAParameter_proxy)
        {
            System.Boolean justAParameter = justAParameter_proxy;
            bool returnValue_proxy = false;
            try
            {
                returnValue_proxy = WrappedSample.MyLogicalMethod(justAParameter);
            }
            catch (System.Exception ex)
            {
                ex.SetSoldemexErrorState();
            }
            return returnValue_proxy;
        }
        
        /// <summary>
        /// Any exception, whatever ecode leads to, becomes the error state, and nothing else
        /// reports it to the native caller.
        /// </summary>
        internal static void MethodThatRaisesAnExceptionProxy(int ecode_proxy)
        {
            System.Int32 ecode = ecode_proxy;
            try
            {
                WrappedSample.MethodThatRaisesAnException(ecode);
            }
            catch (System.Exception ex)
            {
                ex.SetSoldemexErrorState();
            }
        }
        
        /// <summary>
        /// The native caller supplies a buffer and its size in bytes, and gets back the full UTF-8
        /// byte count through outstring_length_proxy. For example, a three-byte result in an
        /// eight-byte buffer fills bytes 0 to 2, leaves bytes 3 to 7 zero and writes 3 as the
        /// length. When the result is larger than the buffer, Trace.Assert reports it and the copy
        /// stops at the buffer size, but the length still gives the full count.
        /// </summary>
        internal static unsafe void MethodWithOutStringParamProxy(byte* outstring_proxy, int outstring_buffer_size_proxy, int* outstring_length_proxy)
        {
            try
            {
                System.String outstring;
                WrappedSample.MethodWithOutStringParam(out outstring);
                System.Byte[] _outstring_bytes = UTF8.GetBytes(outstring);
                System.Diagnostics.Trace.Assert(_outstring_bytes.Length <= outstring_buffer_size_proxy, "BUG: native string buffer too small to hold the output", "Please report this bug to Soldemex support.");
                // Zero-filling the whole buffer first clears earlier contents, so the bytes after
                // a shorter result are zeros.
                System.Runtime.InteropServices.Marshal.Copy(new byte[outstring_buffer_size_proxy], 0, (System.IntPtr) outstring_proxy, outstring_buffer_size_proxy);
                System.Runtime.InteropServices.Marshal.Copy(_outstring_bytes, 0, (System.IntPtr) outstring_proxy, System.Math.Min(_outstring_bytes.Length, outstring_buffer_size_proxy));
                *outstring_length_proxy = _outstring_bytes.Length;
            }
            catch (System.Exception ex)
            {
                ex.SetSoldemexErrorState();
            }
        }
        
        internal static unsafe void MethodWithRefStringParamProxy(byte* refstring_proxy, int refstring_buffer_size_proxy, int* refstring_length_proxy)
        {
            // The input is decoded from the byte count that *refstring_length_proxy holds on
            // entry, so the caller must set it to the current content length. The same buffer and
            // length then receive the output.
            System.String refstring = new System.String((sbyte*) refstring_proxy, 0, *refstring_length_proxy, UTF8);
            try
            {
                WrappedSample.MethodWithRefStringParam(ref refstring);
                System.Byte[] _refstring_bytes = UTF8.GetBytes(refstring);
                // From here on, the code follows the write-back steps of
                // MethodWithOutStringParamProxy: assert the size, zero-fill, copy up to the buffer
                // size, then report the full byte count.
                System.Diagnostics.Trace.Assert(_refstring_bytes.Length <= refstring_buffer_size_proxy, "BUG: native string buffer too small to hold the output", "Please report this bug to Soldemex support.");
                System.Runtime.InteropServices.Marshal.Copy(new byte[refstring_buffer_size_proxy], 0, (System.IntPtr) refstring_proxy, refstring_buffer_size_proxy);
                System.Runtime.InteropServices.Marshal.Copy(_refstring_bytes, 0, (System.IntPtr) refstring_proxy, System.Math.Min(_refstring_bytes.Length, refstring_buffer_size_proxy));
                *refstring_length_proxy = _refstring_bytes.Length;
            }
            catch (System.Exception ex)
            {
                ex.SetSoldemexErrorState();
            }
        }
        
        /// <summary>
        /// The name is decoded from name_length_proxy bytes. The four floats arrive as single
        /// precision and are forwarded without conversion. 0 is returned when an exception is
        /// recorded.
        /// </summary>
        internal static unsafe int CreateFromStringProxy(byte* name_proxy, int name_length_proxy, int type_proxy, float x_proxy, float y_proxy, float w_proxy, float h_proxy)
        {
            System.String name = new System.String((sbyte*) name_proxy, 0, name_length_proxy, UTF8);
            System.Int32 type = type_proxy;
            System.Single x = x_proxy;
            System.Single y = y_proxy;
            System.Single w = w_proxy;
            System.Single h = h_proxy;
            System.Int32 returnValue_proxy = 0;
            try
            {
                returnValue_proxy = WrappedSample.CreateFromString(name, type, x, y, w, h);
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
        /// These signatures must match the native callback prototypes. Declaration order has no
        /// effect; only the delegate passed to each Register call matters.
        /// </summary>
        private unsafe delegate int CreateFromStringProxyDelegate(byte* name_proxy, int name_length_proxy, int type_proxy, float x_proxy, float y_proxy, float w_proxy, float h_proxy);
        private unsafe delegate void* GetInstanceProxyDelegate();
        private delegate void MethodThatRaisesAnExceptionProxyDelegate(int ecode_proxy);
        private unsafe delegate void MethodWithOutStringParamProxyDelegate(byte* outstring_proxy, int outstring_buffer_size_proxy, int* outstring_length_proxy);
        private unsafe delegate void MethodWithRefStringParamProxyDelegate(byte* refstring_proxy, int refstring_buffer_size_proxy, int* refstring_length_proxy);
        private unsafe delegate int MyInstanceMethodProxyDelegate(void* __selfHandle_proxy);
        private delegate bool MyLogicalMethodProxyDelegate(bool justAParameter_proxy);
        private unsafe delegate void* MyPointerMethodProxyDelegate(void* myPointer_proxy);
        private unsafe delegate int SimpleMethodProxyDelegate(int x_proxy, byte* y_proxy, int y_length_proxy, double d_proxy);
        private delegate void TrivialMethodProxyDelegate();
        #endregion
        
        #region Proxy delegate variables                
        /// <summary>
        /// Decoding with this encoding replaces malformed input bytes instead of throwing, and
        /// encoding adds no byte-order mark.
        /// </summary>
        private static readonly System.Text.UTF8Encoding UTF8 = new System.Text.UTF8Encoding();
        /// <summary>
        /// One delegate instance per proxy, created once when the class is initialized. These are
        /// the exact objects that RegisterDelegatesToEnableCSCallsFromNativeCode hands to native
        /// code.
        /// </summary>
        private static readonly TrivialMethodProxyDelegate g_ReferenceToTrivialMethodProxyDelegateToKeepItFromBeingGarbageCollected = new TrivialMethodProxyDelegate(TrivialMethodProxy);
        private static readonly unsafe SimpleMethodProxyDelegate g_ReferenceToSimpleMethodProxyDelegateToKeepItFromBeingGarbageCollected = new SimpleMethodProxyDelegate(SimpleMethodProxy);
        private static readonly unsafe MyPointerMethodProxyDelegate g_ReferenceToMyPointerMethodProxyDelegateToKeepItFromBeingGarbageCollected = new MyPointerMethodProxyDelegate(MyPointerMethodProxy);
        private static readonly unsafe GetInstanceProxyDelegate g_ReferenceToGetInstanceProxyDelegateToKeepItFromBeingGarbageCollected = new GetInstanceProxyDelegate(GetInstanceProxy);
        private static readonly unsafe MyInstanceMethodProxyDelegate g_ReferenceToMyInstanceMethodProxyDelegateToKeepItFromBeingGarbageCollected = new MyInstanceMethodProxyDelegate(MyInstanceMethodProxy);
        private static readonly MyLogicalMethodProxyDelegate g_ReferenceToMyLogicalMethodProxyDelegateToKeepItFromBeingGarbageCollected = new MyLogicalMethodProxyDelegate(MyLogicalMethodProxy);
        private static readonly MethodThatRaisesAnExceptionProxyDelegate g_ReferenceToMethodThatRaisesAnExceptionProxyDelegateToKeepItFromBeingGarbageCollected = new MethodThatRaisesAnExceptionProxyDelegate(MethodThatRaisesAnExceptionProxy);
        private static readonly unsafe MethodWithOutStringParamProxyDelegate g_ReferenceToMethodWithOutStringParamProxyDelegateToKeepItFromBeingGarbageCollected = new MethodWithOutStringParamProxyDelegate(MethodWithOutStringParamProxy);
        private static readonly unsafe MethodWithRefStringParamProxyDelegate g_ReferenceToMethodWithRefStringParamProxyDelegateToKeepItFromBeingGarbageCollected = new MethodWithRefStringParamProxyDelegate(MethodWithRefStringParamProxy);
        private static readonly unsafe CreateFromStringProxyDelegate g_ReferenceToCreateFromStringProxyDelegateToKeepItFromBeingGarbageCollected = new CreateFromStringProxyDelegate(CreateFromStringProxy);
        #endregion
    }
}
