namespace Soldemex.Legacy.NativeAccess
{
	using System;
	using GartaVia.Geometry;
	using Soldemex.Legacy.NativeAccess;
	
	using _Plane = GartaVia.Geometry.Plane;
	using NCurve = GartaVia.Geometry.Legacy.NCurve;
	using GeomConverter = GartaVia.Geometry.Legacy.GeomConverter;
	
	using NPointer = Soldemex.Legacy.SoldemexPointer;
    using C5;
	
	/// <summary>
	/// Higher-level helpers over the topology list native calls that manage temporary descriptions
	/// and convert results into managed arrays, points and curves.
	/// </summary>
	public class TPLExt
	{
		private TPLExt()
		{
		}
		
        /// <summary>
        /// Same service identifier as TPL.
        /// </summary>
        public const int ID = 54;
		/// <summary> Method wraps tpldqr. If the element description does not have a record named 'plate'
		/// or it is of wrong type, SoldemexNativeException is thrown.
		/// <P>
		/// This information describes how the elements are divided into plates.</summary>
		/// <param name="ed">Element description.</param>
		/// <param name="stid">Will be splitted into plates. Contains the object type id list</param>
		/// <returns> Element ids of the plates. If plate ids not set returns empty list.</returns>
		public static int[] GetElementsByPlate(long ed, System.String stid)
		{
			// The temporary description owns the result record and is removed in the finally
			// block, so the values are read out before it disappears.
			NDescription descr = NDescription.Create();
			try 
			{
				NIntegerRecord rec = descr.CreateInt32Record();
				int status = TPLWrapper.GetElementsByPlate((NPointer)ed, stid, rec.SoldemexPointer, "");
				// A negative status means the plate record is missing or has the wrong type.
				if (status < 0) throw new SoldemexNativeException("plate record missing from element description");
				return rec.Values;
			}
			finally 
			{
				descr.Remove();	
			}
		}
		
		/// <summary> The resulting curve is in local ip-coordinate system.
		/// <P>
		/// Method creates a curve description named by 'sectionName'.
		/// <P>
		/// Finds a closed curve that is the section of the element defined by 'td' and 'slist' 
		/// by the plane defined by 'plane'.<p/> 
		/// If the specific element is not found, null is returned.
		/// </summary>
		/// <param name="td">Defines the element topology.</param>
		/// <param name="slist">Topology list.</param>
		/// <param name="plane">Plane.</param>
		/// <param name="sectionName">To set attribute of section</param>
		/// <returns>The resulting curve.</returns>
        public static ICurve GetNamedSectionByPlane(long td, long slist, _Plane plane, String sectionName)
        {
            // A named curve description is created, and ownership passes to the private overload,
            // which removes it on failure.
            NDescription curve = NDescription.CreateCurveDescription(sectionName);
            return GetSectionByPlane(td, slist, plane, curve);
        }

        /// <see cref="TPLExt.GetNamedSectionByPlane"/>
        public static ICurve GetSectionByPlane(long td, long slist, _Plane plane)
		{      
			NDescription curve = NDescription.Create();
            return GetSectionByPlane(td, slist, plane, curve);
		}
		
        /// <summary>
        /// Owns the curve description: it is returned wrapped in an NCurve on success and removed
        /// on a null return or an exception.
        /// </summary>
        private static ICurve GetSectionByPlane(long td, long slist, _Plane plane, NDescription curve)
        {
            NDescription parameters = NDescription.Create();
            try
            {
                NDoubleRecord planePar = parameters.CreateDoubleRecord();
                double[] pl = GeomConverter.GetArr4_2(plane);
                // The plane is normalised so that d is not negative, which gives the first attempt
                // a fixed orientation. For example, (0,0,-1,-5) becomes (0,0,1,5).
                if (pl[3] < 0)
                {
                    pl[0] = -1.0 * pl[0];
                    pl[1] = -1.0 * pl[1];
                    pl[2] = -1.0 * pl[2];
                    pl[3] = -1.0 * pl[3];
                }
                planePar.Add(pl);
                // The negated curve pointer is the convention used here for passing the output
                // curve description.
                int ok = TPLWrapper.Section((NPointer)td, (NPointer)slist, planePar.SoldemexPointer, 0.0, "", (NPointer)(-(long)curve.SoldemexPointer), "");
                if (ok == 0)
                {
                    // If the first attempt finds no section, the call is retried once with the
                    // plane normal reversed, using a fresh parameter record.
                    planePar = parameters.CreateDoubleRecord();
                    pl[0] = -1.0 * pl[0];
                    pl[1] = -1.0 * pl[1];
                    pl[2] = -1.0 * pl[2];
                    pl[3] = -1.0 * pl[3];
                    planePar.Add(pl);
                    ok = TPLWrapper.Section((NPointer)td, (NPointer)slist, planePar.SoldemexPointer, 0.0, "", (NPointer)(-(long)curve.SoldemexPointer), "");
                }
                if (ok == 0)
                {
                    // When both orientations fail, the curve description is removed so no orphan
                    // remains and null is returned.
                    curve.Remove();
                    return null;
                }

                return new NCurve((long)curve.SoldemexPointer);
            }
            catch (SystemException e)
            {
                curve.Remove();
                // Rethrowing with throw e resets the stack trace of the original exception.
                throw e;
            }
            finally
            {
                // The plane parameter description is always removed, whether the call returns
                // normally or throws.
                parameters.Remove();
            }
        }
        /// <summary> Method creates an unnamed curve description for the section.<p/>
        /// Curve is in the global coordinate system.
        /// </summary>
        /// <param name="td">Topology description.</param>
        /// <param name="slist">Topology list.</param>
        /// <param name="mainObjectSection">Cutting section.</param>
        /// <returns>Matching section.</returns>
        public static ICurve GetSectionByLimitingMainObjectSection(long td, long slist, ICurve mainObjectSection)
		{
			NDescription curve = NDescription.Create();
            return GetSectionLimitingMainSection(td, slist, mainObjectSection, curve);
		}
		
		/// <summary> Method creates a curve description named by 'name'.</summary>
		/// <param name="td">Topology description.</param>
		/// <param name="slist">Topology list.</param>
		/// <param name="mainObjectSection">Cutting section. The resulting section will be limited by this curve.</param>
		/// <param name="name">The desription for section.</param>
		/// <returns>The matching section defined by name.</returns>
        public static ICurve GetNamedSectionLimitingMainSection(long td, long slist, ICurve mainObjectSection, String name)
		{
			NDescription curve = NDescription.CreateCurveDescription(name);
            return GetSectionLimitingMainSection(td, slist, mainObjectSection, curve);
		}
		
        private static ICurve GetSectionLimitingMainSection(long td, long slist, ICurve mainObjectSection, NDescription curve) 
        {
            // The cast requires an NCurve; any other ICurve implementation throws an
            // InvalidCastException.
            long h = ((NCurve)mainObjectSection).Handle;
            
            // The handle of the limiting curve is passed negated, in the same way as the output
            // curve.
            int ok = TPLWrapper.Section((NPointer)td, (NPointer)slist, (NPointer)(-h), 0.0, "", (NPointer)(-(long)curve.SoldemexPointer), "");

            // Unlike the plane variant, this variant makes no retry and has no cleanup if an
            // exception is thrown.
            if (ok == 0)
            {
                curve.Remove();
                return null;
            }

            return new NCurve((long)curve.SoldemexPointer);
        }

        /// <summary> Wraps TPLNOR. TPL must exist in memory.
        /// <P>
        /// Method gives a normal of an element defined in the TPL. Method returns
        /// 4 doubles in an array. First three are a, b and c in the normal vector
        /// equation (a*x + b*y + c*z) = d and the fourth is the actual d value. 
        /// The output array is filled only when the call succeeds.</summary>
		/// <param name="topologyDescription">Defines the element topology. Element must be a solid so that 
		/// the normal vector calculation is possible.</param>
		/// <param name="segmentList">Topology list.</param>
		/// <param name="opt">Option keywords, not used.</param>
		/// <param name="output">Array containing the normal, must be of size 4 (double).</param>
		/// <returns>0 if everything went well, otherwise an external system or
		/// internal program error code.</returns>
        public static int Normal(long topologyDescription, long segmentList, System.String opt, double[] output)
        {
            double[] normala = new double[1];
            double[] normalb = new double[1];
            double[] normalc = new double[1];
            double[] normald = new double[1];
            int[] rc = new int[1];

            // Each coefficient is returned through its own one-element out array.
            TPLWrapper.NormalOfElement((NPointer)topologyDescription, (NPointer)segmentList, normala, normalb, normalc, normald, opt, rc);

            // Assing output parameters
            if (rc[0] == 0)
            {
                output[0] = normala[0];
                output[1] = normalb[0];
                output[2] = normalc[0];
                output[3] = normald[0];
            }

            return rc[0];
        }
		
        /// <summary> Wraps tplare function.
        /// <P>
        /// Calculates area and normal vector of a topology. Area is calculated only for topologies that are
        /// surface, slab or auxilliary geometry. For <em>area and normal</em>: if the topology defines many 
        /// triangles, the largest area triangle is selected. Consequently, the normal vector direction is obtained 
        /// from this triange.
        /// </summary>
        /// <param name="topologyDescription">Topology description.</param>
        /// <param name="segmentList">Topology to calculate the area and normal from.</param>
        /// <param name="opt">Option keywords. Not used.</param>
        /// <returns>
        /// Resulting array as follows:
        /// <p/>
        /// ARR[0]=normal vector a coefficient<p/>
        /// ARR[1]=normal vector b coefficient<p/>
        /// ARR[2]=normal vector c coefficient<p/>
        /// ARR[3]=area<p/>
        /// </returns>
        public static double[] Area(long topologyDescription, long segmentList, System.String opt)
        {
            double[] area = new double[1];
            double[] normalAndCenter = new double[4];

            // Only the first three slots are filled by the native call; slot 3 is then overwritten
            // with the area.
            TPLWrapper.Tpl_area((NPointer)topologyDescription, (NPointer)segmentList, area, normalAndCenter, opt);
            normalAndCenter[3] = area[0];
            return normalAndCenter;
        }

        /// <summary> Wraps tplare function.
        /// <P>
        /// Calculate the area of a plate in the point. Option 1 is to to calculate the area of plate for
        /// the one index position at a time. Option 0 is too calculate the area for all given form the 
        /// edesc.
        /// <p/>
        /// area2 does not take into considerations any rotation either along x or y-axis.
        /// </summary>
        /// <param name="td">Topology description.</param>
        /// <param name="ed"> Edesc. element description. Element pointers in the edesc.
        /// must be within given index range. If by is 0 then not used.</param>
        /// <param name="ind">Option 0 or 1.</param>
        /// <param name="ptol">Tolerance for accepting the point</param>
        /// <param name="dtol">Tolerance for calculating gridlines for tringular quadrangle
        /// calculations.</param>
        /// <param name="atol">Tolerance for the point offset.</param>
        /// <param name="rtol">Tolerance for point offsets both along x and y axis. </param>
        /// <param name="opt">keyword for coordiante system, "global" or "element" (default)</param>
        /// <returns>
        /// ARR[0..2] = values returned by the native call<br/>
        /// ARR[3] = Surface area
        /// </returns>
        public static double[] Area(long td, long ed, int ind, double ptol, double dtol, double atol, double rtol, System.String opt)
        {
            double[] area = new double[1];
            double[] normalAndCenter = new double[4];

            // The element description is passed before the topology description, the reverse of
            // this method's own parameter order.
            TPLWrapper.Tpl_area2((NPointer)ed, (NPointer)td, ind, area, normalAndCenter, ptol, dtol, atol, rtol, opt);

            normalAndCenter[3] = area[0];
            return normalAndCenter;
        }

        /// <summary> This method wraps tplbbe</summary>
        /// <param name="edesc">Element description.</param>
        /// <param name="ind">Index.</param>
        /// <returns>Bouding box of an element: x min, x max, y min, y max, z min, z max</returns>
		public static double[] BboxFromED(long edesc, int ind)
		{
			double[] c = new double[6];
            TPLWrapper.GetBBoxFromED((NPointer)edesc, ind, c);
            return c;
        }
        /// <summary> This method wraps tplnod</summary>
        /// <param name="tdescr">Topology description.</param>
        /// <param name="slist">Topology list.</param>
        /// <param name="ind">
        /// </param>
        /// <param name="opt">
        /// </param>
        /// <returns>Point</returns>
        public static Point3D Node(long tdescr, long slist, int ind, System.String opt)
        {
            double[] x = new double[1];
            double[] y = new double[1];
            double[] z = new double[1];
            TPLWrapper.Node((NPointer)tdescr, (NPointer)slist, ind, x, y, z, opt);
            return new Point3D(x[0], y[0], z[0]);
        }
        
        /// <summary> Based on criterias defined in filter selects structural members from storage and 
        /// creates topologies.
        /// <p>
        /// Wraps tplfst function.
        /// <p>
        /// Defines the type of the steel objects of off-line geometry as selected by some function, 
        /// for example "TSK_IS_A_SUB:BEAM".
        /// <p>
        /// Attributes of cross section or material in the form of a closed parenthesis
        /// list OR geometry logical
        /// </summary>
        /// <param name="name">Topology name, variable name of TPL.</param>
        /// <param name="td">Defines the type of geometry.</param>
        /// <param name="type">Specifies the type of the steel objects as integer or keyword. 
		/// If given as integer, see TP manual. Type, for example XS-ANGLE.
        /// </param>
        /// <param name="criteria">Attributes of cross section or material in the form of a closed parenthesis list OR geometry logical</param>
        /// <param name="opt">Option keyword "DEFTYPE" or "GIVETYPE"</param>
        public static void Fromst(System.String name, long td, System.String type, System.String criteria, System.String opt)
        {
            // A non-empty criteria string first selects steel objects into a temporary string
            // record; otherwise 0 is passed as the list so that all objects are used.
            if (criteria != null && criteria.Length > 0)
            {
                double[] box = new double[6];

                NDescription list = NDescription.Create();
                try
                {
                    NStringRecord rec = list.CreateStringRecord();
                    STWrapper.SelectSteelObjects(name, "", (NPointer)0L, criteria, (NPointer)0L, type, box, 0, 0.0, rec.SoldemexPointer, "");
                    // This runs inside try because the record lives in the temporary description
                    // removed in finally.
                    TPL.Fromst(name, type, (long)rec.SoldemexPointer, td, opt);
                }
                finally
                {
                    list.Remove();
                }
            }
            else
            {
                TPL.Fromst(name, type, 0, td, opt);
            }
        }
		
        /// <summary>
        /// Performs 'preparation' for reading topology information from DB by using TPLPRE.
        /// </summary>
        /// <param name="td">Topology description to be prepared</param>
        /// <seealso cref="TPLExt.PrepareEDFromDb"/>
		public static void PrepareTDFromDb(long td)
		{
            // A zero element description means only the topology side is prepared.
            TPLWrapper.PrepareTplFromDb((NPointer)td, (NPointer)0L);
        }
        /// <summary>
        /// Performs 'preparation' for reading topology to element information from database by using TPLPRE.
        /// </summary>
        /// <param name="td">The topology desription to be prepared.</param>
        /// <param name="ed">The element description to be prepared.</param>
        /// <seealso cref="TPLExt.PrepareTDFromDb"/>
        public static void PrepareEDFromDb(long td, long ed)
        {
            TPLWrapper.PrepareTplFromDb((NPointer)td, (NPointer)ed);
        }
    }
}
