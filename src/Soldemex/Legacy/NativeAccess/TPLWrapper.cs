/*
 * Wraps the native topology routines behind TPLWrapperPINVOKE, passing each SoldemexPointer handle
 * as the address of the method's own by-value copy. The SWIG pending-exception check appears on
 * exactly those calls that pass string arguments. Routines with out values get thin overloads that
 * return them in an object array, return a single value, or write element 0 of caller-supplied
 * arrays. Each of these routes through the out-parameter version. Double-array arguments are
 * staged through stack-allocated float buffers, narrowed on the way in or widened on the way out.
 */
namespace Soldemex.Legacy.NativeAccess {
using System;

/// <summary>
/// Managed entry points for the native topology routines. Each call checks thread access, calls the
/// native routine, and on most routines rethrows a pending SWIG exception. It then reads and resets
/// the native error state and throws SoldemexNativeException when the priority is 3 or higher. Lower
/// priorities are cleared and not reported to the caller.
/// </summary>
internal static class TPLWrapper {
	/// <summary>
	/// Bridges a long-based caller onto the SoldemexPointer[] overload. edescr is cast to
	/// SoldemexPointer and pointer[0] is wrapped in a one-element array. After the call, pointer[0]
	/// is overwritten with the list handle converted back to long. pointer must be non-null with at
	/// least one element.
	/// </summary>
	internal static void TplElements(SoldemexPointer tdescr, string ifilter, string efilter, long edescr, long[] pointer, int nelem, string opt) {
		SoldemexPointer[] soldemexPointerArray = new SoldemexPointer[]      { (SoldemexPointer)pointer[0] };
		int[] intArray = new int[]      { nelem };
		TplElements(tdescr, ifilter, efilter, (SoldemexPointer)edescr, soldemexPointerArray, intArray, opt);
		pointer[0] = (long)soldemexPointerArray[0];
	}

	internal static unsafe void PrepareTplFromDb(SoldemexPointer td, SoldemexPointer ed) {
		SOLDEMEXApiUtils.CheckThreadAccess();
		// There are no string arguments, so there is no SWIG pending check; only the native error
		// priority decides whether this throws.
		TPLWrapperPINVOKE.PrepareTplFromDb((IntPtr)(&td), (IntPtr)(&ed));
		int errPriority;
		int errSource;
		int errCategory;
		string errorMessage;
		ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);

		if (errPriority >= 3) {
			throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
		}
	}

	internal static unsafe int GetBoundaryCurve(SoldemexPointer gmr, int bnr, SoldemexPointer curve, int cdescr) {
		SOLDEMEXApiUtils.CheckThreadAccess();
		// gmr and curve go in as addresses of local copies, while bnr and cdescr are plain ints.
		// The native int result is returned unchanged once the priority check passes.
		int retVal = TPLWrapperPINVOKE.GetBoundaryCurve((IntPtr)(&gmr), bnr, (IntPtr)(&curve), cdescr);
		string errorMessage;
		int errPriority;
		int errSource;
		int errCategory;
		ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);

		if (errPriority >= 3) {
			throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
		}

		return retVal;
	}

	internal static unsafe void Count(SoldemexPointer rt, out int npart, int opt) {
		SOLDEMEXApiUtils.CheckThreadAccess();
		// npart is filled by the out marshalling of the native call. If the priority check then
		// throws, the caller does not get the value.
		TPLWrapperPINVOKE.Count((IntPtr)(&rt), out npart, opt);
		string errorMessage;
		int errPriority;
		int errSource;
		int errCategory;
		ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);

		if (errPriority >= 3) {
			throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
		}
	}

	internal static unsafe int PartOfSegmentList(SoldemexPointer top, SoldemexPointer rt1, SoldemexPointer rt2, int[] sel) {
		SOLDEMEXApiUtils.CheckThreadAccess();
		// sel is handed to the native call as the caller's own int array, not through a float
		// staging buffer like the double arrays elsewhere.
		int retVal = TPLWrapperPINVOKE.PartOfSegmentList((IntPtr)(&top), (IntPtr)(&rt1), (IntPtr)(&rt2), sel);
		string errorMessage;
		int errPriority;
		int errSource;
		int errCategory;
		ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);

		if (errPriority >= 3) {
			throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
		}

		return retVal;
	}

	internal static unsafe void TplElements(SoldemexPointer tdescr, string ifilter, string efilter, SoldemexPointer edescr, out SoldemexPointer list, out int nelem, string opt) {
		// The list handle starts at zero, and the finally block copies it into list on every exit,
		// so list is assigned even when the priority check throws.
		SoldemexPointer tempSoldemexPointer = (SoldemexPointer)0L;
		try {
			SOLDEMEXApiUtils.CheckThreadAccess();
			// The native routine writes the list handle into tempSoldemexPointer through its
			// address.
			TPLWrapperPINVOKE.TplElements((IntPtr)(&tdescr), ifilter, efilter, (IntPtr)(&edescr), (IntPtr)(&tempSoldemexPointer), out nelem, opt);
			// A pending SWIG exception is rethrown first, so on that path the native error state
			// is neither read nor reset by this call.
			if (TPLWrapperPINVOKE.SWIGPendingException.Pending) throw TPLWrapperPINVOKE.SWIGPendingException.Retrieve();
			string errorMessage;
			int errPriority;
			int errSource;
			int errCategory;
			ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);

			if (errPriority >= 3) {
				throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
			}
		} finally {
			list = tempSoldemexPointer;
		}
	}

	internal static unsafe int GetCurveFromSegment(SoldemexPointer tdescr, SoldemexPointer slist, int ind, string rname, SoldemexPointer rnc, int plane, string opt) {
		SOLDEMEXApiUtils.CheckThreadAccess();
		// rnc and slist are addresses of this method's copies, while ind, plane, rname and opt are
		// passed as given. The int result is returned only after the priority check passes.
		int retVal = TPLWrapperPINVOKE.GetCurveFromSegment((IntPtr)(&tdescr), (IntPtr)(&slist), ind, rname, (IntPtr)(&rnc), plane, opt);
		if (TPLWrapperPINVOKE.SWIGPendingException.Pending) throw TPLWrapperPINVOKE.SWIGPendingException.Retrieve();
		string errorMessage;
		int errPriority;
		int errSource;
		int errCategory;
		ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);

		if (errPriority >= 3) {
			throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
		}

		return retVal;
	}

	internal static unsafe int Select(SoldemexPointer tdescr, string sel, SoldemexPointer list, string opt) {
		SOLDEMEXApiUtils.CheckThreadAccess();
		// list goes in as the address of this method's copy, so the caller's own list variable is
		// not reassigned by this call.
		int retVal = TPLWrapperPINVOKE.Select((IntPtr)(&tdescr), sel, (IntPtr)(&list), opt);
		if (TPLWrapperPINVOKE.SWIGPendingException.Pending) throw TPLWrapperPINVOKE.SWIGPendingException.Retrieve();
		string errorMessage;
		int errPriority;
		int errSource;
		int errCategory;
		ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);

		if (errPriority >= 3) {
			throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
		}

		return retVal;
	}

	internal static unsafe int Node(SoldemexPointer tdescr, SoldemexPointer slist, int ind, out double x, out double y, out double z, string opt) {
		SOLDEMEXApiUtils.CheckThreadAccess();
		// x, y and z are filled by out marshalling. The int result is separate from the error
		// priority, which alone decides whether to throw.
		int retVal = TPLWrapperPINVOKE.Node((IntPtr)(&tdescr), (IntPtr)(&slist), ind, out x, out y, out z, opt);
		if (TPLWrapperPINVOKE.SWIGPendingException.Pending) throw TPLWrapperPINVOKE.SWIGPendingException.Retrieve();
		string errorMessage;
		int errPriority;
		int errSource;
		int errCategory;
		ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);

		if (errPriority >= 3) {
			throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
		}

		return retVal;
	}

	internal static unsafe void Lengths(SoldemexPointer tdescr, SoldemexPointer slist, SoldemexPointer lrec, string opt) {
		SOLDEMEXApiUtils.CheckThreadAccess();
		// lrec is passed like the other handles, as the address of a local copy.
		TPLWrapperPINVOKE.Lengths((IntPtr)(&tdescr), (IntPtr)(&slist), (IntPtr)(&lrec), opt);
		if (TPLWrapperPINVOKE.SWIGPendingException.Pending) throw TPLWrapperPINVOKE.SWIGPendingException.Retrieve();
		string errorMessage;
		int errPriority;
		int errSource;
		int errCategory;
		ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);

		if (errPriority >= 3) {
			throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
		}
	}

	internal static unsafe void Tpl_area(SoldemexPointer tdescr, SoldemexPointer slist, out double area, double[] ca, string opt) {
		// ca is output only: its incoming values are not copied into tempca. The buffer holds
		// ca.Length floats, so a length-0 array gives an empty buffer, and a null ca throws here
		// before the thread check.
		float* tempca = stackalloc float[ca.Length];
		try {
			SOLDEMEXApiUtils.CheckThreadAccess();
			TPLWrapperPINVOKE.Tpl_area((IntPtr)(&tdescr), (IntPtr)(&slist), out area, (IntPtr)tempca, opt);
			if (TPLWrapperPINVOKE.SWIGPendingException.Pending) throw TPLWrapperPINVOKE.SWIGPendingException.Retrieve();
			string errorMessage;
			int errPriority;
			int errSource;
			int errCategory;
			ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);

			if (errPriority >= 3) {
				throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
			}
		} finally {
			// This runs in the finally block, so ca is written even when the error check throws.
			// Widening float to double adds no precision: a native 0.1f arrives as
			// 0.100000001490116.
			for (int i = 0; i < ca.Length; i++) ca[i] = tempca[i];
		}
	}

	internal static unsafe void Tpl_area2(SoldemexPointer edescr, SoldemexPointer tdescr, int element, out double area, double[] ca, double ptol, double dtol, double atol, double rtol, string opt) {
		// Uses the same float staging as Tpl_area. ptol, dtol, atol and rtol are passed straight
		// through as doubles, with no narrowing.
		float* tempca = stackalloc float[ca.Length];
		try {
			SOLDEMEXApiUtils.CheckThreadAccess();
			TPLWrapperPINVOKE.Tpl_area2((IntPtr)(&edescr), (IntPtr)(&tdescr), element, out area, (IntPtr)tempca, ptol, dtol, atol, rtol, opt);
			if (TPLWrapperPINVOKE.SWIGPendingException.Pending) throw TPLWrapperPINVOKE.SWIGPendingException.Retrieve();
			string errorMessage;
			int errPriority;
			int errSource;
			int errCategory;
			ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);

			if (errPriority >= 3) {
				throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
			}
		} finally {
			for (int i = 0; i < ca.Length; i++) ca[i] = tempca[i];
		}
	}

	/// <summary>
	/// Returns the area as a value, and ca is still filled as a side effect of the call.
	/// </summary>
	internal static double Tpl_area(SoldemexPointer tdescr, SoldemexPointer slist, double[] ca, string opt) {
		double area;
		Tpl_area(tdescr, slist, out area, ca, opt);
		return area;
	}

	/// <summary>
	/// area[0] receives the result, so area needs at least one element. A failure there happens
	/// after ca has already been written.
	/// </summary>
	internal static void Tpl_area(SoldemexPointer tdescr, SoldemexPointer slist, double[] area, double[] ca, string opt) {
		double solution_area;
		Tpl_area(tdescr, slist, out solution_area, ca, opt);
		area[0] = solution_area;
	}

	internal static double Tpl_area2(SoldemexPointer edescr, SoldemexPointer tdescr, int element, double[] ca, double ptol, double dtol, double atol, double rtol, string opt) {
		double area;
		Tpl_area2(edescr, tdescr, element, out area, ca, ptol, dtol, atol, rtol, opt);
		return area;
	}

	/// <summary>
	/// Writes only area[0], after ca has been filled by the out overload.
	/// </summary>
	internal static void Tpl_area2(SoldemexPointer edescr, SoldemexPointer tdescr, int element, double[] area, double[] ca, double ptol, double dtol, double atol, double rtol, string opt) {
		double solution_area;
		Tpl_area2(edescr, tdescr, element, out solution_area, ca, ptol, dtol, atol, rtol, opt);
		area[0] = solution_area;
	}

	internal static unsafe void Bbox(SoldemexPointer tdescr, SoldemexPointer slist, int ind, double[] limits) {
		// limits is output only. Its length alone decides how many floats are copied back, and the
		// native routine is not told that length; only ind identifies what to measure.
		float* tempLimits = stackalloc float[limits.Length];
		try {
			SOLDEMEXApiUtils.CheckThreadAccess();
			TPLWrapperPINVOKE.Bbox((IntPtr)(&tdescr), (IntPtr)(&slist), ind, (IntPtr)tempLimits);
			string errorMessage;
			int errPriority;
			int errSource;
			int errCategory;
			ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);

			if (errPriority >= 3) {
				throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
			}
		} finally {
			for (int i = 0; i < limits.Length; i++) limits[i] = tempLimits[i];
		}
	}

	internal static unsafe int FindElement(SoldemexPointer tdescr, SoldemexPointer edescr, int ornt, double[] p, string opt) {
		float* temp = stackalloc float[p.Length];
		// p is input only. Each coordinate is narrowed to float before the call, for example 0.1
		// becomes 0.100000001490116, and nothing is copied back, so p is left unchanged. This loop
		// runs before the thread check, so a null p fails before any native access.
		for (int i = 0; i < p.Length; i++) temp[i] = (float)p[i];
		SOLDEMEXApiUtils.CheckThreadAccess();
		int retVal = TPLWrapperPINVOKE.FindElement((IntPtr)(&tdescr), (IntPtr)(&edescr), ornt, (IntPtr)temp, opt);
		if (TPLWrapperPINVOKE.SWIGPendingException.Pending) throw TPLWrapperPINVOKE.SWIGPendingException.Retrieve();
		string errorMessage;
		int errPriority;
		int errSource;
		int errCategory;
		ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);

		if (errPriority >= 3) {
			throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
		}

		return retVal;
	}

	internal static unsafe int Section(SoldemexPointer td, SoldemexPointer slist, SoldemexPointer axis, double coord, string rname, SoldemexPointer rnc, string opt) {
		SOLDEMEXApiUtils.CheckThreadAccess();
		// coord is passed as a double without conversion, and the axis, slist and rnc handles as
		// addresses of local copies.
		int retVal = TPLWrapperPINVOKE.Section((IntPtr)(&td), (IntPtr)(&slist), (IntPtr)(&axis), coord, rname, (IntPtr)(&rnc), opt);
		if (TPLWrapperPINVOKE.SWIGPendingException.Pending) throw TPLWrapperPINVOKE.SWIGPendingException.Retrieve();
		string errorMessage;
		int errPriority;
		int errSource;
		int errCategory;
		ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);

		if (errPriority >= 3) {
			throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
		}

		return retVal;
	}

	internal static unsafe void NormalOfElement(SoldemexPointer tdescr, SoldemexPointer slist, out double vnx, out double vny, out double vnz, out double area, string opt, out int ier) {
		SOLDEMEXApiUtils.CheckThreadAccess();
		// ier is an out value reported by the native routine, separate from the ERExt priority. A
		// nonzero ier alone does not throw.
		TPLWrapperPINVOKE.NormalOfElement((IntPtr)(&tdescr), (IntPtr)(&slist), out vnx, out vny, out vnz, out area, opt, out ier);
		if (TPLWrapperPINVOKE.SWIGPendingException.Pending) throw TPLWrapperPINVOKE.SWIGPendingException.Retrieve();
		string errorMessage;
		int errPriority;
		int errSource;
		int errCategory;
		ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);

		if (errPriority >= 3) {
			throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
		}
	}

	/// <summary>
	/// Packs {result, x, y, z}, with the int boxed at index 0 and the doubles at 1 to 3. Callers
	/// must unbox with those exact types, for example (int)out[0] and (double)out[1].
	/// </summary>
	internal static object[] Node(SoldemexPointer tdescr, SoldemexPointer slist, int ind, string opt) {
		double _out_x,
			_out_y,
			_out_z;
		int retVal = Node(tdescr, slist, ind, out _out_x,
				out _out_y, out _out_z, opt);
		object[] out_params = new object[]      { retVal, _out_x, _out_y, _out_z };
		return out_params;
	}

	/// <summary>
	/// Writes element 0 of x, y and z after the native call, and returns the same int as the out
	/// overload.
	/// </summary>
	internal static int Node(SoldemexPointer tdescr, SoldemexPointer slist, int ind, double[] x, double[] y, double[] z, string opt) {
		double x_TEMP, y_TEMP, z_TEMP;
		int RETURN = Node(tdescr, slist, ind, out x_TEMP, out y_TEMP, out z_TEMP, opt);
		x[0] = x_TEMP;
		y[0] = y_TEMP;
		z[0] = z_TEMP;
		return RETURN;
	}

	/// <summary>
	/// Returns npart as the result and discards nothing else, since the out overload returns void.
	/// </summary>
	internal static int Count(SoldemexPointer rt, int opt) {
		int npart;
		Count(rt, out npart, opt);
		return npart;
	}

	/// <summary>
	/// Writes npart[0] only, so npart needs at least one element.
	/// </summary>
	internal static void Count(SoldemexPointer rt, int[] npart, int opt) {
		int c;
		Count(rt, out c, opt);
		npart[0] = c;
	}

	/// <summary>
	/// Returns {list, nelem}, with a boxed SoldemexPointer at index 0 and a boxed int at index 1.
	/// </summary>
	internal static object[] TplElements(SoldemexPointer tdescr, string ifilter, string efilter, SoldemexPointer edescr, string opt) {
		SoldemexPointer _out_list;
		int _out_nelem;
		TplElements(tdescr, ifilter, efilter, edescr, out _out_list,
				out _out_nelem, opt);
		object[] out_params = new object[]      { _out_list, _out_nelem };
		return out_params;
	}

	/// <summary>
	/// Element 0 of list and nelem is written only after the out overload returns normally. If it
	/// throws, neither array is touched.
	/// </summary>
	internal static void TplElements(SoldemexPointer tdescr, string ifilter, string efilter, SoldemexPointer edescr, SoldemexPointer[] list, int[] nelem, string opt) {
		TplElements(tdescr, ifilter, efilter, edescr, out SoldemexPointer list_TEMP, out int nelem_TEMP, opt);
		list[0] = list_TEMP;
		nelem[0] = nelem_TEMP;
	}

	/// <summary>
	/// Returns {vnx, vny, vnz, area, ier} at indices 0 to 4. ier is passed back, not checked, so
	/// callers that care about it must inspect index 4 themselves.
	/// </summary>
	internal static object[] NormalOfElement(SoldemexPointer tdescr, SoldemexPointer slist, string opt) {
		double _out_vnx;
		double _out_vny;
		double _out_vnz;
		double _out_area;
		int _out_ier;
		NormalOfElement(tdescr, slist, out _out_vnx, out _out_vny, out _out_vnz, out _out_area,
				opt, out _out_ier);
		object[] out_params = new object[]      { _out_vnx, _out_vny, _out_vnz, _out_area, _out_ier };
		return out_params;
	}

	/// <summary>
	/// Each of the five arrays needs at least one element, because only index 0 is written.
	/// </summary>
	internal static void NormalOfElement(SoldemexPointer tdescr, SoldemexPointer slist, double[] vnx, double[] vny, double[] vnz, double[] area, string opt, int[] ier) {
		double vnx_TEMP,
			vny_TEMP,
			vnz_TEMP,
			area_TEMP;
		int ier_TEMP;
		NormalOfElement(tdescr, slist, out vnx_TEMP, out vny_TEMP, out vnz_TEMP, out area_TEMP,
		opt, out ier_TEMP);
		vnx[0] = vnx_TEMP;
		vny[0] = vny_TEMP;
		vnz[0] = vnz_TEMP;
		area[0] = area_TEMP;
		ier[0] = ier_TEMP;
	}
	internal static unsafe int InclElement(SoldemexPointer td, SoldemexPointer ed, SoldemexPointer slist, int ind, SoldemexPointer elist, string opt) {
		SOLDEMEXApiUtils.CheckThreadAccess();
		// All four handles, td, ed, slist and elist, are addresses of local copies; ind and opt
		// are passed as given.
		int retVal = TPLWrapperPINVOKE.InclElement((IntPtr)(&td), (IntPtr)(&ed), (IntPtr)(&slist), ind, (IntPtr)(&elist), opt);
		if (TPLWrapperPINVOKE.SWIGPendingException.Pending) throw TPLWrapperPINVOKE.SWIGPendingException.Retrieve();
		string errorMessage;
		int errPriority;
		int errSource;
		int errCategory;
		ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);

		if (errPriority >= 3) {
			throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
		}

		return retVal;
	}

	internal static unsafe int GetElementsByPlate(SoldemexPointer ed, string stid, SoldemexPointer elist, string opt) {
		SOLDEMEXApiUtils.CheckThreadAccess();
		// stid and opt are strings, hence the SWIG pending check that follows. elist is the
		// address of this method's copy of the handle.
		int retVal = TPLWrapperPINVOKE.GetElementsByPlate((IntPtr)(&ed), stid, (IntPtr)(&elist), opt);
		if (TPLWrapperPINVOKE.SWIGPendingException.Pending) throw TPLWrapperPINVOKE.SWIGPendingException.Retrieve();
		string errorMessage;
		int errPriority;
		int errSource;
		int errCategory;
		ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);

		if (errPriority >= 3) {
			throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
		}

		return retVal;
	}

	internal static unsafe void GetBBoxFromED(SoldemexPointer edesc, int ind, double[] box) {
		// Uses the same output-only float staging as Bbox, sized by box.Length. There is no string
		// argument, so no SWIG pending check.
		float* tempBox = stackalloc float[box.Length];
		try {
			SOLDEMEXApiUtils.CheckThreadAccess();
			TPLWrapperPINVOKE.GetBBoxFromED((IntPtr)(&edesc), ind, (IntPtr)tempBox);
			string errorMessage;
			int errPriority;
			int errSource;
			int errCategory;
			ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errPriority, out errSource, out errCategory);

			if (errPriority >= 3) {
				throw new SoldemexNativeException(errorMessage, errPriority, errSource, errCategory);
			}
		} finally {
			// Runs in the finally block, so box is overwritten with the buffer contents even when
			// the priority check throws.
			for (int i = 0; i < box.Length; i++) box[i] = tempBox[i];
		}
	}
}
}
