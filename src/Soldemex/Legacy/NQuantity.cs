namespace Soldemex.Legacy {
	using Unit = Soldemex.Util.Measure.Unit;
	using ADExt = Soldemex.Legacy.NativeAccess.ADExt;
	using AD = Soldemex.Legacy.NativeAccess.AD;
    using StringUtils = Soldemex.Util.StringUtils;
	
	/// <summary>
	/// This class represents an existing quantity FORMAT.
	/// Output format options for real values and imperial units etc. 
	/// </summary>
	public class NQuantity : IQuantity {
		
		/// <summary>
		/// Record number of the FORMAT, read with the "NR" attribute.
		/// For example RECORD NO = 2350 RECORD NAME = VT RECORD ID = BNC TYPE = AC13 UNITS = M FIELD = -16 CHARS DECIMALS = 4
		/// </summary>
		private int _recordNumber;
		/// <summary>
		/// QuantityFormat name, RECORD ID.
		/// </summary>
		private string _symbol;
		/// <summary>
		/// Default constructor, creates a new NQuantity. Use
		/// this method to pass a QuantityFormat name as this
		/// quantity's symbol to the NQuantity constructor.
		/// </summary>
		/// <param name="symbol">RECORD ID as symbol.</param>
		/// <exception cref="System.ArgumentException">If input symbol is null or empty. </exception>
		/// <exception cref="SoldemexRuntimeException">If input symbol is NOT existing quantity record number. </exception>
        /// <see cref="Symbol"/>
		public NQuantity(string symbol) {
			// Null and empty symbols are rejected before any native lookup.
			if (StringUtils.IsEmpty(symbol))
				throw new System.ArgumentException("Quantity symbol required");
			// The symbol is trimmed and uppercased, so " vt" and "VT" refer to the same format.
			symbol = symbol.Trim().ToUpper();
			
			int recordNumber = (int) AD.Format(symbol, "NR");
			
			// A non-positive NR means no such FORMAT record exists.
			if (recordNumber <= 0) throw new SoldemexRuntimeException("Missing quantity: " + symbol);
			_symbol = symbol;
			_recordNumber = recordNumber;
		}
		
		/// <summary> Returns the record number defining this quantity.
		/// </summary>
		/// <returns> Record number.
		/// </returns>
		/// <seealso cref="Symbol"/>
		public int RecordNumber {
			get {
				return _recordNumber;
			}
		}
		
		/// <summary> RECORD ID of a FORMAT.</summary>
		/// <returns> NQuantity's symbol.
		/// </returns>
        public virtual string Symbol {
			get {
				return _symbol;
			}
		}
        
        /// <returns> UNIT of the format.
        /// </returns>
        /// <seealso cref="Symbol">
        /// </seealso>
        /// <seealso cref="Unit">
        /// </seealso>
        private string UnitString {
            get {
                // Reads the UO attribute of the format; Unit below trims and maps this string.
                return (string)AD.Format(_symbol, "UO");
            }
        }
		/// <summary>The unit of the current quantity.  If no unit is available,
		/// for example for a character quantity, <tt>Unit.NONE</tt> is returned.
		/// <p/>
		/// Unknown units cause a <tt>NotSupportedException</tt>.
		/// </summary>
		public virtual Unit Unit {
			// ref. ADEXT.F.FA_UNIT
			get {
				// A blank unit maps to NONE. Matching is case-sensitive, so "MM" would throw while
				// "mm" would not.
				string unitSymbol = this.UnitString.Trim();
                if (unitSymbol.Length == 0) return Unit.NONE;
				else if (unitSymbol.Equals("mm")) return Unit.MILLIMETRE;
				else if (unitSymbol.Equals("cm")) return Unit.CENTIMETRE;
				else if (unitSymbol.Equals("m")) return Unit.METRE;
				else if (unitSymbol.Equals("km")) return Unit.KILOMETRE;
				else if (unitSymbol.Equals("mm2"))
					return Unit.SQUARE_MILLIMETRE;
				else if (unitSymbol.Equals("cm2"))
					return Unit.SQUARE_CENTIMETRE;
				else if (unitSymbol.Equals("m2"))
                    return Unit.SQUARE_METRE; 
				else if (unitSymbol.Equals("cm3"))
					return Unit.CUBIC_CENTIMETRE;
				else if (unitSymbol.Equals("m3"))
					return Unit.CUBIC_METRE;
				else if (unitSymbol.Equals("cm4"))
					return Unit.QUARTIC_CENTIMETRE;
				else if (unitSymbol.Equals("m4"))
					return Unit.QUARTIC_METRE;
				else if (unitSymbol.Equals("kg")) return Unit.KILOGRAM;
				else if (unitSymbol.Equals("t")) return Unit.METRIC_TON;
				else if (unitSymbol.Equals("ton")) return Unit.METRIC_TON;
				else if (unitSymbol.Equals("N")) return Unit.NEWTON;
				else if (unitSymbol.Equals("kN")) return Unit.KILONEWTON;
				else if (unitSymbol.Equals("N/mm2"))
					return Unit.MEGANEWTON_PER_SQUARE_METRE;
				else if (unitSymbol.Equals("t/m3"))
					return Unit.TONNE_PER_CUBIC_METRE;
				else if (unitSymbol.Equals("degree"))
					return Unit.DEGREE_ANGLE;
				else if (unitSymbol.Equals("rad"))
					return Unit.RADIAN;
				else if ("CHAR".Equals(unitSymbol) || "INT".Equals(unitSymbol))
                    return Unit.NONE;
				else if (unitSymbol.Equals("%"))
					return Unit.PERCENT;
				else
					throw new System.NotSupportedException("Java mapping for the Soldemex unit " + unitSymbol + " is not yet implemented.");
			}
		}
		
		/// <summary>
		/// Gets the short header information for the column.
		/// </summary>
		/// <returns>SH.
		/// </returns>
		public virtual string ShortHeader {
			get {
				return (string) AD.Format(_symbol, "SH");
			}
		}
		
		/// <returns> LH format.
		/// </returns>
		/// <seealso cref="Symbol">
		/// </seealso>
		public virtual string LongHeader {
			get { 
				return (string)AD.Format(_symbol, "LH");
			}
		}
		
		/// <summary> Returns the field length of the format.</summary>
		/// <returns> Field length. </returns>
        /// <seealso cref="Symbol"/>
		public virtual int FieldLength {
			get { 
				// The native result is unboxed directly to int, so the format service must return
				// a boxed int for F.
				return (int) AD.Format(_symbol, "F");
			}
		}

		/// <returns> Decimals of the format.
		/// </returns>
		/// <seealso cref="Symbol">
		/// </seealso>
		public virtual int Decimals {
			get { 
				return (int) AD.Format(_symbol, "D");
			}
		}

		/// <summary>The type of object (Double, Integer) that should be used to access
		/// values of this quantity.  The return type of <tt>getValue</tt> will be
		/// of this Java Class. The class types are available for
		///  table NTUESI and they are fixed for quantities:
		///
		/// <ul type="disc">
		///	<font color="0000ff"><b><tt>IDT { INT }</tt></b></font> : Integer 
		/// <font color="0000ff"><b><tt>CDT { REAL,DOUBLE,MULTIREC,GENERIC }</tt></b></font> :  Double
		/// <font color="0000ff"><b><tt>CHDT { CHAR }</tt></b></font> :   Character
        /// </ul>       
        /// <p/>To access value of quantity it is advisable to check
        /// the type of NQuantity before accessing value for example with methods
        /// <tt>Table.GetInt(NQuantity) </tt>, <tt>Table.GetDotuble(NQuantity) </tt>  or <tt>Table.GetChar(NQuantity)</tt> 
        /// Read more from NEDIT.pdf.
        /// </summary>
		public virtual System.Type Type {
			get {
				// ref. ADEXT.F.AD_QNTYPE
				
				switch (ADExt.QntType(_symbol))
				{
					
					// The native type codes are 1 for int, 2 for double, 3 for character data; any
					// other code gives null.
					case 1:   return typeof(System.Int32); 
						
					case 2:   return typeof(System.Double); 
						
					case 3:   return typeof(string); 
						
					default:  return null; 
						
				}
			}
		}

        /// <returns> The quantity's symbol.</returns>
		public override System.String ToString() {
			return _symbol;
		}
		
		/// <seealso cref="System.Object.Equals(object)">
		/// </seealso>
		public override bool Equals(System.Object obj) {
			if (obj == this)
				return true; 
			
			if (obj is NQuantity) {
				// Equality depends only on the record number, which stays consistent with
				// GetHashCode below.
				if (((NQuantity) obj).RecordNumber == _recordNumber) return true; 
			}
			return false;
		}
		
		/// <seealso cref="System.Object.GetHashCode()">
		/// </seealso>
		public override int GetHashCode() {
			return _recordNumber;
		}
	}
}
