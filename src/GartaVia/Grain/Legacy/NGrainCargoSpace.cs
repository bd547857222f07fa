/*
 * Wraps one grain cargo space stored as a description of numbered records. Every property reads or
 * writes records in _description by fixed record numbers, and the native GSExt calls work on the
 * same description. Records that define the space sit before the end-of-definition flag record
 * (400), and everything after it is calculation output, so changes to decks or shift direction
 * call ClearCalculationResults to drop the stale output. Decks are held in one double record whose
 * values are either heights or negated 1-based positions in the names record, whose first entry is
 * the room name. Load objects for the space are created on request.
 */
using System;
using C5;
using GartaVia.Geometry;
using GartaVia.Geometry.Legacy;
using GartaVia.Grain;
using GartaVia.Loadingconditions;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;
using Soldemex.Util.Measure;

namespace GartaVia.Grain.Legacy
{
    public class NGrainCargoSpace : IGrainCargoSpace
    {
        private readonly string _name;
        /// <summary>
        /// Native reference number, exposed as SoldemexPointer. The public constructor takes it as
        /// given, and the internal one reads it from the description's pointer.
        /// </summary>
        private readonly long _refnr;
        private NDescription _description;
        private NGrainManager _grainManager;
        /// <summary>
        /// Attaches to a space whose description already exists: it only wraps refnr in a
        /// description and writes no records. mgr must be an NGrainManager, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public NGrainCargoSpace(IGrainManager mgr, string name, long refnr)
        {
            _refnr = refnr;
            _name = name;
            _description = new NDescription(_refnr);
            _grainManager = (NGrainManager)mgr;
        }


        /// <summary>
        /// Fills a fresh description from the room. Records are appended in a fixed order that ends
        /// with the end-of-definition flag, so every definition record comes before the flag, and
        /// output written later by calculations lands after it, where ClearCalculationResults can
        /// remove it. basedOn must be an NRoom for the runtime reference cast.
        /// </summary>
        internal NGrainCargoSpace(IGrainManager mgr, string name, NDescription descr, IRoom basedOn)
        {
            _refnr = (long)descr.SoldemexPointer;
            _name = name;
            _description = descr;
            _grainManager = (NGrainManager)mgr;

            // Record 1000 holds five integers: main type, sub type, 0, the creation time in the
            // native date format, and 0.
            NIntegerRecord propsRecord = _description.CreateInt32Record(1000, 5, NRecordPosition.Last);
            propsRecord.Set(1, MAIN_TYPE);
            propsRecord.Set(2, SUB_TYPE);
            propsRecord.Set(3, 0);
            propsRecord.Set(4, (int)ADExt.DateTime2SoldemexDateTime(DateTime.Now));
            propsRecord.Set(5, 0);

            // Entry 1 of the names record is the room name. Room and RemoveReferencePlanes read it
            // from there, and AddDeck appends deck surface names after it.
            NStringRecord filenameRecord = _description.CreateStringRecord(NAMES_OF_REFERRED_OBJECTS_RECORD, 1, NRecordPosition.Last);
            filenameRecord.Set(1, basedOn.Name);

            NIntegerRecord roomRecordId = _description.CreateInt32Record(REFERRED_TO_RUNTIME_RECORD, 1, NRecordPosition.Last);
            roomRecordId.Set(1, (int)((NRoom)basedOn).RefNr);

            // The deck record starts empty, and GetDeckRecord grows it when decks are added.
            NRecord deckRecord = _description.CreateDoubleRecord(DECKS_RECORD, 0, NRecordPosition.Last);
            NDoubleRecord refHeightRecord = _description.CreateDoubleRecord(REFERENCE_HEIGHT_RECORD, 4, NRecordPosition.Last);
            // All four reference heights start at -999, and only elements 1 (the room's lowest Z)
            // and 2 (its highest Z) are filled here. The setters of ReferenceHeightForHoldBottom
            // and ReferenceHeightForUllage also copy into elements 3 and 4.
            refHeightRecord.Values = new double[] { -999, -999, -999, -999 };
            Box bounds = basedOn.BoundingBox;
            refHeightRecord.Set(1, bounds.ZMin);
            refHeightRecord.Set(2, bounds.ZMax);
            // Default calculation heights are set natively from the room's vertical limits before
            // the flag record exists.
            GSExt.SetDefaultCalculationHeights(this, bounds.ZLimits);

            // Written last so that it marks the end of the definition.
            deckRecord = _description.CreateInt32Record(END_OF_DEF_FLAG_RECORD, 0, NRecordPosition.Last);
        }

        #region IGrainCargoSpace Members

        public virtual string Name
        {
            get { return this._name; }
        }

        /// <summary>
        /// Builds a new read-only list on each call. Element 0 is a deck with no surface, and
        /// element k (k ≥ 1) comes from value k of the deck record. A negative value is a surface
        /// reference: for example, -2 rounds to position 2, and the name at that position in the
        /// names record is resolved through the geometry manager. Any other value is used as a deck
        /// height. Without a deck record the list is empty, without even the element-0 deck.
        /// </summary>
        public virtual IList<IDeck> Decks
        {
            get
            {
                NDoubleRecord deckRecord = (NDoubleRecord)_description.GetRecordByNumber(DECKS_RECORD);
                if (deckRecord == null) return new ArrayList<IDeck>(0);
                double[] deckVals = deckRecord.Values;
                IList<IDeck> d = new ArrayList<IDeck>(deckVals.Length + 1);
                d.Insert(0, new NDeck(this, 0, null));
                for (int i = 0; i < deckVals.Length; i++)
                {
                    double dd = deckVals[i];
                    if (dd < 0)
                    {
                        int index = (int)Math.Round(Math.Abs(dd), MidpointRounding.AwayFromZero);

                        NStringRecord names = (NStringRecord)_description.GetRecordByNumber(NAMES_OF_REFERRED_OBJECTS_RECORD);
                        string name = names.Get(index);
                        IGeometryManager gmngr = this._grainManager.GeometryManger;
                        d.Insert(i + 1, new NDeck(this, i + 1, gmngr.GetSurface(name)));
                    }
                    else
                    {
                        d.Insert(i + 1, new NDeck(this, i + 1, dd));
                    }
                }

                return Collections.UnmodifiableList(d);
            }
        }

        public virtual IGrainLoad GetPartialLoadByHeightFromBaseLine(double z)
        {
            return new NGrainLoad(this, z, LoadHeightDefinition.HEIGHT_FROM_BASELINE);
        }

        public virtual IGrainLoad GetPartialLoadByUllage(double ullage)
        {
            return new NGrainLoad(this, ullage, LoadHeightDefinition.ULLAGE);
        }

        public virtual IGrainLoad GetPartialLoadByHeightFromHoldBottom(double height)
        {
            return new NGrainLoad(this, height, LoadHeightDefinition.HEIGHT_FROM_HOLD_BOTTOM);
        }

        public virtual IGrainLoad GetPartialLoadByVolume(double volume)
        {
            return new NGrainLoad(this, volume, LoadHeightDefinition.BY_VOLUME);
        }

        public virtual IGrainLoad FilledAndTrimmedLoad
        {
            get { return new NGrainLoad(TrimmingMode.TRIMMED, this); }
        }

        public virtual IGrainLoad FilledAndUntrimmedLoad
        {
            get { return new NGrainLoad(TrimmingMode.UNTRIMMED, this); }
        }

        public virtual IGrainLoad FilledWithUntrimmedEndsLoad
        {
            get { return new NGrainLoad(TrimmingMode.UNTRIMMED_ENDS, this); }
        }

        public virtual IList<ICalculationSection> CalculationSections
        {
            get { throw new NotSupportedException("Not implemented yet"); }
        }

        /// <summary>
        /// A missing record reads as port. A stored 1 is port, and any other stored value reads as
        /// starboard.
        /// </summary>
        public virtual Side CalculationShiftDirection
        {
            get
            {
                NIntegerRecord sideRecord = (NIntegerRecord)_description.GetRecordByNumber(SHIFT_DIRECTION_RECORD);
                if (sideRecord == null)
                {
                    return Side.PORT;
                }

                int val = sideRecord.Get(1);

                return val == SHIFT_TO_PORT ? Side.PORT : Side.STARBOARD;
            }
            set
            {
                Side side = value;
                // Setting the current value returns early, so stored results are kept.
                if (CalculationShiftDirection == side) return;

                // Results computed for the old direction are discarded before the record changes.
                ClearCalculationResults();

                NIntegerRecord shiftDirRecord = (NIntegerRecord)Description.GetRecordByNumber(SHIFT_DIRECTION_RECORD);
                if (shiftDirRecord == null)
                {
                    // Created at the front of the description, so it stays ahead of the flag
                    // record and survives ClearCalculationResults.
                    shiftDirRecord = _description.CreateInt32Record(SHIFT_DIRECTION_RECORD, 1, NRecordPosition.First);
                }

                if (side == Side.PORT)
                {
                    shiftDirRecord.Set(1, SHIFT_TO_PORT);
                }
                else
                {
                    shiftDirRecord.Set(1, SHIFT_TO_STARBOARD);
                }
            }

        }

        public long SoldemexPointer
        {
            get { return _refnr; }
        }

        public NDescription Description
        {
            get { return _description; }
        }

        /// <summary>
        /// Appends the surface name to the names record and stores its negated 1-based position at
        /// deck index. Example: when the names record holds only the room name (size 1), the
        /// surface gets position 2 and value index is set to -2, which Decks later resolves back to
        /// this surface. Calculation results are then cleared.
        /// </summary>
        public virtual IDeck AddDeck(int index, ISurface obj)
        {
            NDoubleRecord deckRecord = GetDeckRecord(index);

            NStringRecord names = (NStringRecord)_description.GetRecordByNumber(NAMES_OF_REFERRED_OBJECTS_RECORD);
            int nameNr = names.Size + 1;
            names.Add(obj.Name);
            deckRecord.Set(index, -nameNr);
            ClearCalculationResults();
            return new NDeck(this, index, obj);
        }

        /// <summary>
        /// Returns the deck record, creating it if missing. A flag record present puts it before
        /// the flag, so it stays in the definition part. The record grows to at least index
        /// elements so that the 1-based Set(index) is in range, and it never shrinks here.
        /// </summary>
        private NDoubleRecord GetDeckRecord(int index)
        {
            NDoubleRecord deckRecord = (NDoubleRecord)_description.GetRecordByNumber(DECKS_RECORD);
            if (deckRecord == null)
            {
                NRecord endDeftRecord = _description.GetRecordByNumber(END_OF_DEF_FLAG_RECORD);
                if (endDeftRecord == null)
                {
                    deckRecord = _description.CreateDoubleRecord(DECKS_RECORD, 0, NRecordPosition.Last);
                }
                else
                {
                    deckRecord = _description.CreateDoubleRecordBefore(DECKS_RECORD, 0, endDeftRecord);
                }
            }
            if (deckRecord.Size < index) deckRecord.Size = index;
            return deckRecord;
        }

        /// <summary>
        /// Stores only the Z of the plane's point as the deck height; the plane's orientation is
        /// not kept.
        /// </summary>
        public virtual IDeck AddDeck(int index, Plane plane)
        {
            NDoubleRecord deckRecord = GetDeckRecord(index);

            deckRecord.Set(index, plane.Point.Z);
            IDeck deck = new NDeck(this, index, plane.Point.Z);
            ClearCalculationResults();
            return deck;
        }

        /// <summary>
        /// Strips hatches, girders and void depths from the deck first. It then removes the deck's
        /// value and moves the record numbers of every later deck down one slot, so that the
        /// numbering keeps matching deck positions.
        /// </summary>
        public virtual void RemoveDeck(int index)
        {
            IDeck deck = this.Decks[index];
            foreach (IHatch hatch in deck.Hatches)
            {
                deck.RemoveHatch(hatch);
            }
            foreach (IGirder girder in deck.Girders)
            {
                deck.RemoveGirder(girder);
            }
            deck.ResetVoidDepths();
            NDoubleRecord deckRecord = GetDeckRecord(index);
            double d = deckRecord.Get(index);
            // A value below 0.1 is taken as a surface reference. Its names entry is blanked, not
            // removed, because removing it would shift the positions that other decks' negative
            // values point to.
            if (d < 0.1)
            {
                int rem = -(int)d;
                NStringRecord names = (NStringRecord)_description.GetRecordByNumber(NAMES_OF_REFERRED_OBJECTS_RECORD);
                names.Set(rem, "");
            }
            // Removing the element shifts the later decks down by one index (RemoveElements is
            // 0-based), and the records of each later deck move down one deck block with it.
            int deckCount = deckRecord.Size;
            deckRecord.RemoveElements(index - 1, 1);
            // Blocks move in ascending deck order. Example: removing deck 2 of 4 moves
            // 36301..36399 to 36201..36299 and 3104 to 3103, then moves deck 4's records into the
            // numbers deck 3 has just left.
            for (int n = index + 1; n <= deckCount; n++)
            {
                for (int i = 1; i < 100; i++)
                {
                    RenumberRecord(36000 + 100 * n + i, -100);
                    RenumberRecord(13000 + 100 * n + i, -100);
                    RenumberRecord(38000 + 100 * n + i, -100);
                }
                RenumberRecord(3101 + n, -1);
                RenumberRecord(3201 + n, -1);
            }
            ClearCalculationResults();
        }

        /// <summary>
        /// Record numbers with no record are skipped, so blocks with gaps are handled.
        /// </summary>
        private void RenumberRecord(int number, int shift)
        {
            NRecord record = _description.GetRecordByNumber(number);
            if (record != null)
                record.Number = number + shift;
        }

        /// <summary>
        /// Looks up the room by the name at entry 1 of the names record on each access.
        /// </summary>
        public IRoom Room
        {
            get
            {

                IGeometryManager geoManager = _grainManager.GeometryManger;

                NStringRecord names = (NStringRecord)_description.GetRecordByNumber(NAMES_OF_REFERRED_OBJECTS_RECORD);
                return geoManager.GetRoom(names.Get(1));
            }
        }
        /// <summary>
        /// Deletes every record after the flag, which is all calculation output. Without a flag
        /// record nothing is deleted.
        /// </summary>
        public void ClearCalculationResults()
        {
            NRecord endFlagRecord = FlagRecord;
            if (endFlagRecord == null) return;
            _description.ClearContentsAfterRecord(endFlagRecord);
        }

        public NRecord FlagRecord
        {
            get { return _description.GetRecordByNumber(END_OF_DEF_FLAG_RECORD); }
        }
        /// <summary>
        /// Returns the stored values for the given measure, or null if none are stored. BY_VOLUME
        /// and any other unlisted definition throw ArgumentException.
        /// </summary>
        public virtual double[] GetCalculationDepths(LoadHeightDefinition measuredAs)
        {
            int recNr = GetRecordNumberFor(measuredAs);
            NDoubleRecord heightRecord = (NDoubleRecord)_description.GetRecordByNumber(recNr);
            if (heightRecord == null) return null;
            return heightRecord.Values;
        }

        private int GetRecordNumberFor(LoadHeightDefinition measuredAs)
        {
            switch (measuredAs)
            {
                case LoadHeightDefinition.ULLAGE: return ULLAGE_RECORD;
                case LoadHeightDefinition.HEIGHT_FROM_BASELINE:
                    return DEPTH_FROM_BASELINE_RECORD;
                case LoadHeightDefinition.HEIGHT_FROM_HOLD_BOTTOM: return HEIGHT_FROM_HOLD_BOTTOM_RECORD;
                default:
                    throw new ArgumentException("Only ullage, and heights from baseline and hold bottom are supported for calculation heights");
            }
        }
        /// <summary>
        /// Deletes record 22000 and all three depth records first, so at most one definition of
        /// calculation depths is stored. The new values then go into a record inserted before the
        /// flag record, keeping them in the definition part.
        /// </summary>
        public virtual void SetCalculationDepths(double[] values, LoadHeightDefinition measuredAs)
        {
            NRecord cDepsRecord = _description.GetRecordByNumber(CALCULATION_DEPTH_DES);
            if (cDepsRecord != null)
                _description.DeleteRecord(cDepsRecord);

            NRecord ulRecord = _description.GetRecordByNumber(ULLAGE_RECORD);
            if (ulRecord != null)
                _description.DeleteRecord(ulRecord);

            NRecord dbRecord = _description.GetRecordByNumber(DEPTH_FROM_BASELINE_RECORD);
            if (dbRecord != null)
                _description.DeleteRecord(dbRecord);

            NRecord hfdRecord = _description.GetRecordByNumber(HEIGHT_FROM_HOLD_BOTTOM_RECORD);
            if (hfdRecord != null)
                _description.DeleteRecord(hfdRecord);

            NDoubleRecord r = _description.CreateDoubleRecordBefore(GetRecordNumberFor(measuredAs), values.Length, FlagRecord);
            r.Values = values;
        }

        private const int CREATED_WITH_RECORD_NR = 31415;
        private const int CALCULATION_DEPTH_DES = 22000;
        private const int DESCRIPTIVE_TEXT = 1616;
        private const int HATCH_BEAMS_CURVED = 1371;
        private const int REFERENCE_PLANES_RECORD = 1611;
        /// <summary>
        /// Marks a missing reference plane in SetReferencePlanes.
        /// </summary>
        private const double NOT_GIVEN = -99999;
        private const int REFERENCE_HEIGHT_RECORD = 134;
        private const int HEIGHT_FROM_HOLD_BOTTOM_RECORD = 221;
        private const int DEPTH_FROM_BASELINE_RECORD = 231;
        private const int ULLAGE_RECORD = 229;
        private const int END_OF_DEF_FLAG_RECORD = 400;

        /// <summary>
        /// Reads element 1 of record 134; the setter writes the value to both elements 1 and 3.
        /// </summary>
        public virtual double ReferenceHeightForHoldBottom
        {
            get
            {
                NDoubleRecord r = ReferenceHeightRecord;
                return r.Get(1);
            }
            set
            {
                NDoubleRecord r = ReferenceHeightRecord;
                r.Set(1, value);
                r.Set(3, value);
            }
        }

        /// <summary>
        /// Reads element 2 of record 134; the setter writes the value to both elements 2 and 4.
        /// </summary>
        public virtual double ReferenceHeightForUllage
        {
            get
            {
                NDoubleRecord r = ReferenceHeightRecord;
                return r.Get(2);
            }
            set
            {
                NDoubleRecord r = ReferenceHeightRecord;
                r.Set(2, value);
                r.Set(4, value);
            }
        }
        private NDoubleRecord ReferenceHeightRecord
        {
            get
            {
                return (NDoubleRecord)_description.GetRecordByNumber(REFERENCE_HEIGHT_RECORD);
            }
        }

        /// <summary>
        /// Returns a new division bound to this space, with its values set through its properties.
        /// A null xLimits leaves the division's X limits as they are, while zLimits is assigned as
        /// given.
        /// </summary>
        public virtual IDivision AddDivision(double yCoordinate, Limits xLimits, Limits zLimits, bool isConditional)
        {
            IDivision d = new NDivision(this);
            d.YCoordinate = yCoordinate;
            if (xLimits != null) d.XLimits = xLimits;
            d.ZLimits = zLimits;
            d.Conditional = isConditional;
            return d;
        }

        /// <summary>
        /// Null when record 35001 is missing; otherwise a new wrapper on each access.
        /// </summary>
        public virtual IDivision Division
        {
            get
            {
                NDoubleRecord divisionRecord = (NDoubleRecord)_description.GetRecordByNumber(DIVISION_RECORD);
                if (divisionRecord == null) return null;
                return new NDivision(this);
            }
        }
        public virtual void RemoveDivision()
        {
            NDoubleRecord divisionRecord = (NDoubleRecord)_description.GetRecordByNumber(DIVISION_RECORD);
            if (divisionRecord != null)
                _description.DeleteRecord(divisionRecord);
        }

        /// <summary>
        /// The flag is the presence of record 3693; its contents are never read.
        /// </summary>
        public virtual bool HatchIncluded
        {
            get { return _description.GetRecordByNumber(HATCH_INCLUDED) != null; }
            set
            {
                NRecord stateRecord = _description.GetRecordByNumber(HATCH_INCLUDED);
                if (value == true)
                {
                    if (stateRecord == null)
                        stateRecord = _description.CreateInt32Record(HATCH_INCLUDED);
                }
                else
                {
                    if (stateRecord != null)
                        _description.DeleteRecord(stateRecord);
                }
            }
        }

        /// <summary>
        /// The description name is passed to DB.Unsave before the description is removed.
        /// </summary>
        public virtual void Delete()
        {
            DB.Unsave(_description.Name);
            _description.Remove();
        }

        /// <summary>
        /// Uses only the X of each plane's point, and a null plane becomes NOT_GIVEN. Throws when a
        /// forward plane lies at or aft of the aft plane, for example aft X 10 and forward X 5.
        /// With no aft plane, minx is -99999, so any given forward X passes. The runtime reference
        /// record is created if missing, old planes are removed, and the native call stores the new
        /// ones.
        /// </summary>
        public virtual void SetReferencePlanes(Plane aft, Plane fwd)
        {
            double minx = aft == null ? NOT_GIVEN : aft.Point.X;
            double maxx = fwd == null ? NOT_GIVEN : fwd.Point.X;
            if (maxx > NOT_GIVEN && maxx <= minx)
                throw new ArgumentException("XMIN > XMAX in reference plane definition");
            NRecord tuple_RECORD = _description.GetRecordByNumber(REFERRED_TO_RUNTIME_RECORD);
            if (tuple_RECORD == null)
                tuple_RECORD = _description.CreateInt32Record(REFERRED_TO_RUNTIME_RECORD, 1, NRecordPosition.Last);

            RemoveReferencePlanes();
            GSExt.SetReferencePlanes((long)_description.SoldemexPointer, minx, maxx);
        }

        /// <summary>
        /// Deletes record 1611 and strips a trailing .GSNT from names entry 1, so HOLD1.GSNT
        /// becomes HOLD1.
        /// </summary>
        public virtual void RemoveReferencePlanes()
        {
            NRecord planeFilenameRecord = _description.GetRecordByNumber(REFERENCE_PLANES_RECORD);
            if (planeFilenameRecord != null)
                _description.DeleteRecord(planeFilenameRecord);

            NStringRecord fileRecord = (NStringRecord)_description.GetRecordByNumber(NAMES_OF_REFERRED_OBJECTS_RECORD);
            if (fileRecord != null)
            {
                string fname = fileRecord.Get(1);
                if (fname.EndsWith(PLANE_SET_EXT))
                {
                    fname = fname.Substring(0, fname.Length - PLANE_SET_EXT.Length);
                    fileRecord.Set(1, fname);
                }
            }

        }

        private const string PLANE_SET_EXT = ".GSNT";

        /// <summary>
        /// Same presence-only flag scheme as HatchIncluded, using record 1371.
        /// </summary>
        public virtual bool HatchBeamsCurved
        {
            get
            {
                NRecord hatchBeamsCurvedFlagRecod = _description.GetRecordByNumber(HATCH_BEAMS_CURVED);
                return hatchBeamsCurvedFlagRecod != null;
            }
            set
            {
                NRecord hatchBeamsCurvedFlagRecod = _description.GetRecordByNumber(HATCH_BEAMS_CURVED);
                if (value == true)
                {
                    if (hatchBeamsCurvedFlagRecod == null)
                        hatchBeamsCurvedFlagRecod = _description.CreateInt32Record(HATCH_BEAMS_CURVED);
                }
                else
                {
                    if (hatchBeamsCurvedFlagRecod != null)
                        _description.DeleteRecord(hatchBeamsCurvedFlagRecod);
                }

            }

        }

        /// <summary>
        /// Returns an empty string when the record is missing. The setter creates the record at the
        /// front of the description, ahead of the flag record.
        /// </summary>
        public virtual string DescriptiveText
        {
            get
            {
                NStringRecord textRecord = (NStringRecord)_description.GetRecordByNumber(DESCRIPTIVE_TEXT);
                if (textRecord == null) return "";
                return textRecord.Get(1);
            }
            set
            {
                NStringRecord textRecord = (NStringRecord)_description.GetRecordByNumber(DESCRIPTIVE_TEXT);
                if (textRecord == null)
                    textRecord = _description.CreateStringRecord(DESCRIPTIVE_TEXT, 1, NRecordPosition.First);
                textRecord.Set(1, value);
            }
        }
        /// <summary>
        /// Same scheme as DescriptiveText, using record 31415.
        /// </summary>
        public string CreatedWith
        {
            get
            {
                NStringRecord t = (NStringRecord)_description.GetRecordByNumber(CREATED_WITH_RECORD_NR);
                if (t == null) return "";
                return t.Get(1);
            }
            set
            {
                NStringRecord t = (NStringRecord)_description.GetRecordByNumber(CREATED_WITH_RECORD_NR);
                if (t == null)
                    t = _description.CreateStringRecord(CREATED_WITH_RECORD_NR, 1, NRecordPosition.First);
                t.Set(1, value);
            }
        }
        #endregion

        #region Record numbers in .gs file
        private const int DIVISION_RECORD = 35001;
        private const int REFERRED_TO_OBJECTS_RECORD = 1610;
        private const int REFERRED_TO_RUNTIME_RECORD = 16100;   // based on room ref nr.
        private const int DECK_RECORD = 3600;
        private const int SUB_TYPE = 1201;
        private const int MAIN_TYPE = 12;
        private const int DECKS_RECORD = 3600;          // deck heights
        private const int NAMES_OF_REFERRED_OBJECTS_RECORD = 1610;

        /// <summary>
        /// if included 'HatchIncluded' flag is true.
        /// </summary>
        private const int HATCH_INCLUDED = 3693;

        private const int SHIFT_DIRECTION_RECORD = 3698; // Shift direction 1 = port, -1 = starboard

        private const int SHIFT_TO_STARBOARD = -1;

        private const int SHIFT_TO_PORT = 1;
        #endregion
    }
}
