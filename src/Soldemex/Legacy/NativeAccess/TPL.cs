namespace Soldemex.Legacy.NativeAccess
{
	using System;
	using GartaVia.Geometry;
	
    using NPointer = Soldemex.Legacy.SoldemexPointer;
	
	/// <summary>
	/// Static wrappers that route most topology list operations through the service function
	/// dispatcher under service ID 54, and a few directly through the native wrapper.
	/// </summary>
	public class TPL
	{
        /// <summary>
        /// Service identifier passed to every InvokePlain call in this class; TPLExt uses the same
        /// value.
        /// </summary>
        public const int ID = 54;
		/// <summary> Wraps tplmak function.
		/// <P>
		/// Topology list is created. Same as topology input order.
		/// </summary>
		/// <param name="name">Name of topology list.</param>
		/// <param name="nset">Number of node sets per topology task.</param>
		/// <param name="tdescr">Topology description.</param>
		/// <param name="tol">Tolerance.</param>
		/// <param name="opt">Option values.</param>
		public static void  Init(System.String name, long nset, long tdescr, double tol, System.String opt)
		{
			// Arguments are passed positionally in an object array, so their order must match what
			// the INIT service expects.
			ServiceFunctionUtil.InvokePlain(ID, "INIT", new object[]{name, nset, tdescr, tol, opt});
		}
		
		/// <summary> Wraps tpl_cre function.
		/// <P>
		/// For each instance of steel objects of the specified type a topology is created. 
		/// All topologies are connected to the specified topology node set. 
		/// If a steel object is not connected to an existing topology based on the connection specifier, its 
		/// topology node set is added to the end of the old node set. When optional field is set to TRUE, a topology is created
		/// for the indexed record of the specified type.
		/// </summary>
		/// <param name="name">Name of topology list.</param>
		/// <param name="type">Specifies the type of the steel objects for which the
		/// topologies are to be created. type, for example BEAM, INFTY, MASS, PLATE, TERMIN or SURP.</param>
		/// <param name="list"> If list is omitted, then all existing topology nodes are used.</param>
		/// <param name="tdescr"> Topology description containing requested topology data.</param>
		/// <param name="opt"> Option keywords "BVEC" or "STOID"</param>
		/// <example>GEO://TID
		/// 
		/// Upon return a list of topology identifiers rests in list. A new node set is 
		/// added if steel object did not connect to any of the previously defined topologies.</example>
		public static void  Fromst(System.String name, System.String type, long list, long tdescr, System.String opt)
		{
			ServiceFunctionUtil.InvokePlain(ID, "FROMST", new object[]{name, type, list, tdescr, opt});
		}
		
		/// <summary> Wraps tplfst function.
		/// <P>
		/// The topology list and the element list are updated according to the input feature identifiers. 
		/// If the optional field is not set to TRUE, the feature identifiers of an element connect to the 
		/// topology that is defined by the feature identifiers connecting to the element's first surface. 
		/// If the optional field is set to TRUE, a new topology is created for every element.
		/// </summary>
		/// <param name="name">Name of topology list.</param>
		/// <param name="fname">Name of feature list. </param>
		/// <param name="tdescr">Topology description. A list of topological data to
		/// return.</param>
		/// <param name="opt">Option keywords "TRUE".</param>
		public static void Add(System.String name, System.String fname, long tdescr, System.String opt)
		{
			ServiceFunctionUtil.InvokePlain(ID, "ADD", new object[]{name, fname, tdescr, opt});
		}
		
		/// <summary> Wraps tplael function.
		/// <P>
		/// The topology list and the element list are updated according to the input feature identifiers. 
		/// If specified, the initial feature filter match the target topologies. The element filter selects
		/// the elements to be returned in the element list.</summary>
		/// <param name="ifilter">Feature list filter string.</param>
		/// <param name="efilter">Element list filter string</param>
		/// <param name="tdescr">Topology description. A list of topological data to
		/// return.</param>
		/// <param name="edescr">Element description.</param>
		/// <param name="opt">Option keywords. If "NEWEDESCR", creates new element description.</param>
		public static long Elements(long tdescr, System.String ifilter, System.String efilter, long edescr, System.String opt)
		{
			// The native call writes the resulting list reference into this one-element array,
			// which serves as an out parameter.
			long[] list = new long[1];
			int[] count = new int[1];
			{
				// Only the current value of count, always zero here, is passed; the array itself
				// is not handed over, so nothing can be written back into it.
				TPLWrapper.TplElements((NPointer)tdescr, ifilter, efilter, edescr, list, count[0], opt);
			}
			return list[0];
		}
		
		/// <summary> Wraps tplobl function.
		/// <P>
		/// List the objects connected to existing topology. The original list is extended with the 
		/// other objects in the new stactical model.</summary>
		/// <param name="filter">Filter expression to filter the connection list.</param>
		/// <param name="tdescr"> Topology description.</param>
		/// <param name="list"> List of topologies; all existing topologies are used if
		/// omitted. </param>
		/// <param name="opt">Option keywords. Not used.</param>
        /// <returns>Number of added objects.</returns>
		public static int Objects(long tdescr, System.String filter, long list, System.String opt)
		{
		    // The dispatcher returns a boxed double, so it is unboxed as double first and then
		    // truncated to int; a direct cast of the boxed object to int would throw an
		    // InvalidCastException.
		    return (int) (double) ServiceFunctionUtil.InvokePlain(ID, "OBJECTS", new object[] { tdescr, filter, list, opt });
		}
		
		/// <summary> Wraps tplfea function.
		/// <P>
		/// List the features connected to existing topology.</summary>
		/// <param name="filter">Filter expression to filter the connection list.</param>
		/// <param name="tdescr"> Topology description.</param>
        /// <param name="slist"> List of topologies; all existing topologies are used if
        /// omitted. </param>
		/// <param name="ind">
		/// &gt; 0 direct connections only
		/// </param>
		/// <param name="flist">Optional feature list to add results to.</param>
		/// <param name="opt">Option keywords. Not used.</param> 	
        /// <returns>Number of elements in the final list.</returns>
		public static int Features(long tdescr, long slist, double ind, System.String filter, long flist, System.String opt)
		{
		    return (int) (double) ServiceFunctionUtil.InvokePlain(ID, "FEATURES", new object[] { tdescr, slist, ind, filter, flist, opt });
		}
		
		/// <summary>
		/// Select from topology list.
		/// <p>
		/// Subset of the existing topology list is selected.</summary>
		/// <param name="tdescr">Topology description.</param>
		/// <param name="sel">Selection key words. In current version ALL is implemented, other possibilities are INSIDE, OUTSIDE and INTERSECTS
		/// </param>
        /// <param name="slist"> List of topologies; all existing topologies are used if
        /// omitted. </param>
		/// <param name="opt">Option keywords. Not used.</param>
        /// <returns>Number of elements in the output list.</returns>
		public static int Select(long tdescr, System.String sel, long slist, System.String opt)
		{
            // Unlike most methods here, this one calls the native wrapper directly and returns its
            // int result without any unboxing.
            return TPLWrapper.Select((NPointer)tdescr, sel, (NPointer)slist, opt);
		}
		
		/// <summary> Wraps tplcnc function.
		/// <P>
		/// List the topologies connected to existing topologies. The original list is extended with the other
		/// topologies in the new stactical model.</summary>
		/// <param name="filter">Filter expression to filter the connection list.</param>
		/// <param name="tdescr"> Topology description.</param>
        /// <param name="slist"> List of topologies; all existing topologies are used if
        /// omitted. </param>
		/// <param name="ind">
		/// &gt; 0 direct connections only
		/// </param>
		/// <param name="rlist">Optional connected topology list to add results to. By default all existing connected topologies.</param>
		/// <param name="opt">Option keywords. Not used.</param>
        /// <returns>Number of elements in the final list.</returns>
		public static int Connected(long tdescr, long slist, double ind, System.String filter, long rlist, System.String opt)
		{
		    return (int) (double) ServiceFunctionUtil.InvokePlain(ID, "CONNECTED", new object[] { tdescr, slist, ind, filter, rlist, opt });
		}
		
		/// <summary> Wraps tplconn function.
		/// <P>
		/// Calculates two connection lists IJ00 and IJ01 to topology list NAME according to 
		/// the connection specifier SPEC and the radial buffer BNR. If NNAME is omitted, the function checks connections
		/// withing set NAME, otherwise only between topologies in sets NAME and NNAME. All found connections are returned in 
		/// these two topology lists.
		/// </summary>
		/// <param name="name">Name of topology list.</param>
		/// <param name="set">Topology list or set of topologies in topology list.</param>
		/// <param name="list">List of connections, [NAME]_IJ00 and [NAME]_IJ01 are default values.</param>
		/// <param name="spec">Search rules. A combination of keywords "PT", "NODE", "LIST", "FIND", "END", "EXT"</param>
		/// <param name="bnr">Radial search distance.</param>
		/// <param name="work">List of records to be used to store the actual findings. This list is not used by the caller.</param>		
		/// <param name="opt">Option keywords. Not used.</param>
        /// <returns>Number of added connections.</returns>
		public static int Connections(System.String name, System.String set, long list, long spec, double bnr, long work, System.String opt)
		{
            return (int)(double) ServiceFunctionUtil.InvokePlain(ID, "CONNECTIONS", new object[] { name, set, list, spec, bnr, work, opt });
		}
		
		/// <summary> Wraps tplcty function.
		/// <P>
		/// The connections IJ00 and IJ01 lists are created for topologies in NAME. 
		/// The connections can be either specified or anonymous implicit across dim-1 objects. 
		/// If NNAME is omitted, the function checks connections withing set NAME, otherwise only between 
		/// topologies in sets NAME and NNAME. 
		/// </summary>
		/// <param name="name">Name of topology list.</param>
		/// <param name="nname">Topology list or set of topologies in a topology list.</param>
		/// <param name="rec">Record name containing Specifier and BNR in input</param>
		/// <param name="work">Work list, same as for TPL.CONNECTIONS</param>
		/// <param name="opt">Not used</param>
        /// <returns>Number of added connections.</returns>
		public static int Conntype(System.String name, System.String nname, long rec, long work, System.String opt)
		{
		    return (int) (double) ServiceFunctionUtil.InvokePlain(ID, "CONNTYPE", new object[] { name, nname, rec, work, opt });
		}
		
		/// <summary> Wraps tpl_ske function.
		/// <P>
		/// Select from topology list.
		/// <p>
		/// Subset of the existing topology list is selected according to the filter expression.
		/// Two filter keywords are implemented: "DESCENDANT" and "ANCESTOR". Only one filter keyword can be given in one
		/// call. Keywords determine whether the search is performed for descendants or ancestors. If keyword is omitted, all
		/// topologies in list are taken to the output.
		/// </summary>
		/// <param name="tdescr">Topology description.</param>
        /// <param name="list"> List of topologies used as the input list. </param>
		/// <param name="filter">Filter expression to be used when selecting topologies. The filter expression textually referrs to exising attributes in the topology description.<example>Example: DESCENDANT DIR</example></param>
		/// <param name="slistr">Selected topologies to be added to the the result list</param>
		/// <param name="opt">Option keywords. May be "NEWLISTR" or "NONE". See TPLCreation.html
		/// for more information.</param>
        /// <returns>Number of elements in the final list.</returns>
		public static int Selecte(long tdescr, long list, System.String filter, long slistr, System.String opt)
		{
            return (int)(double) ServiceFunctionUtil.InvokePlain(ID, "SELECTE", new object[] { tdescr, list, filter, slistr, opt });
		}
		
		/// <summary> Wraps tpllen function.
		/// <P>
		/// Returns the lengths of beams or arc lengths of curves.<p>
		/// <em>NOTE:</em> it is the responsibility of the calling code to ensure that the topology descriptor
		/// and the list given as the argument only contain records for curves or only records
		/// for points and none for surfaces or volumes.
		/// </summary>
		/// <param name="tdescr">Topology description.</param>
        /// <param name="list">List of topologies for which the lengths are computed. </param>
		/// <param name="slistr"> Record or list to which the outputs are added. If empty,
		/// a REAL record named "LENGTHS" is created.
		/// </param>
		/// <param name="opt">Option keywords. Not used.</param>
		public static void Lengths(long tdescr, long list, long slistr, System.String opt)
		{
			TPLWrapper.Lengths((NPointer)tdescr, (NPointer)list, (NPointer)slistr, opt);
		}
		
		/// <summary> Wraps tplare function.
		/// <P>
		/// Calculates area and normal vector of a topology. Area is calculated only for topologies that are
		/// surface, slab or auxilliary geometry. For <em>area and normal</em>: if the topology defines many 
		/// triangles, the largest area triangle is selected. Consequently, the normal vector direction is obtained 
		/// from this triange.
		/// </summary>
		/// <param name="list">Topology to calculate the area and normal from.</param>
		/// <param name="tdescr">Topology description.</param>
		/// <param name="cgrec">Center of gravity. Note that this parameter is given as a pointer to a record. 
		/// See the Wrapper source for details.</param>
		/// <param name="opt">Option keywords. Not used.</param>
        /// <returns>Area.</returns>
		public static double Area(long tdescr, long list, long cgrec, System.String opt)
		{
			// TPLExt.Area returns three leading values followed by the area in element 3, so
			// center[3] is the return value below.
			double[] center = TPLExt.Area(tdescr, list, opt);
			// The three values go to elements 1, 2 and 3 of the record, whose elements are 1-based.
			DMWrapper.SetRealRecElement((NPointer)cgrec, 1, center[0]);
			DMWrapper.SetRealRecElement((NPointer)cgrec, 2, center[1]);
			DMWrapper.SetRealRecElement((NPointer)cgrec, 3, center[2]);
			return center[3];
		}
		
		/// <summary> Wraps tplcount function.
		/// <P>
		/// Counts the number of topologies in TPL list.</summary>
		/// <param name="slist">Input list of topologies.</param>
		/// <param name="sel">Selection, either POINT, CURVE, SURFACE or VOLUME.</param>
		/// <returns>Number of topologies satisfying the selection</returns>
		public static int Count(long slist, int sel)
		{
			// A one-element array acts as the out parameter for the native count.
			int[] count = new int[1];
			TPLWrapper.Count((NPointer)slist, count, sel);
			return count[0];
		}
	    
        /// <summary> 
        /// Wraps tplcoun function.<P> Counts the number of topologies in TPL list 
        /// that are connected to given the given set of other topologies.
        /// </summary>
        /// <param name="slist">Input list of topologies.</param>
        /// <param name="sel">Selection, either POINT, CURVE, SURFACE or VOLUME.</param>
        /// <param name="slist2">Input list of topologies to connect to.</param>
        /// <returns>Number of topologies satisfying the conditions</returns>
        public static int Count(long slist, double sel, long slist2)
        {
            // This overload takes the selection as a double and goes through the dispatcher, so
            // its boxed double result has to be unboxed before the cast to int.
            return (int)(double)ServiceFunctionUtil.InvokePlain(ID, "COUNT", new object[] { slist, sel, slist2 });
        }
		
		/// <summary> Wraps tplbb function.
		/// <P>
		/// Calculates xmin, ymin, zmin, xmax, ymax, zmax for the input topology(ies).
        /// </summary>
		/// <param name="tdescr">Topology description.</param>
		/// <param name="slist">Topology to calculate the bounding box for.</param>		
		/// <param name="ind">Option. 1, the bounding box is calculated for each topology separately, 
		/// 0, the total bounding box for the whole list.</param>
        /// <returns>The resulting array of the bounding box coordinates.</returns>
		public static double[] Bbox(long tdescr, long slist, int ind)
		{
			// The native call fills exactly six values in place; the array has to be allocated at
			// that size before the call.
			double[] bbox = new double[6];
			TPLWrapper.Bbox((NPointer)tdescr, (NPointer)slist, ind, bbox);
			return bbox;
		}
        
		/// <summary> Wraps tpleig function.
		/// <P>
		/// Finds the elements of a basic element that share the given topology(ies).</summary>
		/// <param name="tdescr">Topology description for the list SLIST.</param>
		/// <param name="edescr">Element description for the output list REC.</param>
		/// <param name="slist"> List or array of pointers to topologies that define
		/// the topology types to be searched.
		/// </param>
		/// <param name="ind"> Boolean variable. 1, search only direct neighbours; 0, search
		/// also neighbours of neighbours. </param>
		/// <param name="rec"> RECORD or LIST to which the list of elements is returned.</param>
		/// <param name="opt"> Option keywords. Not used.</param>
		public static int Neighbor(long tdescr, long edescr, long slist, double ind, long rec, System.String opt)
		{
		    return (int)(double) ServiceFunctionUtil.InvokePlain(ID, "NEIGHBOR", new object[] { tdescr, edescr, slist, ind, rec, opt });
		}
		
		/// <summary> Wraps tplfel function.
		/// <P>
		/// Searches for an element to which a 3D point belongs to when topologies are used as basis.</summary>
		/// <param name="tdescr">Topology description for two variables TDTRG and TDSRC.
		/// The first one is for target and second one source. In target topologies there are two
		/// attributes: TRX and TRY. In source topologies there must be defined only one attribute:
		/// SRX the type of which must be REAL DOUBLE.</param>
		/// <param name="edescr">Element Description. Contains the definitions of edata variables like the ed-surface coordinates.</param>
		/// <param name="ornt">Optionally 1 for NCORNER or 2 for NUNITRECT method. </param>
		/// <param name="point">3D reference point as a 3 element array, must be specified. (Z coordinate not used, must be 0).</param>
		/// <param name="opt">Options keyword. ANYWHERE (optional).</param>
        /// <returns>If one element found: 1, duplicate elements found: 2, no elements: 0.</returns>
		public static int FindElement(long tdescr, long edescr, int ornt, double[] point, System.String opt)
		{
			// The result follows the documented codes: 0 for none, 1 for one element, 2 for
			// duplicates.
			return TPLWrapper.FindElement((NPointer)tdescr, (NPointer)edescr, ornt, point, opt);
		}
		
		/// <summary> Wraps tplsid function.
		/// <P>
		/// Defines the sides of curves and segments at which another objects are connected to the
        /// topology.</summary>
		/// <param name="tdescr">Topology description. If list is not given, then all
		/// topologies from the description are returned.</param>
		/// <param name="slist"> A list of topologies to be used. If the list is not given
		/// all topologies are returned.
		/// </param>
		/// <param name="ornt"> Orintation, one of the following topology attribute keywords: 
		/// CURVE, SEGMENT, all other values for slist refer to the first keyword.</param>
		/// <param name="irec"> List or record to which the results are placed. The
		/// result is an array double that has 13 upon each STOID in the RELTO.
		/// <p/>
		/// The contents of resulting array:
        /// <ul type="disc">
		/// <li> ARR[0] = STOID</li>
		/// <li> ARR[1] = curve index</li>
		/// <li> ARR[2] = segment index</li>
		/// <li> ARR[3] = nil </li>
		/// <li> ARR[4] = nil </li>
		/// <li> ARR[5] = nil </li>
		/// <li> ARR[6] = STOID end </li>
		/// <li> ARR[7] = curve index </li>
		/// <li> ARR[8] = segment index </li>
		/// <li> ARR[9] = nil </li>
		/// <li> ARR[10] = nil </li>
		/// <li> ARR[11] = nil </li>
		/// <li> ARR[12] = nil </li>
        /// </ul>
        /// This sequence is repeated until all STOID endpoints are defined. Then they are divided
        /// by 13:
        /// <p/>
        /// <code>ARR[0]=ARR[0]/13</code>
        /// <p/>
        /// The index ARR[1] in the array given above gives the index of topology objects 
        /// given in the description TPDR.
		/// <p/>
		/// For example, the index ARR[0]=1 means that the first STOID specified in the
		/// topology description TPDR is the STOID of the topology connecting to
		/// the topology. It RELTO object is  present, it implies that the STOID specified
		/// in TPDR connects to already existing topology, otherwise ordinary node identifier
		/// NODID is returned. In a case the RELTO object connects to the topology, the
		/// contents of index ARR[1] gives its sequence number in the set of records of
		/// the type CURVE or SEGMENT as defined by the attributes ARR[2].
		/// <p/>
		/// </param>
		public static void  Sides(long tdescr, long slist, double ornt, long irec, System.String opt)
		{
			ServiceFunctionUtil.InvokePlain(ID, "SIDES", new object[]{tdescr, slist, ornt, irec, opt});
		}
		
		/// <summary> Wraps tplsti function.
		/// <P>
		/// Creates the topologies on the basis of the steel objects of specified type which should follow in
		/// the same order as in the corresponding element description TPLNIM. All geometry objects 
		/// of the steel object that are connected will appear in the same topology.
		/// </summary>
		/// <param name="name">Steel object name list created to ST module. Must be the
		/// same as in corresponding element description.</param>
		/// <param name="nname">If not given, all connections are evaluated between steel objects stated by name. If given, it is
		/// topology name which is used to specify the connection element.</param>
		/// <param name="type">Specifies the type of the steel objects as integer or keyword. 
		/// If given as integer, see TP manual</param>
		/// <param name="filter">Filter criteria. </param>
		/// <param name="tdescr"> Record description TPLNIM that includes topology type
		/// description.</param>
		/// <param name="tol">Tolerance.</param>
		/// <param name="opt">Option keyword "DEFTYPE"</param>
		public static void Fromsti(System.String name, System.String nname, System.String type, System.String filter, long tdescr, double tol, System.String opt)
		{
			ServiceFunctionUtil.InvokePlain(ID, "FROMSTI", new object[]{name, nname, type, filter, tdescr, tol, opt});
		}
		
		/// <summary> Wraps tplelt function.
		/// <P>
		/// Forms the element topologies where both, the ed - and tp - coordinates are given.<p>
		/// <P>
		/// After this function has been called the values for ed-data element coordinates
		/// need to be updated in the element description. This will be done by calling
		/// Soldemex.Legacy.NativeAccess.ED.update method.
		/// </summary>
		/// <param name="tdescr">Topology description for the list slist. There can be any TP attributes 
		/// and also the the following ED attributes:<ul type="disc"><li> EDI (Dim 3) parametric ip point</li><li> EDI_COMPLETE (BOOLEAN) Flag defining the actual
		/// dimension of edi</li><li> EDSURF (INT)</li>
		/// <li> EDSURF_COMPLETE Flag defining the actual dimension of edi</li></ul></param>
		/// <param name="edescr">Element description for the output list rec.</param>
		/// <param name="slist">List of topology identifiers.</param>
		/// <param name="ind">Element index</param>
		/// <param name="elist">Topology list. This is the output parameter and will contain a list
		/// of topologies for the element given by its index.</param>
		/// <param name="opt">Option keywords. Not used.</param>
        /// <returns>Number of added elements.</returns>
		public static int InclElement(long tdescr, long edescr, long slist, int ind, long elist, System.String opt)
		{
			return TPLWrapper.InclElement((NPointer)tdescr, (NPointer)edescr, (NPointer)slist, ind, (NPointer)elist, opt);
		}
		
		/// <summary> Wraps tplfse function.
		/// <P>
		/// Find matching segments from a set of given segments.</summary>
		/// <param name="tdescr">Topology description.</param>
		/// <param name="curve">Curve from which the polygon is created.</param>
		/// <param name="k1">Starting parametric coordinate on curve.</param>
		/// <param name="k2">Ending parametric coordinate on curve.</param>
		/// <param name="filter">Filter expression..</param>
		/// <param name="slist">List of topologies; from where to search, all known segments used if omitted</param>
		/// <param name="slistr">Result list, all known segments used if omitted</param>
		/// <param name="opt">Tolerance desription.</param>
		public static int FindSegment(long tdescr, long curve, double k1, double k2, System.String filter, long slist, long slistr, System.String opt)
		{
			// This is the only dispatcher result here cast straight to int from object; that cast
			// only succeeds if the boxed value really is an int.
			return (int) ServiceFunctionUtil.InvokePlain(ID, "FINDSEGMENT", new object[] { tdescr, curve, k1, k2, filter, slist, slistr, opt });
		}
		
		/// <summary> Wraps tplnor function.
		/// <P>
		/// Calculates normal wectors of the axis system of the given set of surfaces.</summary>
		/// <param name="tdescr">Topology description.</param>
		/// <param name="slist">Surface list.</param>
		/// <param name="vn">Resulting record or list in which normals are appended.</param>
        /// <returns>Number of elements in the final list.</returns>
		public static int Normal(long tdescr, long slist, long vn)
		{
		    return (int)(double) ServiceFunctionUtil.InvokePlain(ID, "NORMAL", new object[] { tdescr, slist, vn });
		}
		
		/// <summary> Wraps tpltol function.
		/// <P>
		/// <b>Relative</b></summary>
		/// <param name="type">NODE, CURVE, SURFACE or VOLUME.</param>
		/// <returns>Relative tolerance.</returns>
		public static double Tol(System.String type)
		{
		    // With one argument TOL reads the relative tolerance; the overloads below pass a value
		    // and optionally a description to set it.
		    return (double) ServiceFunctionUtil.InvokePlain(ID, "TOL", new object[] { type });
		}
		
        /// <summary> 
        /// Sets relative tolerance.
        /// </summary>
        /// <param name="type">NODE, CURVE, SURFACE or VOLUME.</param>
        /// <param name="tol">New tolerance value.</param>
        /// <returns>New relative tolerance.</returns>
        public static double Tol(System.String type, double tol)
        {
            return (double) ServiceFunctionUtil.InvokePlain(ID, "TOL", new object[] { type, tol });
        }
		
        /// <summary> 
        /// Sets absolute tolerance.
        /// </summary>
        /// <param name="type">NODE, CURVE, SURFACE or VOLUME.</param>
        /// <param name="tol">New tolerance value.</param>
        /// <param name="tdescr">Topology description to get assigned tolerance from.</param>
        /// <returns>New absolute tolerance.</returns>
		public static double Tol(System.String type, double tol, long tdescr)
		{
		    return (double) ServiceFunctionUtil.InvokePlain(ID, "TOL", new object[] { type, tol, tdescr });
		}
		
		/// <summary> Wraps tplcur function.
		/// <P>
		/// Creates a curve out of a segment.</summary>
		/// <param name="td">Topology description. Segment and curve should be defined.</param>
		/// <param name="slist"> A selected segment topology list . If empty, all known
		/// segments used.
		/// </param>
		/// <param name="ind">Index in slist. </param>
        /// <param name="descr">ID of topology reference
        /// </param>
		/// <param name="opt">Optional. Not used.</param>
        /// <returns>Number of added curves.</returns>
		public static int Curve(long td, long slist, int ind, long descr, System.String opt)
		{
			// The description reference is negated before it is passed, which is the same
			// convention used for the curve output in TPLExt.
			return TPLWrapper.GetCurveFromSegment((NPointer)td, (NPointer)slist, ind, "", (NPointer)(-descr), 0, opt);
		}
		
        /// <summary> 
        /// Wraps tplcnl function.<P> 
        /// Creates the polyline called NAME repersenting the linear connections between the parents and children defined by 
        /// nodes NNAME of the input topologies called RNAME. NAME and NNAME must tokens of the same description. After 
        /// calling this function a modelview of the polyline can be viewed in the model.
        /// </summary>
		/// <param name="name">Output polyline name.</param>
		/// <param name="nname">Topology node set name, for example NODE.</param>
		/// <param name="rname">Input topology name.</param>
		/// <param name="opt">Option keywords. Not used.</param>
        /// <returns>Number of added polylines.</returns>		
		public static int Connline(System.String name, System.String nname, System.String rname, System.String opt)
		{
		    return (int)(double)ServiceFunctionUtil.InvokePlain(ID, "CONNLINE", new object[] { name, nname, rname, opt });
		}
		
		/// <summary>
		/// Wraps TPLSUR function.<p/>
		/// Calculates the reference surface from the curvature centers of the input beams INPUT SURFACELIST SLIST. 
		/// </summary>
		/// <param name="td">Topology description. Surface topology:</param>
		/// <param name="slist">list of beams</param>
		/// <param name="rname">Name of output surface topology list</param>
		/// <param name="opt">Not used</param>
		/// <returns>Number of added surfaces.</returns>
		public static int Surface(long td, long slist, System.String rname, System.String opt)
		{
		    return (int)(double)ServiceFunctionUtil.InvokePlain(ID, "SURFACE", new object[] { td, slist, rname, opt });
		}
		
        /// <summary>
        /// Converts given topology type to another type.<p/><b>Note</b>: Supports only conversion from
        /// points/nodes to curves.
        /// </summary>
        /// <code>
        /// Topology types that are supported:
        /// 1= point
        /// 2= circ. arc
        /// 3= conic
        /// 4= linearc
        /// 5= curve
        /// 6= line
        /// 7= triangle
        /// 8= boundaried
        /// 9= surface
        /// 10= segment
        /// </code>
        /// <param name="td">Topology description.</param>
        /// <param name="slist">List of topologies to convert. Only topologies given in this list
        /// will be converted. If list is empty, all topologies in the
        /// topology description are converted.
		/// </param>
        /// <param name="result">Resulting record or list holding the converted topologies.</param>
        /// <param name="opt">Option "ALLTYPES" or type of topology or "NODE". Not used.</param>
        /// <returns>Number of topologies in the list.</returns>
        public static int Convert(long td, long slist, long result, System.String opt)
        {
            return (int)(double)ServiceFunctionUtil.InvokePlain(ID, "CONVERT", new object[] { td, slist, result, opt });
        }

        /// <summary>
        /// Returns the direction of element boundary as a constant.
        /// </summary>
        /// <param name="td">Ref number of topology description.</param>
        /// <param name="slist">List of pointers to track the direction of, if NONE, all used.</param>
        /// <param name="ornt">Orientation of surface.</param>
        /// <returns>Direction constant.</returns>
        public static int DirectionOfBoundary(long td, long slist, System.String ornt)
        {
            // Delegates to the SB wrapper rather than to the topology list service.
            return SBWrapper.DirectionOfElementBoundary((NPointer)td, (NPointer)slist, ornt);
        }
	}
}
