using System;
using System.IO;
using C5;
using C5.Utils;
using GartaVia.Geometry;
using GartaVia.Geometry.Legacy;
using GartaVia.Project;
using GartaVia.Topology;
using GartaVia.Topology.Legacy;
using Soldemex.Legacy;
using Soldemex.TableProcessing.Legacy;
using NativeAccess=Soldemex.Legacy.NativeAccess;
using Soldemex.Util;

namespace GartaVia.Steel.Legacy
{

	public class NMainObject : NSteelObject, IMainObject 
	{
		// Minimum area to accept seam boundpanel/stiffenerboundpanel
		private const System.Double PANEL_MIN_AREA = 2e-4;

		// Record number of plate data in the seam boundpanel description
		private const System.Int32 PLATE_RECORD_NUMBER = 1668;

		// Tolerance for knuckle search
		private const int KNUCKLE_TOLERANCE = 6;

		// -------------------------------------------------------------
		// Element Description prefixes
		// -------------------------------------------------------------
		private const System.String PREFIX_SEAMS = "ELEM*SEAMS_";
		
		private const System.String PREFIX_STIFS = "ELEM*STIFS_";
		
		private const System.String PREFIX_SUBPLATE = "ELEM*SUBP_";
		
		private const System.String PREFIX_NEIGHBOUR = "ELEM*NEIGH_";
		
		// mainobject name
		private readonly System.String _name;

		// mainobject index
		private System.Int32 _index;

		// plate map (stid - plate pair)
		private C5.IDictionary<System.String, IPlate>  _plateMap;

		// stiffener map (stid - stiffener pair)
		private C5.IDictionary<System.String, IStiffener>  _stiffenerMap;

		// stiffener boundpanel map (element id - stiffener boundpanel pair)
		//
		private C5.IDictionary<System.String, IStiffenerBoundPanel>  _stifBoundPanelMap;

		// neighbour boundpanel map (element id - neighbourboundpanel pair)
		//
		private C5.IDictionary<System.String, INeighbourBoundPanel>  _neighbourBoundPanelMap;

		// opening map
		private C5.IDictionary<System.String, IOpening>  _openingMap;

		// topology
		private NTopology _topology;

		// Subplate element entity
		private NElementCollection _subplateED;

		// Neighbour element entity
		private NElementCollection _neighbourED;

		// Seam element entity
		private NElementCollection _seamED;

		// Stiffener element entity
		private NElementCollection _stiffenerED;

		// principalCurveMap
		//
		private C5.IDictionary<LongArrayKey, ICurve>  _principalCurveMap;

		// plateMapping element stored mapping between MOST panel index and plate stid
		// MOST panel index starts from 1
		//
		private C5.IDictionary<System.Nullable<System.Int32>, System.String>  _panelPlateMapping;

		// public methods

		// interface methods

		/// <summary>
		/// Gets stiffener boundpanels of mainobject that intersects with plane.
		/// </summary>
		/// <param name="plane">
		/// </param>
		/// <returns>Returns the list stiffener boundpanels crossing with plane. If nothing intersects,
		/// returns empty list.</returns>
		public virtual IList<IStiffenerBoundPanel> GetStiffenerBoundPanels(Plane plane)
		{
					   
			IList<IStiffenerBoundPanel> sbpanels;
			// For a principal plane the candidates are narrowed by bounding box first, but each
			// one is still checked with an exact section below.
			if ((plane.PrincipalPlane)) // plane is a principal plane
			{
				// We have a principal plane, which gives better precision
				sbpanels = GetStiffenerBoundPanelsAtPrincipalPlane(plane);
			}
			else
			{
				sbpanels = this.StiffenerBoundPanels;
			}

			if ((sbpanels.IsEmpty))
			{
				return Collections.EmptyList<IStiffenerBoundPanel>();
			}

			IList<IStiffenerBoundPanel> intersecting = new ArrayList<IStiffenerBoundPanel>();
	   		ICurve sp = null;
			foreach (var panel in sbpanels)
			{
				// GetSection returns null when the panel does not meet the plane.
				sp = panel.GetSection(plane);
				if ((sp != null))
				{
					intersecting.Add(panel);

					// Curve section temporary and must be removed
					sp.Remove();
				}
			}

			return intersecting;
		}

		/// <summary>
		/// Keeps panels whose bounding-box limits along the plane normal include the plane
		/// position; a normal parallel to neither X nor Y is treated as Z.
		/// </summary>
		private IList<IStiffenerBoundPanel> GetStiffenerBoundPanelsAtPrincipalPlane(Plane plane)
		{

			Vector3D vector = plane.NormalVector;
			double position;
			Axis? principalAxis = null;
			if ((vector.IsParallel(Vector3D.X_UNIT_VECTOR)))
			{
				position = plane.Point.X;
				principalAxis = Axis.X;
			}
			else if ((vector.IsParallel(Vector3D.Y_UNIT_VECTOR)))
			{
				position = plane.Point.Y;
				principalAxis = Axis.Y;
			}
			else
			{
				position = plane.Point.Z;
				principalAxis = Axis.Z;
			}

			IList<IStiffenerBoundPanel> intersecting = new ArrayList<IStiffenerBoundPanel>();
			IList<IStiffenerBoundPanel> allStifPanels = this.StiffenerBoundPanels;
			// principalAxis is always set above, so the default case cannot be reached from this
			// method.
			switch (principalAxis.GetValueOrDefault()) 
			{
				case Axis.X:
					foreach (var panel in allStifPanels)
					{
						if ((panel.BoundingBox.XLimits.IsIncluding(position)))
						{
							intersecting.Add(panel);
						}
					}
					break;
				case Axis.Y:
					foreach (var panel in allStifPanels)
					{
						if ((panel.BoundingBox.YLimits.IsIncluding(position)))
						{
							intersecting.Add(panel);
						}
					}
					break;
				case Axis.Z:
					foreach (var panel in allStifPanels)
					{
						if ((panel.BoundingBox.ZLimits.IsIncluding(position)))
						{
							intersecting.Add(panel);
						}
					}
					break;
				default:
					throw new SoldemexRuntimeException("Unhandled switch " + principalAxis);
				
			}

			return intersecting;
		}

		#region Methods of IMainObject class
		/// <summary>
		/// Gets array of stid strings of currently connected mainobjects.
		/// Returned by soldemex macro in one string.
		/// 
		/// Parsing:
		/// - Split at " " -> gives two stid strings (full stid e.g. S100-110*P508.3AK)
		/// - For a stid string, split at * -> gives two stid strings (short stid, e.g. P508)
		///
		/// </summary>
		/// <param name="bnr">
		/// </param>
		/// <param name="opt">
		/// the option.
		/// </param>
		/// <returns>gives an array of stid strings of currently connected mainobjects.
		/// </returns>
		internal System.String[] ObtainConnections(System.Int32 bnr, System.String opt)
		{
			// The description only carries the result record and is removed in the finally block
			// even when the native call fails.
			NDescription listDES = NDescription.Create();
			try
			{
				NStringRecord returnM1 = listDES.CreateStringRecord();
				NativeAccess.TPL.Connections(_name, "", returnM1.SoldemexPointer, 0, bnr, 0, opt);
				System.String[] @out = returnM1.Values;
				return @out;
			}
			finally
			{
				listDES.Remove();
			}
		}
		#endregion

		#region IMainObject Members

		/// <summary>
		/// Constructor for MainObject special class object.
		/// </summary>
		/// <param name="name">
		/// the name ex. "P100".
		/// </param>
		/// <param name="model">
		/// the model.
		/// </param>
		internal NMainObject(System.String name, ISteelModel model):base(name, model)
		{
			_panelPlateMapping = new HashDictionary<System.Nullable<System.Int32>, System.String>();
			_openingMap = new HashDictionary<System.String, IOpening>();
			_neighbourBoundPanelMap = new HashDictionary<System.String, INeighbourBoundPanel>();
			_stifBoundPanelMap = new HashDictionary<System.String, IStiffenerBoundPanel>();
			_stiffenerMap = new HashDictionary<System.String, IStiffener>();
			_plateMap = new HashDictionary<System.String, IPlate>();
			// An index of 0 means the name is not in the model; the constructor throws, so no
			// object exists without a valid index.
			System.Int32 mainobjectIndex = NativeAccess.STExt.MainobjectIndex(name);
			if (mainobjectIndex == 0)
				throw new SoldemexRuntimeException("Object " + name + " not found");

			_name = name;
			_index = mainobjectIndex;
		}

		/// <summary>
		/// Gets the name of this mainobject, as it appears in hull model.
		/// </summary>
		/// <value> The name of this mainobject. </value>
		public virtual System.String Name
		{
			get	{ return _name; }
		}

		/// <summary>
		/// Gets the orientation of main object.
		/// </summary>
		/// <value>(X, Y or Z).</value>
		public virtual System.String Orientation
		{
			get { return (System.String) GetQuantity("ORNT"); }
		}

		/// <summary>
		/// Gets the orientation as a vector.
		/// </summary>
		/// <value>The orientation as a vector.</value>
		/// <exception cref="MissingDataException">
		/// if no orientation (programming error).
		/// </exception>
		public virtual Vector3D OrientationAsVector
		{
			get
			{
				System.String ORNT = Orientation;
				// Orientation is compared without regard to case; any other value, including an
				// empty one, throws MissingDataException.
				if (ORNT.Equals("X", System.StringComparison.InvariantCultureIgnoreCase))
					return Vector3D.X_UNIT_VECTOR;
				else if (ORNT.Equals("Y", System.StringComparison.InvariantCultureIgnoreCase))
					return Vector3D.Y_UNIT_VECTOR;
				else if (ORNT.Equals("Z", System.StringComparison.InvariantCultureIgnoreCase))
					return Vector3D.Z_UNIT_VECTOR;
				else
					throw new MissingDataException("No orientation for main object " + ID, new System.String[]{ID});
			}
		}

		/// <summary>
		/// Two-phase select of stiffeners.
		/// </summary>
		/// <param name="criteria">
		/// the criteria for the select.
		/// </param>
		/// <returns>
		/// - list of IStiffeners.
		/// </returns>
		public virtual IList<IStiffener> GetStiffeners(System.String criteria)
		{
				
			// A null criteria is turned into an empty string before it is passed to the native
			// select.
			if ((System.Object) criteria == null)
				criteria = "";
			System.String[] STIDs = NativeAccess.STExt.Select(_name, "S", "", criteria);
			
			// pre-allocated list of length STIDs.Length
			IList<IStiffener> list = new ArrayList<IStiffener>(STIDs.Length);
			
			for (System.Int32 i = 0; i < STIDs.Length; i++)
			{
				System.String sTID = STIDs[i];
				
				// get stiffener and add it to the list
				//
				IStiffener s = GetStiffener(sTID);
				if (s != null)
					list.Add(s);
			}
			
			return list;
		}
		
		/// <param name="box">
		/// the box to select from.
		/// </param>
		/// <param name="criteria">
		/// the expression to search for.
		/// </param>
		/// <returns>returns list of IStiffeners.
		/// </returns>
		public virtual IList<IStiffener> GetStiffeners(Box box, System.String criteria)
		{
				
			// set box as selection limits
			NativeAccess.STExt.SetLimits(box);
			
			IList<IStiffener> list;
			try
			{
				list = GetStiffeners(criteria);
			}
			finally
			{
				// cancel the box selection limits in model
				NativeAccess.STExt.CancelLimits();
			}
			
			return list;
		}
		
		/// <param name="plane">
		/// The plane to select the stiffeners from.
		/// </param>
		/// <param name="criteria">
		/// the criteria to select the stiffeners.
		/// </param>
		/// <returns>
		/// list of Stiffeners that intersect with plane.
		/// </returns>
		/// <exception cref="ArgumentException">
		/// If plane is not principal plane.
		/// </exception>
		public virtual IList<IStiffener> GetStiffeners(Plane plane, System.String criteria)
		{
				
			System.Nullable<System.Boolean> isX = plane.IsNormal(Line3D.X_AXIS);
			System.Nullable<System.Boolean> isY = plane.IsNormal(Line3D.Y_AXIS);
			System.Nullable<System.Boolean> isZ = plane.IsNormal(Line3D.Z_AXIS);
			
			// Only planes normal to X, Y or Z are accepted; the test is then done on the
			// stiffener's bounding box only, not its exact geometry.
			if (!isX.Value && !isY.Value && !isZ.Value)
			{
				throw new System.ArgumentException("only principal planes are supported");
			}
			
			IList<IStiffener> thoseThatCross = new ArrayList<IStiffener>();
			foreach (IStiffener stiff in GetStiffeners(criteria))
			{
				Box bbox = stiff.BoundingBox;
				if (isX.Value)
				{
					Limits limits = bbox.XLimits;
					if (limits.IsIncluding(plane.Point.X))
					{
						thoseThatCross.Add(stiff);
					}
				}
				else if (isY.Value)
				{
					Limits limits = bbox.YLimits;
					if (limits.IsIncluding(plane.Point.Y))
					{
						thoseThatCross.Add(stiff);
					}
				}
				else if (isZ.Value)
				{
					Limits limits = bbox.ZLimits;
					if (limits.IsIncluding(plane.Point.Z))
					{
						thoseThatCross.Add(stiff);
					}
				}
			}
			
			return thoseThatCross;
		}
		
		/// <param name="stid">
		/// the identification to search for.
		/// </param>
		/// <returns>stiffener with given identification.
		/// </returns>
		public virtual IStiffener GetStiffener(System.String stid)
		{		
			// Stiffeners are cached by stid, so repeated calls return the same object until Reset.
			IStiffener result = _stiffenerMap.Get(stid);

			// get stiffener from model if it is not created yet
			//
			if ((result == null))
			{
				// The stiffener index is looked up within this mainobject; 0 means not found and
				// nothing is cached.
				System.Int32 index = NativeAccess.STExt.IndexFromStid(stid, this.Index);
				if (index == 0)
					return null;

				result = new NStiffener(stid, index, this, SteelModel);
				_stiffenerMap.Add(stid, result);
			}
			
			return result;
		}
		
		/// <param name="stid">
		/// the identification to search for.
		/// </param>
		/// <returns>opening with given identification.
		/// </returns>
		public virtual IOpening GetOpening(System.String stid)
		{
			IOpening result = _openingMap.Get(stid);
			
			// get opening from model if it is not created yet
			//
			if ((result == null))
			{
				// Unlike the other lookups, the opening index is looked up without the mainobject
				// index.
				System.Int32 index = NativeAccess.STExt.IndexFromStid(stid);
				if (index == 0)
				{
					return null;
				}
				result = new NOpening(stid, index, this, SteelModel);
				_openingMap.Add(stid, result);
			}
			
			return result;
		}

		/// <summary>
		/// Gets openings with given criteria expression.
		/// </summary>
		/// <param name="criteria">
		/// the criteria for openings.
		/// </param>
		/// <returns>
		/// list of openings found by handle criteria.
		/// May be zero length if none found.
		/// </returns>
		public virtual IList<IOpening> GetOpenings(System.String criteria)
		{
				
			IList<IOpening> l = new ArrayList<IOpening>();
			if ((System.Object) criteria == null)
				criteria = "";
			System.String[] stids = NativeAccess.STExt.Select(_name, "O", "", criteria);
			IList<System.String> stidList = Arrays.AsList(stids);
			IOpening opening;
			foreach (System.String stid in stidList)
			{
				opening = GetOpening(stid);
				if (opening != null)
					l.Add(opening);
			}
			return l;
		}
		
		/// <param name="box">
		/// the box to select the openings from.
		/// </param>
		/// <param name="criteria">
		/// the criteria to select the openings.
		/// </param>
		/// <returns>
		/// the list of openings.
		/// </returns>
		public virtual IList<IOpening> GetOpenings(Box box, System.String criteria)
		{
				
			// set box as selection limits
			NativeAccess.STExt.SetLimits(box);

			IList<IOpening> list;
			try
			{
				list = GetOpenings(criteria);
			}
			finally
			{
				// cancel the box selection limits in model
				NativeAccess.STExt.CancelLimits();
			}

			return list;
		}
		
		/// <param name="box">
		/// the box to select the brackets from.
		/// </param>
		/// <param name="criteria">
		/// the criteria to search for.
		/// </param>
		/// <returns>the list of brackets.
		/// </returns>
		public virtual IList<IBracket> GetBrackets(Box box, System.String criteria)
		{
				
			// set box as selection limits
			NativeAccess.STExt.SetLimits(box);

			IList<IBracket> list;
			// The finally block always cancels the box limits, even when the select throws.
			try
			{
				list = GetBrackets(criteria);
			}
			finally
			{
				// cancel the box selection limits in model
				NativeAccess.STExt.CancelLimits();
			}

			return list;
		}

		/// <param name="criteria">
		/// the criteria to select the brackets.
		/// </param>
		/// <returns>
		/// the list of brackets.
		/// </returns>
		public virtual IList<IBracket> GetBrackets(System.String criteria)
		{
				
			IList<IBracket> bracketList = new ArrayList<IBracket>();
			if ((System.Object) criteria == null)
				criteria = "";
			System.String[] stids = NativeAccess.STExt.Select(_name, "B", "", criteria);
			
			foreach (System.String stid in stids)
			{
				IBracket bracket = GetBracket(stid);
				if (bracket != null)
					bracketList.Add(bracket);
			}
			return bracketList;
		}

		/// <summary>
		/// Gets bracket[Brackets Element].
		/// </summary>
		/// <param name="stid">
		/// The bracket stid, e.g. B76-57+L102-179+G116-145*BG4L3R.
		/// </param>
		/// <returns>
		/// Returns the bracket. BracketType if type is known, IBracket otherwise.
		/// </returns>
		public IBracket GetBracket(System.String stid)
		{			
			System.Int32 mainobjectIndex = this.Index;
			// Brackets are not cached, so each call creates a new object.
			System.Int32 bracketIndex = NativeAccess.STExt.IndexFromStid(stid, mainobjectIndex);
			if (bracketIndex == 0)
				return null;
			
			// get type of the bracket; trip == 1; gen == 2, docking == 3
			//
			System.Int32 bracketType = ((System.Nullable<System.Int32>) NativeAccess.STExt.GetBracketQuantity(mainobjectIndex, bracketIndex, "GEOMT")).Value;
			ISteelModel sModel = this.SteelModel;
			switch (bracketType) 
			{

				case 0 :
					throw new System.NotSupportedException("Not implemented yet");
				case 1 :
					return new NTrippingBracket(bracketIndex, stid, this, sModel);
				case 2 :
					return new NGeneralBracket(bracketIndex, stid, this, sModel);
				case 3 :
					return new NDockingBracket(bracketIndex, stid, this, sModel);
				
			}
			// A bracket type other than 0 to 3 gives null.
			return null;
		}

		/// <summary>
		/// Gets holes on mainobject with criteria.
		/// </summary>
		/// <param name="criteria">
		/// param criteria the criteria for search for holes.
		/// </param>
		/// <returns>
		/// the list of holes found by handle criteria.
		/// May be zero length if none found.
		/// </returns>
		public virtual IList<IHole> GetHoles(System.String criteria)
		{
			throw new System.NotSupportedException("Not implemented yet");
		}
		
		/// <param name="box">
		/// the box to select the holes from.
		/// </param>
		/// <param name="criteria">
		/// the criteria to select the holes.
		/// </param>
		/// <returns>
		/// the list of holes.
		/// </returns>
		public virtual IList<IHole> GetHoles(Box box, System.String criteria)
		{
			throw new System.NotSupportedException("Not implemented yet");
		}

		/// <summary>
		/// Gets plates with given criteria.
		/// </summary>
		/// <param name="criteria">
		/// the criteria for plates.
		/// </param>
		/// <returns>
		/// list of plates found by handle criteria.
		/// May be zero length if none found.
		/// </returns>
		public virtual IList<IPlate> GetPlates(System.String criteria)
		{
			IList<IPlate> l = new ArrayList<IPlate>();
			if ((System.Object) criteria == null)
				criteria = "";
			System.String[] stids = NativeAccess.STExt.Select(_name, "P", "", criteria);
			IList<System.String> stidList = Arrays.AsList(stids);
			foreach (System.String stid in stidList)
			{
				// GetPlate may return null for an stid the index lookup does not find, and that
				// null is added to the list.
				l.Add(GetPlate(stid));
			}
			return l;
		}

		/// <summary>
		/// Gets the seam objects of this main object with given criteria.
		/// </summary>
		/// <param name="criteria">
		/// the criteria for seams.
		/// </param>
		/// <returns>the seam objects of this main object with given criteria.</returns>
		public virtual ISeam[] GetSeams(System.String criteria)
		{
			if ((System.Object) criteria == null)
				criteria = "";
			System.String[] stids = NativeAccess.STExt.Select(_name, "V", "", criteria);
			ISeam[] seams = new ISeam[stids.Length];
			for (System.Int32 j = 0; j < seams.Length; j++)
			{
				// Seams are created anew on every call and are not cached.
				seams[j] = new NSeam(stids[j], SteelModel);
			}
			return seams;
		}
		#endregion
		#region Methods of IMainObject class
		/// <summary>
		/// Gets other mainobjects connected to this mainobject both ways.
		/// </summary>
		/// <param name="bnr">
		/// the bnr.
		/// </param>
		/// <param name="opt">
		/// the opt.
		/// </param>
		/// <returns>A collection of connected mainobjects.</returns>
		internal IList<IMainObject> GetConnections(System.Int32 bnr, System.String opt)
		{
				
			IList<IMainObject> list = new ArrayList<IMainObject>();
			
			System.String[] mobStidsStrings = ObtainConnections(bnr, opt);
			ISteelModel modelCombination = this.SteelModel;
			foreach (System.String stid in mobStidsStrings)
			{
				// Each connection name is resolved through the steel model.
				list.Add(modelCombination.GetMainObjectByName(stid));
			}
			return list;
		}
		#endregion
		
		#region IMainObject Members
				

		/// <summary>
		/// Returns a list of Mainobjects this MainObject is connected to both ways.
		/// it means, that mainobject i is listed in connections of mainobject y and
		/// mainobject y is listed in connections of mainobject i.
		/// </summary>
		/// <value>
		/// the connections.
		/// </value>
		public virtual IList<IMainObject> Connections
		{
			get { return GetConnections(0, ""); }
		}

		/// <summary>
		/// Gets the structure type of this mainobject (ex. BKH or BKS).
		/// </summary>
		/// <value> The structure type of this mainobject. </value>
		public virtual IStructureType StructureType
		{
			get
			{
				System.String name = (System.String) GetQuantity("STYPE");
				var temp = new NStructureType(name, SteelModel);
				return temp;
			}
		}

		/// <value>
		/// the material object.
		/// </value>
		public virtual IMaterial Material
		{
			get { return SteelModel.GetMaterial((System.String) GetQuantity("MAT")); }
		}

		/// <summary>
		/// Gets a value identification, which is used in temporary lists
		/// for panel identification.
		/// </summary>
		public int Index
		{
			get { return _index; }
		}

		/// <summary>
		/// Constructs a traceback manipulator that is used to find out the shared edge between
		/// a mainobject and a damaged object.
		/// </summary>
		/// <param name="seam">a flag that controls if the traceback is done for seam edges(EBLINK!="").</param>
		/// <returns>Returns a description for seams or legs in the mainobject.</returns>
		public NDescription GetTraceDescription(System.Boolean seam)
		{
			long addr;
			if (seam)
			{
				// The seam and leg trace tables lie at different common-area variables; both are
				// indexed by this mainobject's index.
				addr = System.Convert.ToInt64(NativeAccess.STExt.VarFromCommonArea("STA903"));
			}
			else
			{
				addr = System.Convert.ToInt64(NativeAccess.STExt.VarFromCommonArea("STA901"));
			}

			NIntegerRecord traceInt = new NIntegerRecord(addr);
			System.Int64 adr = traceInt.Get(_index);
			return new NDescription(adr);
		}

		/// <summary>
		/// Gets stiffener description.
		/// </summary>
		public NDescription StiffenerDescription
		{
			get
			{
				long addr = System.Convert.ToInt64(NativeAccess.STExt.VarFromCommonArea("STA900"));
				NIntegerRecord stiffenerDesc = new NIntegerRecord(addr);

				long descriptionAddress = stiffenerDesc.Get(_index);
				return new NDescription(descriptionAddress);
			}
		}

		/// <summary>
		/// Gets seam description.
		/// </summary>
		public NDescription SeamDescription
		{
			get
			{
				System.Int64 addr = System.Convert.ToInt64(NativeAccess.STExt.VarFromCommonArea("STA902"));
				NIntegerRecord desc = new NIntegerRecord(addr);

				System.Int64 descriptionAddress = desc.Get(_index);
				return new NDescription(descriptionAddress);
			}
		}

		/// <summary>
		/// Returns opening description in main object.
		/// the description can be used for opening record traversal.
		/// </summary>
		/// <returns>the opening description in mainobject.
		/// </returns>
		public NDescription OpeningDescription()
		{
			System.Int64 addr = System.Convert.ToInt64(NativeAccess.STExt.VarFromCommonArea("STA904"));
			NIntegerRecord desc = new NIntegerRecord(addr);

			System.Int64 descriptionAddress = desc.Get(_index);
			return new NDescription(descriptionAddress);
		}
		
		/// <summary>
		/// Gets connection line of connection between two mainobjects.
		/// 
		/// 
		/// The underlying connection may be defect, in which case either
		/// connection surface or open edge split curve (Soldemex's EO1/EO2/EK1)
		/// lying on the common edge is obtained.
		/// 
		/// </summary>
		/// <param name="mo">the connected mainobject.</param>
		/// <param name="resultName">
		/// the name for curve in Versatile.</param>
		/// <returns>
		/// the connection line.
		/// </returns>
		internal ICurve GetConnectionLine(IMainObject mo, System.String resultName)
		{
			// A result of 0 means no connection line; otherwise the named result is wrapped as a
			// curve even if it is a surface.
			System.Int32 result = NativeAccess.TPL.Connline(_name, mo.Name, resultName, "");
			if (result == 0)
				return null;
			// We do get curve OR surface, but we can't check which here
			return new NCurve(NativeAccess.DM.Get(resultName));
		}

		/// <param name="mo">the mo.</param>
		/// <returns>the connection line.</returns>
		public virtual ICurve GetConnectionLine(IMainObject mo)
		{
			// The curve is stored under a temporary name.
			System.String resultName = NativeAccess.DMExt.TemporaryName;
			ICurve curve = GetConnectionLine(mo, resultName);
			return curve;
		}
		
		/// <summary>
		/// Gets the connection type between the two main objects.
		/// </summary>
		/// <param name="mo">the connected main object.</param>
		/// <returns>the type of connection.
		/// </returns>
		public virtual ConnectionType GetConnectionType(IMainObject mo)
		{
			NDescription desc = NDescription.Create();
			try
			{
				NIntegerRecord rec = desc.CreateInt32Record();
				// A count of 0 or less leaves both types at the no-connection value of -999.
				System.Int32 count = NativeAccess.TPL.Conntype(_name, mo.Name, rec.SoldemexPointer, 0, "");
				// The macro fills result record as follows:
				// 
				// Record 1S  - connection surface type
				// Record 1C  - connection curve type
				const int noConnection = -999;
				System.Int32 surfType = noConnection;
				System.Int32 curveType = noConnection;
				if (count > 0)
				{
					// Record entries are 1-based: entry 1 is the surface type, entry 2 the curve
					// type.
					surfType = rec.Get(1);
					curveType = rec.Get(2);
				}
				return new ConnectionType(surfType, curveType);
			}
			finally
			{
				desc.Remove();
			}
		}
		
		/// <summary>
		/// Gets all the pages of surface of main object.
		/// </summary>
		/// <value>the Surface.</value>
		public virtual ISurface Surface
		{
			get
			{
				IGeometryManager gm = ProjectVersion.GeometryManager;
				ISurface sf = gm.GetSurface(_name);
				return sf;
			}
		}
		
		/// <summary>
		/// Gets all seam boundpanels of mainobject.
		/// </summary>
		public virtual IList<ISeamBoundPanel> SeamBoundPanels
		{
			get
			{
				IList<ISeamBoundPanel> list = new ArrayList<ISeamBoundPanel>();
				IList<IPlate> plates = GetPlates("");
				foreach (IPlate p in plates)
				{
					list.AddAll(p.SeamBoundPanels);
				}
				return list;
			}
		}

		/// <summary>
		/// Gets seam boundpanels that intersect with box.
		/// </summary>
		/// <param name="box"></param>
		/// <returns></returns>
		public virtual IList<ISeamBoundPanel> GetSeamBoundPanels(Box box)
		{
			IList<IPlate> candidatePlates = GetPlates(box);
			IList<ISeamBoundPanel> list = new ArrayList<ISeamBoundPanel>();
			foreach (var cplate in candidatePlates)
			{
				IList<ISeamBoundPanel> plateBP = cplate.SeamBoundPanels;
				foreach (var bp in plateBP)
				{
					Box bpBox = bp.BoundingBox;
					// The plate filter and the panel filter both use bounding-box overlap, so a
					// panel can be listed even if its actual shape does not reach the box.
					if (bpBox.IsOverlapping(box))
						list.Add(bp);
				}
			}
			return list;
		}

		
		/// <summary>
		/// Returns seam boundpanel, which contains the point or <c>null</c>
		/// if no seam boundpanel is found.
		/// <p>
		/// Method does not guarantee panel identity on every call.
		/// So don't compare to ==
		/// </p>
		/// </summary>
		/// <param name="p">the point.</param>
		/// <returns>The SeamBoundPanel, or <c>null</c> if not found.</returns>
		public virtual ISeamBoundPanel GetSeamBoundPanel(Point3D p)
		{		
			IElementCollection ec = GetElementCollection(ElementCollectionType.SEAM_BOUNDPANEL);
			IElement e = ec.FindElement(p);
			if (e == null)
				return null;

			return GetSeamBoundPanel(e);
		}

		/// <summary>
		/// Creates ispanel.
		/// </summary>
		/// <param name="e">the element.</param>
		/// <returns> Returns the panel(e) for element e or null on error.
		/// <p>
		/// Method does not always return the same object for consecutive calls.
		/// DO NOT USE == , but equalTo().
		/// </p>
		/// </returns>
		internal ISeamBoundPanel GetSeamBoundPanel(IElement e)
		{
			// The element index is a panel index that is mapped to a plate; a missing plate is
			// treated as an error, not as a null result.
			NPlate p = (NPlate) GetPlate(e.Index);
			if (p == null)
				throw new SoldemexRuntimeException("plate not obtained for element " + e);

			ISeamBoundPanel sbp = p.GetSeamBoundPanel(e.ID);

			return sbp;
		}
		
		/// <summary>
		/// Gets plate that intersects with point.
		/// 
		/// Returns the first which contains point from the SEAM_BOUNDPANEL collection .
		/// </summary>
		/// <param name="point">the point.</param>
		/// <returns>
		/// Returns the plate or <c>null</c> if nomatch found.
		/// 
		/// <p>
		/// Method does not guarantee panel identity on every call.
		/// So don't compare to ==
		/// </p>
		/// </returns>
		public virtual IPlate GetPlate(Point3D point)
		{
			IElementCollection collection = GetElementCollection(ElementCollectionType.SEAM_BOUNDPANEL);
			IElement el = collection.FindElement(point);
			if (el == null)
				return null;

			int elementIndex = el.Index;
			return GetPlate(elementIndex);
		}
		
		/// <summary>
		/// Gets stiffener boundpanels of mainobject.
		/// </summary>
		/// <value>Returns the stiffener boundpanels of mainobject.</value>
		public virtual IList<IStiffenerBoundPanel> StiffenerBoundPanels
		{
			get
			{
				IElementCollection collection = GetElementCollection(ElementCollectionType.STIFFENER_BOUNDPANEL);
				IList<IStiffenerBoundPanel> list = new ArrayList<IStiffenerBoundPanel>();
				foreach (IElement element in collection)
				{
					IStiffenerBoundPanel panel = GetStiffenerBoundPanel(element);
					
					if ((panel != null))
						list.Add(panel);
				}
				return list;
			}
		}
		
		/// <summary>
		/// Gets the Stiffener BoundPanels of mainobject that contains box or intersects with
		/// box.
		/// </summary>
		/// <param name="box">the box.</param>
		/// <returns>
		/// Returns the stiffener boundpanels of mainobject inside box.
		/// </returns>
		public virtual IList<IStiffenerBoundPanel> GetStiffenerBoundPanels(Box box)
		{
			IList<IStiffenerBoundPanel> panels = StiffenerBoundPanels;
			IList<IStiffenerBoundPanel> list = new ArrayList<IStiffenerBoundPanel>();
			
			foreach (IStiffenerBoundPanel panel in panels)
			{
				Box bbox = panel.BoundingBox;
				// A panel whose bounding box is included in or overlaps the box is kept.
				if (box.IsIncluding(bbox) || box.IsOverlapping(bbox))
					list.Add(panel);
			}
			return list;
		}
		
		/// <summary>
		/// Returns the first which contains point from the STIFFENER_BOUNDPANEL collection .
		/// </summary>
		/// <param name="p">the point.</param>
		/// <returns>
		/// the first which contains point from the STIFFENER_BOUNDPANEL collection.
		/// </returns>
		public virtual IStiffenerBoundPanel GetStiffenerBoundPanel(Point3D p)
		{
			IElementCollection ec = GetElementCollection(ElementCollectionType.STIFFENER_BOUNDPANEL);
			IElement e = ec.FindElement(p);
			if (e == null)
				return null;
			
			return GetStiffenerBoundPanel(e);
		}
		
		/// <summary>
		/// Gets stiffener boundpanel with given index from mainobject
		/// </summary>
		/// <param name="index">the panel index.</param>
		/// <returns>
		/// stiffener boundpanel with given index.
		/// Returns null if no such stiffener boundpanel exists.
		/// </returns>
		public IStiffenerBoundPanel GetStiffenerBoundPanel(System.Int32 index)
		{
			IElementCollection ec = GetElementCollection(ElementCollectionType.STIFFENER_BOUNDPANEL);
			IElement e = ec.Get(index);

			if (e == null)
				return null;

			return GetStiffenerBoundPanel(e);
		}
		
		internal virtual void CreateTopology()
		{
			// Topology is built once and reused until Reset clears it; the element collections
			// below depend on it.
			if ((_topology == null))
			{
				// Create new tolerance for knuckle search
				NativeAccess.TPL.Tol("K2", KNUCKLE_TOLERANCE);
				
				
				IProjectVersion tplMd = ProjectVersion;
				// Create topology for main object
				_topology = new NTopology(tplMd, _name, ObtainConnections(0, ""), "K2A1");
				
				// Add all stiffeners from mainobject
				_topology.AddStiffeners(this, "E31E9");
				
				// Add all seams from mainobject
				
				_topology.AddSeams(this, "E");
				
				// Add brackets attached to mainobject
				_topology.AddBrackets(this, "");
				
				// Add brackets attached to neighbours
				_topology.AddBracketsFromNeighbours(this, "");
			}
		}
		
		/// <summary>
		/// Gets the element collection.
		/// </summary>
		/// <param name="boundary">
		/// The element collection boundary.
		/// </param>
		/// <returns>
		/// the element collection.
		/// </returns>
		public virtual IElementCollection GetElementCollection(ElementCollectionType boundary)
		{
			System.String criteria;
			
			switch (boundary) 
			{
				
				case ElementCollectionType.SEAM_BOUNDPANEL : 
					criteria = "S:*|N:*|B:*|K:*|V:*|BR:*";
					// Each collection is created on first request and kept until Reset removes it;
					// the criteria differ per boundary type, so the four caches are kept apart.
					return _seamED ?? (_seamED = GetElementCollection(PREFIX_SEAMS, criteria));
				
				case ElementCollectionType.STIFFENER_BOUNDPANEL : 
					criteria = "S:*|N:*|B:*|K:*|BR:*";
					return _stiffenerED ?? (_stiffenerED = GetElementCollection(PREFIX_STIFS, criteria));
				
				case ElementCollectionType.NEIGHBOUR_OBJECT : 
					criteria = "N:*|B:*|K:*";
					return _neighbourED ?? (_neighbourED = GetElementCollection(PREFIX_NEIGHBOUR, criteria));
				
				case ElementCollectionType.SUBPLATE : 
					criteria = "N:*|B:*|V:*";
					return _subplateED ?? (_subplateED = GetElementCollection(PREFIX_SUBPLATE, criteria));
				
				default:
					throw new System.SystemException("Unhandled ElementCollection.Boundary " + boundary);
				
			}
		}
		
		/// <param name="prefix">
		/// prefix is the element collection prefix.
		/// </param>
		/// <param name="criteria">
		/// criteria is the select criteria
		/// </param>
		/// <returns>
		/// the element collection.
		/// </returns>
		internal virtual NElementCollection GetElementCollection(System.String prefix, System.String criteria)
		{
			// The collection name is the prefix followed by the mainobject name, so each
			// mainobject gets its own element collections.
			return (NElementCollection) ((NTopology) Topology).GetElements(prefix + _name, criteria, "", "NPPG");
		}
		
		/// <summary>
		/// Returns topology that this object belongs to.
		/// </summary>
		/// <value> The topology that this object belongs to. </value>
		public virtual ITopology Topology
		{
			get
			{
				CreateTopology();
				return _topology;
			}
		}
		
		/// <param name="quantity">
		/// - name of a mainobject table quantity.
		/// </param>
		/// <returns>The quantity given by a quantity text. </returns>
		public override System.Object GetQuantity(System.String quantity)
		{
			System.Object val = NativeAccess.STExt.GetMainObjectQuantity(_index, quantity);
			// An empty string from the mainobject table counts as missing, and the value is then
			// read from the current table by the mainobject's row index.
			if (val == null || (val is System.String && ((System.String) val).Length == 0))
			{
				NTable table = ProjectVersion.GetTable(NativeAccess.ST.Current("W"));
				if (table == null)
					return null;

				NColumn col = table.Columns[quantity];
				if (col == null)
					return null;
				
				// It is necessary that indices are new macro variables
				//
				NativeAccess.STExt.UpdateIndices();

				// get current indices
				long indicesAddress = System.Convert.ToInt64(NativeAccess.STExt.VarFromCommonArea("STA475"));
				try
				{
					val = col.Get(NativeAccess.DMExt.GetIntRecordElement(indicesAddress, _index));
				}
				catch (System.Exception)
				{
					return null;
				}
			}
			return val;
		}
		
		/// <summary>
		/// Gets plates that intersect with box.
		/// </summary>
		/// <param name="box">
		/// The Box to select plates from.
		/// </param>
		/// <returns>the list of plates.</returns>
		public virtual IList<IPlate> GetPlates(Box box)
		{
			IList<IPlate> list = new ArrayList<IPlate>();
			IList<IPlate> plates = GetPlates("");
			
			foreach (IPlate candidate in plates)
			{
				Box bbox = candidate.BoundingBox;
				if (bbox.IsOverlapping(box))
					list.Add(candidate);
			}
			return list;
		}
		
		/// <summary>
		/// Gets plates that cross Plane.
		/// </summary>
		/// <param name="plane">
		/// the plane.
		/// </param>
		/// <returns>
		/// the list of plates.
		/// </returns>
		/// <exception cref="NotSupportedException">If plane is not
		/// principal plane. Currently only X, Y or Z-plane are supported.
		/// </exception>
		public virtual IList<IPlate> GetPlates(Plane plane)
		{
			System.Nullable<System.Boolean> isX = plane.IsNormal(Line3D.X_AXIS);
			System.Nullable<System.Boolean> isY = plane.IsNormal(Line3D.Y_AXIS);
			System.Nullable<System.Boolean> isZ = plane.IsNormal(Line3D.Z_AXIS);
			
			if (!isX.Value && !isY.Value && !isZ.Value)
			{
				throw new System.NotSupportedException("only principal planes are supported");
			}
			
			IList<IPlate> list = new ArrayList<IPlate>();
			IList<IPlate> platesInMainObject = GetPlates("");
			
			foreach (IPlate plate in platesInMainObject)
			{
				Box bbox = plate.BoundingBox;
				
				if (isX.Value)
				{
					Limits limits = bbox.XLimits;
					if (limits.IsIncluding(plane.Point.X))
					{
						list.Add(plate);
					}
				}
				else if (isY.Value)
				{
					Limits limits = bbox.YLimits;
					if (limits.IsIncluding(plane.Point.Y))
					{
						list.Add(plate);
					}
				}
				else if (isZ.Value)
				{
					Limits limits = bbox.ZLimits;
					if (limits.IsIncluding(plane.Point.Z))
					{
						list.Add(plate);
					}
				}
			}
			
			return list;
		}
		
		/// <param name="stid">
		/// stid the plate stid, example P100.2ASA
		/// </param>
		/// <returns>
		/// the plate.
		/// </returns>
		public virtual IPlate GetPlate(System.String stid)
		{
			//Get plate from map if exists
			//
			if (!_plateMap.Contains(stid))
			{
				
				System.Int32 mio = this.Index;
				System.Int32 index = NativeAccess.STExt.IndexFromStid(stid, mio);
				if (index == 0)
					return null;

				NPlate p = new NPlate(stid, index, this, SteelModel);
				_plateMap.Add(stid, p);
			}
			
			return _plateMap.Get(stid);
		}

		/// <summary>
		/// Creates boundpanels.
		/// </summary>
		/// <param name="e">The element.</param>
		/// <returns>Returns the panel(e) for element e. Null on error.
		/// <p>
		/// Method does not always return the same object for consecutive calls.
		/// DO NOT USE == , but equalTo().
		/// </p>
		/// </returns>
		internal IStiffenerBoundPanel GetStiffenerBoundPanel(IElement e)
		{
			System.String elementId = e.ID;
			IStiffenerBoundPanel bp = _stifBoundPanelMap.Get(elementId);
			
			if ((bp == null))
			{
				// get area of panel
				System.Double area = e.Area;
				// Panels below PANEL_MIN_AREA are skipped and not cached, so their area is checked
				// again on every lookup and the caller gets null.
				if ((area < PANEL_MIN_AREA))
				{
					return null;
				}
				bp = new NStiffenerBoundPanel(this, e);
				_stifBoundPanelMap.Add(elementId, bp);
			}

			return bp;
		}

		internal virtual void Reset()
		{
			// Native objects are removed before the references are dropped; the maps of wrapper
			// objects are cleared after, so later lookups rebuild them against the new topology.
			if (_topology != null)
			{
				_topology.Remove();
				_topology = null;
			}
			if (_seamED != null)
			{
				_seamED.Remove();
				_seamED = null;
			}
			if (_stiffenerED != null)
			{
				_stiffenerED.Remove();
				_stiffenerED = null;
			}
			if (_neighbourED != null)
			{
				_neighbourED.Remove();
				_neighbourED = null;
			}
			if (_subplateED != null)
			{
				_subplateED.Remove();
				_subplateED = null;
			}
			_plateMap.Clear();
			_stiffenerMap.Clear();
			_panelPlateMapping.Clear();
			_stifBoundPanelMap.Clear();
			_neighbourBoundPanelMap.Clear();
			_openingMap.Clear();
			
			if ((_principalCurveMap != null))
			{
				foreach (KeyValuePair<LongArrayKey, ICurve> it in _principalCurveMap.EntrySet)
				{
					ICurve c = it.Value;
					if ((c != null))
						c.Remove();
				}
				_principalCurveMap.Clear();
			}
		}

		/// <summary>
		/// Returns the plate implementation. Result is not cached.
		/// </summary>
		internal IPlate GetPlate(ISeamBoundPanel panel)
		{
			NSeamBoundPanel currentPanel = (NSeamBoundPanel) panel;
			
			System.Int32 elementIndex = currentPanel.Element.Index;
			
			return GetPlate(elementIndex);
		}

		/// <summary>
		/// Returns the plate containing the boundpanel with given index, row wise
		/// stored in DES constant P508 . Caches results into plateMapping.
		/// </summary>
		/// <param name="seamBoundPanelIndex">the index of the SeamBoundpanel.</param>
		/// <returns>Returns the plate implementation.</returns>
		internal IPlate GetPlate(System.Int32 seamBoundPanelIndex)
		{
			// the plate name
			System.String platePrimaryKey = _panelPlateMapping.Get(seamBoundPanelIndex);
			
			// cache not initialized
			if ((platePrimaryKey == null))
			{
				
				// Get the Description tied to boundpanels of mainobject
				NElementCollection ec = (NElementCollection) GetElementCollection(ElementCollectionType.SEAM_BOUNDPANEL);
				
				// Plate data is at index 1668
				// If no plates, description wont be found and record
				// will be null pointer
				NStringRecord record = (NStringRecord) ec.ElementDescription.GetRecordByNumber(PLATE_RECORD_NUMBER);
				
				// A missing plate record means the mainobject has no plates; the mapping stays
				// empty and the record is looked up again on the next call.
				if ((record == null))
				{
					return null;
				}
				// Set up cache
				IList<System.String> fields = CollectionConvertor.ToC5<System.String>(record.GetValues());
				
				for (System.Int32 k = 0; k < fields.Count; k++)
				{
					System.String s = fields[k];
					// The panel index in the mapping is 1-based, so the k-th field (0-based) is
					// stored under k + 1; a panel index of 3 reads the third field of the plate
					// record.
					_panelPlateMapping.Add(k + 1, s);
				}
				
				// If the cache is already filled but the index is absent, the lookup yields null
				// and GetPlate is then asked for a null stid.
				platePrimaryKey = _panelPlateMapping.Get(seamBoundPanelIndex);
			}
			// return plate
			return GetPlate(platePrimaryKey);
		}
		
		/// <summary>
		/// Returns list of stiffeners that crosses the point.
		/// </summary>
		/// <param name="p">the point.</param>
		/// <param name="tol">the tolerance.</param>
		/// <returns>the list of stiffeners.
		/// </returns>
		public virtual IList<IStiffener> GetStiffenersByPoint(Point3D p, System.Double tol)
		{
			IList<IStiffener> list = new ArrayList<IStiffener>();
			System.Int32[] result = NativeAccess.STExt.GetStiffenerByPoint(_index, p, tol, "");
			// Each native index is turned back into an stid and then into a cached stiffener; a
			// null from GetStiffener is still added.
			foreach (int index in result)
			{
				System.String stid = NativeAccess.STExt.GetStidFromIndex(_index, index, "S");
				IStiffener stif = GetStiffener(stid);
				list.Add(stif);
			}
			return list;
		}

		/// <summary>
		/// Gets the cutouts of this main object.
		/// </summary>
		/// <returns>the cutouts of this main object.</returns>
		public virtual IList<ICutout> Cutouts
		{
			get { return GetCutouts(""); }
		}
		
		/// <param name="criteria">
		/// the criteria for cutouts.
		/// </param>
		/// <returns>list of cutouts found by handle criteria.
		/// </returns>
		public IList<ICutout> GetCutouts(System.String criteria)
		{
			if ((System.Object) criteria == null)
				criteria = "";
			System.String[] ids = NativeAccess.STExt.Select(_name, "C", "", criteria);
			
			// presized with length of id array
			IList<ICutout> l = new ArrayList<ICutout>(ids.Length);
			
			for (System.Int32 i = 0; i < ids.Length; i++)
			{
				System.String id = ids[i];
				
				// get cutout and add it to the list
				//
				ICutout s = GetCutout(id);
				if (s != null)
					l.Add(s);
			}
			return l;
		}

		/// <summary>
		/// Gets a cutout with a certain id.
		/// </summary>
		/// <param name="id">the id.</param>
		/// <returns>a cutout with given id.
		/// </returns>
		public virtual ICutout GetCutout(System.String id)
		{
			ICutout result = null;

			try
			{
				// Cutouts are not cached; any failure while building one gives null.
				return new NCutout(id, this, SteelModel);
			}
			catch (System.Exception)
			{
				return result;
			}
		}
		
		/// <summary>
		/// Gets the cutout with given stiffener with CUT:B2024K25A.P error checking.
		/// </summary>
		/// <param name="stif">the stif.</param>
		/// <returns>the cutout.
		/// </returns>
		public virtual ICutout GetCutout(IStiffener stif)
		{
			// Selects cutouts whose STID.P equals the stiffener ID and returns only the first
			// match.
			System.String exp = "STID.P='" + stif.ID + "'";
			System.String[] ids = NativeAccess.STExt.Select(_name, "C", "", exp);
			if (ids.Length == 0)
				return null;
				
			return GetCutout(ids[0]);
		}

		/// <summary>
		/// Gets steel beams of main object, with beam control.
		/// </summary>
		/// <param name="control">the control.</param>
		/// <returns>steel beams.
		/// </returns>
		public virtual IList<ISteelBeam> GetBeams(BeamControl control)
		{
			// Both descriptions are disposed when the method returns, while each NBeam is given a
			// reference to desc.
			using (NDescription desc = NDescription.Create())
			using (NDescription resultSpan = NDescription.Create())
			{
				// record that contains the criteria
				NDoubleRecord rec = resultSpan.CreateDoubleRecord();
				rec.Add(control.ControlValues);

				// the list for result beams
				IList<ISteelBeam> beams = new ArrayList<ISteelBeam>();
				
				int beamCount = NativeAccess.ST.Unsspan(_name, desc.SoldemexPointer, rec.SoldemexPointer, "CNNO");

				if (beamCount == 0)
					return beams;

				// result is 1-based
				for (int i = 1; i <= beamCount; i++)
				{
					beams.Add(new NBeam(this, desc, i));
				}
				return beams;
			}
		}

		
		/// <summary>
		/// The Box that contains the whole mainobject.
		/// 
		/// The box sides are parallel to the individual axes.
		/// So if the mainobject is oriented in an arbitrary direction,
		/// the box will be large.
		/// 
		/// </summary>
		/// <value> The bounding box. </value>
		public override Box BoundingBox
		{
			get
			{
				double[] values = new double[6];
				string[] table = new System.String[]{"XMIN", "XMAX", "YMIN", "YMAX", "ZMIN", "ZMAX"};
				
				for (int i = 0; i < 6; i++)
				{
					// All six limits must be present; any missing one throws instead of giving a
					// partial box.
					object temp = NativeAccess.STExt.GetMainObjectQuantity(_index, table[i]);
					if (temp == null)
						throw new System.SystemException("Failed to obtain " + table[i] + " for " + Name);
					// Values are read in the order XMIN, XMAX, YMIN, YMAX, ZMIN, ZMAX, which is
					// the order passed to GetBox.
					values[i] = (double) temp;
				}
				return GeomConverter.GetBox(values);
			}
		}
		
		/// <summary>
		/// Returns point on surface that crosses the plane.
		/// 
		/// Result can be multi-curve. Use allpages for all
		/// curves.
		/// 
		/// </summary>
		/// <param name="plane">The plane to search for.</param>
		/// <returns>
		/// section of surface that intersects with plane.
		/// </returns>
		public virtual ICurve GetSection(Plane plane)
		{
			ISurface sf = this.Surface;
			ICurve result = sf.GetSection(plane);
			return result;
		}

		/// <summary>
		/// This method uses cache, and is therefore expensive from memory point of view.
		/// This method should be used ONLY to get section curves at principal planes.
		/// </summary>
		/// <param name="plane">The plane.</param>
		/// <returns></returns>
		public ICurve GetPrincipalPlaneSectionCached(Plane plane)
		{
			// The main vector of the normal is tested, so a slightly tilted normal may still count
			// as a principal axis.
			Vector3D normal = plane.NormalVector.MainVector;
			Axis axis;
			if ((normal.IsParallel(Vector3D.X_UNIT_VECTOR)))
				axis = Axis.X;
			else if ((normal.IsParallel(Vector3D.Z_UNIT_VECTOR)))
				axis = Axis.Z;
			else if ((normal.IsParallel(Vector3D.Y_UNIT_VECTOR)))
				axis = Axis.Y;
			else
				axis = Axis.UNDEFINED;
			
			
			Point3D location = plane.Point;
			double position = System.Double.NaN;
			switch (axis) 
			{
				
				case Axis.X:
					position = location.X;
					break;
				
				case Axis.Y:
					position = location.Y;
					break;
				
				case Axis.Z:
					position = location.Z;
					break;
				
				default:
					throw new SoldemexRuntimeException("Given plane must be principal plane");
				
			}
			
			if ((_principalCurveMap == null))
			{
				_principalCurveMap = new HashDictionary<LongArrayKey, ICurve>();
			}
			
			// Cache key is the axis plus the position scaled by 10000 and truncated to a long, so
			// planes closer than about 0.0001 along the axis share one cached curve; e.g. X at
			// 12.34567 and 12.34568 both give key (X, 123456).
			LongArrayKey key = new LongArrayKey(new System.Int64[]{axis.AxisToInteger(), (System.Int64) (10000 * position)});
			
			ICurve section = _principalCurveMap.Get(key);
			if ((section != null))
				return section;
			
			// Cached curves are kept until Reset, which removes each one; callers must not remove
			// a curve returned from this cache.
			section = this.GetSection(plane);
			// A missing section throws instead of returning null, and nothing is cached for that
			// key.
			if ((section == null))
				throw new SoldemexRuntimeException("Could not get section from " + this + " at plane " + plane);
			
			_principalCurveMap.Add(key, section);
			return section;
		}
		
		/// <summary>
		/// Gets all neighbourboundpanels of mainobject.
		/// </summary>
		/// <value>Returns the neighbourboundpanels of mainobject.</value>
		public virtual IList<INeighbourBoundPanel> NeighbourBoundPanels
		{
			get
			{
				IElementCollection collection = GetElementCollection(ElementCollectionType.NEIGHBOUR_OBJECT);
				IList<INeighbourBoundPanel> list = new ArrayList<INeighbourBoundPanel>();
				foreach (IElement element in collection)
				{
					INeighbourBoundPanel panel = GetNeighbourBoundPanel(element);
					if ((panel != null))
						list.Add(panel);
				}
				return list;
			}
		}
		
		/// <summary>
		/// Gets all subplates of this mainobject.
		/// 
		/// If you want subplates with a certain plane, use <see cref="GetSubPlates"/>
		/// </summary>
		/// <returns> all subplates. </returns>
		public virtual IList<ISubPlate> SubPlates
		{
			get
			{
				IList<ISubPlate> list = new ArrayList<ISubPlate>();
				IList<IPlate> plates = GetPlates("");
				foreach (IPlate p in plates)
				{
					list.AddAll(p.SubPlates);
				}
				return list;
			}
		}
		
		/// <summary>
		/// Gets all subplates that cross the plane.
		/// </summary>
		/// <param name="plane">
		/// the plane.
		/// </param>
		/// <returns> the subplates.
		/// </returns>
		public virtual IList<ISubPlate> GetSubPlates(Plane plane)
		{
			
			IList<ISubPlate> list = new ArrayList<ISubPlate>();
			IList<IPlate> plates = GetPlates(plane);
			foreach (IPlate p in plates)
			{
				list.AddAll(p.GetSubPlates(plane));
			}
			
			return list;
		}
		
		/// <summary>
		/// Get the Neighbour Object BoundPanel for given Element.
		/// </summary>
		/// <param name="e">the element for which to find the bp.</param>
		/// <returns>
		/// the neighbour boundpanel.
		/// </returns>
		private INeighbourBoundPanel GetNeighbourBoundPanel(IElement e)
		{
			System.String elementId = e.ID;
			INeighbourBoundPanel bp = _neighbourBoundPanelMap.Get(elementId);
			
			if ((bp == null))
			{
				// Neighbour boundpanels have no minimum-area filter, unlike stiffener boundpanels.
				bp = new NNeighbourBoundPanel(this, e);
				_neighbourBoundPanelMap.Add(elementId, bp);
			}
			
			return bp;
		}
		#endregion
	}
}
