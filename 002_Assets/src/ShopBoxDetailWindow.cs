/*
 * Shows one item waiting in the shop box and receives it from the server, either alone or as part
 * of a bulk run. Create builds the window and links it to its ShopBoxWindow; Bags must be set
 * before SetInfo because the receivable amount is capped by what the bag already holds.
 * ReceiptTask claims the count from m_CountInput, retrying on a parallel-login result, and
 * BulkReceiptTask claims a list of items one after another behind a cancellable progress popup.
 * Both set isReceiving for their whole run and end with a result popup; success popups in
 * ReceiptTask ask the ShopBoxWindow to refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UGUI;
using UnityEngine;

public class ShopBoxDetailWindow : UiPanelControl
{

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_ReceiptButtonLabel;

	[SerializeField]
	private UILabel m_BulkReceiptButtonLabel;

	[SerializeField]
	private UILabel m_CountTextLabel;

	[SerializeField]
	private UILabel m_TextLabel;

	[SerializeField]
	private DispItemBarBase m_DispItemBar;

	[SerializeField]
	private ItemDescPanel m_ItemDescPanel;

	[SerializeField]
	private CountInput m_CountInput;

	private ShopBoxWindow.ShopBoxItemInfo m_ItemInfo;

	/// <summary>
	/// Shared by single and bulk receiving; counts retries after a parallel-login result and is
	/// reset to zero on the other outcomes, allowing at most three retries in a row.
	/// </summary>
	private int m_RetryCount;

	private InventoryListResponsePacket.Bag[] bags;

	private ShopBoxWindow shopBoxWindow;

	/// <summary>
	/// The progress text cycles through 0 to 3 dots, one step every DOT_INTERVAL seconds.
	/// </summary>
	private readonly int DOT_MAX = 4;

	private readonly float DOT_INTERVAL = 0.7f;

	private readonly string DOT_CHAR = "・";

	/// <summary>
	/// Per-item stack limit; Awake raises it by the course bonus for the user's course types.
	/// </summary>
	private int maxCount = 99;

	public virtual bool isReceiving { get; protected set; }

	public InventoryListResponsePacket.Bag[] Bags
	{
		set
		{
			bags = value;
		}
	}

	/// <summary>
	/// Linear search of the bag snapshot; returns the count of the first matching entry, or 0 when
	/// the item is not in the bag.
	/// </summary>
	private int GetItemNum(int item_no)
	{
		InventoryListResponsePacket.Bag[] array = bags;
		foreach (InventoryListResponsePacket.Bag bag in array)
		{
			if (item_no == bag.itemNo)
			{
				return bag.itemCount;
			}
		}
		return 0;
	}

	public static ShopBoxDetailWindow Create(ShopBoxWindow bag)
	{
		GameObject gameObject = CommonApiBase.CreateUi("UI Root (2D)", "ui/MailWindow/ShopBoxDetailWindow");
		ShopBoxDetailWindow component = gameObject.GetComponent<ShopBoxDetailWindow>();
		component.shopBoxWindow = bag;
		component.transform.SetLocalPosZ(0f);
		return component;
	}

	protected override void Awake()
	{
		base.Awake();
		m_ReceiptButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SHOP_BOX_M04_BUTTON_RECEIPT);
		m_BulkReceiptButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SHOP_BOX_M04_BUTTON_BULK_RECEIPT);
		m_CountTextLabel.text = StringTable.GetStringTable(StringTable.TableData.SYSTEM_051);
		maxCount = 99 + MyPageCourseInfo.GetBagItemStackAddValue(AccountInfo.inst.user_course_types);
	}

	public void SetInfo(ShopBoxWindow.ShopBoxItemInfo info)
	{
		m_ItemInfo = info;
		ItemElement element = m_ItemInfo.element;
		m_TitleLabel.text = element.jpName;
		// The receivable amount is the smaller of what the mail holds and the free space in the
		// stack; e.g. maxCount 99, 95 owned and 10 in the mail give 4.
		int maxCnt = Mathf.Min(m_ItemInfo.item_count, maxCount - GetItemNum(element.itemNo));
		m_CountInput.MinCnt = 1;
		// When the stack is already full the free space is 0 or negative, so the maximum is held
		// at 1 to keep MinCnt..MaxCnt a valid range.
		m_CountInput.MaxCnt = Mathf.Max(1, maxCnt);
		m_CountInput.NowCnt = m_ItemInfo.item_count;
		m_ItemDescPanel.DescText = element.jpDescription + "\n" + ItemBagUIManager.ItemStatusText(element, null, null, null, null, 0);
		m_DispItemBar.NameLabel.text = element.jpName;
		m_DispItemBar.ParamLabel.text = ItemBagUIManager.ItemEffectGet(element);
		m_DispItemBar.SetItemIcon(element);
		m_DispItemBar.ElementIconPath = string.Empty;
		m_DispItemBar.CommonParts.SetInfo(element, true);
		// Weapons, and armor other than sub kinds 4 and 42, show slot icons and, when the item has
		// one, a fixed element icon; ShopBoxItemBar uses the same rule.
		if (element.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON || (element.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR && element.itemsubKind != 4 && element.itemsubKind != 42))
		{
			m_DispItemBar.CommonParts.SetSlotIcon(element.slot_cap);
			string fixElementIconPath = element.GetFixElementIconPath();
			if (!string.IsNullOrEmpty(fixElementIconPath))
			{
				m_DispItemBar.ElementIcon.enabled = true;
				m_DispItemBar.ElementIconPath = fixElementIconPath;
			}
		}
		m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.MAIL_M20_TEXT_RECEIEVEDITEM);
		// For pets the description is cleared and then filled asynchronously with the status text
		// of a level 1 pet built from generalValue1; the icon switches to the pet's icon when its
		// data is found.
		if (element.isPet)
		{
			m_ItemDescPanel.DescText = string.Empty;
			m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.MAIL_M20_TEXT_RECEIEVEDPET);
			PetData pet = new PetData();
			pet.pet_no = element.generalValue1;
			pet.st_lv = 1;
			PetsElement petsElement = GlobalResources.instance.petsData.find(element.generalValue1);
			if (petsElement != null)
			{
				AtlasResources.inst.SetItemSpriteAtlas(m_DispItemBar.IconSprite, petsElement.icon_path);
				m_DispItemBar.IconWaku.atlas = m_DispItemBar.IconSprite.atlas;
			}
			StartCoroutine(PetStatusWindow.GetStatusText(delegate(string text)
			{
				m_ItemDescPanel.DescText = text;
			}, pet));
		}
		if (element.isFurniture)
		{
			m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.MAIL_M20_TEXT_RECEIEVEDFURNITURE);
		}
	}

	private System.Collections.IEnumerator ReceiptTask()
	{
		// Stays true while the request and its result popup are in progress; it is cleared only
		// after that popup is gone.
		isReceiving = true;
		CommonUtilBase.CreateConnectDialog();
		ServerApiResult s_res = ServerApiResult.OTHER;
		yield return CommonApi.MailGainItemStart(delegate(ServerApiResult res)
		{
			s_res = res;
		}, MailGroup.Shop, m_ItemInfo.mail_id, m_CountInput.NowCnt);
		// Usable items flagged for the shortcut bar have the shortcut updated before the
		// connecting dialog is removed.
		if (s_res == ServerApiResult.GAMEAPIRESULT_OK && m_ItemInfo.element.itemKind == (byte)ItemElementBase.NewItemKind.USE && m_ItemInfo.element.isShortCut == 1)
		{
			yield return ShortCutManager.m_inst.ItemShortCutUpdate(m_ItemInfo.element.itemNo);
		}
		CommonUtilBase.DeleteConnectDialog();
		OkWindowExec okw = null;
		if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
		{
			m_RetryCount = 0;
			// Item type is chosen by elimination: none of the three flags means an ordinary item,
			// then furniture, then pet, and whatever remains is voice.
			if (!m_ItemInfo.element.isFurniture && !m_ItemInfo.element.isPet && !m_ItemInfo.element.isVoice)
			{
				// Only ordinary items are reported to quest progress, with the count that was
				// requested.
				SceneManager.questProgressManager.SetTargetItemInfo(m_ItemInfo.element.itemNo, m_CountInput.NowCnt);
				// Each success popup asks the owning ShopBoxWindow to refresh when it is closed.
				okw = OkWindowExec.Create(delegate(bool res)
				{
					StartCoroutine(shopBoxWindow.InfoUpdate());
				}, StringTable.GetStringTable(StringTable.TableData.MAIL_M20_RECEIEVED_TITLE), string.Format(StringTable.GetStringTable(StringTable.TableData.MAIL_M01_MSG_RECEIEVED_ITEM), m_ItemInfo.element.jpName + "x" + m_CountInput.NowCnt), false);
			}
			else if (!m_ItemInfo.element.isPet && !m_ItemInfo.element.isVoice)
			{
				okw = OkWindowExec.Create(delegate(bool res)
				{
					StartCoroutine(shopBoxWindow.InfoUpdate());
				}, StringTable.GetStringTable(StringTable.TableData.MAIL_M20_RECEIEVED_TITLE), string.Format(StringTable.GetStringTable(StringTable.TableData.SHOP_BOX_M04_MSG_RECEIEVED_FURNITURE), m_ItemInfo.element.jpName));
			}
			else if (!m_ItemInfo.element.isVoice)
			{
				okw = OkWindowExec.Create(delegate(bool res)
				{
					StartCoroutine(shopBoxWindow.InfoUpdate());
				}, StringTable.GetStringTable(StringTable.TableData.MAIL_M20_RECEIEVED_TITLE), string.Format(StringTable.GetStringTable(StringTable.TableData.SYSTEM_227), m_ItemInfo.element.jpName), false);
			}
			else
			{
				okw = OkWindowExec.Create(delegate(bool res)
				{
					StartCoroutine(shopBoxWindow.InfoUpdate());
				}, StringTable.GetStringTable(StringTable.TableData.MAIL_M20_RECEIEVED_TITLE), string.Format(StringTable.GetStringTable(StringTable.TableData.MAIL_M01_MSG_RECEIEVED_VOICE), m_ItemInfo.element.jpName), false);
			}
		}
		else if (s_res == ServerApiResult.STONE_INVENTORY_FULL || s_res == ServerApiResult.ITEM_INVENTORY_FULL)
		{
			m_RetryCount = 0;
			if (!m_ItemInfo.element.isFurniture && !m_ItemInfo.element.isPet && !m_ItemInfo.element.isVoice)
			{
				okw = OkWindowExec.Create(delegate
				{
				}, StringTable.GetStringTable(StringTable.TableData.POPUPWINDOW_TITLE_ERROR), StringTable.GetStringTable(StringTable.TableData.MAIL_M01_MSG_FAIL_FOR_FULLBAG), false);
			}
			else if (!m_ItemInfo.element.isPet && !m_ItemInfo.element.isVoice)
			{
				okw = OkWindowExec.Create(delegate
				{
				}, StringTable.GetStringTable(StringTable.TableData.POPUPWINDOW_TITLE_ERROR), StringTable.GetStringTable(StringTable.TableData.SHOP_BOX_M04_MSG_FAIL_FOR_FULLFURNITURE), false);
			}
			else
			{
				okw = OkWindowExec.Create(delegate
				{
				}, StringTable.GetStringTable(StringTable.TableData.POPUPWINDOW_TITLE_ERROR), StringTable.GetStringTable(StringTable.TableData.MAIL_M01_MSG_FAIL_FOR_FULLVOICE), false);
			}
		}
		else if (s_res == ServerApiResult.PET_COUNT_OVER || s_res == ServerApiResult.FURNITURE_COUNT_OVER)
		{
			m_RetryCount = 0;
			if (!m_ItemInfo.element.isFurniture && !m_ItemInfo.element.isPet && !m_ItemInfo.element.isVoice)
			{
				okw = OkWindowExec.Create(delegate
				{
				}, StringTable.GetStringTable(StringTable.TableData.POPUPWINDOW_TITLE_ERROR), StringTable.GetStringTable(StringTable.TableData.MAIL_M01_MSG_FAIL_FOR_FULLBAG_SPACE), false);
			}
			else if (!m_ItemInfo.element.isPet && !m_ItemInfo.element.isVoice)
			{
				okw = OkWindowExec.Create(delegate
				{
				}, StringTable.GetStringTable(StringTable.TableData.POPUPWINDOW_TITLE_ERROR), StringTable.GetStringTable(StringTable.TableData.SHOP_BOX_M04_MSG_RECEIEVED_FURNITURE), false);
			}
			else
			{
				okw = OkWindowExec.Create(delegate
				{
				}, StringTable.GetStringTable(StringTable.TableData.POPUPWINDOW_TITLE_ERROR), StringTable.GetStringTable(StringTable.TableData.MAIL_M01_MSG_FAIL_FOR_FULLVOICE), false);
			}
		}
		else if (s_res == ServerApiResult.LOGIN_PARALLEL_PROCESSING && m_RetryCount < 3)
		{
			// With a parallel-login result and fewer than 3 retries so far, the request is
			// repeated after 5 seconds by ReceiptRetryExec; no popup is created here, so okw stays
			// null.
			m_RetryCount++;
			StartCoroutine(ReceiptRetryExec(5));
		}
		else
		{
			m_RetryCount = 0;
			okw = OkWindowExec.Create(delegate
			{
			}, StringTable.GetStringTable(StringTable.TableData.POPUPWINDOW_TITLE_ERROR), StringTable.GetStringTable(StringTable.TableData.MAIL_M20_ERROR_RECEIEVING), false);
		}
		// A Unity object converts to false once destroyed, so this waits until the popup is
		// closed; with okw null it continues at once, and isReceiving is cleared until the retry
		// sets it again.
		yield return new WaitWhile(() => okw);
		isReceiving = false;
	}

	public IEnumerator BulkReceiptTask(List<ShopBoxWindow.ShopBoxItemInfo> itemInfos)
	{
		isReceiving = true;
		bool isLoop = true;
		int dotCounter = 0;
		string title = StringTable.GetStringTable(StringTable.TableData.SHOP_BOX_M04_CONNECTING);
		string descMessage = StringTable.GetStringTable(StringTable.TableData.SHOP_BOX_M04_CONNECTING_MSGAREA);
		string connectMessage = StringTable.SystemUI42;
		// Pressing OK on the progress popup cancels the run: the loop stops after the item being
		// processed, and a connecting dialog covers the wait for that last request.
		OkWindowExec connectingWindow = OkWindowExec.Create(delegate
		{
			isLoop = false;
			CommonUtilBase.CreateConnectDialog();
		}, title, descMessage + connectMessage);
		// The dot animation runs as a coroutine on the popup itself, so it stops when the popup is
		// destroyed; dotCounter goes 1, 2, 3, 0, 1, … giving that many dots.
		connectingWindow.StartCoroutine(DotUpdate(delegate
		{
			string text = string.Empty;
			dotCounter++;
			dotCounter %= DOT_MAX;
			for (int i = 0; i < dotCounter; i++)
			{
				text += DOT_CHAR;
			}
			connectingWindow.SetLabel(title, descMessage + connectMessage + text);
		}, DOT_INTERVAL));
		ServerApiResult s_res = ServerApiResult.OTHER;
		string finishTitle = StringTable.GetStringTable(StringTable.TableData.MAIL_M20_RECEIEVED_TITLE);
		string finishMessage = StringTable.GetStringTable(StringTable.TableData.MAIL_M20_RECEIEVED_TITLE);
		foreach (ShopBoxWindow.ShopBoxItemInfo itemInfo in itemInfos)
		{
			// Each item is claimed with the same cap as SetInfo, using the bag snapshot set
			// through Bags; e.g. 12 in the mail with 90 of 99 already owned claims 9.
			int itemCount = Mathf.Min(itemInfo.item_count, maxCount - GetItemNum(itemInfo.element.itemNo));
			yield return CommonApi.MailGainItemStart(delegate(ServerApiResult res)
			{
				s_res = res;
			}, MailGroup.Shop, itemInfo.mail_id, itemCount);
			// Up to three retries with 5-second pauses for a parallel-login result; m_RetryCount
			// carries over between items unless an outcome below resets it.
			while (s_res == ServerApiResult.LOGIN_PARALLEL_PROCESSING && m_RetryCount < 3)
			{
				m_RetryCount++;
				yield return new WaitForSeconds(5);
				yield return CommonApi.MailGainItemStart(delegate(ServerApiResult res)
				{
					s_res = res;
				}, MailGroup.Shop, itemInfo.mail_id, itemCount);
			}
			if (s_res == ServerApiResult.GAMEAPIRESULT_OK && itemInfo.element.itemKind == (byte)ItemElementBase.NewItemKind.USE && itemInfo.element.isShortCut == 1)
			{
				yield return ShortCutManager.m_inst.ItemShortCutUpdate(itemInfo.element.itemNo);
			}
			// Successful items are announced one by one with a short text; ordinary items also
			// show the count and update quest progress.
			if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
			{
				m_RetryCount = 0;
				if (!itemInfo.element.isFurniture && !itemInfo.element.isPet && !itemInfo.element.isVoice)
				{
					SceneManager.questProgressManager.SetTargetItemInfo(itemInfo.element.itemNo, itemCount);
					InformTextWindow.ShowText(itemInfo.element.jpName + "x" + itemCount);
				}
				else
				{
					InformTextWindow.ShowText(itemInfo.element.jpName);
				}
			}
			else
			{
				// A full inventory or a count-over result ends the whole run: the finish popup
				// becomes an error and the reason is appended to its message.
				if (s_res == ServerApiResult.STONE_INVENTORY_FULL || s_res == ServerApiResult.ITEM_INVENTORY_FULL)
				{
					m_RetryCount = 0;
					finishTitle = StringTable.GetStringTable(StringTable.TableData.POPUPWINDOW_TITLE_ERROR);
					if (!itemInfo.element.isFurniture && !itemInfo.element.isPet && !itemInfo.element.isVoice)
					{
						finishMessage += StringTable.GetStringTable(StringTable.TableData.MAIL_M01_MSG_FAIL_FOR_FULLBAG);
					}
					else if (!itemInfo.element.isPet && !itemInfo.element.isVoice)
					{
						finishMessage += StringTable.GetStringTable(StringTable.TableData.SHOP_BOX_M04_MSG_FAIL_FOR_FULLFURNITURE);
					}
					else
					{
						finishMessage += StringTable.GetStringTable(StringTable.TableData.MAIL_M01_MSG_FAIL_FOR_FULLVOICE);
					}
					break;
				}
				if (s_res == ServerApiResult.PET_COUNT_OVER || s_res == ServerApiResult.FURNITURE_COUNT_OVER)
				{
					m_RetryCount = 0;
					finishTitle = StringTable.GetStringTable(StringTable.TableData.POPUPWINDOW_TITLE_ERROR);
					if (!itemInfo.element.isFurniture && !itemInfo.element.isPet && !itemInfo.element.isVoice)
					{
						finishMessage = finishMessage + StringTable.GetStringTable(StringTable.TableData.MAIL_M01_MSG_FAIL_FOR_FULLBAG_SPACE) + "\n" + itemInfo.element.jpName;
					}
					else if (!itemInfo.element.isPet && !itemInfo.element.isVoice)
					{
						finishMessage += StringTable.GetStringTable(StringTable.TableData.SHOP_BOX_M04_MSG_RECEIEVED_FURNITURE);
					}
					else
					{
						finishMessage += StringTable.GetStringTable(StringTable.TableData.MAIL_M01_MSG_FAIL_FOR_FULLVOICE);
					}
					break;
				}
				if (s_res == ServerApiResult.LOGIN_PARALLEL_PROCESSING && m_RetryCount < 3)
				{
					m_RetryCount++;
					StartCoroutine(ReceiptRetryExec(5));
				}
				else
				{
					m_RetryCount = 0;
					finishTitle = StringTable.GetStringTable(StringTable.TableData.POPUPWINDOW_TITLE_ERROR);
					finishMessage += StringTable.GetStringTable(StringTable.TableData.MAIL_M20_ERROR_RECEIEVING);
					break;
				}
			}
			if (!isLoop)
			{
				break;
			}
		}
		// Destroy takes effect at the end of the frame, so the next line waits until the popup is
		// really gone before showing the finish popup.
		if (connectingWindow != null)
		{
			UnityEngine.Object.Destroy(connectingWindow.gameObject);
		}
		yield return new WaitWhile(() => connectingWindow);
		// The connecting dialog exists only when the user cancelled, since it is created in the
		// progress popup's OK callback.
		if (!isLoop)
		{
			CommonUtilBase.DeleteConnectDialog();
		}
		// The finish popup keeps the success title unless a failure above replaced it with the
		// error title.
		OkWindowExec finishWindow = OkWindowExec.Create(delegate
		{
		}, finishTitle, finishMessage, false);
		yield return new WaitWhile(() => finishWindow);
		isReceiving = false;
	}

	/// <summary>
	/// Runs until the object hosting the coroutine stops it or is destroyed; the action runs before
	/// the first wait, so the first update is immediate.
	/// </summary>
	private System.Collections.IEnumerator DotUpdate(Action act, float interval)
	{
		while (true)
		{
			act();
			yield return new WaitForSeconds(interval);
		}
	}

	/// <summary>
	/// Shows the connecting dialog during the wait; ReceiptTask removes it after its own request.
	/// </summary>
	private System.Collections.IEnumerator ReceiptRetryExec(int time)
	{
		CommonUtilBase.CreateConnectDialog();
		yield return new WaitForSeconds(time);
		StartCoroutine(ReceiptTask());
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	/// <summary>
	/// Receipt waits for ReceiptTask here; bulk receiving is handed to the owning ShopBoxWindow.
	/// </summary>
	private System.Collections.IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
		case "ReceiptButton":
			yield return ReceiptTask();
			break;
		case "BulkReceiptButton":
			yield return shopBoxWindow.BulkReceiveTask();
			break;
		}
	}

	/// <summary>
	/// The cursor moves over the description panel, then the count input, then the Receive button.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.AddRange(m_ItemDescPanel.GetFocusObjList());
		list.AddRange(m_CountInput.GetFocusObjList());
		list.Add(m_ReceiptButtonLabel.transform.parent.gameObject);
		return list;
	}
}
