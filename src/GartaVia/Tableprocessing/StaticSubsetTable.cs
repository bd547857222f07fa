using System;

using Soldemex.TableProcessing.Legacy;
using C5;

namespace GartaVia.Tableprocessing
{
	/// <summary>
	/// Subset of tables
	/// </summary>
	public sealed class StaticSubsetTable{
		
		/// <summary>
		/// Table of which subset this is
		/// </summary>
		private readonly NTable _table;
		
		/// <summary>
		/// Row data is copied out at construction; later changes to the parent table are not seen.
		/// </summary>
		private readonly int _size;
		
		/// <summary>
		/// Does not change when filtering this subset.
		/// </summary>
		private readonly IList<IDictionary<string, object>> _rows;
		
		
		public StaticSubsetTable(NTable table, int[] rows)
		{
			if (table == null) throw new NullReferenceException ("parent table is null");
			_table = table;
			// A null rows array throws NullReferenceException here.
			_size = rows.Length;
			
			_rows = new ArrayList<IDictionary<string, object>>();
			
			for (int i = 0; i < _size; i++)
			{
				 IDictionary<string, object> row = _table.GetRow( rows[i] );
				_rows.Add(row);
			}
		}
		
		public NTable ParentTable
		{
			get
			{
				return _table;
			}
		}
		
		public int Size
		{
			get
			{
				return _size;
			}
		}
		
		public IList<IDictionary<string,object>> GetRows()
		{
			// Callers get a read-only view; the shared list cannot be changed through it.
			return new GuardedList<IDictionary<string,object>> (_rows);
		}

	}
}
