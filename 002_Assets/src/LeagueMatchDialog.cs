/*
 * Shows a waiting dialog for a league match entry, as a singleton panel built through Create.
 * Update polls the server's matching status every few seconds and counts the remaining wait time
 * down on a label. Cancel, retry, close and the back key all start EntryCancel, which reports the
 * retry flag to the caller's callback and then destroys the dialog. EntryForceCancel and
 * GvEntryForceCancel end the dialog or freeze it from outside. The flags m_cancelRequest,
 * m_gvForceCancel and m_timeupForceCancel decide which input and polling are still allowed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// リーグマッチ処理表示ダイアログ.
/// </summary>
public class LeagueMatchDialog : UiPanelControl
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy and on the force-cancel paths; while it is set, Create
	/// returns this dialog.
	/// </summary>
	public static LeagueMatchDialog inst;

	[SerializeField] private UILabel m_titleLabel;
	[SerializeField] private UILabel m_waitTimeLabel;
	[SerializeField] private UILabel m_waitTimeValLabel;
	[SerializeField] private UILabel m_ButtonLabel;              // ボタン
	[SerializeField] private UILabel m_retryButtonLabel;         // リトライボタン
	[SerializeField] private UILabel m_closeButtonLabel;         // 閉じるボタン
	[SerializeField] private UISlicedSprite Background;
	[SerializeField] private BoxCollider m_Collider;			 // Event受付範囲
    
    [SerializeField] private ItemDescPanel m_itemDescPanel;
	[SerializeField] private GameObject m_button;                // ボタン
	[SerializeField] private GameObject m_retryButton;           // リトライボタン
	[SerializeField] private GameObject m_closeButton;           // 閉じるボタン
	private float m_timer;										 // 経過時間
	private bool m_isRequest;									 // リクエスト中
	private float m_waitDuration_sec;
	private float m_countStartTime;
	private LeagueUtil.EntryRule m_entryRule;
	private System.Action<bool> result;
	private bool m_cancelRequest;
	private YesNoExec m_ynWindow;

    /// <summary>
    /// エントリー取消しした
    /// </summary>
    private bool m_gvForceCancel = false;

    /// <summary>
    /// タイムアップでエントリー取消しされた
    /// </summary>
    private bool m_timeupForceCancel = false;

    /// <summary>
    /// リーグマッチエラー無視フラグ
    /// </summary>
    private bool m_ignoreLeagueMatchError = false;
    public bool IgnoreLeagueMatchError { set { m_ignoreLeagueMatchError = value; } }

    private const float WAIT_TIME = 3.0f;	// マッチ状況確認依頼間隔時間

	/// <summary>
	/// マッチング処理表示ダイアログの生成
	/// </summary>
	/// <returns>The create.</returns>
	/// <param name="result">コールバック関数(リトライボタン押下の場合はtrueが返る)</param>
	public static LeagueMatchDialog Create(System.Action<bool> result, LeagueUtil.EntryRule entryRule, int waitDuration_sec)
	{
		// Returns the existing dialog unchanged, so the new callback, rule and duration passed in
		// are dropped.
		if(inst != null){
			return inst;
		}

		LeagueMatchDialog trans = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH,"ui/League/LeagueMatchDialog").GetComponent<LeagueMatchDialog>();
		trans.SetLabel();
		trans.result = result;
		trans.m_waitDuration_sec = waitDuration_sec;
		// Base time for the countdown in Update, which subtracts the fixedTime elapsed since this
		// moment from m_waitDuration_sec.
		trans.m_countStartTime = Time.fixedTime;

		trans.m_entryRule = entryRule;

		Vector3 pos = trans.transform.localPosition;
		// Only z is changed, to -15; x and y keep the prefab's position.
		trans.transform.localPosition = new Vector3(pos.x, pos.y, -15.0f);

		return trans;
	}

	protected override void Awake()
	{
		inst = this;
		base.Awake();
		// Retry and close stay hidden until EntryForceCancel(true) shows them.
		m_retryButton.SetActive(false);
		m_closeButton.SetActive(false);

		// フォーカス設定
		SetFocus();
	}

	/// <summary>
	/// 定期更新
	/// </summary>
	private void Update()
	{
		//一定時間毎にマッチング状況確認（リーグマッチエントリーリクエストした場合はすぐにマッチング状況確認することをゲーム側の責任で行う事）
		m_timer += Time.deltaTime;
		// m_timer keeps growing while a request is in flight, so m_isRequest is what stops a
		// second UpdateMatchStatus coroutine from starting every frame.
		if (m_timer > WAIT_TIME && m_isRequest == false && !m_gvForceCancel && !m_timeupForceCancel)
		{
			m_isRequest = true;
			StartCoroutine(UpdateMatchStatus());
		}

		// Example: a duration of 120 with 30.5 seconds elapsed gives 89.5, which the cast
		// truncates to 89; once time runs past the duration, the value is clamped to 0.
		int countSec = (int)(m_waitDuration_sec - (Time.fixedTime - m_countStartTime));
		if (countSec < 0) countSec = 0;
		m_waitTimeValLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText(countSec, false);
	}

	/// <summary>
	/// 破棄
	/// </summary>
	void OnDestroy()
	{
		inst = null;
	}

    /// <summary>
    /// string設定
    /// </summary>
    public void SetLabel()
    {
        m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MATCH_TITLE);
        // The leading newline puts a blank line above the description text.
        m_itemDescPanel.DescText = "\n" + StringTable.GetStringTable(StringTable.TableData.LEAGUE_MATCH_DESC);
        m_waitTimeLabel.text = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MATCH_WAIT_TIME);
        m_ButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ENTRY_CANCEL);
        m_retryButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MATCH_RETRY);
        m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CLOSE);

        ColliderSet();
    }

    /// <summary>
    /// Collider
    /// </summary>
	private void ColliderSet() 
	{
		// Sizes the event collider to the full UI root, with zero depth.
		m_Collider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0);
	}


    /// <summary>
    /// コンポーネントクリック時の処理
    /// </summary>
    /// <param name="component"></param>
	public override void OnChildClick(GameObject component)
	{
		// While a cancel is running, clicks are ignored, so only one EntryCancel coroutine exists
		// at a time.
		if (m_cancelRequest) return;

        if (m_gvForceCancel) return;
        

		// Handling depends on the clicked object's name; "Button" and "CloseButton" both cancel
		// without retry.
		switch(component.name){
		case "Button":
		case "CloseButton":
			m_cancelRequest = true;
			StartCoroutine(EntryCancel(false));
			break;
		case "RetryButton":
			m_cancelRequest = true;
			StartCoroutine(EntryCancel(true));
			break;
		}
	}

	/// <summary>
	/// BackKey
	/// </summary>
    public override void OnBackKey()
    {
        if (m_cancelRequest)
        {
            return;
        }

        if (m_gvForceCancel) return;

        // Acts the same as pressing the cancel button.
        m_cancelRequest = true;
        StartCoroutine(EntryCancel(false));
    }

	/// <summary>
	/// マッチ状況更新
	/// </summary>
	private IEnumerator UpdateMatchStatus()
	{
		ServerApiResult result = ServerApiResult.ERROR;
		int waitDuration_sec = 0;
		// Waits for the API coroutine to finish; if the callback never runs, the ERROR and 0
		// defaults are used.
		yield return CommonApi.LeagueGetMatchingInfoStart((res) => {
			result = res.result;
			waitDuration_sec = res.waitDuration_sec;
		});
		if (result == ServerApiResult.NORMAL)
		{
			// The server's remaining time restarts the local countdown.
			m_waitDuration_sec = waitDuration_sec;
			m_countStartTime = Time.fixedTime;
		}
		else if (result == ServerApiResult.LEAGUE_MATCH_TIMELIMIT_OVER_ERROR)
		{
			// A time-limit error closes the dialog through the non-timeup force cancel unless
			// errors are ignored; other errors just wait for the next poll.
			if (!m_ignoreLeagueMatchError) yield return EntryForceCancel(false);
		}

		// 次回更新時刻設定
		m_timer = 0;
		m_isRequest = false;
	}

	/// <summary>
	/// エントリー取消し
	/// </summary>
	private IEnumerator EntryCancel(bool retry)
	{
        // guild enemy
        if (m_entryRule == LeagueUtil.EntryRule.GuildDeathMatch)
        {
			// Stays false unless the yes/no callback sets it, so closing without yes counts as not
			// cancelling.
			bool ret = false;
			// 取消しを確認する
			m_ynWindow = YesNoExec.Create((res) => { ret = res; }
				, StringTable.GetStringTable(StringTable.TableData.LEAGUE_MATCH_CONFIRM)
				, StringTable.GetStringTable(StringTable.TableData.LEAGUE_MATCH_CANCEL_CONFIRM));
			m_ynWindow.BackgroundOpacity();
			// Unity's destroyed-object check: the loop waits until the confirmation window is
			// gone.
			while (m_ynWindow)
			{
				yield return null;
			}
			// 取消しをやめた
			if (ret == false)
			{
				// Lets input start a new cancel again.
				m_cancelRequest = false;
				yield break;
			}
		}

		// Retries without limit, one second apart, until the server confirms or a timeup force
		// cancel sets its flag.
		while(true){
			// 強制取消された
			if (m_timeupForceCancel == true) break;

			// 取り消しを依頼する
			ServerApiResult comm_result = ServerApiResult.ERROR;
			yield return CommonApi.LeagueEntryCancelStart( (res)=>{
				comm_result = res.result;
			});
			
            if (comm_result == ServerApiResult.NORMAL)
            {
              break;  
            } 
			
			yield return new WaitForSeconds(1.0f);
		}


		// Reports the retry choice; OnDestroy then clears inst.
		if (this.result != null)
        this.result(retry);
		Destroy(gameObject);
	}


	/// <summary>
	/// エントリー強制取り消し
	/// </summary>
	public IEnumerator EntryForceCancel(bool timeup)
	{
		string msg = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MATCH_FORCE_CANCEL);
		UGUI.InformTextWindow.ShowText(msg, true);
		Chat.AddSystemMessage(msg);
		if (timeup){
			// タイムアウト時にキャンセル不可能にして、ダイアログを維持する。
			m_timeupForceCancel = true;
			m_button.SetActive(false);
			m_retryButton.SetActive(true);	// リトライボタン有効化
			m_closeButton.SetActive(true);	// 閉じるボタン有効化
			m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MATCH_TIMEUP_TITLE);
			m_itemDescPanel.DescText = "\n" + StringTable.GetStringTable(StringTable.TableData.LEAGUE_MATCH_TIMEUP_DESC);
		}
		else {

			if (result != null)
            result(false);
			// Cleared now so Create can build a new dialog at once; Destroy takes effect at frame
			// end, so the lines after it still run.
			inst = null;
			Destroy (gameObject);

			// YesNoが表示されていたら一緒に消す
			if (m_ynWindow != null) {
				Destroy(m_ynWindow.gameObject);
			}			
		}

		yield return null;
	}


	/// <summary>
	/// GVエントリー強制取り消し
	/// </summary>
	public IEnumerator GvEntryForceCancel(string character_name)
	{
		// Set first so polling, clicks and the back key stop while the notice is shown.
		m_gvForceCancel = true;
		inst = null;

		// YesNoが表示されていたら一緒に消す
		if (m_ynWindow != null) {
			Destroy(m_ynWindow.gameObject);
		}
		
		string msg = string.Format(StringTable.GetStringTable(StringTable.TableData.LEAGUE_MATCH_GV_FORCE_CANCEL), character_name);
		// The OK result is ignored; the window is only awaited until it closes.
		OkWindowExec window = OkWindowExec.Create((bool _ret) => { }
													, StringTable.GetStringTable(StringTable.TableData.LEAGUE_MATCH_CONFIRM)
													, msg);
		window.SetBackgroundAlpha(1.0f);
		while (window)
		{
			yield return null;
		}
		
		// The result callback is not called on this path.
		Destroy(gameObject);
	}

	/// <summary>
	/// フォーカス設定
	/// </summary>
	private void SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus( GetFocusObjList(), UIFocusableComponent.OperationMode.Cursor, gameObject );
	}

	/// <summary>
	/// フォーカス対象リスト取得
	/// </summary>
	private GameObject[] GetFocusObjList()
	{
		List<GameObject> retval = new List<GameObject>();

		retval.AddRange( m_itemDescPanel.GetFocusObjList() );
		// The label's parent is the cancel button object.
		retval.Add( m_ButtonLabel.transform.parent.gameObject );
		// Retry and close are added even while inactive.
		retval.Add( m_retryButton );
		retval.Add( m_closeButton );

		return retval.ToArray();
	}
}
