using System.Collections;
using System.Collections.Generic;

/// <summary>
/// CompactDictionary の補助。
/// </summary>
public static class GenericDictionaryExtention
{
	/// <summary>
	/// キー/値の一覧。</summary>
	public struct MyCollection<T> : IEnumerable<T>
	{
		private List<T> list;

		public MyCollection(IEnumerable<T> collection) { list = new List<T>(collection); }

		public int Count { get { return list == null ? 0 : list.Count; } }

		public T this[int index] { get { return list[index]; } }

		public void Clear() { if (list != null) list.Clear(); }

		public void Sort(System.Comparison<T> comparison) { if (list != null) list.Sort(comparison); }

		public List<T>.Enumerator GetEnumerator() { return (list ?? new List<T>()).GetEnumerator(); }

		IEnumerator<T> IEnumerable<T>.GetEnumerator() { return GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>
	/// キーと値の組の列挙（作成時点の写し）。</summary>
	public class Enumerable<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
	{
		private List<KeyValuePair<TKey, TValue>> pairs;

		public Enumerable(IEnumerable<KeyValuePair<TKey, TValue>> source)
		{
			pairs = new List<KeyValuePair<TKey, TValue>>(source);
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			return pairs.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public static void Add<TKey, TValue>(CompactDictionary<TKey, TValue> dictionary, TKey key, TValue value)
	{
		dictionary.Add(key, value);
	}

	public static bool ContainsKey<TKey, TValue>(CompactDictionary<TKey, TValue> dictionary, TKey key)
	{
		return dictionary.ContainsKey(key);
	}

	public static void Clear<TKey, TValue>(CompactDictionary<TKey, TValue> dictionary)
	{
		dictionary.Clear();
	}

	public static Enumerable<TKey, TValue> GetEnumerable<TKey, TValue>(CompactDictionary<TKey, TValue> dictionary)
	{
		return dictionary.GetEnumerable();
	}
}
