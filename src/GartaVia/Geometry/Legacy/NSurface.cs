/*
 * Represents a native engine surface and answers area, bounding box, normal, closest point,
 * orientation and section queries through GMExt, keyed by RefNr. Sections by a principal plane are
 * sent as an axis code and a coordinate; other planes go through the plane-based call. Sections
 * against another surface use that surface's native reference. Part and owner surfaces come back
 * from the engine as names and are resolved into objects by the geometry manager. GetQuantities
 * turns a native record of strings, doubles or integers into a plain object array.
 */
using System;

using Soldemex.Legacy.NativeAccess;
using C5;
using Soldemex;
using Soldemex.Legacy;


namespace GartaVia.Geometry.Legacy
{
	
	public class NSurface : NGeometricObject, ISurface
	{
		
		public NSurface(long ptr, IGeometryManager mgr):base(ptr, mgr)
		{
		}
		
		public NSurface(long ptr, IGeometryManager mgr, string name):base(ptr, mgr, name)
		{
		}
		
		
		/// <summary>
		/// Same value as RefNr. GetSection(ISurface) reads it from the other surface.
		/// </summary>
		protected internal long GMReference
		{
			get
			{
				return (RefNr);
			}
			
		}
		
		public virtual double Area
		{
			get
			{
				return (GMExt.GetArea(RefNr));
			}
			
		}
		
		public virtual Box BoundingBox
		{
			get
			{
				// Unlike NRoom, the box is not cached; each read queries the engine.
				return (GMExt.GetBoundingBox(RefNr));
			}
		}
		
		public virtual Point3D GetIntersectionPoint(Point3D point, Vector3D direction)
		{
			return GMExt.GetPointOnSurface(RefNr, point, direction);
		}
		
		public virtual ICurve GetSection(Plane p)
		{
			// Principal planes take the axis-and-coordinate route; all other planes use
			// GMExt.GetSectionByPlane.
			if (p.PrincipalPlane)
			{
				return GetSectionAtPrincipalPlane(p);
			}
			
			ICurve c = GMExt.GetSectionByPlane(RefNr, p);
			return c;
		}
		
		private ICurve GetSectionAtPrincipalPlane(Plane plane)
		{
			Vector3D normal = plane.NormalVector.MainVector;
			Axis axis;
			// The normal is tested against X, then Z, then Y, and the first parallel axis wins.
			// For example, normal (0,0,1) through point (5,2,3) gives axis Z and coordinate 3.
			if (normal.IsParallel(AxisExtension.GetVector(Axis.X)))
			{
				axis = Axis.X;
			}
			else if (normal.IsParallel(AxisExtension.GetVector(Axis.Z)))
			{
				axis = Axis.Z;
			}
			else if (normal.IsParallel(AxisExtension.GetVector(Axis.Y)))
			{
				axis = Axis.Y;
			}
			else
			{
				axis = Axis.UNKNOWN;
			}
			Point3D p = plane.Point;
			double coordinate = Double.NaN;
			switch (axis)
			{
				
				case Axis.X:  {
						coordinate = p.X;
						break;
					}
				
				case Axis.Y:  {
						coordinate = p.Y;
						break;
					}
				
				case Axis.Z:  {
						coordinate = p.Z;
						break;
					}
				
				default:  {
						// A normal parallel to none of the three axes ends here with an exception.
						throw new SoldemexRuntimeException("Given plane must be principal plane");
					}
				
			}
			
			return GMExt.GetSection(RefNr, AxisExtension.AxisToInteger(axis), coordinate);
		}
		
		public virtual ICurve GetSection(ISurface surface)
		{
			// The other surface must be an NSurface, because its native reference is read
			// directly.
			long otherGMRef = ((NSurface) surface).GMReference;
			return GMExt.GetSection(RefNr, otherGMRef);
		}
		
		public virtual ICurve BorderCurve
		{
			get
			{
				return (GMExt.GetBoundaryCurve(RefNr));
			}
			
		}
		
		public virtual IList<ISurface> SurfaceParts
		{
			get
			{
				
				IGeometryManager geometryMgr = GeometryManager;
				
				IList<ISurface> surfaces = new ArrayList<ISurface>();
				// Each part name from the engine is resolved by the manager, and a new list is
				// built on every read.
				foreach (string name in GMExt.GetParts(RefNr))
				{
					surfaces.Add(geometryMgr.GetSurface(name));
				}
				return surfaces;
			}
			
		}
		
		public ISurface Part
		{
			get
			{
				throw new NotSupportedException("Not implemented yet");
			}
			
		}
		
		public ISurface GetPart(ISurface[] limits)
		{
			throw new NotSupportedException("Not implemented yet");
		}
		

		public virtual ISurface OwnerSurface
		{
			get
			{
				// The engine returns the owner's name, which the manager turns into a surface
				// object.
				return GeometryManager.GetSurface(GMExt.GetOwnerSurface(RefNr));
			}
			
		}
		
		public virtual Vector3D GetNormal(Point3D point)
		{
			return GMExt.GetNormal(RefNr, point);
		}
		
		public virtual double GetCurvature(Point3D point)
		{
			throw new NotSupportedException("Not implemented yet");
		}
		
		public virtual Orientation Orientation
		{
			get
			{
				int t = GMExt.GetOrientation(RefNr);
				// Enum.GetValues returns the values sorted by their underlying number. The engine
				// code is used as an index into that array, so 0 selects the lowest value, and an
				// out-of-range code throws IndexOutOfRangeException.
				Orientation[] vals = (Orientation[]) System.Enum.GetValues(typeof(Orientation));
				Orientation retval = vals[t];
				return retval;
			}
			
		}
		
		public virtual bool Planar
		{
			get
			{
				return (GMExt.IsPlanar(RefNr));
			}
			
		}
		
		public virtual Plane LocationPlane
		{
			get
			{
				return (GMExt.GetLocationPlane(RefNr));
			}
			
		}
		
		public virtual Point3D GetClosestPoint(Point3D point)
		{

			Point3D p;
			try
			{
				p = GMExt.GetClosestPointOnSurface(RefNr, point);
			}
			catch (Exception e)
			{
				// Any failure is rewrapped with the surface name and the queried point.
				throw new SystemException(Name + ", " + point, e);
			}
			return p;
		}
		
		public virtual System.Object[] GetQuantities(System.String id)
		{
			long ptr = GM.Qnt(this.Name, id);
			
			NRecord gmRec = NRecord.Create(ptr);
			// Null is returned only when NRecord.Create gives no record for the pointer.
			if (gmRec == null)
				return null;
			if (gmRec is NStringRecord)
			{
				NStringRecord gmRS = (NStringRecord) gmRec;
				return(CollectionConvertor.ToC5(gmRS.GetValues())).ToArray();
			}
			else if (gmRec is NDoubleRecord)
			{
				NDoubleRecord gmRD = (NDoubleRecord) gmRec;
				double[] doubleValues = gmRD.Values;
				object[] retval = new object[doubleValues.Length];
				for (int i = 0; i < doubleValues.Length; i++)
					retval[i] = doubleValues[i];
				return retval;
			}
			// Any record that is neither a string nor a double record is cast as an integer record
			// here.
			NIntegerRecord gmRI = (NIntegerRecord) gmRec;
			int[] intValues = gmRI.Values;
			object[] retval2 = new object[intValues.Length];
			for (int i = 0; i < intValues.Length; i++)
				retval2[i] = intValues[i];
			return retval2;
		}
	}
}
