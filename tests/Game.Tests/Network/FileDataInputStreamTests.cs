using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

namespace Game.Tests.Network
{
    // Master data tables: header (version, element index offset), count, elements, index of element offsets.
    public class FileDataInputStreamTests
    {
        private static byte[] Table(short version, params byte[][] elements)
        {
            var body = new MemoryStream();
            var w = new BinaryWriter(body);
            void Int(int v) { w.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }); }
            int start = 2 + 4 + 4;
            var offsets = new List<int>();
            int pos = start;
            foreach (var e in elements) { offsets.Add(pos); pos += e.Length; }
            w.Write(new[] { (byte)(version >> 8), (byte)version });
            Int(pos);                          // index offset: after the elements
            Int(elements.Length);
            foreach (var e in elements) w.Write(e);
            foreach (var o in offsets) Int(o);
            return body.ToArray();
        }

        private static byte[] Url(string url, bool back, int extraColumns)
        {
            var utf8 = Encoding.UTF8.GetBytes(url);
            var e = new List<byte> { (byte)utf8.Length };
            e.AddRange(utf8);
            e.Add((byte)(back ? 1 : 0));
            for (int i = 0; i < extraColumns; i++) e.AddRange(new byte[] { 0x7F, 0x7F, 0x7F, 0x7F });
            return e.ToArray();
        }

        [Fact]
        public void SeekElementAtSkipsColumnsTheReaderDoesNotKnow()
        {
            var data = new WebViewUrlData();
            Assert.True(data.Create(Table(1, Url("http://127.0.0.1/a", true, 2), Url("http://127.0.0.1/ü", false, 1))));

            Assert.Equal(2, data.ElementCount);
            Assert.Equal("http://127.0.0.1/a", data.Elements[0].url);
            Assert.True(data.Elements[0].back_btn_enable);
            Assert.Equal("http://127.0.0.1/ü", data.Elements[1].url);
            Assert.False(data.Elements[1].back_btn_enable);
        }

        [Fact]
        public void ElementsFollowTheCountForSequentialReaders()
        {
            var equip = new CharacterCreateEquipData();
            Assert.True(equip.Create(Table(0, new byte[] { 0, 0, 0x30, 0x39 }, new byte[] { 0x00, 0x01, 0x00, 0x00 })));

            Assert.Equal(new List<int> { 12345, 65536 }, equip);
        }
    }
}
