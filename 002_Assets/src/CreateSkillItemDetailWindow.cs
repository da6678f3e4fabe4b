/*
 * Shows one recipe's products and required materials in a detail window, then decides which
 * confirm window opens when creation is requested. SetInfo resolves the recipe's items and fills
 * the product text at once. It then waits for CreateWindowManager to finish loading before it
 * tallies the player's materials into MaterialItemizes and colours each material row by whether
 * enough is held. CreateCheckExec reads that tally and m_create_ok_Flag to block creation, or to
 * open either a material-select window or a check window. Each child window re-shows this window
 * and the select window when it returns Back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreateSkillItemDetailWindow : UiPanelControl
{
	[SerializeField]
	private UILabel TitleLabel;

	[SerializeField]
	private UILabel ProductItemLabel;

	[SerializeField]
	private UILabel ProbabilityLabel;

	[SerializeField]
	private UILabel ProductItemTextLabel;

	[SerializeField]
	private UILabel ProbabilityTextLabel;

	[SerializeField]
	private UILabel ProductDetailLabel;

	[SerializeField]
	private GameObject ProductDetailWindow;

	[SerializeField]
	private UILabel NeedMaterialLabel;

	[SerializeField]
	private UILabel NumMaterialLabel;

	[SerializeField]
	private UILabel NeedMaterialTextLabel;

	[SerializeField]
	private UILabel NumMaterialTextLabel;

	[SerializeField]
	private GameObject MaterialDetailWindow;

	/// <summary>
	/// Recipe currently displayed; SetInfo sets it and every later method indexes its product and
	/// material info arrays.
	/// </summary>
	private ClientRecipesElement m_recipe;

	/// <summary>
	/// Item definitions for the recipe's leading valid products, index-aligned with
	/// createProductInfos.
	/// </summary>
	private ItemElement[] productItemElements;

	/// <summary>
	/// Item definitions for the recipe's leading valid materials, index-aligned with
	/// createMaterialInfos and with MaterialItemizes.
	/// </summary>
	private global::ItemElement[] materials;

	/// <summary>
	/// One tally per material, in the same order as materials, built by SetMaterialLabels and
	/// passed on to the confirm windows.
	/// </summary>
	private List<CreateItemDetailWindow.MaterialItemize> MaterialItemizes;

	/// <summary>
	/// Stays true until SetMaterialLabels finds a material whose held count is below need_count;
	/// CreateCheckExec refuses creation when it is false.
	/// </summary>
	private bool m_create_ok_Flag = true;

	/// <summary>
	/// Upper bound on the total MaterialInfoGet records for one material.
	/// </summary>
	private readonly int MATERIAL_MAX_NUM = 999;

	private readonly float MATERIAL_LABEL_LENGTH_MAX = 300f;

	private CreateItemSelectWindow selectWindow;

	public CreateSkillItemDetailWindow()
	{
	}

	/// <summary>
	/// Instantiates the window prefab under the UI root and keeps the select window so it can be
	/// hidden, re-shown or closed later.
	/// </summary>
	public static CreateSkillItemDetailWindow Create(CreateItemSelectWindow in_selectWindow)
	{
		CreateSkillItemDetailWindow component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/CreateWindow/CreateSkillItemDetailWindow").GetComponent<CreateSkillItemDetailWindow>();
		component.selectWindow = in_selectWindow;
		return component;
	}

	/// <summary>
	/// Fills the fixed caption labels from the string table and creates the tally list before
	/// SetInfo can use it.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		this.ProductItemTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_COMMON_TEXT_24128);
		this.ProbabilityTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_PANEL_TEXT_32404);
		this.NeedMaterialTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_COMMON_TEXT_12982);
		this.NumMaterialTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_PANEL_TEXT_12990);
		this.ProductDetailLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_PANEL_TEXT_32417);
		this.MaterialItemizes = new List<CreateItemDetailWindow.MaterialItemize>();
	}

	/// <summary>
	/// Coroutine: product rows are written at once, but material rows wait until
	/// CreateWindowManager reports its load finished, showing a string-table message in the
	/// meantime.
	/// </summary>
	public IEnumerator SetInfo(ClientRecipesElement in_recipeEle)
	{
		if (!CreateWindowManager.m_inst.LoadEndFlag)
		{
			this.NeedMaterialLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_COMMON_TEXT_32834);
			this.NumMaterialLabel.text = string.Empty;
		}
		this.m_recipe = in_recipeEle;
		this.TitleLabel.text = this.m_recipe.recipe_name;
		int count = 0;
		// Only the leading run of entries counts: the first entry with item_no <= 0 ends the scan,
		// so valid entries after a gap are ignored.
		foreach (ClientRecipesElement.CreateProductInfo createProductInfo in this.m_recipe.createProductInfos)
		{
			if (createProductInfo.item_no <= 0)
			{
				break;
			}
			count++;
		}
		this.productItemElements = new ItemElement[count];
		for (int i = 0; i < count; i++)
		{
			this.productItemElements[i] = GlobalResources.instance.itemData.find(this.m_recipe.createProductInfos[i].item_no);
		}
		count = 0;
		// Same leading-run rule for materials, but an entry also ends the scan when its need_count
		// is not positive.
		foreach (ClientRecipesElement.CreateMaterialInfo createMaterialInfo in this.m_recipe.createMaterialInfos)
		{
			if (createMaterialInfo.item_no <= 0 || createMaterialInfo.need_count <= 0)
			{
				break;
			}
			count++;
		}
		this.materials = new global::ItemElement[count];
		for (int j = 0; j < this.materials.Length; j++)
		{
			this.materials[j] = GlobalResources.instance.itemData.find(this.m_recipe.createMaterialInfos[j].item_no);
		}
		this.ProductItemLabel.text = string.Empty;
		this.ProbabilityLabel.text = string.Empty;
		this.SetProductLabels();
		// Polls once per frame; material counts come from manager inventory data that is not
		// usable until LoadEndFlag is set.
		while (!CreateWindowManager.m_inst.LoadEndFlag)
		{
			yield return null;
		}
		this.InfoInit();
		this.SetMaterialLabels();
		yield break;
	}

	/// <summary>
	/// Clears the material labels and the previous tallies so that SetMaterialLabels rebuilds
	/// MaterialItemizes from index 0, keeping tally i matched to material i.
	/// </summary>
	private void InfoInit()
	{
		this.NeedMaterialLabel.text = string.Empty;
		this.NumMaterialLabel.text = string.Empty;
		this.m_create_ok_Flag = true;
		for (int i = 0; i < this.MaterialItemizes.Count; i++)
		{
			this.MaterialItemizes[i].materialInfos.Clear();
			this.MaterialItemizes[i] = null;
		}
		this.MaterialItemizes.Clear();
	}

	/// <summary>
	/// Builds two parallel columns, one line per product: name, rank and quantity in
	/// ProductItemLabel, and probability in ProbabilityLabel.
	/// </summary>
	private void SetProductLabels()
	{
		for (int i = 0; i < this.productItemElements.Length; i++)
		{
			int lineCountBefore = Mathf.FloorToInt(this.ProductItemLabel.relativeSize.y);
			ClientRecipesElement.CreateProductInfo createProductInfo = this.m_recipe.createProductInfos[i];
			ItemElement itemElement = GlobalResources.instance.itemData.find(createProductInfo.item_no);
			// A fixed quantity prints as one number; a range prints as min～max, for example 2～5.
			string countText = (createProductInfo.min_num != createProductInfo.max_num) ? (createProductInfo.min_num + "～" + createProductInfo.max_num) : createProductInfo.min_num.ToString();
			UILabel productItemLabel = this.ProductItemLabel;
			productItemLabel.text = productItemLabel.text + this.productItemElements[i].jpName + this.GetItemRankText(itemElement) + "×" + countText + "\n";
			UILabel probabilityLabel = this.ProbabilityLabel;
			probabilityLabel.text = probabilityLabel.text + createProductInfo.probability + "%\n";
			// relativeSize.y counts lines, so the difference is how many lines this product took;
			// if its name wrapped to 3 lines, 2 extra newlines go into the probability column to
			// keep the rows aligned.
			int addedLines = Mathf.FloorToInt(this.ProductItemLabel.relativeSize.y) - lineCountBefore;
			if (addedLines >= 2)
			{
				for (int j = 0; j < addedLines - 1; j++)
				{
					UILabel probabilityLabel2 = this.ProbabilityLabel;
					probabilityLabel2.text += "\n";
				}
			}
		}
		// The detail window's collider is enabled only when the text is taller than the window's
		// height less a 10-unit margin.
		if (this.ProductItemLabel.relativeSize.y * this.ProductItemLabel.transform.localScale.y <= this.ProductDetailWindow.transform.localScale.y - 10f)
		{
			this.ProductDetailWindow.GetComponent<Collider>().enabled = false;
		}
		else
		{
			this.ProductDetailWindow.GetComponent<Collider>().enabled = true;
		}
	}

	/// <summary>
	/// Must run after InfoInit, because it appends tallies and reads them back by the loop index.
	/// Rows with enough materials are written in white and short ones in red, using colour tags in
	/// the label text.
	/// </summary>
	public void SetMaterialLabels()
	{
		for (int i = 0; i < this.materials.Length; i++)
		{
			int lineCountBefore = Mathf.FloorToInt(this.NeedMaterialLabel.relativeSize.y);
			this.MaterialItemizes.Add(new CreateItemDetailWindow.MaterialItemize());
			this.MaterialInfoGet(this.materials[i], i);
			// allNum is the held quantity reckoned by MaterialInfoGet, capped at MATERIAL_MAX_NUM.
			bool enough = this.MaterialItemizes[i].allNum >= this.m_recipe.createMaterialInfos[i].need_count;
			if (enough)
			{
				UILabel needMaterialLabel = this.NeedMaterialLabel;
				needMaterialLabel.text += string.Concat(new object[]
				{
					"[FFFFFF]",
					this.materials[i].jpName,
					this.GetItemLevelText(this.materials[i], this.m_recipe.createMaterialInfos[i].item_level),
					this.GetItemRankText(this.materials[i]),
					"×",
					this.m_recipe.createMaterialInfos[i].need_count,
					"\n"
				});
				UILabel numMaterialLabel = this.NumMaterialLabel;
				numMaterialLabel.text = numMaterialLabel.text + "[FFFFFF]" + this.MaterialItemizes[i].allNum.ToString() + "\n";
			}
			else
			{
				UILabel needMaterialLabel2 = this.NeedMaterialLabel;
				needMaterialLabel2.text += string.Concat(new object[]
				{
					"[FF0000]",
					this.materials[i].jpName,
					this.GetItemLevelText(this.materials[i], this.m_recipe.createMaterialInfos[i].item_level),
					this.GetItemRankText(this.materials[i]),
					"×",
					this.m_recipe.createMaterialInfos[i].need_count,
					"\n"
				});
				UILabel numMaterialLabel2 = this.NumMaterialLabel;
				numMaterialLabel2.text = numMaterialLabel2.text + "[FF0000]" + this.MaterialItemizes[i].allNum.ToString() + "\n";
			}
			// Same wrap padding as the product column: extra lines taken by the material name are
			// matched with blank lines in the count column.
			int addedLines = Mathf.FloorToInt(this.NeedMaterialLabel.relativeSize.y) - lineCountBefore;
			if (addedLines >= 2)
			{
				for (int j = 0; j < addedLines - 1; j++)
				{
					UILabel numMaterialLabel3 = this.NumMaterialLabel;
					numMaterialLabel3.text += "\n";
				}
			}
			if (!enough)
			{
				this.m_create_ok_Flag = false;
			}
		}
		// Same overflow test as for the product window, applied to the material window's collider.
		if (this.NeedMaterialLabel.relativeSize.y * this.NeedMaterialLabel.transform.localScale.y <= this.MaterialDetailWindow.transform.localScale.y - 10f)
		{
			this.MaterialDetailWindow.GetComponent<Collider>().enabled = false;
		}
		else
		{
			this.MaterialDetailWindow.GetComponent<Collider>().enabled = true;
		}
	}

	/// <summary>
	/// Adds a level requirement such as "Lv10" only for weapons, and for armor whose sub kind is
	/// neither 4 nor 42, and only when the recipe sets a level above 0.
	/// </summary>
	private string GetItemLevelText(ItemElement material, int minLevel)
	{
		if (minLevel > 0)
		{
			if (material.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON || (material.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR && material.itemsubKind != 4 && material.itemsubKind != 42))
			{
				return "Lv" + minLevel;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Applies the same weapon/armor condition as GetItemLevelText and returns a string-table
	/// prefix followed by the item's own itemLv.
	/// </summary>
	private string GetItemRankText(ItemElement material)
	{
		if (material.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON || (material.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR && material.itemsubKind != 4 && material.itemsubKind != 42))
		{
			return StringTable.GetStringTable(StringTable.TableData.ID_COMMON_TEXT_31984) + material.itemLv;
		}
		return string.Empty;
	}

	/// <summary>
	/// Fills the tally at materialIndex from the inventory entries the manager returns for this
	/// item number and level.
	/// </summary>
	private void MaterialInfoGet(ItemElement ele, int materialIndex)
	{
		InventoryListResponsePacket.Bag[] materialItems = global::CreateWindowManager.m_inst.GetMaterialItems(ele.itemNo, this.m_recipe.createMaterialInfos[materialIndex].item_level, false, true);
		for (int index = 0; index < materialItems.Length; index++)
		{
			// Stackable items add whole stacks until the running total reaches MATERIAL_MAX_NUM.
			if (this.MaterialItemizes[materialIndex].allNum >= this.MATERIAL_MAX_NUM)
			{
				break;
			}
			// Weapons and armor are unique items: an item already claimed by any tally, including
			// an earlier material's, is skipped, and the candidate is swapped for the preferred
			// free item.
			if (ele.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON || ele.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
			{
				if (this.IsUsedMaterialItem(materialItems[index].itemUniqueNo))
				{
					continue;
				}
				materialItems[index] = this.GetMinLevelItem(ele.itemKind, materialItems[index], materialItems);
			}
			int count = materialItems[index].itemCount;
			if (this.MaterialItemizes[materialIndex].allNum + count > this.MATERIAL_MAX_NUM)
			{
				// Clips the last stack to the cap: with 990 already counted and a stack of 20, the
				// count becomes 20 - 11 = 9, giving exactly 999.
				count -= this.MaterialItemizes[materialIndex].allNum + count - this.MATERIAL_MAX_NUM;
			}
			CreateItemDetailWindow.MaterialInfo item = new CreateItemDetailWindow.MaterialInfo(count, materialItems[index].itemUniqueNo);
			this.MaterialItemizes[materialIndex].materialInfos.Add(item);
			this.MaterialItemizes[materialIndex].allNum += count;
			if (ele.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON || ele.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
			{
				// For weapons and armor only one unique item is recorded, but the shown total
				// becomes the number of matching inventory entries, and the scan stops. If every
				// entry is already claimed, nothing is recorded and allNum stays 0.
				this.MaterialItemizes[materialIndex].allNum = materialItems.Length;
				break;
			}
		}
		this.MaterialItemizes[materialIndex].materialItemElement = ele;
	}

	/// <summary>
	/// Shows or hides every child of this window, with their descendants.
	/// </summary>
	private void WindowOnOff(bool enable)
	{
		for (int i = 0; i < base.transform.childCount; i++)
		{
			GameObject gameObject = base.transform.GetChild(i).gameObject;
			CommonUtilBase.SetActiveRecursively(gameObject, enable);
		}
	}

	/// <summary>
	/// Reports per material whether the player has a weapon or armor to choose beyond the automatic
	/// pick. It first reserves, for each such material, the unclaimed item with the lowest upgrade
	/// count, where ties keep the earlier item. It then flags any material that still has an
	/// unreserved candidate.
	/// </summary>
	private bool isMaterialSelect(out bool[] flags)
	{
		flags = new bool[this.materials.Length];
		bool result = false;
		long[] usedIds = new long[this.materials.Length];
		// When the create type is not SKILL, this flag is passed to the manager's material query.
		bool notSkill = CreateWindowManager.m_inst.createType != CreateWindowManager.CreateType.SKILL;
		for (int i = 0; i < this.materials.Length; i++)
		{
			if (this.materials[i].itemKind == (byte)ItemElementBase.NewItemKind.WEAPON || this.materials[i].itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
			{
				long selectedId = 0L;
				InventoryListResponsePacket.Bag[] materialItems = global::CreateWindowManager.m_inst.GetMaterialItems(this.materials[i].itemNo, this.m_recipe.createMaterialInfos[i].item_level, notSkill, false);
				if (this.materials[i].itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
				{
					ItemInfoWeaponResponsePacket[] weaponInfos = new ItemInfoWeaponResponsePacket[materialItems.Length];
					for (int j = 0; j < materialItems.Length; j++)
					{
						weaponInfos[j] = global::CreateWindowManager.m_inst.GetWeaponUniqueInfo(materialItems[j].itemUniqueNo);
					}
					int? minUpgrade = null;
					foreach (ItemInfoWeaponResponsePacket itemInfoWeaponResponsePacket in weaponInfos)
					{
						if (!this.IsUsedItem(usedIds, itemInfoWeaponResponsePacket.inUniqueNo))
						{
							if (minUpgrade == null || minUpgrade.Value > itemInfoWeaponResponsePacket.inUpgradeCount)
							{
								selectedId = itemInfoWeaponResponsePacket.inUniqueNo;
								minUpgrade = new int?(itemInfoWeaponResponsePacket.inUpgradeCount);
							}
						}
					}
					if (minUpgrade == null || selectedId <= 0L)
					{
						continue;
					}
				}
				else if (this.materials[i].itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
				{
					ItemInfoClothingResponsePacket[] armorInfos = new ItemInfoClothingResponsePacket[materialItems.Length];
					for (int l = 0; l < materialItems.Length; l++)
					{
						armorInfos[l] = global::CreateWindowManager.m_inst.GetArmorUniqueInfo(materialItems[l].itemUniqueNo);
					}
					int? minArmorUpgrade = null;
					foreach (ItemInfoClothingResponsePacket itemInfoClothingResponsePacket in armorInfos)
					{
						if (!this.IsUsedItem(usedIds, itemInfoClothingResponsePacket.inUniqueNo))
						{
							if (minArmorUpgrade == null || minArmorUpgrade.Value > itemInfoClothingResponsePacket.inUpgradeCount)
							{
								selectedId = itemInfoClothingResponsePacket.inUniqueNo;
								minArmorUpgrade = new int?(itemInfoClothingResponsePacket.inUpgradeCount);
							}
						}
					}
					if (minArmorUpgrade == null || selectedId <= 0L)
					{
						continue;
					}
				}
				// usedIds[i] stays 0 when no candidate was found, and IsUsedItem ignores such
				// slots.
				usedIds[i] = selectedId;
			}
		}
		// Because this material's own reservation is in usedIds, at least one free entry means
		// there is a choice beyond the reserved item.
		for (int n = 0; n < this.materials.Length; n++)
		{
			if (this.materials[n].itemKind == (byte)ItemElementBase.NewItemKind.WEAPON || this.materials[n].itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
			{
				int freeCount = 0;
				InventoryListResponsePacket.Bag[] materialItems2 = global::CreateWindowManager.m_inst.GetMaterialItems(this.materials[n].itemNo, this.m_recipe.createMaterialInfos[n].item_level, notSkill, false);
				foreach (InventoryListResponsePacket.Bag bag in materialItems2)
				{
					if (!this.IsUsedItem(usedIds, bag.itemUniqueNo))
					{
						freeCount++;
					}
				}
				if (0 < freeCount)
				{
					flags[n] = true;
					result = true;
					// Resets the first recorded item so the select window starts with no item
					// chosen; this expects MaterialInfoGet to have recorded an entry for this
					// material.
					this.MaterialItemizes[n].materialInfos[0] = new CreateItemDetailWindow.MaterialInfo(0, 0L);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Linear scan of the reservation array; non-positive ids mark empty slots and never match.
	/// </summary>
	private bool IsUsedItem(long[] ids, long in_id)
	{
		foreach (long id in ids)
		{
			if (id <= 0L)
			{
				continue;
			}
			if (id == in_id)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Picks, among bags not already claimed by a tally, the one with the lowest upgrade count,
	/// starting from in_bag. A candidate also replaces an equipped current choice when the
	/// candidate is not equipped, even at a higher upgrade. For example, an equipped +0 item gives
	/// way to an unequipped +3 one, and +3 becomes the bar for the rest.
	/// </summary>
	private InventoryListResponsePacket.Bag GetMinLevelItem(byte itemKind, InventoryListResponsePacket.Bag in_bag, InventoryListResponsePacket.Bag[] bags)
	{
		InventoryListResponsePacket.Bag result = in_bag;
		int minUpgrade = 0;
		if (itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
		{
			minUpgrade = global::CreateWindowManager.m_inst.GetWeaponUniqueInfo(in_bag.itemUniqueNo).inUpgradeCount;
		}
		else if (itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
		{
			minUpgrade = global::CreateWindowManager.m_inst.GetArmorUniqueInfo(in_bag.itemUniqueNo).inUpgradeCount;
		}
		if (bags.Length > 1)
		{
			CreateWindowManager manager = global::CreateWindowManager.m_inst;
			foreach (InventoryListResponsePacket.Bag bag in bags)
			{
				if (bag.itemUniqueNo != in_bag.itemUniqueNo)
				{
					if (!this.IsUsedMaterialItem(bag.itemUniqueNo))
					{
						int upgrade = 0;
						if (itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
						{
							upgrade = global::CreateWindowManager.m_inst.GetWeaponUniqueInfo(bag.itemUniqueNo).inUpgradeCount;
						}
						else if (itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
						{
							upgrade = global::CreateWindowManager.m_inst.GetArmorUniqueInfo(bag.itemUniqueNo).inUpgradeCount;
						}
						if (minUpgrade > upgrade || (manager.IsEquip(result.itemUniqueNo) && !manager.IsEquip(bag.itemUniqueNo)))
						{
							minUpgrade = upgrade;
							result = bag;
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// True when any material's tally has already recorded this unique item.
	/// </summary>
	private bool IsUsedMaterialItem(long itemUniqueNo)
	{
		foreach (CreateItemDetailWindow.MaterialItemize materialItemize in this.MaterialItemizes)
		{
			if (materialItemize.IsUsed(itemUniqueNo))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Coroutine run when creation is requested. When it refuses, it shows an OK window and the
	/// callback gets false once that window closes. When it proceeds, it opens the next window and
	/// reports true at once, without waiting for that window.
	/// </summary>
	public IEnumerator CreateCheckExec(Action<bool> result)
	{
		if (!this.m_create_ok_Flag)
		{
			OkWindowExec.Create(delegate(bool res)
			{
				result(false);
			}, StringTable.GetStringTable(StringTable.TableData.ID_ERROR_WORD_03019), StringTable.GetStringTable(StringTable.TableData.ID_ERROR_WORD_03031));
			yield break;
		}
		bool hasEquipped = false;
		// Only materials whose item definition is equip-type are checked; a recorded item that is
		// currently equipped blocks creation.
		foreach (CreateItemDetailWindow.MaterialItemize materialItemize in this.MaterialItemizes)
		{
			if (materialItemize.materialItemElement.isEquipItem)
			{
				CreateItemDetailWindow.MaterialInfo materialInfo = materialItemize.materialInfos.Find((CreateItemDetailWindow.MaterialInfo arg) => CreateWindowManager.m_inst.IsEquip(arg.uniqueID));
				if (materialInfo.uniqueID != 0L)
				{
					hasEquipped = true;
				}
			}
		}
		if (hasEquipped)
		{
			OkWindowExec.Create(delegate(bool res)
			{
				result(false);
			}, StringTable.GetStringTable(StringTable.TableData.ID_ERROR_WORD_03019), StringTable.GetStringTable(StringTable.TableData.ID_ERROR_WORD_03176));
			yield break;
		}
		bool[] selectFlags;
		// When some weapon or armor can be chosen, the select window gets the per-material flags;
		// otherwise the tallies go straight to the check window.
		if (this.isMaterialSelect(out selectFlags))
		{
			CreateSkillMaterialSelectWindow.Create(delegate(GameConstants.WindowResult res)
			{
				// Back returns to this window and the select window; any other result closes the
				// select window.
				if (res == GameConstants.WindowResult.Back)
				{
					base.gameObject.SetActive(true);
					this.selectWindow.gameObject.SetActive(true);
				}
				else
				{
					this.selectWindow.CloseExec(GameConstants.WindowResult.Close);
				}
			}, this.m_recipe, this.MaterialItemizes, this.productItemElements, selectFlags);
		}
		else
		{
			CreateSkillCheckWindow.Create(delegate(GameConstants.WindowResult res)
			{
				if (res == GameConstants.WindowResult.Back)
				{
					base.gameObject.SetActive(true);
					this.selectWindow.gameObject.SetActive(true);
				}
				else
				{
					this.selectWindow.CloseExec(GameConstants.WindowResult.Close);
				}
			}, this.MaterialItemizes, this.m_recipe, this.productItemElements);
		}
		result(true);
		yield break;
	}

	/// <summary>
	/// The detail button hides both windows while the product detail window is open, and that
	/// window's callback re-shows them whatever the result.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		string name = component.name;
		if (name != null)
		{
			if (name == "DetailButton")
			{
				this.selectWindow.gameObject.SetActive(false);
				base.gameObject.SetActive(false);
				SkillProductItemDetailWindow.Create(delegate(GameConstants.WindowResult res)
				{
					base.gameObject.SetActive(true);
					this.selectWindow.gameObject.SetActive(true);
				}, this.productItemElements, this.m_recipe.recipe_name);
			}
		}
	}

	/// <summary>
	/// Returns the two detail windows and the parent of the product caption label.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		return new List<GameObject>
		{
			this.ProductDetailWindow,
			this.MaterialDetailWindow,
			this.ProductDetailLabel.transform.parent.gameObject
		};
	}
}
