/*
 * Reads recipe master data from a binary stream into an array of ClientRecipesElement, with later
 * format versions appending extra fields to each record. For languages other than Japanese, it
 * then replaces recipe and category names with localized text, and sorts the category names into
 * an NPC list and a skill list. The lookup methods search the loaded array, and Dispose empties
 * the two lists. Until Create runs, the lists are null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClientRecipesData : MasterData<ClientRecipesElement>
{
	/// <summary>
	/// Distinct category names of recipes whose usable_skill is zero or negative, in first-seen
	/// order.
	/// </summary>
	public List<string> npc_category_name_list;
	/// <summary>
	/// Distinct category names of recipes whose usable_skill is positive, in first-seen order.
	/// </summary>
	public List<string> skill_category_name_list;

	// 要素数
	public int element_count
	{
		get
		{
			return base.elements.Length;
		}
	}
	// 要素
	public ClientRecipesElement[] elements
	{
		get
		{
			return base.elements;
		}
	}

	// 配列作成
	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		ClientRecipesElement[] work = new ClientRecipesElement[element_count];
		base.elements = work;

		npc_category_name_list = new List<string>();
		skill_category_name_list = new List<string>();

		for (int i=0; i < element_count; ++i)
		{
			dis.seekElementAt(i);
			ClientRecipesElement element = work[i] = new ClientRecipesElement();

			// Each read advances the stream, so these reads must follow the file layout exactly;
			// reordering or skipping one shifts every later field of the record.
			element.recipe_no					= dis.readInt();
			element.recipe_name					= dis.readUtf8Len1();
			element.recipe_description			= dis.readUtf8Len1();
			element.usable_skill				= dis.readInt();
			//ここから作成に必要な素材情報
			for ( int j = 0; j < element.createMaterialInfos.Length; j ++ )
			{
				// The number of material entries comes from the preallocated createMaterialInfos
				// length, not from the stream, so each record must hold exactly that many entries.
				element.createMaterialInfos[j].item_no			= dis.readInt();
				element.createMaterialInfos[j].need_count		= dis.readByte();
			}

			//ここから作成素材情報
			for ( int j = 0; j < element.createProductInfos.Length; j ++ )
			{
				element.createProductInfos[j].item_no			= dis.readInt();
				element.createProductInfos[j].min_num			= dis.readByte();
				element.createProductInfos[j].max_num			= dis.readByte();
				element.createProductInfos[j].probability		= dis.readFloat();
			}

			//ここから成功時のエフェクト情報
			element.success_effect_id							= dis.readUtf8Len1();
			element.success_effect_start_time					= dis.readFloat();
			element.success_effect_disp_time					= dis.readFloat();

			//ここから成功時のサウンド名
			element.success_sound_id							= dis.readUtf8Len1();
			element.success_sound_start_time					= dis.readFloat();

			//ここから失敗時のエフェクト情報
			element.failue_effect_id							= dis.readUtf8Len1();
			element.failue_effect_start_time					= dis.readFloat();
			element.failue_effect_disp_time						= dis.readFloat();

			//ここから失敗時のサウンド名
			element.failue_sound_id								= dis.readUtf8Len1();
			element.failue_sound_start_time						= dis.readFloat();

			// Fields added in version 2 and later are read only for newer files; for older files
			// they keep their default values.
			if (version >= 2)
			{
				//ここから作成情報
				element.category_name								= dis.readUtf8Len1();
				element.key_material_info.item_no					= dis.readInt();
				element.key_material_info.need_count				= dis.readByte();
				element.key_material_info.item_level				= dis.readByte();

				for ( int j = 0; j < element.createMaterialInfos.Length; j ++ )
				{
					// Material levels are stored after the key material, in the same slot order as
					// the material loop above.
					element.createMaterialInfos[j].item_level = dis.readByte();
				}
				
				element.create_cost									= dis.readInt();
			}

			if (version >= 3)
			{
				element.hide										= dis.readByte();
			}

			if (version >= 4)
			{
				element.shop_no										= dis.readInt();
			}
			if ( version >= 5 )
			{
				element.recipeType = (ClientRecipesElement.RecipeType)dis.readByte();
			}

			if (version >= 6)
			{
				element.releas_level_min = dis.readShort();
				element.releas_level_max = dis.readShort();
			}
			if (version >= 7)
			{
				element.taking = dis.readByteAsBool();
			}

			if (version >= 8)
			{
				element.permitLangCSV = dis.readUtf8Len1();
			}

			if (version >= 9 )
			{
				// These defaults cover the full DateTime range, so an empty string leaves that
				// side of the period unbounded.
				element.startPeriod = new DateTime(1, 1, 1, 0, 0, 0);
				element.endPeriod = new DateTime(9999, 12, 31, 23, 59, 59);

				string s = dis.readUtf8Len1();
				// TryParseExact writes to the out field even when it fails, so a badly formatted
				// start date is reset here to the minimum date.
				if (s != string.Empty && !DateTime.TryParseExact(s, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out element.startPeriod))
				{
					element.startPeriod = new DateTime(1, 1, 1, 0, 0, 0);
				}

				s = dis.readUtf8Len1();
				if (s != string.Empty && !DateTime.TryParseExact(s, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out element.endPeriod))
				{
					// A badly formatted end date becomes 0001/01/01 00:00:00, not the 9999 default
					// used for an empty string.
					element.endPeriod = new DateTime(1, 1, 1, 0, 0, 0);
				}
			}

			if (version >= 10)
			{
				element.is_origin_check = dis.readByteAsBool();
			}

			// クライアントテキスト
			if (StringTable.languageType != LanguageType.Japanese)
			{
				string text;
				if (StringTable.XlsDataDictionary.TryGetValue(string.Format("Recipes{0}_1", element.recipe_no), out text)){
					element.category_name = text;
				}
				if (StringTable.XlsDataDictionary.TryGetValue(string.Format("Recipes{0}_2", element.recipe_no), out text)){
					element.recipe_name = text;					
				}
			}

			string name = element.category_name;
			// Contains keeps each name to one entry per list, but the same name can still appear
			// in both lists.
			if (element.usable_skill <= 0 && !npc_category_name_list.Contains(name))
			{
				npc_category_name_list.Add(name);
			}
			else if (element.usable_skill > 0 && !skill_category_name_list.Contains(name))
			{
				skill_category_name_list.Add(name);
			}
		}
	}

	/// <summary>
	/// 解放
	/// </summary>
	public override void Dispose()
	{
		// The lists are cleared, not set to null, so callers holding them see them empty.
		base.Dispose();
		if (null != npc_category_name_list)
		{
			npc_category_name_list.Clear();
		}
		if (null != skill_category_name_list)
		{
			skill_category_name_list.Clear();
		}
	}

	/// <summary>
	/// レシピ番号の要素を探す
	/// </summary>
	/// <param name="in_recipe_no">レシピ番号</param>
	/// <returns>受け取ったInt値と一致するレシピ番号を持つデータクラス</returns>
	public ClientRecipesElement find(int in_recipe_no)
	{
		ClientRecipesElement[] elements = base.elements;
		if (null == elements)
		{
			return null;
		}

		// The scan runs backwards, so when several records share a recipe_no, the last one in file
		// order is returned; the result is null if nothing matches or no data is loaded.
		for (int i=elements.Length -1; i >= 0; i--)
		{
			if (elements[i].recipe_no == in_recipe_no)
			{
				return elements[i];
			}
		}

		return null;
	}

	/// <summary>
	///  素材番号0番にアイテム番号を持つ交換レシピを探す
	/// </summary>
	/// <param name="in_ItemNo">素材番号1番に探したい素材アイテム番号を入れる</param>
	/// <returns>該当レシピ情報</returns>
	public ClientRecipesElement findByMatZero(int in_ItemNo)
	{
		ClientRecipesElement[] elements = base.elements;
		if (null == elements)
		{
			return null;
		}

		for (int i=elements.Length -1; i >= 0; i--)
		{
			// Only Evolution recipes match, and only on their first material slot; the backward
			// scan returns the last matching record.
			if(elements[i].recipeType == ClientRecipesElement.RecipeType.Evolution && elements[i].createMaterialInfos[0].item_no == in_ItemNo)
			{
				return elements[i];
			}
		}

		return null;
	}

	/// <summary>
	/// 交換イベントで該当するレシピをすべて検索
	/// </summary>
	/// <param name="item_no">素材アイテム番号</param>
	/// <returns>該当したレシピID配列.見つからなかった場合要素なし</returns>
	public ClientRecipesElement[] FindAll(int item_no)
	{
		// Results are kept in array order, and an empty array rather than null is returned when
		// nothing matches.
		var list = new List<ClientRecipesElement>();

		ClientRecipesElement[] elements = base.elements;
		if (null != elements)
		{
			foreach (ClientRecipesElement element in elements)
			{
				if (element.recipeType == ClientRecipesElement.RecipeType.Evolution && element.createMaterialInfos[0].item_no == item_no)
				{
					list.Add(element);
				}
			}
		}

		return list.ToArray();
	}
}
