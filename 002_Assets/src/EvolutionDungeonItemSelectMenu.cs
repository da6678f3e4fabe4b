/*
 * Lets the player pick a dungeon-point repair item from the bag and hands the choice back to the
 * menu that opened this panel. Init builds one bar per repair item type, merging stacks of the
 * same item and selecting the first bar, whose icon, name and description fill the detail side.
 * The caller is found by checking the evolution dungeon, quest detail, challenge dungeon and tech
 * battle managers in turn; the bag list and the return call both go to the first one present. OK
 * returns the selection, after a confirmation if the item is locked, while Back returns null or a
 * default entry.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EvolutionDungeonItemSelectMenu : UiPanelControl
{
	private bool m_isBackKey;

	/// <summary>
	/// Passed on unchanged to the caller's return method on both OK and Back.
	/// </summary>
	private bool m_isMsg;

	/// <summary>
	/// Rebuilt by CreateBar and cleared before the panel hands control back; GetFocusObjList reads
	/// it, so the focus list only contains bars after Init.
	/// </summary>
	private List<EvolutionDungeonItemBar> m_ItemBarList;	// 生成したアイテムバーのリスト

	/// <summary>
	/// Null after Init until CreateBar selects the first bar; ClickRepairItemBar and ClickOKButton
	/// use it as already set.
	/// </summary>
	private EvolutionDungeonItemBar m_NowSelectBar;			// 現在選択しているアイテムバー

	[SerializeField]
	private ScrollBarPanel m_ScrollBarPannel;	// 設定をするスクロールバーを持つパネル

	[SerializeField]
	private UILabel m_DescLabel;				// 補修アイテム説明文ラベル

	[SerializeField]
	private UILabel m_LeftTitleLabel;			// 中央画面中段テキストラベル

	[SerializeField]
	private UILabel m_RightTitleLabel;			// 右画面中段テキストラベル

	[SerializeField]
	private UILabel m_BackButtonLabel;			// 中央画面下段「戻る」ボタンテキストラベル

	[SerializeField]
	private UILabel m_SelectButtonLabel;		// 中央画面下段「解除」ボタンテキストラベル

	[SerializeField]
	private UILabel m_ItemNameLabel;			// 補修アイテム名テキストラベル

	[SerializeField]
	private UISprite m_IconSprite;				// 選択された補修アイテムのアイコンスプライト

	[SerializeField]
	private UISprite m_IconWaku;				// 選択された補修アイテムのアイコン枠スプライト

	private UIFocusableComponent m_FocusCom;

	protected override void Awake()
	{
		base.Awake();
		m_isBackKey = true;
		m_ItemBarList = new List<EvolutionDungeonItemBar>();
		SetText();
		// Runs while the bar list is still empty, so at this point focus covers only the buttons
		// and the drag area; Init adds the bars later.
		SetFocus();
	}

	/// <summary>
	/// テキストの設定
	/// </summary>
	private void SetText()
	{
		m_SelectButtonLabel.text = StringTable.GetStringTable(1665u);
		m_LeftTitleLabel.text = StringTable.GetStringTable(2310u);
		m_BackButtonLabel.text = StringTable.GetStringTable(3014u);
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Init(bool isMsg)
	{
		m_isMsg = isMsg;
		// Cleared so that CreateBar auto-selects the first bar it creates.
		m_NowSelectBar = null;
		CreateBar();
		// Must follow CreateBar so that the new bars are among the focus targets.
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	/// <summary>
	/// バーの生成.
	/// </summary>
	private void CreateBar()
	{
		// 補修が可能なアイテム情報取得
		List<int> DpRepairList = new List<int>();
		// The first value of each constant entry is an item number in text form; entries whose
		// first value is null are skipped, and int.Parse throws if the text is not numeric.
		List<ConstElement> constList = GlobalResources.instance.constData.FindList(GameConstants.DUNGEON_POINT_REPAIR_ITEM);
		if (constList != null)
		{
			for (int i = 0; i < constList.Count; i++)
			{
				if (constList[i].value[0] != null)
				{
					DpRepairList.Add(int.Parse(constList[i].value[0]));
				}
			}
		}

		// アイテムを集計する
		CompactDictionary<int, InventoryListResponsePacket.Bag> bagDic = new CompactDictionary<int, InventoryListResponsePacket.Bag>();
    List<InventoryListResponsePacket.Bag> list = null;
    // The bag source follows the same manager order as the return calls in ClickBackButton and
    // ClickOKButton.
    if (EvolutionDungeonMenuManager.Instance != null)
    {
      list = EvolutionDungeonMenuManager.Instance.BagItemList;
    }
    else if (QuestDetailMenu.instance != null)
    {
      list = QuestDetailMenu.instance.BagItemList;
    }
    else if (ChallengeDungeonMenuManager.inst != null)
    {
      list = ChallengeDungeonMenuManager.inst.BagItemList;
    }
    else if (TechBattleManager.Inst != null)
    {
      list = TechBattleManager.Inst.BagItem;
    }
    foreach (InventoryListResponsePacket.Bag item in list)
		{
			// An item number listed twice in the constant table matches each stack twice, which
			// adds its count twice and later creates two bars.
			foreach (int repairItemNo in DpRepairList)
			{
				if (repairItemNo == item.itemNo)
				{
					// Stacks of the same item are merged: two stacks with counts 3 and 4 become
					// one entry with count 7. The updated entry is written back so the sum is kept
					// even if Bag is a value type.
					if (bagDic.ContainsKey(item.itemNo))
					{
						InventoryListResponsePacket.Bag bag = bagDic[item.itemNo];
						bag.itemCount += item.itemCount;
						bagDic[item.itemNo] = bag;
					}
					else
					{
						bagDic.Add(item.itemNo, item);
					}
				}
			}
		}

		// Old bars are removed before building, so calling Init again does not duplicate them.
		m_ItemBarList.Clear();
		m_ScrollBarPannel.AllBarDestroy();
		// 集計したアイテム数分バーを生成する
		foreach (InventoryListResponsePacket.Bag item in bagDic.Values)
		{
			foreach (int repairItemNo in DpRepairList)
			{
				if (repairItemNo == item.itemNo)
				{
					GameObject itemObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EvolutionDungeonMenu/EvolutionDungeonItemBar");
					EvolutionDungeonItemBar bar = itemObj.GetComponent<EvolutionDungeonItemBar>();
					m_ScrollBarPannel.AddBar(bar.gameObject, this);
					bar.Item = item;
					m_ItemBarList.Add(bar);
					// Only the first bar created is selected and shown on the detail side; its
					// description arrives later through the coroutine callback.
					if (m_NowSelectBar == null)
					{
						m_NowSelectBar = bar;
						bar.Select();
						ItemElement itemData = GlobalResources.instance.itemData.find(m_NowSelectBar.Item.itemNo);
						AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, itemData.iconPath);
						UILabel uILabel = m_RightTitleLabel;
						string jpName = itemData.jpName;
						m_ItemNameLabel.text = jpName;
						uILabel.text = jpName;
						StartCoroutine(ItemDescription.SetDescription(m_NowSelectBar.Item, 0, delegate(ItemDescription.ItemDescInfo arg1)
						{
							m_DescLabel.text = arg1.desc;
						}));
					}
				}
			}
		}

		// The scroll position is reset once all bars have been added.
		m_ScrollBarPannel.ScrollReset();
	}

	/// <summary>
	/// 子UIクリック
	/// </summary>
	/// <param name="component">クリック対象.</param>				
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case "EvolutionDungeonItemBar":
				ClickRepairItemBar(component);
				break;
			case "BackButton":
				ClickBackButton();
				break;
			case "OKButton":
				StartCoroutine(ClickOKButton());
				break;
		}

	}

	/// <summary>
	/// バックキー時の処理.
	/// </summary>
	public override void OnBackKey()
	{
		if (m_isBackKey)
		{
			ClickBackButton();
		}
	}


	/// <summary>
	/// ItemBarクリック.
	/// </summary>
	/// <param name="obj">バー<see cref="GameObject"/> </param>
	private void ClickRepairItemBar(GameObject obj)
	{
		// Deselects the old bar before selecting the new one, so only one bar is highlighted; a
		// bar is already selected whenever CreateBar made at least one.
		m_NowSelectBar.NonSelect();
		m_NowSelectBar = obj.GetComponent<EvolutionDungeonItemBar>();
		m_NowSelectBar.Select();
		ItemElement itemData = GlobalResources.instance.itemData.find(m_NowSelectBar.Item.itemNo);
		AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, itemData.iconPath);
		UILabel uILabel = m_RightTitleLabel;
		string jpName = itemData.jpName;
		m_ItemNameLabel.text = jpName;
		uILabel.text = jpName;
		StartCoroutine(ItemDescription.SetDescription(m_NowSelectBar.Item, 0, delegate(ItemDescription.ItemDescInfo arg1)
		{
			m_DescLabel.text = arg1.desc;
		}));
	}


	/// <summary>
	/// 戻るボタンクリック
	/// </summary>
	private void ClickBackButton()
	{
		m_ItemBarList.Clear();
		m_ScrollBarPannel.AllBarDestroy();
		if (EvolutionDungeonMenuManager.Instance != null)
		{
			// Back passes null here, and a default bag entry below, where OK passes the current
			// selection.
			EvolutionDungeonMenuManager.Instance.ChangeTryFailWindow(null, gameObject, m_isMsg);
		}
		else if (QuestDetailMenu.instance != null)
		{
			QuestDetailMenu.instance.ChangeDpRecoverWindow(null, m_isMsg);
		}
		else if (ChallengeDungeonMenuManager.inst != null)
		{
			ChallengeDungeonMenuManager.inst.ChangeDPReparMenu(default(InventoryListResponsePacket.Bag), m_isMsg);
		}
		else if (TechBattleManager.Inst != null)
		{
			TechBattleManager.Inst.ChangeDPReparMenu(default(InventoryListResponsePacket.Bag), m_isMsg);
		}
	}

	/// <summary>
	/// OKボタンクリック.
	/// </summary>
	/// <returns></returns>
	private IEnumerator ClickOKButton()
	{
		// Locked items need a yes/no confirmation; declining leaves the panel open with the
		// current selection.
		if (m_NowSelectBar.Item.locked)
		{
			// Defaults to true; the dialog callback overwrites it with the player's answer.
			bool isSelect = true;
			YesNoExec window = YesNoExec.Create(delegate(bool res)
			{
				isSelect = res;
			}, StringTable.GetStringTable(2996u), string.Format(StringTable.GetStringTable(2979u), m_NowSelectBar.Item.itemElement.jpName));
			// A destroyed Unity object compares as false, so this loop waits until the dialog has
			// closed.
			while (window)
			{
				yield return null;
			}
			if (!isSelect)
			{
				yield break;
			}
		}
		// The bars are cleared before the handover; the selected bar reference is still passed on
		// afterwards.
		m_ItemBarList.Clear();
		m_ScrollBarPannel.AllBarDestroy();
		if (EvolutionDungeonMenuManager.Instance != null)
		{
			// The evolution dungeon and quest menus receive the bar itself, while the challenge
			// dungeon and tech battle menus receive only its bag entry.
			EvolutionDungeonMenuManager.Instance.ChangeTryFailWindow(m_NowSelectBar, gameObject, m_isMsg);
		}
		else if (QuestDetailMenu.instance != null)
		{
			QuestDetailMenu.instance.ChangeDpRecoverWindow(m_NowSelectBar, m_isMsg);
		}
		else if (ChallengeDungeonMenuManager.inst != null)
		{
			ChallengeDungeonMenuManager.inst.ChangeDPReparMenu(m_NowSelectBar.Item, m_isMsg);
		}
		else if (TechBattleManager.Inst != null)
		{
			TechBattleManager.Inst.ChangeDPReparMenu(m_NowSelectBar.Item, m_isMsg);
		}
	}

	/// <summary>
	///フォーカス設定
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		// Links the Back and Select buttons to each other as focus neighbours, one link in each
		// direction.
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BackButtonLabel.transform.parent.gameObject, null, null, m_SelectButtonLabel.transform.parent.gameObject, null));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_SelectButtonLabel.transform.parent.gameObject, null, null, null, m_BackButtonLabel.transform.parent.gameObject));
	}

	/// <summary>
	/// フォーカスをセットするオブジェクトのリストを返す
	/// </summary>
	/// <returns>フォーカスをセットするオブジェクトのリスト</returns>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (EvolutionDungeonItemBar item in m_ItemBarList)
		{
			list.Add(item.gameObject);
		}
		list.Add(m_BackButtonLabel.transform.parent.gameObject);
		// The drag area under the details object is also a focus target, placed between the Back
		// and Select buttons in list order.
		list.Add(transform.Find("Deteil/DragObj").gameObject);
		list.Add(m_SelectButtonLabel.transform.parent.gameObject);
		return list;
	}
}
