namespace Soldemex.Util.EventProcessing.WeakEvents
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;

	/// <summary>
	/// A list of event handlers that does not keep the handlers' objects alive: the target of each
	/// handler is held weakly, its method strongly. A handler whose target has been collected is
	/// dropped. Handlers of static methods are kept.
	/// </summary>
	public class WeakEventHandlerManager<T>
	{
		private class Entry
		{
			internal WeakReference Target;
			internal MethodInfo Method;

			internal bool IsAlive
			{
				get { return Target == null || Target.IsAlive; }
			}

			internal bool Matches(EventHandler<T> handler)
			{
				if (Method != handler.Method) return false;
				if (Target == null) return handler.Target == null;
				return ReferenceEquals(Target.Target, handler.Target);
			}
		}

		private readonly List<Entry> _entries = new List<Entry>();

		/// <summary>The number of handlers whose objects are still alive.</summary>
		public int Count
		{
			get
			{
				Purge();
				return _entries.Count;
			}
		}

		public bool Contains(EventHandler<T> handler)
		{
			Purge();
			return _entries.Exists(e => e.Matches(handler));
		}

		public void AddWeakEventHandler(EventHandler<T> handler)
		{
			foreach (Delegate d in handler.GetInvocationList())
			{
				_entries.Add(new Entry
				{
					Target = d.Target == null ? null : new WeakReference(d.Target),
					Method = d.Method
				});
			}
		}

		public void RemoveWeakEventHandler(EventHandler<T> handler)
		{
			int index = _entries.FindIndex(e => e.Matches(handler));
			if (index >= 0) _entries.RemoveAt(index);
			Purge();
		}

		/// <summary>Calls each live handler in the order they were added.</summary>
		public void DispatchEvent(object sender, T args)
		{
			Purge();
			foreach (Entry entry in _entries.ToArray())
			{
				object target = null;
				if (entry.Target != null)
				{
					target = entry.Target.Target;
					if (target == null) continue;
				}
				EventHandler<T> handler = (EventHandler<T>)(target == null
					? Delegate.CreateDelegate(typeof(EventHandler<T>), entry.Method)
					: Delegate.CreateDelegate(typeof(EventHandler<T>), target, entry.Method));
				handler(sender, args);
			}
		}

		private void Purge()
		{
			_entries.RemoveAll(e => !e.IsAlive);
		}
	}
}
