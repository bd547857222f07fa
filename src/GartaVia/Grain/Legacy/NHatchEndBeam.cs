/*
 * Wraps one end (aft or forward) of a hatch and keeps its data in the hatch's own double record,
 * so every new instance made for the same hatch sees the same values. The beam height sits in slot
 * 8 or 9 of that record. Grain feeding holes live in a separate string record whose number is
 * derived from the hatch record number.
 */
using System;
using GartaVia.Geometry;
using Soldemex.Legacy;

namespace GartaVia.Grain.Legacy
{
	public class NHatchEndBeam : IHatchEndBeam
	{
		#region IHatchCoamingGirder Members

		/// <summary>
		/// The hatch must be an NHatch, because its Record is taken directly; any other IHatch
		/// implementation fails the cast.
		/// </summary>
		public NHatchEndBeam (NGrainCargoSpace hold, IHatch hatch, bool isAft)
		{
			_hold = hold;
			_hatch = hatch;
			_record = ((NHatch)hatch).Record;
			_isAft = isAft;
		}

		public virtual object GrainFeedingHoles
		{
			get
			{
				// Slot 1 of the string record holds the aft beam's feeding holes and slot 2 the
				// forward beam's; a missing record reads as null.
				NDescription desc = _hold.Description;
				NStringRecord records = (NStringRecord) desc.GetRecordByNumber(FeedingHolesRecordNumber);
				if (records == null)
					return null;
				else
					return _isAft ? records.Get(1) : records.Get(2);
			}
			set
			{
				NDescription desc = _hold.Description;
				int recordNumber = FeedingHolesRecordNumber;
				NStringRecord records = (NStringRecord) desc.GetRecordByNumber(recordNumber);
				// The string record is created on the first write, so the aft and forward beams of
				// one hatch share it.
				if (records == null)
					records = desc.CreateStringRecord (recordNumber);
				if (_isAft)
				{
					records.Set(1, (string)value);
				}
				else
				{
					records.Set(2, (string)value);
				}
			}
		}

		public virtual IHatch Hatch
		{
			get
			{
				return _hatch;
			}
		}

		public virtual HeightMeasure Height
		{
			get
			{
				// The sign of the stored value encodes the reference: a non-negative value is
				// measured from the deck, a negative one from the baseline (stored -4.0 reads as
				// 4.0 from baseline).
				double retVal = _record.Get(Index);
				if (retVal >= 0.0)
				{
					return new HeightMeasure (retVal, MeasuredFrom.DECK );
				}
				else
					return new HeightMeasure ( (-retVal), MeasuredFrom.BASELINE );
			}
			set
			{
				double height = value.Value;
				if (value.MeasuredFrom == MeasuredFrom.BASELINE)
				{
					height *= -1.0;
				}
				_record.Set(Index, height);
			}
		}

		public virtual double XCoordinate
		{
			get
			{
				Box box = _hatch.BoundingBox;
				// The aft beam lies at the hatch's smallest x and the forward beam at its largest,
				// so it moves with the hatch box.
				return _isAft ? box.XMin : box.XMax;
			}
		}

		#endregion

		#region Implementation
		// Constants for end beam records
		private const int FEEDING_HOLES_RECORD_NUM_BASE = 13000;
		private const int FEEDING_HOLES_RECORD = 1360;
		private readonly NGrainCargoSpace _hold;
		private IHatch _hatch;
		private NDoubleRecord _record;
		private bool _isAft;
		// Index for whether the beam is aft or forward
		private int Index
		{
			get
			{ 
				// Slots 10 and 11 are used by the side girders and 12 and 13 by the load and
				// coaming heights.
				return _isAft ? 8 : 9;
			}
		}
		// Calculate the record number of the record containing the grain feeding
		// holes of this hatch
		private int FeedingHolesRecordNumber
		{
			get
			{
				int thisHatchRecordNumber = _record.Number;
				// Example: a deck 1, hatch 2 record number is 36102, which gives feeding-holes
				// record 36102 - 36000 + 13000 = 13102.
				return thisHatchRecordNumber - GartaVia.Grain.Legacy.NHatch.HATCH_RECORD_NUM_BASE + FEEDING_HOLES_RECORD_NUM_BASE;
			}
		}
		#endregion

	}
}
