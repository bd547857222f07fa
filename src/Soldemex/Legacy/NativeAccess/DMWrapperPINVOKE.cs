/*
 * Declares the engine's description and record primitives: creating, finding, deleting and copying
 * descriptions and records, walking records by number, and reading, writing and searching int,
 * real, long, string and pointer elements. These are raw externs with no thread check and no
 * error-state read, unlike the wrappers in this namespace that add those steps around each call.
 * Most take descriptions and records as IntPtr, but a few take or return SoldemexPointer, so each
 * value must be converted to the type its signature names.
 */
using System;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// The native entry points behind DMWrapper, in the library "napaapi". Each one is named
    /// DMWrapper_&lt;member&gt; there.
    /// </summary>
    internal static class DMWrapperPINVOKE
    {
        /// <summary>
        /// Nothing is raised while the string arguments are marshalled, so no exception is ever pending.
        /// </summary>
        internal static class SWIGPendingException
        {
            internal static bool Pending
            {
                get { return false; }
            }

            /// <summary>
            /// Returns null to agree with Pending, which is always false.
            /// </summary>
            internal static Exception Retrieve()
            {
                return null;
            }
        }

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_CheckReferenceNumber")]
        internal static extern int CheckReferenceNumber(IntPtr refnr);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_CheckReferenceNumberType")]
        internal static extern int CheckReferenceNumberType(IntPtr refnr, int type);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_CopyRecord")]
        internal static extern void CopyRecord(IntPtr rec1, IntPtr rec2);

        /// <summary>
        /// Creating a description or record returns a SoldemexPointer, while deleting, emptying or
        /// protecting one takes an IntPtr, so the caller converts between the two.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_CreateDescription")]
        internal static extern SoldemexPointer CreateDescription(string name, int type);

        /// <summary>
        /// loc is a raw pointer passed as given; rtype and rsize are ints handed straight to the
        /// engine with no range check on this side.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_CreateRecord")]
        internal static extern SoldemexPointer CreateRecord(IntPtr descr, int recnr, int rtype, int rsize, IntPtr loc);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_DeleteDescription")]
        internal static extern void DeleteDescription(IntPtr descr);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_DeleteRecord")]
        internal static extern void DeleteRecord(IntPtr rec);

        /// <summary>
        /// c is the only count passed for the records to delete; owner and rec are raw pointers.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_DeleteRecords")]
        internal static extern void DeleteRecords(IntPtr owner, IntPtr rec, int c);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_EmptyDescription")]
        internal static extern void EmptyDescription(IntPtr descr);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_FindDescription")]
        internal static extern SoldemexPointer FindDescription(string name);

        /// <summary>
        /// Each Find function returns an int, and each StartAtIndex variant adds one more int
        /// argument for where to begin; the plain variants take none.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_FindIntegerInRecord")]
        internal static extern int FindIntegerInRecord(IntPtr rec, int i);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_FindIntegerInRecordStartAtIndex")]
        internal static extern int FindIntegerInRecordStartAtIndex(IntPtr rec, int i, int index);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_FindRealInRecord")]
        internal static extern int FindRealInRecord(IntPtr rec, double r, double tol);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_FindRealInRecordStartAtIndex")]
        internal static extern int FindRealInRecordStartAtIndex(IntPtr rec, double r, double tol, int i);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_FindStringInRecord")]
        internal static extern int FindStringInRecord(IntPtr rec, string s);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_FindStringInRecordStartAtIndex")]
        internal static extern int FindStringInRecordStartAtIndex(IntPtr rec, string s, int i0);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_GetDescriptionDate")]
        internal static extern int GetDescriptionDate(IntPtr descr);

        /// <summary>
        /// The name is written into stringbuf, caller memory with no size passed, as with
        /// GetStringRecElem and GetUniqueName.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_GetDescriptionName")]
        internal static extern void GetDescriptionName(IntPtr descr, IntPtr stringbuf);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_GetDescriptionType")]
        internal static extern int GetDescriptionType(IntPtr descr);

        /// <summary>
        /// recnr is an out int the engine fills alongside the returned pointer.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_GetFirstLastRecord")]
        internal static extern SoldemexPointer GetFirstLastRecord(IntPtr descr, out int recnr);

        /// <summary>
        /// targetBuffer is a pinned long array written in place; count is the only length the
        /// engine receives, and the parameter name calls the start index one-based.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_GetIntRecContentsAsLongs")]
        internal static extern void GetIntRecContentsAsLongs(SoldemexPointer intrec, int startIindexOneBased, int count, long[] targetBuffer);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_GetInteger")]
        internal static extern int GetInteger(IntPtr rec, int index);

        /// <summary>
        /// array is pinned and filled in place; only i and n travel with it, never its length.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_GetIntegers")]
        internal static extern void GetIntegers(IntPtr rec, int i, int n, int[] array);

        /// <summary>
        /// Unlike GetInteger and GetReal, this reads from an int record given as a SoldemexPointer
        /// rather than an IntPtr, as GetSoldemexPointer does.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_GetLong")]
        internal static extern long GetLong(SoldemexPointer intrec, int index);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_GetReal")]
        internal static extern double GetReal(IntPtr rec, int index);

        /// <summary>
        /// Reals come back through floatbuffer, raw memory the caller supplies, while integers use
        /// a managed int[]; PutRealArray and PutIntArray mirror this split.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_GetReals")]
        internal static extern void GetReals(IntPtr rec, int i, int n, IntPtr floatbuffer);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_GetRecord")]
        internal static extern SoldemexPointer GetRecord(IntPtr descr, int recnr);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_GetRecordAt")]
        internal static extern SoldemexPointer GetRecordAt(IntPtr rec, int recnr, int n);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_GetRecordNumber")]
        internal static extern int GetRecordNumber(IntPtr rec);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_GetRecordOwner")]
        internal static extern SoldemexPointer GetRecordOwner(IntPtr rec);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_GetRecordSize")]
        internal static extern int GetRecordSize(IntPtr rec);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_GetRecordType")]
        internal static extern int GetRecordType(IntPtr rec);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_GetSoldemexPointer")]
        internal static extern SoldemexPointer GetSoldemexPointer(SoldemexPointer intrec, int index);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_GetStringRecElem")]
        internal static extern void GetStringRecElem(IntPtr rec, int index, IntPtr stringbuf);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_GetUniqueName")]
        internal static extern void GetUniqueName(string pref, IntPtr stringbuf);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_InsertOrRemoveElements")]
        internal static extern void InsertOrRemoveElements(IntPtr rec, int index, int n);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_MoveRecords")]
        internal static extern void MoveRecords(IntPtr rec1, IntPtr rec2, IntPtr rec);

        /// <summary>
        /// res is an out int the engine writes next to the returned record pointer.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_NextRecord")]
        internal static extern SoldemexPointer NextRecord(IntPtr rec, int recnr, out int res);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_PrintFreeStorageStatistics")]
        internal static extern void PrintFreeStorageStatistics(int lc);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_ProtectDescription")]
        internal static extern void ProtectDescription(IntPtr descr);

        /// <summary>
        /// The int array stays pinned only for the length of the call, so the engine may not hold
        /// the pointer after it returns.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_PutIntArray")]
        internal static extern void PutIntArray(IntPtr rec, int i, int n, int[] array);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_PutRealArray")]
        internal static extern void PutRealArray(IntPtr rec, int i, int n, IntPtr bufferfloat);

        /// <summary>
        /// Takes a description and a record number, while getDescriptionRecordCount takes only the
        /// description, as a SoldemexPointer.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_RecordCount")]
        internal static extern int RecordCount(IntPtr descr, int recnr);

        /// <summary>
        /// Single-element setters take the value as a plain argument, so no buffer is involved.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_SetIntRecElement")]
        internal static extern void SetIntRecElement(IntPtr rec, int index, int value);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_SetRealRecElement")]
        internal static extern void SetRealRecElement(IntPtr rec, int index, double value);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_SetRecordNumber")]
        internal static extern void SetRecordNumber(IntPtr rec, int recnr);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_SetRecordSize")]
        internal static extern void SetRecordSize(IntPtr rec, int sizep);

        /// <summary>
        /// Both intrec and value are SoldemexPointer; by signature this pairs with
        /// GetSoldemexPointer, which takes the same intrec and index.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_SetSoldemexPointerInIntRec")]
        internal static extern void SetSoldemexPointerInIntRec(SoldemexPointer intrec, int index, SoldemexPointer value);

        /// <summary>
        /// s goes as a null-terminated ANSI copy, so any change the engine makes to it does not
        /// reach the managed string.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_SetStringRecElement")]
        internal static extern void SetStringRecElement(IntPtr rec, int index, string s);

        /// <summary>
        /// Unlike the rest, this name starts in lower case, and the entry point must match it
        /// exactly as written.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "DMWrapper_getDescriptionRecordCount")]
        internal static extern int getDescriptionRecordCount(SoldemexPointer descPtr);
    }
}
