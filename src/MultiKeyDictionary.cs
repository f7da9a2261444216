/*
 * Maps a first key to an inner dictionary of second keys to values; reading an unknown first key
 * through the indexer adds an empty inner dictionary.
 */
using System.Collections.Generic;

/// <summary>
/// Custom class for having a dictionary with 3 keys
/// </summary>
public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
	public MultiKeyDictionary() : base()
	{
	}

	public new Dictionary<T2, T3> this[T1 key]
	{
		get
		{
			if (!base.ContainsKey(key))
				base.Add(key, new Dictionary<T2, T3>());

			Dictionary<T2, T3> result;
			base.TryGetValue(key, out result);
			return result;
		}
	}

	public bool ContainsKey(T1 key1, T2 key2)
	{
		Dictionary<T2, T3> t;
		base.TryGetValue(key1, out t);

		// Unlike the indexer, this check adds no inner dictionary for a missing first key.
		if (t == null) return false;
		return t.ContainsKey(key2);
	}
}
