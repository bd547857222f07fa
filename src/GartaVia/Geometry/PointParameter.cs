/*
 * An immutable curve position made of a branch number and a parameter value on that branch.
 * Positions order by branch first and then by value. START and END are fixed instances on branch 1
 * with values 1 and -1.
 */
using System;

namespace GartaVia.Geometry
{
	
	/// <deprecated> Point parameter should not be accessible to applications
	/// </deprecated>
	public sealed class PointParameter : IComparable<PointParameter>
	{
		public static readonly PointParameter START = new PointParameter(1, 1);
		public static readonly PointParameter END = new PointParameter(1, - 1);
		
		private readonly int _branch;
		private readonly double _pointParameter;
		
		
		public PointParameter(int branch, double pointParameter)
		{
			_branch = branch;
			_pointParameter = pointParameter;
		}
		
		public int Branch
		{
			get
			{
				return (_branch);
			}
			
		}
		
		public double Value
		{
			get
			{
				return (_pointParameter);
			}
			
		}
		
		public int CompareTo(PointParameter o)
		{
			// Branch decides first; for example, (1, 5.0) sorts before (2, 0.5) even though its
			// value is larger.
			if (Branch > o.Branch)
			{
				return 1;
			}
			else if (Branch < o.Branch)
			{
				return - 1;
			}
			else if (Value > o.Value)
			{
				return 1;
			}
			else if (Value < o.Value)
			{
				return - 1;
			}
			else
			{
				return 0;
			}
		}
	}
}
