/// <summary>
/// Fills one gasha lineup bar from an item record, with one implementation per bar kind for the
/// caller to pick. Each one sets the bar's element, name label, status and rarity labels, icon and
/// star icons, and tags the bar with its kind last. Use-item and avatar bars hide both status
/// labels, the rarity label and every star icon. The weapon/armor bar shows attack and magic ranges
/// and stars from the item level. The pet bar looks up a pet record and shows that pet's name,
/// rarity and rank instead of the item's.
/// </summary>
public interface CopperCoinGashaLineupBarInitializer
{
	void InitializeBar(CopperCoinGashaLineupBar bar, ItemElement ele);
}

public class CopperCoinGashaUseItemBarInitializer : CopperCoinGashaLineupBarInitializer
{
	public void InitializeBar(CopperCoinGashaLineupBar bar, ItemElement ele)
	{
		bar.element = ele;
		bar.name_label.text = ele.jpName;
		bar.status_label1.gameObject.SetActive(false);
		bar.status_label2.gameObject.SetActive(false);
		bar.rarity_label.gameObject.SetActive(false);

		bar.SetItemIcon( ele );

		foreach (var star_icon in bar.star_icon_list)
		{
			star_icon.gameObject.SetActive(false);
		}
		bar.kind = CopperCoinGashaWindow.LineupBarKind.USE_ITEM;
	}
}

public class CopperCoinGashaWeaponArmorBarInitializer : CopperCoinGashaLineupBarInitializer
{
	public void InitializeBar(CopperCoinGashaLineupBar bar, ItemElement ele)
	{
		bar.element = ele;
		bar.name_label.text = ele.jpName;
		// When both maxima are nonzero, the attack range goes in the first label and the magic
		// range in the second; for example, min 10 and max 20 give the localized attack text
		// followed by ":10~20".
		if (ele.maxATK != 0 && ele.maxMATK != 0)
		{
			bar.status_label1.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_MY_PAGE_INDEX_PARAM_ATK) + ":{0}~{1}", ele.minATK, ele.maxATK);
			bar.status_label2.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_MY_PAGE_INDEX_PARAM_MAGIC) + ":{0}~{1}", ele.minMATK, ele.maxMATK);
		}
		else
		{
			// With only one nonzero maximum, that range goes in the first label, which is hidden
			// when both maxima are zero; the second label is hidden on every path of this branch.
			if (ele.maxATK != 0)
			{
				bar.status_label1.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_MY_PAGE_INDEX_PARAM_ATK) + ":{0}~{1}", ele.minATK, ele.maxATK);
			}
			else if (ele.maxMATK != 0)
			{
				bar.status_label1.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_MY_PAGE_INDEX_PARAM_MAGIC) + ":{0}~{1}", ele.minMATK, ele.maxMATK);
			}
			else
			{
				bar.status_label1.gameObject.SetActive(false);
			}
			bar.status_label2.gameObject.SetActive(false);
		}
		bar.rarity_label.gameObject.SetActive(false);

		bar.SetItemIcon( ele );
		// Items without unique equip info pass 0 to the star display.
		bar.ShowStarIcon( ele.isEquipUniqueInfo ? ele.itemLv : 0 );
		
		bar.kind = CopperCoinGashaWindow.LineupBarKind.WAPON_ARMOR;
	}
}

public class CopperCoinGashaAvatarBarInitializer : CopperCoinGashaLineupBarInitializer
{
	public void InitializeBar(CopperCoinGashaLineupBar bar, ItemElement ele)
	{
		bar.element = ele;
		bar.name_label.text = ele.jpName;
		bar.status_label1.gameObject.SetActive(false);
		bar.status_label2.gameObject.SetActive(false);
		bar.rarity_label.gameObject.SetActive(false);

		bar.SetItemIcon( ele );

		foreach (var star_icon in bar.star_icon_list)
		{
			star_icon.gameObject.SetActive(false);
		}
		bar.kind = CopperCoinGashaWindow.LineupBarKind.AVATER;
	}
}

public class CopperCoinGashaPetBarInitializer : CopperCoinGashaLineupBarInitializer
{
	public void InitializeBar(CopperCoinGashaLineupBar bar, ItemElement ele)
	{
		bar.element = ele;
		// The name, icon and rank come from the pet record found by generalValue1, not from the
		// item itself.
		var info = GlobalResources.instance.petsData.find( ele.generalValue1 );
		bar.name_label.text = info.pet_name;
		bar.status_label1.gameObject.SetActive(false);
		bar.status_label2.gameObject.SetActive(false);
		bar.rarity_label.gameObject.SetActive(true);
		// The numeric rare value is cast to the rarity enum and shown by its member name.
		bar.rarity_label.text = ((PetsElement.PetRarity)info.rare).ToString();

		bar.SetPetIcon( info );
		bar.ShowStarIcon( info.rank );
		bar.kind = CopperCoinGashaWindow.LineupBarKind.PET;
	}
}
