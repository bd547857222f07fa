/*
 * Decodes two integer codes given at construction: a side code into a Side value and a boundary
 * number into a Boundary category. GetBoundary returns the raw number.
 */
namespace GartaVia.Topology
{
	public class ConnectionType
	{
		public enum Side
		{
			NOT_CONNECTED,
			INSIDE,
			OUTSIDE,
			INTERSECTS,
			SAME_PLANE
		}

		public enum Boundary
		{
			NOT_CONNECTED,
			NOT_BOUNDARY,
			OUTER_BOUNDARY,
			INNER_BOUNDARY
		}

		private int _side;

		private int _bnr;

		public ConnectionType(int side, int bnr)
		{
		    _side = side;
		    _bnr = bnr;
		}

		public Side GetSide()
		{
			// Codes 2, 0, 1 and -1 give SAME_PLANE, INTERSECTS, INSIDE and OUTSIDE; any other
			// value gives NOT_CONNECTED.
			if (_side == 2)
				return Side.SAME_PLANE;
			if (_side == 0)
				return Side.INTERSECTS;
			if (_side == 1)
				return Side.INSIDE;
			if (_side == -1)
				return Side.OUTSIDE;
			return Side.NOT_CONNECTED;
		}

		public int GetBoundary()
		{
			return _bnr;
		}

        public Boundary BoundaryType
	    {
	        get
	        {
	            // Example: 0 gives NOT_BOUNDARY, 5 gives OUTER_BOUNDARY and 150 gives
	            // INNER_BOUNDARY. Exactly 100 and negative numbers fall through to NOT_CONNECTED.
	            if (_bnr == 0)
	                return Boundary.NOT_BOUNDARY;
	            if (_bnr > 0 && _bnr < 100)
	                return Boundary.OUTER_BOUNDARY;
	            if (_bnr > 100)
	                return Boundary.INNER_BOUNDARY;
	            return Boundary.NOT_CONNECTED;
	        }
	    }
	}
}
