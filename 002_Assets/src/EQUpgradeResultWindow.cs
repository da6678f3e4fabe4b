/*
 * Fills and runs the result window shown after an equipment upgrade, listing the item's level,
 * experience and stats before and after. Awake binds the rank parts, sets the texts, focuses the
 * OK button and creates the two item icons. Init then reads the "before" data through the
 * manager's callback, waits for the coroutine that fetches the "after" data, and passes both to
 * SetBarInfo, which writes every label and bar. Finally Init places the level-up marker. The OK
 * button and the back key both return to the upgrade select window through the manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Serialization;
using Text = UnityEngine.UI.Text;

//------------------------------------------------------------------------------
// 機　能: 強化画面 結果ウィンドウ
//------------------------------------------------------------------------------
public class EQUpgradeResultWindow : UiPanelControl
{
	public enum UpgradeResultKind
	{
		SUCCESS,
		FAILED
	}

	private const string FILL_SLOT_ICON = "Jewel_yellow";
	private const string EMPTY_SLOT_ICON = "Jewel_space";

	[SerializeField]
	private GameObject m_BeforeNameLabelObj;

	[SerializeField]
	private UILabel m_BeforeSlashLabel;

	[SerializeField]
	private UIGrid m_BeforeRankRoot;

	[SerializeField]
	private UISprite m_BeforeElementIcon;

	[SerializeField]
	private GameObject m_AfterNameLabelObj;

	[SerializeField]
	private UILabel m_AfterSlashLabel;

	[SerializeField]
	private UIGrid m_AfterRankRoot;

	[SerializeField]
	private UISprite m_AfterElementIcon;

	[SerializeField]
	private GameObject m_OKButtonObj;

	[SerializeField]
	private GameObject m_MessageLabel;

	[SerializeField]
	private GameObject m_TitleLabel;

	[SerializeField]
	private UILabel m_TitleLabelCom;

	[SerializeField]
	private UILabel m_MsgLabel;

	[SerializeField]
	private UILabel m_ButtonLabel;

	[SerializeField]
	private UILabel m_LvUpLabel;

	[SerializeField]
	private UISprite m_LvUpIcon;

	[SerializeField]
	private UILabel m_BeforeNameLabel;

	[SerializeField]
	private UILabel m_BeforeParamLabel;

	[SerializeField]
	private UISlider m_BeforeExpBar;

	[SerializeField]
	private UILabel m_AfterNameLabel;

	[SerializeField]
	private UILabel m_AfterParamLabel;

	[SerializeField]
	private UISlider m_AfterExpBar;

	[SerializeField]
	private Transform beforeItemIconRoot;

	[SerializeField]
	private Transform afterItemIconRoot;

	/// <summary>
	/// Awake calls into both parts objects directly, so they must be assigned before Awake runs.
	/// </summary>
	protected ItemBarCommonParts m_commonParts_after;

	protected ItemBarCommonParts m_commonParts_before;

	/// <summary>
	/// Created in Awake and used by SetBarInfo, so Init must run after Awake.
	/// </summary>
	private ItemIcon beforeItemIcon;
	private ItemIcon afterItemIcon;

	//------------------------------------------------------------------
	// 機　能：Awake
	// 引　数：なし
	// 戻り値：なし
	protected override void Awake()
	{
		base.Awake();
		// Hands each parts helper its rank grid and slash label; SetElementIcon later fills them
		// through SetInfoEx.
		m_commonParts_before.GetRankIcon(m_BeforeRankRoot, m_BeforeSlashLabel);
		m_commonParts_after.GetRankIcon(m_AfterRankRoot, m_AfterSlashLabel);
		// Sets the success message text here, but Init overwrites m_MsgLabel with a string-table
		// message.
		SetText();
		SetFocus();
		beforeItemIcon = ItemIcon.Create(beforeItemIconRoot);
		afterItemIcon = ItemIcon.Create(afterItemIconRoot);
	}


	//------------------------------------------------------------------
	// 機　能：フォーカスを当てる
	// 引　数：なし
	// 戻り値：なし
	private void SetFocus()
	{
		var list = new List<GameObject>();
		list.Add(m_OKButtonObj);
		// The OK button is the only focus target, in cursor mode, scoped to this window.
		UIFocusableComponent.CreateAndSetFocus(list.ToArray(),
			   UIFocusableComponent.OperationMode.Cursor, gameObject);
	}

	//------------------------------------------------------------------
	// 機　能：テキスト設定
	// 引　数：なし
	// 戻り値：なし
	private void SetText()
	{
		var win = EQUpgradeWindowManager.inst;
		m_TitleLabelCom.text = win.GetText(EQUpgradeWindowManager.TEXT_KEY.SUCCESS_TITLE);
		m_MsgLabel.text = win.GetText(EQUpgradeWindowManager.TEXT_KEY.SUCCESS_MSG);
		m_ButtonLabel.text = win.GetText(EQUpgradeWindowManager.TEXT_KEY.OK);
	}

	//------------------------------------------------------------------
	// 機　能：初期化
	// 引　数：isGreatSccess  大成功かどうか
	// 戻り値：なし
	public IEnumerator Init(bool isGreatSccess)
	{
		// Picks the great-success or normal-success message from the flag.
		m_MsgLabel.text = StringTable.GetStringTable(isGreatSccess ? StringTable.TableData.EQUIP_UPGRADE_GREAT_SUCCESS_MSG : StringTable.TableData.EQUIP_UPGRADE_SUCCESS_MSG);

		var beforeInfo = GetBeforeUpgItemInfo();
		EQUpgradeCheckWindow.EQItemInfo afterInfo = new EQUpgradeCheckWindow.EQItemInfo();
		// afterInfo keeps its default value until the callback runs. When Init is run as a
		// coroutine, this yield waits for the fetch to finish before SetBarInfo reads afterInfo.
		yield return GetAfterUpgItemInfo(arg1 =>
		{
			afterInfo = arg1;
		});
		SetBarInfo(beforeInfo, afterInfo);

		// A level-up is any change in the upgrade count. It shows the marker and moves it just
		// past the first line of the after label.
		if (beforeInfo.upgCnt != afterInfo.upgCnt)
		{
			m_LvUpLabel.enabled = true;
			m_LvUpIcon.enabled = true;
			int fontSize = m_AfterParamLabel.font.size + 2;
			string txt = m_AfterParamLabel.text;
			// Only the first line, "LvN(P%)", is measured; the stat lines below it are cut off.
			if (txt.IndexOf("\n") > 0)
			{
				txt = txt.Substring(0, txt.IndexOf("\n"));
			}
			// Removes bracketed color tags such as [FFFF00] and [-], so only visible characters
			// are counted.
			txt = Regex.Replace(txt, @"\[.+?\]", string.Empty);
			int cnt = txt.Length;
			int offsetX = -130;
			int mergin = fontSize / 2;
			// x = -130 + characters × (font size + 2) + half of that size. Example: "Lv12(35%)" is
			// 9 characters; with font size 20 this gives -130 + 9×22 + 11 = 79.
			m_LvUpIcon.transform.localPosition = new Vector3(offsetX + cnt * fontSize + mergin, m_LvUpIcon.transform.localPosition.y, m_LvUpIcon.transform.localPosition.z);
		}
		else
		{
			m_LvUpLabel.enabled = false;
			m_LvUpIcon.enabled = false;
		}
		yield break;
	}
	//------------------------------------------------------------------
	// 機　能：押下イベント　子オブジェクト用
	// 引　数：GameObject  押されたGameObject
	// 戻り値：なし
	public override void OnChildClick(GameObject component)
	{
		// Buttons are told apart by GameObject name; any name other than "OKButton" is ignored.
		switch (component.name)
		{
			// OKボタンが押されたら強化選択画面に戻る
			case "OKButton":
				EQUpgradeWindowManager.inst.ChangeUpgradeSelectWindow(true, true);
				break;
		}
	}

	//------------------------------------------------------------------
	// 機　能：Backキー押下
	public override void OnBackKey()
	{
		EQUpgradeWindowManager.inst.ChangeUpgradeSelectWindow(true, true);
	}

	/// <summary>
	/// Builds the pre-upgrade snapshot from the packets the manager hands to the callback. The
	/// method reads them right after the call, so it depends on that callback running before
	/// GetupgradeTargetUniqueInfo returns.
	/// </summary>
	public EQUpgradeCheckWindow.EQItemInfo GetBeforeUpgItemInfo()
	{
		var info = new EQUpgradeCheckWindow.EQItemInfo();
		var mane = EQUpgradeWindowManager.inst;
		ItemInfoWeaponResponsePacket wepInfo = null;
		ItemInfoClothingResponsePacket clothInfo = null;
		InventoryListResponsePacket.Bag item = new InventoryListResponsePacket.Bag();
		item = mane.upgradeTargetItem;
		mane.GetupgradeTargetUniqueInfo((weapon, cloth) =>
		{
			wepInfo = weapon;
			clothInfo = cloth;
		});

		info.itemNo = item.itemNo;
		// A missing weapon packet sends the item down the clothing path.
		if (wepInfo != null)
		{
			// This overload takes the packet and reports only the display name and element icon
			// path through its callback.
			CommonUtil.GetWeaponUniqueInfo(item, wepInfo, arg1 =>
			{
				info.name = arg1.nameWithType;
				info.elementIconPath = arg1.ElementIconPath;
			});
			info.itemUID = wepInfo.inUniqueNo;
			info.maxATK = wepInfo.inMaxATK;
			info.minATK = wepInfo.inMinATK;
			info.maxMATK = wepInfo.inMaxMATK;
			info.minMATK = wepInfo.inMinMATK;
			info.exp = wepInfo.Exp;
			info.upgCnt = wepInfo.inUpgradeCount;
			info.slotItemNo = wepInfo.slot_item_no;
			info.slotCnt = wepInfo.slot_cnt;
			info.slotCap = wepInfo.slot_cap;
			info.attr = wepInfo.element_no;
			info.arousal_count = item.arousal_count;
			info.additional_status_array = item.additional_status_array;
			info.raceType = (byte)item.monster_type;
		}
		else
		{
			CommonUtil.GetClothUniqueInfo(item, clothInfo, arg1 =>
			{
				info.name = arg1.nameWithType;
				info.elementIconPath = arg1.ElementIconPath;
			});
			info.itemUID = clothInfo.inUniqueNo;
			info.DEF = clothInfo.inDEF;
			info.MDEF = clothInfo.inMDEF;
			info.exp = clothInfo.Exp;
			info.upgCnt = clothInfo.inUpgradeCount;
			info.slotItemNo = clothInfo.slot_item_no;
			info.slotCnt = clothInfo.slot_cnt;
			info.slotCap = clothInfo.slot_cap;
			info.attr = clothInfo.element_no;
			info.arousal_count = item.arousal_count;
			info.additional_status_array = item.additional_status_array;
			info.raceType = (byte)item.monster_type;
		}
		return info;
	}

	/// <summary>
	/// Coroutine that fetches the current item data after the upgrade. It returns the result
	/// through ret, because an iterator cannot return a value.
	/// </summary>
	public IEnumerator GetAfterUpgItemInfo(Action<EQUpgradeCheckWindow.EQItemInfo> ret)
	{
		var info = new EQUpgradeCheckWindow.EQItemInfo();
		var mane = EQUpgradeWindowManager.inst;
		ItemInfoWeaponResponsePacket wep = null;
		ItemInfoClothingResponsePacket cloth = null;
		InventoryListResponsePacket.Bag item = new InventoryListResponsePacket.Bag();
		item = mane.upgradeTargetItem;

		// Weapons and non-accessory armor each fetch their own packet type; the callback stores
		// the packet along with the name and icon path.
		if (item.itemElement.isWeapon)
		{
			yield return CommonUtil.GetWeaponUniqueInfo(item, arg1 =>
			{
				wep = arg1.wepPacket;
				info.name = arg1.nameWithType;
				info.elementIconPath = arg1.ElementIconPath;
			});

		}
		else if (item.itemElement.isArmor && !item.itemElement.isAccessory)
		{
			yield return CommonUtil.GetClothUniqueInfo(item, arg1 =>
			{
				cloth = arg1.clothPacket;
				info.name = arg1.nameWithType;
				info.elementIconPath = arg1.ElementIconPath;
			});

		}

		info.itemNo = item.itemNo;
		// A weapon packet fills the attack fields; otherwise the clothing packet fills the defense
		// fields.
		if (wep != null)
		{
			info.itemUID = wep.inUniqueNo;
			info.maxATK = wep.inMaxATK;
			info.minATK = wep.inMinATK;
			info.maxMATK = wep.inMaxMATK;
			info.minMATK = wep.inMinMATK;
			info.exp = wep.Exp;
			info.upgCnt = wep.inUpgradeCount;
			info.slotItemNo = wep.slot_item_no;
			info.slotCnt = wep.slot_cnt;
			info.slotCap = wep.slot_cap;
			info.attr = wep.element_no;
			info.arousal_count = item.arousal_count;
			info.additional_status_array = item.additional_status_array;
			info.raceType = (byte)item.monster_type;
		}
		else
		{
			info.itemUID = cloth.inUniqueNo;
			info.DEF = cloth.inDEF;
			info.MDEF = cloth.inMDEF;
			info.exp = cloth.Exp;
			info.upgCnt = cloth.inUpgradeCount;
			info.slotItemNo = cloth.slot_item_no;
			info.slotCnt = cloth.slot_cnt;
			info.slotCap = cloth.slot_cap;
			info.attr = cloth.element_no;
			info.arousal_count = item.arousal_count;
			info.additional_status_array = item.additional_status_array;
			info.raceType = (byte)item.monster_type;
		}

		ret(info);
	}

	private void SetBarInfo(EQUpgradeCheckWindow.EQItemInfo beforeInfo, EQUpgradeCheckWindow.EQItemInfo afterInfo)
	{
		ItemElement beforeElement = GlobalResources.instance.itemData.find(beforeInfo.itemNo);
		ItemElement afterElement = GlobalResources.instance.itemData.find(afterInfo.itemNo);

		m_BeforeNameLabel.text = beforeInfo.name;
		m_AfterNameLabel.text = afterInfo.name;

		// Items flagged as in a case show the "crysta" sprite on both icons instead of their item
		// art.
		var isCrysta = EQUpgradeWindowManager.inst.isTargetInCase;
		if (isCrysta)
		{
			beforeItemIcon.SetIcon("crysta");
			afterItemIcon.SetIcon("crysta");
		}
		else
		{
			beforeItemIcon.SetItemInfo(beforeElement);
			afterItemIcon.SetItemInfo(afterElement);
		}

		SetElementIcon(beforeInfo, m_BeforeElementIcon, m_commonParts_before);
		SetElementIcon(afterInfo, m_AfterElementIcon, m_commonParts_after);


		int beforeExp = GetExpPercent(beforeInfo);
		int afterExp = GetExpPercent(afterInfo);
		// The exp bars take the percent divided by PERCENTAGE_100, giving a slider fraction.
		m_BeforeExpBar.sliderValue = beforeExp / (float)GameConstants.PERCENTAGE_100;
		m_AfterExpBar.sliderValue = afterExp / (float)GameConstants.PERCENTAGE_100;

		m_BeforeParamLabel.text = "Lv" + beforeInfo.upgCnt;
		// When the level rose, the new level is wrapped in yellow [FFFF00]…[-] tags.
		m_AfterParamLabel.text = (beforeInfo.upgCnt < afterInfo.upgCnt ? "Lv[FFFF00]" + afterInfo.upgCnt + "[-]" : "Lv" + afterInfo.upgCnt);
		m_BeforeParamLabel.text += "(" + beforeExp + "%)\n";
		// The exp percent is highlighted when the level rose or the percent grew. Example: Lv3
		// (80%) to Lv3 (95%) gives "Lv3([FFFF00]95[-]%)".
		m_AfterParamLabel.text += (beforeInfo.upgCnt < afterInfo.upgCnt || beforeExp < afterExp ? "([FFFF00]" + afterExp + "[-]%)\n" : "(" + afterExp + "%)\n");

		// The before side gets no comparison, so its stats are never highlighted.
		m_BeforeParamLabel.text += GetParamText(beforeInfo, null);
		m_AfterParamLabel.text += GetParamText(afterInfo, beforeInfo);
	}

	private void SetElementIcon(EQUpgradeCheckWindow.EQItemInfo info, UISprite elementIcon, ItemBarCommonParts commonparts)
	{
		// An empty icon path hides the element sprite instead of leaving the previous one showing.
		if (info.elementIconPath != string.Empty)
		{
			elementIcon.enabled = true;
			elementIcon.spriteName = info.elementIconPath;
		}
		else
			elementIcon.enabled = false;
		commonparts.SetInfoEx(info.ToFullItem(), info.raceType);
	}

	/// <summary>
	/// Turns stored exp into progress toward the next level, using the level table. The result
	/// stays 0 when either table row is missing.
	/// </summary>
	private int GetExpPercent(EQUpgradeCheckWindow.EQItemInfo info)
	{
		var ret = 0;
		ItemLevelElement nextLvExp = GlobalResources.instance.itemLevelData.find(info.upgCnt + 1);
		ItemLevelElement currLvExp = GlobalResources.instance.itemLevelData.find(info.upgCnt);
		ItemElement itemData = GlobalResources.instance.itemData.find(info.itemNo);

		if (currLvExp != null && nextLvExp != null)
		{
			// The exp needed for this level is the table value at upgCnt+1 minus the value at
			// upgCnt.
			int exp_diff = nextLvExp.exp - currLvExp.exp;
			// Each awakening multiplies the needed exp by 1.2, and the result is truncated to an
			// int. Example: a difference of 200 with one awakening needs 240, so 120 exp gives 50
			// when PERCENTAGE_100 is 100.
			if (info.arousal_count != null && info.arousal_count > 0) {
				exp_diff = (int)(exp_diff * Mathf.Pow(1.2f, (float)info.arousal_count));
			}
			ret = Mathf.FloorToInt((((float)info.exp) / exp_diff) * GameConstants.PERCENTAGE_100);
		}

		// For Astra items at their max upgrade level, the bar shows stock exp from a separate
		// table instead.
		if (info.upgCnt >= itemData.upgMaxLv && itemData.isAstra)
		{
			ret = GlobalResources.instance.itemAstraStockExpData.GetStockExpPercent(itemData.itemLv, info.exp);
		}

		return ret;
	}

	/// <summary>
	/// Builds the stat lines. A stat is printed only when it is nonzero, and with compareInfo a
	/// value is colored yellow when it is higher than before.
	/// </summary>
	private string GetParamText(EQUpgradeCheckWindow.EQItemInfo info, EQUpgradeCheckWindow.EQItemInfo? compareInfo = null)
	{
		string ret = string.Empty;
		if (info.maxATK != 0)
		{
			int min = info.minATK;
			int max = info.maxATK;
			string atk = StringTable.GetStringTable(StringTable.TableData.CHAPTER_TWENTY_SIX_EXPLORATION_JUNK_NORMAL_0076);
			// Attack is shown as a "min～max" range, and each end is highlighted on its own.
			ret += (compareInfo != null && compareInfo.Value.minATK < info.minATK ? atk + ":[FFFF00]" + min + "[-]～" : atk + ":" + min + "～");
			ret += (compareInfo != null && compareInfo.Value.maxATK < info.maxATK ? "[FFFF00]" + max + "[-]\n" : max + "\n");

		}
		if (info.maxMATK != 0)
		{
			int min = info.minMATK;
			int max = info.maxMATK;
			string matk = StringTable.GetStringTable(StringTable.TableData.CHAPTER_TWENTY_SIX_EXPLORATION_JUNK_NORMAL_0077);
			ret += (compareInfo != null && compareInfo.Value.minMATK < info.minMATK ? matk + ":[FFFF00]" + min + "[-]～" : matk + ":" + min + "～");
			ret += (compareInfo != null && compareInfo.Value.maxMATK < info.maxMATK ? "[FFFF00] " + max + "[-]\n" : max + "\n");
		}
		// Defense and magic defense are single values, one per line.
		if (info.DEF != 0)
		{
			int def = info.DEF;
			string _def = StringTable.GetStringTable(StringTable.TableData.CHAPTER_TWENTY_SIX_EXPLORATION_JUNK_NORMAL_0078);
			ret += (compareInfo != null && compareInfo.Value.DEF < info.DEF ? _def + ":[FFFF00]" + def + "[-]\n" : _def + ":" + def + "\n");
		}
		if (info.MDEF != 0)
		{
			int mdef = info.MDEF;
			string _mdef = StringTable.GetStringTable(StringTable.TableData.CHAPTER_TWENTY_SIX_EXPLORATION_JUNK_NORMAL_0079);
			ret += (compareInfo != null && compareInfo.Value.MDEF < info.MDEF ? _mdef + ":[FFFF00]" + mdef + "[-]\n" : _mdef + ":" + mdef + "\n");
		}
		return ret;
	}
}
