/*
 * Wraps native steel-model routines reached through STWrapperPINVOKE so managed callers work with
 * .NET types and exceptions instead of raw pointers and error codes. Every wrapper calls
 * SOLDEMEXApiUtils.CheckThreadAccess first and then the native entry point. Every wrapper with a
 * string parameter then rethrows any pending SWIG exception. Every wrapper finally reads and
 * clears the native error state through ERExt, throwing SoldemexNativeException when the code is 3
 * or higher. Double arrays cross the boundary as stack float buffers, and string outputs come back
 * through StringTransporter holders that are converted in finally blocks. The overloads at the end
 * repackage out parameters as object arrays or as element 0 of caller arrays.
 */
using System;
using SWIGTYPE_p_void = System.IntPtr;
namespace Soldemex.Legacy.NativeAccess
{
  /// <summary>
  /// Holds no managed state: everything these wrappers touch lives on the native side, including
  /// the error state that each wrapper reads and clears after its call.
  /// </summary>
  internal static class STWrapper
  {
    /// <summary>
    /// The handle is passed by address: native code receives a pointer to this method's copy of
    /// curve, cast through void* to the IntPtr alias the P/Invoke signature expects. Nothing is
    /// returned, so a failure surfaces only as an exception.
    /// </summary>
    internal static unsafe void CurveLimitation(int ia, SoldemexPointer curve, String name)
    {
      // Comes before the native call in every wrapper, so whatever it enforces is checked before
      // the native routine runs.
      SOLDEMEXApiUtils.CheckThreadAccess();
      STWrapperPINVOKE.CurveLimitation(ia, (SWIGTYPE_p_void)(void*)(&curve), name);
      // SWIG stores a managed exception raised during the native call as pending instead of
      // throwing it across native frames. Rethrowing it here gives it priority over the native
      // error code, which is not read on this path.
      if (STWrapperPINVOKE.SWIGPendingException.Pending)
        throw STWrapperPINVOKE.SWIGPendingException.Retrieve();
      string errorMessage;
      int errorCode, nativeErrorCode, systemErrorCode;
      // Reading and resetting happen in one call, so the next wrapper starts without a leftover
      // error from this one.
      ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorCode, out nativeErrorCode, out systemErrorCode);
      // Only codes of 3 or more throw. A call that leaves code 2 returns normally, while code 3
      // raises SoldemexNativeException carrying the message and all three codes.
      if (errorCode >= 3)
        throw new SoldemexNativeException(errorMessage, errorCode, nativeErrorCode, systemErrorCode);
    }

    /// <summary>
    /// Three handles (mseld, sseld and list) go by address, and lim is narrowed to single precision
    /// before the call. The caller's lim array is read but never written back.
    /// </summary>
    internal static unsafe void SelectSteelObjects(String source, String mcrit, SoldemexPointer mseld, String scrit,
      SoldemexPointer sseld, String type, double[] lim, int saxis, double sq, SoldemexPointer list, String opt)
    {
      // The buffer holds exactly lim.Length floats and lasts only until this method returns, so
      // the native routine must not keep the pointer past the call.
      float* convLim = stackalloc float[lim.Length];
      // Each value is cast from double to float, which keeps about seven significant digits. For
      // example, 0.1 becomes 0.100000001490116, and any magnitude beyond float range becomes
      // infinity.
      for (int ind = 0; ind < lim.Length; ++ind)
        convLim[ind] = (float)lim[ind];
      // The conversion above is purely managed, so it can run before the thread check without
      // touching native state.
      SOLDEMEXApiUtils.CheckThreadAccess();
      STWrapperPINVOKE.SelectSteelObjects(source, mcrit, (SWIGTYPE_p_void)(void*)(&mseld), scrit, (SWIGTYPE_p_void)(void*)(&sseld), type,
        (SWIGTYPE_p_void)(void*)convLim, saxis, sq, (SWIGTYPE_p_void)(void*)(&list), opt);
      if (STWrapperPINVOKE.SWIGPendingException.Pending)
        throw STWrapperPINVOKE.SWIGPendingException.Retrieve();
      string errorMessage;
      int errorCode, nativeErrorCode, systemErrorCode;
      ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorCode, out nativeErrorCode, out systemErrorCode);
      if (errorCode >= 3)
        throw new SoldemexNativeException(errorMessage, errorCode, nativeErrorCode, systemErrorCode);
    }

    /// <summary>
    /// The bool crosses as an int, 1 for true and 0 for false. The native integer result is
    /// returned unchanged once the error check passes. Because there are no string arguments, the
    /// error state is read directly after the call, with no pending-exception check.
    /// </summary>
    internal static int RecordLimitation(int ia, bool seam)
    {
      SOLDEMEXApiUtils.CheckThreadAccess();
      int res = STWrapperPINVOKE.RecordLimitation(ia, seam ? 1 : 0);
      string errorMessage;
      int errorCode, nativeErrorCode, systemErrorCode;
      ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorCode, out nativeErrorCode, out systemErrorCode);
      if (errorCode >= 3)
        throw new SoldemexNativeException(errorMessage, errorCode, nativeErrorCode, systemErrorCode);
      // res reaches the caller only when errorCode is below 3. On 3 or higher it is discarded
      // along with the thrown exception.
      return res;
    }

    /// <summary>
    /// This is a parameterless native call whose only managed-visible outcome is the error check
    /// that follows it.
    /// </summary>
    internal static void InitSteel()
    {
      SOLDEMEXApiUtils.CheckThreadAccess();
      STWrapperPINVOKE.InitSteel();
      string errorMessage;
      int errorCode, nativeErrorCode, systemErrorCode;
      ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorCode, out nativeErrorCode, out systemErrorCode);
      if (errorCode >= 3)
        throw new SoldemexNativeException(errorMessage, errorCode, nativeErrorCode, systemErrorCode);
    }

    /// <summary>
    /// opt is forwarded unchanged. As with InitSteel, nothing comes back, and an error code of 3 or
    /// higher is the only failure signal.
    /// </summary>
    internal static void Initialize(int opt)
    {
      SOLDEMEXApiUtils.CheckThreadAccess();
      STWrapperPINVOKE.Initialize(opt);
      string errorMessage;
      int errorCode, nativeErrorCode, systemErrorCode;
      ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorCode, out nativeErrorCode, out systemErrorCode);
      if (errorCode >= 3)
        throw new SoldemexNativeException(errorMessage, errorCode, nativeErrorCode, systemErrorCode);
    }

    /// <summary>
    /// The point coordinates in p are narrowed to float, tol stays double, and the irec and krec
    /// handles go by address. The native integer result is returned after both exception checks
    /// pass.
    /// </summary>
    internal static unsafe int GetStiffenerByPoint(int ia, double[] p, double tol, SoldemexPointer irec, SoldemexPointer krec, String opt)
    {
      // This buffer is input-only: p is copied in and never copied back, so the caller's
      // coordinates stay as they were, including their full double precision.
      float* convP = stackalloc float[p.Length];
      for (int ind = 0; ind < p.Length; ++ind)
        convP[ind] = (float)p[ind];
      SOLDEMEXApiUtils.CheckThreadAccess();
      int res = STWrapperPINVOKE.GetStiffenerByPoint(ia, (SWIGTYPE_p_void)(void*)convP, tol, (SWIGTYPE_p_void)(void*)(&irec), (SWIGTYPE_p_void)(void*)(&krec), opt);
      if (STWrapperPINVOKE.SWIGPendingException.Pending)
        throw STWrapperPINVOKE.SWIGPendingException.Retrieve();
      string errorMessage;
      int errorCode, nativeErrorCode, systemErrorCode;
      ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorCode, out nativeErrorCode, out systemErrorCode);
      if (errorCode >= 3)
        throw new SoldemexNativeException(errorMessage, errorCode, nativeErrorCode, systemErrorCode);
      return res;
    }

    /// <summary>
    /// result is an output array. The native routine fills a float buffer of the same length, and
    /// the finally block widens those values back into the doubles.
    /// </summary>
    internal static unsafe int GetCSProperties(String str, double tc, double tca, int ia, int ist, int axis, double q,
      double[] result, String opt)
    {
      // Nothing from result is copied in, so the native routine never sees values the caller
      // placed there. The array length alone sets the buffer size, so it must cover every value
      // the native routine writes.
      float* convResult = stackalloc float[result.Length];
      // The try/finally makes the copy-back run on every exit path, including each exception
      // thrown inside.
      try
      {
        SOLDEMEXApiUtils.CheckThreadAccess();
        int val = STWrapperPINVOKE.GetCSProperties(str, tc, tca, ia, ist, axis, q, (SWIGTYPE_p_void)(void*)convResult, opt);
        if (STWrapperPINVOKE.SWIGPendingException.Pending)
          throw STWrapperPINVOKE.SWIGPendingException.Retrieve();
        string errorMessage;
        int errorCode, nativeErrorCode, systemErrorCode;
        ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorCode, out nativeErrorCode, out systemErrorCode);
        if (errorCode >= 3)
          throw new SoldemexNativeException(errorMessage, errorCode, nativeErrorCode, systemErrorCode);
        return val;
      }
      finally
      {
        // Widening float to double is exact, but the values keep only float precision: a native
        // 0.1f arrives as 0.100000001490116. Because this runs in finally, result is overwritten
        // even while an exception propagates, using whatever the buffer held at that moment.
        for (int ind = 0; ind < result.Length; ++ind)
          result[ind] = convResult[ind];
      }
    }

    /// <summary>
    /// Both v and vf are output-only arrays, each filled through its own float buffer. The incoming
    /// contents of neither array reach the native routine, and k stays double.
    /// </summary>
    internal static unsafe void StiffenerDirection(int ia, int ist, double k, double[] v, double[] vf)
    {
      float* convV = stackalloc float[v.Length];
      float* convVF = stackalloc float[vf.Length];
      try
      {
        // There are no string arguments here, so the error state is read straight after the native
        // call.
        SOLDEMEXApiUtils.CheckThreadAccess();
        STWrapperPINVOKE.StiffenerDirection(ia, ist, k, (SWIGTYPE_p_void)(void*)convV, (SWIGTYPE_p_void)(void*)convVF);
        string errorMessage;
        int errorCode, nativeErrorCode, systemErrorCode;
        ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorCode, out nativeErrorCode, out systemErrorCode);
        if (errorCode >= 3)
          throw new SoldemexNativeException(errorMessage, errorCode, nativeErrorCode, systemErrorCode);
      }
      finally
      {
        // This copy-back sits in finally, so both arrays are overwritten even when the error check
        // throws. Each loop runs over its own array's length, so v and vf may differ in size.
        for (int ind = 0; ind < v.Length; ++ind)
          v[ind] = convV[ind];
        for (int ind = 0; ind < vf.Length; ++ind)
          vf[ind] = convVF[ind];
      }
    }

    /// <summary>
    /// One native lookup by id yields four values: a handle through a pointer to a local, a double
    /// and an int through out, and a string through a StringTransporter. All four are handed back
    /// as received; this wrapper does not pick among i, r and str using type.
    /// </summary>
    internal static unsafe void VarFromCommonArea(String id, out SoldemexPointer i, out double r, out String str, out int type)
    {
      // Starting at zero gives i a defined value even if the native routine leaves the handle
      // unwritten.
      SoldemexPointer outputI = (SoldemexPointer)0L;
      // The native routine writes its string into this holder through the holder's address. The
      // managed string is produced later by ToString.
      StringTransporter outputStr = new StringTransporter();
      try
      {
        SOLDEMEXApiUtils.CheckThreadAccess();
        STWrapperPINVOKE.VarFromCommonArea(id, (SWIGTYPE_p_void)(void*)(&outputI), out r, (SWIGTYPE_p_void)(void*)(&outputStr), out type);
        if (STWrapperPINVOKE.SWIGPendingException.Pending)
          throw STWrapperPINVOKE.SWIGPendingException.Retrieve();
        string errorMessage;
        int errorCode, nativeErrorCode, systemErrorCode;
        ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorCode, out nativeErrorCode, out systemErrorCode);
        if (errorCode >= 3)
          throw new SoldemexNativeException(errorMessage, errorCode, nativeErrorCode, systemErrorCode);
      }
      finally
      {
        // These are assigned in finally so that i and str are set whenever control leaves the try
        // block. r and type are already filled by the out arguments of the native call.
        i = outputI;
        str = outputStr.ToString();
      }
    }

    /// <summary>
    /// ival, rval and type come back directly through out arguments, and only sval needs a
    /// transporter. The same pattern is repeated by every Get...Quantity wrapper that follows.
    /// </summary>
    internal static unsafe void GetMainObjectQuantity(int iarr, int qnt, String qual, out int ival, out double rval, out String sval, out int type)
    {
      StringTransporter outputSval = new StringTransporter();
      try
      {
        SOLDEMEXApiUtils.CheckThreadAccess();
        // Arguments are forwarded in declared order, with the transporter's address taking the
        // place of the string output.
        STWrapperPINVOKE.GetMainObjectQuantity(iarr, qnt, qual, out ival, out rval, (SWIGTYPE_p_void)(void*)(&outputSval), out type);
        if (STWrapperPINVOKE.SWIGPendingException.Pending)
          throw STWrapperPINVOKE.SWIGPendingException.Retrieve();
        string errorMessage;
        int errorCode, nativeErrorCode, systemErrorCode;
        ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorCode, out nativeErrorCode, out systemErrorCode);
        if (errorCode >= 3)
          throw new SoldemexNativeException(errorMessage, errorCode, nativeErrorCode, systemErrorCode);
      }
      finally
      {
        // sval is produced in finally, so it holds the transporter's text even when an exception
        // follows the native call.
        sval = outputSval.ToString();
      }
    }

    /// <summary>
    /// This has the same shape as GetMainObjectQuantity, with two leading integer arguments, ia and
    /// ind, ahead of qnt.
    /// </summary>
    internal static unsafe void GetOpeningQuantity(int ia, int ind, int qnt, String qual, out int ival, out double rval, out String sval, out int type)
    {
      StringTransporter outputSval = new StringTransporter();
      try
      {
        SOLDEMEXApiUtils.CheckThreadAccess();
        STWrapperPINVOKE.GetOpeningQuantity(ia, ind, qnt, qual, out ival, out rval, (SWIGTYPE_p_void)(void*)(&outputSval), out type);
        if (STWrapperPINVOKE.SWIGPendingException.Pending)
          throw STWrapperPINVOKE.SWIGPendingException.Retrieve();
        string errorMessage;
        int errorCode, nativeErrorCode, systemErrorCode;
        ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorCode, out nativeErrorCode, out systemErrorCode);
        if (errorCode >= 3)
          throw new SoldemexNativeException(errorMessage, errorCode, nativeErrorCode, systemErrorCode);
      }
      finally
      {
        sval = outputSval.ToString();
      }
    }

    /// <summary>
    /// Output handling is identical to GetMainObjectQuantity; only the integer arguments placed
    /// before qnt differ.
    /// </summary>
    internal static unsafe void GetStiffenerQuantity(int ia, int ist, int qnt, String qual, out int ival, out double rval, out String sval, out int type)
    {
      StringTransporter outputSval = new StringTransporter();
      try
      {
        SOLDEMEXApiUtils.CheckThreadAccess();
        STWrapperPINVOKE.GetStiffenerQuantity(ia, ist, qnt, qual, out ival, out rval, (SWIGTYPE_p_void)(void*)(&outputSval), out type);
        if (STWrapperPINVOKE.SWIGPendingException.Pending)
          throw STWrapperPINVOKE.SWIGPendingException.Retrieve();
        string errorMessage;
        int errorCode, nativeErrorCode, systemErrorCode;
        ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorCode, out nativeErrorCode, out systemErrorCode);
        if (errorCode >= 3)
          throw new SoldemexNativeException(errorMessage, errorCode, nativeErrorCode, systemErrorCode);
      }
      finally
      {
        sval = outputSval.ToString();
      }
    }

    /// <summary>
    /// The argument list matches GetStiffenerQuantity, but the call goes to its own native entry
    /// point, STWrapperPINVOKE.GetSeamQuantity.
    /// </summary>
    internal static unsafe void GetSeamQuantity(int ia, int ist, int qnt, String qual, out int ival, out double rval, out String sval, out int type)
    {
      StringTransporter outputSval = new StringTransporter();
      try
      {
        SOLDEMEXApiUtils.CheckThreadAccess();
        STWrapperPINVOKE.GetSeamQuantity(ia, ist, qnt, qual, out ival, out rval, (SWIGTYPE_p_void)(void*)(&outputSval), out type);
        if (STWrapperPINVOKE.SWIGPendingException.Pending)
          throw STWrapperPINVOKE.SWIGPendingException.Retrieve();
        string errorMessage;
        int errorCode, nativeErrorCode, systemErrorCode;
        ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorCode, out nativeErrorCode, out systemErrorCode);
        if (errorCode >= 3)
          throw new SoldemexNativeException(errorMessage, errorCode, nativeErrorCode, systemErrorCode);
      }
      finally
      {
        sval = outputSval.ToString();
      }
    }

    /// <summary>
    /// ipl takes the place of the second integer argument. Otherwise the marshalling matches the
    /// other quantity wrappers, including the conversion of sval in finally.
    /// </summary>
    internal static unsafe void GetPlateQuantity(int ia, int ipl, int qnt, String qual, out int ival, out double rval, out String sval, out int type)
    {
      StringTransporter outputSval = new StringTransporter();
      try
      {
        SOLDEMEXApiUtils.CheckThreadAccess();
        STWrapperPINVOKE.GetPlateQuantity(ia, ipl, qnt, qual, out ival, out rval, (SWIGTYPE_p_void)(void*)(&outputSval), out type);
        if (STWrapperPINVOKE.SWIGPendingException.Pending)
          throw STWrapperPINVOKE.SWIGPendingException.Retrieve();
        string errorMessage;
        int errorCode, nativeErrorCode, systemErrorCode;
        ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorCode, out nativeErrorCode, out systemErrorCode);
        if (errorCode >= 3)
          throw new SoldemexNativeException(errorMessage, errorCode, nativeErrorCode, systemErrorCode);
      }
      finally
      {
        sval = outputSval.ToString();
      }
    }

    /// <summary>
    /// This follows the same out-plus-transporter pattern, routed to
    /// STWrapperPINVOKE.GetCutoutQuantity with ia and ind.
    /// </summary>
    internal static unsafe void GetCutoutQuantity(int ia, int ind, int qnt, String qual, out int ival, out double rval, out String sval, out int type)
    {
      StringTransporter outputSval = new StringTransporter();
      try
      {
        SOLDEMEXApiUtils.CheckThreadAccess();
        STWrapperPINVOKE.GetCutoutQuantity(ia, ind, qnt, qual, out ival, out rval, (SWIGTYPE_p_void)(void*)(&outputSval), out type);
        if (STWrapperPINVOKE.SWIGPendingException.Pending)
          throw STWrapperPINVOKE.SWIGPendingException.Retrieve();
        string errorMessage;
        int errorCode, nativeErrorCode, systemErrorCode;
        ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorCode, out nativeErrorCode, out systemErrorCode);
        if (errorCode >= 3)
          throw new SoldemexNativeException(errorMessage, errorCode, nativeErrorCode, systemErrorCode);
      }
      finally
      {
        sval = outputSval.ToString();
      }
    }

    /// <summary>
    /// This follows the same out-plus-transporter pattern, routed to
    /// STWrapperPINVOKE.GetHoleQuantity with ia and ind.
    /// </summary>
    internal static unsafe void GetHoleQuantity(int ia, int ind, int qnt, String qual, out int ival, out double rval, out String sval, out int type)
    {
      StringTransporter outputSval = new StringTransporter();
      try
      {
        SOLDEMEXApiUtils.CheckThreadAccess();
        STWrapperPINVOKE.GetHoleQuantity(ia, ind, qnt, qual, out ival, out rval, (SWIGTYPE_p_void)(void*)(&outputSval), out type);
        if (STWrapperPINVOKE.SWIGPendingException.Pending)
          throw STWrapperPINVOKE.SWIGPendingException.Retrieve();
        string errorMessage;
        int errorCode, nativeErrorCode, systemErrorCode;
        ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorCode, out nativeErrorCode, out systemErrorCode);
        if (errorCode >= 3)
          throw new SoldemexNativeException(errorMessage, errorCode, nativeErrorCode, systemErrorCode);
      }
      finally
      {
        sval = outputSval.ToString();
      }
    }

    /// <summary>
    /// This is the last of the quantity wrappers and is routed to
    /// STWrapperPINVOKE.GetBracketQuantity with ia and ist. Like the others, it converts sval in
    /// finally.
    /// </summary>
    internal static unsafe void GetBracketQuantity(int ia, int ist, int qnt, String qual, out int ival, out double rval, out String sval, out int type)
    {
      StringTransporter outputSval = new StringTransporter();
      try
      {
        SOLDEMEXApiUtils.CheckThreadAccess();
        STWrapperPINVOKE.GetBracketQuantity(ia, ist, qnt, qual, out ival, out rval, (SWIGTYPE_p_void)(void*)(&outputSval), out type);
        if (STWrapperPINVOKE.SWIGPendingException.Pending)
          throw STWrapperPINVOKE.SWIGPendingException.Retrieve();
        string errorMessage;
        int errorCode, nativeErrorCode, systemErrorCode;
        ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorCode, out nativeErrorCode, out systemErrorCode);
        if (errorCode >= 3)
          throw new SoldemexNativeException(errorMessage, errorCode, nativeErrorCode, systemErrorCode);
      }
      finally
      {
        sval = outputSval.ToString();
      }
    }

    /// <summary>
    /// cur goes by address and arr is output-only: a float buffer of arr.Length is filled natively
    /// and then widened into arr. With no string arguments, no pending-exception check is made.
    /// </summary>
    internal static unsafe void GetMinRectangle(SoldemexPointer cur, int da, double[] arr)
    {
      float* convArr = stackalloc float[arr.Length];
      try
      {
        SOLDEMEXApiUtils.CheckThreadAccess();
        STWrapperPINVOKE.GetMinRectangle((SWIGTYPE_p_void)(void*)(&cur), da, (SWIGTYPE_p_void)(void*)convArr);
        string errorMessage;
        int errorCode, nativeErrorCode, systemErrorCode;
        ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorCode, out nativeErrorCode, out systemErrorCode);
        if (errorCode >= 3)
          throw new SoldemexNativeException(errorMessage, errorCode, nativeErrorCode, systemErrorCode);
      }
      finally
      {
        // This runs on every exit, so arr is overwritten even when the error check throws.
        for (int ind = 0; ind < arr.Length; ++ind)
          arr[ind] = convArr[ind];
      }
    }

    /// <summary>
    /// Both list and result travel as addresses of this method's copies of the handles. type and
    /// opt are marshalled as strings, and the method itself returns nothing.
    /// </summary>
    internal static unsafe void GetGeometryOfObject(String arg0, SoldemexPointer list, SoldemexPointer result, int axis, double q, String type, String opt)
    {
      SOLDEMEXApiUtils.CheckThreadAccess();
      STWrapperPINVOKE.GetGeometryOfObject(arg0, (SWIGTYPE_p_void)(void*)(&list), (SWIGTYPE_p_void)(void*)(&result), axis, q, type, opt);
      if (STWrapperPINVOKE.SWIGPendingException.Pending)
        throw STWrapperPINVOKE.SWIGPendingException.Retrieve();
      string errorMessage;
      int errorCode, nativeErrorCode, systemErrorCode;
      ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorCode, out nativeErrorCode, out systemErrorCode);
      if (errorCode >= 3)
        throw new SoldemexNativeException(errorMessage, errorCode, nativeErrorCode, systemErrorCode);
    }

    /// <summary>
    /// c is forwarded as given. The call yields nothing beyond the error state read after it.
    /// </summary>
    internal static void Tidy(int c)
    {
      SOLDEMEXApiUtils.CheckThreadAccess();
      STWrapperPINVOKE.Tidy(c);
      string errorMessage;
      int errorCode, nativeErrorCode, systemErrorCode;
      ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorCode, out nativeErrorCode, out systemErrorCode);
      if (errorCode >= 3)
        throw new SoldemexNativeException(errorMessage, errorCode, nativeErrorCode, systemErrorCode);
    }

    /// <summary>
    /// Both arguments are strings, so, like every string-taking wrapper here, this checks for a
    /// pending SWIG exception before reading the error state.
    /// </summary>
    internal static void LoadSteelModel(String name, String opt)
    {
      SOLDEMEXApiUtils.CheckThreadAccess();
      STWrapperPINVOKE.LoadSteelModel(name, opt);
      if (STWrapperPINVOKE.SWIGPendingException.Pending)
        throw STWrapperPINVOKE.SWIGPendingException.Retrieve();
      string errorMessage;
      int errorCode, nativeErrorCode, systemErrorCode;
      ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorCode, out nativeErrorCode, out systemErrorCode);
      if (errorCode >= 3)
        throw new SoldemexNativeException(errorMessage, errorCode, nativeErrorCode, systemErrorCode);
    }

    /// <summary>
    /// This call takes no arguments and returns no result, so from here its native work can be
    /// observed only through the error code.
    /// </summary>
    internal static void UpdateIndeces()
    {
      SOLDEMEXApiUtils.CheckThreadAccess();
      STWrapperPINVOKE.UpdateIndeces();
      string errorMessage;
      int errorCode, nativeErrorCode, systemErrorCode;
      ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorCode, out nativeErrorCode, out systemErrorCode);
      if (errorCode >= 3)
        throw new SoldemexNativeException(errorMessage, errorCode, nativeErrorCode, systemErrorCode);
    }

    /// <summary>
    /// The integer is returned exactly as the native routine gives it for name, once both exception
    /// checks pass.
    /// </summary>
    internal static int MainobjectIndex(String name)
    {
      SOLDEMEXApiUtils.CheckThreadAccess();
      int res = STWrapperPINVOKE.MainobjectIndex(name);
      if (STWrapperPINVOKE.SWIGPendingException.Pending)
        throw STWrapperPINVOKE.SWIGPendingException.Retrieve();
      string errorMessage;
      int errorCode, nativeErrorCode, systemErrorCode;
      ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorCode, out nativeErrorCode, out systemErrorCode);
      if (errorCode >= 3)
        throw new SoldemexNativeException(errorMessage, errorCode, nativeErrorCode, systemErrorCode);
      return res;
    }

    /// <summary>
    /// The native double is returned unchanged when the error code is below 3. Having no string
    /// arguments, this wrapper reads the error state directly after the call.
    /// </summary>
    internal static double GetAngle(int ia, int ist, double k)
    {
      SOLDEMEXApiUtils.CheckThreadAccess();
      double res = STWrapperPINVOKE.GetAngle(ia, ist, k);
      string errorMessage;
      int errorCode, nativeErrorCode, systemErrorCode;
      ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorCode, out nativeErrorCode, out systemErrorCode);
      if (errorCode >= 3)
        throw new SoldemexNativeException(errorMessage, errorCode, nativeErrorCode, systemErrorCode);
      return res;
    }

    /// <summary>
    /// The id string comes back through a transporter and is converted in finally. cp follows the
    /// output pointer, matching the native argument order.
    /// </summary>
    internal static unsafe void StidFromIndex(int iap, String typep, int ind, out String id, int cp)
    {
      StringTransporter outputId = new StringTransporter();
      try
      {
        SOLDEMEXApiUtils.CheckThreadAccess();
        STWrapperPINVOKE.StidFromIndex(iap, typep, ind, (SWIGTYPE_p_void)(void*)(&outputId), cp);
        if (STWrapperPINVOKE.SWIGPendingException.Pending)
          throw STWrapperPINVOKE.SWIGPendingException.Retrieve();
        string errorMessage;
        int errorCode, nativeErrorCode, systemErrorCode;
        ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorCode, out nativeErrorCode, out systemErrorCode);
        if (errorCode >= 3)
          throw new SoldemexNativeException(errorMessage, errorCode, nativeErrorCode, systemErrorCode);
      }
      finally
      {
        id = outputId.ToString();
      }
    }

    /// <summary>
    /// One input id yields two strings, each through its own transporter, and two ints through out
    /// arguments. c is passed as the final native argument.
    /// </summary>
    internal static unsafe void IndexFromStid(String id, out String name, out int ia, out String type, out int ind, int c)
    {
      StringTransporter outputName = new StringTransporter();
      StringTransporter outputType = new StringTransporter();
      try
      {
        SOLDEMEXApiUtils.CheckThreadAccess();
        STWrapperPINVOKE.IndexFromStid(id, (SWIGTYPE_p_void)(void*)(&outputName), out ia, (SWIGTYPE_p_void)(void*)(&outputType), out ind, c);
        if (STWrapperPINVOKE.SWIGPendingException.Pending)
          throw STWrapperPINVOKE.SWIGPendingException.Retrieve();
        string errorMessage;
        int errorCode, nativeErrorCode, systemErrorCode;
        ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorCode, out nativeErrorCode, out systemErrorCode);
        if (errorCode >= 3)
          throw new SoldemexNativeException(errorMessage, errorCode, nativeErrorCode, systemErrorCode);
      }
      finally
      {
        // name and type are converted in finally from their own transporters, so they are set
        // whenever the try block exits.
        name = outputName.ToString();
        type = outputType.ToString();
      }
    }

    /// <summary>
    /// Only the two integers come back, with no transporters involved, so this avoids the string
    /// outputs that IndexFromStid produces.
    /// </summary>
    internal static void IndexFromStidSimple(String id, out int ia, out int ind)
    {
      SOLDEMEXApiUtils.CheckThreadAccess();
      STWrapperPINVOKE.IndexFromStidSimple(id, out ia, out ind);
      if (STWrapperPINVOKE.SWIGPendingException.Pending)
        throw STWrapperPINVOKE.SWIGPendingException.Retrieve();
      string errorMessage;
      int errorCode, nativeErrorCode, systemErrorCode;
      ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorCode, out nativeErrorCode, out systemErrorCode);
      if (errorCode >= 3)
        throw new SoldemexNativeException(errorMessage, errorCode, nativeErrorCode, systemErrorCode);
    }

    /// <summary>
    /// nlist travels as the address of this method's copy of the handle, and opt is marshalled as a
    /// string.
    /// </summary>
    internal static unsafe void UpdateModel(SoldemexPointer nlist, String opt)
    {
      SOLDEMEXApiUtils.CheckThreadAccess();
      STWrapperPINVOKE.UpdateModel((SWIGTYPE_p_void)(void*)(&nlist), opt);
      if (STWrapperPINVOKE.SWIGPendingException.Pending)
        throw STWrapperPINVOKE.SWIGPendingException.Retrieve();
      string errorMessage;
      int errorCode, nativeErrorCode, systemErrorCode;
      ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorCode, out nativeErrorCode, out systemErrorCode);
      if (errorCode >= 3)
        throw new SoldemexNativeException(errorMessage, errorCode, nativeErrorCode, systemErrorCode);
    }

    /// <summary>
    /// The native int result is read as a boolean: 0 gives false, and any other value, such as 1 or
    /// -1, gives true. The conversion happens before the error read, but the result is returned
    /// only when errorCode is below 3.
    /// </summary>
    internal static unsafe bool IsTableUsedByST(SoldemexPointer descr, int type)
    {
      SOLDEMEXApiUtils.CheckThreadAccess();
      int val = STWrapperPINVOKE.IsTableUsedByST((SWIGTYPE_p_void)(void*)(&descr), type);
      bool res = (val != 0);
      string errorMessage;
      int errorCode, nativeErrorCode, systemErrorCode;
      ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorCode, out nativeErrorCode, out systemErrorCode);
      if (errorCode >= 3)
        throw new SoldemexNativeException(errorMessage, errorCode, nativeErrorCode, systemErrorCode);
      return res;
    }

    // helpers for OUTPUT arguments
    internal static Object[] VarFromCommonArea(String id)
    {
      // Object-array form: the four outputs are boxed in the order i, r, str, type, so index 0
      // holds the handle and index 3 holds type.
      SoldemexPointer outputI; double outputR; string outputStr; int outputType;
      VarFromCommonArea(id, out outputI, out outputR, out outputStr, out outputType);
      return new Object[] { outputI, outputR, outputStr, outputType };
    }
    internal static void VarFromCommonArea(String id, SoldemexPointer[] i, double[] r, String[] str, int[] type)
    {
      // Array form: each output lands in element 0 of the matching caller array. The arrays must
      // be non-null and non-empty; otherwise the exception arrives after the native call has run
      // and the error state has been cleared.
      SoldemexPointer outputI; double outputR; string outputStr; int outputType;
      VarFromCommonArea(id, out outputI, out outputR, out outputStr, out outputType);
      // These are separate assignments run left to right, so a null r array leaves i[0] already
      // written.
      i[0] = outputI; r[0] = outputR; str[0] = outputStr; type[0] = outputType;
    }
    internal static Object[] GetMainObjectQuantity(int iarr, int qnt, String qual)
    {
      // The boxing order matches the out overload: ival, rval, sval, type.
      int outputIval; double outputRval; string outputSval; int outputType;
      GetMainObjectQuantity(iarr, qnt, qual, out outputIval, out outputRval, out outputSval, out outputType);
      return new Object[] { outputIval, outputRval, outputSval, outputType };
    }
    internal static void GetMainObjectQuantity(int iarr, int qnt, String qual, int[] ival, double[] rval, String[] sval, int[] type)
    {
      // Each caller array receives its value at element 0 only; any further elements are left
      // untouched.
      int outputIval; double outputRval; string outputSval; int outputType;
      GetMainObjectQuantity(iarr, qnt, qual, out outputIval, out outputRval, out outputSval, out outputType);
      ival[0] = outputIval; rval[0] = outputRval; sval[0] = outputSval; type[0] = outputType;
    }
    internal static Object[] GetOpeningQuantity(int ia, int ind, int qnt, String qual)
    {
      // The object array has the same four-slot layout as GetMainObjectQuantity, so callers can
      // read every quantity result the same way.
      int outputIval; double outputRval; string outputSval; int outputType;
      GetOpeningQuantity(ia, ind, qnt, qual, out outputIval, out outputRval, out outputSval, out outputType);
      return new Object[] { outputIval, outputRval, outputSval, outputType };
    }
    internal static void GetOpeningQuantity(int ia, int ind, int qnt, String qual, int[] ival, double[] rval, String[] sval, int[] type)
    {
      // The native query runs in full before any caller array is touched.
      int outputIval; double outputRval; string outputSval; int outputType;
      GetOpeningQuantity(ia, ind, qnt, qual, out outputIval, out outputRval, out outputSval, out outputType);
      ival[0] = outputIval; rval[0] = outputRval; sval[0] = outputSval; type[0] = outputType;
    }
    internal static Object[] GetStiffenerQuantity(int ia, int ist, int qnt, String qual)
    {
      // This returns ival, rval, sval and type boxed in that order.
      int outputIval; double outputRval; string outputSval; int outputType;
      GetStiffenerQuantity(ia, ist, qnt, qual, out outputIval, out outputRval, out outputSval, out outputType);
      return new Object[] { outputIval, outputRval, outputSval, outputType };
    }
    internal static void GetStiffenerQuantity(int ia, int ist, int qnt, String qual, int[] ival, double[] rval, String[] sval, int[] type)
    {
      int outputIval; double outputRval; string outputSval; int outputType;
      GetStiffenerQuantity(ia, ist, qnt, qual, out outputIval, out outputRval, out outputSval, out outputType);
      ival[0] = outputIval; rval[0] = outputRval; sval[0] = outputSval; type[0] = outputType;
    }
    internal static Object[] GetSeamQuantity(int ia, int ist, int qnt, String qual)
    {
      // This returns ival, rval, sval and type boxed in that order, from the seam query.
      int outputIval; double outputRval; string outputSval; int outputType;
      GetSeamQuantity(ia, ist, qnt, qual, out outputIval, out outputRval, out outputSval, out outputType);
      return new Object[] { outputIval, outputRval, outputSval, outputType };
    }
    internal static void GetSeamQuantity(int ia, int ist, int qnt, String qual, int[] ival, double[] rval, String[] sval, int[] type)
    {
      int outputIval; double outputRval; string outputSval; int outputType;
      GetSeamQuantity(ia, ist, qnt, qual, out outputIval, out outputRval, out outputSval, out outputType);
      ival[0] = outputIval; rval[0] = outputRval; sval[0] = outputSval; type[0] = outputType;
    }
    internal static Object[] GetPlateQuantity(int ia, int ipl, int qnt, String qual)
    {
      // This returns the plate query's four outputs boxed in the usual quantity order.
      int outputIval; double outputRval; string outputSval; int outputType;
      GetPlateQuantity(ia, ipl, qnt, qual, out outputIval, out outputRval, out outputSval, out outputType);
      return new Object[] { outputIval, outputRval, outputSval, outputType };
    }
    internal static void GetPlateQuantity(int ia, int ipl, int qnt, String qual, int[] ival, double[] rval, String[] sval, int[] type)
    {
      int outputIval; double outputRval; string outputSval; int outputType;
      GetPlateQuantity(ia, ipl, qnt, qual, out outputIval, out outputRval, out outputSval, out outputType);
      ival[0] = outputIval; rval[0] = outputRval; sval[0] = outputSval; type[0] = outputType;
    }
    internal static Object[] GetCutoutQuantity(int ia, int ind, int qnt, String qual)
    {
      // This returns the cutout query's four outputs boxed in the usual quantity order.
      int outputIval; double outputRval; string outputSval; int outputType;
      GetCutoutQuantity(ia, ind, qnt, qual, out outputIval, out outputRval, out outputSval, out outputType);
      return new Object[] { outputIval, outputRval, outputSval, outputType };
    }
    internal static void GetCutoutQuantity(int ia, int ind, int qnt, String qual, int[] ival, double[] rval, String[] sval, int[] type)
    {
      int outputIval; double outputRval; string outputSval; int outputType;
      GetCutoutQuantity(ia, ind, qnt, qual, out outputIval, out outputRval, out outputSval, out outputType);
      ival[0] = outputIval; rval[0] = outputRval; sval[0] = outputSval; type[0] = outputType;
    }
    internal static Object[] GetHoleQuantity(int ia, int ind, int qnt, String qual)
    {
      // This returns the hole query's four outputs boxed in the usual quantity order.
      int outputIval; double outputRval; string outputSval; int outputType;
      GetHoleQuantity(ia, ind, qnt, qual, out outputIval, out outputRval, out outputSval, out outputType);
      return new Object[] { outputIval, outputRval, outputSval, outputType };
    }
    internal static void GetHoleQuantity(int ia, int ind, int qnt, String qual, int[] ival, double[] rval, String[] sval, int[] type)
    {
      int outputIval; double outputRval; string outputSval; int outputType;
      GetHoleQuantity(ia, ind, qnt, qual, out outputIval, out outputRval, out outputSval, out outputType);
      ival[0] = outputIval; rval[0] = outputRval; sval[0] = outputSval; type[0] = outputType;
    }
    internal static Object[] GetBracketQuantity(int ia, int ist, int qnt, String qual)
    {
      // This returns the bracket query's four outputs boxed in the usual quantity order.
      int outputIval; double outputRval; string outputSval; int outputType;
      GetBracketQuantity(ia, ist, qnt, qual, out outputIval, out outputRval, out outputSval, out outputType);
      return new Object[] { outputIval, outputRval, outputSval, outputType };
    }
    internal static void GetBracketQuantity(int ia, int ist, int qnt, String qual, int[] ival, double[] rval, String[] sval, int[] type)
    {
      int outputIval; double outputRval; string outputSval; int outputType;
      GetBracketQuantity(ia, ist, qnt, qual, out outputIval, out outputRval, out outputSval, out outputType);
      ival[0] = outputIval; rval[0] = outputRval; sval[0] = outputSval; type[0] = outputType;
    }
    internal static String StidFromIndex(int iap, String typep, int ind, int cp)
    {
      // This returns the id directly instead of through an out parameter.
      String outputId;
      StidFromIndex(iap, typep, ind, out outputId, cp);
      return outputId;
    }
    internal static void StidFromIndex(int iap, String typep, int ind, String[] id, int cp)
    {
      // The id is written to element 0 of the caller's array after the native call and the error
      // check have completed.
      String outputId;
      StidFromIndex(iap, typep, ind, out outputId, cp);
      id[0] = outputId;
    }
    internal static Object[] IndexFromStid(String id, int c)
    {
      // The boxed order is name, ia, type, ind, which follows the out parameters rather than
      // grouping strings and integers.
      String outputName; int outputIa; String outputType; int outputInd;
      IndexFromStid(id, out outputName, out outputIa, out outputType, out outputInd, c);
      return new Object[] { outputName, outputIa, outputType, outputInd };
    }
    internal static void IndexFromStid(String id, String[] name, int[] ia, String[] type, int[] ind, int c)
    {
      // Four caller arrays each receive their value at element 0, in the order name, ia, type,
      // ind.
      String outputName; int outputIa; String outputType; int outputInd;
      IndexFromStid(id, out outputName, out outputIa, out outputType, out outputInd, c);
      name[0] = outputName; ia[0] = outputIa; type[0] = outputType; ind[0] = outputInd;
    }
    internal static int[] IndexFromStidSimple(String id)
    {
      // The result is a two-element int array holding ia at index 0 and ind at index 1.
      int outputIa, outputInd;
      IndexFromStidSimple(id, out outputIa, out outputInd);
      return new int[] { outputIa, outputInd };
    }
    internal static void IndexFromStidSimple(String id, int[] ia, int[] ind)
    {
      // ia[0] is written before ind[0], so a null ind array still leaves ia[0] set.
      int outputIa, outputInd;
      IndexFromStidSimple(id, out outputIa, out outputInd);
      ia[0] = outputIa; ind[0] = outputInd;
    }
  }
}
