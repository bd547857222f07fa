/*
 * Maps the hold's center-line grain division onto the single double record 35001 of the hold's
 * description. The constructor creates that record when it is absent. Each property fetches the
 * record afresh and reads or writes fixed slots: Y at slot 1, Z limits at slots 2 and 3, X limits
 * at slots 4 and 5, and the condition flag at slot 6. Nothing is cached, so changes made elsewhere
 * are always seen.
 */
using System;
using System.Diagnostics;
using Soldemex;
using GartaVia.Geometry;
using Soldemex.Legacy;

namespace GartaVia.Grain.Legacy {
	/// <summary>
	/// Grain demarcation line.
	/// </summary>
	public class NDivision : IDivision {
		internal const int CENTER_LINE_DIVISION_RECORD = 35001;
		private const int XMIN = 4; // index in record
		private const int XMAX = 5; // index in record
		private const int Y_COORDINATE = 1; // index in record
		private const int ZMIN = 2; // index in record
		private const int ZMAX = 3; // index in record
		private const int CONDITIONAL_INDEX = 6; // index in record
		private const int CONDITIONAL = 9; // Given condition in table 350xx
		private const int UNCONDITIONAL = 0; // Given condition in table 350xx

		private NGrainCargoSpace _hold;
	
		internal NDivision(NGrainCargoSpace hold) 
		{
			_hold = hold;
			if (this.Record == null)
			{
				// The record is placed before the hold's flag record. X limits start at -999 to
				// 999 and the division starts unconditional, while the Y and Z slots keep whatever
				// the new record holds.
				NDoubleRecord newRec = _hold.Description.CreateDoubleRecordBefore(CENTER_LINE_DIVISION_RECORD, 6, _hold.FlagRecord);
				newRec.Set(XMIN, -999.0);
				newRec.Set(XMAX, 999.0);
				newRec.Set(CONDITIONAL_INDEX, UNCONDITIONAL);
			}
		}

		public virtual Limits XLimits 
		{
			get {
				NDoubleRecord rec = this.Record;
				return new Limits(rec.Get(XMIN), rec.Get(XMAX));
			}
			set {
				NDoubleRecord rec = this.Record;
				rec.Set(XMIN, value.Min);
				rec.Set(XMAX, value.Max);
			}
		}

		public virtual double YCoordinate 
		{
			get {
				NDoubleRecord rec = this.Record;
				return rec.Get(Y_COORDINATE);
			}
			set {
				NDoubleRecord rec = this.Record;
				rec.Set(Y_COORDINATE, value);
			}
		}

		public virtual Limits ZLimits 
		{
			get {
				NDoubleRecord rec = this.Record;
				return new Limits(rec.Get(ZMIN), rec.Get(ZMAX));
			}
			set {
				NDoubleRecord rec = this.Record;
				rec.Set(ZMIN, value.Min);
				rec.Set(ZMAX, value.Max);
			}
		}

		public virtual bool Conditional 
		{
			get {
				NDoubleRecord rec = this.Record;
				double value = rec.Get(CONDITIONAL_INDEX);
				// Written as 9 or 0, but any magnitude above 0.99 reads as conditional, so a
				// record holding 1 also counts as conditional.
				return Math.Abs(value) > 0.99;
			}
			set {
				NDoubleRecord rec = this.Record;
				if (value) {
					rec.Set(CONDITIONAL_INDEX, CONDITIONAL);
				}
				else {
					rec.Set(CONDITIONAL_INDEX, UNCONDITIONAL);
				}
			}
		}

		private NDoubleRecord Record 
		{
			get {
				NDescription desc = _hold.Description;
				return (NDoubleRecord)desc.GetRecordByNumber(CENTER_LINE_DIVISION_RECORD);
			}
		}
	
	}
}
