/*
 * Declares the table functions of the native library napaapi as static methods; nothing is stored
 * here. A table is passed either as an int (it, tp_ref, table, tabref) or as a SoldemexPointer,
 * and the names don't settle which: tp_ref is an int in DeleteTableColumn but a SoldemexPointer in
 * GetTableColumnsCount. Results come back as return values, through out parameters, or through ref
 * arguments that the native side may overwrite. The nested class uses constants to answer whether
 * an exception is pending.
 */
using System;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// The native entry points behind TPWrapper, in the library "napaapi". Each one is named
    /// TPWrapper_&lt;member&gt; there.
    /// </summary>
    internal static class TPWrapperPINVOKE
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

            internal static Exception Retrieve()
            {
                return null;
            }
        }

        /// <summary>
        /// colnr and colrec_descr are out: nothing goes in for them, and the caller reads what the
        /// native side wrote after the call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPWrapper_AddTableColumn")]
        internal static extern void AddTableColumn(int it, string colid, int recnr, int rtype, int _stat, string formla, int c, out int colnr, out SoldemexPointer colrec_descr);

        /// <summary>
        /// ref passes the address of the caller's variable, so the native side can read it and
        /// leave a different value there for the caller.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPWrapper_ConvertDescriptionToTable")]
        internal static extern void ConvertDescriptionToTable(ref SoldemexPointer descr);

        /// <summary>
        /// Only unitr carries a value in; rec_descr is out.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPWrapper_CreateRecord50")]
        internal static extern void CreateRecord50(ref SoldemexPointer unitr, out SoldemexPointer rec_descr);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPWrapper_CreateTable")]
        internal static extern int CreateTable(string dname, string vers, int ncv, int unit, ref SoldemexPointer dmodel, string opt);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPWrapper_DeleteTableColumn")]
        internal static extern void DeleteTableColumn(int tp_ref, int colindex);

        /// <summary>
        /// The int arrays are pinned and passed as addresses of their first elements with no
        /// length. Their sizes must therefore match what the native side reads or writes, and the
        /// declaration checks nothing.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPWrapper_GetColumnParameters")]
        internal static extern void GetColumnParameters(int tp_ref, int ncol, int[] tstat, int[] tdstat, int[] tunit, IntPtr swig_tform, IntPtr swig_tcoeff, SoldemexPointer[] colrec);

        /// <summary>
        /// The only entry here that returns a SoldemexPointer as its result rather than through ref
        /// or out.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPWrapper_GetDescriptionFromTableHandle")]
        internal static extern SoldemexPointer GetDescriptionFromTableHandle(int it);

        /// <summary>
        /// Unlike the int tp_ref of DeleteTableColumn, this tp_ref is a SoldemexPointer passed by
        /// ref; GetTableRowsCount has the same shape.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPWrapper_GetTableColumnsCount")]
        internal static extern int GetTableColumnsCount(ref SoldemexPointer tp_ref);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPWrapper_GetTableFromDescription")]
        internal static extern int GetTableFromDescription(ref SoldemexPointer tabdes, string name, string opt);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPWrapper_GetTableHandleFromDescription")]
        internal static extern int GetTableHandleFromDescription(ref SoldemexPointer descr);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPWrapper_GetTableKeyColumnIndex")]
        internal static extern int GetTableKeyColumnIndex(int tp_ref);

        /// <summary>
        /// Text comes back through the StringTransporter passed by ref rather than as a returned
        /// string; GetTablePrefix does the same.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPWrapper_GetTableName")]
        internal static extern void GetTableName(ref SoldemexPointer it, ref StringTransporter name_str, int nc);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPWrapper_GetTableParts")]
        internal static extern void GetTableParts(int it, ref SoldemexPointer rec, string opt);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPWrapper_GetTablePrefix")]
        internal static extern void GetTablePrefix(ref SoldemexPointer it, ref StringTransporter prefix_str);

        /// <summary>
        /// Both results come back through out parameters, it as an int and descr_descr as a
        /// SoldemexPointer.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPWrapper_GetTableRefnr")]
        internal static extern void GetTableRefnr(string name, out int it, out SoldemexPointer descr_descr);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPWrapper_GetTableRowsCount")]
        internal static extern int GetTableRowsCount(ref SoldemexPointer tp_ref);

        /// <summary>
        /// Takes the table as a string and returns an int, unlike LoadTableInCurrentWA, which takes
        /// an int and returns nothing.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPWrapper_LoadTable")]
        internal static extern int LoadTable(string table);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPWrapper_LoadTableInCurrentWA")]
        internal static extern void LoadTableInCurrentWA(int it);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPWrapper_LoadTableInCurrentWASelect")]
        internal static extern void LoadTableInCurrentWASelect(int it, ref SoldemexPointer sel);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPWrapper_MoveTableColumn")]
        internal static extern void MoveTableColumn(int tp_ref, int col1, int col2);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPWrapper_RaiseTableEvent")]
        internal static extern void RaiseTableEvent(ref SoldemexPointer arg0, int table, int colnr, int lnr);

        /// <summary>
        /// tlist and chlist both go by ref, so the native side may replace either.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPWrapper_RemoveTable")]
        internal static extern void RemoveTable(int it, ref SoldemexPointer tlist, ref SoldemexPointer chlist, string opt);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPWrapper_SetKeyColumn")]
        internal static extern void SetKeyColumn(int tp_ref, string colname, int nci);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPWrapper_SetTableSize")]
        internal static extern void SetTableSize(int tp_ref, int lnr, int dn);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPWrapper_SetTableUndo")]
        internal static extern void SetTableUndo(int it, string opt);

        /// <summary>
        /// ival, rval and sval are all passed on every call; the declaration leaves it to the
        /// native side which of them it reads.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPWrapper_SetTableValue")]
        internal static extern void SetTableValue(int it, int colnr, int lnr, int ival, double rval, string sval, string opt);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPWrapper_SortTable")]
        internal static extern void SortTable(int it, ref SoldemexPointer pcol, ref SoldemexPointer scol, string opt);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPWrapper_UndoRedo")]
        internal static extern void UndoRedo(int tabref, string opt);
    }
}
