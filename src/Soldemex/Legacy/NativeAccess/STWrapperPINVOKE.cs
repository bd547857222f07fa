/*
 * Declares the raw native entry points for steel data: loading, initializing and updating models,
 * converting between ids and indexes, selecting objects, and reading quantities of main objects
 * and their parts. They run no thread check or error read of their own. Eight of them read a
 * quantity in one shape: one or two indexes, qnt and qual go in, and ival, rval, a string buffer
 * at outputSval and type come out.
 */
using System;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// The native entry points behind STWrapper, in the library "napaapi". Each one is named
    /// STWrapper_&lt;member&gt; there.
    /// </summary>
    internal static class STWrapperPINVOKE
    {
        /// <summary>
        /// Nothing is raised while the string arguments are marshalled, so no exception is ever pending.
        /// </summary>
        internal static class SWIGPendingException
        {
            /// <summary>
            /// Always false, so no pending exception is reported after any of these calls.
            /// </summary>
            internal static bool Pending
            {
                get { return false; }
            }

            /// <summary>
            /// Always null, matching Pending never being true.
            /// </summary>
            internal static Exception Retrieve()
            {
                return null;
            }
        }

        /// <summary>
        /// curve is a native address the caller owns; name goes out with the default CharSet.Ansi
        /// marshalling.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "STWrapper_CurveLimitation")]
        internal static extern void CurveLimitation(int ia, IntPtr curve, string name);

        /// <summary>
        /// Returns its result directly as a double, so no buffer is needed.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "STWrapper_GetAngle")]
        internal static extern double GetAngle(int ia, int ist, double k);

        /// <summary>
        /// ival, rval and type are out parameters the marshaller writes back; the string result
        /// lands in the buffer at outputSval, which the caller must allocate.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "STWrapper_GetBracketQuantity")]
        internal static extern void GetBracketQuantity(int ia, int ist, int qnt, string qual, out int ival, out double rval, IntPtr outputSval, out int type);

        /// <summary>
        /// Returns an int and also writes through convResult, a caller-supplied address.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "STWrapper_GetCSProperties")]
        internal static extern int GetCSProperties(string str, double tc, double tca, int ia, int ist, int axis, double q, IntPtr convResult, string opt);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "STWrapper_GetCutoutQuantity")]
        internal static extern void GetCutoutQuantity(int ia, int ind, int qnt, string qual, out int ival, out double rval, IntPtr outputSval, out int type);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "STWrapper_GetGeometryOfObject")]
        internal static extern void GetGeometryOfObject(string arg0, IntPtr list, IntPtr result, int axis, double q, string type, string opt);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "STWrapper_GetHoleQuantity")]
        internal static extern void GetHoleQuantity(int ia, int ind, int qnt, string qual, out int ival, out double rval, IntPtr outputSval, out int type);

        /// <summary>
        /// Takes one index, iarr, where the other quantity readers take two.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "STWrapper_GetMainObjectQuantity")]
        internal static extern void GetMainObjectQuantity(int iarr, int qnt, string qual, out int ival, out double rval, IntPtr outputSval, out int type);

        /// <summary>
        /// Both cur and convArr are native addresses; da goes in as a plain int.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "STWrapper_GetMinRectangle")]
        internal static extern void GetMinRectangle(IntPtr cur, int da, IntPtr convArr);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "STWrapper_GetOpeningQuantity")]
        internal static extern void GetOpeningQuantity(int ia, int ind, int qnt, string qual, out int ival, out double rval, IntPtr outputSval, out int type);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "STWrapper_GetPlateQuantity")]
        internal static extern void GetPlateQuantity(int ia, int ipl, int qnt, string qual, out int ival, out double rval, IntPtr outputSval, out int type);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "STWrapper_GetSeamQuantity")]
        internal static extern void GetSeamQuantity(int ia, int ist, int qnt, string qual, out int ival, out double rval, IntPtr outputSval, out int type);

        /// <summary>
        /// Returns an int as well as writing through the irec and krec buffers; the point goes in
        /// at convP.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "STWrapper_GetStiffenerByPoint")]
        internal static extern int GetStiffenerByPoint(int ia, IntPtr convP, double tol, IntPtr irec, IntPtr krec, string opt);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "STWrapper_GetStiffenerQuantity")]
        internal static extern void GetStiffenerQuantity(int ia, int ist, int qnt, string qual, out int ival, out double rval, IntPtr outputSval, out int type);

        /// <summary>
        /// Name and type come back through two caller buffers, and ia and ind as out ints; c is
        /// passed as given.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "STWrapper_IndexFromStid")]
        internal static extern void IndexFromStid(string id, IntPtr outputName, out int ia, IntPtr outputType, out int ind, int c);

        /// <summary>
        /// Gives only ia and ind, so it needs no buffers.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "STWrapper_IndexFromStidSimple")]
        internal static extern void IndexFromStidSimple(string id, out int ia, out int ind);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "STWrapper_InitSteel")]
        internal static extern void InitSteel();

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "STWrapper_Initialize")]
        internal static extern void Initialize(int opt);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "STWrapper_IsTableUsedByST")]
        internal static extern int IsTableUsedByST(IntPtr descr, int type);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "STWrapper_LoadSteelModel")]
        internal static extern void LoadSteelModel(string name, string opt);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "STWrapper_MainobjectIndex")]
        internal static extern int MainobjectIndex(string name);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "STWrapper_RecordLimitation")]
        internal static extern int RecordLimitation(int ia, int p1);

        /// <summary>
        /// Eleven arguments in a fixed order, five strings and four IntPtr buffers among them; a
        /// misplaced argument of the same type still compiles and reaches the engine as is.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "STWrapper_SelectSteelObjects")]
        internal static extern void SelectSteelObjects(string source, string mcrit, IntPtr mseld, string scrit, IntPtr sseld, string type, IntPtr convLim, int saxis, double sq, IntPtr list, string opt);

        /// <summary>
        /// The index goes in and the id comes back in the buffer at outputId, the opposite
        /// direction from IndexFromStid.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "STWrapper_StidFromIndex")]
        internal static extern void StidFromIndex(int iap, string typep, int ind, IntPtr outputId, int cp);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "STWrapper_StiffenerDirection")]
        internal static extern void StiffenerDirection(int ia, int ist, double k, IntPtr convV, IntPtr convVF);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "STWrapper_Tidy")]
        internal static extern void Tidy(int c);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "STWrapper_UpdateIndeces")]
        internal static extern void UpdateIndeces();

        /// <summary>
        /// nlist is a native address; opt goes out with the default CharSet.Ansi marshalling.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "STWrapper_UpdateModel")]
        internal static extern void UpdateModel(IntPtr nlist, string opt);

        /// <summary>
        /// Unlike the quantity readers, the int result comes back through a buffer at outputI,
        /// while r and type are out parameters.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "STWrapper_VarFromCommonArea")]
        internal static extern void VarFromCommonArea(string id, IntPtr outputI, out double r, IntPtr outputStr, out int type);
    }
}
