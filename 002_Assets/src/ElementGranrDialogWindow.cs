/*
 * Shows a confirmation dialog for adding an element to one weapon or cloth item by using up
 * another item, sends the request and reports back through a callback. Create builds the UI and
 * calls Init, which fills the labels and icon from the passed unique info. Init uses itemIcon,
 * which only Awake creates, so Awake has to run first. A click on the grant button opens a
 * connecting dialog and calls the server. The reply opens an OK window, and that window's callback
 * reports the result and destroys this one. m_KeyInput, set by either button, makes later clicks
 * do nothing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ElementGranrDialogWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;	// タイトル
	[SerializeField]
	private UILabel m_GranrButtonLabel;	// 付与ボタン
	[SerializeField]
	private UILabel m_CancelButtonLabel;	// キャンセルボタン
	[SerializeField]
	private UILabel m_TextLabel; // テキスト
	[SerializeField]
	private UILabel m_WarningTextLabel; // 警告テキスト
	[SerializeField]
	private UILabel m_SelectItemNameLabel; // 選んだ防具武器名
	[SerializeField]
	private UILabel m_SelectItemEffectLabel; // 選んだ防具武器説明
	[SerializeField]
	private UISprite m_SelectItemTexture; // レアリティアイコン
	[SerializeField]
	private UIGrid m_SelectItemRankRoot; // 星アイコン
	[SerializeField]
	private UISprite m_SelectItemElementIcon; // 属性アイコン
	[SerializeField]
	private UILabel m_SlashLabel; // /

	[SerializeField] private Transform itemIconRoot;

	// 変数管理
	private InventoryListResponsePacket.Bag m_SelectItem; // 選んだ武器
	private InventoryListResponsePacket.Bag m_UsedItem; // 使われたアイテム
	private ElementType m_ElementType; // 属性
	private bool m_KeyInput = false;
	private Action<GameConstants.WindowResult> m_Result;
	private UIFocusableComponent m_FocusCom;
	protected ItemBarCommonParts CommonParts;
	
	private ItemIcon itemIcon;

	/// <summary>
	/// Weapon variant; the cloth overload below differs only in the info type it passes to Init.
	/// </summary>
	public static ElementGranrDialogWindow Create(Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag s_item, InventoryListResponsePacket.Bag u_item, CommonUtilBase.WeaponUniqueInfos weapon)
	{
		var prefab = CommonApiBase.CreateUi("UI Root (2D)", "ui/ElementGranrWindow/ElementGranrDialogWindow").GetComponent<ElementGranrDialogWindow>();
		prefab.Init(res, s_item, u_item, weapon);
		return prefab;
	}

	public static ElementGranrDialogWindow Create(Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag s_item, InventoryListResponsePacket.Bag u_item, CommonUtilBase.ClothUniqueInfos cloth)
	{
		var prefab = CommonApiBase.CreateUi("UI Root (2D)", "ui/ElementGranrWindow/ElementGranrDialogWindow").GetComponent<ElementGranrDialogWindow>();
		prefab.Init(res, s_item, u_item, cloth);
		return prefab;
	}

	/// <summary>
	/// Stores the callback and both items for the later server call. s_item is the item that
	/// receives the element, and its itemNo picks the master data for the icon.
	/// </summary>
	public void Init(Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag s_item, InventoryListResponsePacket.Bag u_item, CommonUtilBase.WeaponUniqueInfos weapon)
	{
		m_Result = res;
		m_SelectItem = s_item;
		m_UsedItem = u_item;

		m_SelectItemNameLabel.text = weapon.name;
		m_SelectItemEffectLabel.text = weapon.param;

		var itemData = GlobalResources.instance.itemData.find(s_item.itemNo);
		itemIcon.SetItemInfo(itemData);
		
		CommonParts.SetInfoEx(weapon);

		m_ElementType = weapon.elementType;
		// An empty icon path means the item has no element yet. Otherwise the icon is shown, and
		// the warning label hidden in Awake is enabled with the current element's name formatted
		// into the warning text.
		if (weapon.ElementIconPath != string.Empty)
		{
			m_SelectItemElementIcon.enabled = true;
			m_SelectItemElementIcon.spriteName = weapon.ElementIconPath;
			m_WarningTextLabel.enabled = true;
			m_WarningTextLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_WARNING_TEXT), CommonUtil.GetElementTypeName(weapon.elementType, false));
		}
		else
		{
			m_SelectItemElementIcon.enabled = false;
		}
	}

	/// <summary>
	/// Same steps as the weapon Init, reading from cloth info instead.
	/// </summary>
	public void Init(Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag s_item, InventoryListResponsePacket.Bag u_item, CommonUtilBase.ClothUniqueInfos cloth)
	{
		m_Result = res;
		m_SelectItem = s_item;
		m_UsedItem = u_item;

		m_SelectItemNameLabel.text = cloth.name;
		m_SelectItemEffectLabel.text = cloth.param;
		
		var itemData = GlobalResources.instance.itemData.find(s_item.itemNo);
		itemIcon.SetItemInfo(itemData);
		
		CommonParts.SetInfoEx(cloth);
		m_ElementType = cloth.elementType;
		if (cloth.ElementIconPath != string.Empty)
		{
			m_SelectItemElementIcon.enabled = true;
			m_SelectItemElementIcon.spriteName = cloth.ElementIconPath;
			m_WarningTextLabel.enabled = true;
			m_WarningTextLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_WARNING_TEXT), CommonUtil.GetElementTypeName(cloth.elementType, false));
		}
		else
		{
			m_SelectItemElementIcon.enabled = false;
		}
	}

	/// <summary>
	/// Sets the fixed texts and starts with the warning hidden, so it only appears when Init finds
	/// an existing element. Focus is set here, before Init, and covers only the two buttons.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_TITLE); // 属性付与
		m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_TEXT);

		m_GranrButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_BUTTON);
		m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_BUTTON_CANCEL); // キャンセル
		
		m_WarningTextLabel.enabled = false;

		CommonParts.GetRankIcon(m_SelectItemRankRoot, m_SlashLabel);
		SetFocus();
		
		itemIcon = ItemIcon.Create(itemIconRoot);
	}

	// 子パーツが押されたとき
	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	/// <summary>
	/// Runs as a coroutine so the server call can be awaited with yield return.
	/// </summary>
	protected virtual IEnumerator OnClickTask(GameObject component)
	{
		// Once a button has been handled, every later click is ignored.
		if(m_KeyInput)
		{
			yield break;
		}

		switch(component.name)
		{
		case "GranrButton": // 付与ボタン
			
			// Set before the request so repeated taps cannot start a second one while the first is
			// pending.
			m_KeyInput = true;
			CommonUtilBase.CreateConnectDialog();
			
			// Sends the target's unique number and the used item's item number. The typical error
			// code picks text set 1 and any other result picks text set 2. Both report GranrExec,
			// and the window is destroyed only when the OK window is closed.
			yield return CommonApi.WeaponElementAdd(dst =>
			{
				CommonUtilBase.DeleteConnectDialog();
				
				if(dst == ServerApiResult.WeaponElementAddError_Typical)
				{
					OkWindowExec.Create(
						res =>
						{
							m_Result(GameConstants.WindowResult.GranrExec);
							Destroy(gameObject);
						},
						StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_DIALOG_TEXT_1), 
						StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_DIALOG_OK_1)
					);
				}
				else
				{
					OkWindowExec.Create(
						res =>
						{
							m_Result(GameConstants.WindowResult.GranrExec);
							Destroy(gameObject);
						},
						StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_DIALOG_TEXT_2), 
						StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_DIALOG_OK_2)
					);
				}
			}, m_SelectItem.itemUniqueNo, m_UsedItem.itemNo);
			
			yield break;
		case "CancelButton": // キャンセルボタン
			m_KeyInput = true;
			m_Result(GameConstants.WindowResult.CANCEL); // ウィンドウを閉じる時に渡すリザルト
			Destroy(gameObject); // ウィンドウを閉じる
			break;
		}
	}

	// バックキーが押された時の処理
	public override void OnBackKey()
	{
		// Ignored while an overlay panel is shown; otherwise behaves like the cancel button.
		if(OverlayUiPanelControl.isExist)
		{
			return;
		}

		m_KeyInput = true;
		m_Result(GameConstants.WindowResult.CANCEL);
		Destroy(gameObject);
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Default, gameObject);
	}

	/// <summary>
	/// The focus targets are the parents of the button labels, which are taken as the button
	/// objects themselves.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> ret = new List<GameObject>();
		ret.Add(m_GranrButtonLabel.transform.parent.gameObject);
		ret.Add(m_CancelButtonLabel.transform.parent.gameObject);
		return ret;
	}
}
