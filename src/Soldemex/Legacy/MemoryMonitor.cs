using System;
using Soldemex.Legacy.NativeAccess;
using C5;
using ILOG.J2CsMapping.Collections;
using ILOG.J2CsMapping.Extensions;
using ILOG.J2CsMapping.NamingConventions;
using ILOG.J2CsMapping.Util;
using Soldemex.Util;
using Console = System.Console;
using String = System.String;

namespace Soldemex.Legacy
{
	/// <summary>
	/// Memory objects monitor. <br>
	/// Every memory object allocated by the Soldemex's memory management system
	/// <ul>
	/// <li>typically by service functions like <code>DM.CreateInt32()</code>
	/// <li>not annotated with one of the ignoredNames
	/// </ul>
	/// should be freed by the system before the null pointer is returned to
	/// Soldemex's level. <br>
	/// This class helps to detect objects
	/// <ul>
	/// <li>which have allocated but not disallocated by the Soldemex system
	/// <li>Example: Unhandled exceptions
	/// </ul>
	/// The typical usage pattern is
	/// <code>Constructor</code> on the start of the
	/// <code>Check()</code>
	/// and <code>CheckAndReport()</code>
	/// on the end
	/// <ul>
	/// <li>of each Soldemex service function which may handle temporary quantities to the user
	/// <li>of the global execution (Soldemex.Main#Startup())
	/// </ul>
	/// </summary>
	public class MemoryMonitor
	{
		/// <summary>
		/// Snapshot of names present at construction; Check reports only names added since.
		/// </summary>
		private IList<String> _descriptionsAtStartup;

		/// <summary>
		/// starts memory monitoring
		/// </summary>
		public MemoryMonitor()
		{
			_descriptionsAtStartup = DescriptionsInMemory();
		}

		/// <returns>
		/// all names (strings!) of objects
		/// currently allocated by <code>SoldemexMemory</code>
		/// </returns>
		public static IList<String> DescriptionsInMemory()
		{
			// The description used for the listing is removed again even when listing fails, so it
			// does not count as a leak itself.
			NDescription d = NDescription.Create();
			try
			{
				NStringRecord dnames = d.CreateStringRecord();
				DM.List(dnames.SoldemexPointer);
				return CollectionConvertor.ToC5(dnames.GetValues());
			}
			finally
			{
				d.Remove();
			}
		}

		public static void ListDescriptionsInMemory()
		{
			foreach (String name in DescriptionsInMemory())
			{
				if (!StringUtils.IsEmpty(name))
				{
					Console.Out.WriteLine(name);
				}
			}
		}

		/// <summary>
		/// Names already present at startup and ignored names are left out; an empty result means
		/// nothing new was found.
		/// </summary>
		public IList<String> Check()
		{
			IList<String> actualNames = DescriptionsInMemory();
			IList<String> ret = new ArrayList<String>();
			foreach (String actualName in actualNames)
			{
				if (!_descriptionsAtStartup.Contains(actualName))
				{
					if (!IsIgnoredDescription(actualName))
					{
						ret.Add(actualName);
					}
				}
			}
			return ret;
		}

		private bool IsIgnoredDescription(String name)
		{
			// Names starting with IN* and COM*DATA in any case are never reported.
			if (name.IndexOf("IN*") == 0) return true;
			if (name.Equals("COM*DATA", StringComparison.InvariantCultureIgnoreCase)) return true;
			return false;
		}
	}
}
