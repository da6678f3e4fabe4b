using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace Game.Tests.MyRoom
{
    // The furniture shop, the crafting menu and the model-room NPC list only what the master data allows
    // for the player's housing level, the sale period, the key items held and the recipe kind.
    public class MyRoomMasterDataTests
    {
        // Master data file: short version, int offset of the element table, int count, elements, offsets.
        static byte[] DataFile(short version, params Action<BinaryWriter>[] elements)
        {
            var body = new MemoryStream();
            var offsets = new List<int>();
            foreach (var write in elements)
            {
                offsets.Add(10 + (int)body.Length);
                var w = new BinaryWriter(body);
                write(w);
                w.Flush();
            }
            var file = new MemoryStream();
            var f = new BinaryWriter(file);
            Short(f, version);
            Int(f, 10 + (int)body.Length);
            Int(f, elements.Length);
            f.Write(body.ToArray());
            foreach (var offset in offsets)
            {
                Int(f, offset);
            }
            f.Flush();
            return file.ToArray();
        }

        static void Short(BinaryWriter w, short v) { w.Write((byte)(v >> 8)); w.Write((byte)v); }
        static void Int(BinaryWriter w, int v) { w.Write((byte)(v >> 24)); w.Write((byte)(v >> 16)); w.Write((byte)(v >> 8)); w.Write((byte)v); }
        static void Text(BinaryWriter w, string s) { var b = Encoding.UTF8.GetBytes(s); w.Write((byte)b.Length); w.Write(b); }

        static Action<BinaryWriter> ShopCategory(int id, int level, string start, string end)
        {
            return w => { Int(w, id); Text(w, "c" + id); Int(w, level); Text(w, start); Text(w, end); };
        }

        [Fact]
        public void ShopCategoriesFollowHousingLevelAndSalePeriod()
        {
            var data = new MyRoomShopItemCategoryData();
            data.Create(DataFile(0,
                ShopCategory(1, 1, "", ""),
                ShopCategory(2, 3, "", ""),
                ShopCategory(3, 1, "20200101", "20200131"),
                ShopCategory(4, 1, "not-a-date", "")));

            Assert.Equal(new[] { 1, 3, 4 }, data.FindAll(2, new DateTime(2020, 1, 15)).Select(e => e.id));
            Assert.Equal(new[] { 1, 2, 4 }, data.FindAll(3, new DateTime(2020, 2, 1)).Select(e => e.id));
            Assert.Null(data.Find(4).start_date);
        }

        static Action<BinaryWriter> RecipeCategory(int id, int key_item, int level, MyRoomRecipeCategoryElement.CATEGORY category)
        {
            return w => { Int(w, id); Text(w, "r" + id); Int(w, key_item); Int(w, level); Text(w, ""); Text(w, ""); w.Write((byte)category); };
        }

        [Fact]
        public void RecipeCategoriesNeedTheKeyItemAndTheKind()
        {
            var data = new MyRoomRecipeCategoryData();
            data.Create(DataFile(1,
                RecipeCategory(1, 0, 1, MyRoomRecipeCategoryElement.CATEGORY.MATERIAL),
                RecipeCategory(2, 500, 1, MyRoomRecipeCategoryElement.CATEGORY.MATERIAL),
                RecipeCategory(3, 0, 1, MyRoomRecipeCategoryElement.CATEGORY.GOLD),
                RecipeCategory(4, 0, 5, MyRoomRecipeCategoryElement.CATEGORY.MATERIAL)));
            DateTime now = new DateTime(2020, 1, 1);

            Assert.Equal(new[] { 1 }, data.FindAll(1, now, new int[0], MyRoomRecipeCategoryElement.CATEGORY.MATERIAL).Select(e => e.id));
            Assert.Equal(new[] { 1, 2 }, data.FindAll(1, now, new[] { 500 }, MyRoomRecipeCategoryElement.CATEGORY.MATERIAL).Select(e => e.id));
            Assert.Equal(new[] { 1, 2, 4 }, data.FindAll(5, now, new[] { 500 }, MyRoomRecipeCategoryElement.CATEGORY.MATERIAL).Select(e => e.id));
            Assert.Equal(new[] { 3 }, data.FindAll(1, now, new int[0], MyRoomRecipeCategoryElement.CATEGORY.GOLD).Select(e => e.id));
        }

        static Action<BinaryWriter> ModelRoom(int field_no, int product_id, string start, string end)
        {
            return w => { Int(w, field_no); Int(w, product_id); Text(w, start); Text(w, end); };
        }

        [Fact]
        public void ModelRoomsAreListedInTheirPeriodWithTheirShopProduct()
        {
            var data = new MyRoomModelRoomData();
            data.Create(DataFile(0,
                ModelRoom(9001, 77, "", ""),
                ModelRoom(9002, 78, "2020-01-01 00:00:00", "2020-01-31 00:00:00")));

            Assert.Equal(new[] { 9001, 9002 }, data.FindAll(new DateTime(2020, 1, 10)).Select(e => e.field_no));
            Assert.Equal(new[] { 9001 }, data.FindAll(new DateTime(2020, 3, 1)).Select(e => e.field_no));
            Assert.Equal(78, data.GetACShopProductID(9002));
            Assert.Equal(0, data.GetACShopProductID(1234));
        }
    }
}
