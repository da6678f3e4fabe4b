/*
 * Runs the my-page panel: it fills the labels, fetches course and coin info, and runs one
 * sub-screen at a time chosen by child button clicks. OnChildClick moves m_Select to an _Init
 * state and turns on a full-screen blocking collider. Update then advances Init, Main and End over
 * successive frames, hiding this panel through its tweens while a web view, status-effect window
 * or mail window is open, and showing it again at End. Returning to Invalid releases the collider.
 * Before the state machine runs, Update starts a receipt-consume coroutine whenever an unpaid
 * receipt exists and skips state handling until that coroutine finishes.
 */
using System;
using System.Collections;
using UnityEngine;
using PaidShop;

/// <summary>マイページ画面</summary>
public class MyPageWindow : UiPanelControl
{
	/// <summary>呼び出し元の種類。</summary>
	public enum eCalledKind
	{
		/// <summary>タイトル画面から呼ばれる。</summary>
		TITLE,
		/// <summary>ゲーム中の画面から呼ばれる。</summary>
		GAME_MENU,
	}

	/// <summary>
	/// Activated only when the window is created with GAME_MENU; see CreateMyPageWindow.
	/// </summary>
	[SerializeField]private GameObject m_ButtonStatusEffect = null;     // 状態異常ボタン......ゲーム中のみ有効
	[SerializeField]private GameObject m_ButtonMail = null;             // メールボタン......ゲーム中のみ有効

	[SerializeField]private UILabel m_MyPageTitleLabel = null;
	[SerializeField]private UILabel m_ButtonCourseLabel = null;		// コース購入ボタン
	[SerializeField]private UILabel m_ButtonShopLabel = null;			// 道場ショップボタン
	[SerializeField]private UILabel m_ButtonCoinLabel = null;			// コイン購入ボタン
	[SerializeField]private UILabel m_ButtonCloseLabel = null;			// 閉じるボタン
	[SerializeField]private UILabel m_ButtonMailLabel = null;           // メールボタンラベル
	[SerializeField]private UILabel m_ButtonStatusEffectLabel = null;	// 状態異常ボタンラベル
	[SerializeField]private UILabel m_CoinTitleLabel = null;			// 所有コインラベル
	[SerializeField]private UILabel m_CoinCountLabel = null;			// 所有コイン枚数ラベル
	[SerializeField]private UILabel m_CourseTitleLabel = null;			// 契約コースラベル
	[SerializeField]private UILabel m_CourseExpTitleLabel = null;		// 経験値ラベル
	[SerializeField]private UILabel m_CourseExpValueLabel = null;		// 経験値
	[SerializeField]private UILabel m_CourseBagTitleLabel = null;		// バッグラベル
	[SerializeField]private UILabel m_CourseBagValueLabel = null;		// バッグ値
	[SerializeField]private UILabel m_CourseWarehouseTitleLabel = null;	// 倉庫ラベル
	[SerializeField]private UILabel m_CourseWarehouseValueLabel = null;	// 倉庫値
	[SerializeField]private UILabel m_CourseCharaTitleLabel = null;		// キャララベル
	[SerializeField]private UILabel m_CourseCharaValueLabel = null;		// キャラ値

	/// <summary>
	/// Sized in Start to 1.5 times the UI root and enabled while a sub-screen runs, so clicks hit
	/// it instead of the buttons.
	/// </summary>
	[SerializeField]private BoxCollider m_NoButtonCollision = null;		// どのボタンも押してはいけないときにボタンを押すと反応する
	/// <summary>
	/// Matched by GameObject name against m_MainBtnTransformTitle when opened from the title
	/// screen.
	/// </summary>
	[SerializeField] private GameObject[] m_MainBtnList = null;         // メイン画面のボタンリスト
	[SerializeField] private GameObject[] m_MainBtnTransformTitle = null;   // メイン画面のボタンの位置取得用リスト

	/// <summary>
	/// Leaves Invalid only through OnChildClick, and returns to Invalid only at the end of a flow
	/// in Update.
	/// </summary>
	private eSelect m_Select 						= eSelect.Invalid;
	private PaidShopWebViewWindow paidShopWebViewWindow = null;

	/// <summary>所有コイン枚数</summary>
	private int m_Coin 								= 0;

	private eCalledKind m_CalledKind 				= eCalledKind.TITLE;

	MyPageStatusEffectWindow m_StatusEffectWindow 	= null;

	/// <summary>
	/// Collected from this GameObject in CreateMyPageWindow; SetVisible plays them forward to show
	/// and backward to hide.
	/// </summary>
	private UITweener[] m_Tweens = null;                                        // チュートリアルなど開いたら下がるパネルをUITweenerから開く閉じる

	NoticeMailMenuWindow m_MailMenuWindow = null;

	/// <summary>
	/// Each flow uses three consecutive values, Init, Main and End, advanced by Update; Close
	/// destroys the window.
	/// </summary>
	private enum eSelect
	{
		Invalid = 0,
		Course_Init = 1,	Course_Main = 2,	Course_End = 3,
		Shop_Init = 4,		Shop_Main = 5,		Shop_End = 6,
		BuyCoin_Init = 7,	BuyCoin_Main = 8,	BuyCoin_End = 9,
		StatusEffect_Init = 10,	StatusEffect_Main = 11,	StatusEffect_End = 12,
		Mail_Init = 13,     Mail_Main = 14,     Mail_End = 15,

		Close,
	}

	// Webページ.
	private const string URI_COURSE_PAGE = "/payment/course/";
	private const string URI_BUYCOIN_PAGE = "/payment/coin/";

	/// <summary>マイページ画面を生成する</summary>
	public static MyPageWindow CreateMyPageWindow(eCalledKind _kind)
	{
		// パブリック版では表示しない。
		if (GameSystemBase.DevelopFlag == false){
			// Returns null when DevelopFlag is false, so callers must handle a null window.
			return null;
		}

		
		GameObject go = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/MyPage/MyPageWindow");
		MyPageWindow _window = go.GetComponent<MyPageWindow>();

		_window.m_CalledKind = _kind;
		CommonUtilBase.SetActiveRecursively(_window.m_ButtonStatusEffect, _window.m_CalledKind == eCalledKind.GAME_MENU);
		CommonUtilBase.SetActiveRecursively(_window.m_ButtonMail, _window.m_CalledKind == eCalledKind.GAME_MENU);

        // タイトルから呼び出しだったらボタンを元の位置に戻す
        if (_window.m_CalledKind == eCalledKind.TITLE && _window.m_MainBtnList != null && _window.m_MainBtnTransformTitle != null)
        {
            // Each main button takes the local position of the first title-layout object with the
            // same name; buttons with no match keep their position.
            foreach (GameObject _mainBtn in _window.m_MainBtnList)
            {
                foreach (GameObject _titleBtn in _window.m_MainBtnTransformTitle)
                {
                    if (_mainBtn.name == _titleBtn.name)
                    {
                        _mainBtn.transform.localPosition = _titleBtn.transform.localPosition;
                        break;
                    }
                }
            }
        }

		// Must be assigned before SetVisible, which iterates this array.
		_window.m_Tweens = _window.GetComponents<UITweener>();	// UITweenerを取得
		_window.SetVisible(true);

		// 課金初期化
		BillingUtil.InitBilling((bool isSuc) => { }, _window);

		return _window;
	}


	/// <summary>
	/// 生成
	/// </summary>
	private void CreateWebView(string redirect_page_uri)
	{
		// An existing web view is reused, so a second call before DeleteWebView keeps the first
		// page URI.
		if (paidShopWebViewWindow == null){
			//!< 道場課金と違う画面遷移を行うのでど根性で作った
			paidShopWebViewWindow = PaidShopWebViewWindow.LoginWebShop(redirect_page_uri, UGUI.CanvasManager.Layer.Dialog);
		}
	}

	/// <summary>
	/// 削除
	/// </summary>
	private void DeleteWebView()
	{
		if (paidShopWebViewWindow == null)
		{
			return;
		}

        // Destroys the view and clears the reference so that the next CreateWebView builds a new
        // one.
        GameObject.Destroy(paidShopWebViewWindow.gameObject);
		paidShopWebViewWindow = null;
	}

	protected override void Awake()
	{
		base.Awake();
		// Set for the lifetime of the window; OnDestroy clears it.
		NetManager.inst.isMypageReading = true;
	}

	private void OnDestroy()
	{
		// Because cleanup happens here, the DestroyImmediate in the Close state also tears down
		// billing, the web view and the status window.
		BillingUtil.CloseBilling();
		DeleteWebView();
		if (m_StatusEffectWindow != null)
		{
			UnityEngine.Object.Destroy(m_StatusEffectWindow.gameObject);
			m_StatusEffectWindow = null;
		}
		NetManager.inst.isMypageReading = false;

	}

	//! Use this for initialization
	void  Start()
	{
		//---------------------------------------------------
		//!< 文字列の初期化......有がついているのですべて文字コードを書いとく
        m_MyPageTitleLabel.text 			= StringTable.GetStringTable(StringTable.TableData.MYPAGE_TITLE		);
		m_ButtonCourseLabel.text 			= StringTable.GetStringTable(StringTable.TableData.MYPAGE_COURSE	);
		m_ButtonShopLabel.text	 			= StringTable.GetStringTable(StringTable.TableData.MYPAGE_SHOP		);
		m_ButtonCoinLabel.text 				= StringTable.GetStringTable(StringTable.TableData.MYPAGE_BUY_COIN	);
		m_ButtonCloseLabel.text 			= StringTable.GetStringTable(StringTable.TableData.MYPAGE_CLOSE		);
        m_ButtonMailLabel.text              = StringTable.GetStringTable(StringTable.TableData.MYPAGE_MAIL);
        m_ButtonStatusEffectLabel.text 		= StringTable.GetStringTable(StringTable.TableData.MYPAGE_STATUS_EFFECT);
		m_CoinTitleLabel.text 				= StringTable.GetStringTable(StringTable.TableData.MYPAGE_COIN		);
		m_CourseTitleLabel.text 			= StringTable.GetStringTable(StringTable.TableData.MYPAGE_COURSE);
		m_CourseExpTitleLabel.text 			= StringTable.GetStringTable(StringTable.TableData.MYPAGE_EXP);
		m_CourseBagTitleLabel.text 			= StringTable.GetStringTable(StringTable.TableData.MYPAGE_BAG);
		m_CourseWarehouseTitleLabel.text 	= StringTable.GetStringTable(StringTable.TableData.MYPAGE_WAREHOUSE);
		m_CourseCharaTitleLabel.text 		= StringTable.GetStringTable(StringTable.TableData.MYPAGE_CHARA);

		//---------------------------------------------------
		//!< 変動するコイン枚数
		m_CoinCountLabel.text = m_Coin.ToString();

		//---------------------------------------------------
		//!< ボタンを押してはいけないときは、押しても反応しないようにする
		m_NoButtonCollision.size = new Vector3(GameSystemBase.UIRootWidth * 1.5f, GameSystemBase.UIRootHeight * 1.5f, 1.0f);
		// Placed one unit below the panel's local z so that it overlaps the whole panel.
		m_NoButtonCollision.center = new Vector3(0.0f, 0.0f, transform.localPosition.z - 1.0f);
		// Starts disabled; only OnChildClick turns it on.
		m_NoButtonCollision.enabled = false;

		//---------------------------------------------------
		//!< APIでデータ取得
		StartCoroutine(RequestAll());
	}

	//! throw対策用フラグ
	bool isTaskingReceiptConsume = false;
	private IEnumerator ConsumeReceiptTask(){
		// Blocks Update from starting a second consume and pauses the state machine while this
		// runs.
		isTaskingReceiptConsume = true;

		// レシートが存在する場合はレシートの消費を行う
		if (paidShopWebViewWindow != null){
			// The web view is hidden while the touch mask and connect dialog are shown, and
			// restored once the refetch is done.
			paidShopWebViewWindow.SetVisibilityOnWebView(false);
		}
		CommonUtil.CreateUITouchMask(-510f);
		CommonUtilBase.CreateConnectDialog();

		// レシートの消費
		yield return BillingUtil.RequestConsumeAllTask((aaa) => { });

		// ユーザーデータ／コースの再取得
		yield return RequestAll();

		// Re-checked because the state machine may not have a web view open when this runs.
		if (paidShopWebViewWindow != null){
			paidShopWebViewWindow.SetVisibilityOnWebView(true);
		}
		CommonUtilBase.DeleteConnectDialog();
		CommonUtil.RemoveUITouchMask();

		isTaskingReceiptConsume = false;
	}

	void Update()
	{
		// すでにタスクが立ち上がっている場合は抜ける
		if (isTaskingReceiptConsume)
		{
			return;
		}

		// 未消費レシートの存在を調査
		if (!isTaskingReceiptConsume &&  BillingUtil.ExistUnpaidReceipt()){
			// Returns straight away so the state step waits a frame; the flag set in the coroutine
			// holds it off after that.
			StartCoroutine(ConsumeReceiptTask());
			return;
		}

		switch(m_Select)
		{
		case eSelect.Course_Init:
			CreateWebView(URI_COURSE_PAGE);
			SetVisible(false);
			m_Select = eSelect.Course_Main;
			break;
		case eSelect.Course_Main:
			// Polled each frame until the page is closed, then the course info is refetched before
			// the End step.
			if (!paidShopWebViewWindow.IsOpenWebView)
			{
				StartCoroutine(RequestGetUserCourse());
				m_Select = eSelect.Course_End;
			}
			break;
		case eSelect.Course_End:
			// Runs on the frame after the refetch is started, not after it finishes.
			DeleteWebView();
			SetVisible(true);
			m_Select = eSelect.Invalid;
			break;

        case eSelect.Shop_Init:
            m_Select = eSelect.Shop_Main;
            // Shop_Main has no case below, so the state remains Shop_Main after this.
            CreateACShopManager();
            break;

		case eSelect.BuyCoin_Init:
			CreateWebView(URI_BUYCOIN_PAGE);
			SetVisible(false);
			m_Select = eSelect.BuyCoin_Main;
			break;
		case eSelect.BuyCoin_Main:
			if (!paidShopWebViewWindow.IsOpenWebView)
			{
				// The coin count is refetched once the coin page closes; Update copies m_Coin into
				// the label every frame.
				StartCoroutine(RequestGetShopCoinCount());
				m_Select = eSelect.BuyCoin_End;
			}
			break;
		case eSelect.BuyCoin_End:
			DeleteWebView();
			SetVisible(true);
			m_Select = eSelect.Invalid;
			break;

        // 状態異常画面
        case eSelect.StatusEffect_Init:
            GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/MyPage/MyPageStatusEffectWindow");
			m_StatusEffectWindow = obj.GetComponent<MyPageStatusEffectWindow>();
			SetVisible(false);
			m_Select = eSelect.StatusEffect_Main;
            break;
        case eSelect.StatusEffect_Main:
            // Polled each frame until the status window reports it is finished.
            if(m_StatusEffectWindow.IsEnd)
            {
				m_Select 		= eSelect.StatusEffect_End;
            }
            break;
        case eSelect.StatusEffect_End:
			UnityEngine.Object.Destroy(m_StatusEffectWindow.gameObject);
			m_StatusEffectWindow = null;
			SetVisible(true);
			m_Select 	= eSelect.Invalid;
            break;

        case eSelect.Mail_Init:
            // The result callback does nothing; Mail_Main instead waits for the window object to
            // go away.
            m_MailMenuWindow = NoticeMailMenuWindow.Create((res) => { });
            SetVisible(false);
            m_Select = eSelect.Mail_Main;
            break;

        case eSelect.Mail_Main:
            // Unity's overloaded comparison treats a destroyed window as null, which is what ends
            // this step.
            if(m_MailMenuWindow == null)
            {
                UIManager.MainUIVisible = false;
                m_Select = eSelect.Mail_End;
            }
            break;

        case eSelect.Mail_End:
            SetVisible(true);
            m_Select = eSelect.Invalid;
            break;

		case eSelect.Close:
			// タイトル画面から呼ばれていた
			if (m_CalledKind == eCalledKind.TITLE){
				if (TitleWindowExec.m_instance != null)
				{
					TitleWindowExec.m_instance.OpenClose(true);
				}
			}
			// ゲーム中に呼ばれていた。
			else {
				UIManager.MainUIVisible = true;
			}
			// Destroying immediately runs OnDestroy, which closes billing and clears
			// isMypageReading.
			GameObject.DestroyImmediate(this.gameObject);
			break;
		}

		// 何もタスクを実行出てない時は、ボタンを押してはいけないフラグを解除する。
		if (m_Select == eSelect.Invalid)
		{
			// Runs every idle frame, so the blocking collider is released as soon as a flow
			// returns to Invalid.
			SetNoButtonFlag(false);
		}


		//! UIに表示する
		//---------------------------------------------------
		//!< 変動するコイン枚数
		m_CoinCountLabel.text = m_Coin.ToString();
	}

	//! 子供のボタンをクリックした場合
	public override void OnChildClick(GameObject _component)
	{
		// どれか.選択したら何もしない
		if (m_Select != eSelect.Invalid) return;

		// Button names must match exactly; any other name leaves m_Select at Invalid and the
		// collider off.
		switch(_component.name)
		{
		case "ButtonCourse": m_Select = eSelect.Course_Init; break;
		case "ButtonShop": m_Select = eSelect.Shop_Init; break;
		case "ButtonBuyCoin": m_Select = eSelect.BuyCoin_Init; break;
		case "ButtonStatusEffect": m_Select = eSelect.StatusEffect_Init; break;
        case "ButtonMail": m_Select = eSelect.Mail_Init; break;
		case "ButtonClose": m_Select = eSelect.Close; break;
		}

		// が、走った場合は、ボタンを押してはいけないフラグをオンにしておく。
		if (m_Select != eSelect.Invalid)
		{
			// Blocks further clicks until Update brings the state back to Invalid.
			SetNoButtonFlag(true);
		}
	}

	/// <summary>
	/// Shop(ショップ)を作る
	/// </summary>
	private void CreateACShopManager()
	{
	}

	/// <summary>
	/// どのボタンも押してはいけないフラグをオンにする
	/// </summary>
	private void SetNoButtonFlag(bool _enable)
	{
		// Only toggles the collider; it does not change m_Select.
		m_NoButtonCollision.enabled = _enable;
	}
	/// <summary>
	/// APIでユーザーのコースを受け取ってくる
	/// </summary>
	private IEnumerator RequestGetUserCourse()
	{
        CommonUtilBase.CreateConnectDialog();
        MyPageCourseInfo _courseInfo = new MyPageCourseInfo();

        // The nested iterator is yielded directly, and Unity steps it inside this coroutine.
        yield return MyPageCourseInfo.Request(_courseInfo, this);

		int expData		= 0;	// 経験値
		int bagCount 	= 0;	// バッグ
		// On error both values stay 0, so the labels show "+0%" and "0 ".
		if(!_courseInfo.IsRequestError)
		{
			if (_courseInfo.IsCourseType_Normal300){
				// Fixed amounts are summed per course, e.g. 300 plus 700 gives +40% and 40.
				expData += 10;
				bagCount += 10;
			}
			if (_courseInfo.IsCourseType_Normal350){
				expData += 10;
				bagCount += 10;
			}
			if (_courseInfo.IsCourseType_Normal500){
				expData += 20;
				bagCount += 20;
			}
			if (_courseInfo.IsCourseType_Normal700){
				expData += 30;
				bagCount += 30;
			}
		}
		m_CourseExpValueLabel.text 	= "+" + expData.ToString() + "%";
		m_CourseBagValueLabel.text 	= bagCount.ToString() + " ";

		CommonUtilBase.DeleteConnectDialog();
	}
	/// <summary>
	/// APIで道場コイン枚数を受け取ってくる
	/// </summary>
	private IEnumerator RequestGetShopCoinCount()
	{
		CommonUtilBase.CreateConnectDialog();
		MyPageCoinInfo _coinInfo = new MyPageCoinInfo();

		// The coin request is stepped inside this coroutine in the same way as the course request.
		yield return MyPageCoinInfo.Request(_coinInfo, this);

		// On error the previous coin count is kept.
		if(!_coinInfo.IsRequestError)
		{
			m_Coin = _coinInfo.Coin;
		}

		CommonUtilBase.DeleteConnectDialog();
	}
	/// <summary>
	/// 受け取れるすべてをリクエストする
	/// </summary>
	private IEnumerator RequestAll()
	{
		// Runs sequentially, with the course fetch finishing before the coin fetch starts.
		yield return RequestGetUserCourse();
		yield return RequestGetShopCoinCount();
	}
	/// <summary>
	/// オンかオフかに応じて、UITweenerを再生する
	/// </summary>
	/// <param name="enable">オンなら再生、オフなら,反再生する</param>
	public void SetVisible(bool enable)
	{
		// Play(true) runs each tween forward and Play(false) runs it in reverse; null entries are
		// skipped.
		foreach (UITweener _tween in m_Tweens) {
			if(_tween != null) {
				_tween.Play(enable);
			}
		}
	}
}
