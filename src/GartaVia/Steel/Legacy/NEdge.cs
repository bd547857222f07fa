using System;
using System.Text;
using C5;
using GartaVia.Geometry;

using GartaVia.Topology;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;

using ICurve = GartaVia.Geometry.ICurve;
using NCurve = GartaVia.Geometry.Legacy.NCurve;

namespace GartaVia.Steel.Legacy
{
	/// <summary>
	/// A refence line on an object.
	/// Used e.g. by the Tartan representation.
	/// </summary>
	public sealed class NEdge : IEdge
	{
		/// <summary>
		/// Edges are joined in the order given, so each one has to start where the previous one
		/// ends.
		/// </summary>
		internal NEdge(params NEdge[] edges)
		{
			if (edges.Length==0)
				throw new ArgumentException("at least one Edge is required");

			if (!Connected(edges))
				throw new ArgumentException("Edges are not connected.");

			int size=0;
			foreach(NEdge edge in edges)
				size+=edge.GetSegments().Count;

			// Preallocated to the total segment count; the segments are shared with the source
			// edges, not copied.
			IList<ISegment> slist = new ArrayList<ISegment>(size);
			foreach(NEdge edge in edges)
				slist.AddAll(edge.GetSegments());

			_segments = slist;
		}

		internal NEdge(IList<ISegment> slist)
		{
			if(slist==null || slist.Count==0)
				throw new ArgumentException("at least one segment is required");

			_segments=slist;
		}

		#region IEdge Members
		/// <summary>
		/// The total length of the edge.
		/// </summary>
		public double Length
		{
			get
			{
				double length=0;
				foreach(ISegment segment in _segments)
				{
					length+=segment.Length;
				}
				return length;
			}
		}


		/// <summary>
		/// Features of an edge
		/// </summary>
		/// <geninclude />
		public IList<string> Features
		{
			get
			{
				IList<string> features = new ArrayList<string>();
				foreach(ISegment segment in _segments)
				{
					// Features are de-duplicated while the order of first appearance is kept; the
					// Contains check is a linear scan.
					foreach (string feature in segment.Features((Filter)null, ""))
						if(!features.Contains(feature))
							features.Add(feature);
				}
				return features;
			}
		}


		/// <summary>
		/// The first point of an edge
		/// </summary>
		public Point3D StartPoint
		{
			get
			{
				return _segments[0].StartPoint;
			}
		}


		/// <summary>
		/// The last point of an edge.
		/// </summary>
		public Point3D EndPoint
		{
			get
			{
				int pos = _segments.Count-1;
				return _segments[pos].EndPoint;
			}
		}

		/// <summary>
		/// The midpoint of an edge, that is a point at half the edge length.
		/// </summary>
		public Point3D MidPoint
		{
			get
			{
				// A temporary curve is built only to find the arc-length midpoint and is removed
				// afterwards.
				ICurve z = Curve;
				try 
				{ 
					PointParameter midParameter = z.GetParameterByFraction(0.5);
					Point3D midPoint = z.GetPoint(midParameter);
				  
					return midPoint;
				}
				finally
				{
					if (z != null)
						z.Remove();
				}
			}
		}


		/// <summary>
		/// The midpoint of the chord of an edge, that is a point at the midpoint of
		/// thechord of an edge.
		/// </summary>
		public Point3D MidPointOfChord
		{
			get
			{
				Point3D start = StartPoint;
				Point3D end = EndPoint;
				// This is the midpoint of the straight line between the ends, which differs from
				// MidPoint on curved edges.
				return start.GetMidPoint(end);
			}
		}

		/// <summary>
		/// The curve that was used to generate this edge.
		/// </summary>
		public ICurve Curve
		{
			get
			{
				// The curve is given a temporary name, and the caller owns it and must remove it.
				string key=DMExt.TemporaryName;
				return GetCurve(key);
			}
		}

		/// <summary>
		/// Returns a curve representation of a edge.
		/// To be used with the cloned parameter
		/// </summary>
		/// <param name="name">Name of the curve</param>
		/// <geninclude />
		public ICurve GetCurve(string name)
		{
			NDescription description = NDescription.Create(name);
			try 
			{ 
				foreach(ISegment segment in _segments)
				{
				    NCurve segCurve = (NCurve)segment.GetCurve("TOP*TEMP*CURVE");
					try 
					{ 
					    long handle = segCurve.Handle;
						// Every branch of each segment curve is copied into the new description
						// before the branches are connected.
						int branches=DM.Records(handle, 1001);
						for(int i=0;i<branches;i++)
						{ //segCurve should be a curve
							GBExt.CopyBranch(segCurve.Handle, i+1, description.SoldemexPointer);
						}
					}
					finally
					{
						if (segCurve != null)
							segCurve.Remove();
					}
				}
				GBExt.ConnectBranches(description.SoldemexPointer);
				return new NCurve(description.SoldemexPointer);
			}
			catch (SystemException sysExc)
			{
				// On failure the partly built description is removed so no orphan record remains;
				// other exception types do not remove it.
				description.Remove();
				throw sysExc;
			}
		}

		#endregion

		#region Object Members
		/// <exclude />
		public override string ToString()
		{
			StringBuilder sb=new StringBuilder();
			sb.Append(StartPoint.ToString());
			sb.Append(" ... ");
			sb.Append(EndPoint.ToString());

			return sb.ToString();
		}

		#endregion
		#region Internal 
				
		internal IList<ISegment> GetSegments()
		{
			return _segments;
		}


		#endregion

		#region private
		private static bool Connected(params NEdge[] edges)
		{
			if (edges.Length==0)
				throw new ArgumentException("At least 1 NEdge needed");
				
			if (edges.Length==1)
				return true;
			else
			{
				const double eps = 1e-4;
				
				for (int ix=1;ix<edges.Length;ix++)
				{
					// Consecutive edges count as connected when the gap between an end and the
					// next start is at most 1e-4.
					if (edges[ix].StartPoint.GetDistance(edges[ix-1].EndPoint) > eps)
						return false;
				}
			}
			
			return true;
		}
		#endregion

		#region Fields
        // list of segments composing this edge 
		readonly IList<ISegment> _segments;
		#endregion
	}
}
