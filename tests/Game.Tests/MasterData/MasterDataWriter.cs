using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;

namespace Game.Tests.MasterData
{
    // Writes master-data tables in the FileDataInputStream layout (big-endian):
    // short version, int offset of the element table, int count, the elements, then one int offset per element.
    public class MasterDataWriter
    {
        readonly List<byte[]> rows = new List<byte[]>();
        MemoryStream row;

        public MasterDataWriter Row()
        {
            row = new MemoryStream();
            rows.Add(null);
            return this;
        }

        public MasterDataWriter Int(int v) { return Put(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }); }
        public MasterDataWriter Byte(int v) { return Put(new[] { (byte)v }); }
        public MasterDataWriter Str1(string s) { var b = Encoding.UTF8.GetBytes(s); Byte(b.Length); return Put(b); }
        public MasterDataWriter Str2(string s) { var b = Encoding.UTF8.GetBytes(s); Put(new[] { (byte)(b.Length >> 8), (byte)b.Length }); return Put(b); }

        MasterDataWriter Put(byte[] b)
        {
            row.Write(b, 0, b.Length);
            rows[rows.Count - 1] = row.ToArray();
            return this;
        }

        public byte[] ToBytes()
        {
            var body = new MemoryStream();
            var offsets = new List<int>();
            foreach (var r in rows)
            {
                offsets.Add(10 + (int)body.Length);
                body.Write(r, 0, r.Length);
            }
            var o = new MemoryStream();
            o.Write(new byte[] { 0, 1 }, 0, 2);
            WriteInt(o, rows.Count > 0 ? 10 + (int)body.Length : 0);
            WriteInt(o, rows.Count);
            body.WriteTo(o);
            foreach (var off in offsets) WriteInt(o, off);
            return o.ToArray();
        }

        static void WriteInt(Stream s, int v)
        {
            s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);
        }

        public static ZipFile Zip(IDictionary<string, byte[]> entries)
        {
            var ms = new MemoryStream();
            using (var zos = new ZipOutputStream(ms) { IsStreamOwner = false })
            {
                foreach (var e in entries)
                {
                    zos.PutNextEntry(new ZipEntry(e.Key + ".bytes"));
                    zos.Write(e.Value, 0, e.Value.Length);
                    zos.CloseEntry();
                }
            }
            ms.Position = 0;
            return new ZipFile(ms);
        }

        // Runs a coroutine to its end the way the engine does, entering nested IEnumerators.
        public static void Run(IEnumerator routine)
        {
            var stack = new Stack<IEnumerator>();
            stack.Push(routine);
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                if (!top.MoveNext()) { stack.Pop(); continue; }
                if (top.Current is IEnumerator nested) stack.Push(nested);
            }
        }
    }
}
