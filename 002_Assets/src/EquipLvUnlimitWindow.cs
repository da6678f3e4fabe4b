/*
 * Shows a confirmation panel for one piece of equipment before the item-selection step. Create
 * instantiates the prefab. The caller sets Ctrl and calls Init with a LvUnlimitInitInfo to fill
 * the item display. OK opens EquipLvUnlimitItemSelectWindow, passing OnLvUnlimitSuccess, this
 * GameObject as the window to hide, the selected bag and the controller. Cancel or the back key
 * calls ctrl.SwitchEquipChange and destroys the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EquipLvUnlimitWindow : UiPanelControl
{
	/// <summary>
	/// Display values for Init; Init reads nameLabel, paramLabel, preWindow and bag directly and
	/// passes the whole struct to SetInfoEx.
	/// </summary>
	public struct LvUnlimitInitInfo
	{
		public string nameLabel;

		public string paramLabel;

		public int itemRank;

		public string iconPath;

		public int[] slotInfo;

		public int slotCap;

		public int slotCnt;

		public GameObject preWindow;

		public InventoryListResponsePacket.Bag bag;
	}

	private EquipSetPartsController ctrl;

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_OKLabel;

	[SerializeField]
	private UILabel m_CancelLabel;

	[SerializeField]
	private UILabel m_MsgLabel;

	[SerializeField]
	private DispItemBarBase m_DispItemBarBase;

	/// <summary>
	/// Starts as an empty delegate so the select window can invoke it even when no handler was
	/// attached.
	/// </summary>
	public Action OnLvUnlimitSuccess = delegate
	{
	};

	private GameObject m_PreWindow;

	private InventoryListResponsePacket.Bag m_SelectItem;

	private bool m_isBackKey;

	/// <summary>
	/// Write-only; it must be set before OK or Cancel, since both use ctrl.
	/// </summary>
	public EquipSetPartsController Ctrl
	{
		set
		{
			this.ctrl = value;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		this.m_TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)1386);
		this.m_OKLabel.text = StringTable.GetStringTable((StringTable.TableData)1395);
		this.m_CancelLabel.text = StringTable.GetStringTable((StringTable.TableData)2);
		this.m_MsgLabel.text = StringTable.GetStringTable((StringTable.TableData)1388);
		this.m_isBackKey = true;
		// The cancel key only moves the cursor to the Cancel button.
		UIFocusableComponent com = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
		com.onCancelKeyAction = delegate
		{
			com.SelectObject(this.m_CancelLabel.transform.parent.gameObject, false);
		};
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(this.m_OKLabel.transform.parent.gameObject);
		list.Add(this.m_CancelLabel.transform.parent.gameObject);
		return list;
	}

	public static EquipLvUnlimitWindow Create()
	{
		return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipWindow/EquipLvUnLimitWindow").GetComponent<EquipLvUnlimitWindow>();
	}

	public void Init(LvUnlimitInitInfo info)
	{
		this.m_DispItemBarBase.NameLabel.text = info.nameLabel;
		this.m_DispItemBarBase.ParamLabel.text = info.paramLabel;
		this.m_DispItemBarBase.SetItemIcon(info.bag.itemElement);
		this.m_isBackKey = true;
		this.m_PreWindow = info.preWindow;
		this.m_SelectItem = info.bag;
		this.m_DispItemBarBase.CommonParts.SetInfoEx(info);
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "OKButton":
			this.ClickOK();
			break;
		case "CancelButton":
			this.ClickCancel();
			break;
		}
	}

	public override void OnBackKey()
	{
		if (!this.m_isBackKey)
		{
			return;
		}
		this.ClickCancel();
	}

	/// <summary>
	/// The select window hides this panel and reactivates it on back or success.
	/// </summary>
	private void ClickOK()
	{
		EquipLvUnlimitItemSelectWindow.Create(this.OnLvUnlimitSuccess, base.gameObject, this.m_SelectItem, this.ctrl);
	}

	private void ClickCancel()
	{
		this.ctrl.SwitchEquipChange();
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
