/*
 * Stores several elements per key. SaveElementBytes appends each raw byte slice to a list under
 * its key, in the order the stream gives them. A lookup decodes the key's whole list with
 * readElementAction, caches it in elementDictionary and drops the bytes. FindInternal by key
 * decodes only that key, while the predicate search, GetEnumerable and ReadAllElement decode
 * everything that is left. Unlike the dictionary variant, a repeated key adds to its list instead
 * of replacing the earlier entry.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Avabel
{
	/// <summary>
	/// IDataのストリーム読込実装クラス。
	/// IDataのキーが、DefaultValueの値でストレージを行うクラスを扱う場合、こちらを推奨。
	/// （入力したものだけ本体データを変換/格納し辞書処理を行うため、
	/// メモリ/CPU負荷が低くなります。）
	/// </summary>
	/// <typeparam name="TKey">検索キー型( [子の型] : IComparable )</typeparam>
	/// <typeparam name="TVal">要素本体の型</typeparam>
	public abstract class DataListAbstract<TKey, TVal> : DataAbstract<TKey, TVal> where TKey : System.IComparable
	{
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		protected DataListAbstract() { }

		/// <summary>
		/// 引数付きコンストラクタ。</summary>
		/// <param name="bytes">汎用バイナリ形式に則ったストリームデータ</param>
		protected DataListAbstract(byte[] bytes) : base(bytes) { }
		protected DataListAbstract(byte[] bytes, System.Func<BinaryStreamReader, TKey> readKeyAct, System.Func<BinaryStreamReader, TVal> readElementAct, System.Func<TVal, TKey> mainKeyGetAct) : base(bytes, readKeyAct, readElementAct, mainKeyGetAct) { }

		/// <summary>
		/// 本データのキーと値を格納したディクショナリ。</summary>
		protected virtual CompactDictionary<TKey, List<TVal>> elementDictionary { get{ return _elementDictionary; } }
		private CompactDictionary<TKey, List<TVal>> _elementDictionary = new CompactDictionary<TKey, List<TVal>>();

		protected virtual CompactDictionary<TKey, List<byte[]>> elementBytesDictionary { get{ return _elementBytesDictionary; } }
		private CompactDictionary<TKey, List<byte[]>> _elementBytesDictionary = new CompactDictionary<TKey, List<byte[]>>();

		/// <summary>
		/// Shared empty list returned for unknown keys; every miss hands out this same instance.
		/// </summary>
		protected virtual List<TVal> zeroResultList { get { return _zeroResultList; } }
		private List<TVal> _zeroResultList = new List<TVal>();
		
		/// <summary>
		/// DictionaryのValueに入れるストリームを保存します。
		/// (子キーまで含んだ、本体の中のKeyValueListに保存をする）
		/// </summary>
		/// <param name="key">要素の基本キー</param>
		/// <param name="value">要素本体</param>
		protected override void SaveElementBytes(TKey key, byte[] value)
		{
			List<byte[]> list = null;
			if(!elementBytesDictionary.TryGetValue(key, out list))
			{
				// A key's list is created the first time the key appears; later elements with the
				// same key are appended in the order Create reads them.
				elementBytesDictionary[key] = list = new List<byte[]>();
			}

			list.Add(value);
		}

		public override void Clear()
		{
			elementDictionary.Clear();
			elementBytesDictionary.Clear();
		}

		protected virtual List<TKey> removeKeys { get { return _removeKeys; } }
		private List<TKey> _removeKeys = new List<TKey>();

		/// <summary>
		/// すべての要素を取得して、Dictionaryを完結させます。
		/// ※乱用禁止です。
		/// </summary>
		protected virtual void ReadAllElement()
		{
			foreach (KeyValuePair<TKey, List<byte[]>> wrapper in elementBytesDictionary.GetEnumerable())
			{
				List<byte[]> elementBytesList = wrapper.Value;
				List<TVal> valueList = null;
				if (!elementDictionary.TryGetValue(wrapper.Key, out valueList))
				{
					// Values are appended to any list already cached for the key, so earlier
					// decoded values are kept.
					elementDictionary[wrapper.Key] = valueList = new List<TVal>();
				}

				foreach (byte[] bytes in elementBytesList)
				{
					using ( BinaryStreamReader readStream = new BinaryStreamReader( bytes ) )
					{
						valueList.Add( readElementAction(readStream) );
					}
				}
			}
			elementBytesDictionary.Clear();
		}

		/// <summary>
		/// デフォルトは辞書型。
		/// TKeyから、TValを検索し返します。
		/// 見つからなければ、Defaultを返却。
		/// </summary>
		protected virtual List<TVal> FindInternal(TKey key)
		{
			List<TVal> result = null;
			if (elementDictionary.TryGetValue(key, out result))
			{
				// The cached list itself is returned, not a copy, so changes a caller makes to it
				// show up in later lookups.
				return result;
			}
			return FindFromBytesInternal(key);
		}

		/// <summary>
		/// デフォルトは辞書型。
		/// predicateの条件に合うTValを検索し返します。
		/// 見つからなければ、Defaultを返却。
		/// </summary>
		protected virtual List<TVal> FindInternal(Predicate<TVal> predicate)
		{
			// Everything is decoded first, so the search covers every element and leaves the bytes
			// level empty.
			ReadAllElement();

			List<TVal> result = new List<TVal>();
			foreach (KeyValuePair<TKey, List<TVal>> val in elementDictionary)
			{
				foreach (TVal wrapper in val.Value)
				{
					if ( predicate(wrapper) )
					{
						result.Add(wrapper);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// TKeyから、ストリームデータを探索しTValを作成（Dictionaryに登録) し返します。
		/// </summary>
		protected virtual List<TVal> FindFromBytesInternal(TKey key)
		{
			List<byte[]> wrapper = new List<byte[]>();
			List<TVal> result = new List<TVal>();
			if (!elementBytesDictionary.TryGetValue(key, out wrapper))
			{
				return zeroResultList;
			}

			// Each slice is decoded in its stored order, giving one value per saved element; for
			// example, three elements saved under key 7 give a three-item list.
			List<TVal> resultList = wrapper.ConvertAll(item =>
			{
				using (BinaryStreamReader readStream = new BinaryStreamReader(item))
				{
					return readElementAction(readStream);
				}
			});
			// The assignment replaces any list already stored for the key; FindInternal calls this
			// method only after the cache has missed.
			elementDictionary[key] = result = resultList;

			// 使い終わったデータは１つ目の階層からけす
			elementBytesDictionary.Remove(key);

			// 見つかればReturn
			return result;
		}

		/// <summary>
		/// GetEnumerable。
		/// DataDicAbstractクラスがもつキーと値のコレクションを返します。
		/// </summary>
		public virtual GenericDictionaryExtention.Enumerable<TKey, List<TVal>> GetEnumerable()
		{
			ReadAllElement();
			return elementDictionary.GetEnumerable();
		}
	}
}
