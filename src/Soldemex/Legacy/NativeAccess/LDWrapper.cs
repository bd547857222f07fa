/*
 * Wraps the native Lightweight routines for managed callers: fetching or creating one, adding and
 * deleting elements, setting weight, extensions and centre of gravity, reading totals and element
 * records, saving, and running a stability calculation. Every native call is preceded by
 * SOLDEMEXApiUtils.CheckThreadAccess and followed by ERExt.GetErrorInfoAndResetErrorState.
 * SoldemexNativeException is thrown when that reports a priority of 3 or more. The calls that pass
 * strings also rethrow a pending LDWrapperPINVOKE.SWIGPendingException before the error state is
 * read. Overloads that take or return arrays call the out-parameter versions, which make the
 * native call.
 */
namespace Soldemex.Legacy.NativeAccess
{
	using System;

	internal static class LDWrapper
	{

		/// <summary>
		/// Each long array is turned into a SoldemexPointer array by HelperClass.ToNPArray, and the
		/// SoldemexPointer[] overload fills element 0 of each. HelperClass.UpdateLongArray is then
		/// given each long array with its matching pointer array. The argument order n, w, x, y, z,
		/// xa, xf, t must match the out overload exactly, because all eight have the same type and
		/// a swap would not be caught.
		/// </summary>
		internal static void GetElementRecords(SoldemexPointer ldesc, long[] nrec, long[] wrec, long[] xrec, long[] yrec, long[] zrec, long[] xarec, long[] xfrec, long[] trec)
		{
			SoldemexPointer[] _nrec = HelperClass.ToNPArray(nrec);
			SoldemexPointer[] _wrec = HelperClass.ToNPArray(wrec);
			SoldemexPointer[] _xrec = HelperClass.ToNPArray(xrec);
			SoldemexPointer[] _yrec = HelperClass.ToNPArray(yrec);
			SoldemexPointer[] _zrec = HelperClass.ToNPArray(zrec);
			SoldemexPointer[] _xarec = HelperClass.ToNPArray(xarec);
			SoldemexPointer[] _xfrec = HelperClass.ToNPArray(xfrec);
			SoldemexPointer[] _trec = HelperClass.ToNPArray(trec);
			// If the priority check inside this call throws, none of the UpdateLongArray calls
			// below run.
			GetElementRecords(ldesc, _nrec, _wrec, _xrec, _yrec, _zrec, _xarec, _xfrec, _trec);
			HelperClass.UpdateLongArray(nrec, _nrec);
			HelperClass.UpdateLongArray(wrec, _wrec);
			HelperClass.UpdateLongArray(xrec, _xrec);
			HelperClass.UpdateLongArray(yrec, _yrec);
			HelperClass.UpdateLongArray(zrec, _zrec);
			HelperClass.UpdateLongArray(xarec, _xarec);
			HelperClass.UpdateLongArray(xfrec, _xfrec);
			HelperClass.UpdateLongArray(trec, _trec);
		}

		/// <summary>
		/// The native int result is returned unchanged. When a SWIG exception is pending, it is
		/// rethrown before ERExt is consulted, so on that path this call neither reads nor resets
		/// the native error state.
		/// </summary>
		internal static int GetLightweight(string name, string ver, int unit)
		{
			SOLDEMEXApiUtils.CheckThreadAccess();
			int retVal = LDWrapperPINVOKE.GetLightweight(name, ver, unit);
			if (LDWrapperPINVOKE.SWIGPendingException.Pending) throw LDWrapperPINVOKE.SWIGPendingException.Retrieve();
			string errorMessage;
			int errPriority, errSource, errCategory;
			ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);
			// The threshold is inclusive: priority 2 returns retVal normally with the message
			// dropped, while priority 3 throws.
			if (errPriority >= 3)
				throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
			return retVal;
		}

		internal static int CreateLightweight(string name)
		{
			SOLDEMEXApiUtils.CheckThreadAccess();
			int retVal = LDWrapperPINVOKE.CreateLightweight(name);
			if (LDWrapperPINVOKE.SWIGPendingException.Pending) throw LDWrapperPINVOKE.SWIGPendingException.Retrieve();
			string errorMessage;
			int errPriority, errSource, errCategory;
			ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);
			if (errPriority >= 3)
				throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
			return retVal;
		}

		/// <summary>
		/// No handle is passed here. The name, the seven doubles and the text go to the native
		/// routine as given, with no managed validation.
		/// </summary>
		internal static void AddElement(string name, double w, double x, double y, double z, double xaf, double xff, double l, string text)
		{
			SOLDEMEXApiUtils.CheckThreadAccess();
			LDWrapperPINVOKE.AddElement(name, w, x, y, z, xaf, xff, l, text);
			if (LDWrapperPINVOKE.SWIGPendingException.Pending) throw LDWrapperPINVOKE.SWIGPendingException.Retrieve();
			string errorMessage;
			int errPriority, errSource, errCategory;
			ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);
			if (errPriority >= 3)
				throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
		}

		/// <summary>
		/// lwdes is a by-value parameter, so &amp;lwdes is the address of this method's own stack
		/// copy. That pointer is valid only for the duration of the call, and nothing the native
		/// routine writes there reaches the caller's variable. Every method below that passes a
		/// handle by address follows the same pattern.
		/// </summary>
		internal static unsafe void GetLightweightTotals(SoldemexPointer lwdes, out double w, out double x, out double y, out double z)
		{
			SOLDEMEXApiUtils.CheckThreadAccess();
			LDWrapperPINVOKE.GetLightweightTotals((IntPtr)(&lwdes), out w, out x, out y, out z);
			string errorMessage;
			int errPriority, errSource, errCategory;
			ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);
			if (errPriority >= 3)
				throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
		}

		/// <summary>
		/// Returns the totals in the order w, x, y, z at indices 0 to 3.
		/// </summary>
		internal static double[] GetLightweightTotals(SoldemexPointer lwdes)
		{
			double w;
			double x;
			double y;
			double z;
			GetLightweightTotals(lwdes, out w, out x, out y, out z);
			return new double[]      { w, x, y, z };
		}

		/// <summary>
		/// Only element 0 of each array is written. Each array must be non-null with at least one
		/// element, otherwise the exception comes after the native call has already run.
		/// </summary>
		internal static void GetLightweightTotals(SoldemexPointer lwdes, double[] w, double[] x, double[] y, double[] z)
		{
			double WTemp;
			double xTemp;
			double yTemp;
			double zTemp;
			GetLightweightTotals(lwdes,out WTemp,out xTemp,out yTemp,out zTemp);
			w[0] = WTemp;
			x[0] = xTemp;
			y[0] = yTemp;
			z[0] = zTemp;
		}

		internal static unsafe void DeleteAllLightweightElements(SoldemexPointer lwdesc)
		{
			SOLDEMEXApiUtils.CheckThreadAccess();
			LDWrapperPINVOKE.DeleteAllLightweightElements((IntPtr)(&lwdesc));
			string errorMessage;
			int errPriority, errSource, errCategory;
			ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);
			if (errPriority >= 3)
				throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
		}

		internal static unsafe void DeleteLightweightElement(SoldemexPointer lwdesc, string name)
		{
			SOLDEMEXApiUtils.CheckThreadAccess();
			LDWrapperPINVOKE.DeleteLightweightElement((IntPtr)(&lwdesc), name);
			if (LDWrapperPINVOKE.SWIGPendingException.Pending) throw LDWrapperPINVOKE.SWIGPendingException.Retrieve();
			string errorMessage;
			int errPriority, errSource, errCategory;
			ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);
			if (errPriority >= 3)
				throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
		}

		internal static unsafe bool SaveLightweight(SoldemexPointer lwdesc)
		{
			SOLDEMEXApiUtils.CheckThreadAccess();
			int returnValue = LDWrapperPINVOKE.SaveLightweight((IntPtr)(&lwdesc));
			// Any nonzero native result maps to true: 0 gives false, while 1 or -1 both give true.
			bool retVal = (returnValue==0)?false:true;
			string errorMessage;
			int errPriority, errSource, errCategory;
			ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);
			if (errPriority >= 3)
				throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
			return retVal;
		}

		internal static unsafe void SetWeight(SoldemexPointer lwdesc, double w)
		{
			SOLDEMEXApiUtils.CheckThreadAccess();
			LDWrapperPINVOKE.SetWeight((IntPtr)(&lwdesc), w);
			string errorMessage;
			int errPriority, errSource, errCategory;
			ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);
			if (errPriority >= 3)
				throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
		}

		internal static unsafe void SetWeightExtensions(SoldemexPointer lwdesc, double xaft, double xfwd)
		{
			SOLDEMEXApiUtils.CheckThreadAccess();
			LDWrapperPINVOKE.SetWeightExtensions((IntPtr)(&lwdesc), xaft, xfwd);
			string errorMessage;
			int errPriority, errSource, errCategory;
			ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);
			if (errPriority >= 3)
				throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
		}

		internal static unsafe void SetCenterOfGravity(SoldemexPointer lwdesc, double xcg, double ycg, double zcg)
		{
			SOLDEMEXApiUtils.CheckThreadAccess();
			LDWrapperPINVOKE.SetCenterOfGravity((IntPtr)(&lwdesc), xcg, ycg, zcg);
			string errorMessage;
			int errPriority, errSource, errCategory;
			ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);
			if (errPriority >= 3)
				throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
		}

		internal static unsafe void GetElementRecords(SoldemexPointer ldesc, out SoldemexPointer nrec, out SoldemexPointer wrec, out SoldemexPointer xrec, out SoldemexPointer yrec, out SoldemexPointer zrec, out SoldemexPointer xarec, out SoldemexPointer xfrec, out SoldemexPointer trec)
		{
			// All eight handles start at zero and are passed by address so the native routine can
			// fill them in place.
			SoldemexPointer _nrec = (SoldemexPointer)0L;
			SoldemexPointer _wrec = (SoldemexPointer)0L;
			SoldemexPointer _xrec = (SoldemexPointer)0L;
			SoldemexPointer _yrec = (SoldemexPointer)0L;
			SoldemexPointer _zrec = (SoldemexPointer)0L;
			SoldemexPointer _xarec = (SoldemexPointer)0L;
			SoldemexPointer _xfrec = (SoldemexPointer)0L;
			SoldemexPointer _trec = (SoldemexPointer)0L;
			try
			{
				SOLDEMEXApiUtils.CheckThreadAccess();
				LDWrapperPINVOKE.GetElementRecords((IntPtr)(&ldesc), (IntPtr)(&_nrec), (IntPtr)(&_wrec), (IntPtr)(&_xrec), (IntPtr)(&_yrec), (IntPtr)(&_zrec), (IntPtr)(&_xarec), (IntPtr)(&_xfrec), (IntPtr)(&_trec));
				string errorMessage;
				int errPriority, errSource, errCategory;
				ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);
				if (errPriority >= 3)
					throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
			}
			finally
			{
				// The finally block stores the locals into the out parameters on every exit, so
				// they are written even when the priority check throws. Each handle holds whatever
				// the native call left there, or zero.
				nrec = _nrec;
				wrec = _wrec;
				xrec = _xrec;
				yrec = _yrec;
				zrec = _zrec;
				xarec = _xarec;
				xfrec = _xfrec;
				trec = _trec;
			}
		}

		/// <summary>
		/// Returns the eight handles at indices 0 to 7 in the order n, w, x, y, z, xa, xf, t; index
		/// 6, for example, is xfrec.
		/// </summary>
		internal static SoldemexPointer[] GetElementRecords(SoldemexPointer ldesc)
		{
			SoldemexPointer nrec;
			SoldemexPointer wrec;
			SoldemexPointer xrec;
			SoldemexPointer yrec;
			SoldemexPointer zrec;
			SoldemexPointer xarec;
			SoldemexPointer xfrec;
			SoldemexPointer trec;
			GetElementRecords(ldesc, out nrec, out wrec, out xrec, out yrec, out zrec, out xarec, out xfrec, out trec);
			return new SoldemexPointer[]      { nrec, wrec, xrec, yrec, zrec, xarec, xfrec, trec };
		}

		/// <summary>
		/// Only index 0 of each array is written, so every array needs at least one element. A null
		/// or empty array fails only after the native call and the error check have completed.
		/// </summary>
		internal static void GetElementRecords(SoldemexPointer ldesc, SoldemexPointer[] nrec, SoldemexPointer[] wrec, SoldemexPointer[] xrec, SoldemexPointer[] yrec, SoldemexPointer[] zrec, SoldemexPointer[] xarec, SoldemexPointer[] xfrec, SoldemexPointer[] trec)
		{
			SoldemexPointer nrecTemp;
			SoldemexPointer wrecTemp;
			SoldemexPointer xrecTemp;
			SoldemexPointer yrecTemp;
			SoldemexPointer zrecTemp;
			SoldemexPointer xarecTemp;
			SoldemexPointer xfrecTemp;
			SoldemexPointer trecTemp;
			GetElementRecords(ldesc, out nrecTemp, out wrecTemp, out xrecTemp, out yrecTemp, out zrecTemp, out xarecTemp,
					out xfrecTemp, out trecTemp);
			nrec[0] = nrecTemp;
			wrec[0] = wrecTemp;
			xrec[0] = xrecTemp;
			yrec[0] = yrecTemp;
			zrec[0] = zrecTemp;
			xarec[0] = xarecTemp;
			xfrec[0] = xfrecTemp;
			trec[0] = trecTemp;
		}

		/// <summary>
		/// No handle or arguments are passed. A nonzero native result becomes true and zero becomes
		/// false, but a priority of 3 or more throws rather than returning false.
		/// </summary>
		internal static bool CalculateStability()
		{
			SOLDEMEXApiUtils.CheckThreadAccess();
			int returnValue = LDWrapperPINVOKE.CalculateStability();
			bool retVal = (returnValue==0)?false:true;
			string errorMessage;
			int errPriority, errSource, errCategory;
			ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);
			if (errPriority >= 3)
				throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
			return retVal;
		}
	}
}
