/*
 * Parses a binary container into a header and per-element byte slices, and leaves storing and
 * decoding the elements to subclasses. Create reads the header through ReadHeader and cuts each
 * element out with ReadElementBytes. It then reads the element's key with readKeyAction and passes
 * the key and raw bytes to SaveElementBytes. Clear runs at the start of every Create, and the
 * three delegates are also set there. Element values are not decoded at this stage;
 * readElementAction and mainKeyGetAction are kept for subclasses to use later.
 */
using Avabel;
using UnityEngine;

namespace Avabel
{
	/// <summary>
	/// IDataのストリーム読込実装クラス。</summary>
	/// <typeparam name="TKey">検索キー型( [子の型] : IComparable )</typeparam>
	/// <typeparam name="TVal">要素本体の型</typeparam>
	public abstract class DataAbstract<TKey, TVal> : ICreate where TKey : System.IComparable
	{
		protected DataAbstract() { }
		/// <summary>
		/// 引数付きコンストラクタ。</summary>
		/// <param name="bytes">汎用バイナリ形式に則ったストリームデータ</param>
		protected DataAbstract(byte[] bytes) {
			// The subclass override of Create(byte[]) runs while this base constructor is still
			// executing.
			Create(bytes);
		}
		protected DataAbstract(byte[] bytes, System.Func<BinaryStreamReader, TKey> readKeyAct, System.Func<BinaryStreamReader, TVal> readElementAct, System.Func<TVal, TKey> mainKeyGetAct) {
			Create(bytes, readKeyAct, readElementAct, mainKeyGetAct);
		}

		/// <summary>
		/// ヘッダー情報。</summary>
		protected struct HeaderInfo
		{
			/// <summary>
			/// Holds the values exactly as ReadHeader computed them; elementOffsets has one
			/// absolute start position per element.
			/// </summary>
			public HeaderInfo(int count, int ver, int fver, int[] offsets) {
				elementCount	= count;
				version			= ver;
				formatVersion	= fver;
				elementOffsets	= offsets;
			}
			// 要素数
			public int elementCount { get; set; }
			// バージョン
			public int version { get; set; }
			// フォーマット【 //1byte + β】 
			public int formatVersion { get; set; }
			//各要素のオフセット
			public int[] elementOffsets { get; set; }
		}
		/// <summary>
		/// ヘッダー情報。</summary>
		protected virtual HeaderInfo headerInfo { get; set; }

		/// <summary>
		/// 要素数。</summary>
		public int elementCount  { get { return headerInfo.elementCount; } }
		/// <summary>
		/// バージョン。</summary>
		public int version       { get { return headerInfo.version; } }
		/// <summary>
		/// フォーマット【 //1byte + β】。</summary>
		public int formatVersion { get { return headerInfo.formatVersion; } }


		// 本体のデリゲート値はサブクラスから変更する
		protected virtual System.Func<BinaryStreamReader, TKey> readKeyAction { get; set; }
		protected virtual System.Func<BinaryStreamReader, TVal> readElementAction { get; set; }
		protected virtual System.Func<TVal, TKey> mainKeyGetAction { get; set; }

		/// <summary>
		/// ストリームデータから、情報を読み込みます。
		/// </summary>
		/// <param name="bytes">汎用バイナリ形式に則ったストリームバイト配列</param>
		public abstract bool Create(byte[] bytes);
		protected virtual bool Create(byte[] bytes, System.Func<BinaryStreamReader, TKey> readKeyAct, System.Func<BinaryStreamReader, TVal> readElementAct, System.Func<TVal, TKey> mainKeyGetAct)
		{
			Clear();

			// Null delegates are replaced with ones that return default, so later calls never need
			// a null check; a missing readKeyAct files every element under default(TKey).
			readKeyAction = readKeyAct ?? (item => default(TKey));
			readElementAction = readElementAct ?? (item => default(TVal));
			mainKeyGetAction = mainKeyGetAct ?? (item => default(TKey));

			// Null input returns false after Clear has already run, so the store is left empty
			// with the delegates set, while headerInfo keeps its earlier value.
			if (bytes == null) {
				return false;
			}

			using ( BinaryStreamReader reader = new BinaryStreamReader( bytes ) )
			{
				headerInfo = ReadHeader( reader );

				int[] elementOffsets = headerInfo.elementOffsets;
				int elementCount = headerInfo.elementCount;

				// 要素本体の解析
				for ( int i = 0; i < elementCount; ++i )
				{
					int offset = elementOffsets[i];
					byte[] elementBytes = ReadElementBytes( reader, elementOffsets, i );

					// Each element gets its own reader over its slice, so readKeyAction starts at
					// the element's first byte.
					using ( BinaryStreamReader elementReader = new BinaryStreamReader( elementBytes ) )
					{
						//キーの取得
						TKey key = readKeyAction( elementReader );
						//キーと、本体をストリームとして格納

						SaveElementBytes( key, elementBytes );
					}
				}

			}

			return true;
		}


		/// <summary>
		/// 要素本体のストリームの保存メソッド。</summary>
		protected abstract void SaveElementBytes(TKey key, byte[] value);

		public abstract void Clear();

		/// <summary>
		/// ストリームから本体の要素の塊のバイト配列を取得。
		/// Create時に実行してください。
		/// </summary>
		/// <param name="offsets">headerInfo.elementOffsets</param>
		/// <param name="index">headerInfo.elementCount回ループを回してください。</param>
		protected static byte[] ReadElementBytes( BinaryStreamReader reader, int[] offsets, int index)
		{
			int offset = offsets[index];
			// The last element runs to the end of the stream. Example: offsets [24, 34] and a
			// stream length of 100 give 10 bytes for index 0 and 66 bytes for index 1.
			long last = ( (index + 1) < offsets.Length ) ? offsets[index + 1] : reader.length;

			long length = last - offset;
			byte[] elementBytes = new byte[length];
			reader.Seek(offset, System.IO.SeekOrigin.Begin);
			reader.Read(elementBytes, 0, (int)length, 1, true);
			return elementBytes;
		}

		/// <summary>
		/// ストリームからヘッダー情報を抽出。
		/// Create時に実行してください。
		/// </summary>
		protected static HeaderInfo ReadHeader( BinaryStreamReader reader )
		{
			// These first three bytes are read only to advance the stream; their values are not
			// used.
			byte one	= reader.ReadByte();
			byte two	= reader.ReadByte();
			byte three	= reader.ReadByte();

			byte	formatVersion = reader.ReadByte();

			// Two bytes form the version as first * 100 + second, so bytes 1 and 5 give 105.
			int	version			= reader.ReadByte() * 100 + reader.ReadByte();

			int		offsetLen	= reader.ReadInt();

			int		elementCount= reader.ReadInt();

			int[]	offsets		= new int[elementCount];
			if ( elementCount > 0 )
			{
				// Offsets are absolute: the first is offsetLen + 4, and each later one adds a
				// short delta to the previous offset. Example: offsetLen 20 with deltas 10 and 12
				// gives 24, 34, 46. With a count of zero no deltas are read and the array is
				// empty.
				offsets[0] = offsetLen + 4;
				for (int i = 1; i < elementCount; i++)
				{
					offsets[i] = offsets[i - 1] + reader.ReadShort();
				}
			}

			return new HeaderInfo( elementCount, version, formatVersion, offsets );
		}
	}
}
