/*
 * Lets the player pick several pets from a list, either to sell them or to use them as fusion
 * material. The left scroll list shows, ten bars per page, each pet from the caller's list that is
 * not yet picked, and the right list shows the picks; clicking a bar moves a pet between the two,
 * going through a status window first when the detail checkbox is on. Every change runs
 * UpdateInfo, which rebuilds the left list, recreates the right bars, refreshes the sell total or
 * asks the server for the fusion EXP and cost, and re-registers the focus targets. OK hands the
 * picks to a sell-confirm or synthesis window and reports back through the stored callback, while
 * Cancel reports CANCEL with an empty list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// 多頭選択窓クラス
/// </summary>
public class PetChooseMenu : UiPanelControl
{
	// 左リストの表示上限
	private const int LEFT_MAX_BAR_NUM = 10;

	//----------------------------------------------

	#region SerializeField

	/// <summary>左タイトルラベル</summary>
	[SerializeField]
	private UILabel m_LeftTitleLabel = null;
	/// <summary>左説明ラベル</summary>
	[SerializeField]
	private UILabel m_LeftMsgLabel = null;
	/// <summary>右タイトルラベル</summary>
	[SerializeField]
	private UILabel m_RightTitleLabel = null;
	/// <summary>右説明ラベル1</summary>
	[SerializeField]
	private UILabel m_RightMsgLabel1 = null;
	/// <summary>右説明ラベル2</summary>
	[SerializeField]
	private UILabel m_RightMsgLabel2 = null;
	/// <summary>右パラメータ名ラベル1</summary>
	[SerializeField]
	private UILabel m_RightParamNameLabel1 = null;
	/// <summary>右パラメータ値ラベル1</summary>
	[SerializeField]
	private UILabel m_RightParamValLabel1 = null;
	/// <summary>右パラメータ名ラベル2</summary>
	[SerializeField]
	private UILabel m_RightParamNameLabel2 = null;
	/// <summary>右パラメータ値ラベル2</summary>
	[SerializeField]
	private UILabel m_RightParamValLabel2 = null;
	/// <summary>右パラメータ名ラベル3</summary>
	[SerializeField]
	private UILabel m_RightParamNameLabel3 = null;
	/// <summary>右パラメータ値ラベル3</summary>
	[SerializeField]
	private UILabel m_RightParamValLabel3 = null;
	/// <summary>OKボタンラベル</summary>
	[SerializeField]
	private UILabel m_OKButtonLabel = null;
	/// <summary>キャンセルボタンラベル</summary>
	[SerializeField]
	private UILabel m_CancelButtonLabel = null;
	/// <summary>左スクロールパネル</summary>
	[SerializeField]
	private ScrollBarPanel_lambda m_LeftScrollPanel = null;
	/// <summary>右スクロールパネル</summary>
	[SerializeField]
	private ScrollBarPanel_lambda m_RightScrollPanel = null;
	/// <summary>ページコントローラ</summary>
	[SerializeField]
	private BarPageControl m_LeftPageCtrl = null;
	/// <summary>詳細チェックボックス</summary>
	[SerializeField]
	private UICheckbox m_DetailCheck = null;
	/// <summary>詳細チェックボックスラベル</summary>
	[SerializeField]
	private UILabel m_DetailCheckLabel = null;

	#endregion

	//----------------------------------------------

	#region プロパティ

	/// <summary>メニューのモード列挙</summary>
	public enum MenuMode
	{
		SELL_SELECT,	// 売却選択
		FUSION_SELECT	// 合成選択
	}

	/// <summary>
	/// Holds the caller's list itself, not a copy; this panel only reads it to derive the left
	/// list.
	/// </summary>
	private List<PetData>		m_AllPetList	= null;		// 表示する全頭リスト
	/// <summary>
	/// Derived list, rebuilt from scratch by CreateLeftPetList on every UpdateInfo.
	/// </summary>
	private List<PetData>		m_LeftPetList	= null;		// 左リスト
	/// <summary>
	/// The player's picks, in the order they were picked, with no duplicates. It is the only list
	/// that clicks change, and the one handed to the OK flow.
	/// </summary>
	private List<PetData>		m_RightPetList	= null;		// 右リスト
	/// <summary>
	/// Fixed pool of LEFT_MAX_BAR_NUM bars, created once in Init and reused for every page.
	/// </summary>
	private List<PetBar>		m_LeftBarList	= null;		// 左リストのバー
	/// <summary>
	/// Replaced on every UpdateRightBar, because the right bars are destroyed and created again
	/// each time.
	/// </summary>
	private List<PetBar>		m_RightBarList	= null;		// 右リストのバー
	private System.Action<GameConstants.WindowResult, List<PetData>>	m_CallBack		= null;		// 戻り値コールバック
	private MenuMode			m_MenuMode		= MenuMode.SELL_SELECT;						// モード判定
	private PetData				m_BasePetData;			// ベースデータ
	private UIFocusableComponent		m_FocusCom		= null;		// フォーカスコンポーネント
	/// <summary>
	/// Set by the first click handler to run in a frame and cleared in LateUpdate, so OnChildClick,
	/// ClickLeftBar and ClickRightBar together handle at most one click per frame.
	/// </summary>
	private bool				m_isAlreadyClick= false;	// 連打防止用

	/// <summary>
	/// Defaults used when the matching constant is missing from constData; Awake overwrites them
	/// when it is present.
	/// </summary>
	private int m_FusionLimitNum		= 30;	//!< 素材可能頭数
	private int m_FusionBonusStartNum	= 11;	//!< 素材ボーナス発生頭数
	private int m_FusionBonusExp		= 10;	//!< 素材ボーナスEXP
	private float m_FusionCampaign		= 1.0f;	//!< 合成キャンペーンval

	#endregion
	
	//----------------------------------------------
	#region インスペクタ初期化
	//----------------------------------------------

	/// <summary>
	/// 生成されたとき
	/// </summary>
	protected override void Awake()
	{
		// 親に通知
		base.Awake();

		// リストを初期化
		m_AllPetList = new List<PetData>();
		// Created here so that the list operations in UpdateInfo work even before Init supplies
		// real data; Init later replaces m_AllPetList with the caller's list.
		m_LeftPetList = new List<PetData>();
		m_RightPetList = new List<PetData>();
		m_LeftBarList = new List<PetBar>();
		m_RightBarList = new List<PetBar>();

		// コールバックを指定
		m_LeftScrollPanel.BarClickFunc = (UnityEngine.GameObject bar) =>
		{
			// Both bar click routes, and the page change below, go through this panel, so every
			// selection change ends in a call to UpdateInfo or UpdateLeftBar.
			ClickLeftBar(bar);
		};
		m_RightScrollPanel.BarClickFunc = (UnityEngine.GameObject bar) =>
		{
			ClickRightBar(bar);
		};
		m_LeftPageCtrl.UpdateFunc = (int page) =>
		{
			// A page change only re-fills the existing left bars; the list contents and the page
			// count stay as they are.
			UpdateLeftBar();
		};

		// パネル強制コンポーネント
		m_OKButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		// Attaches a UiComponentControl to each button object and points it back at this panel,
		// whose OnChildClick tells the two buttons apart by object name.
		m_CancelButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		ConstElement tmpEle;

		{
			// int.Parse throws if the stored text is not a plain integer, so a malformed constant
			// stops Awake at this point.
			tmpEle = GlobalResources.instance.constData.Find(GameConstants.PET_FUSION_LIMIT_NUM);
			if(tmpEle != null) {
				m_FusionLimitNum = int.Parse(tmpEle.value[0]);
			}
		}
		{
			tmpEle = GlobalResources.instance.constData.Find(GameConstants.PET_FUSION_BUNDLE_BONUS);
			if(tmpEle != null) {
				// This constant carries two values: index 0 goes to the bonus start count and
				// index 1 to the bonus EXP.
				m_FusionBonusStartNum = int.Parse(tmpEle.value[0]);
				m_FusionBonusExp = int.Parse(tmpEle.value[1]);
			}
		}
		{
			tmpEle = GlobalResources.instance.constData.Find(GameConstants.PET_FUSION_CAMPAIGN_VALUE);
			if(tmpEle != null) {
				// The invariant culture makes a value such as "1.5" parse the same way on devices
				// whose locale uses a comma as the decimal mark.
				m_FusionCampaign = float.Parse(tmpEle.value[0], CultureInfo.InvariantCulture);
			}
		}
	}

	/// <summary>
	/// 生成する
	/// </summary>
	/// <param name="callBack">戻り値用コールバック</param>
	/// <param name="mode">選択モード</param>
	/// <param name="petList">表示する全頭リスト</param>
	/// <returns>生成した多頭パネル</returns>
	public static PetChooseMenu Create(System.Action<GameConstants.WindowResult, List<PetData>> callBack, MenuMode mode, List<PetData> petList)
	{
		// オブジェクト生成
		PetChooseMenu menu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PetWindow/PetChooseMenu").GetComponent<PetChooseMenu>();
		// Init runs straight after creation, so this overload leaves m_BasePetData unset; fusion
		// mode needs the other overload, because SetText and CalcFusionPrice read the base pet.
		menu.Init(callBack, mode, petList);
		
		return menu;
	}
	public static PetChooseMenu Create(System.Action<GameConstants.WindowResult, List<PetData>> callBack, MenuMode mode, List<PetData> petList, PetData base_pet)
	{
		// オブジェクト生成
		PetChooseMenu menu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PetWindow/PetChooseMenu").GetComponent<PetChooseMenu>();
		// Must be assigned before Init, because Init calls SetText, which in fusion mode reads the
		// base pet's pet_no and st_lv.
		menu.m_BasePetData = base_pet;
		menu.Init(callBack, mode, petList);
		
		return menu;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="callBack">戻り値用コールバック</param>
	/// <param name="mode">テキスト表示モード</param>
	/// <param name="petList">表示する全頭リスト</param>
	public void Init(System.Action<GameConstants.WindowResult, List<PetData>> callBack, MenuMode mode, List<PetData> petList)
	{
		// 外部から指定
		m_CallBack = callBack;
		m_MenuMode = mode;
		// The caller keeps ownership of this list; changes the caller makes to it appear on the
		// next UpdateInfo.
		m_AllPetList = petList;

		// テキスト反映
		SetText();

		// 所持金を取得する
		StartCoroutine(GetMyMoney());

		// 左バーを生成
		m_LeftScrollPanel.CreateAndSetBar<PetBar>( (PetBar bar, int idx) =>
		{
			// Runs once for each of the LEFT_MAX_BAR_NUM bars and makes each bar drag the left
			// scroll panel.
			UIDragPanelContents dpc = bar.gameObject.AddComponent<UIDragPanelContents>();
			dpc.draggablePanel = m_LeftScrollPanel.draggablePanel;
		}, (List<PetBar> list) => {
			m_LeftBarList = list;
		}, LEFT_MAX_BAR_NUM, PetBar.BAR_RES_PATH);
		
		// 最初は表示しない
		foreach(PetBar bar in m_LeftBarList) {
			// Stays hidden until UpdateLeftBar fills the bars, so empty slots never show.
			bar.gameObject.SetActive(false);
		}

		// Must come before UpdateInfo, because UpdateInfo ends with UpdateFocus, which uses the
		// m_FocusCom created here.
		SetFocus();

		// バーを書き換え
		UpdateInfo();
	}

	/// <summary>
	/// 所持金を取得する
	/// </summary>
	private IEnumerator GetMyMoney()
	{
		// Shows the connecting dialog while the request runs; OnBackKey ignores the back key for
		// as long as that dialog exists.
		CommonUtilBase.CreateConnectDialog();

		//所持金取得
		yield return CommonApi.GetCharaStatusStart((ChrStatResponsePacket resPacket) =>
		{
			if(m_MenuMode == MenuMode.SELL_SELECT) {
				// The money goes to a different label in each mode: in sell mode label 3 is
				// disabled, and in fusion mode label 2 shows the fusion cost. For example 1234567
				// is shown as "1,234,567G".
				m_RightParamValLabel2.text = string.Format("{0:#,0}G", resPacket.inHaveMoney);
			}
			else if(m_MenuMode == MenuMode.FUSION_SELECT) {
				m_RightParamValLabel3.text = string.Format("{0:#,0}G", resPacket.inHaveMoney);
			}
		});

		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// インスペクタのテキストを初期化
	/// </summary>
	private void SetText()
	{
		if(m_MenuMode == MenuMode.SELL_SELECT) {
			// Sell mode hides the first message and the third parameter row, since it shows only
			// two values: the total price and the money held.
			m_RightMsgLabel1.enabled = false;
			m_RightParamNameLabel3.enabled = false;
			m_RightParamValLabel3.enabled = false;

			m_LeftTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)4018);
			m_RightTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)4019);
			m_LeftMsgLabel.text = StringTable.GetStringTable((StringTable.TableData)4020);
			m_RightMsgLabel2.text = StringTable.GetStringTable((StringTable.TableData)4023);
			m_RightParamNameLabel1.text = StringTable.GetStringTable((StringTable.TableData)4021);
			m_RightParamNameLabel2.text = StringTable.GetStringTable((StringTable.TableData)4022);
			m_OKButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)4024);
			m_CancelButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1);
		}
		else if(m_MenuMode == MenuMode.FUSION_SELECT) {
			// 基準頭のPet_noを取得
			PetsElement petEle = GlobalResources.instance.petsData.find(m_BasePetData.pet_no);

			m_LeftTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)4054);
			// The right title is built from a format string that takes the base pet's name from
			// petsData and its st_lv.
			m_RightTitleLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)4055), petEle.pet_name, m_BasePetData.st_lv);
			m_LeftMsgLabel.text = StringTable.GetStringTable((StringTable.TableData)4057);
			m_RightMsgLabel1.text = StringTable.GetStringTable((StringTable.TableData)4058);
			m_RightMsgLabel2.text = StringTable.GetStringTable((StringTable.TableData)4060);
			m_RightParamNameLabel1.text = StringTable.GetStringTable((StringTable.TableData)4059);
			m_RightParamNameLabel2.text = StringTable.GetStringTable((StringTable.TableData)4047);
			m_RightParamNameLabel3.text = StringTable.GetStringTable((StringTable.TableData)4048);
			m_OKButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)4056);
			m_CancelButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1);
		}
		m_DetailCheckLabel.text = StringTable.GetStringTable((StringTable.TableData)4034);	// 詳細表示
	}
	
	//----------------------------------------------
	#endregion
	//----------------------------------------------
	#region ボタンイベント（デリゲート）
	//----------------------------------------------

	/// <summary>
	/// 子要素がクリックされたとき
	/// </summary>
	/// <param name="component">クリックされた要素</param>
	public override void OnChildClick(UnityEngine.GameObject component)
	{
		// 連打防止
		if(m_isAlreadyClick) {
			// A second click in the same frame is dropped here, before any button logic runs.
			return;		// 遷移前は選択不可
		}
		// The flag is set even when the clicked object is neither button, so that frame's other
		// clicks are still blocked.
		m_isAlreadyClick = true;

		switch(component.name) {
		case "OKButton":
			ClickOKButton();
			break;
		case "CancelButton":
			ClickCancelButton();
			break;
		}
	}

	/// <summary>
	/// 通信中ではないとき、戻るキーが押されていたら処理する
	/// （通信中に戻るキー処理があると問題が出るので、通信中は処理しないようにした）
	/// </summary>
	public override void OnBackKey()
	{
		if(ConnectingDialogBase.IsExist == false) {
			// Cancel only reports to the callback; closing the panel is left to the caller.
			ClickCancelButton();
		}
	}

	/// <summary>
	/// OKボタンが押されたとき
	/// </summary>
	private void ClickOKButton()
	{
		if(m_RightPetList.Count == 0) {
			// Normally unreachable, because IsOKButton disables the OK collider while nothing is
			// picked; this return is a second guard.
			return;  // 選択してない場合はごまかし
		}
		if(m_MenuMode == MenuMode.SELL_SELECT) {
			// The panel hides instead of being destroyed, so the picks survive if the player backs
			// out of the confirm window.
			this.gameObject.SetActive(false);

			PetSellConfirmMenu sellMenu = null;
			sellMenu = PetSellConfirmMenu.Create(
				(GameConstants.WindowResult res) => {
					if(res == GameConstants.WindowResult.Back) {
						// In sell mode, completion is reported as OK with a null list, not with
						// the sold pets, and this panel is destroyed. Any other result shows the
						// panel again with its picks intact.
						m_CallBack(GameConstants.WindowResult.OK, null);	// OK
						Destroy(this.gameObject);
					}
					else {
						this.gameObject.SetActive(true);
					}
					// The confirm window is destroyed whichever way it closed; the sellMenu
					// variable is assigned before the window can call back.
					Destroy(sellMenu.gameObject);
				},
 				m_RightPetList
			);
		}
		else if(m_MenuMode == MenuMode.FUSION_SELECT) {
			// 余剰経験値を獲得するウィンドウを出した後、自身を破棄
			PetSynthesisMenu.Create(
				(GameConstants.WindowResult res) => {
					if(res == GameConstants.WindowResult.OK) {
						// In fusion mode, only an OK result passes the picked list to the caller
						// and destroys this panel; any other result shows the panel again.
						m_CallBack(res, m_RightPetList);
						Destroy(this.gameObject);
					}
					else {
						this.gameObject.SetActive(true);
					}
				},
				m_RightPetList,
				m_BasePetData
				);
			// Hidden after the synthesis window is created, in contrast with sell mode, which
			// hides first.
			this.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// キャンセルボタンが押されたとき
	/// </summary>
	private void ClickCancelButton()
	{
		// Passes a new empty list rather than null, so the caller can read Count safely.
		m_CallBack(GameConstants.WindowResult.CANCEL, new List<PetData>());	// キャンセル
	}

	/// <summary>
	/// 左リストのバーが押されたとき
	/// </summary>
	/// <param name="bar">バー要素</param>
	private void ClickLeftBar(UnityEngine.GameObject bar)
	{
		// 合成だった場合この段階で枠を超えていたら処理を抑制
		if(m_MenuMode == MenuMode.FUSION_SELECT) {
			// Checked before the click guard and before any detail window opens. For example, with
			// the default limit of 30 and 30 pets picked, a left click does nothing at all.
			if(m_RightPetList.Count >= m_FusionLimitNum) {
				return;
			}
		}

		// 連打防止
		if(m_isAlreadyClick) {
			return;		// 遷移前は選択不可
		}
		m_isAlreadyClick = true;

		// The bar's PetData is captured here, so the detail window's OK adds the pet the bar
		// showed at click time.
		PetBar selectBar = bar.GetComponent<PetBar>();

		// 詳細チェック
		if(m_DetailCheck.isChecked) {
			this.gameObject.SetActive(false);

			PetStatusWindow window = null;
			window = PetStatusWindow.Create( 
				(string btnName) =>
				{
					switch(btnName) {
					case "OkButton":
						this.gameObject.SetActive(true);
						// Contains guards against adding the same pet twice, so the right list
						// never holds duplicates.
						if(m_RightPetList.Contains(selectBar.PetData) == false) {
							m_RightPetList.Add(selectBar.PetData);
						}
						UpdateInfo();
						Destroy(window.gameObject);
						break;
					case "CancelButton":
						this.gameObject.SetActive(true);
						Destroy(window.gameObject);
						break;
					}
				},
			 	selectBar.PetData,
			 	selectBar.Element,
				PetManageWindow.WindowMode.Status
			);
			// The feed button of the shared status window is hidden, and the OK label is
			// relabelled, so that the window acts as a confirm step for adding the pet.
			window.ToFeedButtonObj.gameObject.SetActive(false);
			window.OkButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)4027);	// 決定
			window.CancelButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2);	// キャンセル
		}
		// しなければ即座に選択
		else {
			if(m_RightPetList.Contains(selectBar.PetData) == false) {
				m_RightPetList.Add(selectBar.PetData);
			}
			// Calls UpdateInfo even when the pet was already in the list, so the display stays
			// consistent.
			UpdateInfo();
		}
	}

	/// <summary>
	/// 右リストのバーが押されたとき
	/// </summary>
	/// <param name="bar">バー要素</param>
	private void ClickRightBar(UnityEngine.GameObject bar)
	{
		// 連打防止
		if(m_isAlreadyClick) {
			return;		// 遷移前は選択不可
		}
		m_isAlreadyClick = true;

		PetBar selectBar = bar.GetComponent<PetBar>();

		// 詳細チェック
		if(m_DetailCheck.isChecked) {
			this.gameObject.SetActive(false);

			PetStatusWindow window = null;
			window = PetStatusWindow.Create( 
				(string btnName) =>
				{
					switch(btnName) {
					case "OkButton":
						this.gameObject.SetActive(true);
						// List.Remove only takes out the first match and does nothing if the pet
						// is absent; neither case throws.
						m_RightPetList.Remove(selectBar.PetData);
						UpdateInfo();
						Destroy(window.gameObject);
						break;
					case "CancelButton":
						this.gameObject.SetActive(true);
						Destroy(window.gameObject);
						break;
					}
				},
			 	selectBar.PetData,
			 	selectBar.Element,
				PetManageWindow.WindowMode.Status
			);
			window.ToFeedButtonObj.gameObject.SetActive(false);
			// Same window as for the left list, but its OK label reads as an exclusion, matching
			// the removal in the callback.
			window.OkButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)4031);		// 除外
			window.CancelButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2);	// キャンセル
		}
		// しなければ即座に選択を外す
		else {
			// The fusion limit is not checked here, since removing a pet can only lower the count.
			m_RightPetList.Remove(selectBar.PetData);
			UpdateInfo();
		}
	}
	
	//----------------------------------------------
	#endregion
	//----------------------------------------------
	#region データに関する更新処理
	//----------------------------------------------

	/// <summary>
	/// 売却ダイアログの情報を更新する
	/// </summary>
	private void UpdateInfo()
	{
		// Order matters here: the left list and page are rebuilt before UpdateLeftBar reads them,
		// and the right bars are recreated before UpdateFocus registers them.
		CreateLeftPetList();

		UpdateRightBar();
		UpdateLeftBar();

		if(m_MenuMode == MenuMode.SELL_SELECT) {
			int price = CalcSellPrice(m_RightPetList);
			// The total is recomputed from the whole picked list each time; it is not adjusted
			// step by step.
			m_RightParamValLabel1.text = string.Format("{0:#,0}G", price);
		}
		else if(m_MenuMode == MenuMode.FUSION_SELECT) {
			// The server is asked only when there is at least one material; with none, both values
			// read zero without a request.
			if(m_RightPetList.Count > 0) {
				// Each change starts a new request, and the labels show whichever response arrives
				// last.
				StartCoroutine(
					CalcFusionPrice(m_BasePetData, m_RightPetList)
					);
			}
			else {
				m_RightParamValLabel1.text = string.Format("{0:#,0}EXP", 0);
				m_RightParamValLabel2.text = string.Format("{0:#,0}G", 0);
			}
		}
		// Re-registers the focus parts because UpdateRightBar has just replaced every right bar
		// object.
		UpdateFocus();
	}

	/// <summary>
	/// 左リストをまとめる
	/// </summary>
	private void CreateLeftPetList()
	{
		// Keeps m_AllPetList's order, minus the picked pets. For example, all = A,B,C,D and right
		// = C gives left = A,B,D.
		m_LeftPetList.Clear();
		foreach(PetData pet in m_AllPetList) {
			// 右リストに存在しないものをピックアップ
			if(m_RightPetList.Contains(pet) == false) {
				m_LeftPetList.Add(pet);
			}
		}

		// Recomputes the page count from the new left size. If picking pets removes the last page,
		// the current page is pulled back to the new last page so it never points past the data.
		m_LeftPageCtrl.CalcMaxPage(m_LeftPetList.Count, LEFT_MAX_BAR_NUM);
		if(m_LeftPageCtrl.MaxPage < m_LeftPageCtrl.NowPage) {
			m_LeftPageCtrl.NowPage = m_LeftPageCtrl.MaxPage;
		}
	}
	
	/// <summary>
	/// 左リストを書き換え
	/// </summary>
	private void UpdateLeftBar()
	{
		// Start index of the page. For example, if NowPageAsIdx is 1 and the left list has 14
		// pets, bars 0 to 3 show pets 10 to 13 and bars 4 to 9 are hidden.
		int idx = m_LeftPageCtrl.NowPageAsIdx * LEFT_MAX_BAR_NUM;		// 先頭データ
		foreach(PetBar bar in m_LeftBarList) {
			if(idx < m_LeftPetList.Count) {
				bar.gameObject.SetActive(true);
				// Resets the bar to its normal look, since bar 0 may have been turned into the
				// "none" bar by an earlier call.
				bar.ChangeNormal();
				bar.PetData = m_LeftPetList[idx];
			}
			else {
				bar.gameObject.SetActive(false);
			}
			idx++;
		}

		// データが存在しない場合は「いません」のバーを追加で出す
		if(m_LeftPetList.Count == 0 && 0 < m_LeftBarList.Count) {
			// With no pets left, only bar 0 is re-shown, as a placeholder message rather than a
			// pet.
			m_LeftBarList[0].gameObject.SetActive(true);
			m_LeftBarList[0].ChangeNoneBar(StringTable.GetStringTable((StringTable.TableData)4033));	// 餌がありません
		}

		m_LeftScrollPanel.ScrollReset();
	}
	

	/// <summary>
	/// 右リストを書き換え
	/// </summary>
	private void UpdateRightBar()
	{
		// 一度消すのを待たないとスクロールがハネる
		m_RightScrollPanel.AllBarDestroy();
		// Cleared now because the list callback below assigns the newly created bars.
		m_RightBarList.Clear();
		int barCnt = 1;		// 0を避けるように注意
		if(0 < m_RightPetList.Count) {
			// The bar count is at least one. For example, 0 picks gives 1 bar holding the
			// placeholder, and 3 picks gives 3 pet bars.
			barCnt = m_RightPetList.Count;
		}
		m_RightScrollPanel.CreateAndSetBar<PetBar>( (PetBar bar, int idx) =>
		{
			if(idx < m_RightPetList.Count) {
				bar.PetData = m_RightPetList[idx];
			}
			else {
				// Only reached when nothing is picked, since barCnt equals the pick count whenever
				// it is above zero.
				bar.ChangeNoneBar(StringTable.GetStringTable((StringTable.TableData)4032)); // 餌を選んでください
			}

			UIDragPanelContents dpc = bar.gameObject.AddComponent<UIDragPanelContents>();
			dpc.draggablePanel = m_RightScrollPanel.draggablePanel;
		}, (List<PetBar> list) => {
			m_RightBarList = list;
		}, barCnt, PetBar.BAR_RES_PATH);

		// Resets the scroll after rebuilding, so a shorter list is not left scrolled past its end.
		m_RightScrollPanel.ScrollReset();

		// 部品表示更新
		IsOKButton();
	}

	/// <summary>
	/// 売却金額を取得する
	/// </summary>
	/// <param name="list">売却頭リスト</param>
	/// <returns>売却金額</returns>
	public static int CalcSellPrice(List<PetData> list)
	{
		int sumPrice = 0;
		foreach(PetData pet in list) {
			// A pet whose pet_no is not in petsData adds nothing. An empty list gives 0, and two
			// pets priced 300 and 500 give 800.
			PetsElement ele = GlobalResources.instance.petsData.find(pet.pet_no);
			if(ele != null) {
				sumPrice += ele.sell_price;
			}
		}
		return sumPrice;
	}

	/// <summary>
	/// 合成に関する処理をサーバに投げて結果を取得する
	/// </summary>
	/// <param name="base_pet">合成台に上がっている頭</param>
	/// <param name="list">素材頭リスト</param>
	private IEnumerator CalcFusionPrice(PetData base_pet, List<PetData> list)
	{
		CommonUtilBase.CreateConnectDialog();

		// The server identifies pets by uid, so only the uids of the materials are sent, together
		// with the base pet's uid.
		List<long> uids = new List<long>();
		foreach(PetData d in list) {
			uids.Add(d.pet_uid);
		}
		yield return CommonApi.PetMixCalcStart( (res, lv, exp, cost) => {
			m_RightParamValLabel1.text = string.Format("{0:#,0}EXP", exp);
			m_RightParamValLabel2.text = string.Format("{0:#,0}G", cost);

			// 所持金が足りなければ金額を赤字で表示
			if(cost > PlayerController.inst.playerStatus.money) {
				m_RightParamValLabel2.color = Color.red;
			}
			else {
				m_RightParamValLabel2.color = Color.white;
			}
		}, base_pet.pet_uid, uids.ToArray());
		// Closed after the request finishes; the labels are set inside the response callback
		// before this point.
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// OKボタンの状態を検討する
	/// </summary>
	private void IsOKButton()
	{
		// Both the look and the collider are switched, so a greyed OK cannot be clicked.
		if(m_RightPetList.Count > 0) {
			// 操作の受付、アピアランス処理
			m_OKButtonLabel.color = Color.white;
			m_OKButtonLabel.transform.parent.Find("Background").GetComponent<UISprite>().color = Color.white;
			m_OKButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;
		}
		else {
			// 操作の受付、アピアランス処理
			m_OKButtonLabel.color = Color.gray;
			m_OKButtonLabel.transform.parent.Find("Background").GetComponent<UISprite>().color = Color.gray;
			m_OKButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
		}
	}
	
	//----------------------------------------------
	#endregion
	//----------------------------------------------
	#region フォーカス
	//----------------------------------------------

	/// <summary>
	/// フォーカスを初期化する
	/// </summary>
	private void SetFocus()
	{
		// Registers the current parts as cursor targets; UpdateFocus later swaps the part list on
		// this same component.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
			GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.Cursor,
			this.gameObject
			);
		m_FocusCom.onCancelKeyAction = () => {
			// The cancel key only moves the cursor to the Cancel button; it does not cancel, so
			// backing out takes a second, deliberate press.
			m_FocusCom.SelectObject(m_CancelButtonLabel.transform.parent.gameObject, false);
		};
	}

	/// <summary>
	/// フォーカス情報を更新する
	/// </summary>
	private void UpdateFocus()
	{
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	/// <summary>
	/// フォーカスコンポーネントに登録する部品リストを取得する
	/// </summary>
	private List<UnityEngine.GameObject> GetFocusObjList()
	{
		// The order here is the list registered with the focus component: checkbox, left bars,
		// page buttons, right bars, then OK and Cancel.
		List<UnityEngine.GameObject> list = new List<UnityEngine.GameObject>();
		
		// リストから詳細チェックをピックアップ
		list.Add(m_DetailCheck.gameObject);

		// リストから左バーをピックアップ
		foreach(PetBar bar in m_LeftBarList) {
			// Hidden left bars are included as well, since all bars in the fixed pool are listed.
			list.Add(bar.gameObject);
		}
		// ページボタン
		list.AddRange(m_LeftPageCtrl.GetFocusObjList());

		// リストから右バーをピックアップ
		foreach(PetBar bar in m_RightBarList) {
			list.Add(bar.gameObject);
		}

		// リストからOK/CANCELをピックアップ
		list.Add(m_OKButtonLabel.transform.parent.gameObject);
		list.Add(m_CancelButtonLabel.transform.parent.gameObject);

		return list;
	}

	//----------------------------------------------
	#endregion
	//----------------------------------------------
	#region 汎用処理
	//----------------------------------------------

	/// <summary>
	/// 各クラスのUpdateの終わり際に呼ばれる処理
	/// 子クラスのUpdateと子クラスLateUpdateがすべて呼ばれた後に呼ばれる
	/// </summary>
	protected override void LateUpdate()
	{
		// 親に通知
		base.LateUpdate();

		// Cleared after every component's Update has run, so clicks are accepted again from the
		// next frame.
		m_isAlreadyClick = false;
	}

	//----------------------------------------------
	#endregion
}
