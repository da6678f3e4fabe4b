using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// マスターデータ等で使う辞書。
/// キー/値の一覧は GenericDictionaryExtention のコレクションで返します。
/// </summary>
/// <typeparam name="TKey">キー型</typeparam>
/// <typeparam name="TValue">値型</typeparam>
public class CompactDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
{
	private Dictionary<TKey, TValue> dictionary;

	public CompactDictionary()
	{
		dictionary = new Dictionary<TKey, TValue>();
	}

	public CompactDictionary(int capacity)
	{
		dictionary = new Dictionary<TKey, TValue>(capacity);
	}

	private CompactDictionary(Dictionary<TKey, TValue> dictionary)
	{
		this.dictionary = dictionary;
	}

	/// <summary>
	/// Dictionary をそのまま CompactDictionary として扱う。</summary>
	public static implicit operator CompactDictionary<TKey, TValue>(Dictionary<TKey, TValue> dictionary)
	{
		return (dictionary == null) ? null : new CompactDictionary<TKey, TValue>(dictionary);
	}

	public TValue this[TKey key]
	{
		get { return dictionary[key]; }
		set { dictionary[key] = value; }
	}

	public int Count { get { return dictionary.Count; } }

	/// <summary>
	/// キーの一覧（コピー）。</summary>
	public GenericDictionaryExtention.MyCollection<TKey> Keys
	{
		get { return new GenericDictionaryExtention.MyCollection<TKey>(dictionary.Keys); }
	}

	/// <summary>
	/// 値の一覧（コピー）。</summary>
	public GenericDictionaryExtention.MyCollection<TValue> Values
	{
		get { return new GenericDictionaryExtention.MyCollection<TValue>(dictionary.Values); }
	}

	public void Add(TKey key, TValue value)
	{
		dictionary.Add(key, value);
	}

	public bool ContainsKey(TKey key)
	{
		return dictionary.ContainsKey(key);
	}

	public bool TryGetValue(TKey key, out TValue value)
	{
		return dictionary.TryGetValue(key, out value);
	}

	public bool Remove(TKey key)
	{
		return dictionary.Remove(key);
	}

	public void Clear()
	{
		dictionary.Clear();
	}

	/// <summary>
	/// 条件に合う最初の組。無ければ既定値。</summary>
	public KeyValuePair<TKey, TValue> FirstOrDefault(Func<KeyValuePair<TKey, TValue>, bool> predicate)
	{
		foreach (var pair in dictionary)
		{
			if (predicate(pair))
			{
				return pair;
			}
		}
		return default(KeyValuePair<TKey, TValue>);
	}

	/// <summary>
	/// キーと値の組を列挙する（列挙中に辞書を変更してもよいよう、その時点の写しを返す）。</summary>
	public GenericDictionaryExtention.Enumerable<TKey, TValue> GetEnumerable()
	{
		return new GenericDictionaryExtention.Enumerable<TKey, TValue>(dictionary);
	}

	public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
	{
		return dictionary.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
