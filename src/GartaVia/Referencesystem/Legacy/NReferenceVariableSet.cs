/*
 * Gives read access to reference-system variables whose keys are at most four characters long.
 * Values from ADExt.GetReferenceSystemVariable are cached per key, while descriptions and types
 * are fetched on every call. A dimension-modified or variable-added event evicts the key it names.
 */
using System;
using C5;
using GartaVia.Misc;
using Soldemex.Legacy.NativeAccess;
using Soldemex.Legacy.NativeAccess.Events;

namespace GartaVia.Referencesystem.Legacy
{
	public class NReferenceVariableSet : INativeEventHandler, IVariableSet
	{
		private const int MAXIMUM_KEY_LENGTH = 4;
		/// <summary>
		/// GetValue tests Contains before reading, so once a key's value has been stored it is
		/// served from here whatever that value is.
		/// </summary>
		private readonly IDictionary<string, object> _cache;

		public void EventOccuredHandler(object o, SoldemexNativeEventArgs events)
		{
			// Variable-added events also evict entries.
			if (events.EventNumber == (int)EventNumber.REFERENCE_SYSTEM_DIMENSION_MODIFIED || events.EventNumber == (int)EventNumber.REFERENCE_SYSTEM_VARIABLE_ADDED)
			{
				string key = (string)events.EventParameters[(int)EventParameterIndex.REFERENCE_SYSTEM_DIMENSION_VARIABLE_NAME];
				_cache.Remove(key);
			}
		}

		internal NReferenceVariableSet()
		{
			_cache = new HashDictionary<string, object>();

			NativeEventDispatcher.RegisterListener((int)EventNumber.REFERENCE_SYSTEM_DIMENSION_MODIFIED, this);
			NativeEventDispatcher.RegisterListener((int)EventNumber.REFERENCE_SYSTEM_VARIABLE_ADDED, this);
		}

		public virtual void AddVariable(string key, object value, string Description)
		{
			throw new System.NotSupportedException("Not implemented yet");
		}

		public virtual void RemoveVariable(string key)
		{
			throw new System.NotSupportedException("Not implemented yet");
		}

		public virtual object GetValue(string key)
		{
			CheckKey(key);
			if (_cache.Contains(key))
			{
				return _cache.Get(key);
			}
			else
			{
				object value = ADExt.GetReferenceSystemVariable(key);
				_cache.Add(key, value);
				return value;
			}
		}

		private void CheckKey(string key)
		{
			// Example: "LREF" with four characters passes, while "LREFX" throws ArgumentException;
			// a null key throws NullReferenceException when Length is read.
			if (key.Length > MAXIMUM_KEY_LENGTH)
				throw new System.ArgumentException("Maximum length of reference system key name (" + MAXIMUM_KEY_LENGTH + " characters) exceeded.");
		}

		public virtual void SetValue(string key, object value)
		{
			throw new System.NotSupportedException("Not implemented yet");
		}

		public virtual string GetDescription(string key)
		{
			CheckKey(key);
			return ADExt.GetReferenceSystemVariableDescription(key);
		}

		public virtual Type GetType(string key)
		{
			CheckKey(key);
			VariableType type = (VariableType)ADExt.GetReferenceSystemVariableType(key);
			// Only NUMBER and STRING map to a CLR type; any other code gives null. This
			// one-argument GetType is an overload and leaves object.GetType() unchanged.
			switch (type)
			{
				case VariableType.NUMBER:
					return typeof(double);
				case VariableType.STRING:
					return typeof(string);
				default:
					return null;
			}
		}
	}
}
