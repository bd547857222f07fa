using System;
using Soldemex;
using GartaVia.Geometry;
using Soldemex.Legacy;

namespace GartaVia.Grain.Legacy {
	/// <summary>
	/// Wraps one girder record. A mirrored counterpart shares the same record and only negates Y on
	/// read.
	/// </summary>
	public class NGirder : IGirder {
		// Girder records 38n00-38n99 (n=0 for inner deck, n=1 for first tween deck etc....)
		// Record define a girder
		// Record 3, contains height of the bottom of the girder above current deck.
		private const int Y_COORDINATE = 2; // index in record
		private const int HEIGHT = 3; // index in record
		private const int ZMIN = 4; // index in record
		private const int ZMAX = 5; // index in record
		private const int SYMMETRY_OPTION = 6; // index in record
		/// <summary>
		/// A value of 2 in the symmetry slot marks a girder mirrored to the other side. It is
		/// compared with a tolerance because the record stores doubles.
		/// </summary>
		private const double SYMMERTRIC_GIRDER_DEFINITION = 2.0;
		private const int FIRST_X_LIMIT = 8; // index in record
		private const double NOT_GIVEN = -999;

		private readonly NDoubleRecord _record;
		private readonly IGrainCargoSpace _gcs;
		private bool _isSymmetricCounterPart = false;
		private int _index;

		internal NGirder(IGrainCargoSpace gcs, NDoubleRecord rec, bool isSymmetricCounterPart) 
		{
			_record = rec;
			_gcs = gcs;
			_isSymmetricCounterPart = isSymmetricCounterPart;
		}

		/// <summary>
		/// see IComponent.Height member.
		/// </summary>		
		public virtual HeightMeasure Height 
		{
			get 
			{
				double returnValue = _record.Get(HEIGHT);
				return new HeightMeasure(returnValue, GartaVia.Grain.MeasuredFrom.DECK);
			}
			set 
			{
				if(!(value.MeasuredFrom == MeasuredFrom.DECK))
					throw new NotSupportedException("Girder height can only be defined from deck.");

				double dHeight = value.Value;
				// Slightly negative heights down to -0.001 are accepted to absorb rounding.
				if (dHeight < -0.001) 
					throw new ArgumentException("Girder height must not be negative");
				_record.Set(HEIGHT, dHeight);
			}
		}

		public NRecord Record
		{
			get
			{
				return _record;
			}
		}

		/// <summary>
		/// see IComponent.XLimits member.
		/// </summary>	
		public virtual C5.IList<Limits> XLimits 
		{
			get 
			{
				int size = _record.Size;
				C5.IList<Limits> xLimits = new C5.ArrayList<Limits>();
				// X limits are stored as Min/Max pairs from index 8 to the end of the record. An
				// odd trailing value is never read.
				for(int index = FIRST_X_LIMIT; index < size; index +=2) 
				{
					xLimits.Add(new Limits(_record.Get(index), _record.Get(index+1)));
				}
				return xLimits;
			}
			set
			{
				int recordIndex = FIRST_X_LIMIT;
				// Size is set to 7 + 2 per pair, so two pairs give 11. This drops any old pairs
				// beyond the new count.
				_record.Size = FIRST_X_LIMIT - 1 + value.Count * 2;
				foreach(Limits limits in value) 
				{
					_record.Set(recordIndex, limits.Min);
					_record.Set(recordIndex + 1, limits.Max);
					recordIndex += 2;
				}
			}
		}

		/// <summary>
		/// see IComponent.YCoordinate member.
		/// </summary>
		public virtual double YCoordinate 
		{
			get
			{
				double y = _record.Get(2);
				// The mirrored girder sits on the opposite side of the centre line.
				return _isSymmetricCounterPart ? -y : y;
			}
			set 
			{
				// A setter call on the mirrored instance negates the value back before storing it.
				_record.Set(2, _isSymmetricCounterPart ? -value : value);
			}
		}


		/// <summary>
		/// see IComponent.ZLimits member.
		/// </summary>	
		public virtual Limits ZLimits 
		{
			get 
			{
				double zmax = _record.Get(5);
				double zmin = _record.Get(4);
				// -999 means "not given". Anything below -998 reads as absent, so a null Limits
				// comes back.
				if(zmax < -998 || zmin < -998)
					return null;
				else
					return new Limits(zmin, zmax);
			}
			set 
			{
				if(value == null) 
				{
					_record.Set(ZMIN, NOT_GIVEN);
					_record.Set(ZMAX, NOT_GIVEN);
				}
				else 
				{
					_record.Set(ZMIN, value.Min);
					_record.Set(ZMAX, value.Max);
				}
			}
		}

		/// <summary>
		/// see IGrainCargoComponent.
		/// </summary>
		public virtual bool HasSymmetricPair() 
		{
			double epsilon = 0.0001;
			return Math.Abs(_record.Get(SYMMETRY_OPTION) - SYMMERTRIC_GIRDER_DEFINITION) < epsilon;
		}


		public virtual ISurface Geometry 
		{
			get 
			{
				throw new NotSupportedException("Not implemented yet");
			}
		}

		internal void Remove() 
		{
			NDescription desc = ((NGrainCargoSpace)_gcs).Description;
			desc.DeleteRecord(_record);
		}
	}
}
