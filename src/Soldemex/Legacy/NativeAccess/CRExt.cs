using System;
using C5;
using GartaVia.Intactstability.Criteria;
using GartaVia.Intactstability.Criteria.Legacy;
using ILOG.J2CsMapping.Collections;
using Soldemex.Util;

namespace Soldemex.Legacy.NativeAccess
{
	/// <summary>
	/// Service functions for floating, intact and lightweight<br>
	/// Terminal id: CR<br>
	/// A 'pseudo' class mixin by hand code, complement to generated
	/// class CRWrapper
	/// </summary>
	public sealed class CRExt
	{
		private CRExt()
		{
		}

		/// <summary>
		/// List all available stability criteria and its codenames.
		/// Optional third parameter <code>databaseUnits</code>
		/// defines which units the list should return.
		/// 
		/// @param mgr Criteria manager object
		/// @param databaseUnits list of unit constants
		/// @return all available stability criteria
		/// </summary>
		public static IList<IStabilityCriteria> GetAvailableCriteria(ICriteriaManager mgr, params int[] databaseUnits)
		{
			// Empty or missing unit list defaults to 1, 2 and 7.
			if (databaseUnits == null || databaseUnits.Length == 0)
			{
				databaseUnits = new int[]{1, 2, 7};
			}
			NDescription d = NDescription.Create();
			try
			{
				NStringRecord ct = d.CreateStringRecord();
				NStringRecord tc = d.CreateStringRecord();
				NIntegerRecord ut = d.CreateInt32Record();
				NIntegerRecord crit = d.CreateInt32Record();
				CRWrapper.ListStoredCriteria(ct.SoldemexPointer, tc.SoldemexPointer, ut.SoldemexPointer, databaseUnits, crit.SoldemexPointer);
				// Size comes from the codename record; the other records must hold at least as
				// many entries.
				int size = ct.Size;
				IList<String> cts = CollectionConvertor.ToC5(ct.GetValues());
				IList<String> tcs = CollectionConvertor.ToC5(tc.GetValues());
				int[] uts = ut.Values;
				IList<IStabilityCriteria> retVal = new ArrayList<IStabilityCriteria>(size);
				for (int i = 0; i < size; i++)
				{
					// The manager must be an NCriteriaManager or the cast throws.
					retVal.Add(new NStabilityCriteria((NCriteriaManager)mgr, cts[i], tcs[i], uts[i]));
				}
				return retVal;
			}
			finally
			{
				if (d != null) d.Remove();
			}
		}

		/// <summary>
		/// Resets the module CR<br>
		/// A wrapper of function CRWrapper.InitializeCR
		/// </summary>
		public static void Initialize()
		{
			// Resets CR with empty names, the value 1.025 and 0.
			CRWrapper.InitializeCR("", "", 1.025, 0);
		}
	}
}
