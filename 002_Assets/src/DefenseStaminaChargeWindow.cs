/*
 * Shows the stamina charge panel and turns its button presses into three public ClickEvents. Awake
 * fills the fixed labels from the string table and puts cursor focus on the back button. The panel
 * keeps no game state: an owner subscribes to the events and pushes data in. SetItem switches
 * between the selected-item view and the no-selection view, and SetStatus shows the remaining
 * stamina.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class DefenseStaminaChargeWindow : UiPanelControl
{
	[SerializeField]
	private UILabel _titleLabel;

	[SerializeField]
	private UILabel _staminaRemainLabel;

	[SerializeField]
	private UILabel _staminaDescLabel;

	[SerializeField]
	private UILabel _descLabel;

	[SerializeField]
	private UILabel _tapToSelectLabel;

	[SerializeField]
	private UILabel _itemNameLabel;

	[SerializeField]
	private UILabel _itemCountLabel;

	[SerializeField]
	private UILabel _chargeButtonLabel;

	[SerializeField]
	private UILabel _backButtonLabel;

	[SerializeField]
	private GameObject _selectButton;

	[SerializeField]
	private GameObject _chargeButton;

	[SerializeField]
	private GameObject _backButton;

	[SerializeField]
	private GameObject _selectRoot;

	[SerializeField]
	private GameObject _nonSeletRoot;

	[SerializeField]
	private UISprite _itemSprite;

	/// <summary>
	/// Created when the component is constructed, so an owner can add listeners right after getting
	/// the component from the instantiated prefab.
	/// </summary>
	private ClickEvent _onClickSelect = new ClickEvent();

	private ClickEvent _onClickCharge = new ClickEvent();

	private ClickEvent _onClickBack = new ClickEvent();

	private UILabel titleLabel => _titleLabel;

	private UILabel staminaRemainLabel => _staminaRemainLabel;

	private UILabel staminaDescLabel => _staminaDescLabel;

	private UILabel descLabel => _descLabel;

	private UILabel tapToSelectLabel => _tapToSelectLabel;

	private UILabel itemNameLabel => _itemNameLabel;

	private UILabel itemCountLabel => _itemCountLabel;

	private UILabel chargeButtonLabel => _chargeButtonLabel;

	private UILabel backButtonLabel => _backButtonLabel;

	private GameObject selectButton => _selectButton;

	private GameObject chargeButton => _chargeButton;

	private GameObject backButton => _backButton;

	public ClickEvent onClickSelect => _onClickSelect;

	public ClickEvent onClickCharge => _onClickCharge;

	public ClickEvent onClickBack => _onClickBack;

	private GameObject selectRoot => _selectRoot;

	private GameObject nonSeletRoot => _nonSeletRoot;

	private UISprite itemSprite => _itemSprite;

	protected override void Awake()
	{
		base.Awake();
		titleLabel.text = StringTable.GetStringTable(5764u);
		staminaDescLabel.text = StringTable.GetStringTable(5769u);
		tapToSelectLabel.text = StringTable.GetStringTable(5770u);
		chargeButtonLabel.text = StringTable.GetStringTable(5780u);
		backButtonLabel.text = StringTable.GetStringTable(1u);
		// Focus is registered after the labels are set. The cursor starts on the back button, not
		// on select or charge.
		SetFocus();
	}

	public override void OnChildClick(GameObject component)
	{
		// Clicks are matched by object identity against the three buttons. Any other child click
		// is ignored.
		if (component == selectButton)
		{
			onClickSelect.Invoke();
		}
		else if (component == chargeButton)
		{
			onClickCharge.Invoke();
		}
		else if (component == backButton)
		{
			onClickBack.Invoke();
		}
	}

	public override void OnBackKey()
	{
		// The back key behaves exactly like the back button.
		onClickBack.Invoke();
	}

	public void SetItem(InventoryListResponsePacket.Bag? item)
	{
		// A null item, or one whose number has no entry in the item data, gives the non-selected
		// view. In that case the name, count and icon are left as they were.
		ItemElement itemElement = (item.HasValue ? GlobalResources.instance.itemData.find(item.Value.itemNo) : null);
		bool flag = itemElement != null;
		selectRoot.SetActive(flag);
		nonSeletRoot.SetActive(!flag);
		if (flag)
		{
			itemNameLabel.text = itemElement.jpName;
			// The count label is cleared rather than filled, so no quantity is shown for the
			// chosen item.
			itemCountLabel.text = string.Empty;
			AtlasResources.inst.SetItemSpriteAtlas(itemSprite, itemElement.iconPath);
		}
	}

	public void SetStatus(DefenseStatusGetResponse packet)
	{
		// The string-table entry is used as a format pattern, with the current stamina filling
		// argument {0}.
		staminaRemainLabel.text = string.Format(StringTable.GetStringTable(5768u), packet.stamina);
	}

	private void SetFocus()
	{
		UIFocusableComponent uIFocusableComponent = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
		uIFocusableComponent.SelectObject(backButton, false);
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(selectButton);
		list.Add(chargeButton);
		list.Add(backButton);
		return list;
	}

	/// <summary>
	/// A parameterless UnityEvent subclass, so each click can be subscribed with a plain
	/// no-argument method.
	/// </summary>
	public class ClickEvent : UnityEvent
	{
	}
}
