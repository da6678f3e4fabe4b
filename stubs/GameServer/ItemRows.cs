// Stand-in for the game's servers: the rows of the item master (ServerResources/dat/Items.json) the item answers read.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class ItemRow
    {
        public int No;
        public int Kind;
        public int SubKind;
        public int MaxStack;
        public int Weight;
        public int BuyPrice;
        public int SellPrice;
        public int HpRepair;
        public int SpRepair;
        public int MinAtk, MaxAtk, MinMatk, MaxMatk, Def, Mdef;
        public int UpgradeExp;
        public int UpgradeMaxLevel;
    }

    // read once from the served Items.json (its columns by name)
    public static class ItemRows
    {
        static readonly object s_Lock = new object();
        static Dictionary<int, ItemRow> s_Rows;
        static Dictionary<int, int> s_LevelExp;
        static string s_Dir;

        public static void Load(string resourceDir)
        {
            lock (s_Lock)
            {
                if (s_Rows != null && s_Dir == resourceDir)
                {
                    return;
                }
                var rows = new Dictionary<int, ItemRow>();
                string file = resourceDir != null ? Path.Combine(resourceDir, "dat", "Items.json") : null;
                if (file != null && File.Exists(file))
                {
                    JObject spec = JObject.Parse(File.ReadAllText(file));
                    var columns = new List<string>();
                    foreach (var column in (JArray)spec["columns"])
                    {
                        string[] parts = ((string)column).Split(' ');
                        columns.Add(parts.Length > 1 ? parts[1] : string.Empty);
                    }
                    foreach (JArray row in (JArray)spec["rows"])
                    {
                        Func<string, int> get = name => (int)(double)row[columns.IndexOf(name)];
                        var item = new ItemRow
                        {
                            No = get("item_no"), Kind = get("item_kind"), SubKind = get("item_sub_kind"), MaxStack = get("max_stack"),
                            Weight = get("weight"), BuyPrice = get("buy_price"), SellPrice = get("sell_price"),
                            HpRepair = get("hp_auto_repair_amount"), SpRepair = get("sp_auto_repair_amount"),
                            MinAtk = get("min_atk"), MaxAtk = get("max_atk"), MinMatk = get("min_matk"), MaxMatk = get("max_matk"),
                            Def = get("def"), Mdef = get("mdef"), UpgradeExp = get("upg_exp"), UpgradeMaxLevel = get("upg_max_lv"),
                        };
                        rows[item.No] = item;
                    }
                }
                // the upgrade levels (ItemLevels.json): level -> the exp an item has gathered at it
                var levels = new Dictionary<int, int>();
                file = resourceDir != null ? Path.Combine(resourceDir, "dat", "ItemLevels.json") : null;
                if (file != null && File.Exists(file))
                {
                    foreach (JArray row in (JArray)JObject.Parse(File.ReadAllText(file))["rows"])
                    {
                        levels[(int)row[0]] = (int)row[1];
                    }
                }
                s_Rows = rows;
                s_LevelExp = levels;
                s_Dir = resourceDir;
            }
        }

        // the exp gathered at an upgrade level (null: no such level)
        public static int? LevelExp(int level)
        {
            Find(0);
            lock (s_Lock)
            {
                int exp;
                return s_LevelExp.TryGetValue(level, out exp) ? exp : (int?)null;
            }
        }

        // (before a session loaded the rows of its server: those of the project's ServerResources)
        public static ItemRow Find(int itemNo)
        {
            if (s_Rows == null)
            {
                Load(new ServerSettings().ResolveResourceDir());
            }
            lock (s_Lock)
            {
                ItemRow row;
                return s_Rows != null && s_Rows.TryGetValue(itemNo, out row) ? row : null;
            }
        }
    }
}
