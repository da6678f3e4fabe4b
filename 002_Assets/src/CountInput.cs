/*
 * Numeric spinner panel: up and down buttons step a count within a min–max range, a text input
 * accepts typed values, and holding a button repeats the step. Clicks and presses arrive through
 * OnChildClick and OnChildPress, keyed by the child object's name. A press sets m_isPush, and
 * Update then fires ItemCountChange on a timer. Each path that changes the value refreshes the
 * label, grays out and disables the button at a reached bound, and calls CountChangeFunc with the
 * new value. The NowCnt setter clears m_isPush, so the hold repeat writes m_NowCnt directly to
 * keep running.
 */
using UnityEngine;
using System.Collections.Generic;

public class CountInput : UiPanelControl
{
	private enum BUTTON_KIND {
		UP,
		DOWN,
	}


	//連打の感覚
	private const float COUNT_INTERVAL_TIME_NORMAL = 0.25f;
	/// <summary>
	/// Holding a button first steps every 0.25 s (about 4 per second), then every 0.05 s (about 20
	/// per second) once it has been held past COUNT_SPD_CHANGE_TIME.
	/// </summary>
	private const float COUNT_INTERVAL_TIME_FAST = 0.05f;

	//連打カウントを早くする時間
	private const float COUNT_SPD_CHANGE_TIME = 5.0f;

	[SerializeField]
	private UISprite m_UpBtnSprite;
	[SerializeField]
	private UISprite m_DownBtnSprite;
	[SerializeField]
	private UIInput m_Input;
	[SerializeField]
	private BoxCollider m_UpBtnCol;
	[SerializeField]
	private BoxCollider m_DownBtnCol;

	private int m_MaxCnt;
	private int m_MinCnt;
	private int m_NowCnt;

	private bool m_isPush;
	/// <summary>
	/// Seconds since the last repeated step; it is reset to zero after each step, so any overshoot
	/// past the interval is dropped.
	/// </summary>
	private float m_PushDeltaTime;
	/// <summary>
	/// Seconds since the press began; compared with COUNT_SPD_CHANGE_TIME to switch to the fast
	/// interval.
	/// </summary>
	private float m_PushStartDeltaTime;
	private float m_CountIntervalTime;
	/// <summary>
	/// Direction that ItemCountChange steps in; set by both the click and the press handlers.
	/// </summary>
	private BUTTON_KIND m_ButtonKind;

	System.Action<int> m_CountChangeFunc;

	// --------------------------------EXTERNAL INTERFACE-------------------------------//
	// 各ゲームオブジェクトプロパティ
	public GameObject DownArrowObj {
		get { return m_DownBtnSprite.transform.parent.gameObject; }
	}
	// 有効かどうか
	public bool isEnableDownArrow {
		get { return m_DownBtnCol.enabled; }
	}

	// 各ゲームオブジェクトプロパティ
	public GameObject UpArrowObj {
		get { return m_UpBtnSprite.transform.parent.gameObject; }
	}
	// 有効かどうか
	public bool isEnableUpArrow {
		get { return m_UpBtnCol.enabled; }
	}
	// 各ゲームオブジェクトプロパティ
	public GameObject InputObj {
		get { return m_Input.gameObject; }
	}

	// 最大値設定
	public int MaxCnt {
		get { return m_MaxCnt; }
		// Keeps min <= value <= max: a new max below min lowers min to it, and a new max below the
		// current value clamps the value through NowCnt, which fires CountChangeFunc. Example:
		// with min 10, now 12 and max set to 5, min becomes 5 and now becomes 5, and both buttons
		// are grayed.
		set {
			m_MaxCnt = value;
			m_isPush = false;

			if( m_MaxCnt < m_MinCnt )
			{
				MinCnt = m_MaxCnt;
			}

			if( m_MaxCnt < m_NowCnt )
			{
				NowCnt = m_MaxCnt;
			}

			if( m_MaxCnt <= m_NowCnt ) {
				m_UpBtnCol.enabled = false;
				m_UpBtnSprite.color = Color.gray;
			}
			else {
				m_UpBtnCol.enabled = true;
				m_UpBtnSprite.color = Color.white;
			}
			
			if( m_NowCnt <= m_MinCnt ) { 
				m_DownBtnCol.enabled = false;
				m_DownBtnSprite.color = Color.gray;
			}
			else {
				m_DownBtnCol.enabled = true;
				m_DownBtnSprite.color = Color.white;
			}
		}
	}
	// 最小値設定
	public int MinCnt {
		get { return m_MinCnt; }
		// Mirror of MaxCnt: a minimum above max raises max to it, and a current value below it is
		// raised through NowCnt.
		set {
			m_MinCnt = value;
			m_isPush = false;

			if( m_MaxCnt < m_MinCnt )
			{
				MaxCnt = m_MinCnt;
			}

			if( m_NowCnt < m_MinCnt )
			{ 
				NowCnt = MinCnt;
			}

			if( m_MaxCnt <= m_NowCnt ) {
				m_UpBtnCol.enabled = false;
				m_UpBtnSprite.color = Color.gray;
			}
			else {
				m_UpBtnCol.enabled = true;
				m_UpBtnSprite.color = Color.white;
			}
			
			if( m_NowCnt <= m_MinCnt ) { 
				m_DownBtnCol.enabled = false;
				m_DownBtnSprite.color = Color.gray;
			}
			else {
				m_DownBtnCol.enabled = true;
				m_DownBtnSprite.color = Color.white;
			}
		}
	}
	// 現在の値設定
	public int NowCnt
	{
		get { return m_NowCnt; }
		// Clamps the value into [min, max], lower bound first, then refreshes both buttons, the
		// label and the callback. Any assignment also cancels a held-button repeat through
		// m_isPush.
		set {
			m_NowCnt = value;
			m_isPush = false;
			
			if( m_NowCnt < m_MinCnt )
				m_NowCnt = m_MinCnt;
			if( m_MaxCnt < m_NowCnt )
				m_NowCnt = m_MaxCnt;

			if( m_MaxCnt <= m_NowCnt ) {
				m_UpBtnCol.enabled = false;
				m_UpBtnSprite.color = Color.gray;
			}
			else {
				m_UpBtnCol.enabled = true;
				m_UpBtnSprite.color = Color.white;
			}

			if( m_NowCnt <= m_MinCnt ) { 
				m_DownBtnCol.enabled = false;
				m_DownBtnSprite.color = Color.gray;
			}
			else {
				m_DownBtnCol.enabled = true;
				m_DownBtnSprite.color = Color.white;
			}
			m_Input.label.text = m_NowCnt.ToString();

			if( m_CountChangeFunc != null )
				m_CountChangeFunc( m_NowCnt );
		}
	}


	public System.Action<int> CountChangeFunc
	{
		get { return m_CountChangeFunc; }
		set { m_CountChangeFunc = value; }
	}

	// --------------------------------INTERNAL PROCESS-------------------------------//
	protected override void Awake()
	{
		// 基本初期化処理
		base.Awake(); 

		m_isPush = false;
		// Default range is 1 to 99, starting at 1. base.Awake runs first, and each setter here
		// already touches the serialized sprites and colliders.
		MaxCnt = 99;
		MinCnt = 1;
		NowCnt = 1;
	}

	private void Update()
	{
		// push状態の時間計算
		CalcPushTime();
	}
	
	private void CalcPushTime()
	{
		if( !m_isPush )
			return;

		m_PushDeltaTime	 += Time.deltaTime;
		m_PushStartDeltaTime += Time.deltaTime;

		// Strict comparison: with a 0.25 s interval, a step fires on the first frame after more
		// than 0.25 s has accumulated.
		if( m_CountIntervalTime < m_PushDeltaTime )
		{
			ItemCountChange();
			m_PushDeltaTime = 0.0f;
		}

		// Once the button has been held more than 5 s, the interval stays fast until the next
		// press resets it.
		if( COUNT_SPD_CHANGE_TIME < m_PushStartDeltaTime )
		{
			m_CountIntervalTime = COUNT_INTERVAL_TIME_FAST;

		}

	}

	/// <summary>
	/// 数値を操作
	/// </summary>
	void ItemCountChange()
	{
		// Up
		if( m_ButtonKind == BUTTON_KIND.UP ) {
			// Writes m_NowCnt directly rather than through NowCnt, whose setter would clear
			// m_isPush and stop the repeat after one step. ConfirmMax and ConfirmMin at the end
			// then stop the repeat once a bound is reached.
			if( m_NowCnt < m_MaxCnt ) {
				++m_NowCnt;
				m_Input.label.text = m_NowCnt.ToString();
				if( m_CountChangeFunc != null )
					m_CountChangeFunc( m_NowCnt );
			}
		}
		else {
			if( m_MinCnt < m_NowCnt ) {
				--m_NowCnt;
				m_Input.label.text = m_NowCnt.ToString();
				if( m_CountChangeFunc != null )
					m_CountChangeFunc( m_NowCnt );
			}
		}

		// 値を比較
		ConfirmMax();
		ConfirmMin();
	}

	// クリック時の処理
	public override void OnChildClick( GameObject component )
	{
		// Dispatches on the child GameObject's name; names other than these two are ignored.
		switch( component.name ) {
		case "UpButton":	ClickUpButton();	break;
		case "DownButton":	ClickDownButton();	break;
		}
	}

	// UpボタンClick時処理
	protected virtual void ClickUpButton()
	{
		// Resets hold timing to the normal interval and records the direction.
		m_PushDeltaTime	 = 0.0f;
		m_PushStartDeltaTime = 0.0f;
		m_CountIntervalTime  = COUNT_INTERVAL_TIME_NORMAL;
		m_ButtonKind	 = BUTTON_KIND.UP;

		if( NowCnt < m_MaxCnt )
		{
			// Goes through the NowCnt setter, so the label, button states and callback are updated
			// there and m_isPush is cleared.
			NowCnt++;
			m_Input.label.text = NowCnt.ToString();
		}

		if( m_CountChangeFunc != null )
			m_CountChangeFunc( NowCnt );
	}
	
	// DownボタンClick時処理
	protected virtual void ClickDownButton()
	{
		m_PushDeltaTime	 = 0.0f;
		m_PushStartDeltaTime = 0.0f;
		m_CountIntervalTime  = COUNT_INTERVAL_TIME_NORMAL;
		m_ButtonKind	 = BUTTON_KIND.DOWN;

		// The guard keeps the value from dropping below min; otherwise this mirrors ClickUpButton.
		if( m_MinCnt < NowCnt ) {
			NowCnt--;
			m_Input.label.text = NowCnt.ToString();
		}

		if( m_CountChangeFunc != null )
			m_CountChangeFunc( NowCnt );
	}

	/// <summary>
	/// 入力された値を確認
	/// </summary>
	private void OnSubmit()
	{
		string result_num = string.Empty;
		// PageInputSubmit checks the typed text against min and max. When it returns true,
		// result_num holds the accepted number as text, which is parsed into m_NowCnt directly,
		// bypassing the setter and its callback.
		if( CommonUtilBase.PageInputSubmit( m_Input.text, m_MinCnt, m_MaxCnt, ref result_num ) ) {
			m_NowCnt = int.Parse(result_num);
			m_Input.text = m_NowCnt.ToString();

			if( m_MaxCnt <= m_NowCnt ) {
				m_UpBtnCol.enabled = false;
				m_UpBtnSprite.color = Color.gray;
			}
			else {
				m_UpBtnCol.enabled = true;
				m_UpBtnSprite.color = Color.white;
			}
			
			if( m_NowCnt <= m_MinCnt ) { 
				m_DownBtnCol.enabled = false;
				m_DownBtnSprite.color = Color.gray;
			}
			else {
				m_DownBtnCol.enabled = true;
				m_DownBtnSprite.color = Color.white;
			}
		}
		else {
			// Rejected input: the label is reset to the current value, which stays unchanged.
			m_Input.label.text = string.Format("{0}", m_NowCnt.ToString() );
		}

		// Called on both outcomes, so listeners receive the current value even when the input was
		// rejected.
		if( m_CountChangeFunc != null )
			m_CountChangeFunc( m_NowCnt );

		// 最大最小の値を確認
		ConfirmMax();
		ConfirmMin();
	}

	// プレス時の処理
	public override void OnChildPress( GameObject component, bool isPressed )
	{
		switch( component.name ) {
		case "UpButton":	PressUpButton( isPressed );		break;
		case "DownButton":	PressDownButton( isPressed );	break;	
		}
	}
	

	private void PressUpButton( bool isPressed )
	{
		// 長押し続いてる
		if( isPressed ) {
			// Starts a hold: timers reset to the normal interval and the repeat direction is set.
			// The down collider is disabled so both buttons cannot be held at once.
			m_PushDeltaTime	 	 = 0.0f;
			m_PushStartDeltaTime = 0.0f;
			m_CountIntervalTime  = COUNT_INTERVAL_TIME_NORMAL;

			m_isPush	 = isPressed;
			m_ButtonKind = BUTTON_KIND.UP;
			
			// マイナスボタン無効化
			m_DownBtnCol.enabled = false;
		}
		else {
			m_isPush	 = isPressed;
			// マイナスボタン有効化
			if( m_DownBtnSprite.color == Color.white ) {
				m_DownBtnCol.enabled = true;
			}
		}
	}
	
	private void PressDownButton( bool isPressed )
	{
		// 長押し続いてる
		if( isPressed ) {
			// Same as PressUpButton with the roles of the two buttons swapped.
			m_PushDeltaTime	 	 = 0.0f;
			m_PushStartDeltaTime = 0.0f;
			m_CountIntervalTime  = COUNT_INTERVAL_TIME_NORMAL;

			m_isPush	 = isPressed;
			m_ButtonKind = BUTTON_KIND.DOWN;
			
			// プラスボタン無効化
			m_UpBtnCol.enabled = false;
		}
		else {
			m_isPush	 = isPressed;

			// プラスボタン有効化
			if( m_UpBtnSprite.color == Color.white ) {
				m_UpBtnCol.enabled = true;
			}
		}
	}

	/// <summary>
	/// 最大値確認
	/// </summary>
	protected virtual void ConfirmMax()
	{
		// Reaching max also ends any hold repeat, so holding Up stops exactly at the bound.
		if( m_MaxCnt <= m_NowCnt ) {
			m_isPush = false;
			m_UpBtnCol.enabled = false;
			m_UpBtnSprite.color = Color.gray;
		}
		else {
			m_UpBtnCol.enabled = true;
			m_UpBtnSprite.color = Color.white;
		}
	}

	/// <summary>
	/// 最小値確認
	/// </summary>
	protected virtual void ConfirmMin()
	{
		// Reaching min likewise ends the hold repeat.
		if( m_NowCnt <= m_MinCnt ) { 
			m_isPush = false;
			m_DownBtnCol.enabled = false;
			m_DownBtnSprite.color = Color.gray;
		}
		else {
			m_DownBtnCol.enabled = true;
			m_DownBtnSprite.color = Color.white;
		}
	}

	private void OnDisable()
	{
		// Stops the hold repeat so the count does not resume stepping when the panel is
		// re-enabled.
		m_isPush = false;
	}

	/// <summary>
	/// フォーカスの入ったオブジェクトのリストを取得
	/// </summary>
	/// <returns>The focus object list.</returns>
	public virtual List<GameObject> GetFocusObjList()
	{
		// Order is down button, input, up button; CountInputAddMinMax extends this list at both
		// ends.
		List<GameObject> obj_list = new List<GameObject>();
		obj_list.Add(m_DownBtnCol.gameObject);
		obj_list.Add(m_Input.gameObject);
		obj_list.Add(m_UpBtnCol.gameObject);
		return obj_list;
	}
}
