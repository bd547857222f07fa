namespace Soldemex
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// A list whose changes are counted, so that an enumerator over it can notice a change made
	/// while it walks.
	/// </summary>
	public interface IWrapEnumerable
	{
		long ListVersion { get; set; }
	}

	/// <summary>
	/// Walks a list through its indexer; fails once the list's version (IWrapEnumerable) changed.
	/// </summary>
	public class WrapEnumerator : IEnumerator
	{
		private readonly IList _list;
		private readonly long _version;
		private int _index = -1;

		public WrapEnumerator(IList list)
		{
			_list = list;
			_version = Version(list);
		}

		/// <summary>Marks the list as changed.</summary>
		public static void ModifyListVersion(IWrapEnumerable list)
		{
			list.ListVersion++;
		}

		internal static long Version(object list)
		{
			IWrapEnumerable wrap = list as IWrapEnumerable;
			return wrap == null ? 0 : wrap.ListVersion;
		}

		public object Current
		{
			get
			{
				if (_index < 0 || _index >= _list.Count) throw new InvalidOperationException();
				return _list[_index];
			}
		}

		public bool MoveNext()
		{
			if (Version(_list) != _version) throw new InvalidOperationException("Collection was modified; enumeration operation may not execute.");
			if (_index < _list.Count) _index++;
			return _index < _list.Count;
		}

		public void Reset()
		{
			_index = -1;
		}
	}

	/// <summary>The typed form of <see cref="WrapEnumerator"/>.</summary>
	public class WrapEnumerator<T> : IEnumerator<T>
	{
		private readonly IList<T> _list;
		private readonly long _version;
		private int _index = -1;

		public WrapEnumerator(IList<T> list)
		{
			_list = list;
			_version = WrapEnumerator.Version(list);
		}

		public T Current
		{
			get
			{
				if (_index < 0 || _index >= _list.Count) throw new InvalidOperationException();
				return _list[_index];
			}
		}

		object IEnumerator.Current
		{
			get { return Current; }
		}

		public bool MoveNext()
		{
			if (WrapEnumerator.Version(_list) != _version) throw new InvalidOperationException("Collection was modified; enumeration operation may not execute.");
			if (_index < _list.Count) _index++;
			return _index < _list.Count;
		}

		public void Reset()
		{
			_index = -1;
		}

		public void Dispose()
		{
		}
	}
}
