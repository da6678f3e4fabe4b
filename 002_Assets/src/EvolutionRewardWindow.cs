/*
 * Shows the reward garage as pages of up to ten item bars and lets the player claim one entry or
 * all of them. InfoUpdate fetches the garage into m_Bags, derives the page count, clamps the
 * current page and builds either that page's bars or one disabled placeholder. The page buttons
 * and the page input rebuild the bars through PageUpdate and CreateExec. After a claim, this
 * window and the linked EvolutionBagWindow are both refreshed, and focus navigation combines the
 * bag window's objects with this window's.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

// 報酬一括受け取りウィンドウ
public class EvolutionRewardWindow : UiPanelControl
{
	/// <summary>
	/// Name of the method the bars call back on this GameObject when one is selected; it has to
	/// match SelectExec.
	/// </summary>
	private readonly string SELECT_METHOD_NAME = "SelectExec";

	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_TextLabel;
	[SerializeField]
	private UILabel m_PageLabel;
	[SerializeField]
	private UILabel m_AllAcceptButtonLabel;
	[SerializeField]
	private InputCheck m_PageInput;
	[SerializeField]
	private GameObject m_AllAcceptButtonObj;
	[SerializeField]
	private UISprite m_AllAcceptButtonBack;

	readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15, 0, -1);
	readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0, 0, 480, 400);
	readonly Color32 OFF_BUTTON_COLOR = new Color32(0x51, 0x51, 0x51, 0xff);

	#region スクロールバー
	[SerializeField]
	private UIGrid m_Grid;
	[SerializeField]
	private UIDraggablePanel m_DraggablePanel;
	#endregion スクロールバー
	private List<ItemInfoBar> m_BarList;
	private GameObject m_BarPrefab;

	private SpringPosition m_SpringPos;
	private EvolutionBagWindow m_EvolutionBag;

	private InventoryListResponsePacket.Bag[] m_Bags;

	/// <summary>
	/// Number of bars per page, and also the divisor used for m_PageMax.
	/// </summary>
	readonly int MAX_BAR_COUNT = 10;
	
	private int m_PageMax = 1;
	private int m_NumPage = 1;

	public static EvolutionRewardWindow Create(EvolutionBagWindow bag)
	{
		EvolutionRewardWindow ret = CommonApiBase.CreateUi("UI Root (2D)", "ui/EvolutionDungeonController/EvolutionRewardWindow").GetComponent<EvolutionRewardWindow>();
		ret.m_EvolutionBag = bag;

		return ret;
	}

	protected override void Awake()
	{
		base.Awake();

		m_BarPrefab = (GameObject)Resources.Load("ui/EvolutionDungeonController/EvolutionRewardItemBar");
		m_BarList = new List<ItemInfoBar>();

		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.EVOLUTION_DUNGEON_REWARD_TITLE);
		m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.EVOLUTION_DUNGEON_REWARD_TEXT);
		m_AllAcceptButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.EVOLUTION_DUNGEON_ALL_ACCEPT);

		var posision = this.transform.localPosition;

		// Sets x to half the UI root width less 265, for example 215 when the width is 960; y and
		// z are kept.
		this.transform.localPosition =
			new Vector3((GameSystemBase.UIRootWidth * 0.5f) - 265f, posision.y, posision.z);
	}

	IEnumerator Start()
	{
		yield return InfoUpdate();
	}

	/// <summary>
	/// Returns the Coroutine so callers can yield until the list has been rebuilt.
	/// </summary>
	public Coroutine infoUpdate()
	{
		return StartCoroutine(InfoUpdate());
	}

	// 情報更新
	IEnumerator InfoUpdate()
	{
		// 一旦消す
		DeleteBar();

		yield return CommonApi.ListupSubBagStart(
			(InventoryListResponsePacket.Bag[] in_bags, int cap) =>
			{
				this.m_Bags = in_bags;
			},
		InventoryType.REWARD_GARAGE);

		// Page count is the ceiling of the bag count over ten, with at least one page: 23 bags
		// give 2 plus 1 for the remainder, which is 3 pages; 20 bags give 2; 0 bags give 0, which
		// is raised to 1.
		this.m_PageMax = this.m_Bags.Length / MAX_BAR_COUNT;

		if (this.m_Bags.Length % MAX_BAR_COUNT > 0f)
		{
			this.m_PageMax += 1;
		}

		if (this.m_PageMax == 0)
		{
			this.m_PageMax += 1;
		}

		// When a claim shrinks the list, a current page past the end falls back to the last page.
		if (this.m_NumPage > this.m_PageMax)
		{
			this.m_NumPage = this.m_PageMax;
		}

		PageLabelUpdate();

		// With an empty garage, a single bar in off mode fills the list, and the all-accept button
		// loses its collider and is greyed out.
		if (m_Bags.Length <= 0)
		{
			// ボタンを押せなくする
			var obj = CommonApiBase.CreatePreUI(this.m_BarPrefab, this.m_Grid.transform);

			var bar = obj.GetComponent<ItemInfoBar>();

			bar.SetOffMode();
			m_BarList.Add(bar);

			m_Grid.Reposition();

			m_AllAcceptButtonObj.GetComponent<Collider>().enabled = false;
			m_AllAcceptButtonBack.color = OFF_BUTTON_COLOR;
			m_AllAcceptButtonLabel.color = OFF_BUTTON_COLOR;

			yield break;
		}

		m_AllAcceptButtonObj.GetComponent<Collider>().enabled = true;
		m_AllAcceptButtonBack.color = Color.white;

		CreateExec();

		UpdateFocusList();
	}

	// 生成する
	void CreateExec()
	{
		DeleteBar();

		// Index of the page's first bag. For example, page 3 of 23 bags starts at 20 and creates 3
		// bars, while a full page is capped at MAX_BAR_COUNT.
		var start_count = (m_NumPage - 1) * this.MAX_BAR_COUNT;

		var create_count = m_Bags.Length - start_count;

		if (create_count > this.MAX_BAR_COUNT)
		{
			create_count = MAX_BAR_COUNT;
		}

		for (int i = start_count; i < start_count + create_count; i++)
		{
			GameObject obj = CommonApiBase.CreatePreUI(this.m_BarPrefab, this.m_Grid.transform);
			if (obj != null)
			{
				// ドラッグのイベントを有効にする
				var panel_content = obj.AddComponent<UIDragPanelContents>();
				panel_content.draggablePanel = this.m_DraggablePanel;

				var bar = obj.GetComponent<ItemInfoBar>();

				var element = GlobalResources.instance.itemData.find(m_Bags[i].itemNo);

				bar.WindowHalfSize = 200f;

				bar.SetBag(m_Bags[i]);
				bar.SetEventReceiver(gameObject, SELECT_METHOD_NAME);
				bar.SetLabel(element.jpName, string.Empty);
				bar.SetEquipMark(false, string.Empty, Color.white, Color.white);

				m_BarList.Add(bar);
			}
		}

		// リポジッション
		m_Grid.Reposition();
	}

	/// <summary>
	/// Bars are destroyed immediately rather than at frame end, so a following Grid.Reposition lays
	/// out only the new bars.
	/// </summary>
	void DeleteBar()
	{
		if (this.m_BarList != null)
		{
			for (int i = 0; i < this.m_BarList.Count; i++)
			{
				DestroyImmediate(this.m_BarList[i].gameObject);
			}

			this.m_BarList.Clear();
		}
	}

	//アイテムを選択したら
	void SelectExec(InventoryListResponsePacket.Bag bag)
	{
		// Only bags with a positive unique number open the count window. Both this window and the
		// bag window are hidden while it is open and are shown again whatever its result.
		if (bag.itemUniqueNo > 0)
		{
			CommonUtilBase.SetActiveRecursively(this.m_EvolutionBag.gameObject, false);
			CommonUtilBase.SetActiveRecursively(gameObject, false);

			EvolutionRewardItemCountWindow.Create((res) =>
			{
				CommonUtilBase.SetActiveRecursively(this.m_EvolutionBag.gameObject, true);
				CommonUtilBase.SetActiveRecursively(gameObject, true);

				// 取得に成功したら再度情報を一覧を取得する
				if (res == GameConstants.WindowResult.OK)
				{
					StartCoroutine(InfoUpdate());
					StartCoroutine(m_EvolutionBag.Init());
				}
			}, bag);
		}
	}

	void PageLabelUpdate()
	{
		this.m_PageLabel.text =
			StringTable.GetStringTable(StringTable.TableData.IN_GAME_PAGE) +
			this.m_NumPage.ToString() + "/" + m_PageMax.ToString();

		this.m_PageInput.text = this.m_NumPage.ToString();
	}

	public void DraggablePanelReset()
	{
		this.m_DraggablePanel.transform.localPosition = this.DEFAULT_PANEL_POS;

		this.m_DraggablePanel.panel.clipRange = this.DEFAULT_PANEL_CLIPRANGE;
	}

	// ページの更新
	void PageUpdate(int in_page)
	{
		// A single page has nothing to switch to, so the buttons and the input leave the bars as
		// they are.
		if (this.m_PageMax <= 1)
		{
			return;
		}

		if (this.m_SpringPos == null)
		{
			this.m_SpringPos = this.m_DraggablePanel.GetComponent<SpringPosition>();
		}

		if (this.m_SpringPos != null)
		{
			this.m_SpringPos.enabled = false;
		}

		// Page numbers wrap around. With 3 pages, going left from page 1 asks for 0 and lands on
		// 3, and going right from page 3 asks for 4 and lands on 1.
		int num = in_page;
		if (num < 1)
		{
			num = m_PageMax;
		}
		else if (num > m_PageMax)
		{
			num = 1;
		}

		this.m_NumPage = num;

		DraggablePanelReset();
		CreateExec();
		PageLabelUpdate();
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case "LeftPageButton":
				PageUpdate(this.m_NumPage - 1);
				break;

			case "RightPageButton":
				PageUpdate(this.m_NumPage + 1);
				break;

			case "AcceptButton":
				StartCoroutine(OnClickTask(component));
				break;
		}
	}

	IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
			case "AcceptButton":

				yield return AllAcceptTask((text, success, pet_get) =>
				{
					this.m_EvolutionBag.gameObject.SetActive(false);
					this.gameObject.SetActive(false);

					// CANCEL from the result window closes the bag window through DestroyObj; any
					// other result shows both windows again and refreshes them.
					ChallengeDungeonRewardAllAcceptWindow.Create((res) =>
					{
						if (res == GameConstants.WindowResult.CANCEL)
						{
							m_EvolutionBag.DestroyObj();
						}
						else
						{
							this.m_EvolutionBag.gameObject.SetActive(true);
							this.gameObject.SetActive(true);

							StartCoroutine(InfoUpdate());
							StartCoroutine(m_EvolutionBag.Init());
						}
					}, text, success, pet_get);

				});

				break;
		}

		yield break;
	}

	/// <summary>
	/// Moves each non-empty bag from the reward garage one request at a time and builds one text
	/// line per item, with pets listed without a count. Each successful move is reported to the
	/// quest progress manager. The callback gets the success lines and true only when every
	/// attempted move succeeded. Otherwise it gets only the failed lines and false, so 3 tries with
	/// 2 moves report the one failed line.
	/// </summary>
	IEnumerator AllAcceptTask(Action<string, bool, bool> res)
	{
		CommonUtilBase.CreateConnectDialog();

		var success_text = string.Empty;
		var fail_text = string.Empty;

		var exec_cnt = 0;
		var accepted_cnt = 0;

		var pet_get = false;

		CommonUtilBase.CreateConnectDialog();

		foreach (var info in m_Bags)
		{
			if (info.itemNo <= 0 || info.itemCount <= 0)
			{
				continue;
			}

			var s_res = ServerApiResult.ERROR;

			yield return CommonApi.MoveFromGarageStart(
				(ServerApiResult obj) => { s_res = obj; },
				InventoryType.REWARD_GARAGE, info.itemUniqueNo, info.itemCount);

			CommonUtilBase.DeleteConnectDialog();

			var ele = GlobalResources.instance.itemData.find(info.itemNo);

			exec_cnt++;


			var text = string.Empty;

			if (ele.isPet)
			{
				pet_get = true;

				text = ("・" + ele.jpName + "\n");
			}
			else
			{
				text = ("・" + ele.jpName + " x" + info.itemCount + "\n");
			}

			if (s_res == ServerApiResult.INVENTORY_MOVE)
			{
				SceneManager.questProgressManager.SetTargetItemInfo(ele.itemNo, info.itemCount);

				accepted_cnt++;
				success_text += text;
			}
			else
			{
				fail_text += text;
			}
		}

		if (exec_cnt <= accepted_cnt)
		{
			res.Invoke(success_text, true, pet_get);
		}
		else
		{
			res.Invoke(fail_text, false, pet_get);
		}

		CommonUtilBase.DeleteConnectDialog();
	}

	// 入力
	public override void OnChildSubmit(GameObject component)
	{
		if (component.name == "PageInput")
		{
			// The typed page is parsed within 1 and m_PageMax and written back to the input before
			// the page is rebuilt.
			this.m_NumPage = CommonUtilBase.StringToInt(1, this.m_PageMax, this.m_PageInput.text);
			this.m_PageInput.text = this.m_NumPage.ToString();

			// ページを更新する
			PageUpdate(this.m_NumPage);
		}
	}

	// フォーカスリストの更新
	void UpdateFocusList()
	{
		// The bag window's focus component gets its own objects first, followed by this window's;
		// InfoUpdate calls this after building the bars.
		List<GameObject> obj_list = new List<GameObject>();
		obj_list.AddRange(m_EvolutionBag.GetFocusObjList());
		obj_list.AddRange(GetFocusObjList());
		m_EvolutionBag.m_FocusCom.SetParts(obj_list, true);
	}

	/// <summary>
	/// Returns the current bars in list order, then the left button, the page input and the right
	/// button.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> obj_list = new List<GameObject>();
		foreach (ItemInfoBar item in this.m_BarList)
		{
			obj_list.Add(item.gameObject);
		}

		obj_list.Add(transform.Find("LeftPageButton").gameObject);
		obj_list.Add(this.m_PageInput.gameObject);
		obj_list.Add(transform.Find("RightPageButton").gameObject);

		return obj_list;
	}
}
