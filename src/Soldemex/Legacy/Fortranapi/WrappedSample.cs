namespace Soldemex.Legacy.Fortranapi
{
	using System;
    using NativeAPI = Soldemex.Legacy.NativeAccess.NativeAPI;
	
	/// <summary>   
    /// This demonstration class is a wrapper for specific native methods. 
    /// Used on internal tests.
    /// <p/>
    /// Mappings for every supported type can be seen in this class: 
    /// <ul type="disc">
    /// <li> primitive data types (char, int, long, float, double),</li>
    /// <li> array types,</li>
    /// <li> enumeration types,</li>
    /// <li> instance/class methods for a class instance,</li>
    /// <li> logical methods with primitive types as return values,</li>
    /// <li> using custom library ("NativeNAPAapi") in NativeAccessible attribute
    /// parameter,</li>
    /// <li> and exception handling with exception in native code</li></ul>
    /// </summary>
	public class WrappedSample
	{
        /// <summary>
        /// Constants whose values are checked by tests of the native mapping.
        /// </summary>
        [Soldemex.Legacy.NativeAccess.NativeAPI.NativeAccessible]
        private const int MYCONSTANT =1;
        private const double MYDCONSTANT = 2.718;
        internal const string MYSCONSTANT = "hello";
        private const string MYSCONSTANT2 = "hello\\there";

        /// <summary>
        /// A single instance handed out to native code through GetInstance.
        /// </summary>
        private static readonly WrappedSample g_ws = new WrappedSample();

		[System.Diagnostics.DebuggerDisplay("I'm a dummy property", Name = "FakeName")]
		public int PropertyWithAttributeWithNamedParameter { get; set; }
		
		public static bool TrivialMethodInvoked { get; private set; }
		
		public static int ValueOfX { get; private set; }
		public static string ValueOfY { get; private set; }
        public static double ValueOfD { get; private set; }
		
		/// <summary> 'Trivial' means: returns no value, no input parameters.</summary>
		[Soldemex.Legacy.NativeAccess.NativeAPI.NativeAccessible]
		public static void TrivialMethod() {
			TrivialMethodInvoked = true;
		}

        /// <summary> Has a return value and multiple input parameters of different
        /// but primitive type (int, string, double).
        /// </summary>
		[Soldemex.Legacy.NativeAccess.NativeAPI.NativeAccessible]
		public static int SimpleMethod(int x, string y, double d) {
			ValueOfX = x;
			ValueOfY = y;
			ValueOfD = d;
			// The fixed return value lets a test confirm the call went through.
			return 123;
		}
		
		/// <summary>
		/// Returns the native pointer to the instance, that is, simply what
		/// was given as the input parameter.
		/// </summary>
        /// <seealso cref="GetInstance"/>
		[Soldemex.Legacy.NativeAccess.NativeAPI.NativeAccessible]
		public static IntPtr MyPointerMethod(IntPtr myPointer) {
			return myPointer;
		}
		
        /// <summary> Returns the singleton instance of this class.
        /// <p/>
        /// Creation is requested by this method in native code through CInterface function calls.
        /// </summary>
        /// <seealso cref="MyInstanceMethod"/>
		[Soldemex.Legacy.NativeAccess.NativeAPI.NativeAccessible]
		public static IntPtr GetInstance() {
			// Each call allocates a new GCHandle that is never freed here, so the native side is
			// responsible for freeing it.
			var gch = System.Runtime.InteropServices.GCHandle.Alloc(g_ws);
			return (IntPtr)gch;
		}
		
        /// <returns> Always 42.</returns>
        /// <seealso cref="GetInstance"/>
        [Soldemex.Legacy.NativeAccess.NativeAPI.NativeAccessible]
        public int MyInstanceMethod() {
            return 42;
        }

        /// <returns> The given parameter.</returns>
        [Soldemex.Legacy.NativeAccess.NativeAPI.NativeAccessible]
		public static bool MyLogicalMethod(bool justAParameter) {
			return justAParameter;
		}

		/// <summary> Demonstrates the exception mapping from native code, and the 
		/// (external) ERROR functionality to the Java side.
		/// <p/>
		/// When ecode is greater than zero, special SoldemexNativeException
		/// is thrown with ERROR category kError and the value of ecode as the error code.
		/// <p/>
		/// Otherwise an Exception is thrown with message "hello".
		/// </summary>
        /// <seealso cref="NativeAccess.KEExt.Error(string,int,int)"/>
		/// <seealso cref="NativeAccess.NOSErrorCategory"/>
		[Soldemex.Legacy.NativeAccess.NativeAPI.NativeAccessible]
		public static void MethodThatRaisesAnException(int ecode) {
			// A positive ecode maps to a native error exception; zero and negative values fall
			// through to a plain exception.
			if (ecode > 0) {
				throw new NativeAccess.SoldemexNativeException(NativeAccess.NOSErrorCategory.kError, ecode, 0);
			}
			throw new System.Exception("hello");
		}
		
        /// <summary> Out parameters in native side are represented as 1-element
        /// arrays for Java.
        /// </summary>
		[Soldemex.Legacy.NativeAccess.NativeAPI.NativeAccessible]
		public static void MethodWithOutStringParam(out string outstring)
		{
			outstring = "hello";
		}
        
        /// <summary>
        /// Simple ref (inout) parameter demonstration. Functions like
        /// the out parameter in this respect.
        /// </summary>
		[Soldemex.Legacy.NativeAccess.NativeAPI.NativeAccessible]
		public static void MethodWithRefStringParam(ref string refstring)
		{
			// Appends to the incoming value, so a test can check that both the input and output
			// directions work.
			refstring = refstring + "hello";
		}
		
        /// <summary> NativeAccessible attribute's value determines the native library
        /// to be used for this method call. In a normal situation, the
        /// value of the parameter is the empty string.
        /// If the 'nativeAccessibleName' KeyTable file setting is set,
        /// the attribute's value takes precendence over the default library name
        /// (NativeAPI) and IS USED instead of the default value.
        /// </summary>
		/// <seealso cref="NativeAccess.NativeAPI"/>
		[Soldemex.Legacy.NativeAccess.NativeAPI.NativeAccessible]
		public static int CreateFromString(string name, int type, float x, float y, float w, float h)
		{
			return 0;
		}

        #region Enum Types

        /// <summary> Anonymous flag is an element-typeless flag. In C#, the
        /// enumeration type is compatible implicitly with () supertype.
        /// </summary>
        /// <seealso cref="NativeAccess.NativeAPI.NativeAccessible"/>
        [NativeAPI.NativeAccessible]
        [Flags]
        public enum AnotherEnum
        {
            /// <summary>
            /// Flags enum with a zero member, so Some means no flags set.
            /// </summary>
            Some = 0,
            Values = 1,
            Here = 2,
        }

        #endregion
    }
}
