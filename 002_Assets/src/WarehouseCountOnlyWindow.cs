/*
 * Lets the player choose how many items from one inventory stack to withdraw or deposit, then
 * hands that count to the manager. SetInfo must be called after creation to set the bag, item
 * data, mode and upper limit. The up and down buttons and the text input then move m_itemCount
 * within that range and show or hide the arrows at each end. OK starts the manager's drawer or
 * deposit coroutine and hides the window. Cancel and back clear the manager's bar-click flag, show
 * the main window again and hide this one.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ロケーションのみの数を決める所
/// </summary>
public class WarehouseCountOnlyWindow : UiPanelControl
{
	/// <summary>
	/// Picks the title and button texts and which manager coroutine OK starts; any value other than
	/// DRAWER is handled as DEPOSIT.
	/// </summary>
	public enum TYPE
	{
		DRAWER,
		DEPOSIT,
	}

	[SerializeField]
	private UILabel		m_titleLabel;
	[SerializeField]
	private UILabel		m_countLabel;

	[SerializeField]
	private UIInput		m_coutInputLabel;
	[SerializeField]
	private UILabel		m_cancelButtonLabel;
	[SerializeField]
	private UILabel		m_selectButtonLabel;
	[SerializeField]
	private GameObject	m_upButton;
	[SerializeField]
	private GameObject	m_downButton;
	[SerializeField]
	private DispItemBarBase	m_itemBar;	//!< アイテムのデータが入る所

	private WarehouseWindowManager				m_mane;		//!< 全てのwindowを持つマネージャ
	private int		m_itemCount;			//!< 現在のアイテム数
	private int		m_maxStack;				//!< アイテムの最大値
	private TYPE	m_type;
	private InventoryListResponsePacket.Bag m_item;
	private ItemElement	m_itemInfo;

	UIFocusableComponent m_focusCom;

	public WarehouseWindowManager Manager
	{ set { m_mane = value; } }

	/// <summary>
	/// Builds the window from its prefab under the 2D UI root and returns its component of this
	/// type.
	/// </summary>
	public static new WarehouseCountOnlyWindow Create()
	{
		return CommonApiBase.CreateUi("UI Root (2D)", "ui/Warehouse/WarehouseCountOnlyWindow", true).GetComponent<WarehouseCountOnlyWindow>();
	}

	// 値の設定
	public void SetInfo(InventoryListResponsePacket.Bag bag, ItemElement ele, TYPE type, int maxCount = 0)
	{
		m_item = bag;
		m_itemInfo = ele;

		// A positive maxCount is used as the limit; otherwise the limit is the smaller of the
		// bag's count and the item's max stack, e.g. bag 30 and max stack 20 give a limit of 20
		// and a starting count of 20.
		if (maxCount > 0)
		{
			m_itemCount = m_maxStack = maxCount;
		}
		else
		{
			m_maxStack = (bag.itemCount > ele.maxStack) ? ele.maxStack : bag.itemCount;
			m_itemCount = m_maxStack;
		}
		m_coutInputLabel.text = m_itemCount.ToString();
		m_itemBar.SetItemInfo(m_item);
		// The count starts at the limit, so the up arrow starts hidden; the down arrow is switched
		// on only when the bag holds more than one item.
		m_upButton.SetActive(false);
		if (bag.itemCount > 1)
		{
			m_downButton.SetActive(true);
		}
		m_type = type;
		SetText();
	}

	//!< Awake関数
	protected override void Awake()
	{
		base.Awake();

		m_cancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_CANCEL);
		m_countLabel.text = StringTable.GetStringTable(StringTable.TableData.ITEM_COUNT);

		// Cursor focus moves over down, up, OK and cancel, in the order GetFocusList builds them.
		m_focusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
    }

	private void SetText()
	{
		if (m_type == TYPE.DRAWER)
		{
			m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWER_TITLE);
			m_selectButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWER_DECIDE);
		}
		else
		{
			m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DEPOSIT_TITLE);
			m_selectButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DEPOSIT_DECIDE);
		}

	}
	// OKボタンが押された
	private void PushOK()
	{
		if (m_type == TYPE.DRAWER)
		{
			GameSystem.inst.StartCoroutine(m_mane.DrawerTask(m_item, m_itemInfo, m_itemCount));
		}
		else
		{
			GameSystem.inst.StartCoroutine(m_mane.DepositTask(m_item, m_itemInfo, m_itemCount));
		}

		// The coroutine runs on GameSystem, so hiding this window does not stop it.
		gameObject.SetActive(false);
	}

	// ボタンが押された時
	public override void OnChildClick(GameObject component)
	{
		switch(component.name)
		{
			// OKボタンが押された時
			case "OKButton":
				PushOK();
				break;
			// キャンセルボタンが押された時
			case "CancelButton":
				m_mane.isClickBarTask = false;
				m_mane.SetMainActive(true);
				gameObject.SetActive(false);
				break;
			// 上へが押された時
			case "UpButton":
				// Raising the count hides the up arrow once it reaches the limit and shows the
				// down arrow again.
				m_itemCount++;
				if (m_itemCount >= m_maxStack)
				{
					m_upButton.SetActive(false);
				}
				if (!m_downButton.activeSelf)
				{
					m_downButton.SetActive(true);
				}
				m_coutInputLabel.text = m_itemCount.ToString();
				break;
			// 下へが押された時
			case "DownButton":
				// Lowering the count hides the down arrow at 1 and shows the up arrow again.
				m_itemCount--;
				if (m_itemCount <= 1)
				{
					m_downButton.SetActive(false);
				}
				if (!m_upButton.activeSelf)
				{
					m_upButton.SetActive(true);
				}
				m_coutInputLabel.text = m_itemCount.ToString();
				break;
		}
	}

	// 戻るボタンが押された時
	public override void OnBackKey()
	{
		m_mane.isClickBarTask = false;
		m_mane.SetMainActive(true);
		gameObject.SetActive(false);
	}

	// 個数入力が変わった時
	private void OnInputItemCount(string _message)
	{
		// Empty input is ignored and the count stays as it was. Any non-digit character replaces
		// the whole text with "1". Otherwise the value is clamped to 1..limit, e.g. "50" with a
		// limit of 20 becomes 20 and hides the up arrow.
		char[] numbers = _message.ToCharArray();

		if(numbers.Length != 0)
		{
			for(int i = 0; i < numbers.Length; i++)
			{
				if(numbers[i] < '0' || numbers[i] > '9')
				{
					_message = "1";
					break;
				}
			}

			int value = int.Parse(_message);

			if(value <= 1)
			{
				value = 1;

				m_upButton.SetActive(true);
				m_downButton.SetActive(false);
			}
			else if(value >= m_maxStack)
			{
				value = m_maxStack;

				m_upButton.SetActive(false);
				m_downButton.SetActive(true);
			}
			else
			{
				m_upButton.SetActive(true);
				m_downButton.SetActive(true);
			}

			m_itemCount = value;
			m_coutInputLabel.text = m_itemCount.ToString();
		}
	}
	void OnEnable()
	{
		// Each time the window is shown again, the cursor selection is reset.
		if (m_focusCom != null)
			m_focusCom.SelectReset();
	}

	List<GameObject> GetFocusList()
	{
		var list = new List<GameObject>();
		list.Add(m_downButton.gameObject);
		list.Add(m_upButton.gameObject);
		// The OK and cancel entries are the parents of their labels, that is, the button objects.
		list.Add(m_selectButtonLabel.transform.parent.gameObject);
		list.Add(m_cancelButtonLabel.transform.parent.gameObject);
		return list;
	}
}
