/*
 * Wraps one row of a material table, found by the upper-cased material name in its "MAT" column,
 * and reads that row's values on demand. The constructor turns the search result into a row index,
 * and every getter passes that index to a column's Get call. Density and Description fall back to
 * zero or an empty string when their column is absent. The two moduli go through GetProperty and
 * throw when the "E" or "G" column is missing.
 */
using System;
using C5;
using GartaVia.Steel;
using Soldemex.TableProcessing.Legacy;

namespace GartaVia.Steel.Legacy
{
	public class NMaterial : IMaterial
	{
		private readonly NTable _table;
		private readonly string _material;
		private readonly int _index;
		
		/// <summary>
		/// Builds a fresh array of every column name in column order, so the key column "MAT" is
		/// listed too.
		/// </summary>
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

		internal NMaterial(string mat, NTable table)
		{
			if (mat == null || mat.Length == 0) throw new ArgumentException("material name required");
			
			// Both the stored name and the search key are upper-cased, so Name returns "S355" even
			// when "s355" was passed.
			_material = mat.ToUpper();
			_table = table;
			
			NStringColumn column = (NStringColumn) _table.Columns["MAT"];
			var arr = column.GetValues().ToC5().ToArray();
			// A search result of -1 becomes 0 after adding one, which the next line rejects as
			// unknown. A match at array position 0 becomes row 1, so the column Get calls in this
			// class use one-based rows.
			_index = Soldemex.Util.StringUtils.Search(arr, _material) + 1;
			if (_index == 0) throw new ArgumentException("Unknown material: " + _material);
		}
		
		public virtual Soldemex.Util.Measure.IMeasurable Density
		{
			get
			{
				NDoubleColumn column = (NDoubleColumn) _table.Columns["RHO"];
				// A table without a "RHO" column gives a density of 0 instead of an error.
				if (column == null) return new Soldemex.Util.Measure.Measure(0.0, Soldemex.Util.Measure.Unit.DENSITY);
				return new Soldemex.Util.Measure.Measure(column.Get(_index), Soldemex.Util.Measure.Unit.DENSITY);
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
		
		public virtual string Name
		{
			get
			{
				return _material;
			}
		}
				
		public virtual object GetProperty(string property)
		{
			// The upper-invariant lookup lets "e" and "E" reach the same column. A null argument
			// throws before the lookup.
			NColumn column = _table.Columns[property.ToUpperInvariant()];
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
				// Any column that is neither a string nor an integer column is treated as a double
				// column.
				NDoubleColumn tmp = (NDoubleColumn) column;
				return tmp.Get(_index);
			}
		}
		
		public virtual Soldemex.Util.Measure.IMeasurable ModulusOfElasticity
		{
			get
			{
				object e = GetProperty("E");
				if (e == null)
				{
					string msg = "Modulus of elasticity is undefined for material " + Name;
					throw new SoldemexRuntimeException(msg);
				}
				
				return new Soldemex.Util.Measure.Measure(Convert.ToDouble(e), Soldemex.Util.Measure.Unit.MODULUS_OF_ELASTICITY).To(Soldemex.Util.Measure.Unit.MPa);
			}
		}
		
		public virtual Soldemex.Util.Measure.IMeasurable ShearModulus
		{
			get
			{
				object g = GetProperty("G");
				if (g == null)
				{
					string msg = "Shear modulus G is undefined for material " + Name;
					throw new SoldemexRuntimeException(msg);
				}
				
				return new Soldemex.Util.Measure.Measure(Convert.ToDouble(g), Soldemex.Util.Measure.Unit.MODULUS_OF_ELASTICITY).To(Soldemex.Util.Measure.Unit.MPa);
			}
		}
	}
}
