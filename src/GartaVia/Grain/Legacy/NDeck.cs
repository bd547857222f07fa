/*
 * Presents one deck of a grain hold as a view over numbered records in the hold's description,
 * with the deck number n choosing each record range: hatches from 36000 + 100n + 1, girders 38000
 * + 100n + 1 to + 99, feeding holes from 13000, and void names and depths at 3100 and 3200 plus n
 * + 1. Lists are rebuilt from the records on every read. Add and remove methods create or delete
 * records, and removals renumber later records so each range stays contiguous.
 */
using System;
using System.Collections;
using C5;
using GartaVia.Geometry;
using Soldemex.Legacy;

namespace GartaVia.Grain.Legacy {
	public class NDeck : IDeck {
		private const int VOID_NAME_REC = 3100;
		private const int VOID_DEPTH_REC = 3200;
		// Record 3100 + deck number + 1 is a string record holding one void ID per line.
		// Record 3200 + deck number + 1 is the corresponding double record holding the depth
		// for each void ID, in the same order as in the string record.
		private const int VOID_NAMES_RECORD = VOID_NAME_REC;
		private const int VOID_DEPTHS_RECORD = VOID_DEPTH_REC;
		private const int MAX_GIRDERS_PER_DECK = 99;
		private const int FEEDING_HOLES_RECORD_NUM_BASE = 13000;
		private IGrainCargoSpace _hold;
		/// <summary>
		/// Deck number n: 0 for the lowest deck and above 0 for a tween deck. It selects every
		/// record range this class uses.
		/// </summary>
		private int _deckNumber = 0;
		private double _height = double.NaN;
		private IGeometricObject _geometry = null;

		internal NDeck(IGrainCargoSpace hold, int index, double z) {
			_hold = hold;
		    _deckNumber = index;
			_height = z;
		}

		internal NDeck(IGrainCargoSpace hold, int index, IGeometricObject geometry)
		{
			_hold = hold;
			_deckNumber = index;
			_geometry = geometry;
			_height = Double.NaN;
		}

		public virtual IList<IHatch> Hatches 
		{
			get 
			{
				IList<IHatch> list = new C5.ArrayList<IHatch>();
				// Starts one below this deck's first hatch record, so the pre-increment reads
				// 36000 + 100n + 1 first, for example 36201 for deck 2. The scan stops at the
				// first missing number, so hatch records must stay contiguous, which RemoveHatch
				// keeps by renumbering.
				int r = 36000 + (100 * _deckNumber);
				NRecord hatch;
				NDescription desc = ((NGrainCargoSpace)_hold).Description;
				int counter = 0;
				while((hatch = desc.GetRecordByNumber(++r)) != null) 
				{
					counter++;
					list.Add(new NHatch(_hold, this, (NDoubleRecord)hatch, counter));
				}
				return C5.Collections.UnmodifiableList<IHatch>(list);
			}
		}
		public virtual double Height 
		{
			get 
			{
				// Without a fixed height, a tween deck takes the top of its surface's bounding box
				// and any other deck the top of the hold room's box. The tween case needs the
				// geometry to be an ISurface.
				if(Double.IsNaN(_height)) 
				{
					if(this.TweenDeck) 
					{
						ISurface s = (ISurface)_geometry;
						return s.BoundingBox.ZMax;
					}
					else 
					{
						IRoom r = ((NGrainCargoSpace)_hold).Room;
						return r.BoundingBox.ZMax;
					}
				}
				else 
				{
					return _height;
				}
			}
		}
		public virtual ISurface Surface 
		{
			get 
			{
				return (ISurface)_geometry;
			}		
		}
		public virtual bool TweenDeck 
		{
			get 
			{
				return _deckNumber>0;
			}
		}

		public virtual IHatch AddHatch(Box box) 
		{
			return new NHatch(_hold, this, box);
		}
		public virtual IHatch AddHatch(Limits xLimits, Limits yLimits, double height) 
		{
			return new NHatch(_hold, this, xLimits, yLimits, height);
		}
		public virtual IHatch AddHatch(IRoom room) 
		{
			return new NHatch(_hold, this, room);
		}
		public virtual IHatch AddHatch(IGeometricObject obj) 
		{
			return new NHatch(_hold, this, obj);
		}

		public virtual void RemoveHatch(IHatch hatch) 
		{
			NDescription desc = this.Description;
			NRecord hatchRecord = ((NHatch)hatch).Record;
			int hatchIndex = hatchRecord.Number;
			// The hatch's feeding-hole record goes with it, and each later one of this deck moves
			// down with its hatch. Not every hatch has one, so gaps do not end the scan.
			int holesRecordNumber = hatchIndex - NHatch.HATCH_RECORD_NUM_BASE + FEEDING_HOLES_RECORD_NUM_BASE;
			// The hole record is deleted before the shift so the next one can take over its number
			// without two records sharing it.
			DeleteRecord(holesRecordNumber);
			for (int number = holesRecordNumber + 1; number <= FEEDING_HOLES_RECORD_NUM_BASE + 100 * _deckNumber + MAX_GIRDERS_PER_DECK; number++)
			{
				NRecord holes = desc.GetRecordByNumber(number);
				if (holes != null)
					holes.Number = number - 1;
			}
			NDescriptionUtils.RemoveAndDecreaseSubsequentRecordNumbers(desc, hatchIndex,
				NHatch.GetRecordNumber(_deckNumber, MAX_GIRDERS_PER_DECK));
		}

		public int DeckLevel 
		{
			get 
			{
				return _deckNumber;
			}
		}

		public virtual IList<IGirder> Girders 
		{
			get 
			{
				NDescription description = this.Description;
				IList<IGirder> girders = new C5.ArrayList<IGirder>();
				IList<NRecord> girderRecords = NDescriptionUtils.GetRecordsWithSubsequentNumbers
					(description, GetGirderRecordNumber(1), GetGirderRecordNumber(MAX_GIRDERS_PER_DECK));
				foreach(NRecord record in girderRecords) 
				{
					NGirder girder = new NGirder(_hold, (NDoubleRecord)record, false);
					girders.Add(girder);
					// A symmetric record yields a second instance over the same record that
					// reports the negated Y, so two records with one symmetric give three girders.
					if(girder.HasSymmetricPair())
						girders.Add(new NGirder(_hold, (NDoubleRecord)record, true));
				}
				return girders;
			}
		}

		public virtual IGirder AddGirder(double yCoordinate, double height, params Limits[] xLimits) 
		{
			NDescription description = this.Description;
			int newGirderNumber = NDescriptionUtils.GetNextFreeRecordNumber
				(description, GetGirderRecordNumber(1), GetGirderRecordNumber(MAX_GIRDERS_PER_DECK));
			NDoubleRecord record = description.CreateDoubleRecord(newGirderNumber, 7, NRecordPosition.First);
			IGirder girder = new NGirder(_hold, record, false);
			girder.Height = new HeightMeasure(height, MeasuredFrom.DECK);
			girder.YCoordinate = yCoordinate;
			girder.XLimits = C5.Utils.Arrays.AsList<Limits>(xLimits);
			// Null stores the not-given marker in both Z slots.
			girder.ZLimits = null;
			return girder;
		}

		public virtual void RemoveGirder(IGirder girder) 
		{
			NGirder niceGirder = (NGirder)girder;
			NRecord record = niceGirder.Record;
			int recordNumber = record.Number;
			// Later girder records of this deck move down to close the gap. Removing either half
			// of a symmetric pair deletes their shared record, so both disappear.
			NDescriptionUtils.RemoveAndDecreaseSubsequentRecordNumbers(this.Description, recordNumber, GetGirderRecordNumber(MAX_GIRDERS_PER_DECK));
		}

		public virtual void RemoveGirder(double yCoordinate) 
		{
			throw new NotSupportedException("Not implemented yet");
		}

		public virtual void ResetVoidDepths() 
		{
			// Deck 0 uses records 3101 and 3201, and deck 1 uses 3102 and 3202. DeleteRecord skips
			// missing records, so a second reset does nothing.
			int nameRecord = VOID_NAMES_RECORD + _deckNumber + 1;
			int depthRecord = VOID_DEPTHS_RECORD + _deckNumber + 1;
			DeleteRecord(nameRecord);
			DeleteRecord(depthRecord);
		}

		private void DeleteRecord(int recordNumber) 
		{
			NDescription desc = this.Description;
			NRecord record = desc.GetRecordByNumber(recordNumber);
			if (record != null)
				desc.DeleteRecord(record);
		}

		private NDoubleRecord GetGirderRecord(int index) 
		{
			int recordNumber = GetGirderRecordNumber(index);
			NDescription desc = this.Description;
			return (NDoubleRecord)desc.GetRecordByNumber(recordNumber);
		}

		private int GetGirderRecordNumber(int index) 
		{
			// Deck 2 with index 5 gives 38205. Indices 1 to 99 stay inside the deck's block of
			// 100.
			return 38000 + (100 * _deckNumber) + index;
		}

		private NDescription Description 
		{
			get 
			{
				return ((NGrainCargoSpace)_hold).Description;
			}
		}

		public virtual void SetCustomVoidDepth(string voidID, double depth) 
		{
			NDescription desc = this.Description;
			int nameRecordNumber = VOID_NAMES_RECORD + _deckNumber + 1;
			int depthRecordNumber = VOID_DEPTHS_RECORD + _deckNumber + 1;
			NStringRecord nameRecord = (NStringRecord)desc.GetRecordByNumber(nameRecordNumber);
			NDoubleRecord depthRecord = (NDoubleRecord)desc.GetRecordByNumber(depthRecordNumber);
			if (nameRecord == null)
				nameRecord = desc.CreateStringRecord(nameRecordNumber);
			if (depthRecord == null)
				depthRecord = desc.CreateDoubleRecord(depthRecordNumber);
			int index = nameRecord.Find(voidID);
			// A Find result below 1 counts as not found. Name and depth are appended together so
			// both records keep matching positions, and an existing name only has its depth
			// replaced at its position.
			if (index < 1) {
				// The void name doesn't exist. Add a new name and corresponding depth
				nameRecord.Add(voidID);
				depthRecord.Add(depth);
			} else {
				// The void already exists. Update the depth value
				depthRecord.Set(index, depth);
			}
		}
	}
}
