/*
 * Gives a view of a steel model narrowed to a fixed box. Model-wide data such as geometry,
 * materials, profiles, version and steel manager come straight from the wrapped NSteelModel.
 * Main-object queries are answered here: names are selected through STExt with limits set, and
 * only objects whose extent is not outside the box are kept. Each kept object is wrapped in
 * NMainObjectLimited and cached by name, so repeated lookups return the same instance until Reset
 * empties the cache. Plates and stiffeners are reached through their owning main object, and
 * topology is handed on only for principal planes that cross the box.
 */
using System;
using GartaVia.Geometry;
using GartaVia.Project;
using GartaVia.Project.Legacy;
using GartaVia.Topology;
using GartaVia.Util;
using Soldemex.Legacy.NativeAccess;
using Soldemex.TableProcessing.Legacy;
using C5;

namespace GartaVia.Steel.Legacy
{
	public class NSteelModelLimited : ISteelModelLimited
	{
		/// <summary>
		/// Full model that model-wide properties, profile and material lookups and the accepted
		/// GetTopology call are forwarded to.
		/// </summary>
		private readonly NSteelModel _model;
		/// <summary>
		/// Limits fixed by the constructor; every main-object test and plane check in this class is
		/// measured against this box.
		/// </summary>
		private readonly Box _box = null;
		
		/// <summary>
		/// Cache from name to NMainObjectLimited; it only ever holds objects that passed
		/// HasMainObject, and Reset empties it.
		/// </summary>
		private IDictionary<string,IMainObject> _moMap;

		public NSteelModelLimited (NSteelModel model, Box box)
		{
			_moMap = new HashDictionary<string,IMainObject>();
			_model = model;
			_box = box;
		}

		public virtual Box Limits
		{
			get
			{
				return _box;
			}
		}

		public virtual IList<IBracket> GetBrackets (Box box, params BracketType[] types)
		{
			throw new NotSupportedException ("Not implemented yet");
		}


		public virtual IList<IBracket> GetBrackets (Box box, string criteria)
		{
			throw new NotSupportedException ("Not implemented yet");
		}

		/// <summary>
		/// Not narrowed to the box: the full model's geometry manager is returned as is.
		/// </summary>
		public virtual IGeometryManager GeometryManager
		{
			get
			{
				return _model.GeometryManager;
			}
		} 
		

		public virtual IList<IMainObject> GetLongitudinalMainObjects (Plane plane)
		{
			throw new NotSupportedException ("Not implemented yet");
		}

		/// <summary>
		/// True only when STExt knows the name and the box built from the XMIN to ZMAX values read
		/// for it is not outside _box, so partly overlapping objects count.
		/// </summary>
		private bool HasMainObject(string name)
		{
			bool hasMo=false;
			if (STExt.ContainsMainObject(name))
			{
				// The Box arguments go min then max for X, then Y, then Z.
				Box moLim = new Box((double)GM.Qnt(name,"XMIN",""),(double)GM.Qnt(name,"XMAX",""),(double)GM.Qnt(name,"YMIN",""),				            			(double)GM.Qnt(name,"YMAX",""),(double)GM.Qnt(name,"ZMIN",""),(double)GM.Qnt(name,"ZMAX",""));
				if (!moLim.IsOutside(_box)) hasMo = true;
			}
			return hasMo;
		}
		/// <summary>
		/// Returns a cached object when there is one; otherwise it checks the name against the box
		/// and wraps and caches it. Unknown names and names outside the box give null and are not
		/// cached, so later calls check them again.
		/// </summary>
		public virtual IMainObject GetMainObjectByName (string name)
		{
			IMainObject mo = _moMap.Get(name);
			if (mo == null)
			{
				if (!HasMainObject(name)) return null;
				mo = new NMainObjectLimited(name,this, _box);				
				_moMap.Add(name, mo);
			}
			return mo;
		}

		/// <summary>
		/// STExt limits come from the given box, not _box, but every name still passes through
		/// GetMainObjectByName. The result therefore holds objects selected in box that also touch
		/// _box. The finally block cancels the limits even when Select or wrapping throws.
		/// </summary>
		public virtual IList<IMainObject> GetMainObjects (Box box, string criteria)
		{
			try
			{
				STExt.SetLimits (box);
				if (criteria == null) criteria = "";
				string[] names = STExt.Select ("", "M", criteria, "");
				int size = names.Length;
				IList<IMainObject> mos = new ArrayList<IMainObject> (size);
				for (int i = 0; i < size; i++)
				{
					IMainObject mo = GetMainObjectByName (names [i]);
					// Names rejected by the box test come back null and are dropped, so the list
					// can be shorter than names.
					if (mo != null) mos.Add (mo);
					
				}
				return mos;
			}
			finally
			{
				STExt.CancelLimits ();
			}
		}

		/// <summary>
		/// Accepts only planes normal to X, Y or Z. When the plane's coordinate on that axis is
		/// outside _box, it returns the shared empty list. Otherwise it keeps each main object
		/// whose own bounding box spans that coordinate. Example: a plane normal to X at x = 10
		/// with box X limits 0 to 20 passes; an object with X limits 5 to 8 is dropped and one with
		/// 8 to 12 is kept.
		/// </summary>
		public virtual IList<IMainObject> GetMainObjects (Plane plane, string criteria)
		{
			bool? xn = plane.IsNormal (Line3D.X_AXIS);
			bool? yn = plane.IsNormal (Line3D.Y_AXIS);
			bool? zn = plane.IsNormal (Line3D.Z_AXIS);
			if (!xn.Value && !yn.Value && !zn.Value) throw new System.ArgumentException ("only principal planes are supported");
			double coord = double.NaN;
			if (xn.Value)
			{
				coord = plane.Point.X;
				if (!_box.XLimits.IsIncluding (coord)) return EmptyCollectionsUtil.MainObjectEmptyList;
			}
			if (yn.Value)
			{
				coord = plane.Point.Y;
				if (!_box.YLimits.IsIncluding (coord)) return EmptyCollectionsUtil.MainObjectEmptyList;
			}
			if (zn.Value)
			{
				coord = plane.Point.Z;
				if (!_box.ZLimits.IsIncluding (coord)) return EmptyCollectionsUtil.MainObjectEmptyList;
			}

			// Candidates come from the criteria query limited to _box; the loop below narrows them
			// to the plane.
			IList<IMainObject> pmos = new ArrayList<IMainObject> ();
			IList<IMainObject> mos = GetMainObjects (criteria);
			#region core loop
			foreach (IMainObject mo in mos)
			{
				// Uses each object's own bounding box, not _box, to decide whether the plane cuts
				// it.
				Box box = mo.BoundingBox;
				if (xn.Value)
				{
					Limits xLimits = box.XLimits;
					if (xLimits.IsIncluding (coord)) pmos.Add (mo);
				}
				else if (yn.Value)
				{
					Limits yLimits = box.YLimits;
					if (yLimits.IsIncluding (coord)) pmos.Add (mo);
				}
				else if (zn.Value)
				{
					Limits zLimits = box.ZLimits;
					if (zLimits.IsIncluding (coord)) pmos.Add (mo);
				}
			}
			#endregion
			return pmos;
		}
		
		/// <summary>
		/// Same flow as the box overload, but the STExt limits are _box itself.
		/// </summary>
		public virtual IList<IMainObject> GetMainObjects (string criteria)
		{
			try
			{
				STExt.SetLimits (_box);
				if (criteria == null) criteria = "";
				string[] names = STExt.Select ("", "M", criteria, "");
				int size = names.Length;
				IList<IMainObject> mos = new ArrayList<IMainObject> (size);
				for (int i = 0; i < size; i++)
				{
					IMainObject mo = GetMainObjectByName (names [i]);
					if (mo != null) mos.Add (mo);
				}
				return mos;
			}
			finally
			{
				STExt.CancelLimits ();
			}
		}
		
		public virtual IMaterial GetMaterial (string name)
		{
			return _model.GetMaterial (name);
		}
		
		public virtual string ModelName
		{
			get
			{
				return _model.ModelName;
			}
			
		}
		
		public virtual IProfile GetOpeningProfile (string name)
		{
			return _model.GetOpeningProfile (name);
		}
		
		public virtual IList<IPlate> GetPlates (Box box)
		{
			throw new NotSupportedException ("Not implemented yet");
		}
		
		public virtual IList<IPlate> GetPlates (Plane plane)
		{
			throw new NotSupportedException ("Not implemented yet");
		}

		public virtual IProjectVersion ProjectVersion
		{
			get
			{
				return _model.ProjectVersion;
			}
		}
		
		public virtual ISteelSection GetSection (string axis, double coordinate, double marg)
		{
			throw new NotSupportedException ("Not implemented yet");
		}
		
		public virtual ISteelSection GetSection (string axis, double coordinate)
		{
			throw new NotSupportedException ("Not implemented yet");
		}
		
		public virtual ISteelManager SteelManager
		{
			get
			{
				return _model.SteelManager;
			}
			
		}
		
		/// <summary>
		/// STExt decides the object kind. NULL gives null, main objects come from the cache, and
		/// plates and stiffeners come through their owner. Every other kind throws.
		/// </summary>
		public virtual ISteelObject GetSteelObject (string name)
		{
			SteelObjectType type = STExt.TypeOfObject (name);
			if (type == SteelObjectType.NULL) return null;
			string noImplmsg = "Not implemented yet";
			switch (type)
			{
				case SteelObjectType.BLOCK : 
					throw new NotSupportedException (noImplmsg);
				case SteelObjectType.BRACKET : 
					throw new NotSupportedException (noImplmsg);
				case SteelObjectType.HOLE : 
					throw new NotSupportedException (noImplmsg);
				case SteelObjectType.MAIN_OBJECT : 
					return GetMainObjectByName(name);
				case SteelObjectType.OPENING : 
					throw new NotSupportedException (noImplmsg);
				case SteelObjectType.PLATE : 
					// Plates and stiffeners are reached through their owning main object, resolved
					// from the name; an owner outside the box gives null.
					IMainObject mo = GetRelatedMainObject(name);
					return mo == null ? null : mo.GetPlate (name);
				case SteelObjectType.STIFFENER : 
					mo= GetRelatedMainObject(name);
					return mo == null ? null : mo.GetStiffener (name);
				default : 
					throw new NotSupportedException (noImplmsg);
			}
		}
		
		public virtual IProfile GetStiffenerProfile (string name)
		{
			return _model.GetStiffenerProfile (name);
		}
		
		public virtual ISteelModel[] SubModels
		{
			get
			{
				throw new NotSupportedException ("Not implemented yet");
			}
			
		}
		
		/// <summary>
		/// The plane must be a principal plane with its coordinate inside _box, as CheckPlane
		/// checks. The request then goes to the full model unchanged; molist is not filtered here.
		/// </summary>
		public virtual ITopology GetTopology (Plane plane, IList<IMainObject> molist, ObjectsToAdd flag, string seamCriteria, string options)
		{
			if (CheckPlane(plane)!=Axis.NONE)
			{
				return _model.GetTopology(plane, molist, flag, seamCriteria, options);
			}
			else
				throw new SoldemexRuntimeException("Plane is outside the limited model");
				
		}
		
		public virtual ITopology GetTopology (Plane plane, IList<IMainObject> molist, string options)
		{
			throw new NotSupportedException ("Not implemented yet");
		}
		
		public virtual ITopology GetTopology (Plane plane, ObjectsToAdd flag, string options)
		{
			throw new NotSupportedException ("Not implemented yet");
		}
		
		public virtual ITopology GetTopology (Plane plane, ObjectsToAdd flag)
		{
			throw new NotSupportedException ("Not implemented yet");
		}
		
		/// <summary>
		/// The cast holds because only GetMainObjectByName fills the map, and it only adds
		/// NMainObjectLimited. Each object is reset before the map is cleared.
		/// </summary>
		public virtual void Reset ()
		{
			foreach (IMainObject mo in _moMap.Values)
			{
				((NMainObjectLimited) mo).Reset ();
			}
			_moMap.Clear ();
		}

		public virtual ISteelObject[] SelectSteelObjects (int objectType, string criteria)
		{
			throw new NotSupportedException ("Not implemented yet");
		}
		
		public virtual ISteelObject[] SelectSteelObjects (int objectType)
		{
			throw new NotSupportedException ("Not implemented yet");
		}
		
		/// <summary>
		/// A limited model refuses to be narrowed again and always throws.
		/// </summary>
		public virtual ISteelModelLimited GetLimitedModel (Box box)
		{
			throw new NotSupportedException ("This cannot be called to Limited Model");
		}
		
		/// <summary>
		/// The main-object name is everything after the first '/': "A/B/C" gives "B/C". With no
		/// '/', IndexOf gives -1, the start becomes 0 and the whole string is used.
		/// </summary>
		public virtual IMainObject GetRelatedMainObject (string stid)
		{
			string moName = stid.Substring(stid.IndexOf("/")+1, stid.Length-(stid.IndexOf("/")+1));
			return GetMainObjectByName(moName);
		}
		
		/// <summary>
		/// Mirrors the first checks of GetMainObjects(Plane, string) but uses else-if, so only the
		/// first normal axis found is tested. It returns NONE for oblique planes or when the
		/// coordinate lies outside _box.
		/// </summary>
		private Axis CheckPlane(Plane plane)
		{
			Axis axis = Axis.NONE;
			bool? xn = plane.IsNormal (Line3D.X_AXIS);
			bool? yn = plane.IsNormal (Line3D.Y_AXIS);
			bool? zn = plane.IsNormal (Line3D.Z_AXIS);
			if (!xn.Value && !yn.Value && !zn.Value) return axis;
			double coord = double.NaN;
			if (xn.Value)
			{
				coord = plane.Point.X;
				if (_box.XLimits.IsIncluding (coord)) axis = Axis.X;
			}
			else if (yn.Value)
			{
				coord = plane.Point.Y;
				if (_box.YLimits.IsIncluding (coord)) axis = Axis.Y;
			}
			else if (zn.Value)
			{
				coord = plane.Point.Z;
				if (_box.ZLimits.IsIncluding (coord)) axis = Axis.Z;
			}

			return axis;
		}
	}
}
