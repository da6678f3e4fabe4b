// Stand-in for the game's servers: the rows of the item master (ServerResources/dat/Items.json) the item answers read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
        public int MinAtk, MaxAtk, MinMatk, MaxMatk, Def, Mdef, Hit;
        public int UpgradeExp;
        public int UpgradeMaxLevel;
        public int RecyclePoint;           // the points a recycle gives for one (0: not taken)
        public bool IsRune;                // a rune item (the crystal case takes it)
        public bool IsAstra;               // an astra equipment (the element case takes it)
        public int PaymentValue;           // the guild points a delivery of one gives (0: not taken)
        public int EquipLv;                // the level a character needs to put it on
        public int[] Jobs;                 // the jobs that may put it on (en_description, as ItemElement.GetEquipJobID reads it)
    }

    // a recipe of Recipes.json: the materials (item, count; the first is the equipment an evolution starts from), the
    // product (the first of its products, its smallest count) and the cost
    public class RecipeRow
    {
        public int No;
        public int[] MaterialNos = new int[5];
        public int[] MaterialCounts = new int[5];
        public int ProductNo;
        public int ProductCount;
        public int Cost;
    }

    // read once from the served Items.json, ItemLevels.json and Recipes.json (their columns by name)
    public static class ItemRows
    {
        static readonly object s_Lock = new object();
        static Dictionary<int, ItemRow> s_Rows;
        static Dictionary<int, int> s_LevelExp;
        static Dictionary<int, RecipeRow> s_Recipes;
        static Dictionary<int, int[]> s_ExchangeLineups;
        static Dictionary<int, int[]> s_TypeEnhances;
        static Dictionary<int, int[]> s_RecycleShop;
        static HashSet<int> s_CollectBook;
        static Dictionary<int, KeyValuePair<string, int>> s_Pets;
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
                            Def = get("def"), Mdef = get("mdef"), Hit = get("hit"), UpgradeExp = get("upg_exp"), UpgradeMaxLevel = get("upg_max_lv"),
                            RecyclePoint = get("recycle_point"), IsRune = (bool)row[columns.IndexOf("is_rune")],
                            IsAstra = (bool)row[columns.IndexOf("is_astra")],
                            PaymentValue = get("payment_value"), EquipLv = get("equip_lv"),
                            Jobs = ((string)row[columns.IndexOf("en_description")]).Split(',').Where(j => j.Length > 0).Select(int.Parse).ToArray(),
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
                var recipes = new Dictionary<int, RecipeRow>();
                foreach (Func<string, int> get in Rows(resourceDir, "Recipes"))
                {
                    var recipe = new RecipeRow { No = get("recipe_no"), ProductNo = get("product1_item_no"), ProductCount = get("product1_min_num"), Cost = get("create_cost") };
                    for (int i = 0; i < 5; i++)
                    {
                        recipe.MaterialNos[i] = get("material" + (i + 1) + "_item_no");
                        recipe.MaterialCounts[i] = get("material" + (i + 1) + "_need_count");
                    }
                    recipes[recipe.No] = recipe;
                }
                var lineups = new Dictionary<int, int[]>();
                foreach (Func<string, int> get in Rows(resourceDir, "ItemExchangeLineup"))
                {
                    lineups[get("id")] = new[] { get("item_id"), get("cost_item_id"), get("cost_item_count") };
                }
                s_Rows = rows;
                s_LevelExp = levels;
                s_Recipes = recipes;
                s_ExchangeLineups = lineups;
                var typeEnhances = new Dictionary<int, int[]>();
                foreach (Func<string, int> get in Rows(resourceDir, "ItemTypeEnhances"))
                {
                    typeEnhances[get("id")] = new[] { get("type"), get("cost_item1_id"), get("cost_item1_num"), get("cost_item2_id"), get("cost_item2_num"),
                        get("cost_item3_id"), get("cost_item3_num") };
                }
                s_TypeEnhances = typeEnhances;
                var recycleShop = new Dictionary<int, int[]>();
                foreach (Func<string, int> get in Rows(resourceDir, "RecycleShop"))
                {
                    recycleShop[get("product_id")] = new[] { get("item_id"), get("need_point") };
                }
                s_RecycleShop = recycleShop;
                var collectBook = new HashSet<int>();
                foreach (Func<string, int> get in Rows(resourceDir, "CollectBookItems"))
                {
                    collectBook.Add(get("item_id"));
                }
                s_CollectBook = collectBook;
                var pets = new Dictionary<int, KeyValuePair<string, int>>();
                file = resourceDir != null ? Path.Combine(resourceDir, "dat", "Pets.json") : null;
                if (file != null && File.Exists(file))
                {
                    JObject spec = JObject.Parse(File.ReadAllText(file));
                    var columns = new List<string>();
                    foreach (var column in (JArray)spec["columns"]) columns.Add(((string)column).Split(' ')[1]);
                    foreach (JArray row in (JArray)spec["rows"])
                    {
                        pets[(int)row[columns.IndexOf("pet_no")]] = new KeyValuePair<string, int>((string)row[columns.IndexOf("script")], (int)row[columns.IndexOf("rank")]);
                    }
                }
                s_Pets = pets;
                s_Dir = resourceDir;
            }
        }

        // the rows of a table ServerResources/dat/<name>.json, each as a reader of its number columns by name
        static List<Func<string, int>> Rows(string resourceDir, string name)
        {
            var list = new List<Func<string, int>>();
            string file = resourceDir != null ? Path.Combine(resourceDir, "dat", name + ".json") : null;
            if (file == null || !File.Exists(file))
            {
                return list;
            }
            JObject spec = JObject.Parse(File.ReadAllText(file));
            var columns = new List<string>();
            foreach (var column in (JArray)spec["columns"])
            {
                string[] parts = ((string)column).Split(' ');
                columns.Add(parts.Length > 1 ? parts[1] : string.Empty);
            }
            foreach (JArray row in (JArray)spec["rows"])
            {
                JArray values = row;
                list.Add(column => (int)(double)values[columns.IndexOf(column)]);
            }
            return list;
        }

        public static RecipeRow Recipe(int recipeNo)
        {
            Find(0);
            lock (s_Lock)
            {
                RecipeRow recipe;
                return s_Recipes.TryGetValue(recipeNo, out recipe) ? recipe : null;
            }
        }

        // a lineup of ItemExchangeLineup.json: the item given, the item it costs and how many (null: no such lineup)
        public static int[] ExchangeLineup(int id)
        {
            Find(0);
            lock (s_Lock)
            {
                int[] lineup;
                return s_ExchangeLineups.TryGetValue(id, out lineup) ? lineup : null;
            }
        }

        // a type enhance of ItemTypeEnhances.json: the monster race it gives, then up to three cost items and their counts
        public static int[] TypeEnhance(int id)
        {
            Find(0);
            lock (s_Lock)
            {
                int[] row;
                return s_TypeEnhances.TryGetValue(id, out row) ? row : null;
            }
        }

        // a product of RecycleShop.json: its item and the points one costs (null: no such product)
        public static int[] RecycleProduct(int productId)
        {
            Find(0);
            lock (s_Lock)
            {
                int[] row;
                return s_RecycleShop.TryGetValue(productId, out row) ? row : null;
            }
        }

        // whether an item has a row in CollectBookItems.json (it can be analysed into the collect book)
        public static bool InCollectBook(int itemNo)
        {
            Find(0);
            lock (s_Lock)
            {
                return s_CollectBook.Contains(itemNo);
            }
        }

        // a pet of Pets.json: its script (the status effects, "upHp 120*ST_PET_LV;...") and its rank (null: no such pet)
        public static KeyValuePair<string, int>? Pet(int petNo)
        {
            Find(0);
            lock (s_Lock)
            {
                KeyValuePair<string, int> pet;
                return s_Pets.TryGetValue(petNo, out pet) ? pet : null;
            }
        }

        // the exp gathered at an upgrade level (null: no such level)
        public static int? LevelExp(int level)
        {
            Find(0);
            lock (s_Lock)
            {
                int exp;
                return s_LevelExp.TryGetValue(level, out exp) ? exp : null;
            }
        }

        // the upgrade level a fresh item starts at: 1 for equipment (a weapon, an armour but an accessory or a jewel, the items
        // the client reads a level of: ItemElementBase.isEquipUniqueInfo), 0 for any other item
        public static int FreshLevel(int itemNo)
        {
            ItemRow row = Find(itemNo);
            return row != null && (row.Kind == (int)ItemElementBase.NewItemKind.WEAPON || row.Kind == (int)ItemElementBase.NewItemKind.ARMOR
                && row.SubKind != (int)ItemElementBase.NewItemSubKind.ACCESSORY && row.SubKind != (int)ItemElementBase.NewItemSubKind.JEWEL) ? 1 : 0;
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
