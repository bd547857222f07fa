using System;
using System.Collections.Generic;
using GartaVia.Geometry;
using Soldemex.Legacy;

namespace GartaVia.Grain.Legacy
{
	/// <summary>
	/// This class should not really exist. Any calls made to hatch obtained via
	/// the deck object are simply delegated to the hold object.
	/// </summary>
	public class NHatch : IHatch
	{
		#region Constructors

		/// <summary>
		/// Hatch records are numbered base + 100 * deck level + hatch index, so each deck gets a
		/// block of 100 numbers and hatch indices 1 to 9 within it.
		/// </summary>
		internal const int HATCH_RECORD_NUM_BASE = 36000;
		private NHatch (IGrainCargoSpace hold, NDeck deck)
		{
			_hold = (NGrainCargoSpace)hold;
			_deck = deck;
			double deckLevel = deck.Height;

			// The index must be chosen before the record is created, because RecordNumber is
			// derived from it.
			_index = NextFreeHatchIndex;
			NDescription descr = _hold.Description;
			// A NaN deck height means the deck has no fixed level, which this constructor cannot
			// handle.
			if (Double.IsNaN(deckLevel))
			{
				/// Hatch defined by Geometric object; geometric object not yet implemented, hence
				/// an exception is thrown 
				throw new NotSupportedException ("Hatch defined by Geometric object not yet implemented");
			}
			else
			{
				// The record is placed before the hold's flag record in the description.
				_record = descr.CreateDoubleRecordBefore(RecordNumber, INITIAL_RECORD_SIZE, _hold.FlagRecord);
			}
			// Initialize all values to -999, which is the CARGP default value indicating 
			// an unspecifed hatch parameter. 
			double[] values = new double [INITIAL_RECORD_SIZE];
			// Every slot starts at -999 so that values not set later read as unspecified rather
			// than as zero.
			C5.Utils.Arrays.Fill<double>(values, -999);
			_record.Values = values;
		}

		internal NHatch (IGrainCargoSpace hold, NDeck deck, Box box) :
			this (hold, deck)
		{
			// First check whether the box is within the deck limits
			Limits zLimits = box.ZLimits;
			// If the deck level lies outside the box's vertical limits, the record already created
			// by the chained constructor is deleted before throwing, so no orphan hatch record is
			// left behind.
			if (!zLimits.IsIncluding(deck.Height))
			{
				_hold.Description.DeleteRecord(_record);
				throw new SystemException ("The box does not intersect the deck");
			}

			// Slot 1 holds 0 for a hatch given by dimensions; a positive value is a position in
			// the string record 1610 of referred objects.
			_record.Set(REFERRED_OBJECTS_INDEX, HATCH_DEFINED_BY_DIMENSIONS);
			XMin = box.XMin;
			XMax = box.XMax;
			YMin = box.YMin;
			YMax = box.YMax;
			// ZMax is stored as a negative cover height, marking the value as an absolute level
			// rather than a height above the deck.
			ZMax = box.ZMax;
			// Girder heights must be set after the record exists; otherwise slots 8 to 11 keep the
			// -999 default, which reads as a baseline height of 999.
			InitializeGirderHeights();
			//recalculate hold
			((NGrainCargoSpace)hold).ClearCalculationResults();
		}

		internal NHatch(
			IGrainCargoSpace hold, 
			NDeck deck, 
			Limits xLimits, 
			Limits yLimits, 
			double heightFromDeck) : this (hold, deck)
		{
			_record.Set(REFERRED_OBJECTS_INDEX, HATCH_DEFINED_BY_DIMENSIONS);
			XMin = xLimits.Min;
			XMax = xLimits.Max;
			YMin = yLimits.Min;
			YMax = yLimits.Max;
			// Height is stored positive, meaning the cover height is measured from the deck.
			Height = heightFromDeck;
			InitializeGirderHeights();
			//recalculate hold
			((NGrainCargoSpace)hold).ClearCalculationResults();
		}

		private void InitializeGirderHeights()
		{
			AftBeam.Height = new HeightMeasure(DEFAULT_GIRDER_HEIGHT, MeasuredFrom.DECK);
			ForwardBeam.Height = new HeightMeasure(DEFAULT_GIRDER_HEIGHT, MeasuredFrom.DECK);
			LeftGirder.Height = new HeightMeasure(DEFAULT_GIRDER_HEIGHT, MeasuredFrom.DECK);
			RightGirder.Height = new HeightMeasure(DEFAULT_GIRDER_HEIGHT, MeasuredFrom.DECK);
		}

		public NHatch(IGrainCargoSpace hold, NDeck deck, IGeometricObject obj) :
			this (hold, deck)
		{
			// The object's name is appended to string record 1610, and the resulting size is
			// stored as the 1-based position of that name.
			NStringRecord sr = (NStringRecord)_hold.Description.GetRecordByNumber(1610);
			sr.Add(obj.Name);
			int size = sr.Size;
			_record.Set(REFERRED_OBJECTS_INDEX, size);
			InitializeGirderHeights();
		}

		public NHatch(IGrainCargoSpace hold, NDeck deck, IRoom room) : 
			this (hold, deck, (IGeometricObject)room)
		{
		}
		
		#endregion Constructors

		#region Operations

		public static IHatch CreateHatch(
			IGrainCargoSpace hold,
			NDeck deck,
			Box box)
		{
			return new NHatch(hold, deck, box);
		}
		#endregion Operations

		#region Implementation

		/// <summary>
		/// Returns the first index from 1 to 9 whose record number is not yet used on this deck;
		/// freed gaps are reused.
		/// </summary>
		private int NextFreeHatchIndex
		{
			get
			{
				NDescription description = _hold.Description;
				int deck = _deck.DeckLevel;
				for (int i = 1; i < 10; i++)
				{
					NRecord record = description.GetRecordByNumber(GetRecordNumber(deck, i));
					if (record == null)
						return i;
				}
				throw new InvalidOperationException ("Maximum number of hatches (9) per deck exceed");
			}
		}
		
		internal static int GetRecordNumber (int deckLevel, int hatchIndex)
		{
			// Example: deck level 2, hatch 3 gives 36000 + 200 + 3 = 36203.
			return HATCH_RECORD_NUM_BASE + 100 * deckLevel + hatchIndex;
		}

		internal int RecordNumber
		{
			get 
			{
				return GetRecordNumber(_deck.DeckLevel, _index);
			}
		}

		#endregion Implementation

		#region Constructors

		public NHatch (IGrainCargoSpace hold, NDeck deck, NDoubleRecord record, int index)
		{
			_deck = deck;
			_hold = (NGrainCargoSpace)hold;
			_record = record;
			_index = index;
		}

		#endregion Constructors

		#region Properties

		public virtual Box BoundingBox
		{
			get
			{
				return new Box (_record.Get(XMIN_INDEX), 
					_record.Get(XMAX_INDEX),
					_record.Get(YMIN_INDEX),
					_record.Get(YMAX_INDEX),
					_deck.Height, // Inherit this value from deck
					ZMax);
			}
		}

		/// <summary>
		/// A stored value below 0.01 is a negated absolute level, so the deck height is subtracted
		/// to get the height above the deck. Example: stored -12.5 with the deck at 10 gives 2.5.
		/// </summary>
		public virtual double CoverHeight
		{
			get
			{
				double retVal = _record.Get(COVER_HEIGHT_INDEX);
				if (retVal < 0.01)
					return -retVal - _deck.Height;
				else 
					return retVal;
			}
		}

		/// <summary>
		/// The cover height slot is signed: positive means height above the deck, negative or near
		/// zero means the negated absolute level.
		/// </summary>
		public double ZMax
		{
			set
			{
				_record.Set(COVER_HEIGHT_INDEX, -value);
			}
			get
			{
				double retVal = _record.Get(COVER_HEIGHT_INDEX);
				// Example: stored 2.5 with the deck at 10 gives 12.5; stored -12.5 gives 12.5.
				if (retVal < 0.01)
					return Math.Abs(retVal);
				else 
					return _deck.Height + retVal;
			}
		}

		public virtual IDeck Deck
		{
			get
			{
				return _deck;
			}
		}

		/// <summary>
		/// The level of the full load line (or stowage factor line) for the
		/// hatch opening. The level is specified either from the deck or the baseline.
		/// </summary>
		public virtual HeightMeasure MaxLoadHeight
		{
			get
			{
				return GetHeightMeasure(MAX_LOAD_HEIGHT);
			}
			set
			{
				SetHeightMeasure(MAX_LOAD_HEIGHT, value);
			}
		}

		/// <summary>
		/// Sign convention: a positive value is measured from the deck, a negative value from the
		/// baseline.
		/// </summary>
		private void SetHeightMeasure(int index, HeightMeasure height)
		{
			double retVal;
			if (height.MeasuredFrom == MeasuredFrom.DECK)
			{
				retVal = height.Value;
			}
			else
			{
				retVal = height.Value * -1;
			}
			
			_record.Set(index, retVal);
		}

		private HeightMeasure GetHeightMeasure(int index)
		{
			double retVal = _record.Get(index);
			// A stored zero reads back as a deck-based height.
			if (retVal < 0)
			{
				retVal = -1.0 * retVal;
				return new HeightMeasure (retVal, MeasuredFrom.BASELINE);
			}
			else
				return new HeightMeasure (retVal, MeasuredFrom.DECK);
		}

		/// <summary>
		/// The maximum height as measured from the deck (a positive value) or the baseline (a negative value)
		/// to which grain may be loaded in the hold. Grains may exceed this height, between
		/// the maximum load line and the full load line (see -> max load height), but not beyond it.			
		/// </summary>
		public virtual HeightMeasure CoamingHeight
		{
			get
			{
				return GetHeightMeasure(COAMING_HEIGHT_INDEX);
			}
			set
			{
				SetHeightMeasure(COAMING_HEIGHT_INDEX, value);
			}
		}

		public virtual double XMin
		{
			set
			{
				_record.Set(XMIN_INDEX, value);
			}
		}

		public virtual double XMax
		{
			set
			{
				_record.Set(XMAX_INDEX, value);
			}
		}

		public virtual double YMin
		{
			set
			{
				_record.Set(YMIN_INDEX, value);
			}
		}

		public virtual double YMax
		{
			set
			{
				_record.Set(YMAX_INDEX, value);
			}
		}

		public virtual double Height
		{
			set
			{
				_record.Set(COVER_HEIGHT_INDEX, value);
			}
		}

		public int HatchIndex
		{
			get
			{
				return _index;
			}
		}

		public virtual IHatchEndBeam AftBeam
		{
			get
			{
				return new NHatchEndBeam (_hold, this, true);
			}
		}

		public virtual IHatchEndBeam ForwardBeam
		{
			get
			{
				return new NHatchEndBeam (_hold, this, false);
			}
		}

		public virtual IHatchSideGirder LeftGirder
		{
			get
			{
				return new NHatchSideGirder (this, true);
			}
		}

		public virtual IHatchSideGirder RightGirder
		{
			get
			{
				return new NHatchSideGirder (this, false);
			}
		}

		public NDoubleRecord Record
		{
			get
			{
				return _record;
			}
		}

		#region HatchCoverGirders
		/**
		 * <summary>This method adds a girder to the hatch cover. Note that this method can only be used for hatches
		 * at the uppermost deck.</summary>
		 * <param name="yCoordinate">The y-coordinate of the girder</param>
		 * <param name="height">The height of the girder, measured from the deck</param>
		 * <param name="symmetricPair">A value indicating whether or not the symmetric pair of the girder
		 * should be present</param>
		 * <param name="xLimits">The x-limits where the girder is defined</param>
		 */
		public virtual void AddHatchCoverGirder(
			double yCoordinate, 
			double height, 
			bool symmetricPair, 
			params Limits[] xLimits)
		{
			// Only deck level 0 accepts cover girders.
			if (_deck.DeckLevel > 0)
				throw new ArgumentException ("Girders to the hatch cover can only be used for hatches at the highest deck");
			NDescription desc = _hold.Description;
			// Cover girder records share the range 38901 to 38999 for the whole description, not
			// per hatch.
			int nextFreeHatchCoverGirderIndex =
				NDescriptionUtils.GetNextFreeRecordNumber(desc, DOUBLE_NUM_HATCH_COVER_GIRDERS_START, DOUBLE_NUM_HATCH_COVER_GIRDERS_END);
			NDoubleRecord record = 
				desc.CreateDoubleRecord (nextFreeHatchCoverGirderIndex, HATCH_COVER_GIRDER_RECORD_SIZE, NRecordPosition.First);
			if (symmetricPair)
				record.Set(6, 2.0);
			NGirder girder = new NGirder(_hold, record, false);
			// ZLimits are not used on records with geometry of plane, we nullify them 
			girder.ZLimits = null;
			girder.YCoordinate = yCoordinate;
			girder.Height = new HeightMeasure (height, MeasuredFrom.DECK);
			if (xLimits != null && xLimits.Length > 0)
				girder.XLimits = C5.Utils.Arrays.AsList<Limits> (xLimits);
		}

		
		public virtual C5.IList<IGirder> HatchCoverGirders 
		{ 
			get
			{ 
				NDescription desc = _hold.Description;
				C5.IList<IGirder> retVal = new C5.ArrayList<IGirder> ();
				C5.IList<NRecord> records = NDescriptionUtils.GetRecordsWithSubsequentNumbers(desc,
					DOUBLE_NUM_HATCH_COVER_GIRDERS_START, DOUBLE_NUM_HATCH_COVER_GIRDERS_END);
				// A record whose girder has a symmetric pair yields two entries, so list positions
				// do not match record numbers.
				foreach (NRecord record in records)
				{
					NGirder girder = new NGirder (_hold, (NDoubleRecord)record, false);
					retVal.Add(girder);
					if (girder.HasSymmetricPair())
					{
						girder = new NGirder (_hold, (NDoubleRecord)record, true);
						retVal.Add (girder);
					}
				}
				return retVal;
			}
		}

		public virtual void RemoveHatchCoverGirder (int girderIndex)
		{
			NDescription desc = _hold.Description;
			// Later records are renumbered down, so girder indices shift after a removal. Index 0
			// maps to record 38901.
			NDescriptionUtils.RemoveAndDecreaseSubsequentRecordNumbers(desc,
				HATCH_COVER_GIRDERS_RECORD_NUM_BASE + girderIndex + 1, DOUBLE_NUM_HATCH_COVER_GIRDERS_END);
		}
		#endregion HatchCoverGirders
		#endregion Properties

		#region Instance fields
		private NGrainCargoSpace _hold;
		private NDeck _deck;
		private NDoubleRecord _record;
		private int _index;
		private IHatchSideGirder[] _girders = new IHatchSideGirder [2];
		private IHatchEndBeam[] _beams = new IHatchEndBeam [2];

		#endregion Instance fields

		#region Constants

		private const int HATCH_DEFINED_BY_DIMENSIONS = 0;
		private const int REFERRED_OBJECTS_INDEX = 1;
		private const int XMIN_INDEX = 2;
		private const int XMAX_INDEX = 3;
		private const int YMIN_INDEX = 4;
		private const int YMAX_INDEX = 5;
		private const int COVER_HEIGHT_INDEX = 6;
		private const int MAX_LOAD_HEIGHT = 12;
		private const int COAMING_HEIGHT_INDEX = 13;
		#region Hatch cover girders
		private const int HATCH_COVER_GIRDERS_RECORD_NUM_BASE = 38900;
		private const int DOUBLE_NUM_HATCH_COVER_GIRDERS_START = HATCH_COVER_GIRDERS_RECORD_NUM_BASE + 1;
		private const int DOUBLE_NUM_HATCH_COVER_GIRDERS_END = HATCH_COVER_GIRDERS_RECORD_NUM_BASE + 99;
		private const int HATCH_COVER_GIRDER_RECORD_SIZE = 7;
		#endregion

		private const int LEFT = 0;
		private const int RIGHT = 1;
		private const int AFT = 0;
		private const int FORWARD = 1;
		private const double DEFAULT_GIRDER_HEIGHT = 0.0; // Means from deck

		/// <summary>
		/// Slots 12 and 13, the max load and coaming heights, lie beyond this size, so the record
		/// must grow when they are set.
		/// </summary>
		private const int INITIAL_RECORD_SIZE = 12; // Initial space reserved for the record
		#endregion Constants
	}
}
