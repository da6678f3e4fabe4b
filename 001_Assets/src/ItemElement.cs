/*
 * Works out item facts that rely on shared game tables and on fields of ItemElementBase. Rarity
 * checks compare the rare field with thresholds read from GlobalResources constData. Model file
 * names are picked by sex and then cut down to their last path segment. Equippable job IDs are
 * parsed from enDescription, and can be widened through the job-succession table from featuresData
 * before CheckEquipJobAllTree tests them.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemElement : ItemElementBase
{
	// 種別 (itemKind)
	public const byte KIND_TANDD = 39;
	public const byte KIND_MYSTIC = 40;
	// 細別 (itemsubKind)
	public const byte ITEMSUBKIND_CASE = 131;
	public const byte ITEMSUBKIND_UNIQUEAVATORCOS = 132;
	public const byte ITEMSUBKIND_UNIQUEACCESSORY = 133;

	public ItemElement()
	{
	}
	/// <summary>
	/// レアドロップか
	/// </summary>
	public bool IsRareDrop {
		get {
			ConstElement rareDropThreshold = GlobalResources.instance.constData.Find(GameConstants.RARE_DROP_THRESHOLD_ITEM_RANK);
			// The threshold is the first value of the constant entry, or 3 when the entry is
			// missing. For example, with threshold 3, rare 3 and rare 4 return true and rare 2
			// returns false. int.Parse throws if that value isn't an integer.
			int threshold = (rareDropThreshold != null) ? int.Parse(rareDropThreshold.value[0]) : 3;
			return threshold <= rare;
		}
	}

	/// <summary>
	/// クオーツに置き換わるアイテム
	/// </summary>
	public bool IsDigialCurrencyCoin {
		get {
			ConstElement coinGetThreshould = GlobalResources.instance.constData.Find(GameConstants.COIN_GET_THRESHOLD_ITEM_RANK);
			int threshold = (coinGetThreshould != null) ? int.Parse(coinGetThreshould.value[0]) : 3;
			// Same lookup pattern as IsRareDrop, but the test is equality. Only the exact
			// threshold rank counts, not ranks above it.
			return threshold == rare;
		}
	}

	/// <summary>
	/// Returns the first-slot and second-slot paths as a pair taken from the same source. The order
	/// is: head armor with isHairDisp 1 and a non-empty modelPath, then the man paths for sex 0,
	/// then the woman paths for sex 1, and otherwise the shared modelPath pair. The second slot is
	/// copied even when it is null or empty.
	/// </summary>
	private string[] GetModelPath(int sex)
	{
		string[] modelName = new string[2];
		if(itemKind == (byte)ItemElementBase.NewItemKind.ARMOR && itemsubKind == (byte)ItemElementBase.NewItemSubKind.HEAD && isHairDisp == 1) {
			if(modelPath != null && modelPath != string.Empty) {
				modelName[0] = modelPath;
				modelName[1] = modelPath2;
				return modelName;
			}
		}
		if(sex == 0 && modelPathMan != null && modelPathMan != string.Empty) {
			modelName[0] = modelPathMan;
			modelName[1] = modelPathMan2;
			return modelName;
		}
		if(sex == 1 && modelPathWoman != null && modelPathWoman != string.Empty) {
			modelName[0] = modelPathWoman;
			modelName[1] = modelPathWoman2;
			return modelName;
		}
		modelName[0] = modelPath;
		modelName[1] = modelPath2;
		return modelName;
	}

	public string[] GetModelName(int sex)
	{
		string[] modelPath = GetModelPath(sex);
		if(modelPath != null && modelPath[0] != string.Empty) {
			string[] modelName = new string[modelPath.Length];
			for(int i = 0; i < modelPath.Length; ++i) {
				if(modelPath[i] != null) {
					// Keeps only the text after the last '/', so "a/b/c" becomes "c". A null entry
					// stays null in the result.
					string[] pathName = modelPath[i].Split(new char[]{'/'});
					if(pathName != null) {
						modelName[i] = pathName[pathName.Length-1];
					}
				}
			}
			return modelName;
		}
		return null;
	}

	public bool FindPath(string path)
	{
		if(path == this.modelPath || path == this.modelPathMan || path == this.modelPathWoman ||
			path == this.modelPath2 || path == this.modelPathMan2 || path == this.modelPathWoman2) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// enDescription is read as comma-separated job IDs. For example, "3,5,x" yields [3, 5]: pieces
	/// that aren't integers are dropped. A null or empty value gives an empty list.
	/// </summary>
	public List<int> GetEquipJobID() {
		List<int> list = new List<int>();
		string desc = this.enDescription;
		if(!string.IsNullOrEmpty(desc)) {
			string[] split_desc = desc.Split(',');
			foreach(string id_s in split_desc) {
				int id = -1;
				if(int.TryParse(id_s, out id)) {
					list.Add(id);
				}
			}
		}

		return list;
	}

	//2次職、3次職でも（上位職種）装備可能であることを加味
	public List<int> GetEquipJobIDAllTree()
	{
		List<int> list = GetEquipJobID ();
		// Iterates over a ToArray snapshot because AddRange grows the list inside the loop.
		// Enumerating the live list would throw. IDs added during this pass are not expanded
		// again, and the list may hold duplicates.
		foreach(int jobID in list.ToArray()) {
			//初心者は上位がないのでスルー
			if(jobID == 1) {
				continue;
			}
			
			list.AddRange(GlobalResources.instance.featuresData.FindIdsByFormer(jobID));
		}
		
		return list;
	}

	public bool CheckEquipJob(int jobID) {
		List<int> list = GetEquipJobID();
		foreach(int id in list) {
			if(id == jobID) {
				return true;
			}
		}

		return false;
	}

	public bool CheckEquipJobAllTree(int jobID) {
		List<int> list = GetEquipJobIDAllTree();
		foreach(int id in list) {
			if(id == jobID) {
				return true;
			}
		}
		
		return false;
	}
}
