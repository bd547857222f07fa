/*
 * Exposes native geometry routines to managed code through wrappers around GMWrapperPINVOKE. Each
 * wrapper checks the thread, makes the native call, sometimes checks for a pending exception, and
 * then reads and resets the native error state through ERExt. Object handles travel as
 * SoldemexPointer values passed by address, strings come back through StringTransporter buffers,
 * and double arrays are staged in stack-allocated float buffers that are copied back when the call
 * ends. The unsafe core methods return results through out parameters, and later overloads
 * repackage those results either as an object[] of boxed values or into index 0 of caller-supplied
 * arrays.
 */
using System;

namespace Soldemex.Legacy.NativeAccess {
/// <summary>
/// Managed entry points to the native geometry routines. Every wrapper checks the calling thread,
/// makes the native call, raises any pending exception, and then turns a native error of severity 3
/// or more into an SoldemexNativeException.
/// </summary>
internal static class GMWrapper {
  /// <summary>
  /// This overload converts gmros to an SoldemexPointer array, calls the array overload further
  /// down, and then writes the result back into gmros. gmros therefore needs at least one element,
  /// and only index 0 is changed.
  /// </summary>
  internal static void GetOwnerSurface(SoldemexPointer gmrs, long[] gmros, int[] plane, double[] qp, int[] trrec, string opt) {
    SoldemexPointer[] arg1_new = HelperClass.ToNPArray(gmros);
    GetOwnerSurface(gmrs, arg1_new, plane, qp, trrec, opt);
    // If the inner call throws, this line is never reached, and gmros keeps whatever it held
    // before the call.
    HelperClass.UpdateLongArray(gmros, arg1_new);
  }
  /// <summary>
  /// The handle is returned and the native type code comes back through type.
  /// </summary>
  internal static SoldemexPointer CreateRuntimeObject(string name, out int type)
  {
    SOLDEMEXApiUtils.CheckThreadAccess();
    SoldemexPointer ret = GMWrapperPINVOKE.CreateRuntimeObject(name, out type);
    // The pending check runs before the error-state read. When it throws,
    // GetErrorInfoAndResetErrorState is skipped, so any native error recorded by this call stays
    // set until a later wrapper reads it.
    if (GMWrapperPINVOKE.SWIGPendingException.Pending) throw GMWrapperPINVOKE.SWIGPendingException.Retrieve();
    String message; Int32 severity, errorCode, isRuntimeError;
    ERExt.GetErrorInfoAndResetErrorState(out message, out severity, out errorCode, out isRuntimeError);
    // Errors below severity 3 are still cleared by the read above but are otherwise dropped. For
    // example, severity 2 returns ret normally, while severity 3 throws with the native message
    // and code.
    if (severity >= 3) throw new SoldemexNativeException(message, severity, errorCode, isRuntimeError);
    return ret;
  }
  /// <summary>
  /// obj and c reach the native side as the addresses of this method's own parameter copies. The
  /// int result is passed through unchanged once the error check passes.
  /// </summary>
  internal static unsafe int GetSection(SoldemexPointer obj, int axis, double q, SoldemexPointer c)
  {
    SOLDEMEXApiUtils.CheckThreadAccess();
    int ret = GMWrapperPINVOKE.GetSection((IntPtr)(void*)(&obj), axis, q, (IntPtr)(void*)(&c));
    String message; Int32 severity, errorCode, isRuntimeError;
    ERExt.GetErrorInfoAndResetErrorState(out message, out severity, out errorCode, out isRuntimeError);
    if (severity >= 3) throw new SoldemexNativeException(message, severity, errorCode, isRuntimeError);
    return ret;
  }
  /// <summary>
  /// Follows the same sequence as the name-based creator above, differing only in the native entry
  /// point. The name goes in as a managed string.
  /// </summary>
  internal static SoldemexPointer GetObject(string name, out int type)
  {
    SOLDEMEXApiUtils.CheckThreadAccess();
    SoldemexPointer ret = GMWrapperPINVOKE.GetObject(name, out type);
    if (GMWrapperPINVOKE.SWIGPendingException.Pending) throw GMWrapperPINVOKE.SWIGPendingException.Retrieve();
    String message; Int32 severity, errorCode, isRuntimeError;
    ERExt.GetErrorInfoAndResetErrorState(out message, out severity, out errorCode, out isRuntimeError);
    if (severity >= 3) throw new SoldemexNativeException(message, severity, errorCode, isRuntimeError);
    return ret;
  }
  internal static unsafe void GetSymbol(int typep, string com, out string str, string opt)
  {
    // The transporter is created outside the try block, so the finally block always has an
    // instance to read.
    StringTransporter str_local = new StringTransporter();
    try {
      SOLDEMEXApiUtils.CheckThreadAccess();
      // The transporter is passed by address so the native side can write the text into it.
      GMWrapperPINVOKE.GetSymbol(typep, com, (IntPtr)(void*)(&str_local), opt);
      if (GMWrapperPINVOKE.SWIGPendingException.Pending) throw GMWrapperPINVOKE.SWIGPendingException.Retrieve();
      String message; Int32 severity, errorCode, isRuntimeError;
      ERExt.GetErrorInfoAndResetErrorState(out message, out severity, out errorCode, out isRuntimeError);
      if (severity >= 3) throw new SoldemexNativeException(message, severity, errorCode, isRuntimeError);
    } finally {
      // This runs in finally, so str is assigned even when the thread check or the error check
      // throws. It then holds whatever the transporter yields, possibly from a buffer the native
      // side never wrote.
      str = str_local.ToString();
    }
  }
  /// <summary>
  /// vn goes to the native side as the double[] itself, with no float staging. d is passed by the
  /// address of this method's parameter, so any change the native routine makes to it stays local.
  /// </summary>
  internal static unsafe int IntersectObjectWithPlane(string name, double[] vn, double d, string rname)
  {
    SOLDEMEXApiUtils.CheckThreadAccess();
    int ret = GMWrapperPINVOKE.IntersectObjectWithPlane(name, vn, (IntPtr)(void*)(&d), rname);
    if (GMWrapperPINVOKE.SWIGPendingException.Pending) throw GMWrapperPINVOKE.SWIGPendingException.Retrieve();
    String message; Int32 severity, errorCode, isRuntimeError;
    ERExt.GetErrorInfoAndResetErrorState(out message, out severity, out errorCode, out isRuntimeError);
    if (severity >= 3) throw new SoldemexNativeException(message, severity, errorCode, isRuntimeError);
    return ret;
  }
  /// <summary>
  /// nbc is filled directly by the P/Invoke out parameter. The three handles are passed as
  /// addresses of local copies.
  /// </summary>
  internal static unsafe void IntersectionOfSurfaces(SoldemexPointer gmr1, SoldemexPointer gmr2, SoldemexPointer arg2, int opt1, out int nbc)
  {
    SOLDEMEXApiUtils.CheckThreadAccess();
    GMWrapperPINVOKE.IntersectionOfSurfaces((IntPtr)(void*)(&gmr1), (IntPtr)(void*)(&gmr2), (IntPtr)(void*)(&arg2), opt1, out nbc);
    String message; Int32 severity, errorCode, isRuntimeError;
    ERExt.GetErrorInfoAndResetErrorState(out message, out severity, out errorCode, out isRuntimeError);
    if (severity >= 3) throw new SoldemexNativeException(message, severity, errorCode, isRuntimeError);
  }
  /// <summary>
  /// p and v are staged in and copied back, while pres and vn are results only and their current
  /// contents are never staged. nmax is forwarded unchanged.
  /// </summary>
  internal static unsafe int GetNormal(SoldemexPointer gmr, double[] p, double[] v, double[] pres, double[] vn, int nmax, string opt)
  {
    float* p_tmp = stackalloc float[p.Length];
    // Each double is narrowed to float. For example, 0.1 becomes 0.100000001490116..., and that
    // narrowed value is what the copy-back later writes into p.
    for (int i_p_tmp = 0; i_p_tmp < p.Length; ++i_p_tmp) p_tmp[i_p_tmp] = (float)p[i_p_tmp];
    float* v_tmp = stackalloc float[v.Length];
    for (int i_v_tmp = 0; i_v_tmp < v.Length; ++i_v_tmp) v_tmp[i_v_tmp] = (float)v[i_v_tmp];
    float* pres_tmp = stackalloc float[pres.Length];
    float* vn_tmp = stackalloc float[vn.Length];
    // The try/finally makes all four copy-backs run whether the native call returns or throws.
    try {
      SOLDEMEXApiUtils.CheckThreadAccess();
      int ret = GMWrapperPINVOKE.GetNormal((IntPtr)(void*)(&gmr), (IntPtr)(void*)p_tmp, (IntPtr)(void*)v_tmp, (IntPtr)(void*)pres_tmp, (IntPtr)(void*)vn_tmp, nmax, opt);
      if (GMWrapperPINVOKE.SWIGPendingException.Pending) throw GMWrapperPINVOKE.SWIGPendingException.Retrieve();
      String message; Int32 severity, errorCode, isRuntimeError;
      ERExt.GetErrorInfoAndResetErrorState(out message, out severity, out errorCode, out isRuntimeError);
      if (severity >= 3) throw new SoldemexNativeException(message, severity, errorCode, isRuntimeError);
      return ret;
    } finally {
      // Widening float to double is exact, so callers see exactly the single-precision values left
      // in the buffers.
      for (int i_p_tmp = 0; i_p_tmp < p.Length; ++i_p_tmp) p[i_p_tmp] = p_tmp[i_p_tmp];
      for (int i_v_tmp = 0; i_v_tmp < v.Length; ++i_v_tmp) v[i_v_tmp] = v_tmp[i_v_tmp];
      for (int i_pres_tmp = 0; i_pres_tmp < pres.Length; ++i_pres_tmp) pres[i_pres_tmp] = pres_tmp[i_pres_tmp];
      for (int i_vn_tmp = 0; i_vn_tmp < vn.Length; ++i_vn_tmp) vn[i_vn_tmp] = vn_tmp[i_vn_tmp];
    }
  }
  /// <summary>
  /// p1 and p2 are not copied into their buffers, so the native side sees none of the caller's
  /// values. Both arrays are overwritten afterward. The six scalar results, ending with ier, come
  /// back through out parameters.
  /// </summary>
  internal static unsafe void DistanceCurve2Curve(SoldemexPointer ref1, SoldemexPointer ref2, double[] p1, double[] p2, out double d12, out int b1, out double k1, out int b2, out double k2, out int ier)
  {
    float* p1_tmp = stackalloc float[p1.Length];
    float* p2_tmp = stackalloc float[p2.Length];
    try {
      SOLDEMEXApiUtils.CheckThreadAccess();
      GMWrapperPINVOKE.DistanceCurve2Curve((IntPtr)(void*)(&ref1), (IntPtr)(void*)(&ref2), (IntPtr)(void*)p1_tmp, (IntPtr)(void*)p2_tmp, out d12, out b1, out k1, out b2, out k2, out ier);
      String message; Int32 severity, errorCode, isRuntimeError;
      ERExt.GetErrorInfoAndResetErrorState(out message, out severity, out errorCode, out isRuntimeError);
      if (severity >= 3) throw new SoldemexNativeException(message, severity, errorCode, isRuntimeError);
    } finally {
      // This runs even when an exception is thrown, so p1 and p2 are overwritten in that case too.
      for (int i_p1_tmp = 0; i_p1_tmp < p1.Length; ++i_p1_tmp) p1[i_p1_tmp] = p1_tmp[i_p1_tmp];
      for (int i_p2_tmp = 0; i_p2_tmp < p2.Length; ++i_p2_tmp) p2[i_p2_tmp] = p2_tmp[i_p2_tmp];
    }
  }
  /// <summary>
  /// p2 is staged in and never copied back, so it keeps the caller's full double values. p1 is
  /// result-only and is the only array written back.
  /// </summary>
  internal static unsafe void DistancePoint2Curve(SoldemexPointer ref1, double[] p2, double[] p1, out double d12, out int l1, out double k1, out int ier)
  {
    float* p2_tmp = stackalloc float[p2.Length];
    for (int i_p2_tmp = 0; i_p2_tmp < p2.Length; ++i_p2_tmp) p2_tmp[i_p2_tmp] = (float)p2[i_p2_tmp];
    float* p1_tmp = stackalloc float[p1.Length];
    try {
      SOLDEMEXApiUtils.CheckThreadAccess();
      GMWrapperPINVOKE.DistancePoint2Curve((IntPtr)(void*)(&ref1), (IntPtr)(void*)p2_tmp, (IntPtr)(void*)p1_tmp, out d12, out l1, out k1, out ier);
      String message; Int32 severity, errorCode, isRuntimeError;
      ERExt.GetErrorInfoAndResetErrorState(out message, out severity, out errorCode, out isRuntimeError);
      if (severity >= 3) throw new SoldemexNativeException(message, severity, errorCode, isRuntimeError);
    } finally {
      for (int i_p1_tmp = 0; i_p1_tmp < p1.Length; ++i_p1_tmp) p1[i_p1_tmp] = p1_tmp[i_p1_tmp];
    }
  }
  /// <summary>
  /// area arrives through an out double. cga is output-only and is filled from its float buffer in
  /// finally.
  /// </summary>
  internal static unsafe void GetArea(SoldemexPointer gmr, out double area, double[] cga)
  {
    float* cga_tmp = stackalloc float[cga.Length];
    try {
      SOLDEMEXApiUtils.CheckThreadAccess();
      GMWrapperPINVOKE.GetArea((IntPtr)(void*)(&gmr), out area, (IntPtr)(void*)cga_tmp);
      String message; Int32 severity, errorCode, isRuntimeError;
      ERExt.GetErrorInfoAndResetErrorState(out message, out severity, out errorCode, out isRuntimeError);
      if (severity >= 3) throw new SoldemexNativeException(message, severity, errorCode, isRuntimeError);
    } finally {
      for (int i_cga_tmp = 0; i_cga_tmp < cga.Length; ++i_cga_tmp) cga[i_cga_tmp] = cga_tmp[i_cga_tmp];
    }
  }
  /// <summary>
  /// pl is input-only: it is narrowed to float and never copied back, so the caller's array is
  /// unchanged. npl is forwarded as given, and nothing here compares it with pl.Length.
  /// </summary>
  internal static unsafe void SetRestrictions(double[] pl, int npl)
  {
    float* pl_tmp = stackalloc float[pl.Length];
    for (int i_pl_tmp = 0; i_pl_tmp < pl.Length; ++i_pl_tmp) pl_tmp[i_pl_tmp] = (float)pl[i_pl_tmp];
    SOLDEMEXApiUtils.CheckThreadAccess();
    GMWrapperPINVOKE.SetRestrictions((IntPtr)(void*)pl_tmp, npl);
    String message; Int32 severity, errorCode, isRuntimeError;
    ERExt.GetErrorInfoAndResetErrorState(out message, out severity, out errorCode, out isRuntimeError);
    if (severity >= 3) throw new SoldemexNativeException(message, severity, errorCode, isRuntimeError);
  }
  /// <summary>
  /// Takes only a handle, so no buffers are staged, and the int result is returned once the
  /// severity check passes.
  /// </summary>
  internal static unsafe int GetDate(SoldemexPointer obj)
  {
    SOLDEMEXApiUtils.CheckThreadAccess();
    int ret = GMWrapperPINVOKE.GetDate((IntPtr)(void*)(&obj));
    String message; Int32 severity, errorCode, isRuntimeError;
    ERExt.GetErrorInfoAndResetErrorState(out message, out severity, out errorCode, out isRuntimeError);
    if (severity >= 3) throw new SoldemexNativeException(message, severity, errorCode, isRuntimeError);
    return ret;
  }
  /// <summary>
  /// tol goes across as a double while vpl is output-only. The result is returned from inside the
  /// try block, but finally still fills vpl before control leaves.
  /// </summary>
  internal static unsafe int IsInPlane(SoldemexPointer gmr, double tol, double[] vpl)
  {
    float* vpl_tmp = stackalloc float[vpl.Length];
    try {
      SOLDEMEXApiUtils.CheckThreadAccess();
      int ret = GMWrapperPINVOKE.IsInPlane((IntPtr)(void*)(&gmr), tol, (IntPtr)(void*)vpl_tmp);
      String message; Int32 severity, errorCode, isRuntimeError;
      ERExt.GetErrorInfoAndResetErrorState(out message, out severity, out errorCode, out isRuntimeError);
      if (severity >= 3) throw new SoldemexNativeException(message, severity, errorCode, isRuntimeError);
      return ret;
    } finally {
      for (int i_vpl_tmp = 0; i_vpl_tmp < vpl.Length; ++i_vpl_tmp) vpl[i_vpl_tmp] = vpl_tmp[i_vpl_tmp];
    }
  }
  /// <summary>
  /// Handle-only wrapper: the int result is returned after the severity check.
  /// </summary>
  internal static unsafe int GetOrientation(SoldemexPointer obj)
  {
    SOLDEMEXApiUtils.CheckThreadAccess();
    int ret = GMWrapperPINVOKE.GetOrientation((IntPtr)(void*)(&obj));
    String message; Int32 severity, errorCode, isRuntimeError;
    ERExt.GetErrorInfoAndResetErrorState(out message, out severity, out errorCode, out isRuntimeError);
    if (severity >= 3) throw new SoldemexNativeException(message, severity, errorCode, isRuntimeError);
    return ret;
  }
  /// <summary>
  /// Same transporter pattern as GetSymbol. name is assigned in finally even when an exception is
  /// thrown.
  /// </summary>
  internal static unsafe void GetName(SoldemexPointer obj, out string name)
  {
    StringTransporter name_local = new StringTransporter();
    try {
      SOLDEMEXApiUtils.CheckThreadAccess();
      GMWrapperPINVOKE.GetName((IntPtr)(void*)(&obj), (IntPtr)(void*)(&name_local));
      String message; Int32 severity, errorCode, isRuntimeError;
      ERExt.GetErrorInfoAndResetErrorState(out message, out severity, out errorCode, out isRuntimeError);
      if (severity >= 3) throw new SoldemexNativeException(message, severity, errorCode, isRuntimeError);
    } finally {
      name = name_local.ToString();
    }
  }
  internal static unsafe void GetOwnerSurface(SoldemexPointer gmrs, out SoldemexPointer gmros, out int plane, out double qp, out int trrec, string opt)
  {
    // Starting from the zero handle lets finally assign gmros even if the native side never writes
    // it, so a caller that catches an exception still sees that zero handle.
    SoldemexPointer gmros_local = (SoldemexPointer)0;
    try {
      SOLDEMEXApiUtils.CheckThreadAccess();
      // Only gmros goes through a local whose address is passed. plane, qp and trrec are set by
      // the P/Invoke out parameters.
      GMWrapperPINVOKE.GetOwnerSurface((IntPtr)(void*)(&gmrs), (IntPtr)(void*)(&gmros_local), out plane, out qp, out trrec, opt);
      if (GMWrapperPINVOKE.SWIGPendingException.Pending) throw GMWrapperPINVOKE.SWIGPendingException.Retrieve();
      String message; Int32 severity, errorCode, isRuntimeError;
      ERExt.GetErrorInfoAndResetErrorState(out message, out severity, out errorCode, out isRuntimeError);
      if (severity >= 3) throw new SoldemexNativeException(message, severity, errorCode, isRuntimeError);
    } finally {
      gmros = gmros_local;
    }
  }
  /// <summary>
  /// All six handles are passed as addresses of local copies, and nothing is copied back from those
  /// addresses here.
  /// </summary>
  internal static unsafe void GetPartsOfObject(SoldemexPointer gmr, SoldemexPointer namrec, SoldemexPointer gmrrec, SoldemexPointer dmrrec, SoldemexPointer typrec, SoldemexPointer datrec, string opt)
  {
    SOLDEMEXApiUtils.CheckThreadAccess();
    GMWrapperPINVOKE.GetPartsOfObject((IntPtr)(void*)(&gmr), (IntPtr)(void*)(&namrec), (IntPtr)(void*)(&gmrrec), (IntPtr)(void*)(&dmrrec), (IntPtr)(void*)(&typrec), (IntPtr)(void*)(&datrec), opt);
    if (GMWrapperPINVOKE.SWIGPendingException.Pending) throw GMWrapperPINVOKE.SWIGPendingException.Retrieve();
    String message; Int32 severity, errorCode, isRuntimeError;
    ERExt.GetErrorInfoAndResetErrorState(out message, out severity, out errorCode, out isRuntimeError);
    if (severity >= 3) throw new SoldemexNativeException(message, severity, errorCode, isRuntimeError);
  }
  /// <summary>
  /// Because it is static and takes a parameter, it does not clash with object.GetType(), and a
  /// call with a handle argument binds here.
  /// </summary>
  internal static unsafe int GetType(SoldemexPointer obj)
  {
    SOLDEMEXApiUtils.CheckThreadAccess();
    int ret = GMWrapperPINVOKE.GetType((IntPtr)(void*)(&obj));
    String message; Int32 severity, errorCode, isRuntimeError;
    ERExt.GetErrorInfoAndResetErrorState(out message, out severity, out errorCode, out isRuntimeError);
    if (severity >= 3) throw new SoldemexNativeException(message, severity, errorCode, isRuntimeError);
    return ret;
  }
  /// <summary>
  /// q is output-only. Its length sets how many floats are reserved and copied back, so the native
  /// routine writes into a buffer of exactly q.Length floats.
  /// </summary>
  internal static unsafe void GetBoundingBox(SoldemexPointer obj, double[] q)
  {
    float* q_tmp = stackalloc float[q.Length];
    try {
      SOLDEMEXApiUtils.CheckThreadAccess();
      GMWrapperPINVOKE.GetBoundingBox((IntPtr)(void*)(&obj), (IntPtr)(void*)q_tmp);
      String message; Int32 severity, errorCode, isRuntimeError;
      ERExt.GetErrorInfoAndResetErrorState(out message, out severity, out errorCode, out isRuntimeError);
      if (severity >= 3) throw new SoldemexNativeException(message, severity, errorCode, isRuntimeError);
    } finally {
      for (int i_q_tmp = 0; i_q_tmp < q.Length; ++i_q_tmp) q[i_q_tmp] = q_tmp[i_q_tmp];
    }
  }
  /// <summary>
  /// Uses one transporter per output string. Both are read in finally, so lsc and usc are always
  /// assigned. Unlike IntersectObjectWithPlane, d is passed by value here.
  /// </summary>
  internal static unsafe void GetAdjacentCompartments(SoldemexPointer gmrs, SoldemexPointer gmr, SoldemexPointer curve, out string lsc, out string usc, out int ornt, double d, string opt)
  {
    StringTransporter lsc_local = new StringTransporter();
    StringTransporter usc_local = new StringTransporter();
    try {
      SOLDEMEXApiUtils.CheckThreadAccess();
      GMWrapperPINVOKE.GetAdjacentCompartments((IntPtr)(void*)(&gmrs), (IntPtr)(void*)(&gmr), (IntPtr)(void*)(&curve), (IntPtr)(void*)(&lsc_local), (IntPtr)(void*)(&usc_local), out ornt, d, opt);
      if (GMWrapperPINVOKE.SWIGPendingException.Pending) throw GMWrapperPINVOKE.SWIGPendingException.Retrieve();
      String message; Int32 severity, errorCode, isRuntimeError;
      ERExt.GetErrorInfoAndResetErrorState(out message, out severity, out errorCode, out isRuntimeError);
      if (severity >= 3) throw new SoldemexNativeException(message, severity, errorCode, isRuntimeError);
    } finally {
      lsc = lsc_local.ToString();
      usc = usc_local.ToString();
    }
  }
  /// <summary>
  /// Needs no unsafe code: the string goes in as a managed string, and the parsed double comes back
  /// through value.
  /// </summary>
  internal static void GetCoordinateFromString(string str, out double value)
  {
    SOLDEMEXApiUtils.CheckThreadAccess();
    GMWrapperPINVOKE.GetCoordinateFromString(str, out value);
    if (GMWrapperPINVOKE.SWIGPendingException.Pending) throw GMWrapperPINVOKE.SWIGPendingException.Retrieve();
    String message; Int32 severity, errorCode, isRuntimeError;
    ERExt.GetErrorInfoAndResetErrorState(out message, out severity, out errorCode, out isRuntimeError);
    if (severity >= 3) throw new SoldemexNativeException(message, severity, errorCode, isRuntimeError);
  }
  /// <summary>
  /// vn is narrowed to float and not copied back. q is passed as a full double.
  /// </summary>
  internal static unsafe void SetReferencePlane(double[] vn, double q)
  {
    float* vn_tmp = stackalloc float[vn.Length];
    for (int i_vn_tmp = 0; i_vn_tmp < vn.Length; ++i_vn_tmp) vn_tmp[i_vn_tmp] = (float)vn[i_vn_tmp];
    SOLDEMEXApiUtils.CheckThreadAccess();
    GMWrapperPINVOKE.SetReferencePlane((IntPtr)(void*)vn_tmp, q);
    String message; Int32 severity, errorCode, isRuntimeError;
    ERExt.GetErrorInfoAndResetErrorState(out message, out severity, out errorCode, out isRuntimeError);
    if (severity >= 3) throw new SoldemexNativeException(message, severity, errorCode, isRuntimeError);
  }
  /// <summary>
  /// sel is passed by the address of the local copy, so the caller's variable still holds the same
  /// handle value after the call.
  /// </summary>
  internal static unsafe void RemoveGeometricObject(SoldemexPointer sel)
  {
    SOLDEMEXApiUtils.CheckThreadAccess();
    GMWrapperPINVOKE.RemoveGeometricObject((IntPtr)(void*)(&sel));
    String message; Int32 severity, errorCode, isRuntimeError;
    ERExt.GetErrorInfoAndResetErrorState(out message, out severity, out errorCode, out isRuntimeError);
    if (severity >= 3) throw new SoldemexNativeException(message, severity, errorCode, isRuntimeError);
  }
  /// <summary>
  /// gmr, glist and chlist go across as addresses of local copies, and nothing is copied back into
  /// them.
  /// </summary>
  internal static unsafe void SafelyRemoveGeometricObject(SoldemexPointer gmr, SoldemexPointer glist, SoldemexPointer chlist, string opt)
  {
    SOLDEMEXApiUtils.CheckThreadAccess();
    GMWrapperPINVOKE.SafelyRemoveGeometricObject((IntPtr)(void*)(&gmr), (IntPtr)(void*)(&glist), (IntPtr)(void*)(&chlist), opt);
    if (GMWrapperPINVOKE.SWIGPendingException.Pending) throw GMWrapperPINVOKE.SWIGPendingException.Retrieve();
    String message; Int32 severity, errorCode, isRuntimeError;
    ERExt.GetErrorInfoAndResetErrorState(out message, out severity, out errorCode, out isRuntimeError);
    if (severity >= 3) throw new SoldemexNativeException(message, severity, errorCode, isRuntimeError);
  }
  /// <summary>
  /// Element 0 is the boxed SoldemexPointer and element 1 is the boxed int type, so callers unbox
  /// each element by position.
  /// </summary>
  internal static object[] CreateRuntimeObject(string name)
  {
    int _out_type;
    SoldemexPointer _outRes_ret = CreateRuntimeObject(name, out _out_type);
    return new object[] { _outRes_ret, _out_type };
  }
  /// <summary>
  /// type needs at least one element. The native object already exists by the time type[0] is
  /// written, so an empty array throws IndexOutOfRangeException after that side effect.
  /// </summary>
  internal static SoldemexPointer CreateRuntimeObject(string name, int[] type)
  {
    int _out_type;
    SoldemexPointer _outRes_ret = CreateRuntimeObject(name, out _out_type);
    type[0] = _out_type;
    return _outRes_ret;
  }
  /// <summary>
  /// Element 0 is the handle and element 1 is the type code.
  /// </summary>
  internal static object[] GetObject(string name)
  {
    int _out_type;
    SoldemexPointer _outRes_ret = GetObject(name, out _out_type);
    return new object[] { _outRes_ret, _out_type };
  }
  /// <summary>
  /// type needs at least one element, and it is written only after the native lookup has finished.
  /// </summary>
  internal static SoldemexPointer GetObject(string name, int[] type)
  {
    int _out_type;
    SoldemexPointer _outRes_ret = GetObject(name, out _out_type);
    type[0] = _out_type;
    return _outRes_ret;
  }
  internal static string GetSymbol(int typep, string com, string opt)
  {
    string _outArg_str;
    GetSymbol(typep, com, out _outArg_str, opt);
    return _outArg_str;
  }
  /// <summary>
  /// str needs at least one element, and only index 0 is written.
  /// </summary>
  internal static void GetSymbol(int typep, string com, string[] str, string opt)
  {
    string _outArg_str;
    GetSymbol(typep, com, out _outArg_str, opt);
    str[0] = _outArg_str;
  }
  /// <summary>
  /// Returns nbc, the only result this native call produces apart from its side effects.
  /// </summary>
  internal static int IntersectionOfSurfaces(SoldemexPointer gmr1, SoldemexPointer gmr2, SoldemexPointer arg2, int opt1)
  {
    int _out_nbc;
    IntersectionOfSurfaces(gmr1, gmr2, arg2, opt1, out _out_nbc);
    return _out_nbc;
  }
  /// <summary>
  /// nbc needs at least one element, and only index 0 is written.
  /// </summary>
  internal static void IntersectionOfSurfaces(SoldemexPointer gmr1, SoldemexPointer gmr2, SoldemexPointer arg2, int opt1, int[] nbc)
  {
    int _out_nbc;
    IntersectionOfSurfaces(gmr1, gmr2, arg2, opt1, out _out_nbc);
    nbc[0] = _out_nbc;
  }
  /// <summary>
  /// The array order is d12, b1, k1, b2, k2, ier. Elements 0, 2 and 4 unbox as double, and the rest
  /// unbox as int.
  /// </summary>
  internal static object[] DistanceCurve2Curve(SoldemexPointer ref1, SoldemexPointer ref2, double[] p1, double[] p2)
  {
    double _out_d12;
    int _out_b1;
    double _out_k1;
    int _out_b2;
    double _out_k2;
    int _out_ier;
    DistanceCurve2Curve(ref1, ref2, p1, p2, out _out_d12, out _out_b1, out _out_k1, out _out_b2, out _out_k2, out _out_ier);
    return new object[] { _out_d12, _out_b1, _out_k1, _out_b2, _out_k2, _out_ier };
  }
  /// <summary>
  /// Each of the six result arrays needs at least one element. They are written in parameter order,
  /// so an empty k1 throws after d12 and b1 have already been set.
  /// </summary>
  internal static void DistanceCurve2Curve(SoldemexPointer ref1, SoldemexPointer ref2, double[] p1, double[] p2, double[] d12, int[] b1, double[] k1, int[] b2, double[] k2, int[] ier)
  {
    double _out_d12;
    int _out_b1;
    double _out_k1;
    int _out_b2;
    double _out_k2;
    int _out_ier;
    DistanceCurve2Curve(ref1, ref2, p1, p2, out _out_d12, out _out_b1, out _out_k1, out _out_b2, out _out_k2, out _out_ier);
    d12[0] = _out_d12;
    b1[0] = _out_b1;
    k1[0] = _out_k1;
    b2[0] = _out_b2;
    k2[0] = _out_k2;
    ier[0] = _out_ier;
  }
  /// <summary>
  /// The array order is d12, l1, k1, ier, with doubles at elements 0 and 2.
  /// </summary>
  internal static object[] DistancePoint2Curve(SoldemexPointer ref1, double[] p2, double[] p1)
  {
    double _out_d12;
    int _out_l1;
    double _out_k1;
    int _out_ier;
    DistancePoint2Curve(ref1, p2, p1, out _out_d12, out _out_l1, out _out_k1, out _out_ier);
    return new object[] { _out_d12, _out_l1, _out_k1, _out_ier };
  }
  /// <summary>
  /// The four result arrays are written in order, each at index 0, after p1 has already been
  /// updated by the core call.
  /// </summary>
  internal static void DistancePoint2Curve(SoldemexPointer ref1, double[] p2, double[] p1, double[] d12, int[] l1, double[] k1, int[] ier)
  {
    double _out_d12;
    int _out_l1;
    double _out_k1;
    int _out_ier;
    DistancePoint2Curve(ref1, p2, p1, out _out_d12, out _out_l1, out _out_k1, out _out_ier);
    d12[0] = _out_d12;
    l1[0] = _out_l1;
    k1[0] = _out_k1;
    ier[0] = _out_ier;
  }
  /// <summary>
  /// Returns the area, while cga is still filled in place by the core call.
  /// </summary>
  internal static double GetArea(SoldemexPointer gmr, double[] cga)
  {
    double _out_area;
    GetArea(gmr, out _out_area, cga);
    return _out_area;
  }
  /// <summary>
  /// area needs at least one element, and cga is filled before area[0] is written.
  /// </summary>
  internal static void GetArea(SoldemexPointer gmr, double[] area, double[] cga)
  {
    double _out_area;
    GetArea(gmr, out _out_area, cga);
    area[0] = _out_area;
  }
  /// <summary>
  /// Returns the name read through the transporter-based overload.
  /// </summary>
  internal static string GetName(SoldemexPointer obj)
  {
    string _outArg_name;
    GetName(obj, out _outArg_name);
    return _outArg_name;
  }
  /// <summary>
  /// name needs at least one element, and only index 0 is written.
  /// </summary>
  internal static void GetName(SoldemexPointer obj, string[] name)
  {
    string _outArg_name;
    GetName(obj, out _outArg_name);
    name[0] = _outArg_name;
  }
  /// <summary>
  /// The array order is gmros handle, plane, qp, trrec.
  /// </summary>
  internal static object[] GetOwnerSurface(SoldemexPointer gmrs, string opt)
  {
    SoldemexPointer _out_gmros;
    int _out_plane;
    double _out_qp;
    int _out_trrec;
    GetOwnerSurface(gmrs, out _out_gmros, out _out_plane, out _out_qp, out _out_trrec, opt);
    return new object[] { _out_gmros, _out_plane, _out_qp, _out_trrec };
  }
  /// <summary>
  /// This is the target of the long[] overload at the top. It writes index 0 of gmros, plane, qp
  /// and trrec in that order.
  /// </summary>
  internal static void GetOwnerSurface(SoldemexPointer gmrs, SoldemexPointer[] gmros, int[] plane, double[] qp, int[] trrec, string opt)
  {
    SoldemexPointer _out_gmros;
    int _out_plane;
    double _out_qp;
    int _out_trrec;
    GetOwnerSurface(gmrs, out _out_gmros, out _out_plane, out _out_qp, out _out_trrec, opt);
    gmros[0] = _out_gmros;
    plane[0] = _out_plane;
    qp[0] = _out_qp;
    trrec[0] = _out_trrec;
  }
  /// <summary>
  /// The array order is lsc, usc, ornt.
  /// </summary>
  internal static object[] GetAdjacentCompartments(SoldemexPointer gmrs, SoldemexPointer gmr, SoldemexPointer curve, double d, string opt)
  {
    string _out_lsc;
    string _out_usc;
    int _out_ornt;
    GetAdjacentCompartments(gmrs, gmr, curve, out _out_lsc, out _out_usc, out _out_ornt, d, opt);
    return new object[] { _out_lsc, _out_usc, _out_ornt };
  }
  /// <summary>
  /// lsc, usc and ornt each need at least one element and are written in that order.
  /// </summary>
  internal static void GetAdjacentCompartments(SoldemexPointer gmrs, SoldemexPointer gmr, SoldemexPointer curve, string[] lsc, string[] usc, int[] ornt, double d, string opt)
  {
    string _out_lsc;
    string _out_usc;
    int _out_ornt;
    GetAdjacentCompartments(gmrs, gmr, curve, out _out_lsc, out _out_usc, out _out_ornt, d, opt);
    lsc[0] = _out_lsc;
    usc[0] = _out_usc;
    ornt[0] = _out_ornt;
  }
  /// <summary>
  /// Returns the parsed value directly.
  /// </summary>
  internal static double GetCoordinateFromString(string str)
  {
    double _out_value;
    GetCoordinateFromString(str, out _out_value);
    return _out_value;
  }
  /// <summary>
  /// value needs at least one element, and only index 0 is written.
  /// </summary>
  internal static void GetCoordinateFromString(string str, double[] value)
  {
    double _out_value;
    GetCoordinateFromString(str, out _out_value);
    value[0] = _out_value;
  }
}
}
