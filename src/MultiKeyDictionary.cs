/*
 * Two-level dictionary that maps a first key to an inner dictionary. Reading by the first key
 * creates and stores an empty inner dictionary when none exists. The two-key ContainsKey checks
 * without creating one.
 */
using System.Collections.Generic;
public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
	public Dictionary<T2, T3> this[T1 key]    {
		get {
			if (!this.ContainsKey(key))
				this.Add(key, new Dictionary<T2, T3>());
			Dictionary<T2, T3> result;
			this.TryGetValue(key, out result);
			return result;
		}
	}

	public bool ContainsKey(T1 key1, T2 key2)
	{
		Dictionary<T2, T3> dictionary;
		this.TryGetValue(key1, out dictionary);
		if (dictionary == null)
			return false;

		return dictionary.ContainsKey(key2);
	}
}
