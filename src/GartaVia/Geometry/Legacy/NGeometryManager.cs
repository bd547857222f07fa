using System;
using C5;
using GartaVia.Geometry;
using GartaVia.Project;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;
using Soldemex.Legacy.NativeAccess.Events;

namespace GartaVia.Geometry.Legacy
{
	#region NGeometryManager class

	public class NGeometryManager: INativeEventHandler, IGeometryManager
	{
		#region object types returned by native geometry manager
		public const int POINT = 0;
		public const int SPACE_CURVE = 1;
		public const int TANGENT_FUNCTION = 2;
		public const int SURFACE = 3;
		public const int ROOM = 4;
		public const int SURFACE_OBJECT = 5;
		#endregion

		#region Object instance maps
		private IDictionary<string, IRoom> _roomMap;
		private IDictionary<string, ISurface> _surfaceMap;
		private IDictionary<string, ICurve> _curveMap;
		#endregion

    private IProjectVersion _version;

    private bool _resetInProgress = false;

		public void EventOccuredHandler(object o, SoldemexNativeEventArgs events)
		{
			Reset();
		}

    public NGeometryManager(IProjectVersion version)
    {
      _version = version;
			_roomMap = new HashDictionary<string, IRoom>();
			_surfaceMap = new HashDictionary<string, ISurface>();
			_curveMap = new HashDictionary<string, ICurve>();
			// Any native event 10001 clears all cached objects; UnregisterChangeListening must use
			// the same id.
			NativeEventDispatcher.RegisterListener(10001, this);
    }

    protected internal IProjectVersion ProjectVersion { get { return _version; } }

		#region IGeometryManager Members

		/// <summary>
		/// Gets a named NCurve object set.
		/// </summary>
		/// <returns>the NCurve object if found, null otherwise</returns>
		public virtual ICurve GetCurve(string name)
		{
			ICurve curve = _curveMap.Get(name);
			if (curve == null)
			{
				long oPtr;
				try
				{
					oPtr = GMExt.GetObject(name, SPACE_CURVE);
				}
				catch (SoldemexRuntimeException)
				{
					return null;
				}
				// A native pointer of zero or less means the name was not found.
				if (oPtr <= 0) return null;
				// Curves are not added to the cache, so each lookup of an uncached curve creates a
				// new wrapper.
				curve = new NCurve(oPtr);
			}
			return curve;
		}

		/// <summary>
		/// Creates NCurve object
		/// </summary>
		/// <param name="points"> point set</param>
		/// <param name="name">unique name</param>
		/// <returns>new NCurve objectdefined by point set</returns>
		public virtual ICurve CreateCurve(Point3D[] points, string name)
		{
			return new NCurve(points, name);
		}

		public virtual ICurve CreateCurve(Point3D[] points)
		{
			return new NCurve(points);
		}

		public virtual ICurve CreateCurve(IList<Point3D> points)
		{
			Point3D[] p = points.ToArray();
			return CreateCurve(p);
		}

		/// <summary>
		/// Gets a named NSurface object
		/// </summary>
		/// <param name="name">unique identifier of surface</param>
		/// <returns>the NSurface object</returns>
		public virtual ISurface GetSurface(string name)
		{
			ISurface surface = _surfaceMap.Get(name);
			if (surface == null)
			{
				long oPtr;
				try
				{
					oPtr = GMExt.GetObject(name, SURFACE);
				}
				catch (SoldemexRuntimeException)
				{
					return null;
				}
				if (oPtr <= 0)
				{ // object not found. Try different type.
					// A name that is not a plain surface is retried as a surface object; both
					// kinds are cached under the same name.
					oPtr = GMExt.GetObject(name, SURFACE_OBJECT);
					if (oPtr <= 0) return null;
				}
				surface = new NSurface(oPtr, this, name);
				_surfaceMap.Add(name, surface);
			}
			return surface;
		}

		/// <summary>
		/// Gets a named NRoom object
		/// </summary>
		/// <param name="name">unique identifier of room</param>
		/// <returns>the NRoom object</returns>
		public virtual IRoom GetRoom(string name)
		{
			IRoom room = _roomMap.Get( name );
			if (room == null)
			{
				long oPtr;
				try
				{
					oPtr = GMExt.GetObject(name, ROOM);
				}
				catch (SoldemexRuntimeException)
				{
					return null;
				}
				if (oPtr <= 0) return null;
				// Rooms are also not cached here, unlike surfaces.
				room = new NRoom(oPtr, name, this);
			}
			return room;
		}

		/// <summary>
		/// Returns envelope curve of the passed curves, maximizing the selected coordinate
		/// </summary>
		/// <param name="curves">curves to envelope</param>
		/// <param name="plane">plane of the envelope</param>
		/// <param name="axis">axis of the coordinate to maximize</param>
		/// <returns>the envelope curve</returns>
		public virtual ICurve GetEnvelopeCurveMax(IList<ICurve> curves, Plane plane, Axis axis)
		{
			return GBExt.GetEnvelopeCurve(curves , plane, axis, +1);
		}

		/// <summary>
		/// Returns envelope curve of the passed curves, minimizing the selected coordinate
		/// </summary>
		/// <param name="curves">curves to envelope</param>
		/// <param name="plane">plane of the envelope</param>
		/// <param name="axis">axis of the coordinate to minimize</param>
		/// <returns>the envelope curve</returns>
		public virtual ICurve GetEnvelopeCurveMin(IList<ICurve> curves, Plane plane, Axis axis)
		{
			return GBExt.GetEnvelopeCurve(curves , plane, axis, -1);
		}

		/// <summary>
		/// Triggers deleting all geometric objects
		/// </summary>
		public virtual void Reset()
		{
			// Blocks Remove while the maps are being cleared, so removal callbacks from objects
			// leaving the maps do not modify the collections.
			_resetInProgress = true;
			_roomMap.Clear();
			_surfaceMap.Clear();
			_curveMap.Clear();
			_resetInProgress = false;
		}
		
		/// <summary>
		/// Remove the object from the geometry manager if it exists.
		/// </summary>
		/// <param name="obj">object to remove</param>
		internal void Remove(IGeometricObject obj)
		{
			if (_resetInProgress) return;
			// Checks are independent, so an object implementing several interfaces is removed from
			// each matching map.
			if (obj is IRoom)
			{
        _roomMap.Remove(obj.Name);
      }
      if (obj is ISurface)
			{
        _surfaceMap.Remove(obj.Name);
      }
      if (obj is ICurve)
			{
        _curveMap.Remove(obj.Name);
      }
    }

    /// <summary>
    /// Stop monitoring changes
    /// </summary>
    public void UnregisterChangeListening()
    {
			NativeEventDispatcher.RemoveListener(10001, this);
    }
    #endregion

		#region IGeometryManager Members

		/// <summary>
		/// Gets a named geometric object.
		/// </summary>
		/// <param name="name">name of the object</param>
		public virtual IGeometricObject GetObject(string name)
		{
			long oPtr;
			try
			{
				oPtr = GMExt.GetObject(name);
			}
			catch (SoldemexRuntimeException)
			{
				return null;
			}
			if (oPtr <= 0) return null;
			int objectCode = GMExt.GetType(oPtr);
			// Native type codes are the category itself (below 100) or carry it in the hundreds,
			// e.g. codes 3 and 305 both give category 3, a surface.
			switch (objectCode >= 100 ? objectCode / 100 : objectCode)
			{
				// Curves and tangent functions fall through to the default case and throw.
				case POINT: // -------------------------------------------------------
					throw new NotSupportedException("Not implemented yet");
				case ROOM: // ---------------------------------------------------------
					return GetRoom(name);
				case SURFACE: // -------------------------------------------------
					return GetSurface(name);
				case SURFACE_OBJECT: // ----------------------------------------------------
					return GetSurface(name);
				default:
					throw new NotSupportedException("The type of object is not yet supported");
			}
		}

		#endregion
	}
	#endregion
}
