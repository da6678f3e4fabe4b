/*
 * Measures how many bytes a sequence of binary writes would take without storing any data: each
 * Write method of BinaryNullStream only adds the width of its value to a running total, which is
 * read back through Size. TypeSize gives fixed byte widths for primitive types, and
 * BinaryStreamUtil reverses byte order in place within fixed-size blocks of a buffer.
 */
using UnityEngine;



namespace Torrelix
{
	public class BinaryNullStream
	{
		/// <summary>
		/// Running byte total; starts at 0, is only ever increased and has no reset.
		/// </summary>
		private int write_size;

		public BinaryNullStream() {
		}

		public int Size {
			get {
				return write_size;
			}
		}

		public void WriteBool(bool b)
		{
			// A bool is counted as 4 bytes, the same as an int, not 1.
			write_size += 4;
		}

		public void WriteByte(int c)
		{
			write_size += 1;
		}

		public void WriteShort(int s)
		{
			write_size += 2;
		}

		public void WriteInt(int i)
		{
			write_size += 4;
		}

		public void WriteUInt(uint i)
		{
			write_size += 4;
		}

		public void WriteJavaFloat(float f)
		{
			write_size += 4;
		}

		public void WriteLongLong(long l)
		{
			write_size += 8;
		}

		public void WriteDouble(double d)
		{
			write_size += 8;
		}

		public void WriteBytes(byte[] buffer)
		{
			write_size += buffer.Length;
		}

		public void WriteBytes(byte[] buffer, int pos, int bufferLen)
		{
			// Adds bufferLen whatever buffer's own length is.
			write_size += bufferLen;
		}

		public void writeString(string str)
		{
			// The length is counted in UTF-8 bytes, not characters, so "é" adds 2 + 2 = 4.
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);
			write_size += 2 + bytes.Length;	//文字数(short) + 文字列長
		}

		public void WriteVector3(Vector3 v)
		{
			// Three 4-byte floats.
			write_size += 4 * 3;
		}

		public void WriteStdString(string str, bool lengthUseTwoBytes)
		{
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);
			write_size += 2 + bytes.Length;	//文字数(short) + 文字列長
		}
		
     
	}

    /// <summary>
    /// TypeSizeクラス.
    /// </summary>
    public static class TypeSize
    {
        /// <summary>
        /// byte長.
        /// </summary>
        public static int BYTE_SIZE { get { return 1; } }
        /// <summary>
        /// char長.
        /// </summary>
        public static int CHAR_SIZE { get { return 2; } }
        /// <summary>
        /// short長.
        /// </summary>
        public static int SHORT_SIZE { get { return 2; } }
        /// <summary>
        /// int長.
        /// </summary>
        public static int INT_SIZE { get { return 4; } }
        /// <summary>
        /// long長.
        /// </summary>
        public static int LONG_SIZE { get { return 8; } }
        /// <summary>
        /// float長.
        /// </summary>
        public static int FLOAT_SIZE { get { return 4; } }
        /// <summary>
        /// double長.
        /// </summary>
        public static int DOUBLE_SIZE { get { return 8; } }
    }
		
	public static class BinaryStreamUtil
    {
        /// <summary>
        /// エンディアンを変更する
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="blockSize"></param>
        /// <param name="arraySize"></param>
        /// <returns></returns>
        public static byte[] ChangeByteOrder(byte[] buffer, int offset,int blockSize, int arraySize = 1)
        {
            for (int arrayCount = 0; arrayCount < arraySize; arrayCount++)
            {
                // For block k, pos starts at offset + blockSize*k and size at the last byte of
                // that block; they swap and move inward until they meet. With offset 0, blockSize
                // 4 and arraySize 2, block 1 swaps 4↔7 and 5↔6. A blockSize of 1 changes nothing.
                for (int pos = offset + blockSize * arrayCount, size = offset + (blockSize * arrayCount) + blockSize - 1; pos < size; pos++, size--)
                {
                    var swap = buffer[pos];
                    buffer[pos] = buffer[size];
                    buffer[size] = swap;
                }
            }
            // The input array itself is modified and returned, not a copy.
            return buffer;
        }
    }
}
