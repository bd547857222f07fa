using System;
using Soldemex;
using GartaVia.Geometry;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;
using GartaVia.Geometry.Legacy;   

namespace GartaVia.Steel.Legacy
{
	// Traces are not needed as curves or from geometric point of view but 
	// it allows implementing too many methods of BaseObject just as delegates
	// So trace can refrence to a "ghost" NMainObject but it never registered
	// to the Native side MO tracking.
	public class NTrace : NCurve, ITrace
	{
        private readonly NDescription _descr;
		private readonly int _index;
		private readonly IMainObject _mainObject;

		/// <summary>
		/// Copies branch number index of the seam or trace description into a new description that
		/// this curve owns.
		/// </summary>
		internal NTrace (int index, IMainObject mo, bool seam): base(Initialize(index, mo, seam))
		{
			_descr = ((NMainObject)mo).GetTraceDescription (seam);
			_mainObject = mo;
			_index = index;
		}

		private static long Initialize(int index, IMainObject mo, bool seam)
		{
			// Indices are 1-based.
			if (index < 1 || mo == null) throw new System.ArgumentException ("Trace cannot be created");
			NDescription dscp = NDescription.Create();
			try
			{
				NDescription traceDscp = ((NMainObject)mo).GetTraceDescription (seam);
				GBExt.CopyBranch (traceDscp.SoldemexPointer, index, dscp.SoldemexPointer);
				return dscp.SoldemexPointer;
			}
			catch (SystemException e)
			{
				// Frees the newly created description when the copy fails, so no native
				// description is left without an owner.
				dscp.Remove ();
				throw e;
			}
		}
		
		public virtual IMainObject MainObject
		{
			get
			{
				return _mainObject;
			}
		}

		public override String Name
		{
			get
			{
				NStringRecord names = (NStringRecord)_descr.GetRecordByNumber (1714);
				return names.Get(_index);
			}
			
		}
		
		public virtual bool ConstantCoordinate
		{
			get
			{
				throw new NotSupportedException("Not implemented yet");
			}
		}
		
		public virtual String ConstantCoordinateAxis
		{
			get
			{
				throw new NotSupportedException("Not implemented yet");
			}
		}
		
		public virtual double ConstantCoordinateValue
		{
			get
			{
				throw new NotSupportedException("Not implemented yet");
			}
		}
	}
}
