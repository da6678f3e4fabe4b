/*
 * Builds the deposit side of the guild garage. It fetches the player's bag inventory from the
 * server, sorts each entry into category lists, and shows the selected category as pages of up to
 * ten bar prefabs under m_barParent. The InfoUpdate coroutine loads the inventory and totals its
 * weight. It then waits for EquipDataGet before building bars, because CreateBar reads
 * m_equipElementData to mark equipped items. EquipDataGet also hands that array to
 * GuildGarageManager, which the drawer side polls for. Paging, category cycling and SortBar
 * rebuild bars only from the cached lists, while Exec re-fetches from the server each time the
 * panel is shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildGarageDepositExec : MonoBehaviour {
	[SerializeField] private UILabel	m_weightLabel		= null;
	[SerializeField] private UILabel	m_frameLabel		= null;
	[SerializeField] private UILabel	m_categoryLabel		= null;
	[SerializeField] private GameObject	m_categoryObj		= null;
	[SerializeField] private InputCheck	m_pageInput			= null;
	[SerializeField] private UILabel	m_pageLabel			= null;
	[SerializeField] private Transform	m_barParent			= null;
	[SerializeField] private UISlider	m_slider			= null;
	[SerializeField] private UISlicedSprite	m_sliderBack	= null;
	[SerializeField] private GameObject	m_thumb				= null;
	[SerializeField] private GameObject	m_leftPageObj		= null;
	[SerializeField] private GameObject	m_rightPageObj		= null;

	/// <summary>
	/// One list per category index. Awake allocates ten, ListCategory fills only indices 0 to 3
	/// (index 0 holds every item), and m_categoryIndex selects which list is shown.
	/// </summary>
	private List<List<ItemInfo>>	m_itemList	= null;
	/// <summary>
	/// Bar GameObjects currently on screen, in display order; DeleteBar destroys them and empties
	/// the list.
	/// </summary>
	private List<GameObject>		barList		= null;
	/// <summary>
	/// Bars of weapon and armour items keyed by unique item ID, registered once per ID by CreateBar
	/// and emptied by AllListClear and SortBar.
	/// </summary>
	private CompactDictionary<long, GuildGarageBar>	m_equipBarList	= null;

	private float m_barSpace = 100.0f;
	private int maxBarCount = 10;
	private GameObject m_barPrefab;
	private SpringPosition m_springPos;
	//アイテム項目
	private bool thumbPress;
	private	PlayerController	myPlayerController;
	/// <summary>
	/// Page count of the displayed list, never below 1; numPage is 1-based and kept within
	/// 1..pageMax.
	/// </summary>
	private int	pageMax = 1;
	public int numPage = 1;

	/// <summary>
	/// Total carried weight, the sum of item weight times stack count over the whole bag.
	/// </summary>
	private int	m_weightNum;
	private int	m_frameNum;
	private int m_itemAllNum;
	private	float	m_sliderRate;
	/// <summary>
	/// Labels for category indices 0 to 3; the array length bounds the cycle in CategoryChange.
	/// </summary>
	private	string[]	m_categoryName = new string[] { "全て", "消費", "武具", "収集品"	};
	private ItemBagUIManager.ItemCategory	m_categoryIndex;			//!< カテゴリ形態
	private EquipElementData[]				m_equipElementData;			//!< 装備アイテムデータ
	

	//コンポーネント初期化
	void Awake () {
		// Places the panel half the UI root width left of centre.
		transform.localPosition = new Vector3(-GameSystemBase.UIRootWidth * 0.5f, transform.localPosition.y, transform.localPosition.z);
		gameObject.AddComponent<GuildGarageDepositWindow>();
		m_barPrefab = (GameObject)Resources.Load("ui/GuildWindow/GuildGarageBar");
		barList = new List<GameObject>();
		m_equipBarList = new CompactDictionary<long, GuildGarageBar>();
		m_itemList = new List<List<ItemInfo>>();
		// All ten lists must exist before AllListClear and ListCategory index into them.
		for (int i = 0; i < 10; ++i)
		{
			m_itemList.Add(new List<ItemInfo>());
		}
		myPlayerController = PlayerController.inst;
	}

	IEnumerator Start () {
		yield return InfoUpdate();
	}
	
	void Update () {
	}


	/// <summary>有効化設定</summary>
	public void Exec ( bool in_active ) {
		// Does nothing when the panel is already in the requested state.
		if (gameObject.activeInHierarchy != in_active)
		{
			if (!in_active)
			{
				// Bars are destroyed before hiding, so a later show starts from an empty bar list.
				DeleteBar();
				CommonUtilBase.SetActiveRecursively(gameObject, in_active);
			}
			else
			{
				// Activation comes first because Unity cannot start a coroutine on an inactive
				// GameObject.
				CommonUtilBase.SetActiveRecursively(gameObject, in_active);
				StartCoroutine(InfoUpdate());
			}
		}
	}


	//アイテム情報更新
	private IEnumerator InfoUpdate () {
		m_categoryLabel.text = m_categoryName[(int)m_categoryIndex];
		// The category button is disabled while data loads, so the category cannot change during
		// the rebuild; it is re-enabled at the end.
		m_categoryObj.GetComponent<Collider>().enabled = false;
		m_weightNum = 0;
		
		AllListClear();
		InventoryListResponsePacket	m_inventoryListResPacket	= null;

		//アイテム一覧取得パケット送信処理
		yield return CommonApi.GetInventoryItemListStart(
			(obj) => { m_inventoryListResPacket = obj; }
		);

		// Frame count is the bag capacity and item count is the number of occupied entries; both
		// feed the frame label.
		m_frameNum = m_inventoryListResPacket.inBagFrameCount;
		m_itemAllNum = m_inventoryListResPacket.inBagItemCount;
		for (int count = 0; count < m_itemAllNum; ++count)
		{
			ItemInfo tempItemInfo = new ItemInfo(m_inventoryListResPacket.inBag[count].itemUniqueNo, m_inventoryListResPacket.inBag[count].itemNo, m_inventoryListResPacket.inBag[count].itemCount);
			ItemElement tempItemElement = GlobalResources.instance.itemData.find(tempItemInfo.m_itemNo);
			tempItemInfo.m_itemName = tempItemElement.jpName;
			tempItemInfo.m_itemKind = tempItemElement.itemKind;
			// For example, a weight-3 item stacked 5 adds 15.
			m_weightNum += tempItemElement.weight * tempItemInfo.m_itemNum;
            ListCategory(tempItemInfo);
		}

		// Must finish before bars are built, since CreateBar reads m_equipElementData.Length and
		// the slot IDs.
		yield return EquipDataGet();


		InfoUpdate(m_itemList[(int)m_categoryIndex]);

		m_categoryObj.GetComponent<Collider>().enabled = true;
	}


	/// <summary>アイテム情報更新</summary>
	private void InfoUpdate ( List<ItemInfo> in_itemInfoList ) {
		m_categoryObj.GetComponent<Collider>().enabled = false;
		// Rounds up to whole pages. 23 items give 23/10 = 2, plus 1 for the remainder of 3, so 3
		// pages; 0 items give 0, which is raised to 1 so the label never shows page 0.
		pageMax = in_itemInfoList.Count / maxBarCount;
		if(in_itemInfoList.Count % maxBarCount > 0)
			pageMax++;
		if (pageMax == 0)
			pageMax++;
		// Pulls the current page back when the list has shrunk, e.g. from page 3 to page 2.
		if (numPage > pageMax)
			numPage = pageMax;

		//アイテムが存在する場合
		if (in_itemInfoList.Count > 0)
		{
			CreateExec(in_itemInfoList);
		}
		//存在しない場合
		else
		{
			// An empty category still shows one bar, built from a placeholder item that carries a
			// no-items message.
			ItemInfo tempInfo = new ItemInfo(0, 0, 0);
			tempInfo.m_itemName = "アイテムがありません";
			GameObject tempObj = CreateBar(tempInfo);
			barList.Add(tempObj);
		}

		m_categoryObj.GetComponent<Collider>().enabled = true;
		LabelUpdate();
	}


	private void CreateExec ( List<ItemInfo> in_itemInfoList ) {
		DeleteBar();
		// Page 3 at ten per page starts at index 20; with 23 items currentNum is 3, so indices 20
		// to 22 are shown.
		int baseCount = (numPage-1) * maxBarCount;
		
		int currentNum = in_itemInfoList.Count - baseCount;
		if (currentNum > maxBarCount) currentNum = maxBarCount;
		for (int itemCount = baseCount; itemCount < baseCount + currentNum; ++itemCount)
		{
			GameObject tempObj = CreateBar(in_itemInfoList[itemCount]);
			if (tempObj != null)
			{
				// Stacks bars downward by m_barSpace, at 0, -100 and -200 for the first three.
				tempObj.transform.localPosition = new Vector3(0, barList.Count * -m_barSpace, 0);
				barList.Add(tempObj);
			}
		}
	}


	//バーの作成
	private GameObject CreateBar ( ItemInfo in_itemInfo ) {
		if (m_barPrefab != null)
		{
			GameObject tempBar = CommonApiBase.CreatePreUI(m_barPrefab, m_barParent);
			if (tempBar != null)
			{
				GuildGarageBar	tempBarExec = tempBar.GetComponent<GuildGarageBar>();
				tempBarExec.m_itemInfo = in_itemInfo;
				tempBarExec.m_garageKind = GuildGarageInputExec.GarageKind.Deposit;
				tempBarExec.InfoUpdate();
				bool setBarFlag = false;

				//装備アイテムだったら
				if (in_itemInfo.m_itemKind == (byte)ItemElementBase.NewItemKind.WEAPON || in_itemInfo.m_itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
				{
					// CreateExec does not empty this dictionary when paging, so this check keeps a
					// revisited page from adding the same ID twice.
					if (!GenericDictionaryExtention.ContainsKey(m_equipBarList, in_itemInfo.m_itemUniqueID))
						GenericDictionaryExtention.Add(m_equipBarList, in_itemInfo.m_itemUniqueID, tempBarExec);
					//装備アイテムチェック
					if (m_equipElementData.Length > 0)
					{
						for (int i = 0; i < m_equipElementData.Length; ++i)
						{
							// An equipped item is matched by unique ID against the slot list. The
							// slot also receives this ItemInfo, and the bar gets
							// EquipMarkActiveChange(true, true).
							if (in_itemInfo.m_itemUniqueID == m_equipElementData[i].uniqueID)
							{
								m_equipElementData[i].itemInfo = in_itemInfo;
								tempBarExec.EquipMarkActiveChange(true, true);
								setBarFlag = true;
								break;
							}
						}
					}
				}
				//ショートカットアイテムだったら
				else if (in_itemInfo.m_itemKind == (byte)ItemElementBase.NewItemKind.USE)
				{
					// Consumables registered as a shortcut get EquipMarkActiveChange(false, true)
					// instead.
					if (ShortCutManager.m_inst.myCharaShortcut.IsShortCut(in_itemInfo.m_itemUniqueID))
					{
						tempBarExec.EquipMarkActiveChange(false, true);
						setBarFlag = true;
					}
					else
						setBarFlag = false;
				}

				// Every other bar, including the placeholder, gets EquipMarkActiveChange(true,
				// false).
				if (setBarFlag == false)
				{
					tempBarExec.EquipMarkActiveChange(true, false);
				}

				return tempBar;
			}
		}
		return null;
	}


	//バー削除
	private void DeleteBar () {
		if (barList != null)
		{
			for (int i = 0; i < barList.Count; ++i)
			{
				// DestroyImmediate removes the bars at once, so they are gone before replacements
				// are created in the same frame.
				DestroyImmediate(barList[i]);
			}
			barList.Clear();
		}
	}


	//アイテム情報をカテゴリごとにリスト化
	private void ListCategory ( ItemInfo in_itemInfo ) {
		// Every item goes into index 0. It is then added to at most one of 1 (consumables), 2
		// (weapons and armour) or 3 (collectibles); any other kind appears only under index 0.
		m_itemList[0].Add(in_itemInfo);
		if (in_itemInfo.m_itemKind == (byte)ItemElementBase.NewItemKind.USE)
			m_itemList[1].Add(in_itemInfo);
		else if (in_itemInfo.m_itemKind == (byte)ItemElementBase.NewItemKind.WEAPON || in_itemInfo.m_itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
			m_itemList[2].Add(in_itemInfo);
		else if (in_itemInfo.m_itemKind == (byte)ItemElementBase.NewItemKind.COLLECTION)
			m_itemList[3].Add(in_itemInfo);
	}


	//カテゴリ変更(外部ボタン像から実行)
	public void CategoryChange () {
		// Cycles 0→1→2→3→0. Only the index and label change here; SortBar rebuilds the bars for
		// the category it reads from m_categoryIndex.
		if ((int)m_categoryIndex < m_categoryName.Length - 1)
		{
			m_categoryIndex = (ItemBagUIManager.ItemCategory) ( (int)m_categoryIndex + 1 );
			m_categoryLabel.text = m_categoryName[(int)m_categoryIndex];
		}
		else
		{
			m_categoryIndex = ItemBagUIManager.ItemCategory.All;
			m_categoryLabel.text = m_categoryName[(int)m_categoryIndex];
		}
	}


	/// <summary>
	/// Rebuilds the bars from page 1 of the current category without re-fetching from the server.
	/// </summary>
	public void SortBar ()
	{
		//スプリングソート
		if (m_springPos == null)
			m_springPos = m_barParent.GetComponent<SpringPosition>();
		// SpringPosition is switched off so it does not animate the parent away from the position
		// set below.
		if (m_springPos != null)
			m_springPos.enabled = false;

		//バー廃棄
		DeleteBar();

		GenericDictionaryExtention.Clear(m_equipBarList);

		//品物を0番地に再設置
		m_barParent.localPosition = new Vector3(0, 148.0f, 0);
		numPage = 1;
		InfoUpdate(m_itemList[(int)m_categoryIndex]);
	}

	/// <summary>
	/// Searches the all-items list by unique ID and returns null when the ID is absent.
	/// </summary>
	private ItemInfo	EquipFind ( long in_uniqueID ) {
		if (m_itemList[0] != null)
		{
			for (int i = 0; i < m_itemList[0].Count; ++i)
			{
				if (m_itemList[0][i].m_itemUniqueID == in_uniqueID)
					return m_itemList[0][i];
			}
		}
		return null;
	}

	//装備アイテムデータ取得
	private IEnumerator EquipDataGet ()
	{
		EquipListResponsePacket	equipListResPacket = null;
		// Waits for the server's list of equipped unique IDs, one per slot; a value of 0 or less
		// marks an empty slot.
		yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(obj => equipListResPacket = obj, new EquipListRequestPacket());
		m_equipElementData = new EquipElementData[equipListResPacket.inEquipItemList.Length];
		for (int i = 0; i < equipListResPacket.inEquipItemList.Length; ++i)
		{
			if (equipListResPacket.inEquipItemList[i] > 0)
			{
				// Each equipped ID is resolved from the bag, so this must run after the category
				// lists are filled.
				m_equipElementData[i].itemInfo = EquipFind(equipListResPacket.inEquipItemList[i]);
				m_equipElementData[i].equipElement = GlobalResources.instance.itemData.find(m_equipElementData[i].itemInfo.m_itemNo);
				// Started without waiting for it, so the upgrade-level name arrives later.
				EquipUniqueInfoGet(m_equipElementData[i].itemInfo);
			}
			else
			{
				m_equipElementData[i].itemInfo = null;
				m_equipElementData[i].equipElement = null;
			}
			m_equipElementData[i].uniqueID = equipListResPacket.inEquipItemList[i];
		}
		// Shared with GuildGarageManager; GuildGarageDrawerExec.InfoUpdate waits until this is
		// non-null.
		GuildGarageManager.m_inst.m_equipElementData = m_equipElementData;
	}

	//ユニーク情報受信
	private Coroutine EquipUniqueInfoGet ( ItemInfo in_info ) {
		return StartCoroutine(equipUniqueInfoGet(in_info));
	}

	private IEnumerator equipUniqueInfoGet ( ItemInfo in_info ) {
		ItemInfo	itemInfo = in_info;
		//武具
		if (itemInfo.m_itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
		{
			ItemInfoWeaponResponsePacket	weaponResPacket	= null;
			NetManager.inst.SendPacket(new ItemInfoRequestPacket(itemInfo.m_itemUniqueID), true);
			PacketRecieveHandler	handler	= null;
			handler = (packetType, packet) => {
				// The handler keeps only a weapon-info packet whose unique number matches this
				// item and ignores all other traffic.
				if (packet is ItemInfoWeaponResponsePacket && ((ItemInfoWeaponResponsePacket)packet).inUniqueNo == itemInfo.m_itemUniqueID)
				{
					weaponResPacket = (ItemInfoWeaponResponsePacket)packet;
				}
			};
			NetManager.inst.packetRecieveEvent += handler;
			// Polls once per frame; the handler is removed only after a matching reply has
			// arrived.
			while (weaponResPacket == null)
			{
				yield return null;
			}
			NetManager.inst.packetRecieveEvent -= handler;

			itemInfo.weoinResPacket = weaponResPacket;
			// Upgraded items get the level appended, so an upgrade count of 2 gives the name
			// followed by " Lv2".
			if (weaponResPacket.inUpgradeCount > 0)
			{
				var tempItem = GlobalResources.instance.itemData.find(itemInfo.m_itemNo);
				itemInfo.m_itemName = tempItem.jpName + " Lv" + weaponResPacket.inUpgradeCount.ToString();
			}
		}
		//防具
		else if (itemInfo.m_itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
		{
			ItemInfoClothingResponsePacket	clothingResPacket	= null;
			NetManager.inst.SendPacket(new ItemInfoRequestPacket(itemInfo.m_itemUniqueID), true);
			PacketRecieveHandler	handler	= null;
			handler = (packetType, packet) => {
				if (packet is ItemInfoClothingResponsePacket && ((ItemInfoClothingResponsePacket)packet).inUniqueNo == itemInfo.m_itemUniqueID)
				{
					clothingResPacket = (ItemInfoClothingResponsePacket)packet;
				}
			};
			NetManager.inst.packetRecieveEvent += handler;
			while (clothingResPacket == null)
			{
				yield return null;
			}
			NetManager.inst.packetRecieveEvent -= handler;

			itemInfo.clothResPacket = clothingResPacket;
			if (clothingResPacket.inUpgradeCount > 0)
			{
				var tempItem = GlobalResources.instance.itemData.find(itemInfo.m_itemNo);
				itemInfo.m_itemName = tempItem.jpName + " Lv" + clothingResPacket.inUpgradeCount.ToString();
			}
		}

		//アイテムリストに反映させる
		for (int i = 0; i < m_itemList[0].Count; ++i)
		{
			// Writes the updated ItemInfo back into the all-items list, at the entry with the same
			// unique ID.
			if (m_itemList[0][i].m_itemUniqueID == itemInfo.m_itemUniqueID)
			{
				m_itemList[0][i] = itemInfo;
				break;
			}
		}
	}


	/// <summary>ページ送りアップデート</summary>
	public void PageUpdate ( int in_page ) {
		// With a single page there is nowhere to turn to.
		if (pageMax <= 1)
			return;

		//ろっく開始
		m_leftPageObj.GetComponent<Collider>().enabled = false;
		// The page buttons and the page input are disabled during the rebuild and re-enabled at
		// the end.
		m_rightPageObj.GetComponent<Collider>().enabled = false;
		m_pageInput.GetComponent<Collider>().enabled = false;

		//スプリングソート
		if (m_springPos == null)
			m_springPos = m_barParent.GetComponent<SpringPosition>();
		if (m_springPos != null)
			m_springPos.enabled = false;

		//ページのループ処理
		int changePage = in_page;
		// Wraps around: a page below 1 goes to the last page, and a page past the last goes to 1.
		if (changePage < 1)
			changePage = pageMax;
		else if (changePage > pageMax)
			changePage = 1;

		numPage = changePage;
		LabelUpdate();

		//品物を0番地に再設置
		m_barParent.localPosition = new Vector3(0, 148.0f, -1);
		CreateExec(m_itemList[(int)m_categoryIndex]);

		//ロック解除
		m_leftPageObj.GetComponent<Collider>().enabled = true;
		m_rightPageObj.GetComponent<Collider>().enabled = true;
		m_pageInput.GetComponent<Collider>().enabled = true;
	}


	//ページの部分入力
	public void SubmitTask () {
		int temp;
		// A typed page is clamped rather than wrapped, so 9 with 3 pages becomes 3 and 0 becomes
		// 1; text that is not a number resets to 1.
		if (int.TryParse(m_pageInput.text, out temp))
		{
			//最大値を超えた場合
			if (temp > pageMax)
			{
				temp = pageMax;
			}
			//最小値を下回った場合
			else if (temp < 1)
			{
				temp = 1;
			}
				
			numPage = temp;
			m_pageInput.text = numPage.ToString();
		}
		else
		{
			numPage = 1;
			m_pageInput.text = numPage.ToString();
		}

		// PageUpdate returns early when there is one page, leaving the bars as they are.
		PageUpdate(numPage);
	}


	//リストを全て削除(情報更新の際に削除)
	private void AllListClear () {
		// Clears all ten category lists and the equipment bar map before a server reload.
		for (int i = 0; i < 10; ++i)
		{
			m_itemList[i].Clear();
		}
		
		GenericDictionaryExtention.Clear(m_equipBarList);
	}


	//各ラベル情報更新
	private void LabelUpdate () {
		PlayerStatus playerStatus = myPlayerController.playerStatus;
		// Shows weight as current/max, items as used/capacity, and the page as current/total.
		m_weightLabel.text = m_weightNum.ToString() + "/" + playerStatus.maxWeight.ToString();
		m_frameLabel.text = m_itemAllNum.ToString() + "/" + m_frameNum.ToString();
		m_pageLabel.text = "ページ" + numPage + "/" + pageMax;
		m_pageInput.text = numPage.ToString();
	}

	/// <summary>バーの親を初期化</summary>
	public void BarParentInit () {
		// Resets the bar parent to the same top position that SortBar uses.
		m_barParent.localPosition = new Vector3(0, 148.0f, 0);
	}
}
