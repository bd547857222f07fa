namespace Soldemex.Util
{
	using C5;

	/// <summary>
	/// Several maps piled on one another and read as one: a key's value comes from the first map
	/// that contains the key, even when the value stored there is null. Null maps are skipped. The
	/// maps are read once, when the piled map is made.
	/// </summary>
	public class PiledMap<K, V> : HashDictionary<K, V>
	{
		public PiledMap(params IDictionary<K, V>[] layers)
		{
			for (int i = layers.Length - 1; i >= 0; i--)
			{
				if (layers[i] == null) continue;
				foreach (KeyValuePair<K, V> entry in layers[i].EntrySet)
					Add(entry.Key, entry.Value);
			}
		}
	}
}
