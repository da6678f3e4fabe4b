using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Game.Tests.QuestsEvents
{
    // Login bonus table: the highest day is the final day, and from the second cycle on a day gives its 2nd rewards.
    public class LoginBonusTests
    {
        static byte[] Table(short version, params byte[][] elements)
        {
            var body = new MemoryStream();
            var w = new BinaryWriter(body);
            void Int(int v) { w.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }); }
            var offsets = new List<int>();
            int pos = 2 + 4 + 4;
            foreach (var e in elements) { offsets.Add(pos); pos += e.Length; }
            w.Write(new[] { (byte)(version >> 8), (byte)version });
            Int(pos);
            Int(elements.Length);
            foreach (var e in elements) w.Write(e);
            foreach (var o in offsets) Int(o);
            return body.ToArray();
        }

        static byte[] Day(short day, params int[] ints)
        {
            var e = new List<byte> { (byte)(day >> 8), (byte)day };
            foreach (int v in ints) e.AddRange(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
            return e.ToArray();
        }

        [Fact]
        public void FinalDayIsTheHighestAndTheSecondCycleGivesItsOwnRewards()
        {
            var data = new LoginBonussData();
            Assert.True(data.Create(Table(2,
                Day(1, 10, 1001, 1, 0, 0, 2001, 2, 0, 0),
                Day(7, 70, 1007, 1, 50, 1, 2007, 3, 80, 2),
                Day(3, 30, 1003, 5, 0, 0, 2003, 6, 0, 0))));

            Assert.Equal(7, data.getFinalDay().day);
            LoginBonussElement day3 = data.find(3);
            Assert.Equal(30, day3.point);
            Assert.Null(data.find(2));

            int item, count, coin, ticket;
            data.find(7).GetBonusDetailInfo(false, out item, out count, out coin, out ticket);
            Assert.Equal(new[] { 1007, 1, 50, 1 }, new[] { item, count, coin, ticket });
            data.find(7).GetBonusDetailInfo(true, out item, out count, out coin, out ticket);
            Assert.Equal(new[] { 2007, 3, 80, 2 }, new[] { item, count, coin, ticket });
        }
    }
}
