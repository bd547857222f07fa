/*
 * Passes curve and point geometry operations to native entry points in GBWrapperPINVOKE and turns
 * managed arguments into the forms those entry points take. Each core wrapper passes
 * SoldemexPointer arguments as the address of a local copy and moves double arrays through float
 * buffers on the stack. It calls SOLDEMEXApiUtils.CheckThreadAccess before the native call.
 * Afterwards it reads error information through ERExt and throws SoldemexNativeException when the
 * reported level is 3 or more. The later overloads call those core wrappers and repackage their
 * out or ref results into returned arrays or into element 0 of caller-supplied arrays.
 */
using System;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// Holds no fields. Each method works only through its parameters, its return value and the
    /// native calls it makes.
    /// </summary>
    internal static class GBWrapper
    {
        //------------------------------------------------------------------------------------------
        internal static void EnvelopeFromCurveSet( long[] curve
                                                 , int ncurv
                                                 , int plane
                                                 , double qp
                                                 , int arg
                                                 , SoldemexPointer rcurve
                                                 , int c
                                                 , double tol 
                                                 )
        {
            // Raw long handles are turned into SoldemexPointer values, because the native overload
            // below takes that array type.
            SoldemexPointer[] curve2out = HelperClass.ToNPArray(curve);

            EnvelopeFromCurveSet( HelperClass.ToNPArray(curve)
                                , ncurv
                                , plane
                                , qp
                                , arg
                                , rcurve
                                , c
                                , tol );

            HelperClass.UpdateLongArray(curve, curve2out);
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe void DirectionOfCurve( SoldemexPointer cref, double kp, double[] v )
        {
            // The buffer has exactly v.Length floats and v's current values are not copied into
            // it, so it serves only as output space. The caller must size v for everything the
            // native side writes.
            float* v2 = stackalloc float[v.Length];
            try
            {
                // Every core wrapper in this class makes this call before its native call. In
                // wrappers with input arrays, the float conversion runs first.
                SOLDEMEXApiUtils.CheckThreadAccess();
                // &cref is the address of this method's by-value copy of the parameter. Any change
                // the native side makes to the SoldemexPointer value itself is never seen by the
                // caller.
                GBWrapperPINVOKE.DirectionOfCurve( new System.IntPtr( &cref ), kp, new System.IntPtr( v2 ) );
        
                string emsg;
                int retValue, ern, epos;
                // Error details are fetched only after the native call has returned. Here the
                // level lands in retValue, which in the other wrappers is the name of the native
                // call's result.
                ERExt.GetErrorInfoAndResetErrorState( out emsg, out retValue, out ern, out epos );
                // The level decides the case. For example, 2 lets the method finish normally and 3
                // throws, so lower levels are never surfaced to the caller.
                if (retValue >= 3) throw new SoldemexNativeException( emsg, retValue, ern, epos );
            }
            finally
            {
                // The copy-back sits in finally, so v receives the buffer contents even when the
                // error check above throws. Each float is widened to double, so 0.1f arrives as
                // 0.100000001490116119384765625, not 0.1.
                for (int i = 0; i < v.Length; i++)
                    v[i] = v2[i];
            }
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe void ExtremeCoordinates( SoldemexPointer c, double[] q )
        {
            // The float buffer has the same length as q and is output only. q's existing contents
            // are ignored by the native call and then overwritten by the copy-back below.
            float* q2 = stackalloc float[q.Length];
            try
            {
                SOLDEMEXApiUtils.CheckThreadAccess();
                // The curve handle is passed as the address of this method's copy of c, the same
                // way as in the other single-curve wrappers.
                GBWrapperPINVOKE.ExtremeCoordinates( new System.IntPtr( &c ), new System.IntPtr( q2 ) );
        
                string emsg;
                int retValue, ern, epos;
                ERExt.GetErrorInfoAndResetErrorState( out emsg, out retValue, out ern, out epos );
                if (retValue >= 3) throw new SoldemexNativeException( emsg, retValue, ern, epos );
            }
            finally
            {
                // q is filled whether the call succeeded or threw, so after an exception its
                // contents are whatever the buffer held.
                for (int i = 0; i < q.Length; i++)
                    q[i] = q2[i];
            }
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe double SpaceCurveLength( SoldemexPointer c, double k1, double k2 )
        {
            SOLDEMEXApiUtils.CheckThreadAccess();
            // The native result is held until the error check passes. When that check throws, the
            // computed value is discarded rather than returned.
            double retValue = GBWrapperPINVOKE.SpaceCurveLength( new System.IntPtr( &c ), k1, k2 );
        
            string emsg;
            int ern, ret, epos;
            ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
            // The same threshold applies as in the other wrappers: a level of 3 or more throws,
            // and anything lower returns retValue unchanged.
            if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );

            return retValue;
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe double SpaceCurveArea( SoldemexPointer c, double ll, double ul, int axis )
        {
            SOLDEMEXApiUtils.CheckThreadAccess();
            // ll, ul and axis go to the native call unchanged. No range check on them is made
            // here.
            double retValue = GBWrapperPINVOKE.SpaceCurveArea( new System.IntPtr( &c ), ll, ul, axis );
        
            string emsg;
            int ret, ern, epos;
            ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
            if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );

            return retValue;
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe void SpaceCurveCG( SoldemexPointer c, out double l, double[] cg )
        {
            // cg gets a float buffer of its own length. l needs none because it is a double out
            // parameter marshalled straight through.
            float* cg2 = stackalloc float[cg.Length];
            try
            {
                SOLDEMEXApiUtils.CheckThreadAccess();
                // l is assigned through the out marshalling of the native call, so it holds a
                // value even when the error check below throws.
                GBWrapperPINVOKE.SpaceCurveCG( new System.IntPtr( &c ), out l, new System.IntPtr( cg2 ) );
        
                string emsg;
                int ret, ern, epos;
                ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
                if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );
            }
            finally
            {
                // Only cg passes through a buffer. Its values are widened from float and copied
                // back even after an exception.
                for (int i = 0; i < cg.Length; i++)
                    cg[i] = cg2[i];
            }
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe double GetCurvatureIndex( SoldemexPointer c )
        {
            SOLDEMEXApiUtils.CheckThreadAccess();
            // Takes no range arguments, unlike GetCurvatureIndexForPart, which passes k1 and k2
            // through unchanged.
            double retValue = GBWrapperPINVOKE.GetCurvatureIndex( new System.IntPtr( &c ) );
        
            string emsg;
            int ret, ern, epos;
            ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
            if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );

            return retValue;
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe double GetCurvatureIndexForPart( SoldemexPointer c, double k1, double k2 )
        {
            SOLDEMEXApiUtils.CheckThreadAccess();
            double retValue = GBWrapperPINVOKE.GetCurvatureIndexForPart( new System.IntPtr( &c ), k1, k2 );
        
            string emsg;
            int ret, ern, epos;
            ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
            if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );

            return retValue;
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe int GetPoints( SoldemexPointer c, double q, int a, double[] x, double[] y, double[] z, double[] k, int nr )
        {
            // Each of the four buffers is sized by its own array, and nr is passed separately.
            // Nothing here checks nr against the array lengths, so the caller must keep them
            // consistent.
            float* x2 = stackalloc float[x.Length];
            float* y2 = stackalloc float[y.Length];
            float* z2 = stackalloc float[z.Length];
            float* k2 = stackalloc float[k.Length];
            try
            {
                SOLDEMEXApiUtils.CheckThreadAccess();
                // retValue is the native function's own integer result. The error level read below
                // is separate and arrives in ret.
                int retValue = GBWrapperPINVOKE.GetPoints( new System.IntPtr( &c ), q, a, new System.IntPtr( x2 ), new System.IntPtr( y2 ), new System.IntPtr( z2 ), new System.IntPtr( k2 ), nr );
        
                string emsg;
                int ret, ern, epos;
                ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
                if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );

                // The return is inside try, so the finally copy-back of all four arrays finishes
                // before the caller receives retValue.
                return retValue;
            }
            finally
            {
                // All four arrays are written in order x, y, z, k, whether the call succeeded or
                // threw.
                for (int i = 0; i < x.Length; i++)
                    x[i] = x2[i];
                for (int i = 0; i < y.Length; i++)
                    y[i] = y2[i];
                for (int i = 0; i < z.Length; i++)
                    z[i] = z2[i];
                for (int i = 0; i < k.Length; i++)
                    k[i] = k2[i];
            }
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe int GetPointsDesc( SoldemexPointer c, double q, int a, SoldemexPointer descr )
        {
            SOLDEMEXApiUtils.CheckThreadAccess();
            // descr is passed by the address of its local copy, like c. The native side can fill
            // what the pointer refers to, but cannot replace the caller's SoldemexPointer value.
            int retValue = GBWrapperPINVOKE.GetPointsDesc( new System.IntPtr( &c ), q, a, new System.IntPtr( &descr ) );
        
            string emsg;
            int ret, ern, epos;
            ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
            if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );

            return retValue;
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe int PointFromParameter( SoldemexPointer c, double k, out double x, out double y, out double z )
        {
            SOLDEMEXApiUtils.CheckThreadAccess();
            // x, y and z are double out parameters marshalled directly, with no float buffers, so
            // they keep full double precision.
            int retValue = GBWrapperPINVOKE.PointFromParameter( new System.IntPtr( &c ), k, out x, out y, out z );
        
            string emsg;
            int ern, ret, epos;
            ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
            if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );

            return retValue;
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe double GetLengthPerParameterRatio( SoldemexPointer c, double k )
        {
            SOLDEMEXApiUtils.CheckThreadAccess();
            // Single-value query: no buffers, and the native double result is returned once the
            // error check passes.
            double retValue = GBWrapperPINVOKE.GetLengthPerParameterRatio( new System.IntPtr( &c ), k );
        
            string emsg;
            int ret, ern, epos;
            ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
            if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );

            return retValue;
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe double PointByLength( SoldemexPointer curve, double q, out double x, out double y, out double z )
        {
            SOLDEMEXApiUtils.CheckThreadAccess();
            // The return value and the three coordinates come from one native call. The
            // coordinates arrive through out marshalling, not through buffers.
            double retValue = GBWrapperPINVOKE.PointByLength( new System.IntPtr( &curve ), q, out x, out y, out z );
        
            string emsg;
            int ret, ern, epos;
            ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
            if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );

            return retValue;
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe void NumberOfPoints( SoldemexPointer c, out int np )
        {
            SOLDEMEXApiUtils.CheckThreadAccess();
            // np is an out int from the native call. The overloads further down expose it as a
            // return value or as element 0 of an int array.
            GBWrapperPINVOKE.NumberOfPoints( new System.IntPtr( &c ), out np );
        
            string emsg;
            int ret, ern, epos;
            ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
            if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe double GetParameterByLength( SoldemexPointer curve, double q, out double x, out double y, out double z )
        {
            SOLDEMEXApiUtils.CheckThreadAccess();
            // Same shape as PointByLength: a double result plus three out coordinates. The two
            // native entry points are separate calls.
            double retValue = GBWrapperPINVOKE.GetParameterByLength( new System.IntPtr( &curve ), q, out x, out y, out z );
        
            string emsg;
            int ret, ern, epos;
            ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
            if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );

            return retValue;
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe int CurveIntersectionsWithPlane( SoldemexPointer curve2, double a, double b, double c, double d, out double x, out double y, out double z, double[] k, double[] br )
        {
            // k and br are output-only float buffers sized by the caller's arrays. x, y and z come
            // back through out parameters as doubles.
            float* k2 = stackalloc float[k.Length];
            float* br2 = stackalloc float[br.Length];
            try
            {
                SOLDEMEXApiUtils.CheckThreadAccess();
                // Plane coefficients a, b, c and d are passed unchanged. The native function's
                // integer result is kept apart from the error level.
                int retValue = GBWrapperPINVOKE.CurveIntersectionsWithPlane( new System.IntPtr( &curve2 ), a, b, c, d, out x, out y, out z, new System.IntPtr( k2 ), new System.IntPtr( br2 ) );
        
                string emsg;
                int ret, ern, epos;
                ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
                if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );

                return retValue;
            }
            finally
            {
                // k is copied back before br. Both are filled even when the error check throws.
                for (int i = 0; i < k.Length; i++)
                    k[i] = k2[i];
                for (int i = 0; i < br.Length; i++)
                    br[i] = br2[i];
            }
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe void FitCircleTo3Points( double[] x, double[] y, out double xc, out double yc, out double r, out int ier )
        {
            // x and y are inputs only. They are narrowed to float before the call and never copied
            // back. For example, 1234567.891 becomes 1234567.875, because floats near that size
            // are spaced 0.125 apart.
            float* x2 = stackalloc float[x.Length];
            for (int i = 0; i < x.Length; i++)
                x2[i] = (float)x[i];
            
            float* y2 = stackalloc float[y.Length];
            for (int i = 0; i < y.Length; i++)
                y2[i] = (float)y[i];
            SOLDEMEXApiUtils.CheckThreadAccess();
            // ier is an out value set by the native function. It is separate from the error level
            // tested below, so a nonzero ier does not by itself raise an exception here.
            GBWrapperPINVOKE.FitCircleTo3Points( new System.IntPtr( x2 ), new System.IntPtr( y2 ), out xc, out yc, out r, out ier );
        
            string emsg;
            int ret, ern, epos;
            ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
            if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe void GetPartsCurvature( double[] up, double[] vp, int np, double[] ki, int[] ti, int[] ts, int ms, out int ns, double ktol, double tol )
        {
            // up and vp are converted to float as inputs. ti and ts are int arrays handed to the
            // native call through default marshalling, with no stack copy.
            float* up2 = stackalloc float[up.Length];
            for (int i = 0; i < up.Length; i++)
                up2[i] = (float)up[i];
            
            float* vp2 = stackalloc float[vp.Length];
            for (int i = 0; i < vp.Length; i++)
                vp2[i] = (float)vp[i];
            
            // ki is output only: its buffer is not initialised from ki before the call.
            float* ki2 = stackalloc float[ki.Length];
            try
            {
                SOLDEMEXApiUtils.CheckThreadAccess();
                // ns comes back through out marshalling. np and ms are passed as given and are not
                // checked against the array lengths.
                GBWrapperPINVOKE.GetPartsCurvature( new System.IntPtr( up2 ), new System.IntPtr( vp2 ), np, new System.IntPtr( ki2 ), ti, ts, ms, out ns, ktol, tol );
        
                string emsg;
                int ret, ern, epos;
                ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
                if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );
            }
            finally
            {
                // Only ki is copied back from a float buffer. up and vp are never written back.
                for (int i = 0; i < ki.Length; i++)
                    ki[i] = ki2[i];
            }
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe int CurveIntersection( SoldemexPointer c1, SoldemexPointer c2, double[] k1, double[] k2, int nk, double tol )
        {
            // k1 and k2 each get an output buffer of their own length. nk is passed separately and
            // is not compared with those lengths.
            float* k12 = stackalloc float[k1.Length];
            float* k22 = stackalloc float[k2.Length];
            try
            {
                SOLDEMEXApiUtils.CheckThreadAccess();
                // Both curve handles go by the address of local copies. The integer result is
                // returned after the error check.
                int retValue = GBWrapperPINVOKE.CurveIntersection( new System.IntPtr( &c1 ), new System.IntPtr( &c2 ), new System.IntPtr( k12 ), new System.IntPtr( k22 ), nk, tol );
        
                string emsg;
                int ret, ern, epos;
                ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
                if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );

                return retValue;
            }
            finally
            {
                // k1 is filled before k2, in the finally block, so both hold buffer contents even
                // if the call threw.
                for (int i = 0; i < k1.Length; i++)
                    k1[i] = k12[i];
                for (int i = 0; i < k2.Length; i++)
                    k2[i] = k22[i];
            }
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe void GetOverlappingParts( SoldemexPointer c1, SoldemexPointer c2, int ornt, double[] ks, double[] ke, out int n, int nmax, double tol )
        {
            // ks and ke are output buffers. n comes back through out marshalling, and nmax is
            // passed unchanged and is not compared with the array lengths.
            float* ks2 = stackalloc float[ks.Length];
            float* ke2 = stackalloc float[ke.Length];
            try
            {
                SOLDEMEXApiUtils.CheckThreadAccess();
                // ornt and tol go to the native call as given.
                GBWrapperPINVOKE.GetOverlappingParts( new System.IntPtr( &c1 ), new System.IntPtr( &c2 ), ornt, new System.IntPtr( ks2 ), new System.IntPtr( ke2 ), out n, nmax, tol );
        
                string emsg;
                int ret, ern, epos;
                ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
                if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );
            }
            finally
            {
                // Both parameter arrays receive widened float values in the finally block,
                // regardless of failure.
                for (int i = 0; i < ks.Length; i++)
                    ks[i] = ks2[i];
                for (int i = 0; i < ke.Length; i++)
                    ke[i] = ke2[i];
            }
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe void TurnSpaceCurve( SoldemexPointer c1, SoldemexPointer c2 )
        {
            SOLDEMEXApiUtils.CheckThreadAccess();
            // Both handles are passed as addresses of local copies, so the native side can work on
            // what they refer to but cannot replace the caller's SoldemexPointer values.
            GBWrapperPINVOKE.TurnSpaceCurve( new System.IntPtr( &c1 ), new System.IntPtr( &c2 ) );
        
            string emsg;
            int ret, ern, epos;
            ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
            if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe int GetCurvePart( SoldemexPointer c1, SoldemexPointer c2, int a, double q1, double q2 )
        {
            SOLDEMEXApiUtils.CheckThreadAccess();
            // a, q1 and q2 pass unchanged. The native integer result is returned only when the
            // error level is below 3.
            int retValue = GBWrapperPINVOKE.GetCurvePart( new System.IntPtr( &c1 ), new System.IntPtr( &c2 ), a, q1, q2 );
        
            string emsg;
            int ret, ern, epos;
            ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
            if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );

            return retValue;
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe void GetCurveParts( SoldemexPointer curve, SoldemexPointer result, double[] k, int nk, bool start )
        {
            // k is an input only here. It is narrowed to float and not copied back, unlike the
            // output arrays in other wrappers.
            float* k2 = stackalloc float[k.Length];
            for (int i = 0; i < k.Length; i++)
                k2[i] = (float)k[i];
            SOLDEMEXApiUtils.CheckThreadAccess();
            // The native function takes an int flag, so true becomes 1 and false becomes 0.
            GBWrapperPINVOKE.GetCurveParts( new System.IntPtr( &curve ), new System.IntPtr( &result ), new System.IntPtr( k2 ), nk, start?1:0 );
        
            string emsg;
            int ret, ern, epos;
            ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
            if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe double DistanceToPoint( SoldemexPointer c, double x, double y, double z )
        {
            SOLDEMEXApiUtils.CheckThreadAccess();
            // The point is given as three separate doubles and the distance comes back as the
            // native double result.
            double retValue = GBWrapperPINVOKE.DistanceToPoint( new System.IntPtr( &c ), x, y, z );
        
            string emsg;
            int ret, ern, epos;
            ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
            if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );

            return retValue;
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe void EnvelopeFromCurveSet( SoldemexPointer[] curve, int ncurv, int plane, double qp, int arg, SoldemexPointer rcurve, int c, double tol )
        {
            SOLDEMEXApiUtils.CheckThreadAccess();
            // The managed SoldemexPointer array goes to the native call through default
            // marshalling, not a stack buffer. rcurve is passed by the address of its local copy.
            GBWrapperPINVOKE.EnvelopeFromCurveSet( curve, ncurv, plane, qp, arg, new System.IntPtr( &rcurve ), c, tol );
        
            string emsg;
            int ret, ern, epos;
            ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
            if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe void ConnectBranches( SoldemexPointer curve )
        {
            SOLDEMEXApiUtils.CheckThreadAccess();
            // A single handle is passed by address. No other result is returned, so any outcome
            // exists only in what the handle refers to.
            GBWrapperPINVOKE.ConnectBranches( new System.IntPtr( &curve ) );
        
            string emsg;
            int ret, ern, epos;
            ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
            if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );
        }
                                                
        //------------------------------------------------------------------------------------------
        internal static unsafe void ParallelTranslation( SoldemexPointer c, double d, int ctrl )
        {
            SOLDEMEXApiUtils.CheckThreadAccess();
            // d and ctrl are passed unchanged to the native call.
            GBWrapperPINVOKE.ParallelTranslation( new System.IntPtr( &c ), d, ctrl );
        
            string emsg;
            int ret, ern, epos;
            ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
            if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );
        }

        //------------------------------------------------------------------------------------------
        internal static void ParallelTranslation2( ref double u, ref double v, ref int n, double d, int c )
        {
            // Needs no unsafe context because every argument is a ref or value type marshalled
            // directly. u, v and n are read by the native call and may be updated through ref.
            SOLDEMEXApiUtils.CheckThreadAccess();
            GBWrapperPINVOKE.ParallelTranslation2( ref u, ref v, ref n, d, c );
        
            string emsg;
            int ret, ern, epos;
            ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
            if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe void SpaceCurve2PlaneCurve( SoldemexPointer c1, SoldemexPointer c2, int axis )
        {
            SOLDEMEXApiUtils.CheckThreadAccess();
            // axis is passed unchanged, together with the addresses of both local handle copies.
            GBWrapperPINVOKE.SpaceCurve2PlaneCurve( new System.IntPtr( &c1 ), new System.IntPtr( &c2 ), axis );
        
            string emsg;
            int ret, ern, epos;
            ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
            if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe void GetVectorCompressed( double[] v, out int iv )
        {
            // v is input only and narrowed to float. The single result arrives in iv through out
            // marshalling.
            float* v2 = stackalloc float[v.Length];
            for (int i = 0; i < v.Length; i++)
                v2[i] = (float)v[i];
            SOLDEMEXApiUtils.CheckThreadAccess();
            GBWrapperPINVOKE.GetVectorCompressed( new System.IntPtr( v2 ), out iv );
        
            string emsg;
            int ern, ret, epos;
            ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
            if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe void GetVectorExpanded( int iv, double[] v )
        {
            // Works the opposite way from GetVectorCompressed: iv goes in, and v is filled from an
            // output buffer of v.Length floats.
            float* v2 = stackalloc float[v.Length];
            try
            {
                SOLDEMEXApiUtils.CheckThreadAccess();
                GBWrapperPINVOKE.GetVectorExpanded( iv, new System.IntPtr( v2 ) );
        
                string emsg;
                int ern, ret, epos;
                ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
                if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );
            }
            finally
            {
                // v is overwritten from the buffer even if the error check threw.
                for (int i = 0; i < v.Length; i++)
                    v[i] = v2[i];
            }
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe void MakePrincipalPlaneCurve( SoldemexPointer curve, int axis, double q, double tol )
        {
            SOLDEMEXApiUtils.CheckThreadAccess();
            // Modifies through the handle only. axis, q and tol are passed as given.
            GBWrapperPINVOKE.MakePrincipalPlaneCurve( new System.IntPtr( &curve ), axis, q, tol );
        
            string emsg;
            int ret, ern, epos;
            ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
            if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe void ConvertToSpaceCoordinates( double[] u, double[] v, int np, double[] vu, double[] vv, double[] p0, double[] x, double[] y, double[] z )
        {
            // u, v, vu, vv and p0 are converted to float inputs. x, y and z are output buffers,
            // and only those three are copied back.
            float* u2 = stackalloc float[u.Length];
            for (int i = 0; i < u.Length; i++)
                u2[i] = (float)u[i];
            
            float* v2 = stackalloc float[v.Length];
            for (int i = 0; i < v.Length; i++)
                v2[i] = (float)v[i];
            
            float* vu2 = stackalloc float[vu.Length];
            for (int i = 0; i < vu.Length; i++)
                vu2[i] = (float)vu[i];
            
            float* vv2 = stackalloc float[vv.Length];
            for (int i = 0; i < vv.Length; i++)
                vv2[i] = (float)vv[i];
            
            float* p02 = stackalloc float[p0.Length];
            for (int i = 0; i < p0.Length; i++)
                p02[i] = (float)p0[i];
            
            float* x2 = stackalloc float[x.Length];
            float* y2 = stackalloc float[y.Length];
            float* z2 = stackalloc float[z.Length];
            try
            {
                SOLDEMEXApiUtils.CheckThreadAccess();
                // np is passed separately and is not compared with any array length.
                GBWrapperPINVOKE.ConvertToSpaceCoordinates( new System.IntPtr( u2 ), new System.IntPtr( v2 ), np, new System.IntPtr( vu2 ), new System.IntPtr( vv2 ), new System.IntPtr( p02 ), new System.IntPtr( x2 ), new System.IntPtr( y2 ), new System.IntPtr( z2 ) );
        
                string emsg;
                int ret, ern, epos;
                ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
                if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );
            }
            finally
            {
                // The output arrays are widened from float and filled in the order x, y, z, even
                // after an exception.
                for (int i = 0; i < x.Length; i++)
                    x[i] = x2[i];
                for (int i = 0; i < y.Length; i++)
                    y[i] = y2[i];
                for (int i = 0; i < z.Length; i++)
                    z[i] = z2[i];
            }
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe void ConvertToPlaneCoordinates( double[] x, double[] y, double[] z, int np, double[] vu, double[] vv, double[] po, double[] u, double[] v )
        {
            // Mirrors ConvertToSpaceCoordinates. x, y, z, vu, vv and po are float inputs, and u
            // and v are the outputs.
            float* x2 = stackalloc float[x.Length];
            for (int i = 0; i < x.Length; i++)
                x2[i] = (float)x[i];
            
            float* y2 = stackalloc float[y.Length];
            for (int i = 0; i < y.Length; i++)
                y2[i] = (float)y[i];
            
            float* z2 = stackalloc float[z.Length];
            for (int i = 0; i < z.Length; i++)
                z2[i] = (float)z[i];
            
            float* vu2 = stackalloc float[vu.Length];
            for (int i = 0; i < vu.Length; i++)
                vu2[i] = (float)vu[i];
            
            float* vv2 = stackalloc float[vv.Length];
            for (int i = 0; i < vv.Length; i++)
                vv2[i] = (float)vv[i];
            
            float* po2 = stackalloc float[po.Length];
            for (int i = 0; i < po.Length; i++)
                po2[i] = (float)po[i];
            
            // These two buffers are output only: u and v are not copied in.
            float* u2 = stackalloc float[u.Length];
            float* v2 = stackalloc float[v.Length];
            try
            {
                SOLDEMEXApiUtils.CheckThreadAccess();
                GBWrapperPINVOKE.ConvertToPlaneCoordinates( new System.IntPtr( x2 ), new System.IntPtr( y2 ), new System.IntPtr( z2 ), np, new System.IntPtr( vu2 ), new System.IntPtr( vv2 ), new System.IntPtr( po2 ), new System.IntPtr( u2 ), new System.IntPtr( v2 ) );
        
                string emsg;
                int ret, ern, epos;
                ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
                if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );
            }
            finally
            {
                // Only u and v are written back to the caller's arrays.
                for (int i = 0; i < u.Length; i++)
                    u[i] = u2[i];
                for (int i = 0; i < v.Length; i++)
                    v[i] = v2[i];
            }
        }

        //------------------------------------------------------------------------------------------
        internal static unsafe double SignedAreaOfCurve( double[] u, double[] v, int n )
        {
            // Both coordinate arrays are inputs narrowed to float. n is passed separately from
            // their lengths.
            float* u2 = stackalloc float[u.Length];
            for (int i = 0; i < u.Length; i++)
                u2[i] = (float)u[i];
            
            float* v2 = stackalloc float[v.Length];
            for (int i = 0; i < v.Length; i++)
                v2[i] = (float)v[i];
            SOLDEMEXApiUtils.CheckThreadAccess();
            // The area is the native double result and is returned only when the error level is
            // below 3.
            double retValue = GBWrapperPINVOKE.SignedAreaOfCurve( new System.IntPtr( u2 ), new System.IntPtr( v2 ), n );
        
            string emsg;
            int ret, ern, epos;
            ERExt.GetErrorInfoAndResetErrorState( out emsg, out ret, out ern, out epos );
            if (ret >= 3) throw new SoldemexNativeException( emsg, ret, ern, epos );

            return retValue;
        }

        //------------------------------------------------------------------------------------------
        internal static double SpaceCurveCG( SoldemexPointer c, double[] cg )
        {
            // Returns the out value l from the core overload, while cg is filled in place through
            // the caller's array.
            double l;
            SpaceCurveCG(c, out l, cg);
            return l;
        }


        //------------------------------------------------------------------------------------------
        internal static void SpaceCurveCG( SoldemexPointer c, double[] l, double[] cg )
        {
            // l[0] is written only after the native call and its error check succeed. An empty l
            // would throw IndexOutOfRangeException after the native work was already done.
            double ldoubled;
            SpaceCurveCG(c, out ldoubled, cg);
            l[0] = ldoubled;
        }

        //------------------------------------------------------------------------------------------
        internal static object[] PointFromParameter( SoldemexPointer c, double k )
        {
            double x, y, z;
            // Delegates to the core out overload, so thread check, error check and exceptions all
            // happen there.
            int retValue = PointFromParameter( c, k, out x, out y, out z );

            // The array holds a boxed int followed by three boxed doubles, in the order {
            // retValue, x, y, z }. Callers must unbox each element as that type.
            return new object[]{ retValue, x, y, z };
        }

        //------------------------------------------------------------------------------------------
        internal static int PointFromParameter( SoldemexPointer c, double k, double[] x, double[] y, double[] z )
        {
            double x_double, y_double, z_double;
            // Each output array must have at least one element. Only index 0 is written, and only
            // after a successful call.
            int retValue = PointFromParameter( c, k, out x_double, out y_double, out z_double );

            x[0] = x_double;
            y[0] = y_double;
            z[0] = z_double;

            return retValue;
        }


        //------------------------------------------------------------------------------------------
        internal static double[] PointByLength( SoldemexPointer curve, double q )
        {
            double x, y, z;
            // All four values are doubles here, so a plain double[] { retValue, x, y, z } is
            // returned instead of object[].
            double retValue = PointByLength( curve, q, out x, out y, out z );

            return new double[]{ retValue, x, y, z };
        }
    
        //------------------------------------------------------------------------------------------
        internal static double PointByLength( SoldemexPointer curve, double q, double[] x, double[] y, double[] z )
        {
            double x_double, y_double, z_double;
            // Each output goes to index 0 of its array. Nothing is written when the core overload
            // throws.
            double retValue = PointByLength( curve, q, out x_double, out y_double, out z_double );

            x[0] = x_double;
            y[0] = y_double;
            z[0] = z_double;

            return retValue;
        }

        //------------------------------------------------------------------------------------------
        internal static int NumberOfPoints( SoldemexPointer c )
        {
            int np;
            // Gives the count as a return value instead of an out parameter.
            NumberOfPoints( c, out np );

            return np;
        }
        
        //------------------------------------------------------------------------------------------
        internal static void NumberOfPoints( SoldemexPointer c, int[] np )
        {
            int npValue;
            NumberOfPoints( c, out npValue );
            
            // np must have at least one element. Only np[0] is set.
            np[0] = npValue;
        }
        

        //------------------------------------------------------------------------------------------
        internal static double[] GetParameterByLength( SoldemexPointer curve, double q )
        {
            double x, y, z;
            // Returned as { parameter result, x, y, z }, all doubles, in that order.
            double retValue = GetParameterByLength( curve, q, out x, out y, out z );

            return new double[]{ retValue, x, y, z };
        }
    
        //------------------------------------------------------------------------------------------
        internal static double GetParameterByLength( SoldemexPointer curve, double q, double[] x, double[] y, double[] z )
        {
            double x_double, y_double, z_double;
            // Same single-element array convention as PointByLength: index 0 of x, y and z is
            // written after success.
            double retValue = GetParameterByLength( curve, q, out x_double, out y_double, out z_double );

            x[0] = x_double;
            y[0] = y_double;
            z[0] = z_double;

            return retValue;
        }


        //------------------------------------------------------------------------------------------
        internal static object[] CurveIntersectionsWithPlane( SoldemexPointer curve2, double a, double b, double c, double d, double[] k, double[] br )
        {
            double x, y, z;
            // k and br are still filled in place. Only the coordinates and the int result are
            // packed, as { retValue, x, y, z }.
            int retValue = CurveIntersectionsWithPlane( curve2, a, b, c, d, out x, out y, out z, k, br );

            return new object[]{ retValue, x, y, z };
        }
    
        //------------------------------------------------------------------------------------------
        internal static int CurveIntersectionsWithPlane( SoldemexPointer curve2, double a, double b, double c, double d, double[] x, double[] y, double[] z, double[] k, double[] br )
        {
            double x_double, y_double, z_double;
            // x, y and z must each have at least one element. k and br keep their full lengths as
            // output buffers.
            int retValue = CurveIntersectionsWithPlane( curve2, a, b, c, d, out x_double, out y_double, out z_double, k, br );

            x[0] = x_double;
            y[0] = y_double;
            z[0] = z_double;

            return retValue;
        }
        

        //------------------------------------------------------------------------------------------
        internal static object[] FitCircleTo3Points( double[] x, double[] y )
        {
            double xc, yc, r;
            int ier;
            // ier is boxed as an int at the end, after the three doubles, so the result is { xc,
            // yc, r, ier }.
            FitCircleTo3Points( x, y, out xc, out yc, out r, out ier );

            return new object[]{ xc, yc, r, ier };
        }
    
        //------------------------------------------------------------------------------------------
        internal static void FitCircleTo3Points( double[] x, double[] y, double[] xc, double[] yc, double[] r, int[] ier )
        {
            double xc_double, yc_double, r_double;
            int ier_double;
            // ier_double holds an int despite its name. It goes into ier[0], which is an int
            // array.
            FitCircleTo3Points( x, y, out xc_double, out yc_double, out r_double, out ier_double );

            xc[0] = xc_double;
            yc[0] = yc_double;
            r[0] = r_double;
            ier[0] = ier_double;
        }
        

        //------------------------------------------------------------------------------------------
        internal static int GetPartsCurvature( double[] up, double[] vp, int np, double[] ki, int[] ti, int[] ts, int ms, double ktol, double tol )
        {
            int ns;
            // Returns the out count ns. ki, ti and ts still work as the in-place arrays of the
            // core overload.
            GetPartsCurvature( up, vp, np, ki, ti, ts, ms, out ns, ktol, tol );

            return ns;
        }
    
        //------------------------------------------------------------------------------------------
        internal static void GetPartsCurvature( double[] up, double[] vp, int np, double[] ki, int[] ti, int[] ts, int ms, int[] ns, double ktol, double tol )
        {
            int ns_double;
            GetPartsCurvature( up, vp, np, ki, ti, ts, ms, out ns_double, ktol, tol );

            // Only ns[0] is set, and only when the core call did not throw.
            ns[0] = ns_double;
        }
        

        //------------------------------------------------------------------------------------------
        internal static int GetOverlappingParts( SoldemexPointer c1, SoldemexPointer c2, int ornt, double[] ks, double[] ke, int nmax, double tol )
        {
            int n;
            // Returns n, while ks and ke are filled in place by the core overload.
            GetOverlappingParts( c1, c2, ornt, ks, ke, out n, nmax, tol );

            return n;
        }
    
        //------------------------------------------------------------------------------------------
        internal static void GetOverlappingParts( SoldemexPointer c1, SoldemexPointer c2, int ornt, double[] ks, double[] ke, int[] n, int nmax, double tol )
        {
            int n_double;
            GetOverlappingParts( c1, c2, ornt, ks, ke, out n_double, nmax, tol );

            // n must have at least one element for this assignment.
            n[0] = n_double;
        }
        

        //------------------------------------------------------------------------------------------
        internal static object[] ParallelTranslation2( double u, double v, int n, double d, int c )
        {
            // u, v and n are this method's own value copies. After the ref call they hold the
            // updated values, returned as { u, v, n } with n boxed as int.
            ParallelTranslation2( ref u, ref v, ref n, d, c );

            return new object[]{ u, v, n };
        }
    
        //------------------------------------------------------------------------------------------
        internal static void ParallelTranslation2( double[] u, double[] v, int[] n, double d, int c )
        {
            // Reads element 0 of each array as input, so these arrays act as both input and
            // output.
            double u_double = u[0];
            double v_double = v[0];
            int n_double = n[0];
            ParallelTranslation2( ref u_double, ref v_double, ref n_double, d, c );

            // Writes the possibly updated values back into element 0. When the core call throws,
            // these lines are skipped and the arrays keep their old values.
            u[0] = u_double;
            v[0] = v_double;
            n[0] = n_double;
        }
        
        
        //------------------------------------------------------------------------------------------
        internal static int GetVectorCompressed( double[] v )
        {
            int iv;
            // Returns iv directly. v is only an input, as in the core overload.
            GetVectorCompressed( v, out iv );

            return iv;
        }
    
        //------------------------------------------------------------------------------------------
        internal static void GetVectorCompressed( double[] v, int[] iv )
        {
            int iv_double;
            GetVectorCompressed( v, out iv_double );

            // iv must have at least one element. Only iv[0] is set, after a successful call.
            iv[0] = iv_double;
        }
    }
}
