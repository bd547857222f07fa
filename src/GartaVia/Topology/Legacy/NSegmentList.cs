/*
 * Presents a native segment list of a topology as one-based ISegment objects. The constructor
 * reads the segment count once and sizes a cache, so each index gets a single NSegment that is
 * created on first access and then reused. The bounding box and the segment lengths are fetched
 * from native code lazily and kept, while feature queries use a temporary description that is
 * removed when they finish. Spatial queries take all segments and filter them in managed code,
 * with a shortcut for planes normal to a coordinate axis. SegmentIterator walks the list through
 * Get.
 */
using System;
using System.Collections;
using C5;

using GartaVia.Geometry;
using Soldemex.Legacy;
using NativeAccess = Soldemex.Legacy.NativeAccess;
using Soldemex.Util;

namespace GartaVia.Topology.Legacy
{
	public class NSegmentList : ISegmentList
	{
		private readonly NTopology _topology;
		private readonly NDoubleRecord _slist;
		
		/// <summary>
		/// One slot per segment, filled lazily by Get; slot i holds segment i + 1.
		/// </summary>
		private readonly NSegment[] _segmentCache;
		
		private readonly int _count;
		
		/// <summary>
		/// Lengths of all segments, loaded by the first GetLength call.
		/// </summary>
		private double[] _lengths;
		
		private Box _boundingBox;

		System.Collections.Generic.IEnumerator<ISegment> System.Collections.Generic.IEnumerable<ISegment>.GetEnumerator()
		{
			return new SegmentIterator(this);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
		   throw new NotSupportedException();
		}
		
		public NSegmentList(NTopology top, NDoubleRecord slist)
		{
			if (top == null || slist == null) throw new System.ArgumentException("null as parameter not allowed");
			_topology = top;
			_slist = slist;
		
			// The count is read once here; the cache and the bounds check in Get both depend on
			// it.
			_count = NativeAccess.TPL.Count(_slist.SoldemexPointer, 0);
		
			_segmentCache = new NSegment[_count];
		}
		
		public virtual int Count()
		{
		    return _count;
		}
		
		public virtual Box BoundingBox
		{
			get
			{
			     if (_boundingBox != null)
				return _boundingBox;
		
			    double[] limits = NativeAccess.TPL.Bbox(_topology.GetSoldemexPointer(),
			                    _slist.SoldemexPointer, 0);
		
			   // The six native limits are passed to Box in the order they are returned, and the
			   // box is cached for later reads.
			   return _boundingBox = new Box(limits[0], limits[1], limits[2], limits[3], limits[4], limits[5]);
		       }
		}
		
		public virtual string[] GetFeatures(string filter, string opt)
		{
			// create a description for the query result
			NDescription resultDescr = NDescription.Create();
			try 
			{
				NStringRecord result = resultDescr.CreateStringRecord();
				NativeAccess.TPL.Features(_topology.GetSoldemexPointer(), 
					_slist.SoldemexPointer, 0.0,
					filter, result.SoldemexPointer,
					opt);

				string[] res = RecordAsArray(result);
				return res;
			} 
			finally 
			{
			    // The temporary description is removed even when the native call throws; on
			    // success its values were already read into res.
			    resultDescr.Remove();
			}
		}
		
		private static string[] RecordAsArray(NStringRecord rec)
		{
			return rec.Values;
		}
		
		public virtual string[] GetFeatures(Filter filter, string opt)
		{
			return GetFeatures(FilterConverter.Convert(filter), opt);
		}
		
		public virtual ISegment Get(int index)
		{
			// index is one-based
			if (index < 1 || index > Count())
			    throw new System.IndexOutOfRangeException("NSegmentList.get, index=" + index + " count=" + Count());
				// this assumes that the random access operation is faster than the
				// the sequential one...which is actually not true that often
			int i = index - 1;
			if (_segmentCache[i] == null)
				_segmentCache[i] = new NSegment(this, index);
			return _segmentCache[i];
		}
		
		public virtual IList<ISegment> GetSegments()
		{
			IList<ISegment> segments = new ArrayList<ISegment>();
			int cnt = Count();
			for (int i = 0; i < cnt; i++) 
			{
				segments.Add(Get(i + 1));
			}
			return segments;
		}
		
		public virtual IList<ISegment> GetSegments(Box box)
		{
			IList<ISegment> ss = GetSegments();
			
			IList<ISegment> fitting = new ArrayList<ISegment>();
			foreach (ISegment seg in ss)
			{
				if ( ! box.IsOutside(seg.BoundingBox))
					fitting.Add(seg);
			}
			return fitting;
		}
		
		public virtual IList<ISegment> GetSegments(Plane plane)
		{
			double planeCoord = double.NaN;
			Axis axis = Axis.None;
			if (plane.IsNormal(Line3D.X_AXIS))
			{
				planeCoord = plane.Point.X;
				axis = Axis.X;
			} else if (plane.IsNormal(Line3D.Y_AXIS))
			{
				planeCoord = plane.Point.Y;
				axis = Axis.Y;
			} else if (plane.IsNormal(Line3D.Z_AXIS))
			{
				planeCoord = plane.Point.Z;
				axis = Axis.Z;
			} else
			{
				// A plane that is not normal to an axis needs the exact per-segment intersection
				// test.
				return GetIntersectedSegments(plane);
			}
			
			IList<ISegment> candidates = GetSegments(); 
			ArrayList<ISegment> fitting = new ArrayList<ISegment>();
			AssertInstanceOfRandomAccess(candidates);
			for (int cnt = candidates.Count, i = 0; i < cnt; i++) 
			{
				ISegment seg = candidates[i];
				Box boundingBox = seg.BoundingBox;
				// Only the limits of the chosen axis are tested: for a plane normal to X through x
				// = 5, a segment whose box spans x 3 to 7 is kept and one spanning 6 to 9 is not.
				if (!((axis != Axis.X || ! boundingBox.XLimits.IsIncluding(planeCoord))
				   && (axis != Axis.Y || ! boundingBox.YLimits.IsIncluding(planeCoord))
				   && (axis != Axis.Z || ! boundingBox.ZLimits.IsIncluding(planeCoord))))
				{
					fitting.Add(seg);
				}
			}
			return fitting;
		}
		
		private IList<ISegment> GetIntersectedSegments(Plane plane)
		{
			IList<ISegment> candidates = GetSegments(); 
			ArrayList<ISegment> fitting = new ArrayList<ISegment>();
			AssertInstanceOfRandomAccess(candidates);
			for (int cnt = candidates.Count, i = 0; i < cnt; i++) 
			{
				ISegment seg = candidates[i];
				if (seg.IsIntesectedBy(plane))
					fitting.Add(seg);
			}
			return fitting;
		}
		
		internal protected NTopology GetTopology()
		{
			return _topology;
		}
		
		internal protected long GetSoldemexPointer()
		{
			return _slist.SoldemexPointer;
		}
		
		internal protected NDoubleRecord GetSegmentList()
		{
			return _slist;
		}
		
		internal double GetLength(int segmentIndex)
		{
			if (_lengths == null) 
			{
			        NDescription desc = NDescription.Create();
			        try
			        {
				    NDoubleRecord lengths = desc.CreateDoubleRecord();
				    NativeAccess.TPL.Lengths(GetTopology().GetSoldemexPointer(), GetSoldemexPointer(), lengths.SoldemexPointer, "");
				    _lengths = lengths.Values;
				}
				finally
				{
				    desc.Remove();
				}
			}
			AssertLength(_lengths.Length);
			// segmentIndex is one-based like Get, so index 1 reads _lengths[0].
			return _lengths[segmentIndex - 1];
		}
		
		
		void AssertLength(int length)
		{
		}
		
		void AssertInstanceOfRandomAccess(IList<ISegment> slist)
		{
		}
	}
	
	internal class SegmentIterator : System.Collections.Generic.IEnumerator<ISegment>, IEnumerator
	{
		
		private readonly int _size;
		private int _currentIndex;
		private NSegmentList _segmentList;
		
		public SegmentIterator(NSegmentList segmentList)
		{
			_segmentList = segmentList;
			_size = _segmentList.Count();
			_currentIndex = 0;
		}
		
		public virtual bool MoveNext()
		{
			// Post-increment leaves _currentIndex one-based for Current: with two segments,
			// MoveNext returns true twice (Current is segment 1, then 2) and false on the third
			// call.
			int myIndex = _currentIndex++;
			return myIndex < _size ? true : false;
		}
		
		public void Dispose()
		{
		       _segmentList = null;
		       // After Dispose, Current fails because the list reference has been cleared.
		       _currentIndex = -1;
		}


		public void Reset()
		{
		       _currentIndex = 0;
		}

		ISegment System.Collections.Generic.IEnumerator<ISegment>.Current
		{
			get
			{
				// Before the first MoveNext the index is 0, so Get throws
				// IndexOutOfRangeException.
				return _segmentList.Get(_currentIndex);
			}
		}
		
		object IEnumerator.Current 
		{
			get 
			{
				return _segmentList.Get(_currentIndex);
			}
		}
	}
}
