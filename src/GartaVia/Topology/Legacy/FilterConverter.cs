/*
 * Serializes a Filter into one string of rules separated by "|". It reads the filter's private
 * rules map by reflection. For each object type it writes every rule behind that type's prefix,
 * such as "V:", and finally trims the trailing separator.
 */
using System;
using C5;
using ILOG.J2CsMapping.Reflect;
using GartaVia.Topology;

namespace GartaVia.Topology.Legacy
{
	public class FilterConverter
	{
		public static string Convert(Filter filter)
		{
			var rulesMap = GetFilterRulesMap(filter);
			var keys = rulesMap.Keys;
			var sb = new System.Text.StringBuilder();
			foreach (var type in keys)
			{
				var delimiter = "";
				// Example: SEAM rules "a" and "b" plus CURVE rule "*" give "V:a|V:b|C:*", with
				// types in the dictionary's key order. NONE has no case, so its rules are written
				// without a prefix.
				switch (type)
				{
				    case Filter.ObjectType.SEAM:
				        delimiter = "V:";
				        break;
				    case Filter.ObjectType.STIFFENER:
				        delimiter = "S:";
				        break;
				    case Filter.ObjectType.MAIN_OBJECT:
				        delimiter = "N:";
				        break;
				    case Filter.ObjectType.BOUNDARY:
				        delimiter = "B:";
				        break;
				    case Filter.ObjectType.OPENING:
				        delimiter = "O:";
				        break;
				    case Filter.ObjectType.REFERENCE_SURFACE:
				        delimiter = "R:";
				        break;
				    case Filter.ObjectType.CURVE:
				        delimiter = "C:";
				        break;
				}
				IIndexed<string> rules = rulesMap.Get(type);
				foreach (var s in rules)
				{
					sb.Append(delimiter);
					sb.Append(s);
					sb.Append("|");
				}
			}
			// An empty filter yields an empty string.
			if (sb.Length > 0)
				sb.Remove(sb.Length - 1, 1);
			return sb.ToString();
		}

		private static IDictionary<Filter.ObjectType, IIndexed<string>> GetFilterRulesMap(Filter filter)
		{
			IDictionary<Filter.ObjectType, IIndexed<string>> value_ren;
			try
			{
				var theMethod_1 = Helper.GetMethod(filter.GetType(), "GetRulesMap", new System.Type[] { });
				value_ren = (IDictionary<Filter.ObjectType, IIndexed<string>>) Helper.Invoke(theMethod_1, filter, new object[] { });
			}
			catch (System.Exception e)
			{
				// Any failure in finding or invoking GetRulesMap, including an exception thrown
				// inside it, surfaces as a SystemException wrapping the cause.
				throw new System.SystemException("Method missing: Filter->GetRulesMap", e);
			}
			return value_ren;
		}
	}
}
