/*
 * Wraps the native table functions so that callers get C# return values and exceptions. Every core
 * wrapper follows the same order: it checks thread access, calls the matching TPWrapperPINVOKE
 * entry point, and, for calls that take strings, rethrows any pending SWIG exception. It then
 * reads the native error state and throws SoldemexNativeException when the code is 3 or higher.
 * Wrappers with out results assign them in a finally block, so the out values are set even when an
 * exception escapes. The convenience overloads near the end call these out-parameter forms and
 * repackage the results as a return value, an Object[], or index 0 of a caller array.
 */
namespace Soldemex.Legacy.NativeAccess
{
using System;


/// <summary>
/// Part of the P/Invoke wrapping of the native table functions.
/// </summary>
internal static class TPWrapper
{
    /// <summary>
    /// Adapter for callers that hold descriptions as long values. It converts them to pointers,
    /// runs the SoldemexPointer[] overload, then writes the result back into descr. Both arrays need
    /// at least one element, because only index 0 is filled.
    /// </summary>
    internal static void GetTableRefnr(string name, int[] it, long[] descr) {
      SoldemexPointer[] arg2 = HelperClass.ToNPArray(descr);
      // This resolves to the SoldemexPointer[] overload, which calls the out-parameter
      // GetTableRefnr. If that call throws, the write-back below is skipped, so descr keeps the
      // values the caller passed in.
      GetTableRefnr(name, it, arg2);
      HelperClass.UpdateLongArray(descr, arg2);
    }

    /// <summary>
    /// This wrapper has no SWIG pending-exception check, so the native error state is the only
    /// failure signal it looks at.
    /// </summary>
    internal static void LoadTableInCurrentWA(int it) {
        SOLDEMEXApiUtils.CheckThreadAccess();
        TPWrapperPINVOKE.LoadTableInCurrentWA(it);
        String message = null; int code = 0, intParam = 0, op = 0;
        ERExt.GetErrorInfoAndResetErrorState(out message, out code, out intParam, out op);
        // The exception carries the message, code, intParam and op exactly as the native error
        // state reported them. A code of 2 or lower falls through, and the method returns
        // normally.
        if (code >= 3) throw new SoldemexNativeException (message, code, intParam, op);
    }

    internal static void LoadTableInCurrentWASelect(int it, SoldemexPointer sel) {
        SOLDEMEXApiUtils.CheckThreadAccess();
        // sel is this method's own parameter, so if the native side replaces the value passed by
        // ref, the caller does not see the new value.
        TPWrapperPINVOKE.LoadTableInCurrentWASelect(it, ref sel);
        String message = null; int code = 0, intParam = 0, op = 0;
        ERExt.GetErrorInfoAndResetErrorState(out message, out code, out intParam, out op);
        if (code >= 3) throw new SoldemexNativeException (message, code, intParam, op);
    }


  internal static int CreateTable(string dname, string vers, int ncv, int unit, SoldemexPointer dmodel, string opt) {
    SOLDEMEXApiUtils.CheckThreadAccess();
    int ret = TPWrapperPINVOKE.CreateTable(dname, vers, ncv, unit, ref dmodel, opt);
    // The pending SWIG exception is checked first. If it throws, the native error state below is
    // neither read nor reset by this call.
    if (TPWrapperPINVOKE.SWIGPendingException.Pending) throw TPWrapperPINVOKE.SWIGPendingException.Retrieve();
      String message = null; int code = 0, intParam = 0, op = 0;
      ERExt.GetErrorInfoAndResetErrorState(out message, out code, out intParam, out op);
      // Codes below 3 are cleared from the native error state but not reported; only 3 and above
      // become an SoldemexNativeException.
      if (code >= 3) throw new SoldemexNativeException(message, code, intParam, op);
      return ret;
  }

  internal static void MoveTableColumn(int tp_ref, int col1, int col2) {
    SOLDEMEXApiUtils.CheckThreadAccess();
    TPWrapperPINVOKE.MoveTableColumn(tp_ref, col1, col2);
    String message = null; int code = 0, intParam = 0, op = 0;
    ERExt.GetErrorInfoAndResetErrorState(out message, out code, out intParam, out op);
    if (code >= 3) throw new SoldemexNativeException (message, code, intParam, op);
  }

  /// <summary>
  /// ival, rval and sval are all forwarded together. The wrapper does not choose among them; the
  /// native function receives every value.
  /// </summary>
  internal static void SetTableValue(int it, int colnr, int lnr, int ival, double rval, string sval, string opt) {
    SOLDEMEXApiUtils.CheckThreadAccess();
    TPWrapperPINVOKE.SetTableValue(it, colnr, lnr, ival, rval, sval, opt);
    if (TPWrapperPINVOKE.SWIGPendingException.Pending) throw TPWrapperPINVOKE.SWIGPendingException.Retrieve();
      String message = null; int code = 0, intParam = 0, op = 0;
      ERExt.GetErrorInfoAndResetErrorState(out message, out code, out intParam, out op);
      if (code >= 3) throw new SoldemexNativeException(message, code, intParam, op);
    }

  /// <summary>
  /// Unlike MoveTableColumn or SetTableSize, tp_ref here is a SoldemexPointer passed by ref rather
  /// than an int handle.
  /// </summary>
  internal static int GetTableRowsCount(SoldemexPointer tp_ref) {
    SOLDEMEXApiUtils.CheckThreadAccess();
    int ret = TPWrapperPINVOKE.GetTableRowsCount(ref tp_ref);
      String message = null; int code = 0, intParam = 0, op = 0;
      ERExt.GetErrorInfoAndResetErrorState(out message, out code, out intParam, out op);
      if (code >= 3) throw new SoldemexNativeException(message, code, intParam, op);
      return ret;
  }

  internal static int GetTableColumnsCount(SoldemexPointer tp_ref) {
    SOLDEMEXApiUtils.CheckThreadAccess();
    int ret = TPWrapperPINVOKE.GetTableColumnsCount(ref tp_ref);
      String message = null; int code = 0, intParam = 0, op = 0;
      ERExt.GetErrorInfoAndResetErrorState(out message, out code, out intParam, out op);
      if (code >= 3) throw new SoldemexNativeException(message, code, intParam, op);
      return ret;
  }

  internal static void AddTableColumn(int it, string colid, int recnr, int rtype, int _stat, string formla, int c, out int colnr, out SoldemexPointer colrec) {
    // This starts at (SoldemexPointer)0 so the finally block always has a value to copy. colrec is
    // therefore 0 if CheckThreadAccess throws before the native call runs.
    SoldemexPointer colrec_descr = (SoldemexPointer)0;
    try {
      SOLDEMEXApiUtils.CheckThreadAccess();
      // colnr and colrec_descr come straight from the native call. Only colrec is protected by the
      // finally copy; colnr is assigned solely by this call.
      TPWrapperPINVOKE.AddTableColumn(it, colid, recnr, rtype, _stat, formla, c, out colnr, out colrec_descr);
    if (TPWrapperPINVOKE.SWIGPendingException.Pending) throw TPWrapperPINVOKE.SWIGPendingException.Retrieve();
      String message = null; int code = 0, intParam = 0, op = 0;
      ERExt.GetErrorInfoAndResetErrorState(out message, out code, out intParam, out op);
      if (code >= 3) throw new SoldemexNativeException(message, code, intParam, op);
    } finally { colrec = colrec_descr; }
  }

  internal static void SetTableSize(int tp_ref, int lnr, int dn) {
    SOLDEMEXApiUtils.CheckThreadAccess();
    TPWrapperPINVOKE.SetTableSize(tp_ref, lnr, dn);
    String message = null; int code = 0, intParam = 0, op = 0;
    ERExt.GetErrorInfoAndResetErrorState(out message, out code, out intParam, out op);
    if (code >= 3) throw new SoldemexNativeException (message, code, intParam, op);
  }

  internal static void ConvertDescriptionToTable(SoldemexPointer descr) {
    SOLDEMEXApiUtils.CheckThreadAccess();
    TPWrapperPINVOKE.ConvertDescriptionToTable(ref descr);
    String message = null; int code = 0, intParam = 0, op = 0;
    ERExt.GetErrorInfoAndResetErrorState(out message, out code, out intParam, out op);
    if (code >= 3) throw new SoldemexNativeException (message, code, intParam, op);
  }

  internal static void SetKeyColumn(int tp_ref, string colname, int nci) {
    SOLDEMEXApiUtils.CheckThreadAccess();
    TPWrapperPINVOKE.SetKeyColumn(tp_ref, colname, nci);
    if (TPWrapperPINVOKE.SWIGPendingException.Pending) throw TPWrapperPINVOKE.SWIGPendingException.Retrieve();
      String message = null; int code = 0, intParam = 0, op = 0;
      ERExt.GetErrorInfoAndResetErrorState(out message, out code, out intParam, out op);
      if (code >= 3) throw new SoldemexNativeException(message, code, intParam, op);
    }

  internal static int GetTableKeyColumnIndex(int tp_ref) {
    SOLDEMEXApiUtils.CheckThreadAccess();
    int ret = TPWrapperPINVOKE.GetTableKeyColumnIndex(tp_ref);
      String message = null; int code = 0, intParam = 0, op = 0;
      ERExt.GetErrorInfoAndResetErrorState(out message, out code, out intParam, out op);
      if (code >= 3) throw new SoldemexNativeException(message, code, intParam, op);
      return ret;
  }

  internal static void GetTableParts(int it, SoldemexPointer rec, string opt) {
    SOLDEMEXApiUtils.CheckThreadAccess();
    TPWrapperPINVOKE.GetTableParts(it, ref rec, opt);
    if (TPWrapperPINVOKE.SWIGPendingException.Pending) throw TPWrapperPINVOKE.SWIGPendingException.Retrieve();
      String message = null; int code = 0, intParam = 0, op = 0;
      ERExt.GetErrorInfoAndResetErrorState(out message, out code, out intParam, out op);
      if (code >= 3) throw new SoldemexNativeException(message, code, intParam, op);
    }

  internal static int LoadTable(string table) {
    SOLDEMEXApiUtils.CheckThreadAccess();
    int ret = TPWrapperPINVOKE.LoadTable(table);
    if (TPWrapperPINVOKE.SWIGPendingException.Pending) throw TPWrapperPINVOKE.SWIGPendingException.Retrieve();
      String message = null; int code = 0, intParam = 0, op = 0;
      ERExt.GetErrorInfoAndResetErrorState(out message, out code, out intParam, out op);
      if (code >= 3) throw new SoldemexNativeException(message, code, intParam, op);
      return ret;
  }

  /// <summary>
  /// tform and tcoeff are double arrays, but the native function fills float buffers. Results
  /// therefore reach the caller at float precision; for example, a native 0.1f arrives as about
  /// 0.10000000149011612.
  /// </summary>
  internal static unsafe void GetColumnParameters(int tp_ref, int ncol, int[] tstat, int[] tdstat, int[] tunit, double[] tform, double[] tcoeff, SoldemexPointer[] colrec) {
    // The buffers are sized from the caller's array lengths. The incoming contents of tform and
    // tcoeff are never copied into them, so the native side does not see those values.
    float* swig_tform = stackalloc float[tform.Length];
    float* swig_tcoeff = stackalloc float[tcoeff.Length];
    try{
    SOLDEMEXApiUtils.CheckThreadAccess();
    TPWrapperPINVOKE.GetColumnParameters(tp_ref, ncol, tstat, tdstat, tunit, (IntPtr)swig_tform, (IntPtr)swig_tcoeff, colrec);
    String message = null; int code = 0, intParam = 0, op = 0;
    ERExt.GetErrorInfoAndResetErrorState(out message, out code, out intParam, out op);
    if (code >= 3) throw new SoldemexNativeException (message, code, intParam, op);
    } finally {
      // The copy-back runs in finally, so even when an exception is thrown, tform and tcoeff are
      // overwritten with whatever the float buffers hold. Each float is widened to double on
      // assignment.
      for (int i = 0; i < tform.Length; i++) tform[i] = swig_tform[i];
      for (int i = 0; i < tcoeff.Length; i++) tcoeff[i] = swig_tcoeff[i];
    }
  }

  /// <summary>
  /// The SWIG pending check sits before the error-state read, as in the other string-taking
  /// wrappers, so a pending managed exception takes priority over a native error code.
  /// </summary>
  internal static int GetTableFromDescription(SoldemexPointer tabdes, string name, string opt) {
    SOLDEMEXApiUtils.CheckThreadAccess();
    int ret = TPWrapperPINVOKE.GetTableFromDescription(ref tabdes, name, opt);
      if (TPWrapperPINVOKE.SWIGPendingException.Pending) throw TPWrapperPINVOKE.SWIGPendingException.Retrieve();
      String message = null; int code = 0, intParam = 0, op = 0;
      ERExt.GetErrorInfoAndResetErrorState(out message, out code, out intParam, out op);
      if (code >= 3) throw new SoldemexNativeException(message, code, intParam, op);
      return ret;
  }

  /// <summary>
  /// tlist and chlist are both passed by ref to the native call. Any replacement of these
  /// parameters made there stays inside this method.
  /// </summary>
  internal static void RemoveTable(int it, SoldemexPointer tlist, SoldemexPointer chlist, string opt) {
    SOLDEMEXApiUtils.CheckThreadAccess();
    TPWrapperPINVOKE.RemoveTable(it, ref tlist, ref chlist, opt);
    if (TPWrapperPINVOKE.SWIGPendingException.Pending) throw TPWrapperPINVOKE.SWIGPendingException.Retrieve();
      String message = null; int code = 0, intParam = 0, op = 0;
      ERExt.GetErrorInfoAndResetErrorState(out message, out code, out intParam, out op);
      if (code >= 3) throw new SoldemexNativeException(message, code, intParam, op);
    }

  internal static void SetTableUndo(int it, string opt) {
    SOLDEMEXApiUtils.CheckThreadAccess();
    TPWrapperPINVOKE.SetTableUndo(it, opt);
    if (TPWrapperPINVOKE.SWIGPendingException.Pending) throw TPWrapperPINVOKE.SWIGPendingException.Retrieve();
      String message = null; int code = 0, intParam = 0, op = 0;
      ERExt.GetErrorInfoAndResetErrorState(out message, out code, out intParam, out op);
      if (code >= 3) throw new SoldemexNativeException(message, code, intParam, op);
    }

  internal static void UndoRedo(int tabref, string opt) {
    SOLDEMEXApiUtils.CheckThreadAccess();
    TPWrapperPINVOKE.UndoRedo(tabref, opt);
    if (TPWrapperPINVOKE.SWIGPendingException.Pending) throw TPWrapperPINVOKE.SWIGPendingException.Retrieve();
      String message = null; int code = 0, intParam = 0, op = 0;
      ERExt.GetErrorInfoAndResetErrorState(out message, out code, out intParam, out op);
      if (code >= 3) throw new SoldemexNativeException(message, code, intParam, op);
    }

  internal static void SortTable(int it, SoldemexPointer pcol, SoldemexPointer scol, string opt) {
    SOLDEMEXApiUtils.CheckThreadAccess();
    TPWrapperPINVOKE.SortTable(it, ref pcol, ref scol, opt);
    if (TPWrapperPINVOKE.SWIGPendingException.Pending) throw TPWrapperPINVOKE.SWIGPendingException.Retrieve();
      String message = null; int code = 0, intParam = 0, op = 0;
      ERExt.GetErrorInfoAndResetErrorState(out message, out code, out intParam, out op);
      if (code >= 3) throw new SoldemexNativeException(message, code, intParam, op);
    }

  /// <summary>
  /// This is the core form behind both GetTableRefnr convenience overloads and the long[] adapter.
  /// descr_descr defaults to (SoldemexPointer)0, so descr is 0 when the native call never runs.
  /// </summary>
  internal static void GetTableRefnr(string name, out int it, out SoldemexPointer descr) {
    SoldemexPointer descr_descr = (SoldemexPointer)0;
    try {
      SOLDEMEXApiUtils.CheckThreadAccess();
      TPWrapperPINVOKE.GetTableRefnr(name, out it, out descr_descr);
    if (TPWrapperPINVOKE.SWIGPendingException.Pending) throw TPWrapperPINVOKE.SWIGPendingException.Retrieve();
      String message = null; int code = 0, intParam = 0, op = 0;
      ERExt.GetErrorInfoAndResetErrorState(out message, out code, out intParam, out op);
      if (code >= 3) throw new SoldemexNativeException(message, code, intParam, op);
    } finally { descr = descr_descr; }
  }

  /// <summary>
  /// No SWIG check here; only native error codes of 3 or higher turn into an exception.
  /// </summary>
  internal static SoldemexPointer GetDescriptionFromTableHandle(int it) {
    SOLDEMEXApiUtils.CheckThreadAccess();
    SoldemexPointer ret = TPWrapperPINVOKE.GetDescriptionFromTableHandle(it);
      String message = null; int code = 0, intParam = 0, op = 0;
      ERExt.GetErrorInfoAndResetErrorState(out message, out code, out intParam, out op);
      if (code >= 3) throw new SoldemexNativeException(message, code, intParam, op);
      return ret;
  }

  internal static void GetTableName(SoldemexPointer it, out string name, int nc) {
    // The StringTransporter receives the native text by ref. The finally block converts it with
    // ToString, so name is assigned even if the error check throws.
    StringTransporter  name_str = new StringTransporter();
    try {
      SOLDEMEXApiUtils.CheckThreadAccess();
      // nc is forwarded unchanged to the native call; the wrapper does not use it to limit or trim
      // the result.
      TPWrapperPINVOKE.GetTableName(ref it, ref name_str, nc);
      String message = null; int code = 0, intParam = 0, op = 0;
      ERExt.GetErrorInfoAndResetErrorState(out message, out code, out intParam, out op);
      if (code >= 3) throw new SoldemexNativeException(message, code, intParam, op);
    } finally { name = name_str.ToString(); }
  }

  internal static void GetTablePrefix(SoldemexPointer it, out string prefix) {
    // The same pattern as GetTableName: the transporter is created before the try, so the finally
    // block can always read it.
    StringTransporter  prefix_str = new StringTransporter();
    try {
      SOLDEMEXApiUtils.CheckThreadAccess();
      TPWrapperPINVOKE.GetTablePrefix(ref it, ref prefix_str);
      String message = null; int code = 0, intParam = 0, op = 0;
      ERExt.GetErrorInfoAndResetErrorState(out message, out code, out intParam, out op);
      if (code >= 3) throw new SoldemexNativeException(message, code, intParam, op);
    } finally { prefix = prefix_str.ToString(); }
  }

  /// <summary>
  /// This takes the description by ref and returns the native int result after the usual error
  /// check.
  /// </summary>
  internal static int GetTableHandleFromDescription(SoldemexPointer descr) {
    SOLDEMEXApiUtils.CheckThreadAccess();
    int ret = TPWrapperPINVOKE.GetTableHandleFromDescription(ref descr);
      String message = null; int code = 0, intParam = 0, op = 0;
      ERExt.GetErrorInfoAndResetErrorState(out message, out code, out intParam, out op);
      if (code >= 3) throw new SoldemexNativeException(message, code, intParam, op);
      return ret;
  }

  internal static void RaiseTableEvent(SoldemexPointer arg0, int table, int colnr, int lnr) {
    SOLDEMEXApiUtils.CheckThreadAccess();
    TPWrapperPINVOKE.RaiseTableEvent(ref arg0, table, colnr, lnr);
    String message = null; int code = 0, intParam = 0, op = 0;
    ERExt.GetErrorInfoAndResetErrorState(out message, out code, out intParam, out op);
    if (code >= 3) throw new SoldemexNativeException (message, code, intParam, op);
  }

  internal static void CreateRecord50(SoldemexPointer unitr, out SoldemexPointer rec) {
    // rec_descr starts at (SoldemexPointer)0 and is copied to rec in finally, so rec is 0 if the
    // thread check or native call throws first.
    SoldemexPointer rec_descr = (SoldemexPointer)0;
    try {
      SOLDEMEXApiUtils.CheckThreadAccess();
      TPWrapperPINVOKE.CreateRecord50(ref unitr, out rec_descr);
      String message = null; int code = 0, intParam = 0, op = 0;
      ERExt.GetErrorInfoAndResetErrorState(out message, out code, out intParam, out op);
      if (code >= 3) throw new SoldemexNativeException(message, code, intParam, op);
    } finally { rec = rec_descr; }
  }

  internal static void DeleteTableColumn(int tp_ref, int colindex) {
    SOLDEMEXApiUtils.CheckThreadAccess();
    TPWrapperPINVOKE.DeleteTableColumn(tp_ref, colindex);
    String message = null; int code = 0, intParam = 0, op = 0;
    ERExt.GetErrorInfoAndResetErrorState(out message, out code, out intParam, out op);
    if (code >= 3) throw new SoldemexNativeException (message, code, intParam, op);
  }


  /// <summary>
  /// Element 0 is the boxed int column number and element 1 is the SoldemexPointer, so callers must
  /// cast both. If the call throws, no array is created.
  /// </summary>
  internal static Object[] AddTableColumn(int it, string colid, int recnr, int rtype, int _stat, string formla, int c) {
        int colnr;
        SoldemexPointer colrec;
        AddTableColumn(it, colid, recnr, rtype, _stat, formla, c, out colnr, out colrec);
        return new Object[] { colnr, colrec };
  }

  /// <summary>
  /// Both arrays need at least one element, because only index 0 is written. The writes happen
  /// after the out form returns, so a thrown exception leaves both arrays untouched.
  /// </summary>
  internal static void AddTableColumn(int it, string colid, int recnr, int rtype, int _stat, string formla, int c, int[] colnr, SoldemexPointer[] colrec) {
    int local_colnr;
    SoldemexPointer local_colrec;
    AddTableColumn(it, colid, recnr, rtype, _stat, formla, c, out local_colnr, out local_colrec);
    colnr[0] = local_colnr;
    colrec[0] = local_colrec;
  }

  /// <summary>
  /// Returns { it, descr } with it boxed as an int. The element order matches the parameter order
  /// of the out form.
  /// </summary>
  internal static Object[] GetTableRefnr(string name) {
        int it;
        SoldemexPointer descr;
        GetTableRefnr(name, out it, out descr);
        return new Object[] { it, descr };
  }

  /// <summary>
  /// Fills only index 0 of it and descr, and only after a successful call. The long[] adapter above
  /// relies on this overload.
  /// </summary>
  internal static void GetTableRefnr(string name, int[] it, SoldemexPointer[] descr) {
    int local_it;
    SoldemexPointer local_descr;
    GetTableRefnr(name, out local_it, out local_descr);
    it[0] = local_it;
    descr[0] = local_descr;
  }

  /// <summary>
  /// Returns the name produced by the out form. On an exception nothing is returned, even though
  /// the out form assigned its parameter in finally.
  /// </summary>
  internal static string GetTableName(SoldemexPointer it, int nc) {
        string name;
        GetTableName(it, out name, nc);
        return name;
  }

  /// <summary>
  /// Requires name to have at least one element. It is written only when GetTableName completes
  /// without throwing.
  /// </summary>
  internal static void GetTableName(SoldemexPointer it, string[] name, int nc) {
    string local_name;
    GetTableName(it, out local_name, nc);
    name[0] = local_name;
  }

  /// <summary>
  /// This is a thin return-value form of the out-parameter GetTablePrefix.
  /// </summary>
  internal static string GetTablePrefix(SoldemexPointer it) {
        string prefix;
        GetTablePrefix(it, out prefix);
        return prefix;
  }

  /// <summary>
  /// Writes only prefix[0]; the array is left unchanged if the native error check throws.
  /// </summary>
  internal static void GetTablePrefix(SoldemexPointer it, string[] prefix) {
    string local_prefix;
    GetTablePrefix(it, out local_prefix);
    prefix[0] = local_prefix;
  }

  /// <summary>
  /// Returns the pointer that the out form copies from rec_descr.
  /// </summary>
  internal static SoldemexPointer CreateRecord50(SoldemexPointer unitr) {
        SoldemexPointer rec;
        CreateRecord50(unitr, out rec);
        return rec;
  }

  /// <summary>
  /// Writes rec[0] only after CreateRecord50 succeeds, so rec needs at least one element and keeps
  /// its old value on failure.
  /// </summary>
  internal static void CreateRecord50(SoldemexPointer unitr, SoldemexPointer[] rec) {
    SoldemexPointer local_rec;
    CreateRecord50(unitr, out local_rec);
    rec[0] = local_rec;
  }


}

}
