/*
 * Fills one bar in an equipment-upgrade list with the item's name, element icon, slot icons,
 * upgrade level and progress toward the next level. SetWeaponInfo and SetClothInfo differ only in
 * which lookup supplies the display data. Both then pass the level, experience, item number and
 * arousal count to CalcExpBar, and record the item's unique number. NoEquipItem resets the bar for
 * an empty slot. Awake hides the m_Emark and item count widgets inherited from the base bar.
 */
using UnityEngine;
using UnityEngine.Serialization;
using Text = UnityEngine.UI.Text;

//------------------------------------------------------------------------------
// 機　能: アイテムバー用　部品制御クラス
//------------------------------------------------------------------------------
public class EQUpgradePartsBar : ItemBarBase
{
	[SerializeField]
	private UISlider m_ExpBar;		//	経験値バー

	[SerializeField]
	private UILabel m_PartsNameLabel;

	private EquipSite m_EquipSite;
	private long uniqueID;          // アイテムユニークID

	public string PartsName
	{
		set { m_PartsNameLabel.text = value; }
		get { return m_PartsNameLabel.text; }
	}

	public EquipSite EquipSite
	{
		set { m_EquipSite = value; }
		get { return m_EquipSite; }
	}

	//------------------------------------------------------------------
	// 機　能：プレハブからオブジェクトを作成する
	// 戻り値：作成したオブジェクトのクラス
	public static EQUpgradePartsBar Create()
	{
		return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipUpgrade/EQUpgradePartsBar").GetComponent<EQUpgradePartsBar>();
	}

	//------------------------------------------------------------------
	// 機　能：Awake関数
	protected override void Awake()
	{
		base.Awake();

		m_Emark.enabled = false;
		m_ItemCount.enabled = false;
	}

	//------------------------------------------------------------------
	// 機　能：武器情報設定
	// 引　数：item  所持アイテムパケット
	// 　　　　wepPacket 武器情報パケット
	// 戻り値：なし
	public void SetWeaponInfo(InventoryListResponsePacket.Bag item, ItemInfoWeaponResponsePacket wepPacket)
	{
		// Name and icons are set inside the callback, while the experience bar and unique number
		// are set right after this call, whenever the callback runs.
		CommonUtil.GetWeaponUniqueInfo(item, wepPacket, res =>
		{
			m_NameLabel.text = res.nameWithType;

			// An empty path hides the element icon instead of leaving an old or blank sprite
			// showing.
			if (res.ElementIconPath != string.Empty)
			{
				m_ElementIcon.enabled = true;
				m_ElementIcon.spriteName = res.ElementIconPath;
			}
			else
				m_ElementIcon.enabled = false;

			CommonParts.SetSlotIcon(res);
		});

		CalcExpBar(wepPacket.inUpgradeCount, wepPacket.Exp, item.itemNo, item.arousal_count);
		uniqueID = item.itemUniqueNo;
	}

	//------------------------------------------------------------------
	// 機　能：防具情報設定
	// 引　数：item 所持アイテムパケット
	// 　　　　clothPacket 防具情報パケット
	// 戻り値：なし
	public void SetClothInfo(InventoryListResponsePacket.Bag item, ItemInfoClothingResponsePacket clothPacket)
	{
		CommonUtil.GetClothUniqueInfo(item, clothPacket, res =>
		{
			m_NameLabel.text = res.nameWithType;

			if (res.ElementIconPath != string.Empty)
			{
				m_ElementIcon.enabled = true;
				m_ElementIcon.spriteName = res.ElementIconPath;
			}
			else
				m_ElementIcon.enabled = false;

			CommonParts.SetSlotIcon(res);
		});

		CalcExpBar(clothPacket.inUpgradeCount, clothPacket.Exp, item.itemNo, item.arousal_count);
		uniqueID = item.itemUniqueNo;
	}

	//------------------------------------------------------------------
	// 機　能：経験値バー計算
	// 引　数：upgradeCnt  強化回数
	// 　　　　exp 現在経験値
	private void CalcExpBar(int upgradeCnt, int exp, int item_no, byte? arousal_count)
	{
		// Stays 0 when either level entry is missing, so the bar shows empty unless the astra rule
		// below applies.
		var ret = 0;
		var currLvExp = GlobalResources.instance.itemLevelData.find(upgradeCnt);
		var nextLvExp = GlobalResources.instance.itemLevelData.find(upgradeCnt + 1);
		ItemElement item_element = GlobalResources.instance.itemData.find(item_no);
	
		if (currLvExp != null && nextLvExp != null)
		{
			int exp_gap = 0;   // 次の強化レベルに必要な強化ポイント
			// Each arousal multiplies the level gap by 1.2: a base gap of 1000 with arousal_count
			// 2 gives (int)(1000 * 1.44) = 1440.
			if (arousal_count != null && arousal_count > 0) {
				int baseexp = nextLvExp.exp - currLvExp.exp;
				exp_gap = (int)(baseexp * Mathf.Pow(1.2f, (float)arousal_count));
			} else {
				exp_gap = nextLvExp.exp - currLvExp.exp;
			}
			// Floored percentage: with PERCENTAGE_100 at 100, exp 720 over a gap of 1440 gives 50.
			ret = Mathf.FloorToInt((((float)exp) / exp_gap) * GameConstants.PERCENTAGE_100);
		}
		// アストラシリーズの強化経験値は上昇率から計算する
		if (item_element != null)
		{
			// For astra items at or above their max upgrade level, the stock-experience table
			// keyed by item level and exp replaces the ratio above.
			if (upgradeCnt >= item_element.upgMaxLv && item_element.isAstra)
			{
				ret = GlobalResources.instance.itemAstraStockExpData.GetStockExpPercent(item_element.itemLv, exp);
			}
		}

		// The slider takes a 0 to 1 fraction, so the percentage is divided back down.
		m_ExpBar.sliderValue = ((float)ret / GameConstants.PERCENTAGE_100);
		m_ParamLabel.text = "Lv " + upgradeCnt + "(" + ret + "%)";
	}

	//------------------------------------------------------------------
	// 機　能：未装備時の表示にする
	// 戻り値：なし
	public void NoEquipItem()
	{
		m_ParamLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAPTER_TWENTY_EIGHT_ALILA_COLONY_0022);
		m_NameLabel.text = string.Empty;
		m_ItemCount.enabled = false;
		m_ExpBar.sliderValue = 0.001f;
		CommonParts.Reset();

	}
}
