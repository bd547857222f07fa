namespace Soldemex
{
	using System;

	/// <summary>A collection that tells its listeners when items are inserted, removed or replaced.</summary>
	public interface ICollectionChanged
	{
		event CollectionChangedEventHandler CollectionChanged;
	}

	public delegate void CollectionChangedEventHandler(object sender, CollectionChangedEventArgs e);

	public enum CollectionChangedAction
	{
		Insert,
		Remove,
		Replace,
		Reset
	}

	public class CollectionChangedEventArgs : EventArgs
	{
		private readonly CollectionChangedAction _action;
		private readonly int _index;

		public CollectionChangedEventArgs(CollectionChangedAction action, int index)
		{
			_action = action;
			_index = index;
		}

		public CollectionChangedAction Action
		{
			get { return _action; }
		}

		/// <summary>The index of the changed item.</summary>
		public int Index
		{
			get { return _index; }
		}
	}
}
