/*
 * Lists every element-granting item from the master data as a bar, marks which ones the player
 * owns, and returns the chosen inventory entry through a callback. Init builds the bars and picks
 * the starting selection. SelectExec moves the highlight and asks DetailUpdate to load the
 * description, which shows a connecting dialog until the text arrives. OnChildClick ignores clicks
 * while that dialog exists. Enter returns the current selection, while back and close return the
 * selection the window was opened with.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ElementGranrItemSelectWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_LeftTitleLabel; // リスト部分の上部に表示されるタイトル

	[SerializeField]
	private UILabel m_RightTitleLabel; // 右側のウィンドウの上部に表示されるタイトル

	[SerializeField]
	private UILabel m_CloseButtonLabel;	// 戻るボタンにつくラベル
	
	[SerializeField]
	private UILabel m_EnterButtonLabel; // 決定ボタンにつくラベル
	[SerializeField]
	private GameObject m_EnterButtonObj; // 決定ボタンのオブジェ
	[SerializeField]
	private UISlicedSprite m_EnterButtonBack; // 決定ボタンの透過スプライト

	[SerializeField]
	private UILabel m_ItemNameLabel; // 右側のウィンドウの上部に表示されるアイテム名

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel; // スクロールビューに渡すための

	private List<ElementGranrUseItemBar> m_BarList; // バーリスト
	private GameObject m_BarPrefab;
	
	private ElementGranrUseItemBar m_SelectBar; // 選択しているバー
	
	[SerializeField]
	private ItemDescPanel m_ItemDescPanel; // アイテム説明
	
	[SerializeField]
	private Transform itemIconRoot;
	private ItemIcon itemIcon;

	// 変数管理

	private InventoryListResponsePacket.Bag? m_DefSelectBag;
	private InventoryListResponsePacket.Bag? m_SelectBag; // 選んだアイテム

	private ItemElement m_Element;
	
	private Action<InventoryListResponsePacket.Bag?> m_Result;

	private UIFocusableComponent m_FocusCom; // フォーカス用の

	private readonly string SELECT_METHOD_NAME = "SelectExec";
	private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);
	
	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-12.5f, -55, 0);
	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0, 0, 450, 320);

	public static ElementGranrItemSelectWindow Create(Action<InventoryListResponsePacket.Bag?> res, InventoryListResponsePacket.Bag[] in_items, InventoryListResponsePacket.Bag? in_selectItem)
	{
		var prefab = CommonApiBase.CreateUi("UI Root (2D)", "ui/ElementGranrWindow/ElementGranrItemSelectWindow").GetComponent<ElementGranrItemSelectWindow>();
		prefab.Init(res, in_items, in_selectItem);
		return prefab;
	}

	protected override void Awake()
	{
		base.Awake();

		m_BarList = new List<ElementGranrUseItemBar>();
		m_BarPrefab = (GameObject)Resources.Load("ui/ElementGranrWindow/ElementGranrUseItemBar");

		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_ITEM_SELECT_TITLE_LEFT);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_BUTTON_BACK);

		m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_ITEM_SELECT_TITLE_RIGHT);
		m_EnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_BUTTON_ENTER);

		// Clicks on scroll objects without an ElementGranrUseItemBar component are ignored.
		m_ScrollBarPanel.BarClickFunc = bar =>
			{
				var tmp = bar.GetComponent<ElementGranrUseItemBar>();
				if(tmp != null)
				{
					SelectExec(tmp);
				}
			};

		itemIcon = ItemIcon.Create(itemIconRoot);
	}

	private void Init(Action<InventoryListResponsePacket.Bag?> res, InventoryListResponsePacket.Bag[] in_items, InventoryListResponsePacket.Bag? in_selectItem)
	{
		m_Result = res;
		m_DefSelectBag = in_selectItem;
		m_SelectBag = in_selectItem;

		// Bars follow the master data, so items the player does not own still get a bar.
		var granrList = GlobalResources.instance.itemData.FindAll(item =>
			{
				return item.itemsubKind == (int)ItemElementBase.NewItemSubKind.ELEMENT_GRANR;
			}
		);

		for(int i = 0; i < granrList.Count; i++)
		{
			// バーの作成
			var bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform);
			if(bar != null)
			{
				// バーの初期化
				var tmp = bar.GetComponent<ElementGranrUseItemBar>();

				var own_item = new InventoryListResponsePacket.Bag?();
				// Takes the first inventory entry with the same itemNo. With none, own_item stays
				// null and the bar stands for an unowned item.
				int index = Array.FindIndex(in_items, item =>
					{
						return item.itemNo == granrList[i].itemNo;
					}
				);
				if(index >= 0)
				{
					own_item = in_items[index];
				}
				tmp.SetInfo(own_item, granrList[i]);
				m_BarList.Add(tmp);
				m_ScrollBarPanel.AddBar(bar);

				// m_Element is set by the first SelectExec, so with no starting selection only the
				// first bar is selected. With a starting selection, the bar with its itemNo is
				// selected. Example: with bars A, B and C, passing nothing selects A, and passing
				// an entry for B selects B.
				if(!m_SelectBag.HasValue && m_Element == null)
				{
					// まだ何も選択されていない時はバーを選択状態にする
					SelectExec(tmp);
				}
				else
				{
					if(m_SelectBag.HasValue && m_SelectBag.Value.itemNo == granrList[i].itemNo)
					{
						// すでに何かを選択している場合、バッグのアイテム番号を確認し対応する
						SelectExec(tmp);
					}
				}
			}
		}
		m_ScrollBarPanel.ScrollReset();

		// Focus is created after the loop, so the selections made during Init do not move focus to
		// the enter button.
		SetFocus();
	}

	private void SelectExec(ElementGranrUseItemBar bar)
	{
		// Un-highlights the previous bar before highlighting the new one, so only one bar is
		// highlighted.
		if(m_SelectBar != null)
		{
			m_SelectBar.ChangeColor(false);
		}

		bar.ChangeColor(true);

		m_SelectBag = bar.Bag;
		m_Element = bar.Element;
		m_SelectBar = bar;
		DetailUpdate(m_SelectBag, m_Element);

		// Only an owned item moves focus to the enter button, since unowned items leave it
		// disabled.
		if(m_SelectBag.HasValue)
		{
			if(m_FocusCom != null)
			{
				m_FocusCom.SelectObject(m_EnterButtonObj, false);
			}
		}
	}

	// アイテム情報の取得
	private void DetailUpdate(InventoryListResponsePacket.Bag? in_item, ItemElement in_ele)
	{
		CommonUtilBase.CreateConnectDialog();

		var bag = new InventoryListResponsePacket.Bag();
		// For an unowned item, a bag with the master itemNo, zero count and zero unique number
		// lets the description still load, and the enter button is disabled and greyed.
		if(!in_item.HasValue)
		{
			bag.itemUniqueNo = 0;
			bag.itemNo = in_ele.itemNo;
			bag.itemCount = 0;
			bag.locked = false;

			m_EnterButtonObj.GetComponent<Collider>().enabled = false;
			m_EnterButtonBack.color = OFF_BUTTON_COLOR;
			m_EnterButtonLabel.color = OFF_BUTTON_COLOR;
		}
		else
		{
			bag = in_item.Value;

			m_EnterButtonObj.GetComponent<Collider>().enabled = true;
			m_EnterButtonBack.color = Color.white;
			m_EnterButtonLabel.color = Color.white;
		}

		// The connecting dialog opened above is closed only in this callback; until then
		// OnChildClick ignores the buttons.
		StartCoroutine(
			ItemDescription.SetDescription(
				bag, 
				0, 
				dec =>
				{
					m_ItemDescPanel.DescText = dec.desc;
					m_ItemNameLabel.text = dec.name;
					
					itemIcon.SetItemInfo(in_ele);
					
					CommonUtilBase.DeleteConnectDialog();
				}
			)
		);
	}

	// 子コンポーネントのトリガーを引く
	public override void OnChildClick(GameObject component)
	{
		if(!ConnectingDialogBase.IsExist)
		{
			switch(component.name)
			{
			case "EnterButton": // 決定
				m_Result(m_SelectBag);
				DestroyImmediate(gameObject);
				break;
			case "CloseButton": // もどる
				// Returns the starting selection, dropping any change made in this window.
				m_Result(m_DefSelectBag);
				DestroyImmediate(gameObject);
				break;
			}
		}
	}

	// バックキーが押された時の処理
	public override void OnBackKey()
	{
		// Ignored while an overlay panel is shown; otherwise the same as the close button.
		if(OverlayUiPanelControl.isExist)
		{
			return;
		}
		m_Result(m_DefSelectBag);
		DestroyImmediate(gameObject);
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Default, gameObject);
	}

	/// <summary>
	/// Focus order is each bar, then the close button, then the description panel's objects, then
	/// the enter button.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		var ret = new List<GameObject>();

		foreach(var itemBar in m_BarList)
		{
			ret.Add(itemBar.gameObject);
		}

		ret.Add(m_CloseButtonLabel.transform.parent.gameObject);
		ret.AddRange(m_ItemDescPanel.GetFocusObjList());
		ret.Add(m_EnterButtonObj);

		return ret;
	}
}
