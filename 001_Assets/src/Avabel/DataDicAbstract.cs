/*
 * Keeps elements in a two-level cache keyed by TKey. SaveElementBytes files raw bytes in
 * elementBytesDictionary. A lookup decodes an entry with readElementAction, stores the value in
 * elementDictionary and drops its bytes, so each entry is decoded once. Single-key lookups decode
 * only that entry, and predicate searches decode entries until one matches. keys, values,
 * GetEnumerable and FindAllInternal decode everything that is still undecoded. Clear empties both
 * levels.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Avabel
{
	/// <summary>
	/// IDataのストリーム読込実装クラス。
	/// IDataのキーが辞書型で保管されるクラスを扱う場合、こちらを推奨。
	/// （入力したものだけ本体データを変換/格納し辞書処理を行うため、
	/// メモリ/CPU負荷が低くなります。）
	/// </summary>
	/// <typeparam name="TKey">検索キー型( [子の型] : IComparable )</typeparam>
	/// <typeparam name="TVal">要素本体の型</typeparam>
	public abstract class DataDicAbstract<TKey, TVal> : DataAbstract<TKey, TVal> where TKey : System.IComparable
	{
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		protected DataDicAbstract() { }

		/// <summary>
		/// 引数付きコンストラクタ。</summary>
		/// <param name="bytes">汎用バイナリ形式に則ったストリームデータ</param>
		protected DataDicAbstract(byte[] bytes) : base(bytes) { }
		protected DataDicAbstract(byte[] bytes, System.Func<BinaryStreamReader, TKey> readKeyAct, System.Func<BinaryStreamReader, TVal> readElementAct, System.Func<TVal, TKey> mainKeyGetAct) : base(bytes, readKeyAct, readElementAct, mainKeyGetAct) { }

		/// <summary>
		/// 本データのキーと値を格納したディクショナリ。</summary>
		protected virtual CompactDictionary<TKey, TVal> elementDictionary { get { return _elementDictionary; }}
		private CompactDictionary<TKey, TVal> _elementDictionary = new CompactDictionary<TKey, TVal>();
		
		protected virtual CompactDictionary<TKey, byte[]> elementBytesDictionary { get { return _elementBytesDictionary; }}
		private CompactDictionary<TKey, byte[]> _elementBytesDictionary = new CompactDictionary<TKey, byte[]>();

		/// <summary>
		/// 要素のキーのみ、列挙する。</summary>
		public virtual GenericDictionaryExtention.MyCollection<TKey> keys
		{ get {
			// Decoding everything first makes the key list complete rather than limited to the
			// entries looked up so far.
			ReadAllElement();
			return elementDictionary.Keys;
		} }

		/// <summary>
		/// 要素の値のみ、列挙する。</summary>
		public virtual GenericDictionaryExtention.MyCollection<TVal> values
		{ get {
			ReadAllElement();
			return elementDictionary.Values;
		} }

		/// <summary>
		/// DictionaryのValueに入れるストリームを保存します。
		/// </summary>
		/// <param name="key">要素の基本キー</param>
		/// <param name="value">要素本体（もとバイト配置データ）</param>
		protected override void SaveElementBytes(TKey key, byte[] value)
		{
			// A repeated key overwrites the earlier bytes, so only the last element read with that
			// key survives.
			elementBytesDictionary[key] = value;
		}

		public override void Clear()
		{
			elementDictionary.Clear();
			elementBytesDictionary.Clear();
		}

		/// <summary>
		/// Scratch list used only inside FindFromBytesInternal(predicate) and emptied before that
		/// method returns.
		/// </summary>
		protected virtual List<TKey> removeKeys { get { return _removeKeys; } }
		private List<TKey> _removeKeys = new List<TKey>();

		/// <summary>
		/// すべての要素を取得して、Dictionaryを完結させます。
		/// ※乱用禁止です。
		/// </summary>
		protected virtual void ReadAllElement()
		{
			foreach (KeyValuePair<TKey, byte[]> wrapper in elementBytesDictionary.GetEnumerable())
			{
				using ( BinaryStreamReader readStream = new BinaryStreamReader( wrapper.Value ) )
				{
					// An entry already present in elementDictionary is overwritten with the
					// freshly decoded value.
					elementDictionary[wrapper.Key] = readElementAction(readStream);
				}
			}
			// The bytes are dropped all at once after the loop rather than per entry, so the
			// dictionary being enumerated is not changed inside the loop.
			elementBytesDictionary.Clear();
		}

		/// <summary>
		/// デフォルトは辞書型。
		/// TKeyから、TValを検索し返します。
		/// 見つからなければ、Defaultを返却。
		/// </summary>
		protected virtual TVal FindInternal(TKey key)
		{
			TVal defaultValue = default(TVal);
			TVal result;
			// Decoded values are checked first; only a miss falls back to the undecoded bytes.
			if (elementDictionary.TryGetValue(key, out result))
			{
				return result;
			}

			// Dictionaryから見つかり無かった
			return FindFromBytesInternal(key);
		}

		/// <summary>
		/// デフォルトは辞書型。
		/// predicateの条件に合うTValを検索し返します。
		/// 見つからなければ、Defaultを返却。
		/// </summary>
		protected virtual TVal FindInternal(System.Predicate<TVal> predicate)
		{
			foreach (KeyValuePair<TKey, TVal> wrapper in elementDictionary.GetEnumerable())
			{
				if ( predicate( wrapper.Value ) )
				{
					return wrapper.Value;
				}
			}
			// Cached values are scanned before any bytes are decoded, so a match already in the
			// cache is returned even if an undecoded element would also match.
			return FindFromBytesInternal(predicate);
		}

		/// <summary>
		/// TKeyから、ストリームデータを探索しTValを作成（Dictionaryに登録) し返します。
		/// </summary>
		protected virtual TVal FindFromBytesInternal(TKey key)
		{
			byte[] wrapper = null;
			TVal defaultValue = default(TVal);
			// A key found in neither dictionary yields default(TVal), which a caller can't tell
			// apart from a decoded value that equals default.
			if (!elementBytesDictionary.TryGetValue(key, out wrapper))
			{
				return defaultValue;
			}

			TVal result;

			using (BinaryStreamReader readStream = new BinaryStreamReader(wrapper))
			{
				result = readElementAction(readStream);
				// The decoded value is cached and its bytes removed below, so the next lookup for
				// this key hits elementDictionary.
				elementDictionary[key] = result;
			}

			// 使い終わったデータは１つ目の階層からけす
			elementBytesDictionary.Remove(key);
			// 見つかればReturn ( Defaultの可能性もあり)
			return result;
		}

		/// <summary>
		/// TKeyから、ストリームデータを探索しTValを作成（Dictionaryに登録) し返します。
		/// </summary>
		protected virtual TVal FindFromBytesInternal(System.Predicate<TVal> predicate)
		{
			TVal result = default(TVal);
			foreach (KeyValuePair<TKey, byte[]> wrapper in elementBytesDictionary.GetEnumerable())
			{
				using (BinaryStreamReader readStream = new BinaryStreamReader(wrapper.Value))
				{
					// Each visited key is recorded before decoding, so elements that did not match
					// are still moved from the bytes level into the decoded cache.
					removeKeys.Add( wrapper.Key );
					TVal val = readElementAction(readStream);
					elementDictionary[wrapper.Key] = val;

					if (predicate(val))
					{
						result = val;
						break;
					}
				}
			}

			// 使い終わったデータは１つ目の階層からけす
			foreach (var key in removeKeys)
			{
				elementBytesDictionary.Remove(key);
			}
			removeKeys.Clear();

			// 見つかればReturn
			return result;
		}

		/// <summary>
		/// デフォルトは辞書型。
		/// TKeyから、TValを検索し返します。
		/// 見つからなければ、Defaultを返却。
		/// </summary>
		protected virtual List<TVal> FindAllInternal( TKey key )
		{
			// Matches on the key that mainKeyGetAction extracts from each value, not on the
			// storage key, so values filed under other keys can also be returned.
			return FindAllInternal( item => mainKeyGetAction(item).CompareTo(key) == 0 );
		}
		protected virtual List<TVal> FindAllInternal( System.Predicate<TVal> predicate )
		{
			// A null predicate matches nothing, yet the loop below still decodes every remaining
			// element.
			predicate = predicate ?? ( item => false );

			List<TVal> list = new List<TVal>();
			foreach (KeyValuePair<TKey, TVal> wrapper in elementDictionary.GetEnumerable())
			{
				if ( predicate( wrapper.Value ) )
				{
					list.Add( wrapper.Value );
				}
			}
			// Every remaining element is decoded and cached whether it matches or not, and
			// afterwards the bytes level is cleared as a whole.
			foreach (KeyValuePair<TKey, byte[]> wrapper in elementBytesDictionary.GetEnumerable())
			{
				using (BinaryStreamReader readStream = new BinaryStreamReader(wrapper.Value))
				{
					TVal val = readElementAction(readStream);
					elementDictionary[wrapper.Key] = val;

					if (predicate(val))
					{
						list.Add(val);
					}
				}
			}

			// 使い終わったデータは１つ目の階層からけす
			elementBytesDictionary.Clear();

			// 見つかればReturn
			return list;
		}

		/// <summary>
		/// GetEnumerable。
		/// DataDicAbstractクラスがもつキーと値のコレクションを返します。
		/// </summary>
		public virtual GenericDictionaryExtention.Enumerable<TKey, TVal> GetEnumerable()
		{
			// Decoding first makes the enumeration cover every element, not only those already
			// looked up.
			ReadAllElement();
			return elementDictionary.GetEnumerable();
		}
	}
}
