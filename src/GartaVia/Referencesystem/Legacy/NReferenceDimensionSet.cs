/*
 * Serves numeric reference dimensions by key from ADExt.GetReferenceDimension and caches the
 * values per key. Each property is one GetDoubleValue call with a fixed key, and a
 * REFERENCE_SYSTEM_DIMENSION_MODIFIED event evicts the key it names, so the next read fetches that
 * key again.
 */
using C5;
using Soldemex.Legacy.NativeAccess;
using Soldemex.Legacy.NativeAccess.Events;

namespace GartaVia.Referencesystem.Legacy
{
    /// <summary>
    /// NReferenceDimensionSet
    /// </summary>
	public class NReferenceDimensionSet : INativeEventHandler, IReferenceDimensionSet
	{
		/// <summary>
		/// Holds only values that were found; an undefined key is not stored and is looked up again
		/// on each read.
		/// </summary>
		private readonly IDictionary<string, double?> _values;

		internal NReferenceDimensionSet()
		{
			_values = new HashDictionary<string, double?>();
			NativeEventDispatcher.RegisterListener((int)EventNumber.REFERENCE_SYSTEM_DIMENSION_MODIFIED, this);
		}

		public void EventOccuredHandler(object o, SoldemexNativeEventArgs events)
		{
			// The event number is not checked, since the constructor registers only for dimension
			// changes; the variable name is read at the same parameter index
			// NBackgroundInformationSet uses.
			System.Collections.Generic.IList<object> eventValues = events.EventParameters;

			string key = (string)eventValues[(int)EventParameterIndex.REFERENCE_SYSTEM_DIMENSION_VARIABLE_NAME];
			_values.Remove(key);
		}

		private int GetCacheDimension()
		{
			return _values.Count;
		}

		protected internal double GetDoubleValue(string s)
		{
			double? d = _values.Get(s);
			// Example: the first read of "LREF" misses, fetches the object and caches it, so later
			// reads come from the cache. The unboxing cast throws InvalidCastException if the
			// object is not a boxed double. An undefined dimension gives NaN rather than an
			// exception, so callers should test with double.IsNaN.
			if (d == null)
			{
				object o = ADExt.GetReferenceDimension(s);
				if (o == null)
				{ // not defined
					return double.NaN;
				}
				d = (double)o;
				_values.Add(s, d);
			}

			return d.Value;
		}

        /// <summary>
        /// Gets the cache dimension.
        /// </summary>
        /// <value>
        /// The cache dimension.
        /// </value>
		private int CacheDimension
		{
			get
			{
				return _values.Count;
			}
		}
	
		public virtual double ReferenceLength
		{
			get
			{
				return GetDoubleValue("LREF");
			}
		}

		public virtual double AftPerpendicular
		{
			get
			{
				return GetDoubleValue("AP");
			}
		}

		public virtual double ForwardPerpendicular
		{
			get
			{
				return GetDoubleValue("FP");
			}
		}

		public virtual double LengthOverAll
		{
			get
			{
				return GetDoubleValue("LOA");
			}
		}

		public virtual double AftEnd
		{
			get
			{
				return GetDoubleValue("XMIN");
			}
		}

		public virtual double ForwardEnd
		{
			get
			{
				return GetDoubleValue("XMAX");
			}
		}

		public virtual double ReferenceBreadth
		{
			get
			{
				return GetDoubleValue("BREF");
			}
		}

		public virtual double MaximumBreadth
		{
			get
			{
				return GetDoubleValue("BMAX");
			}
		}

		public virtual double DesignDraught
		{
			get
			{
				return GetDoubleValue("TDWL");
			}
		}

		public virtual double MaxDraught
		{
			get
			{
				return GetDoubleValue("TMAX");
			}
		}

		public virtual double HeightOfMaindeck
		{
			get
			{
				return GetDoubleValue("HMD");
			}
		}

		public double SubdivisionDraught
		{
			get
			{
				return GetDoubleValue("HSD");
			}
		}

		public virtual double MaximumHeight
		{
			get
			{
				return GetDoubleValue("HMAX");
			}
		}

		public virtual double ShellThickness
		{
			get
			{
				return GetDoubleValue("SHEL");
			}
		}

		public virtual double KeelPlateThickness
		{
			get
			{
				return GetDoubleValue("KEEL");
			}
		}
	}
}
