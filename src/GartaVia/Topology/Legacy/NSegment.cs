using System;
using System.Text;
using C5;
using GartaVia.Geometry;
using GartaVia.Geometry.Legacy;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;

namespace GartaVia.Topology.Legacy
{
	///<summary>NSegment</summary>
    ///<remarks>
    /// Segments are a one-dimentsional entities connecting two nodes describing
    /// a part of the outer boundary on an object.
    /// </remarks>
    public class NSegment : ISegment
	{
		#region Attributes
		private readonly NSegmentList _slist;
		private readonly int _index; //Index of this element in element collection _lrec
		private Box _box = null;
		private const double ENDPOINT_EQUALS_TOLERANCE = 2.0e-3;
        #endregion

		#region Constructors
		public NSegment(ISegmentList slist, int index)
		{
			// Segment indexes are one-based, so zero or a negative index is rejected.
			if (slist == null || index < 1) throw new ArgumentException("");
			_slist = (NSegmentList)slist;
			_index = index;
		}
        #endregion

        #region Implements ISegment
		public int Index
		{
			get { return _index; }
		}
		
		public virtual double Length
		{
			get { return _slist.GetLength(_index); }
		}

		public virtual Box BoundingBox
		{
			get
			{
				// The bounding box is fetched from native code once and then cached; a later
				// change to the segment list is not reflected.
				if (_box != null) return _box;

				double[] limits = TPL.Bbox(_slist.GetTopology().GetSoldemexPointer(), _slist.GetSoldemexPointer(),_index);
				_box = new Box(limits[0],limits[1],limits[2],limits[3],limits[4],limits[5]);
                return _box;
			}
		}

		public virtual string[] Features(string filter, string opt)
		{
			NDescription desc = NDescription.Create();
			try
			{
				NStringRecord rec = desc.CreateStringRecord();
				TPL.Features(_slist.GetTopology().GetSoldemexPointer(), _slist.GetSoldemexPointer(), _index, filter, rec.SoldemexPointer, opt);
				return RecordAsArray(rec);
			}
			finally
			{
				desc.Remove();
			}
		}
        private static string[] RecordAsArray(NStringRecord rec)
		{
		    return rec.Values;
		}

		public virtual string[] Features(Filter filter, string opt)
		{
			string flt = (filter == null) ? "*" : FilterConverter.Convert(filter);
			return Features(flt, opt);
		}
		///<summary>Returns the startpoint of the curve connecting the startnode of segment with the endnode of segment.</summary>
		public virtual Point3D StartPoint
		{
			get
			{
				// A negative index asks the native node lookup for the start node; a positive one
				// asks for the end node.
				return Point(-_index);
			}
		}
		///<summary>Returns the end of the curve connecting the startnode of segment with the endnode of segment.</summary>
		public virtual Point3D EndPoint
		{
			get
			{
				return Point(_index);
			}
		}

		public virtual ISegmentList ConnectedToStart(string filter, string opt)
		{
			return Connected(filter, opt, -_index);
		}
		public virtual ISegmentList ConnectedToStart(Filter filter, string opt)
		{
			// A null filter becomes an empty string here, but "*" in Features, so the two paths
			// pass different defaults to native code.
			string flt = (filter == null) ? "" : FilterConverter.Convert(filter);
			return ConnectedToStart(flt, opt);
		}

		public virtual ISegmentList ConnectedToEnd(string filter, string opt)
		{
			return Connected(filter, opt, _index);
		}
		public virtual ISegmentList ConnectedToEnd(Filter filter, string opt)
		{
			string flt = (filter == null) ? "" : FilterConverter.Convert(filter);
			return ConnectedToEnd(flt, opt);
		}

		public virtual ICurve GetCurve()
		{
			return GetCurve(null);
		}
		
		///<summary>Returns the curve connecting the startnode and endnode of segment.</summary>
		public virtual ICurve GetCurve(string name) {
			NDescription nd;
			if(name != null && name.Trim().Length > 0) {
				nd = NDescription.Create(name); 
			}
			else { 
				nd = NDescription.Create(); 
			}

			try {
				long crv = nd.SoldemexPointer;
				int rc = TPL.Curve(Topology.GetSoldemexPointer(), _slist.GetSoldemexPointer(), _index, crv, "");
				if (rc == 0) {
					nd.Remove();
					return null;
				}
				return new NCurve(crv);
			}
			catch(SystemException se) {
				nd.Remove();
				throw se;
			}
		}

		///<summary>Return list of elements adjacent to this segment from right side.</summary>
        ///<seealso cref="IElement.DirectionOfBoundary">IElement.DirectionOfBoundary</seealso>
		public virtual IList<IElement> GetNeighborElementsRight(IElementCollection ec) {
			//use natural order of elements in the collection
			return GetNeighborElements(ec, "R");
		}

		public virtual IList<IElement> GetNeighborElementsLeft(IElementCollection ec) {
			//use natural order of elements in the collection
			return GetNeighborElements(ec, "L");
		}

		public virtual IList<IElement> GetNeighborElements(IElementCollection ec) {
			return GetNeighborElements(ec, "B"); //use natural order of elements in the collection
		}

		///<summary>Returns the point having fraction as the distance along
		///                        the segment long curve divided by the length of the curve.</summary>
		public virtual Point3D GetPoint(double fraction) {
			ICurve crv = this.GetCurve();
			PointParameter par = crv.GetParameterByFraction(fraction);
			Point3D p3 = crv.GetPoint(par);
			// The temporary curve is removed right after use, but if the parameter or point lookup
			// throws, it stays allocated.
			crv.Remove();
			return p3;
		}

		///<summary>Does segment surround empty space, block or another element?
		///Segment is on inner boundary of an element but with regard to the whole structure
		///the segment might indicate the boundary of a block or opening.</summary>
		public virtual bool InnerBoundary {
			get {
				string[] ss = Features(Filter.Create(Filter.ObjectType.BOUNDARY), "");
				if (ss.Length == 0) return false;
					
				//   La sigue la informacion de las condiciones de contorno de la prancha,
				//    formada por la tripleta:
				//    2 numeros enteros +  1 caracter(s)
				//[0-99][0-99][0F?"]
				//Codificacion de la condicion de contorno segun los elementos
				//   existentes:
				//OE  : no hay elementos
				// P  : prancha
				//xxI : bloque
				//xxC : contenedor
				//xxO : abertura
				//BC  : separacion estructural
				for (int i=0, n=ss.Length; i<n; i++) {
					string frt = ss[i];
					int ldi = frt.IndexOf("/");
					// This expects each feature string to have a two-character prefix followed by
					// a number before "/"; for "XY12/…" it parses 12.
					string p2 = frt.Substring(2,ldi-2);
					int x = int.Parse(p2);
					// Any nonzero value modulo 100 marks an inner boundary; for example 200 gives
					// false and 205 gives true.
					if (x%100 > 0) return true;
				}
				return false;
			}
		}
		#endregion

		#region attributes and methods that don't follow isolation principles
		///<summary>protected internal, might move outside or remove</summary>
		protected internal NTopology Topology
		{
			get { return _slist.GetTopology(); }
		}

		///<summary>Check if plane is intersected by the segment.</summary>
		public virtual bool IsIntesectedBy(Plane plane)
		{
			Point3D p1 = StartPoint;
			Point3D p2 = EndPoint;
			double d1 = plane.SignedDistance(p1);
			double d2 = plane.SignedDistance(p2);
			// True only when the end points fall on strictly opposite sides; a point lying on the
			// plane counts as the non-negative side.
			return !((d1<0 && d2<0) || (d1>=0 && d2>=0));
		}
        #endregion

        #region Overrides: Equals, GetHashCode, ToString
        ///<summary>Segments are equal if they are in same segment list and have same index
        /// or they connect same nodes.</summary>
		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			else if (obj == this) return true;
			else if (obj is NSegment)
			{
				NSegment rhs = (NSegment) obj;
				// Segments from different topologies are never equal, even if their points match.
				if (Topology.GetSoldemexPointer() != rhs.Topology.GetSoldemexPointer()) return false;

                Point3D sp = this.StartPoint;
				Point3D ep = this.EndPoint;
				// End points are compared within 2.0e-3, but GetHashCode uses exact point hashes,
				// so nearly equal segments can hash differently.
				return sp.Approximates(rhs.StartPoint, ENDPOINT_EQUALS_TOLERANCE) 
					&& ep.Approximates(rhs.EndPoint, ENDPOINT_EQUALS_TOLERANCE);
			}

			return false;
		}
		public override int GetHashCode()
		{
			int result = 17;
			long topptr = Topology.GetSoldemexPointer();
			int msh = (int)(topptr^(topptr >> 32));
			result = 37 * result + msh;
			// Use GetHashCode() method of start and end point.
			result = 37 * result + StartPoint.GetHashCode();
			result = 37 * result + EndPoint.GetHashCode();
			return result;
		}
	
		public override string ToString()
		{
			string[] features = this.Features((Filter)null, "");
			int len = features.Length;
			StringBuilder sbr = new StringBuilder();
			for (int i=0; i<len; i++)
			{
				sbr.Append(features[i]);
				if (i<len-1) sbr.Append(" - ");
			}
			return (sbr.ToString()); 
		}
        #endregion

        #region Implements IIdentifiable
		public virtual string ID
		{
			get { return _slist.GetSoldemexPointer().ToString() + "_" + _index; }
		}
        #endregion

        #region Implements asymmetrical traversal
		///<summary> Previous segment from the same list as this segment. </summary>
        ///<returns>Previous segment or NULL if this was first</returns>
		public virtual ISegment Previous
		{
			get { 
				// Index 1 is the first segment, so there is no previous segment before it.
				if (_index-1 <= 0) return null;
				ISegment nseg = _slist.Get(_index-1);
				return nseg;
			}
		}

		///<summary> Next segment from the same list where this segment comes from. </summary>
		///<returns>Next segment or NULL if this was last</returns>
		public virtual ISegment Next
		{
			get { 
				if (_index+1 > _slist.Count()) return null;
				ISegment nseg = _slist.Get(_index+1);
				return nseg;
			}
		}
        #endregion


        #region Helper
		private IList<IElement> GetNeighborElements(IElementCollection ec, string opt) {

			// The using block disposes the description and its record even when the native call
			// throws.
			using(NDescription desc = NDescription.Create()) {
				// This is deleted when desc object is disposed
				NIntegerRecord neighborRec = desc.CreateInt32Record();
				int count = TPL.Neighbor(_slist.GetTopology().GetSoldemexPointer(), ((NElementCollection)ec).GetSoldemexPointer(), _slist.GetSoldemexPointer(), _index, neighborRec.SoldemexPointer, opt);
				IList<IElement> retList = new ArrayList<IElement>(count);

                for (int i = 1; i <= count; ++i)
                {
                    int currentIndex = neighborRec.Get(i);
                    // The native call encodes each neighbour as element index × 1000 plus a
                    // remainder; for example 12003 refers to element 12.
                    int elemIndex = currentIndex / 1000;
                    retList.Add(ec.Get(elemIndex));
					}

				return retList;
			}
		}

		private ISegmentList Connected(string filter, string opt, int index)
		{
			NTopology top = _slist.GetTopology();
			NDescription work = top.WorkingDescription();
			// The record is created in the working description and lives until the topology is
			// removed.
			NDoubleRecord rec = work.CreateDoubleRecord();
			TPL.Connected(top.GetSoldemexPointer(), _slist.GetSoldemexPointer(), index, filter, rec.SoldemexPointer, opt);
			return new NSegmentList(_slist.GetTopology(),rec);
		}

		private Point3D Point(int index)
		{
			return TPLExt.Node(_slist.GetTopology().GetSoldemexPointer(), _slist.GetSoldemexPointer(), index, "");
		}
        #endregion

        #region Normal vectors
        public virtual Vector3D DirectionAtEnd
		{
			get
			{
				return GetDirection(PointParameter.END);
			}
		}

		public virtual Vector3D DirectionAtStart
		{
			get
			{
				return GetDirection(PointParameter.START);
			}
		}

		private Vector3D GetDirection(PointParameter pParam)
		{
			ICurve sc = null;
			try
			{
				sc = GetCurve();
				Vector3D v3d = sc.DirectionAtPoint(pParam);
				return v3d; 
			}
			catch(SoldemexNativeException)
			{
				return null;
			}
			finally
			{
				// The curve is removed on every path, including the error path.
				if(sc != null) sc.Remove();
			}
		}
        #endregion
    }//End NSegment
}//End Namespace
