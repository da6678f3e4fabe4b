/*
 * Holds one pet master record: names, rarity and rank, level cap, exp and price values, asset
 * paths and 5 evolution item slots. FullModelPath builds the model resource path from model_path.
 */
using UnityEngine;

public class PetsElement
{
	public struct PetEvoItemInfo
	{
		public int      evo_item_no;
		public short    need_cnt;
	}

	public enum PetRarity				// ペットレアリティ.
	{
		ASTERISK = 0,
		N,
		R,
		SR,
		SSR
	}

	//=================== フィールド

	public int		pet_no;
	public string	pet_name;
	public string	pet_desc;
	public int		base_pet_no;
	public byte		rare;
	public byte		rank;
	public short	max_lv;
	public int		exp_table_no;
	public int		material_exp;
	public int		sell_price;
	public string	script;
	public string	model_path;
	public string	icon_path;
	public int		evo_cost;
	public int      preview_setting;
	public PetEvoItemInfo[] evo_items;

	public PetsElement()
	{
		this.pet_no = 0;
		this.pet_name = string.Empty;
		this.base_pet_no = 0;
		this.rank = 0;
		this.max_lv = 0;
		this.exp_table_no = 0;
		this.material_exp = 0;
		this.script = string.Empty;
		this.model_path = string.Empty;
		this.evo_cost = 0;
		// This array gets exactly 5 slots, and PetsData.ReadElement reads one entry per slot.
		this.evo_items = new PetEvoItemInfo[5];
	}

	public string FullModelPath
	{
		// model_path appears twice, once as the folder and once as the file name: "p01" gives
		// RESOURCE_PATH_PET + "p01" + RESOURCE_PATH_SLASH + "p01".
		get { return GameConstants.RESOURCE_PATH_PET + model_path + GameConstants.RESOURCE_PATH_SLASH + model_path; }
	}
}
