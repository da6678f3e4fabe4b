/*
 * Item bar for the upgrade screens. It shows an item's current level with its exp gauge and a
 * preview of the level reached after a given exp gain. The Set...UniInfo overrides fill in the
 * name, parameters, element icon and slot icons through a callback and keep the packet's Exp,
 * which callers read back through Exp. SetExp records the level returned by CurrentLv.
 * SetUpgradeExp walks the shared level table to compute the preview label and returns the
 * predicted level.
 */
using UnityEngine;

public class EQUpgradeDispItemBar : DispItemBarBase
{
	[SerializeField]
	private UILabel levelLabel;

	[SerializeField]
	private UILabel upgradeLevelLavel;

	[SerializeField]
	private UISprite expGageSprite;

	/// <summary>
	/// Both fields stay -1 until SetExp (currentLv) or a Set...UniInfo call (exp) assigns them.
	/// </summary>
	private int currentLv = -1;

	private int exp = -1;

	public GameObject LevelLabelObj
	{
		get
		{
			return levelLabel.gameObject;
		}
	}

	public GameObject UpgradeLevelLabelObj
	{
		get
		{
			return upgradeLevelLavel.gameObject;
		}
	}

	public int CurrentLv
	{
		get
		{
			return currentLv;
		}
	}

	public int Exp
	{
		get
		{
			return exp;
		}
	}

	private void Start()
	{
		// Hides the parameter and count labels, though both Set...UniInfo overrides still write
		// ParamLabel text.
		ParamLabel.enabled = false;
		ItemCountLabel.enabled = false;
	}

	public void SetExp(int upgradeCnt, int ratio)
	{
		currentLv = upgradeCnt;
		// ratio is a percentage. Values 3 and 45 show "Lv 3(45%)" and fill the gauge to 0.45.
		levelLabel.text = "Lv " + upgradeCnt + "(" + ratio + "%)";
		expGageSprite.fillAmount = ratio / 100f;
	}

	/// <summary>
	/// Returns the predicted level. It returns upgMaxLv for an Astra item already at its cap, and
	/// -1 when no exp is gained or the next level has no table row. exp is added to upgradeExp and
	/// treated as progress toward the next level.
	/// </summary>
	public int SetUpgradeExp(int upgradeCnt, int exp, int upgradeExp, int itemNo, byte arousal_count = 0)
	{
		if (upgradeExp <= 0)
		{
			upgradeLevelLavel.enabled = false;
			return -1;
		}
		upgradeLevelLavel.enabled = true;
		ItemElement itemElement = GlobalResources.instance.itemData.find(itemNo);
		if (itemElement != null && itemElement.upgMaxLv <= upgradeCnt && itemElement.isAstra)
		{
			// For a capped Astra item, the gain goes to stock, and the label shows the stock
			// percent of the total at the current level.
			int stockExpPercent = GlobalResources.instance.itemAstraStockExpData.GetStockExpPercent(itemElement.itemLv, exp + upgradeExp);
			upgradeLevelLavel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.UPGRADE_WINDOW_CHECK_3), upgradeCnt, stockExpPercent);
			return itemElement.upgMaxLv;
		}
		int num = exp + upgradeExp;
		int num2 = upgradeCnt + 1;
		ItemLevelElement itemLevelElement = GlobalResources.instance.itemLevelData.find(upgradeCnt);
		ItemLevelElement itemLevelElement2 = GlobalResources.instance.itemLevelData.find(num2);
		if (itemLevelElement2 == null)
		{
			upgradeLevelLavel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.UPGRADE_WINDOW_CHECK_3), upgradeCnt, 0);
			return -1;
		}
		// Each step's cost is scaled by 1.2 per arousal. With 2 arousals, a step of 100 becomes
		// 144 after truncation.
		float num3 = (arousal_count > 0) ? Mathf.Pow(1.2f, arousal_count) : 1f;
		// Example with table rows 3=100, 4=200 and 5=350, no arousal, upgradeCnt 3, exp 20 and
		// upgradeExp 130. The total is 150, and the step to 4 costs 100, leaving 50. The step to 5
		// costs 150 and is not reached, so the label shows level 4 at 33% and 4 is returned.
		while (true)
		{
			int num4 = (int)((itemLevelElement2.exp - itemLevelElement.exp) * num3);
			int num5 = num - num4;
			if (num5 <= 0)
			{
				int num6 = Mathf.FloorToInt(num / (float)num4 * 100f);
				// An exact fill, such as 100 of 100, shows the next level at 0% instead of 100%.
				if (num6 == 100)
				{
					num2++;
					num6 = 0;
				}
				upgradeLevelLavel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.UPGRADE_WINDOW_CHECK_3), num2 - 1, num6);
				return num2 - 1;
			}
			num = num5;
			num2++;
			itemLevelElement = itemLevelElement2;
			itemLevelElement2 = GlobalResources.instance.itemLevelData.find(num2);
			// The loop stops when the table runs out or the next level would pass upgMaxLv. The
			// leftover exp then stays in num.
			if (itemLevelElement2 == null || itemElement.upgMaxLv < num2)
			{
				break;
			}
		}
		int num7 = num2 - 1;
		// At the last reachable level, Astra items show leftover exp as a stock percent and other
		// items show 0%.
		if (itemElement.isAstra)
		{
			int stockExpPercent2 = GlobalResources.instance.itemAstraStockExpData.GetStockExpPercent(itemElement.itemLv, num);
			upgradeLevelLavel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.UPGRADE_WINDOW_CHECK_3), num7, stockExpPercent2);
		}
		else
		{
			upgradeLevelLavel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.UPGRADE_WINDOW_CHECK_3), num7, 0);
		}
		return num7;
	}

	public override void SetWeaponUniInfo(InventoryListResponsePacket.Bag item, ItemInfoWeaponResponsePacket wepPacket)
	{
		CommonUtil.GetWeaponUniqueInfo(item, wepPacket, delegate(CommonUtilBase.WeaponUniqueInfos arg1)
		{
			m_NameLabel.text = arg1.name;
			ParamLabel.text = arg1.param;
			// An empty icon path hides the element icon.
			if (!(arg1.ElementIconPath == string.Empty))
			{
				ElementIcon.enabled = true;
				ElementIcon.spriteName = arg1.ElementIconPath;
			}
			else
			{
				ElementIcon.enabled = false;
			}
			CommonParts.SetSlotIcon(arg1);
		}, false);
		// exp is stored right after the call, without waiting for the callback to fill the labels.
		exp = wepPacket.Exp;
	}

	public override void SetClothUniInfo(InventoryListResponsePacket.Bag item, ItemInfoClothingResponsePacket clothPacket)
	{
		CommonUtil.GetClothUniqueInfo(item, clothPacket, delegate(CommonUtilBase.ClothUniqueInfos arg1)
		{
			m_NameLabel.text = arg1.name;
			ParamLabel.text = arg1.param;
			if (!(arg1.ElementIconPath == string.Empty))
			{
				ElementIcon.enabled = true;
				ElementIcon.spriteName = arg1.ElementIconPath;
			}
			else
			{
				ElementIcon.enabled = false;
			}
			CommonParts.SetSlotIcon(arg1);
		}, false);
		exp = clothPacket.Exp;
	}

	public void SetIcon(string path)
	{
		SetItemIconPath(path);
	}
}
