/*
 * Shows a paged list of collection-book items, each with its analysis percentage, beside a detail
 * or preview panel for the selected bar. Init keeps the caller's list and previous window, then
 * InitTask builds the bar pool once and fills it for the requested page. Later page changes refill
 * it through m_BarPageCtrl.UpdateFunc. Clicks are routed by GameObject name, and selecting a bar
 * switches between the fully analysed view (preview and bookmark) and the partial view (analysis
 * button). Registration and back navigation go through the shared CollectBookMenuManager, and
 * m_IsBackKey blocks the back key while InitTask or the bookmark dialogs run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// ショップコレクションブックのアイテム登録画面
public class CollectBookRegistItemMenu : UiPanelControl
{
	/// <summary>
	/// PlayerPrefs key under which ClickBookMark stores the bookmarked item number.
	/// </summary>
	public const string BOOKMARK_ITEM_NO_KEY = "CollectBookBookMarkItemNo";

	private const string NON_SELECT_SPRITE = "windowFrameBlack";	// 非選択時のスプライト
	private const string SELECT_SPRITE = "windowFrameWhite"; // 選択時のスプライト
	private const string DARK_SPRITE = "windowFrameBlack";		// 暗黒時のスプライト

	// バーの最大表示数
	public const int MAX_BAR_COUNT = 10;


	/// <summary>
	/// Number of bars per page and the page size used in index math. Page index 2 starts at list
	/// entry 20.
	/// </summary>
	private const int CAM_HEIGHT = 460;

	// 完全解析のパーセント数
	private const int COMP_ANALYSIS_NUM = 100;

	/// <summary>
	/// ClickBar treats a bar at exactly this value as fully analysed, while UpdateBar tests the
	/// literal 100 for the percent suffix, so both checks must agree.
	/// </summary>
	private const float PAPER_BUTTON_CENTER_POSX = 275f;

	// 色とっといて

	// 非選択の白
	private readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
	// 選択のミドリ
	private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);

	/// <summary>
	/// Shown for a fully analysed item or the empty-list placeholder, and swapped with
	/// m_NonCompRoot.
	/// </summary>
	[SerializeField]
	private GameObject m_CompRoot = null;			// 完全解析のルート

	[SerializeField]
	private GameObject m_NonCompRoot = null;		// 完全解析じゃないとき

	/// <summary>
	/// Preview and detail roots act as two tabs: ClickPreview and ClickDetail always activate one
	/// and deactivate the other.
	/// </summary>
	[SerializeField]
	private GameObject m_PrevRoot = null;			// プレビュー用のキャラを表示

	[SerializeField]
	private GameObject m_DetailRoot = null;			// 完全解析完了後に表示する詳細


	// ボタンの背景（押せてるかどうか）
	[SerializeField]
	private UISprite m_PreviewButtonBack = null;
	/// <summary>
	/// Sprite and color of these backgrounds mark which tab is active (SELECT_SPRITE with
	/// SELECT_COLOR) or grey out the disabled preview button.
	/// </summary>
	[SerializeField]
	private UISprite m_DetailButtonBack = null;

	// ボタンのラベル
	[SerializeField]
	private UILabel m_PreviewButtonLabel = null;
	[SerializeField]
	private UILabel m_DetailButtonLabel = null;


	/// <summary>
	/// Re-parented under m_PrevRoot in Start and again on every ClickPreview.
	/// </summary>
	[SerializeField]
	private AvatarPreview m_AvatarPreview = null;

	// プレビュー画面
	[SerializeField]
	private Camera m_PrevCamera = null;

	// プレビュー画面の背景
	[SerializeField]
	private UISprite m_PrevBack = null;

	// ブックマークボタンのラベル
	[SerializeField]
	private UILabel m_BookMarkButtonLabel = null;

	// アイテムの詳細
	[SerializeField]
	private ItemDescPanel m_ItemDescPanel = null;

	// 完全解析したアイテムバー
	[SerializeField]
	private DispItemBarBase m_DispItemBarBase = null;

	// 解析ボタンのラベル
	[SerializeField]
	private UILabel m_AnalysisButtonLabel = null;

	/// <summary>
	/// Filled once from the string table in SetText.
	/// </summary>
	[SerializeField]
	private UILabel m_DescLabel = null;

	// 解析度合い
	[SerializeField]
	private UILabel m_AnalysisLabel = null;

	// 解析ボタンの背景
	[SerializeField]
	private UISprite m_AnalysisButtonSprite = null;

	// 左上ラベル
	[SerializeField]
	private UILabel m_LeftTitleLabel = null;
	// 右上ラベル
	[SerializeField]
	private UILabel m_RightTitleLabel = null;

	// 戻るボタンのラベル
	[SerializeField]
	private UILabel m_BackButtonLabel = null;

	// バーのページコントローラ
	[SerializeField]
	private BarPageControl m_BarPageCtrl = null;

	// スクロールバーのパネル
	[SerializeField]
	private ScrollBarPanel m_ScrollBarPanel = null;

	// 表示するコレクションブックアイテム一覧
	private List<CollectBookUI.CollectBookItemInfo> m_DispItemList = null;
	// バー一覧
	private List<ItemBarBase> m_BarList = null;
	// 選択中のバー
	private ItemBarBase m_NowSelectBar = null;

	/// <summary>
	/// Checked by OnBackKey; false while InitTask runs and while the bookmark dialogs are open.
	/// </summary>
	private bool m_IsBackKey = true;

	/// <summary>
	/// Handed back to the manager by ClickBack.
	/// </summary>
	private GameObject m_PreMenu = null;
	// マネージャ
	private CollectBookMenuManager m_Mane = null;

	// フォーカスコンポーネント
	private UIFocusableComponent m_FocusCom = null;

	// 初期化
	protected override void Awake()
	{
		// The manager is read through its static Inst, so it must exist before this menu wakes.
		base.Awake();

		// マネージャ取得
		m_Mane = CollectBookMenuManager.Inst;

		// Empty placeholders until Init replaces the item list with the caller's list reference
		// and CreateBar replaces the bar list.
		m_DispItemList = new List<CollectBookUI.CollectBookItemInfo>();
		m_BarList = new List<ItemBarBase>();

		// 描画更新用関数設定
		m_BarPageCtrl.UpdateFunc = (page) => { UpdateBar(0); };
		// Any page change refills the bars and reselects the first bar of the new page.
		m_IsBackKey = true;

		m_PrevRoot.SetActive(false);
		m_DetailRoot.SetActive(true);

		// テキストの設定
		SetText();

		// m_BarList is still empty here, so the focus set holds no bars until InitTask calls
		// SetParts with the rebuilt list.
		SetFocus();
	}

	// テキストの設定
	private void SetText()
	{
		// SetText is only called from Awake.
		m_DetailButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_DETAIL);
		m_PreviewButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_PREVIEW);
		m_BookMarkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_BOOKMARK);
		m_AnalysisButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_ANALYSIS);

		m_DescLabel.text = StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_REGIST_DESC);

	}

	// インスタンス生成
	static public CollectBookRegistItemMenu Create()
	{
		// Instantiates the prefab under the UI root; Init must be called afterwards before the
		// menu shows any items.
		CollectBookRegistItemMenu menu = 
			CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/CollectBook/CollectBookRegistItemMenu").GetComponent<CollectBookRegistItemMenu>();
		
		//プレファブ取得
		CommonApiBase.AddDeleteUIObject(menu.gameObject);
		return menu;
	}

	// 初期化
	public void Init(GameObject preWindow, List<CollectBookUI.CollectBookItemInfo> dispItemList, string leftTitle)
	{
		// Only this overload resets m_IsBackKey up front; both end in InitTask, which sets it
		// again.
		m_IsBackKey = true;

		m_PreMenu = preWindow;
		m_DispItemList = dispItemList;

		m_LeftTitleLabel.text = leftTitle;
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_BACK);

		
		// Starts on page 1 with the first bar selected.
		InitTask(1, 0);
	}

	// 初期化(サーチ用)
	public void Init(GameObject preWindow, List<CollectBookUI.CollectBookItemInfo> dispItemList, string leftTitle, int page, int idx)
	{
		// Search overload: reopens on a given page with bar idx of that page selected. idx must be
		// below the bar count and point to a filled bar.
		m_PreMenu = preWindow;
		m_DispItemList = dispItemList;

		m_LeftTitleLabel.text = leftTitle;
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_BACK);

		InitTask(page, idx);
	}

	// 初期化のタスク
	private void InitTask(int page,int idx)
	{
		// The connect dialog and the false back-key flag cover the synchronous rebuild below and
		// are removed once it finishes.
		CommonUtilBase.CreateConnectDialog();
		m_IsBackKey = false;

		// ダミー数字を入れておく
		m_BarPageCtrl.NowPage = 1;
		// Placeholder page values are set before CreateBar; the requested page is applied only
		// after CreateBar has computed the page count.
		m_BarPageCtrl.MaxPage = 1;

		// ボタンの作成
		CreateBar();

		// 細かい設定
		m_BarPageCtrl.NowPage = page;
		// Fills the bars for the page and selects bar idx through ClickBar.
		UpdateBar(idx);

		m_IsBackKey = true;
		CommonUtilBase.DeleteConnectDialog();

		// Runs after UpdateBar, so it overrides any bookmark button visibility that selection set.
		if (m_Mane.IsUsePaperMode)
		{
			SetPaperUseMode();
		}

		// Refreshes the focus set now that m_BarList holds the real bars.
		m_FocusCom.SetParts(GetFocusObjList(), true);

	}


	// 印刷物使用時の設定
	private void SetPaperUseMode()
	{
		// ブックマークボタンを非表示に
		m_BookMarkButtonLabel.transform.parent.gameObject.SetActive(false);
	}

	// 初期設定
	private void Start()
	{
		// Attaches UiComponentControl to each button's parent with panelControll set to this menu;
		// together with OnChildClick, this routes button clicks to this menu by object name.
		m_AnalysisButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_BookMarkButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		m_PreviewButtonBack.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_DetailButtonBack.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		// 親の設定
		m_AvatarPreview.transform.parent = m_PrevRoot.transform;
		// リセットする場所
		m_AvatarPreview.ResetRootPos();
		// 回転などをリセットする場所
		m_AvatarPreview.ResetModelTransform();
		// カメラの情報をリセットする場所
		m_AvatarPreview.ResetPreviewCamera();

		// ローカル位置設定
		m_PrevCamera.transform.localPosition = new Vector3(0.0f, 0.7f, -2f);

		//画面全体サイズに対して背景の占める割合
		float screenRateX = (
			m_AvatarPreview.transform.parent.localPosition.x + m_PrevBack.transform.localPosition.x
			- m_PrevBack.transform.localScale.x / 2
			+ GameSystemBase.UIRootWidth / 2
		) / GameSystemBase.UIRootWidth;

		//画面全体サイズに対して背景の占める割合
		float screenWidthRateX = (m_PrevBack.transform.localScale.x / GameSystemBase.UIRootWidth);


		//画面全体サイズに対して背景の占める割合
		float screenRateY = (
			m_AvatarPreview.transform.parent.localPosition.y + m_PrevBack.transform.localPosition.y
			- m_PrevBack.transform.localScale.y / 2
			+ GameSystemBase.UIRootHeight / 2
		) / GameSystemBase.UIRootHeight;

		//画面全体サイズに対して背景の占める割合
		float screenWidthRateY = (m_PrevBack.transform.localScale.y / GameSystemBase.UIRootHeight);

		// Restricts the preview camera to the rectangle covered by m_PrevBack, so the model
		// renders only inside the background.
		m_PrevCamera.rect = new Rect(screenRateX, screenRateY, screenWidthRateX, screenWidthRateY);
	}

	// バー作成！！
	// ※継承用関数
	protected virtual void CreateBar()
	{
		// Existing bars are destroyed first so that repeated calls don't stack new bars on old
		// ones.
		m_ScrollBarPanel.AllBarDestroy();

		// The per-bar callback does nothing; m_BarList is replaced with the list the panel reports
		// back.
		m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>(
			(bar, idx) => {  },
			(list) => { m_BarList = list; }
			, MAX_BAR_COUNT, ItemBarBase.ResPath, this);

		// バーの総数を計算させる
		m_BarPageCtrl.CalcMaxPage(m_DispItemList.Count, MAX_BAR_COUNT);
	}


	// バー更新！！
	// ※継承用関数
	protected virtual void UpdateBar(int idx)
	{
		// First list entry for the current page. With 23 items on page index 2, entries 20 to 22
		// fill three bars and the remaining bars are hidden.
		int listIdx = 0;
		// 表示している内容を加算する
		listIdx = m_BarPageCtrl.NowPageAsIdx * MAX_BAR_COUNT;

		foreach (var bar in m_BarList)
		{
			// 表示されている内容なら
			if (listIdx < m_DispItemList.Count)
			{
				// バーを表示
				bar.gameObject.SetActive(true);
				// ノーマルモードにします
				bar.NormalMode();

				bar.ChangeNormalColor();

				// 現在表示しているリストを参照して、内容をセットする
				InventoryListResponsePacket.Bag setBag = new InventoryListResponsePacket.Bag();
				// Only the item number is filled in the bag; count and parameter labels are
				// cleared just below.
				setBag.itemNo = m_DispItemList[listIdx].itemNo;

				// 表示処理設定
				bar.SetItem(setBag);

				bar.ParamLabel.text = string.Empty;
				bar.ItemCountLabel.text = string.Empty;

				int analysisNum = m_DispItemList[listIdx].analysisVal;

				// Partly analysed items get the percentage in their name, for example "(45%)".
				if (analysisNum != 100)
				{
					bar.NameLabel.text += ("(" + analysisNum + "%)");
				}

				// The percentage is kept on the bar as a string, and ClickBar parses it back to
				// choose the view.
				bar.ExAttr1 = analysisNum.ToString();
			}
			else
			{
				bar.gameObject.SetActive(false);
			}

			listIdx++;
		}

		// 表示切替！！
		if (m_DispItemList.Count != 0)
		{
			// m_NowSelectBar is set before ClickBar because ClickBar first resets the old
			// selection's color through it; on the first fill it would otherwise still be null.
			m_BarList[idx].ChangeSelectColor();
			m_NowSelectBar = m_BarList[idx];

			ClickBar(m_BarList[idx].gameObject);

			// Runs after ClickBar and, for a fully analysed item, after the SetDesc that SetComp
			// already ran.
			SetDesc();
		}
		else
		{
			// 何もないときはアイテムなしを表示
			SetNoItemBar();
		}

		// スクロールを元に戻す
		m_ScrollBarPanel.ScrollReset(false);
	}

	// アイテムがないときの表示
	private void SetNoItemBar()
	{
		// The first bar is reused as a "no item" entry. ClickBar returns early for it, so the
		// selection never moves past the placeholder.
		m_CompRoot.SetActive(true);
		m_NonCompRoot.SetActive(false);
		m_ItemDescPanel.DescText = string.Empty;

		m_BarList[0].gameObject.SetActive(true);
		m_NowSelectBar = m_BarList[0];
		m_BarList[0].NoItemMode();


		// 右ラベルを設定
		m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ITEM_NONE);

		m_BookMarkButtonLabel.transform.parent.gameObject.SetActive(false);

		m_DispItemBarBase.ItemNone();

		// プレビューボタンをお試し可能かどうか
		m_PreviewButtonBack.transform.parent.GetComponent<Collider>().enabled = false;
		m_PreviewButtonBack.spriteName = NON_SELECT_SPRITE;
		m_PreviewButtonBack.color = Color.gray;
		m_PreviewButtonLabel.color = Color.gray;
	}

	/* -------------------- クリック関連 -------------------- */

	// UIクリック
	public override void OnChildClick(GameObject component)
	{
		// Dispatch relies on the clicked object's name, so renaming a button or bar in the prefab
		// silently stops its handler.
		switch (component.name)
		{
			case "AnalysisButton": ClickAnalysis(); break;
			case "BookMarkButton": 
				StartCoroutine(ClickBookMark()); 
				break;
			case "BackButton": ClickBack(); break;
			case "ItemBarBase": ClickBar(component); break;
			case "PreviewButton": ClickPreview(); break;
			case "DetailButton": ClickDetail(); break;
		}
	}

	// バックキー
	public override void OnBackKey()
	{
		// Back presses are dropped while the flag is false, which prevents leaving
		// mid-initialisation or under the bookmark dialogs.
		if(m_IsBackKey)
			ClickBack();
	}

	// 解析ボタン
	private void ClickAnalysis()
	{
		// Collects every bag entry with the selected item number, since the bag can hold several
		// entries for one item.
		List<InventoryListResponsePacket.Bag> regList = new List<InventoryListResponsePacket.Bag>();

		// 登録できるアイテムを取得
		foreach(var item in m_Mane.MyBagRegistItemList)
		{
			if( m_NowSelectBar.ItemInfo.itemNo == item.itemNo)
			{
				regList.Add(item);
			}
		}

		// Started on the manager, so the registration coroutine belongs to the manager's lifetime
		// rather than this menu's.
		m_Mane.StartCoroutine(m_Mane.ItemRegistTask(regList));
	}

	// ブックマーク
	private IEnumerator ClickBookMark()
	{
		// The preview model is hidden while the dialogs are up and shown again at the end,
		// whatever the answer.
		m_AvatarPreview.ModelDisp = false;

		m_IsBackKey = false;

		// ボタン選択状況をためておく
		bool result = false;

		// YesNoウィンドウの作成
		YesNoWindowWithFrame yenoWin = YesNoWindowWithFrame.Create(
			(res) => { result = res; }
		);
		yenoWin.SetModal();

		// テキストの設定
		ItemElement element = GlobalResources.instance.itemData.find(m_NowSelectBar.ItemInfo.itemNo);

		string titleMsg1 = string.Format(StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_BOOKMARK_CONFIRM), element.jpName);
		yenoWin.SetMsgLabel(StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_BOOKMARK), titleMsg1, StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_BOOKMARK_CONFIRM_SUB), string.Empty);

		// ボタンのテキスト設定
		yenoWin.SetButtonLabel(StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_BOOKMARK_YES), StringTable.GetStringTable(StringTable.TableData.COMMON_NO));

		// A destroyed Unity object compares as false, so this waits until the Yes/No window has
		// closed; result is written by its callback before that.
		while (yenoWin)
		{
			yield return null;
		}

		// yesが押された時
		if (result)
		{
			// ブックマークにするアイテムを記す
			PlayerPrefs.SetInt(BOOKMARK_ITEM_NO_KEY, m_NowSelectBar.ItemInfo.itemNo);

			OKWindow okWin = OKWindow.Create();

			string bookmarkMsg = string.Format(StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_BOOKMARK_DONE), element.jpName);
			okWin.SetText(StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_BOOKMARK), bookmarkMsg);
			okWin.SetButtonText(StringTable.GetStringTable(StringTable.TableData.COMMON_OK));

			okWin.SetModal();

			// The OK window is awaited until it deactivates, then destroyed here.
			while (okWin.gameObject.activeSelf)
			{
				yield return null;
			}

			GameObject.Destroy(okWin.gameObject);
		}

		m_AvatarPreview.ModelDisp = true;

		m_IsBackKey = true;
		yield break;
	}

	// 戻る
	private void ClickBack()
	{
		// The manager handles leaving this screen, given the window to return to.
		m_Mane.BackFromRegistList(m_PreMenu);
	}

	// バーのクリック
	private void ClickBar(GameObject component)
	{
		// Any running preview is stopped before switching items.
		m_AvatarPreview.PreviewEnd();
		m_NowSelectBar.ChangeNormalColor();

		// 押されたバーを選択状態にさせる
		ItemBarBase bar = component.GetComponent<ItemBarBase>();
		bar.ChangeSelectColor();

		// The placeholder bar is recolored but not stored as the selection and has no item to
		// show.
		if (bar.IsNoneBar)
		{
			return;
		}

		m_NowSelectBar = bar;

		// ExAttr1 always holds the percentage written by UpdateBar.
		int analysisNum = int.Parse(bar.ExAttr1);

		// 解析度合いで機能を制限数
		if(analysisNum == COMP_ANALYSIS_NUM)
		{
			SetComp();
		}
		else
		{
			SetNotComp(analysisNum);
		}

		ItemElement element = GlobalResources.instance.itemData.find(bar.ItemInfo.itemNo);

		// Partly analysed items show the percentage in the title, for example "Name (45%)".
		if (analysisNum != COMP_ANALYSIS_NUM)
		{
			m_RightTitleLabel.text = element.jpName + " (" + analysisNum + "%)";
		}
		else
		{
			m_RightTitleLabel.text = element.jpName;
		}
	}

	// 解析度合いによって表示を切り替える
	private void SetNotComp(int analysisNum)
	{
		m_CompRoot.SetActive(false);
		m_NonCompRoot.SetActive(true);

		// 文言をセット
		m_AnalysisLabel.text =  string.Format(StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_ANALYSIS_RATE), analysisNum);

		// The analysis button exists only on the player's own book; elsewhere it is hidden
		// entirely.
		if(m_Mane.IsOwn)
		{
			// 解析ボタン表示
			m_AnalysisButtonLabel.transform.parent.gameObject.SetActive(true);

			// 解析ボタン使えるかどうかで変化させる
			if (IsAnalysisButton())
			{
				// 使える時
				m_AnalysisButtonLabel.color = Color.white;
				m_AnalysisButtonSprite.color = Color.white;
				// The button is enabled only when the bag holds the item (IsAnalysisButton);
				// otherwise it is greyed and its Collider is off.
				m_AnalysisButtonSprite.transform.parent.GetComponent<Collider>().enabled = true;
			}
			else
			{
				//使えない時
				m_AnalysisButtonLabel.color = Color.gray;
				m_AnalysisButtonSprite.color = Color.gray;
				m_AnalysisButtonSprite.transform.parent.GetComponent<Collider>().enabled = false;
			}
		}
		else
		{
			// 解析ボタンを表示しない
			m_AnalysisButtonLabel.transform.parent.gameObject.SetActive(false);
		}
	}

	// 解析ボタンが使用できるか
	private bool IsAnalysisButton()
	{
		// Linear scan of the manager's registrable bag items for the selected item number.
		foreach (var item in  m_Mane.MyBagRegistItemList)
		{
			if (item.itemNo == m_NowSelectBar.ItemInfo.itemNo)
			{
				// 存在する場合は使用可能
				return true;
			}
		}

		// ないなら使用不可
		return false;
	}

	// 解析完了時
	private void SetComp()
	{
		m_CompRoot.SetActive(true);
		m_NonCompRoot.SetActive(false);

		ItemElement element = GlobalResources.instance.itemData.find(m_NowSelectBar.ItemInfo.itemNo);

		// Only item kinds that change appearance may be previewed; PrevButtonOnOff then also
		// checks gender.
		switch(element.itemKind)
		{
			// 見た目が変わる種類
			case (byte)ItemElementBase.NewItemKind.WEAPON:
			case (byte)ItemElementBase.NewItemKind.AVATAR_WEAPON:
			case (byte)ItemElementBase.NewItemKind.AVATAR_ARMOR:
				PrevButtonOnOff(true);
				break;

			// ツール
			case (byte)ItemElementBase.NewItemKind.ARMOR:
				// ARMOR items with subkind 4 or 42 get no preview; other ARMOR subkinds do.
				if(element.itemsubKind == 4 ||
					element.itemsubKind == 42)
				{
					PrevButtonOnOff(false);
				}
				else
				{
					// それ以外は見た目が変わるツールなのでプレビューさせる
					PrevButtonOnOff(true);
				}
				break;

			default:
				PrevButtonOnOff(false);
				break;
		}

		// ブックマークを表示する条件
		if (m_Mane.IsOwn && PlayerPrefs.GetInt("CollectBookFlagBookMark",0) != 0 && m_Mane.IsUsePaperMode == false)
		{
			// 自分のみかつブックマークできるとき かつ　印刷物モードじゃない
			m_BookMarkButtonLabel.transform.parent.gameObject.SetActive(true);
		}
		else
		{
			// それ以外はブックマーク出さない
			m_BookMarkButtonLabel.transform.parent.gameObject.SetActive(false);
		}

		SetDesc();
	}

	// アイテムの説明
	private void SetDesc()
	{
		// Each new description also switches back to the detail tab, closing any open preview
		// view.
		ClickDetail();

		m_DispItemBarBase.SetItemInfo(m_NowSelectBar.ItemInfo);

		// ラベルを消しておく
		m_DispItemBarBase.ItemCountLabel.text = string.Empty;
		m_DispItemBarBase.ParamLabel.text = string.Empty;

		ItemElement element = GlobalResources.instance.itemData.find(m_NowSelectBar.ItemInfo.itemNo);
		m_ItemDescPanel.DescText = element.jpDescription;
	}

	// プレビュークリック
	private void ClickPreview()
	{
		m_PreviewButtonBack.spriteName = SELECT_SPRITE;
		m_PreviewButtonBack.color = SELECT_COLOR;

		m_DetailButtonBack.spriteName = NON_SELECT_SPRITE;
		m_DetailButtonBack.color = NON_SELECT_COLOR;

		// アクティブ切り替え
		m_DetailRoot.SetActive(false);
		m_PrevRoot.SetActive(true);

		ItemElement element = GlobalResources.instance.itemData.find(m_NowSelectBar.ItemInfo.itemNo);

		// プレビュー開始
		m_AvatarPreview.PreviewStart(element);

		// 親の設定
		m_AvatarPreview.transform.parent = m_PrevRoot.transform;
		// リセットする場所
		m_AvatarPreview.ResetRootPos();
		// 回転などをリセットする場所
		m_AvatarPreview.ResetModelTransform();
		// カメラの情報をリセットする場所
		m_AvatarPreview.ResetPreviewCamera();

		// アイテムに合わせて変化させる部分
		// ローカル位置設定
		m_PrevCamera.transform.localPosition = new Vector3(0.0f,0.7f,-2f);

		//画面全体サイズに対して背景の占める割合
		float screenRateX = (
			m_AvatarPreview.transform.parent.localPosition.x + m_PrevBack.transform.localPosition.x
			- m_PrevBack.transform.localScale.x / 2
			+ GameSystemBase.UIRootWidth / 2
		) / GameSystemBase.UIRootWidth;

		//画面全体サイズに対して背景の占める割合
		float screenWidthRateX = (m_PrevBack.transform.localScale.x / GameSystemBase.UIRootWidth);


		//画面全体サイズに対して背景の占める割合
		float screenRateY = (
			m_AvatarPreview.transform.parent.localPosition.y + m_PrevBack.transform.localPosition.y
			- m_PrevBack.transform.localScale.y / 2
			+ GameSystemBase.UIRootHeight / 2
		) / GameSystemBase.UIRootHeight;

		//画面全体サイズに対して背景の占める割合
		float screenWidthRateY = (m_PrevBack.transform.localScale.y / GameSystemBase.UIRootHeight);

		m_PrevCamera.rect = new Rect(screenRateX, screenRateY, screenWidthRateX, screenWidthRateY);
	}

	// 説明
	private void ClickDetail()
	{
		m_PreviewButtonBack.spriteName = NON_SELECT_SPRITE;
		m_PreviewButtonBack.color = NON_SELECT_COLOR;

		m_DetailButtonBack.spriteName = SELECT_SPRITE;
		m_DetailButtonBack.color = SELECT_COLOR;

		m_DetailRoot.SetActive(true);
		m_PrevRoot.SetActive(false);
	}

	// プレビューだせるかどうかで切り替える(見た目に変化がある装備)
	private void PrevButtonOnOff(bool isVisible)
	{
		// Preview is allowed only if the item is unisex or matches the player avatar's sex, and
		// only if the caller passed true.
		int sex = NetManager.inst.mainPlayer.FieldPlayerCtrl.GetAvatar.sex_no;
		ItemElement element = GlobalResources.instance.itemData.find(m_NowSelectBar.ItemInfo.itemNo);

		// みんなか、性別が一致してる　かつ　見た目に影響を与えるならプレビューを押せるようにさせる
		if ((element.gender == (int)ItemGenderFlag.Unisex || element.gender == sex) && 
			isVisible)
		{
			// プレビューボタンをお試し可能かどうか
			m_PreviewButtonBack.transform.parent.GetComponent<Collider>().enabled = true;
			m_PreviewButtonBack.spriteName = NON_SELECT_SPRITE;
			m_PreviewButtonBack.color = NON_SELECT_COLOR;
			m_PreviewButtonLabel.color = Color.white;
		}
		else
		{
			// 押せるようにさせない
			// プレビューボタンをお試し可能かどうか
			m_PreviewButtonBack.transform.parent.GetComponent<Collider>().enabled = false;
			m_PreviewButtonBack.spriteName = NON_SELECT_SPRITE;
			m_PreviewButtonBack.color = Color.gray;
			m_PreviewButtonLabel.color = Color.gray;
		}
	}

	// 解析率を返す
	private int GetAnalysisNum(int itemNo)
	{
		// Returns 0 when the manager's dictionary has no entry for the item number.
		CollectBookUI.CollectBookItemInfo? retInfo = m_Mane.GetCollectBookItemFromAssortItemDic(itemNo);

		if(retInfo.HasValue)
		{
			return retInfo.Value.analysisVal;
		}
		else
		{
			return 0;
		}
	}

	// 遷移終了時
	private void OnDestroy()
	{
		// Stops the preview so the preview model does not outlive this menu.
		m_AvatarPreview.PreviewEnd();
	}

	// フォーカスの設定
	private void SetFocus()
	{
		// Cursor-mode focus over the objects from GetFocusObjList, owned by this menu's
		// GameObject.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),UIFocusableComponent.OperationMode.Cursor,gameObject);
	}

	// フォーカス対象物を取得
	private List<GameObject> GetFocusObjList()
	{
		// Rebuilt on each call, so it reflects the current m_BarList, the page controls and the
		// buttons, including hidden ones.
		List<GameObject> retList = new List<GameObject>();

		foreach(var item in m_BarList)
		{
			retList.Add(item.gameObject);
		}

		retList.AddRange(m_BarPageCtrl.GetFocusObjList());

		retList.Add(m_BackButtonLabel.transform.parent.gameObject);

		retList.Add(m_DetailButtonLabel.transform.parent.gameObject);
		retList.Add(m_PreviewButtonLabel.transform.parent.gameObject);

		retList.AddRange(m_ItemDescPanel.GetFocusObjList());
		retList.Add(m_BookMarkButtonLabel.transform.parent.gameObject);
		retList.Add(m_AnalysisButtonLabel.transform.parent.gameObject);

		return retList;
	}


}
