/*
 * Decodes primitive values, length-prefixed arrays and strings, and Unity Vector3 and Color32
 * values from a Stream. The static methods do the work, and the instance methods apply them to the
 * stream and encoding the reader holds. Every value read ends in the static Read(stream, buffer,
 * offset, size, count, flag) overload. It reads size*count bytes, can pass them to
 * BinaryStreamUtil.ChangeByteOrder, and leaves them for a converter to turn into the value. Array
 * and string readers first read a count or length prefix. Close and Dispose close the stream only
 * when keepStream was false.
 */
using System;
using System.IO;
using System.Text;
using Torrelix;
using UnityEngine;

namespace Avabel
{
    public class BinaryStreamReader : IDisposable
    {
        private Stream _stream = null;
        private Encoding _encoding = Encoding.UTF8;
        /// <summary>
        /// Its initializer never matters, because every constructor ends in the four-argument one,
        /// which sets this from its changeByteOrder argument.
        /// </summary>
        private bool _isChangeByteOrder = true;
        /// <summary>
        /// The initializer is overwritten by the constructor, so the overloads that take no
        /// keepStream argument leave this false and Close will close the stream.
        /// </summary>
        private bool _isKeepStream = true;
        /// <summary>
        /// Starts at 8 bytes and is only replaced by GetSharedReadBuffer when a larger size is
        /// asked for.
        /// </summary>
        private byte[] _sharedReadBuffer = new byte[8];


        /// <summary>
        /// The byte[] overloads wrap the array in a MemoryStream the reader creates, so closing the
        /// reader closes only that wrapper.
        /// </summary>
        public BinaryStreamReader(byte[] input) : this(new MemoryStream(input), Encoding.UTF8, true, false) { }
        public BinaryStreamReader(Stream input) : this(input, Encoding.UTF8, true, false) { }
        public BinaryStreamReader(byte[] input, Encoding encode) : this(new MemoryStream(input), encode, true, false) { }
        public BinaryStreamReader(Stream input, Encoding encode) : this(input, encode, true, false) { }
        public BinaryStreamReader(byte[] input, Encoding encode, bool changeByteOrder) : this(new MemoryStream(input), encode, changeByteOrder, false) { }
        public BinaryStreamReader(Stream input, Encoding encode, bool changeByteOrder) : this(input, encode, changeByteOrder, false) { }
        public BinaryStreamReader(byte[] input, Encoding encode, bool changeByteOrder, bool keepStream) : this(new MemoryStream(input), encode, changeByteOrder, keepStream) { }
        /// <summary>
        /// The input is stored as given, with no null check, so a null stream fails on the first
        /// read or property access.
        /// </summary>
        public BinaryStreamReader(Stream input, Encoding encode, bool changeByteOrder, bool keepStream)
        {
            this.stream = input;
            this.encoding = encode;
            this.isChangeByteOrder = changeByteOrder;
            this.isKeepStream = keepStream;
        }


        public virtual Stream stream
        {
            get { return this._stream; }
            protected set { this._stream = value; }
        }

        public virtual Encoding encoding
        {
            get { return this._encoding; }
            protected set { this._encoding = value; }
        }

        public virtual bool isChangeByteOrder
        {
            get { return this._isChangeByteOrder; }
            protected set { this._isChangeByteOrder = value; }
        }

        public virtual bool isKeepStream
        {
            get { return this._isKeepStream; }
            protected set { this._isKeepStream = value; }
        }

        public virtual byte[] sharedReadBuffer
        {
            get { return this._sharedReadBuffer; }
            protected set { this._sharedReadBuffer = value; }
        }

        /// <summary>
        /// Returns a buffer of at least size bytes with every byte zeroed: a buffer that is too
        /// small is replaced, otherwise the existing one is cleared. The same array goes to every
        /// caller, so each call wipes what the last caller put there, and the array may be longer
        /// than size.
        /// </summary>
        protected virtual byte[] GetSharedReadBuffer(int size)
        {
            if (this.sharedReadBuffer == null || this.sharedReadBuffer.Length < size)
            {
                this.sharedReadBuffer = new byte[size];
            }
            else
            {
                Array.Clear(this.sharedReadBuffer, 0, this.sharedReadBuffer.Length);
            }
            return this.sharedReadBuffer;
        }


        /// <summary>
        /// Uses Length and Position, so it needs a seekable stream; standard streams that cannot
        /// seek throw NotSupportedException here.
        /// </summary>
        public virtual bool endOfStream
        {
            get { return this.position >= this.length; }
        }

        public virtual bool canRead
        {
            get { return this.stream.CanRead; }
        }

        public virtual bool canSeek
        {
            get { return this.stream.CanSeek; }
        }

        public virtual bool canWrite
        {
            get { return this.stream.CanWrite; }
        }

        public virtual long length
        {
            get { return this.stream.Length; }
        }

        public virtual long position
        {
            get { return this.stream.Position; }
            set { this.stream.Position = value; }
        }


        public virtual void Flush()
        {
            this.stream.Flush();
        }

        /// <summary>
        /// Passes straight to the stream, which moves the position that the following reads start
        /// from.
        /// </summary>
        public virtual long Seek(long offset, SeekOrigin loc)
        {
            return this.stream.Seek(offset, loc);
        }

        public virtual void SetLength(long value)
        {
            this.stream.SetLength(value);
        }


        /// <summary>
        /// Reads size*count bytes into buffer at offset. It returns the number of bytes read, or 0
        /// when fewer than size came back. For example, size 4 and count 3 asks for 12 bytes; if
        /// the stream returns only 2, the result is 0 and the byte-order step is skipped.
        /// </summary>
        public static int Read(Stream stream, byte[] buffer, int offset, int size, int count = 1, bool isChangeByteOrder = true)
        {
            int num = stream.Read(buffer, offset, size * count);
            // Compares against one element's size, not size*count, so a read that covers at least
            // one element counts as a success.
            if (num < size)
            {
                return 0;
            }
            if (isChangeByteOrder)
            {
                BinaryStreamUtil.ChangeByteOrder(buffer, offset, size, count);
            }
            return num;
        }

        /// <summary>
        /// Reads one size-byte element into the start of buffer, so buffer must hold at least size
        /// bytes. A short read returns default(T), which at end of stream looks the same as a
        /// stored 0, false or null.
        /// </summary>
        public static T Read<T>(Func<byte[], T> converter, Stream stream, byte[] buffer, int size, bool isChangeByteOrder = true)
        {
            int num = Read(stream, buffer, 0, size, 1, isChangeByteOrder);
            if (num < size)
            {
                return default(T);
            }
            return converter(buffer);
        }

        /// <summary>
        /// Reads count elements of size bytes each and converts them slice by slice. With size 2
        /// and count 3, slices start at bytes 0, 2 and 4. A short read gives an empty array, and a
        /// count of 0 asks for 0 bytes, gets 0, and also gives an empty array.
        /// </summary>
        public static T[] Read<T>(Func<byte[], T> converter, Stream stream, byte[] buffer, int size, int count, bool isChangeByteOrder = true)
        {
            int num = Read(stream, buffer, 0, size, count, isChangeByteOrder);
            if (num < size)
            {
                return new T[0];
            }
            T[] array = new T[count];
            // One scratch array is reused for every element, so a converter must not keep the
            // array it is handed.
            byte[] array2 = new byte[size];
            for (int i = 0; i < count; i++)
            {
                Buffer.BlockCopy(buffer, size * i, array2, 0, size);
                array[i] = converter(array2);
            }
            return array;
        }


        /// <summary>
        /// Does nothing when the stream is kept or already null. Otherwise it closes the stream and
        /// clears the reference, so a second call does nothing and later reads through this
        /// instance fail on the null stream.
        /// </summary>
        public virtual void Close()
        {
            if (!this.isKeepStream && this.stream != null)
            {
                this.stream.Close();
                this.stream = null;
            }
        }


        /// <summary>
        /// These overloads allocate a fresh buffer for each call, so the result never touches
        /// sharedReadBuffer.
        /// </summary>
        public static int Read(Stream stream, int offset, int size, int count = 1, bool isChangeByteOrder = true)
        {
            return Read(stream, new byte[size * count], offset, size, count, isChangeByteOrder);
        }

        public static T Read<T>(Func<byte[], T> converter, Stream stream, int size, bool isChangeByteOrder = true)
        {
            return Read(converter, stream, new byte[size], size, isChangeByteOrder);
        }

        public static T[] Read<T>(Func<byte[], T> converter, Stream stream, int size, int count, bool isChangeByteOrder = true)
        {
            return Read(converter, stream, new byte[size * count], size, count, isChangeByteOrder);
        }

        public static bool ReadBool(Stream stream)
        {
            // One byte, true for any nonzero value.
            return Read<bool>((byte[] buf) => { return buf[0] != 0; }, stream, TypeSize.BYTE_SIZE);
        }

        /// <summary>
        /// The array readers take their element count from a ReadShort prefix. A negative prefix
        /// makes size*count negative, and allocating the buffer then throws.
        /// </summary>
        public static bool[] ReadBools(Stream stream)
        {
            return Read<bool>((byte[] buf) => { return buf[0] != 0; }, stream, TypeSize.BYTE_SIZE, ReadShort(stream));
        }

        public static byte ReadByte(Stream stream)
        {
            return Read<byte>((byte[] buf) => { return buf[0]; }, stream, TypeSize.BYTE_SIZE);
        }

        public static byte[] ReadBytes(Stream stream)
        {
            return Read<byte>((byte[] buf) => { return buf[0]; }, stream, TypeSize.BYTE_SIZE, ReadShort(stream));
        }

        public static sbyte ReadSByte(Stream stream)
        {
            return Read<sbyte>((byte[] buf) => { return (sbyte)buf[0]; }, stream, TypeSize.BYTE_SIZE);
        }

        public static sbyte[] ReadSBytes(Stream stream)
        {
            return Read<sbyte>((byte[] buf) => { return (sbyte)buf[0]; }, stream, TypeSize.BYTE_SIZE, ReadShort(stream));
        }

        /// <summary>
        /// The byte is widened to int, so the result is always 0 to 255.
        /// </summary>
        public static int ReadByteAsInt(Stream stream)
        {
            return Read<byte>((byte[] buf) => { return buf[0]; }, stream, TypeSize.BYTE_SIZE);
        }

        /// <summary>
        /// Reads the bytes first, then widens each to int in a new array of the same length.
        /// </summary>
        public static int[] ReadByteAsInts(Stream stream)
        {
            return Array.ConvertAll(Read<byte>((byte[] buf) => { return buf[0]; }, stream, TypeSize.BYTE_SIZE, ReadShort(stream)), new Converter<byte, int>((byte item) => { return item; }));
        }

        /// <summary>
        /// Same bytes as ReadBool: any nonzero byte gives true.
        /// </summary>
        public static bool ReadByteAsBool(Stream stream)
        {
            return Read<byte>((byte[] buf) => { return buf[0]; }, stream, TypeSize.BYTE_SIZE) != 0;
        }

        public static bool[] ReadBytesAsBools(Stream stream)
        {
            return Array.ConvertAll(Read<byte>((byte[] buf) => { return buf[0]; }, stream, TypeSize.BYTE_SIZE, ReadShort(stream)), new Converter<byte, bool>((byte item) => { return item != 0; }));
        }

        /// <summary>
        /// BitConverter.ToChar decodes two bytes from the start of the buffer, after the optional
        /// byte-order step.
        /// </summary>
        public static char ReadChar(Stream stream)
        {
            return Read<char>((byte[] buf) => { return BitConverter.ToChar(buf, 0); }, stream, TypeSize.CHAR_SIZE);
        }

        public static char[] ReadChars(Stream stream)
        {
            return Read<char>((byte[] buf) => { return BitConverter.ToChar(buf, 0); }, stream, TypeSize.CHAR_SIZE, ReadShort(stream));
        }

        /// <summary>
        /// Besides reading values, this is the count prefix for every array reader in this class,
        /// and its bytes go through the byte-order step like any other.
        /// </summary>
        public static short ReadShort(Stream stream)
        {
            return Read<short>((byte[] buf) => { return BitConverter.ToInt16(buf, 0); }, stream, TypeSize.SHORT_SIZE);
        }

        public static short[] ReadShorts(Stream stream)
        {
            return Read<short>((byte[] buf) => { return BitConverter.ToInt16(buf, 0); }, stream, TypeSize.SHORT_SIZE, ReadShort(stream));
        }

        public static ushort ReadUShort(Stream stream)
        {
            return Read<ushort>((byte[] buf) => { return BitConverter.ToUInt16(buf, 0); }, stream, TypeSize.SHORT_SIZE);
        }

        public static ushort[] ReadUShorts(Stream stream)
        {
            return Read<ushort>((byte[] buf) => { return BitConverter.ToUInt16(buf, 0); }, stream, TypeSize.SHORT_SIZE, ReadShort(stream));
        }

        public static int ReadInt(Stream stream)
        {
            return Read<int>((byte[] buf) => { return BitConverter.ToInt32(buf, 0); }, stream, TypeSize.INT_SIZE);
        }

        public static int[] ReadInts(Stream stream)
        {
            return Read<int>((byte[] buf) => { return BitConverter.ToInt32(buf, 0); }, stream, TypeSize.INT_SIZE, ReadShort(stream));
        }

        public static uint ReadUInt(Stream stream)
        {
            return Read<uint>((byte[] buf) => { return BitConverter.ToUInt32(buf, 0); }, stream, TypeSize.INT_SIZE);
        }

        public static uint[] ReadUInts(Stream stream)
        {
            return Read<uint>((byte[] buf) => { return BitConverter.ToUInt32(buf, 0); }, stream, TypeSize.INT_SIZE, ReadShort(stream));
        }

        public static long ReadLong(Stream stream)
        {
            return Read<long>((byte[] buf) => { return BitConverter.ToInt64(buf, 0); }, stream, TypeSize.LONG_SIZE);
        }

        public static long[] ReadLongs(Stream stream)
        {
            return Read<long>((byte[] buf) => { return BitConverter.ToInt64(buf, 0); }, stream, TypeSize.LONG_SIZE, ReadShort(stream));
        }

        public static ulong ReadULong(Stream stream)
        {
            return Read<ulong>((byte[] buf) => { return BitConverter.ToUInt64(buf, 0); }, stream, TypeSize.LONG_SIZE);
        }

        public static ulong[] ReadULongs(Stream stream)
        {
            return Read<ulong>((byte[] buf) => { return BitConverter.ToUInt64(buf, 0); }, stream, TypeSize.LONG_SIZE, ReadShort(stream));
        }

        public static float ReadFloat(Stream stream)
        {
            return Read<float>((byte[] buf) => { return BitConverter.ToSingle(buf, 0); }, stream, TypeSize.FLOAT_SIZE);
        }

        public static float[] ReadFloats(Stream stream)
        {
            return Read<float>((byte[] buf) => { return BitConverter.ToSingle(buf, 0); }, stream, TypeSize.FLOAT_SIZE, ReadShort(stream));
        }

        public static double ReadDouble(Stream stream)
        {
            return Read<double>((byte[] buf) => { return BitConverter.ToDouble(buf, 0); }, stream, TypeSize.DOUBLE_SIZE);
        }

        public static double[] ReadDoubles(Stream stream)
        {
            return Read<double>((byte[] buf) => { return BitConverter.ToDouble(buf, 0); }, stream, TypeSize.DOUBLE_SIZE, ReadShort(stream));
        }

        /// <summary>
        /// The length prefix is a ushort when isLongLen is true and a single byte otherwise. It
        /// counts encoded bytes, not characters.
        /// </summary>
        public static string ReadString(Stream stream, Encoding encoding, bool isLongLen)
        {
            ushort length = isLongLen ? ReadUShort(stream) : ReadByte(stream);
            // A ushort is never negative, so this only catches a zero prefix, which returns ""
            // without reading further.
            if (length <= 0)
            {
                return string.Empty;
            }
            // The string bytes bypass the byte-order step. If the stream ends before length bytes,
            // the generic reader returns default(string), which is null and not empty.
            return Read<string>((byte[] buf) => { return encoding.GetString(buf, 0, length); }, stream, length, false);
        }

        public static string ReadShortString(Stream stream, Encoding encoding)
        {
            return ReadString(stream, encoding, false);
        }

        public static string ReadString(Stream stream, Encoding encoding)
        {
            return ReadString(stream, encoding, true);
        }

        /// <summary>
        /// Reads the same prefix as ReadString and moves past the bytes without decoding them, so
        /// the two must agree on isLongLen or the position goes out of step.
        /// </summary>
        public static void SkipString(Stream stream, bool isLongLen)
        {
            ushort length = isLongLen ? ReadUShort(stream) : ReadByte(stream);
            Skip(stream, length);
        }

        public static void SkipShortString(Stream stream)
        {
            SkipString(stream, false);
        }

        public static void SkipString(Stream stream)
        {
            SkipString(stream, true);
        }

        /// <summary>
        /// Moves relative to the current position and needs a seekable stream. No bytes are read or
        /// checked, so a size past the end is not reported here.
        /// </summary>
        public static void Skip(Stream stream, long size)
        {
            stream.Seek(size, SeekOrigin.Current);
        }

        public static Vector3 ReadVector3(Stream stream)
        {
            // Object initializers run in the order written, so the stream supplies x, then y, then
            // z.
            return new Vector3()
            {
                x = ReadFloat(stream),
                y = ReadFloat(stream),
                z = ReadFloat(stream),
            };
        }

        public static Color32 ReadColor32(Stream stream)
        {
            // Consumes four single bytes in the order r, g, b, a.
            return new Color32()
            {
                r = ReadByte(stream),
                g = ReadByte(stream),
                b = ReadByte(stream),
                a = ReadByte(stream),
            };
        }


        /// <summary>
        /// The instance's byte-order setting applies only when ignoreByteOrder is false. For
        /// example, isChangeByteOrder true and ignoreByteOrder true give false, so the bytes stay
        /// as read.
        /// </summary>
        public virtual int Read(byte[] buffer, int offset, int size, int count = 1, bool ignoreByteOrder = false)
        {
            return Read(this.stream, buffer, offset, size, count, this.isChangeByteOrder && !ignoreByteOrder);
        }

        public virtual T Read<T>(Func<byte[], T> converter, int size, bool ignoreByteOrder = false)
        {
            return Read(converter, this.stream, size, this.isChangeByteOrder && !ignoreByteOrder);
        }

        public virtual T[] Read<T>(Func<byte[], T> converter, int size, int count, bool ignoreByteOrder = false)
        {
            return Read(converter, this.stream, size, count, this.isChangeByteOrder && !ignoreByteOrder);
        }

        /// <summary>
        /// These typed wrappers call the static readers, which use their default byte-order
        /// argument of true. The instance's isChangeByteOrder therefore only affects the three
        /// generic Read overloads above.
        /// </summary>
        public virtual bool ReadBool()
        {
            return ReadBool(this.stream);
        }

        public virtual bool[] ReadBools()
        {
            return ReadBools(this.stream);
        }

        public virtual byte ReadByte()
        {
            return ReadByte(this.stream);
        }

        public virtual byte[] ReadBytes()
        {
            return ReadBytes(this.stream);
        }

        public virtual sbyte ReadSByte()
        {
            return ReadSByte(this.stream);
        }

        public virtual sbyte[] ReadSBytes()
        {
            return ReadSBytes(this.stream);
        }

        public virtual char ReadChar()
        {
            return ReadChar(this.stream);
        }

        public virtual char[] ReadChars()
        {
            return ReadChars(this.stream);
        }

        public virtual short ReadShort()
        {
            return ReadShort(this.stream);
        }

        public virtual short[] ReadShorts()
        {
            return ReadShorts(this.stream);
        }

        public virtual ushort ReadUShort()
        {
            return ReadUShort(this.stream);
        }

        public virtual ushort[] ReadUShorts()
        {
            return ReadUShorts(this.stream);
        }

        public virtual int ReadInt()
        {
            return ReadInt(this.stream);
        }

        public virtual int[] ReadInts()
        {
            return ReadInts(this.stream);
        }

        public virtual uint ReadUInt()
        {
            return ReadUInt(this.stream);
        }

        public virtual uint[] ReadUInts()
        {
            return ReadUInts(this.stream);
        }

        public virtual long ReadLong()
        {
            return ReadLong(this.stream);
        }

        public virtual long[] ReadLongs()
        {
            return ReadLongs(this.stream);
        }

        public virtual ulong ReadULong()
        {
            return ReadULong(this.stream);
        }

        public virtual ulong[] ReadULongs()
        {
            return ReadULongs(this.stream);
        }

        public virtual float ReadFloat()
        {
            return ReadFloat(this.stream);
        }

        public virtual float[] ReadFloats()
        {
            return ReadFloats(this.stream);
        }

        public virtual double ReadDouble()
        {
            return ReadDouble(this.stream);
        }

        public virtual double[] ReadDoubles()
        {
            return ReadDoubles(this.stream);
        }

        /// <summary>
        /// The instance's encoding is used only here, for decoding string bytes.
        /// </summary>
        public virtual string ReadString(bool isLongLen)
        {
            return ReadString(this.stream, this.encoding, isLongLen);
        }

        public virtual string ReadShortString()
        {
            return ReadString(false);
        }

        public virtual string ReadString()
        {
            return ReadString(true);
        }

        /// <summary>
        /// Reads the prefix from the held stream and seeks past the string, so it also needs that
        /// stream to be seekable.
        /// </summary>
        public virtual void SkipString(bool isLongLen)
        {
            SkipString(this.stream, isLongLen);
        }

        public virtual void SkipShortString()
        {
            SkipString(false);
        }

        public virtual void SkipString()
        {
            SkipString(true);
        }

        public virtual void Skip(long size)
        {
            Skip(this.stream, size);
        }

        public virtual Vector3 ReadVector3()
        {
            return ReadVector3(this.stream);
        }

        public virtual Color32 ReadColor32()
        {
            return ReadColor32(this.stream);
        }


        /// <summary>
        /// Calls Close, so the held stream is closed only when the reader was built with keepStream
        /// false.
        /// </summary>
        public void Dispose()
        {
            this.Close();
        }
    }
}
