/*
 * Lists the items in one floor's challenge-dungeon reward box and sends the player on to
 * appraisal, opening, help or closing. Awake loads the bar prefab, reads the appraisal item number
 * from the constant data, and sets the labels, the help button and focus. Start checks the
 * inventory for that item, then Init fetches the floor's box information, sets the state of the
 * appraise button and rebuilds the item bars. Child windows for appraisal, opening and help are
 * opened with this window deactivated. Their callbacks either reactivate it, re-running Init after
 * a successful appraisal, or report OK to the caller and destroy it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChallengeDungeonRewardWindow : UiPanelControl {

	[SerializeField]
	private UILabel m_LeftTitleLabel;
	[SerializeField]
	private UILabel m_RightTitleLabel;
	[SerializeField]
	private UILabel m_JudgeButtonLabel;
	[SerializeField]
	private UILabel m_OpenButtonLabel;
	[SerializeField]
	private UILabel m_CloseButtonLabel;

	[SerializeField]
	private GameObject m_JudgeButtonObj;

	[SerializeField]
	private UISlicedSprite m_JudgeButtonBack;

	[SerializeField]
	private UIGrid m_RewardBarGrid;

	[SerializeField]
	private UIDraggablePanel m_RewardDraggablePanel;

	[SerializeField]
	private GameObject m_helpBookButton;

	private List<GameObject> m_RewardBarList;
	private GameObject m_RewardBarPrefab;
	private int m_JudgeItemNo;                                  // 鑑定できるアイテムのNO
	private long m_JudgeItemUID;                                  // 鑑定できる所持アイテムのUID
	private bool m_IsJudgeItemPossession = false;               // 鑑定するアイテムを所持しているか(初期をfalseにしとく)
	private int m_ToFloorNo;
	/// <summary>
	/// Holds the single box for m_ToFloorNo; Init fills it and CreateRewardBar reads it.
	/// </summary>
	private ChallengeItemListResponse.BoxInfo m_RewardBoxInfo;

	private HelpBookElement m_helpBookElement;

	private System.Action<GameConstants.WindowResult> m_Result;

	/// <summary>
	/// Kept so that rebuilt bars can be registered again as focus parts after each Init.
	/// </summary>
	private UIFocusableComponent m_FocusCom = null;

	private readonly Color32 OFF_BUTTON_COLOR = new Color32(81, 81, 81, 255);

	public static ChallengeDungeonRewardWindow Create(System.Action<GameConstants.WindowResult> in_result, int in_floor_no){
		var ui = (CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ChallengeDungeon/ChallengeDungeonRewardWindow")).GetComponent<ChallengeDungeonRewardWindow>();
		ui.m_Result = in_result;
		ui.m_ToFloorNo = in_floor_no;
		return ui;
	}

	protected override void Awake() {
		base.Awake();
		m_RewardBarList = new List<GameObject>();
		m_RewardBarPrefab	= Resources.Load("ui/ChallengeDungeon/ChallengeDungeonRewardItemBar") as GameObject;

		// If the constant entry is missing, m_JudgeItemNo keeps its default of 0. Only the first
		// value string is parsed.
		ConstElement constElement = GlobalResources.instance.constData.Find(GameConstants.REWARD_JUDGE_ITEM_NO);
		if(constElement != null) {
			m_JudgeItemNo					= int.Parse(constElement.value[0]);
		}

		m_LeftTitleLabel.text				= StringTable.GetStringTable(StringTable.TableData.REWARD_0);
		m_RightTitleLabel.text				= StringTable.GetStringTable(StringTable.TableData.REWARD_1);
		m_JudgeButtonLabel.text				= StringTable.GetStringTable(StringTable.TableData.REWARD_2);
		m_OpenButtonLabel.text				= StringTable.GetStringTable(StringTable.TableData.REWARD_4);
		m_CloseButtonLabel.text				= StringTable.GetStringTable(StringTable.TableData.COMMON_0);

		SetHelpBookElement();
		SetFocus();
	}

	/// <summary>
	/// The help button stays visible only when a content-invite entry exists for this window, that
	/// entry is enabled, and its help book is found.
	/// </summary>
	private void SetHelpBookElement()
	{
		ContentInviteElement? element = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.ChallengeDungeonRewardWindow);
		if (element.HasValue)
		{
			if (element.Value.isEnable)
			{
				m_helpBookElement = GlobalResources.instance.helpBookData.find(element.Value.help_book_id);
			}
		}

		if (m_helpBookElement == null)
		{
			m_helpBookButton.SetActive(false);
		}
	}

	private IEnumerator Start() {

		CommonApi.CreateConnectDialog();

		yield return CommonApi.GetInventoryItemListStart(
			(obj) => {
				foreach (InventoryListResponsePacket.Bag item in obj.inBag) {
					// The first bag entry with the appraisal item number wins, and its unique
					// number is later passed to the appraisal window.
					if(item.itemNo == m_JudgeItemNo) {
						m_IsJudgeItemPossession = true;
						m_JudgeItemUID = item.itemUniqueNo;
						break;
					}
				}
			}
		);

		// 初期化処理
		yield return Init();
	}

	// 初期化
	private IEnumerator Init() {
		// Init runs from Start and again after a successful appraisal, so it clears the existing
		// bars before fetching again.
		CommonApi.CreateConnectDialog();

		// バーの画面上に表示しているアイテムの削除
		DeleteBar();

		// 宝箱情報を取得(指定したフロア番号のみ)
		yield return CommonApi.ChallengeItemListStart(
			(arg1) => {
				// Only one floor is requested, so the first element of the response is the box for
				// m_ToFloorNo.
				m_RewardBoxInfo = arg1.infoS[0]; //一個しかリクエストしてないので取り出せばOKというかここでしか使ってない
			},
			m_ToFloorNo
		);

		// 宝箱状態=1(鑑定済み)であればボタンを無効に
		if (m_RewardBoxInfo.is_readied){
			// Both branches set the collider, text and colours explicitly, because Init can run
			// again after the box becomes appraised.
			m_JudgeButtonObj.GetComponent<Collider>().enabled = false;
			m_JudgeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.REWARD_3);
			m_JudgeButtonLabel.color = OFF_BUTTON_COLOR;
			m_JudgeButtonBack.color  = OFF_BUTTON_COLOR;
		}else{
			m_JudgeButtonObj.GetComponent<Collider>().enabled = true;
			m_JudgeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.REWARD_2);
			m_JudgeButtonLabel.color = Color.white;
			m_JudgeButtonBack.color  = Color.white;
		}

		// 該当フロアの鑑定物を再度表示
		CreateRewardBar(m_RewardBoxInfo.is_readied);
		CommonApi.DeleteConnectDialog();

		yield return null;
	}

	// 報酬物を表示していく
	private void CreateRewardBar(bool in_isJudged) {
		// Entries whose item number or amount is zero or negative get no bar.
		foreach (CatalogItemInfo item in m_RewardBoxInfo.itemS) {
			if (item.item_no <= 0 || item.item_amount <= 0) {
				continue;
			}
			// 表示位置を設定
			GameObject newBar = CommonApi.CreatePreUI(m_RewardBarPrefab, m_RewardBarGrid.transform);
			if(newBar != null) {
				ChallengeDungeonRewardItemBar rewardBarCs = newBar.GetComponent<ChallengeDungeonRewardItemBar>();

				ItemElement itemElemnt = GlobalResources.instance.itemData.find(item.item_no);

				//anythingアイテムのNoは変わってると思うので、それ用もするためにここで名前文字列はださないように
				String itemName = "???";
				// Before appraisal the name stays "???" and the icon is replaced by a generic
				// category icon, checked in the order pet, weapon, armor, then other. After
				// appraisal the real name and amount are shown, for example "name x 3".
				String itemIconName = itemElemnt.iconPath;
				string wakuName = "waku";

				// レアとスーパーレアは枠を青に
				if(itemElemnt.itemKind == (byte)ItemElementBase.NewItemKind.AVATAR_WEAPON || itemElemnt.itemKind == (byte)ItemElementBase.NewItemKind.AVATAR_ARMOR){
					// Avatar weapon and armor kinds get the blue frame whether or not the box has
					// been appraised.
					wakuName = "waku_blue";
				}

				if(in_isJudged){
					itemName = itemElemnt.jpName + " x " + item.item_amount;
				}else{
					if(itemElemnt.isPet){
						itemIconName = "collect_pet";
					}else if(itemElemnt.isWeapon){
						itemIconName = "collect_sword";
					} else if(itemElemnt.isArmor){
						itemIconName = "collect_armor";
					}else{
						itemIconName = "collect_item";
					}
				}
				rewardBarCs.SetData(itemName, itemIconName, wakuName);

				m_RewardBarList.Add(newBar);
			}
		}
		// Reposition lays out the new bars, and the focus parts are then re-registered so the
		// cursor can reach them.
		m_RewardBarGrid.Reposition();

		//一旦シーンに再度出した時用に再登録
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	// 報酬物を削除していく
	private void DeleteBar(){
		// バーの削除
		if(m_RewardBarList != null) {
			// DestroyImmediate removes the old bars at once, so the grid does not lay them out
			// alongside the new bars built in the same Init.
			for(int i = 0; i < m_RewardBarList.Count;i++) {
				DestroyImmediate(m_RewardBarList[i]);
			}
			m_RewardBarList.Clear();
		}
	}

	public override void OnChildClick(GameObject component) {
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component) {
		switch(component.name) {

			// それぞれ個別挙動
			case "JudgeButton":
				// Appraisal callback: YES reactivates this window and re-runs Init to show the
				// appraised names, CANCEL only reactivates it, and any other result reports OK and
				// closes it.
				gameObject.SetActive(false);

				// 鑑定ウィンドウの生成
				ItemElement judgeItemElement = GlobalResources.instance.itemData.find(m_JudgeItemNo);
				ChallengeDungeonJudgeWindow.Create(
					(res) => {
						if (res == GameConstants.WindowResult.YES){
							// OKが押されたとき
							gameObject.SetActive(true);
							// 該当フロア以下全ての再表示
							StartCoroutine(Init());
						}else if(res == GameConstants.WindowResult.CANCEL){
							// キャンセルが押されたとき
							gameObject.SetActive(true);
						}else{
							//　戻るボタンが押されたとき(引いてはこのウィンドウを消す（戻る）
							m_Result(GameConstants.WindowResult.OK);
							Destroy(gameObject);
						}
					}
					, m_IsJudgeItemPossession
					, judgeItemElement
					, m_JudgeItemUID
					, m_ToFloorNo);
				break;

			case "OpenButton":
				gameObject.SetActive(false);

				ChallengeDungeonRewardOpenWindow openCdro = ChallengeDungeonRewardOpenWindow.Create(
					(res) => {
						
						// The open window reports CANCEL for its cancel, back key and
						// server-failure paths, which brings this window back. Its success path
						// reports OK, which closes this window too.
						if (res == GameConstants.WindowResult.CANCEL){
							// キャンセルが押されたとき
							gameObject.SetActive(true);
						}else{
							// OKが押されたとき

							m_Result(GameConstants.WindowResult.OK);
							Destroy(gameObject);
						}
					}
					, m_ToFloorNo);
				break;

			case "CloseButton":
				// Close and the back key both report OK to the caller.
				m_Result(GameConstants.WindowResult.OK);
				Destroy(gameObject);
				break;

			case "HelpBookButton":
				OnClickHelpBook();
				break;
		}
		yield break;
	}

	// 端末の戻るボタン
	public override void OnBackKey() {
		// 上に子画面があるときは跳ねる
		if(OverlayUiPanelControl.isExist) return;

		m_Result(GameConstants.WindowResult.OK);
		Destroy(gameObject);
	}

	//ヘルプボタン
	private void OnClickHelpBook()
	{
		// The help window's callback reactivates this window whatever its result.
		if (m_helpBookElement == null) return;
		gameObject.SetActive(false);
		var exec = HelpContentExec.Create(
			(bool res) => {
				gameObject.SetActive(true);
			},
			m_helpBookElement
		);
	}

	// 決定などのボタンが押せるフォーカスがある部品
	void SetFocus() {
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
			GetFocusObjList().ToArray()
			, UIFocusableComponent.OperationMode.Cursor
			, gameObject
			);
	}

	/// <summary>
	/// The focus list holds the judge, open and close buttons, plus the child object named
	/// "InfoWindow".
	/// </summary>
	List<GameObject> GetFocusObjList() {
		List<GameObject> o = new List<GameObject>();
		o.Add(m_JudgeButtonObj);
		o.Add(m_OpenButtonLabel.transform.parent.gameObject);
		o.Add(m_CloseButtonLabel.transform.parent.gameObject);
		o.Add(transform.Find("InfoWindow").gameObject);

		return o;
	}
}
