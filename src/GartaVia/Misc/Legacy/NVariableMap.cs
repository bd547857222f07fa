/*
 * Presents the table named "VARDEF*" plus a map name, taken from a project version, as a read-only
 * dictionary from key strings to IVariable objects. Lookups go through Get, which builds a new
 * NVariable over the table for the key on every call; this class stores no values itself.
 * Enumeration, ContainsValue and KeySet first read every key from the table's key column and then
 * work per key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GartaVia.Project;
using Soldemex.TableProcessing.Legacy;
using Soldemex.Util;

namespace GartaVia.Misc.Legacy
{
	public class NVariableMap : IDictionary<string, IVariable>
	{
		readonly IProjectVersion _projectVersion;
		readonly NTable _table;

		public NVariableMap(string name, IProjectVersion pv)
		{
			if (StringUtils.IsEmpty(name))
			{
				throw new ArgumentException("The name cannot be empty");
			}
			_projectVersion = pv;
			// NProjectVersion.GetTable adds "TAB*" only to names without '*', so this name is kept
			// as given; for example, name "HULL" looks up "VARDEF*HULL". That GetTable throws
			// InvalidOperationException when the version is not open, and it returns null when no
			// table is found, which leads to the exception below.
			_table = _projectVersion.GetTable("VARDEF*" + name);
			if (_table == null)
			{
				throw new MissingTableException("No backing table exist, VARDEF*" + name);
			}
		}

		public bool IsEmpty
		{
			get
			{
				return Empty;
			}
		}

		public bool Empty
		{
			get
			{
				return Count == 0;
			}
		}

		public int Count
		{
			get
			{
				// Count, and so Empty and IsEmpty, comes from the table's row count and not from
				// the number of keys read back from the key column.
				return _table.RowCount;
			}
		}

		public void Add(string key, IVariable value)
		{
			throw new NotImplementedException();
		}

		public bool ContainsKey(string key)
		{
			return Contains(key);
		}

		public ICollection<string> Keys
		{
			get
			{
				return _table.Columns.Key;
			}
		}

		public bool Remove(string key)
		{
			throw new NotImplementedException();
		}

		public bool TryGetValue(string key, out IVariable value)
		{
			throw new NotImplementedException();
		}

		ICollection<IVariable> IDictionary<string, IVariable>.Values
		{
			get
			{
				throw new NotImplementedException();
			}
		}

		public IVariable this[string key]
		{
			get
			{
				// An unknown key gives null through Get, not the KeyNotFoundException that
				// dictionaries usually throw.
				return Get(key);
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		public void Add(KeyValuePair<string, IVariable> item)
		{
			throw new NotImplementedException();
		}

		public bool Contains(KeyValuePair<string, IVariable> item)
		{
			throw new NotImplementedException();
		}

		public void CopyTo(KeyValuePair<string, IVariable>[] array, int arrayIndex)
		{
			throw new NotImplementedException();
		}

		public bool IsReadOnly
		{
			get
			{
				return true;
			}
		}

		public bool Remove(KeyValuePair<string, IVariable> item)
		{
			throw new NotImplementedException();
		}

		public IEnumerator<KeyValuePair<string, IVariable>> GetEnumerator()
		{
			// A new Dictionary is filled on each call, so the enumerator runs over a snapshot. A
			// key whose NVariable cannot be built is listed with a null value, and a key that
			// repeats in the column keeps only its last value.
			Dictionary<string, IVariable> map = new Dictionary<string, IVariable>();
			string[] keys = C5.CollectionConvertor.ToC5<string>(_table.Columns.Key.GetValues()).ToArray();
			foreach (string key in keys)
			{
				IVariable value = Get(key);
				map[key] = value;
			}
			return map.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void Clear()
		{
			throw new NotImplementedException();
		}

		public bool Contains(object key)
		{
			NStringColumn column = _table.Columns.Key;
			string[] allKeys = C5.CollectionConvertor.ToC5<string>(column.GetValues()).ToArray();

			Array.Sort(allKeys);
			return C5.CollectionConvertor.ToC5<string>(allKeys).Contains(key);
		}

		public bool ContainsValue(object value_ren)
		{
			string[] keys = C5.CollectionConvertor.ToC5<string>(_table.Columns.Key.GetValues()).ToArray();
			foreach (string key in keys)
			{
				// Each stored value is a freshly built NVariable, so a match depends on how the
				// passed object's Equals treats NVariable.
				if (value_ren.Equals(Get(key)))
				{
					return true;
				}
			}
			return false;
		}

		public IVariable Get(object key)
		{
			// A key that is not a string throws InvalidCastException. Only
			// MissingVariableException becomes null; any other exception from NVariable reaches
			// the caller.
			string k = (string)key;
			try
			{
				return new NVariable(_table, k);
			}
			catch (MissingVariableException)
			{
				return null;
			}
		}

		public C5.IIndexed<string> KeySet()
		{
			// HashedArrayList rejects duplicates, so a key that repeats in the column is kept
			// once, in first-seen order.
			C5.IIndexed<string> keys = new C5.HashedArrayList<string>();
			string[] allKeys = C5.CollectionConvertor.ToC5<string>(_table.Columns.Key.GetValues()).ToArray();
			foreach (string key in allKeys)
			{
				keys.Add(key);
			}
			return keys;
		}
	}
}
