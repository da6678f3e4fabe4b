/*
 * Holds one crafting recipe's client-side data: display name, level range, timing for success and
 * failure effects and sounds, five material slots and five product slots, cost, visibility flags,
 * allowed languages and an active period. The constructor gives every field except
 * key_material_info a neutral default, including a period from year 1 to the end of 9999. Callers
 * query an element through isPeriod, isMaterialDuplicate and isPermitLocale. The recipe_name
 * getter adds a StringTable prefix whenever taking is set.
 */
using System;
using System.Collections.Generic;

public class ClientRecipesElement
{
	public enum	RecipeType : int
	{
		Non,							// 指定なし
		Npc,							// NPC
		Skill,							// Skill
		Evolution,						// 進化用
	}

	public int				recipe_no;					//! < レシピ番号
	private string			_recipe_name;			//! < レシピ名
	/// <summary>
	/// The backing field stays unprefixed, and the getter adds the RecipeDataUI1 string on every
	/// read while taking is true. Writing a read value back would store the prefix, so it would
	/// then show twice.
	/// </summary>
	public string recipe_name
	{
		get {
			if ( taking == true )
			{
				return StringTable.GetStringTable( StringTable.TableData.RecipeDataUI1 ) + _recipe_name;
			}
			return _recipe_name;
		}
		set{
			_recipe_name = value;
		}
	}
	public string				recipe_description;			//! < レシピの説明
	public int				usable_skill;				//! < 使用可能なスキルID(10016ならLv20～Lv29のいずれかで、．Lv20）

	public short					releas_level_min;				//! < レベルの最小値。0だったら最小値無しで、nだったらn以上
	public short					releas_level_max;				//! < レベルの最大値。0だったら最大値無しで、nだったらn以下

	//ここから成功時のエフェクト
	public string				success_effect_id;			//! < 成功時のエフェクト
	public float				success_effect_disp_time;	//! < 成功時のエフェクトの再生時間
	public float				success_effect_start_time;	//! < 成功時のエフェクトの再生開始時間

	//ここから成功時のサウンド
	public string				success_sound_id;			//! < 成功時のサウンド名.ageファイルが無い場合はサウンドなしとして処理するので注意
	public float				success_sound_start_time;	//! < 成功時のサウンド再生開始時間

	//ここから失敗時のエフェクト
	public string				failue_effect_id;			//! < 失敗時のエフェクト
	public float				failue_effect_start_time;	//! < 失敗時のエフェクトの再生開始時間
	public float				failue_effect_disp_time;	//! < 失敗時のエフェクトの再生時間

	//ここから失敗時のサウンド
	public string				failue_sound_id;			//! < 失敗時のサウンド名.ageファイルが無い場合はサウンドなしとして処理するので注意
	public float				failue_sound_start_time;	//! < 失敗時のサウンド再生開始時間

	//ここからクライアントリソース関係
	public string				category_name;					//! < カテゴリ名

	//ここから全アイテムの素材と生産物情報
	public CreateMaterialInfo	key_material_info;		//! < 主素材情報
	public CreateMaterialInfo[]	createMaterialInfos;	//! < 素材情報
	public CreateProductInfo[]	createProductInfos;		//! < 生産物情報

	public struct CreateMaterialInfo
	{
		public int		item_no;		//! < アイテムNo
		public byte		need_count;		//! < 必要数
		public byte		item_level;		//! < +いくつの装備が必要か
	}
	public struct CreateProductInfo
	{
		public int		item_no;		//! < アイテムNo
		public byte		min_num;		//! < 最小生産数
		public byte		max_num;		//! < 最大生産数
		public float	probability;	//! < 生産確率
	}

	public int				create_cost;		// !< 作成コスト
	//ここまでクライアントリソース関係

	public byte hide;           // 見えるか見えないか 非表示対象は 0:通常 1:合成アクションフラグON 255:対象外 その他:これから扱い変更を行う場合はお知らせください
	//レシピ解放フラグ
	public int shop_no;         // 0=通常 1=フラグON
	public RecipeType recipeType;	//種別
	public bool taking;         // [採取レシピ]表示
	public bool is_origin_check;//!< 全素材を保有しているかチェック

	public string permitLangCSV;	//!< 表示を許可する言語(csv)

	public DateTime startPeriod;	//!< クライアント適用日時
	public DateTime endPeriod;		//!< クライアント完了日時

	/// <summary>
	/// Constructor
	/// </summary>
	public ClientRecipesElement()
	{
		recipe_no					= 0;
		recipe_name					= string.Empty;
		recipe_description			= string.Empty;
		usable_skill				= 0;

		success_effect_id			= string.Empty;
		success_effect_disp_time	= 0.0f;
		success_effect_start_time	= 0.0f;

		success_sound_id			= string.Empty;
		success_sound_start_time	= 0.0f;

		failue_effect_id			= string.Empty;
		failue_effect_disp_time		= 0.0f;
		failue_effect_start_time	= 0.0f;

		failue_sound_id				= string.Empty;
		failue_sound_start_time		= 0.0f;

		category_name				= string.Empty;
		// Both arrays hold exactly five slots. Unused slots keep the struct default, with item_no
		// 0 and all counts 0.
		createMaterialInfos			= new CreateMaterialInfo[5];
		createProductInfos			= new CreateProductInfo[5];
		create_cost					= 0;
		hide						= 0;
		shop_no						= 0;
		recipeType					= RecipeType.Non;
		permitLangCSV				= string.Empty;

		// With endPeriod, this default range makes isPeriod true for nearly any date unless these
		// fields are overwritten.
		startPeriod = new DateTime(1, 1, 1, 0, 0, 0);
		endPeriod = new DateTime(9999, 12, 31, 23, 59, 59);
	}

	/// <summary>
	/// 期間指定チェック
	/// </summary>
	public bool	isPeriod(DateTime dateStr)
	{
		// Both bounds are inclusive, so a date exactly equal to startPeriod or endPeriod counts as
		// inside the period.
		return (startPeriod <= dateStr && dateStr <= endPeriod);
	}

	/// <summary>
	/// 素材条件の中で重複しているものがないかチェックする
	/// </summary>
	/// <param name="deplicateItemNo">重複している素材</param>
	/// <param name="amount">重複している個数</param>
	/// <returns>重複していたらtrue 重複アイテムあれば数を返す</returns>
	public bool isMaterialDuplicate(out int deplicateItemNo, out int amount)
	{
		// Only the first repeated item number is reported, and both out values stay 0 when the
		// method returns false.
		deplicateItemNo = 0;
		amount = 0;

		List<int> cInfo = new List<int>();

		// Comparison starts at index 1, so slot 0 takes no part in either the scan or the count.
		// For example, item_nos {5, 7, 3, 7, 9} meet 7 again at index 3. The inner loop then
		// counts indices 1 and 3, giving amount 2.
		for (int matCnt = 1; matCnt < createMaterialInfos.Length; ++matCnt)
		{
			if (!cInfo.Contains(createMaterialInfos[matCnt].item_no))
			{
				cInfo.Add(createMaterialInfos[matCnt].item_no);
			}
			else
			{
				deplicateItemNo = createMaterialInfos[matCnt].item_no;

				// Counts every slot from index 1 that holds the repeated number, including its
				// first occurrence, so amount is at least 2.
				for( int amountCnt = 1; amountCnt < createMaterialInfos.Length; ++amountCnt )
				{
					if (createMaterialInfos[amountCnt].item_no == deplicateItemNo)
					{
						amount++;
					}
				}

				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 表示が許可されている言語かどうか
	/// </summary>
	public bool isPermitLocale
	{
		// The result comes from CommonUtilBase.CheckPermitLocale applied to permitLangCSV and is
		// evaluated again on each read.
		get { return CommonUtilBase.CheckPermitLocale(permitLangCSV); }
	}
};
