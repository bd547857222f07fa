/*
 * Reads background text fields by four-letter key through ADExt.GetBackGroundInfo and keeps
 * non-null results in a cache per key. Each property is one GetInfo call with a fixed key. A
 * REFERENCE_SYSTEM_DIMENSION_MODIFIED event evicts the key named in its parameters, so the next
 * read fetches it again.
 */
using C5;
using Soldemex.Legacy.NativeAccess;
using Soldemex.Legacy.NativeAccess.Events;

namespace GartaVia.Referencesystem.Legacy
{
    /// <summary>
    /// Background info holder.
    /// </summary>
	public class NBackgroundInformationSet : INativeEventHandler, IBackgroundInformationSet
	{
		/// <summary>
		/// Only non-null values are stored, so a field with no value is asked for again on every
		/// read.
		/// </summary>
		private readonly IDictionary<string, string> _cache;


		public void EventOccuredHandler(object o, SoldemexNativeEventArgs events)
		{
			// Other event numbers are ignored here, though the constructor registers only this
			// one.
			if (events.EventNumber == (int)EventNumber.REFERENCE_SYSTEM_DIMENSION_MODIFIED)
			{
				string key = (string)events.EventParameters[(int)EventParameterIndex.REFERENCE_SYSTEM_DIMENSION_VARIABLE_NAME];
				_cache.Remove(key);
			}
		}

		internal NBackgroundInformationSet()
		{
			_cache = new HashDictionary<string, string>();

			NativeEventDispatcher.RegisterListener((int)EventNumber.REFERENCE_SYSTEM_DIMENSION_MODIFIED, this);
		}


		private string GetInfo(string key)
		{
			string backgroundInformation = _cache.Get(key); // cache non null results only
			if (backgroundInformation == null)
			{ // not in cache, or failed last time
				backgroundInformation = ADExt.GetBackGroundInfo(key);
				if (backgroundInformation == null) return null;
				_cache.Add(key, backgroundInformation);
			}

			return backgroundInformation;
		}

		public virtual string ShipName
		{
			get
			{
				return GetInfo("SNAM");
			}
		}

		public virtual string YardNumber
		{
			get
			{
				return GetInfo("YDNR");
			}
		}

		public virtual string Owner
		{
			get
			{
				return GetInfo("OWNE");
			}
		}

		public virtual string Flag
		{
			get
			{
				return GetInfo("FLAG");
			}
		}

		public virtual string ClassificationSociety
		{
			get
			{
				return GetInfo("CLAS");
			}
		}

		public virtual string NavigationalArea
		{
			get
			{
				return GetInfo("NAVA");
			}
		}

		public virtual string ShipType
		{
			get
			{
				return GetInfo("SHTY");
			}
		}

		public virtual string PropulsionMachineryType
		{
			get
			{
				return GetInfo("PRTY");
			}
		}
	}
}
