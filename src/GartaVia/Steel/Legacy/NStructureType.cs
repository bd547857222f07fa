/*
 * Wraps one row of the structure-type table, found by the upper-cased type name in its "STYPE"
 * column, and reads that row's columns on demand. The constructor prefers the "STT*PRO" table of
 * the project version and falls back to "STT*STD". It throws when neither table exists or the name
 * is not found. Description and Tightness return an empty string when their column is absent.
 * GetProperty returns a string, integer or double by column type, or null for an unknown column.
 */
using System;
using C5;
using GartaVia.Steel;
using Soldemex.TableProcessing.Legacy;

namespace GartaVia.Steel.Legacy
{
	public class NStructureType : IStructureType
	{
		private readonly NTable _table;
		private string _stype = "";
		/// <summary>
		/// Starts at -1, and the constructor always overwrites it or throws.
		/// </summary>
		private int _index = -1;
		
		public virtual string[] AvailableProperties
		{
			get
			{
				NColumnCollection names = _table.Columns;
				int count = names.Count;
				string[] propert = new string[count];
				
				for (int i = 0; i < count; i++)
				{
					propert[i] = names[i].Name;
				}
				
				return propert;
			}
		}
		
		internal NStructureType(string stype, ISteelModel parent)
		{
			if (stype == null || stype.Length == 0) throw new ArgumentException("stype required");
			
			_stype = stype.ToUpper();
			
			GartaVia.Project.IProjectVersion version = parent.ProjectVersion;
			NTable types = version.GetTable("STT*PRO");
			if (types == null)
			{
				types = version.GetTable("STT*STD");
				if (types == null) throw new SystemException("type table missing");
			}
			
			_table = types;
			
			NStringColumn column = (NStringColumn) _table.Columns["STYPE"];
			
			var arr = column.GetValues().ToC5().ToArray();
			// A search result of -1 becomes 0 and is rejected. A hit at array position 0 becomes
			// row 1, which is the one-based row every Get call here uses.
			_index = Soldemex.Util.StringUtils.Search(arr, _stype) + 1;
			if (_index == 0) throw new ArgumentException("unknown structure type " + stype);
		}
		
		public virtual string Name
		{
			get
			{
				return _stype;
			}
		}
		
		public virtual string Description
		{
			get
			{
				NStringColumn column = (NStringColumn) _table.Columns["DES"];
				if (column == null) return "";
				return column.Get(_index);
			}
		}
		
		public virtual string Tightness
		{
			get
			{
				NStringColumn column = (NStringColumn) _table.Columns["TGH"];
				if (column == null) return "";
				return column.Get(_index);
			}
		}
		
		public virtual object GetProperty(string propertyName)
		{
			// The upper-invariant lookup makes property names case-insensitive. Any column that is
			// neither a string nor an integer column is read as a double column.
			NColumn column = _table.Columns[propertyName.ToUpperInvariant()];
			if (column == null) return null;
			else
			if (column is NStringColumn)
			{
				NStringColumn tmp = (NStringColumn) column;
				return tmp.Get(_index);
			}
			else
			if (column is NIntegerColumn)
			{
				NIntegerColumn tmp = (NIntegerColumn) column;
				return tmp.Get(_index);
			}
			else
			{
				NDoubleColumn tmp = (NDoubleColumn) column;
				return tmp.Get(_index);
			}
		}
	}
}
