/// <summary>
/// Static helpers for the crystal case feature. Three read settings from the shared constant table
/// and fall back to a fixed default when the entry is absent. One decides whether the player may
/// use the feature, and one relabels and re-icons an item bar for a crystallized item.
/// </summary>
public sealed class CrystalCaseUtil
{
	public static int GetCrystalCaseReleaseLv()
	{
		ConstElement constElement = GlobalResources.instance.constData.Find(GameConstants.CRYSTALCASE_RELEASE_LV);
		if (constElement != null)
		{
			// Only the first stored value is read; int.Parse throws if it is not an integer.
			return int.Parse(constElement.value[0]);
		}
		return 20;
	}

	public static int GetCrystalCaseLimitExtend()
	{
		ConstElement constElement = GlobalResources.instance.constData.Find(GameConstants.CRYSTALCASE_LIMIT_EXTEND_MAX);
		if (constElement != null)
		{
			return int.Parse(constElement.value[0]);
		}
		return 100;
	}

	public static int GetCrystalCaseLimitEquipLv()
	{
		ConstElement constElement = GlobalResources.instance.constData.Find(GameConstants.CRYSTALCASE_LIMIT_EQUIP_LV);
		if (constElement != null)
		{
			return int.Parse(constElement.value[0]);
		}
		return 100;
	}

	public static bool CrystalCaseEnableCheck()
	{
		if (PlayerController.inst.playerStatus.level >= GetCrystalCaseReleaseLv())
		{
			return true;
		}
		// Reincarnation alone is enough: level 5 with count 1 returns true.
		if (PlayerController.inst.playerStatus.reincarnationCount > 0)
		{
			return true;
		}
		return false;
	}

	public static void ChangeCrystallizeBar(ItemBarBase bar, CrystalCaseManager.CrystalCaseItemInfo crystalCaseItemInfo)
	{
		string value = string.Empty;
		ItemElement itemElement = GlobalResources.instance.itemData.find(crystalCaseItemInfo.Bag.Value.itemNo);
		if (itemElement != null)
		{
			value = itemElement.jpName;
		}
		// Skipped when the item is not found, leaving the label text unchanged.
		if (value != string.Empty)
		{
			string value2 = value + StringTable.GetStringTable(4510u);
			// Every occurrence of the item name in the current label gets the table string
			// appended.
			bar.NameLabel.text = bar.NameLabel.text.Replace(value, value2);
		}
		AtlasResources.inst.SetItemSpriteAtlas(bar.IconSprite, "crysta");
		// Must follow SetItemSpriteAtlas so the frame picks up the icon's new atlas.
		bar.IconWaku.atlas = bar.IconSprite.atlas;
	}
}
