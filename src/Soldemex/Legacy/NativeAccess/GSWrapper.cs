/*
 * Wraps native grain-cargo and stability calls from GSWrapperPINVOKE in several calling styles.
 * Each native call goes through a core method that checks thread access, passes any
 * SoldemexPointer arguments by address, reads and resets the native error state through ERExt, and
 * throws SoldemexNativeException when the error type reaches ErrorLevel. Overloads that return
 * object[] or double[] pack the core's out values in a fixed order. Overloads taking one-element
 * arrays read their inputs from index 0 and write their results there. The long[] overloads sit on
 * top of these: they build SoldemexPointer arrays with HelperClass and copy them back after the
 * call.
 */
using System;

namespace Soldemex.Legacy.NativeAccess
{
	/// <summary>
	/// Holds no fields beyond ErrorLevel. The only state carried between calls is the native error
	/// state, which each core method reads and resets after its native call, unless a pending SWIG
	/// exception is rethrown first.
	/// </summary>
	internal static class GSWrapper {
        /// <summary>
        /// Native error types below this level are warnings and are cleared without throwing. Any
        /// type at or above it becomes an SoldemexNativeException.
        /// </summary>
        private const int ErrorLevel = 3;

        // New API translates GrainCargoSpace to C# class, but old APIs need also these.
        internal static void GetGrainCargoSpace(string name, long[] gdescr, bool force) {
            // The SoldemexPointer[] overload writes only slot 0, so gdescr needs at least one
            // element. UpdateLongArray is skipped if the call throws, so gdescr then keeps its old
            // contents.
            SoldemexPointer[] ar = HelperClass.ToNPArray(gdescr);
            GetGrainCargoSpace(name, ar, force);
            HelperClass.UpdateLongArray(gdescr, ar);
        }
        internal static void GetGrainCargoSpaceNoCalc(string name, long[] gdescr) {
            // Same pattern as GetGrainCargoSpace above, without the force flag.
            SoldemexPointer[] ar = HelperClass.ToNPArray(gdescr);
            GetGrainCargoSpaceNoCalc(name, ar);
            HelperClass.UpdateLongArray(gdescr, ar);
        }

        // GS API member functions, which accept long[] instead of IntPtr[] conversion methods.
        internal static void GetFloatingDataFromLoadingCondition(SoldemexPointer lddesc, SoldemexPointer ldwork, long[] obj, long[] ang, long[] trec, long[] trrec, long[] r2510, double [] gm, double [] dgm, double [] grm, double [] mass, double [] rho, double [] disp, double [] zcg, double [] kgcorr)
        {
            // The SoldemexPointer[] overload fills slot 0 of these five arrays and of every double
            // array, so all thirteen arrays need at least one element.
            SoldemexPointer[] objNP = HelperClass.ToNPArray(obj);
            SoldemexPointer[] angNP = HelperClass.ToNPArray(ang);
            SoldemexPointer[] trecNP = HelperClass.ToNPArray(trec);
            SoldemexPointer[] trrecNP = HelperClass.ToNPArray(trrec);
            SoldemexPointer[] r2510NP = HelperClass.ToNPArray(r2510);
            GetFloatingDataFromLoadingCondition(lddesc, ldwork, objNP, angNP, trecNP, trrecNP, r2510NP, gm, dgm, grm, mass, rho, disp, zcg, kgcorr);
            // Copy-back runs only after a normal return; if the native call throws, obj, ang,
            // trec, trrec and r2510 keep their old contents.
            HelperClass.UpdateLongArray(obj, objNP);
            HelperClass.UpdateLongArray(ang, angNP);
            HelperClass.UpdateLongArray(trec, trecNP);
            HelperClass.UpdateLongArray(trrec, trrecNP);
            HelperClass.UpdateLongArray(r2510, r2510NP);
        }
        internal static void CheckStabilityCriteriaGZGiven(SoldemexPointer obj, SoldemexPointer ang, SoldemexPointer trecl, SoldemexPointer trrecl, SoldemexPointer gzrl, double disp, double rho, double zcg, double kgcorr, double grm, bool port, double[] l0, double[] fla, double[] gheel, double[] garea, double[] gmact, double[] maxl, double[] amaxh, double[] maxh, double[] frbimm, double[] hmax, long[] wd, string[] rop, double[] lheel, double[] larea, bool[] gmcri, bool[] areacri, bool[] heelcri)
        {
            // wd is the only long array here. The overload called next reads fla[0] and gmact[0]
            // as inputs, and every other array receives its result in slot 0.
            SoldemexPointer[] wdNP = HelperClass.ToNPArray(wd);
            CheckStabilityCriteriaGZGiven(obj, ang, trecl, trrecl, gzrl, disp, rho, zcg, kgcorr, grm, port, l0, fla, gheel, garea, gmact, maxl, amaxh, maxh, frbimm, hmax, wdNP, rop, lheel, larea, gmcri, areacri, heelcri);
            HelperClass.UpdateLongArray(wd, wdNP);
        }
        internal static void CheckStabilityCriteria(SoldemexPointer obj, SoldemexPointer ang, double t, double disp, double trim, double rho, double zcg, double dgm, double kgcorr, double grm, bool port, double[] l0, double[] fla, double[] gheel, double[] garea, double[] gmact, bool dash, double[] maxl, double[] amaxh, double[] maxh, double[] frbimm, double[] hmax, long[] wd, string[] rop, double[] lheel, double[] larea, bool[] gmcri, bool[] areacri, bool[] heelcri)
        {
            // fla[0] and gheel[0] are read as the ref inputs of the native check and then
            // overwritten with what it returns.
            SoldemexPointer[] wdNP = HelperClass.ToNPArray(wd);
            CheckStabilityCriteria(obj, ang, t, disp, trim, rho, zcg, dgm, kgcorr, grm, port, l0, fla, gheel, garea, gmact, dash, maxl, amaxh, maxh, frbimm, hmax, wdNP, rop, lheel, larea, gmcri, areacri, heelcri);
            HelperClass.UpdateLongArray(wd, wdNP);
        }
        internal static void ReplaceXLimitsWithPlanes(SoldemexPointer descr, double xmin, double xmax, long[] gmr, double[] ec)
        {
            // ec is narrowed to float and widened back inside the core overload, so ec is updated
            // even if the call throws. gmr is copied back only on a normal return.
            SoldemexPointer[] tmp = HelperClass.ToNPArray(gmr);
            ReplaceXLimitsWithPlanes(descr, xmin, xmax, tmp, ec);
            HelperClass.UpdateLongArray(gmr, tmp);
        }

        internal static unsafe void SetDefaultCalculationHeights(SoldemexPointer descr, double zmin, double zmax)
        {
            // Every native entry checks the calling thread first, so these wrappers must be called
            // from the thread SOLDEMEXApiUtils allows.
            SOLDEMEXApiUtils.CheckThreadAccess();
            // The address is of this method's own copy of descr, so the native side reads the
            // pointer value through it and cannot reach the caller's variable.
            GSWrapperPINVOKE.SetDefaultCalculationHeights((IntPtr)(&descr), zmin, zmax);
            String errorMessage;
            int errorCode, errorType, errorDetails;
            // Reading the error state also resets it, so it must follow the native call directly.
            // A warning with a type below 3, for example 2, is dropped here and the method returns
            // normally.
            ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorType, out errorCode, out errorDetails);
            if (errorType >= ErrorLevel)
                throw new SoldemexNativeException(errorMessage, errorType, errorCode, errorDetails);
        }

        internal static void GetVCGPolicy(int load, out int vcg, out double grm_factor, out double vert_grm)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();
            // The three values are set only by the native call; this method adds the thread check
            // and error translation around it.
            GSWrapperPINVOKE.GetVCGPolicy(load, out vcg, out grm_factor, out vert_grm);
            String errorMessage;
            int errorCode, errorType, errorDetails;
            ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorType, out errorCode, out errorDetails);
            if (errorType >= ErrorLevel)
                throw new SoldemexNativeException(errorMessage, errorType, errorCode, errorDetails);
        }

        internal static void SetVCGPolicy(int load, int vcg, double grm_factor, double vertical_grm)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();
            // Setter counterpart of GetVCGPolicy with the same thread check and error translation;
            // nothing comes back to the caller.
            GSWrapperPINVOKE.SetVCGPolicy(load, vcg, grm_factor, vertical_grm);
            String errorMessage;
            int errorCode, errorType, errorDetails;
            ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorType, out errorCode, out errorDetails);
            if (errorType >= ErrorLevel)
                throw new SoldemexNativeException(errorMessage, errorType, errorCode, errorDetails);
        }

        // GS API member functions, which out parameter must be converted to IntPtr or SoldemexPointer
        internal static unsafe void ReplaceXLimitsWithPlanes(SoldemexPointer descr, double xmin, double xmax, out SoldemexPointer gmr, double[] ec)
        {
            // Starts at zero because the finally block reads it even when CheckThreadAccess throws
            // before the native call writes it; in that case gmr comes back as this zero value.
            SoldemexPointer outGmr = 0;
            // The native side receives a float buffer, so ec is narrowed into stack memory of the
            // same length; an empty ec gives a zero-length buffer.
            float* ecTmp = stackalloc float[ec.Length];
            for (int i = 0; i < ec.Length; ++i ) ecTmp[i] = (float)ec[i];

            try {
                SOLDEMEXApiUtils.CheckThreadAccess();
                GSWrapperPINVOKE.ReplaceXLimitsWithPlanes((IntPtr)(&descr), xmin, xmax, (IntPtr)(&outGmr), (IntPtr)ecTmp);
                String errorMessage;
                int errorCode, errorType, errorDetails;
                ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorType, out errorCode, out errorDetails);
                if (errorType >= ErrorLevel)
                    throw new SoldemexNativeException(errorMessage, errorType, errorCode, errorDetails);
            } finally {
                gmr = outGmr;
                // Copying back in finally overwrites ec even when an exception propagates. Every
                // element returns at float precision: 0.1 comes back as about 0.100000001490116
                // even if the native code left it alone.
                for (int i = 0; i < ec.Length; ++i) ec[i] = ecTmp[i];
            }            
        }

        internal static unsafe void GetGrainCargoSpace(string name, out SoldemexPointer gdescr, bool force)
        {
            // The zero start keeps the finally assignment valid when the thread check throws
            // before the native call.
            SoldemexPointer tmpGdescr = 0;

            try {
                SOLDEMEXApiUtils.CheckThreadAccess();
                // force is passed as 1 or 0.
                GSWrapperPINVOKE.GetGrainCargoSpace(name, (IntPtr)(&tmpGdescr), force ? 1 : 0);
                // A pending SWIG exception is rethrown before the ERExt error state is read, so on
                // that path the error state is not reset here.
                if (GSWrapperPINVOKE.SWIGPendingException.Pending) throw GSWrapperPINVOKE.SWIGPendingException.Retrieve();
                String errorMessage;
                int errorCode, errorType, errorDetails;
                ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorType, out errorCode, out errorDetails);
                if (errorType >= ErrorLevel)
                    throw new SoldemexNativeException(errorMessage, errorType, errorCode, errorDetails);
            } finally {
                gdescr = tmpGdescr;
            }            
        }

        internal static unsafe void GetGrainCargoSpaceNoCalc(string name, out SoldemexPointer gdescr)
        {
            SoldemexPointer tmpGdescr = 0;

            try {
                SOLDEMEXApiUtils.CheckThreadAccess();
                // Same order as GetGrainCargoSpace: the SWIG pending check comes first, then the
                // ERExt error state.
                GSWrapperPINVOKE.GetGrainCargoSpaceNoCalc(name, (IntPtr)(&tmpGdescr));
                if (GSWrapperPINVOKE.SWIGPendingException.Pending) throw GSWrapperPINVOKE.SWIGPendingException.Retrieve();
                String errorMessage;
                int errorCode, errorType, errorDetails;
                ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorType, out errorCode, out errorDetails);
                if (errorType >= ErrorLevel)
                    throw new SoldemexNativeException(errorMessage, errorType, errorCode, errorDetails);
            } finally {
                gdescr = tmpGdescr;
            }            
        }

        internal static unsafe void GetCalculationResult(SoldemexPointer gdescr, int arg, double q, double[] qres)
        {
            // The buffer is sized by qres.Length, so the caller chooses how many results to
            // receive, and the native call must write no more floats than that. This method does
            // not clear the buffer beforehand.
            float* tmp = stackalloc float[qres.Length];

            try {
                SOLDEMEXApiUtils.CheckThreadAccess();
                GSWrapperPINVOKE.GetCalculationResult((IntPtr)(&gdescr), arg, q, (IntPtr)tmp);
                String errorMessage;
                int errorCode, errorType, errorDetails;
                ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorType, out errorCode, out errorDetails);
                if (errorType >= ErrorLevel)
                    throw new SoldemexNativeException(errorMessage, errorType, errorCode, errorDetails);
            } finally {
                // qres is filled from the buffer in finally, so it is overwritten even when the
                // call throws; each value is widened from float to double.
                for (int i = 0; i < qres.Length; ++i)
                    qres[i] = tmp[i];
            }            
        }

        internal static unsafe void GetGrainDataFromLoadingCondition(SoldemexPointer lddesc, out double mass, out double mx, out double myi, out double myr, out double mzi, out double mzr, out double mzic, out double mzrc, int c, SoldemexPointer mrec, bool vertical)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();
            // vertical is passed as 1 or 0, and lddesc and mrec both go by the address of this
            // method's copies. The eight mass and moment values come straight through out
            // parameters, with no finally block.
            GSWrapperPINVOKE.GetGrainDataFromLoadingCondition((IntPtr)(&lddesc), out mass, out mx, out myi, out myr, out mzi, out mzr, out mzic, out mzrc, c, (IntPtr)(&mrec), vertical ? 1 : 0);
            String errorMessage;
            int errorCode, errorType, errorDetails;
            ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorType, out errorCode, out errorDetails);
            if (errorType >= ErrorLevel)
                throw new SoldemexNativeException(errorMessage, errorType, errorCode, errorDetails);
        }

        internal static unsafe void GetFloatingDataFromLoadingCondition(SoldemexPointer lddesc, SoldemexPointer ldwork, out SoldemexPointer obj, out SoldemexPointer ang, out SoldemexPointer trec, out SoldemexPointer trrec, out SoldemexPointer r2510, out double gm, out double dgm, out double grm, out double mass, out double rho, out double disp, out double zcg, out double kgcorr)
        {
            // All five start at zero so the finally block can assign the out pointers even if the
            // thread check throws before the native call.
            SoldemexPointer objPtr = 0;
            SoldemexPointer angPtr = 0;
            SoldemexPointer trecPtr = 0;
            SoldemexPointer trrecPtr = 0;
            SoldemexPointer r2510Ptr = 0;

            try {
                SOLDEMEXApiUtils.CheckThreadAccess();
                GSWrapperPINVOKE.GetFloatingDataFromLoadingCondition((IntPtr)(&lddesc), (IntPtr)(&ldwork), (IntPtr)(&objPtr), (IntPtr)(&angPtr), (IntPtr)(&trecPtr), (IntPtr)(&trrecPtr), (IntPtr)(&r2510Ptr), out gm, out dgm, out grm, out mass, out rho, out disp, out zcg, out kgcorr);
                String errorMessage;
                int errorCode, errorType, errorDetails;
                ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorType, out errorCode, out errorDetails);
                if (errorType >= ErrorLevel)
                    throw new SoldemexNativeException(errorMessage, errorType, errorCode, errorDetails);
            } finally {
                // The five pointer outs are set on every exit, while the eight double outs are set
                // only by the native call itself.
                obj = objPtr;
                ang = angPtr;
                trec = trecPtr;
                trrec = trrecPtr;
                r2510 = r2510Ptr;
            }            
        }

        internal static unsafe void CheckStabilityCriteria(SoldemexPointer obj, SoldemexPointer ang, double t, double disp, double trim, double rho, double zcg, double dgm, double kgcorr, double grm, bool port, out double l0, ref double fla, ref double gheel, out double garea, out double gmact, bool dash, out double maxl, out double amaxh, out double maxh, out double frbimm, out double hmax, out SoldemexPointer wd, out string rop, out double lheel, out double larea, out bool gmcri, out bool areacri, out bool heelcri)
        {
            // wdNP, osW and the three integer flags are initialised because the finally block
            // reads them even when the native call never wrote them.
            SoldemexPointer wdNP = 0;
            StringTransporter osW = new StringTransporter();
            int igmcri = 0, iareacri = 0, iheelcri = 0;

            try {
                SOLDEMEXApiUtils.CheckThreadAccess();
                // fla and gheel go by ref, so their incoming values are inputs to the native check
                // and are replaced by what it writes back; port and dash are passed as 1 or 0.
                GSWrapperPINVOKE.CheckStabilityCriteria((IntPtr)(&obj), (IntPtr)(&ang), t, disp, trim, rho, zcg, dgm, kgcorr, grm, port ? 1 : 0, out l0, ref fla, ref gheel, out garea, out gmact,
                   dash ? 1 : 0, out maxl, out amaxh, out maxh, out frbimm, out hmax, (IntPtr)(&wdNP), (IntPtr)(&osW), out lheel, out larea, out igmcri, out iareacri, out iheelcri);
                String errorMessage;
                int errorCode, errorType, errorDetails;
                ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorType, out errorCode, out errorDetails);
                if (errorType >= ErrorLevel)
                    throw new SoldemexNativeException(errorMessage, errorType, errorCode, errorDetails);
            } finally {
                wd = wdNP;
                // The text result is taken from osW.ToString() after the call; the native side
                // reaches osW only through its address.
                rop = osW.ToString();
                // The native flags are integers: any non-zero value, such as 1 or -1, maps to true
                // and 0 to false. With the initial 0 they read false when the call never ran.
                gmcri = (igmcri != 0);
                areacri = (iareacri != 0);
                heelcri = (iheelcri != 0);
            }
        }

        internal static unsafe void CheckStabilityCriteriaGZGiven(SoldemexPointer obj, SoldemexPointer ang, SoldemexPointer trecl, SoldemexPointer trrecl, SoldemexPointer gzrl, double disp, double rho, double zcg, double kgcorr, double grm, bool port, out double l0, ref double fla, out double gheel, out double garea, ref double gmact, out double maxl, out double amaxh, out double maxh, out double frbimm, out double hmax, out SoldemexPointer wd, out string rop, out double lheel, out double larea, out bool gmcri, out bool areacri, out bool heelcri)
        {
            SoldemexPointer wdNP = 0;
            StringTransporter osW = new StringTransporter();
            int igmcri = 0, iareacri = 0, iheelcri = 0;

            try {
                SOLDEMEXApiUtils.CheckThreadAccess();
                // Unlike CheckStabilityCriteria, fla and gmact are the ref inputs here, gheel is
                // purely an output, and no t, trim, dgm or dash values are sent.
                GSWrapperPINVOKE.CheckStabilityCriteriaGZGiven((IntPtr)(&obj), (IntPtr)(&ang), (IntPtr)(&trecl), (IntPtr)(&trrecl), (IntPtr)(&gzrl), disp, rho, zcg, kgcorr, grm, port ? 1 : 0, out l0, ref fla, out gheel, out garea, ref gmact, out maxl, out amaxh, out maxh, out frbimm, out hmax, (IntPtr)(&wdNP), (IntPtr)(&osW), out lheel, out larea, out igmcri, out iareacri, out iheelcri);
                String errorMessage;
                int errorCode, errorType, errorDetails;
                ERExt.GetErrorInfoAndResetErrorState(out errorMessage, out errorType, out errorCode, out errorDetails);
                if (errorType >= ErrorLevel)
                    throw new SoldemexNativeException(errorMessage, errorType, errorCode, errorDetails);
            } finally {
                wd = wdNP;
                rop = osW.ToString();
                // Same integer-to-bool mapping as in CheckStabilityCriteria: non-zero is true.
                gmcri = (igmcri != 0);
                areacri = (iareacri != 0);
                heelcri = (iheelcri != 0);
            }
        }

        // Methods, which joint parameters must be cast in old API to the new API style
        internal static object[] GetVCGPolicy(int load)
        {
            int vcg;
            double grm_factor, vert_grm;
            GetVCGPolicy(load, out vcg, out grm_factor, out vert_grm);
            // Boxed in the order vcg (int), grm_factor, vert_grm, so callers unbox index 0 as int
            // and indexes 1 and 2 as double.
            return new object[] { vcg, grm_factor, vert_grm };
        }
        internal static void GetVCGPolicy(int load, int[] vcg, double[] grm_factor, double[] vert_grm)
        {
            int vcgOut;
            double grmOut, vgrmOut;
            GetVCGPolicy(load, out vcgOut, out grmOut, out vgrmOut);
            // Each array receives only slot 0 and must have at least one element. They are written
            // after the call returns, so an exception leaves them untouched.
            vcg[0] = vcgOut;
            grm_factor[0] = grmOut;
            vert_grm[0] = vgrmOut;
        }

        internal static SoldemexPointer ReplaceXLimitsWithPlanes(SoldemexPointer descr, double xmin, double xmax, double[] ec)
        {
            SoldemexPointer gmrOut;
            // ec is still an in/out array here, rounded through float by the core overload; only
            // the plane pointer becomes the return value.
            ReplaceXLimitsWithPlanes(descr, xmin, xmax, out gmrOut, ec);
            return gmrOut;
        }
        internal static void ReplaceXLimitsWithPlanes(SoldemexPointer descr, double xmin, double xmax, SoldemexPointer[] gmr, double[] ec)
        {
            SoldemexPointer gmrOut;
            ReplaceXLimitsWithPlanes(descr, xmin, xmax, out gmrOut, ec);
            // gmr[0] is written only after a normal return, but by then ec has already been
            // updated either way.
            gmr[0] = gmrOut;
        }

        internal static SoldemexPointer GetGrainCargoSpace(string name, bool force) {
            SoldemexPointer gdescrOut;
            // Returns the pointer the out overload produced; on an exception nothing is returned.
            GetGrainCargoSpace(name, out gdescrOut, force);
            return gdescrOut;
        }
        internal static void GetGrainCargoSpace(string name, SoldemexPointer[] gdescr, bool force)
        {
            SoldemexPointer gdescrOut;
            GetGrainCargoSpace(name, out gdescrOut, force);
            gdescr[0] = gdescrOut;
        }

        internal static SoldemexPointer GetGrainCargoSpaceNoCalc(string name) {
            SoldemexPointer gdescrOut;
            GetGrainCargoSpaceNoCalc(name, out gdescrOut);
            return gdescrOut;
        }
        internal static void GetGrainCargoSpaceNoCalc(string name, SoldemexPointer[] gdescr)
        {
            SoldemexPointer gdescrOut;
            GetGrainCargoSpaceNoCalc(name, out gdescrOut);
            gdescr[0] = gdescrOut;
        }

        internal static double[] GetGrainDataFromLoadingCondition(SoldemexPointer lddesc, int c, SoldemexPointer mrec, bool vertical) {
            double massOut, mxOut, myiOut, myrOut, mziOut, mzrOut, mzicOut, mzrcOut;
            GetGrainDataFromLoadingCondition(lddesc, out massOut, out mxOut, out myiOut, out myrOut, out mziOut, 
                out mzrOut, out mzicOut, out mzrcOut, c, mrec, vertical);
            // Order in the returned array: mass, mx, myi, myr, mzi, mzr, mzic, mzrc, so index 0 is
            // mass and index 7 is mzrc.
            return new double[] { massOut, mxOut, myiOut, myrOut, mziOut, mzrOut, mzicOut, mzrcOut };
        }
        internal static void GetGrainDataFromLoadingCondition(SoldemexPointer lddesc, double[] mass, double[] mx, double[] myi, double[] myr, double[] mzi, double[] mzr, double[] mzic, double[] mzrc, int c, SoldemexPointer mrec, bool vertical)
        {
            double massOut, mxOut, myiOut, myrOut, mziOut, mzrOut, mzicOut, mzrcOut;
            GetGrainDataFromLoadingCondition(lddesc, out massOut, out mxOut, out myiOut, out myrOut, out mziOut, 
                out mzrOut, out mzicOut, out mzrcOut, c, mrec, vertical);
            // Slot 0 of all eight arrays is written only after the native call succeeds.
            mass[0] = massOut;
            mx[0] = mxOut;
            myi[0] = myiOut;
            myr[0] = myrOut;
            mzi[0] = mziOut;
            mzr[0] = mzrOut;
            mzic[0] = mzicOut;
            mzrc[0] = mzrcOut;
		}

        internal static object[] GetFloatingDataFromLoadingCondition(SoldemexPointer lddesc, SoldemexPointer ldwork)
        {
            SoldemexPointer objOut, angOut, trecOut, trrecOut, r2510Out;
            double gmOut, dgmOut, grmOut, massOut, rhoOut, dispOut, zcgOut, kgcorrOut;
            GetFloatingDataFromLoadingCondition(lddesc, ldwork, out objOut, out angOut, out trecOut, out trrecOut, out r2510Out, out gmOut,
                out dgmOut, out grmOut, out massOut, out rhoOut, out dispOut, out zcgOut, out kgcorrOut);
            // Thirteen boxed entries. Indexes 0 to 4 are the SoldemexPointer values obj, ang,
            // trec, trrec and r2510. Indexes 5 to 12 are the doubles gm, dgm, grm, mass, rho,
            // disp, zcg and kgcorr.
            return new object[] { objOut, angOut, trecOut, trrecOut, r2510Out, gmOut, dgmOut, grmOut, massOut, rhoOut, dispOut, zcgOut, kgcorrOut };
        }
        internal static void GetFloatingDataFromLoadingCondition(SoldemexPointer lddesc, SoldemexPointer ldwork, SoldemexPointer[] obj, SoldemexPointer[] ang, SoldemexPointer[] trec, SoldemexPointer[] trrec, SoldemexPointer[] r2510, double[] gm, double[] dgm, double[] grm, double[] mass, double[] rho, double[] disp, double[] zcg, double[] kgcorr)
        {
            SoldemexPointer objOut, angOut, trecOut, trrecOut, r2510Out;
            double gmOut, dgmOut, grmOut, massOut, rhoOut, dispOut, zcgOut, kgcorrOut;
            GetFloatingDataFromLoadingCondition(lddesc, ldwork, out objOut, out angOut, out trecOut, out trrecOut, out r2510Out, out gmOut,
                out dgmOut, out grmOut, out massOut, out rhoOut, out dispOut, out zcgOut, out kgcorrOut);
            // Results reach the arrays only after a normal return, and each array needs at least
            // one element.
            obj[0] = objOut;
            ang[0] = angOut;
            trec[0] = trecOut;
            trrec[0] = trrecOut;
            r2510[0] = r2510Out;
            gm[0] = gmOut;
            dgm[0] = dgmOut;
            grm[0] = grmOut;
            mass[0] = massOut;
            rho[0] = rhoOut;
            disp[0] = dispOut;
            zcg[0] = zcgOut;
            kgcorr[0] = kgcorrOut;
        }

        internal static object[] CheckStabilityCriteria(SoldemexPointer obj, SoldemexPointer ang, double t, double disp, double trim, double rho, double zcg, double dgm, double kgcorr, double grm, bool port, 
               double fla, double gheel, bool dash)
        {
            double l0Out, garea, gmact, maxl, amaxh, maxh, frbimm, hmax, lheel, larea;
            SoldemexPointer wdNP;
            string rop;
            bool gmcri, areacri, heelcri;

            // fla and gheel are value parameters of this overload, so the ref updates land in
            // these locals and come back only through the returned array.
            CheckStabilityCriteria(obj, ang, t, disp, trim, rho, zcg, dgm, kgcorr, grm, port, out l0Out, ref fla, ref gheel, out garea, out gmact, dash,
                out maxl, out amaxh, out maxh, out frbimm, out hmax, out wdNP, out rop, out lheel, out larea, out gmcri, out areacri, out heelcri);

            // Seventeen boxed entries in this order. Index 10 is the wd pointer, index 11 the rop
            // string, and indexes 14 to 16 the three criterion flags as bool.
            return new object[] { l0Out, fla, gheel, garea, gmact, maxl, amaxh, maxh, frbimm, hmax, wdNP, rop, lheel, larea, gmcri, areacri, heelcri };
        }
        internal static void CheckStabilityCriteria(SoldemexPointer obj, SoldemexPointer ang, double t, double disp, double trim, double rho, double zcg, double dgm, double kgcorr, double grm, bool port, 
               double[] l0, double[] fla, double[] gheel, double[] garea, double[] gmact, bool dash, double[] maxl, double[] amaxh, double[] maxh, double[] frbimm, double[] hmax,
               SoldemexPointer[] wd, string[] rop, double[] lheel, double[] larea, bool[] gmcri, bool[] areacri, bool[] heelcri)
        {
            // flaOut and gheelOut start from slot 0 of the caller's arrays because the core passes
            // them by ref as inputs. Reading them here throws if either array is empty, before any
            // native call.
            double l0Out, flaOut = fla[0], gheelOut = gheel[0], gareaOut, gmactOut, maxlOut, amaxhOut, maxhOut, frbimmOut, hmaxOut, lheelOut, lareaOut;
            SoldemexPointer wdNP;
            string ropS;
            bool gmcriOut, areacriOut, heelcriOut;
            CheckStabilityCriteria(obj, ang, t, disp, trim, rho, zcg, dgm, kgcorr, grm, port, out l0Out, ref flaOut, ref gheelOut, out gareaOut, out gmactOut, dash,
                out maxlOut, out amaxhOut, out maxhOut, out frbimmOut, out hmaxOut, out wdNP, out ropS, out lheelOut, out lareaOut, out gmcriOut, out areacriOut, out heelcriOut);

            // All seventeen arrays get slot 0 only after the call returns, so an exception leaves
            // every one of them unchanged.
            l0[0] = l0Out; fla[0] = flaOut; gheel[0] = gheelOut; garea[0] = gareaOut; gmact[0] = gmactOut; maxl[0] = maxlOut; amaxh[0] = amaxhOut; maxh[0] = maxhOut;
            frbimm[0] = frbimmOut; hmax[0] = hmaxOut; wd[0] = wdNP; rop[0] = ropS; lheel[0] = lheelOut; larea[0] = lareaOut; gmcri[0] = gmcriOut; areacri[0] = areacriOut; heelcri[0] = heelcriOut; 
        }

        internal static object[] CheckStabilityCriteriaGZGiven(SoldemexPointer obj, SoldemexPointer ang, SoldemexPointer trecl, SoldemexPointer trrecl, SoldemexPointer gzrl, double disp, double rho, double zcg, double kgcorr, double grm, bool port, 
               double fla, double gmact)
        {
            double l0Out, gheel, garea, maxl, amaxh, maxh, frbimm, hmax, lheel, larea;
            SoldemexPointer wdNP;
            string rop;
            bool gmcri, areacri, heelcri;

            // Here fla and gmact are the ref values; they are updated locally and returned at
            // indexes 1 and 4.
            CheckStabilityCriteriaGZGiven(obj, ang, trecl, trrecl, gzrl, disp, rho, zcg, kgcorr, grm, port, out l0Out, ref fla, out gheel, out garea, ref gmact,
                out maxl, out amaxh, out maxh, out frbimm, out hmax, out wdNP, out rop, out lheel, out larea, out gmcri, out areacri, out heelcri);

            // Same seventeen-entry layout as CheckStabilityCriteria, with gheel at index 2 now a
            // pure output.
            return new object[] { l0Out, fla, gheel, garea, gmact, maxl, amaxh, maxh, frbimm, hmax, wdNP, rop, lheel, larea, gmcri, areacri, heelcri };
        }
        internal static void CheckStabilityCriteriaGZGiven(SoldemexPointer obj, SoldemexPointer ang, SoldemexPointer trecl, SoldemexPointer trrecl, SoldemexPointer gzrl, double disp, double rho, double zcg, double kgcorr, 
              double grm, bool port, double[] l0, double[] fla, double[] gheel, double[] garea, double[] gmact, double[] maxl, double[] amaxh,
              double[] maxh, double[] frbimm, double[] hmax, SoldemexPointer[] wd, string[] rop, double[] lheel, double[] larea, bool[] gmcri, 
              bool[] areacri, bool[] heelcri)
        {
            // fla[0] and gmact[0] supply the ref inputs; gheel[0] is only written, never read.
            double l0Out, flaOut = fla[0], gheelOut, gareaOut, gmactOut = gmact[0], maxlOut, amaxhOut, maxhOut, frbimmOut, hmaxOut, lheelOut, lareaOut;
            SoldemexPointer wdNP;
            string ropS;
            bool gmcriOut, areacriOut, heelcriOut;
            CheckStabilityCriteriaGZGiven(obj, ang, trecl, trrecl, gzrl, disp, rho, zcg, kgcorr, grm, port, out l0Out, ref flaOut, out gheelOut, out gareaOut, ref gmactOut,
                out maxlOut, out amaxhOut, out maxhOut, out frbimmOut, out hmaxOut, out wdNP, out ropS, out lheelOut, out lareaOut, out gmcriOut, out areacriOut, out heelcriOut);

            l0[0] = l0Out; fla[0] = flaOut; gheel[0] = gheelOut; garea[0] = gareaOut; gmact[0] = gmactOut; maxl[0] = maxlOut; amaxh[0] = amaxhOut; maxh[0] = maxhOut;
            frbimm[0] = frbimmOut; hmax[0] = hmaxOut; wd[0] = wdNP; rop[0] = ropS; lheel[0] = lheelOut; larea[0] = lareaOut; gmcri[0] = gmcriOut; areacri[0] = areacriOut; heelcri[0] = heelcriOut; 
        }
    }
}
