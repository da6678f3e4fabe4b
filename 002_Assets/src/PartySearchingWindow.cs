/*
 * Shows a "searching" panel with a title, a message, a break button and a label whose trailing
 * dots cycle over time. A caller creates it, with or without a result callback, and then hands a
 * searching coroutine to SeartingStart, which runs on this window's own MonoBehaviour. The break
 * button only raises a flag for that search to read. Awake sizes the collider to the UI root and
 * puts cursor focus on the break button.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// パーティ検索中ウインドウ
/// </summary>
public class PartySearchingWindow : UiPanelControl
{
	/// <summary>
	/// 検索結果
	/// </summary>
	public enum SearchResult : byte
	{
		/// <summary>
		/// 回数繰り返しても結果が出なかったため、失敗
		/// </summary>
		Faild,
		/// <summary>
		/// パーティが見つかったのでOK
		/// </summary>
		OK,
		/// <summary>
		/// ボタンを押下し、キャンセルしたので中断
		/// </summary>
		Break,
		/// <summary>
		/// 存在しない
		/// </summary>
		NotExist,
	}

	/// <summary>
	/// 問い合わせハンドラー
	/// </summary>
	public delegate IEnumerator SearchingHandler<T>(Action<T> dst, int roop_count, float limitTime, float waitTime);

	/// <summary>
	/// タイトル名の設定
	/// </summary>
	[SerializeField] private UILabel m_TitleLabel;
	/// <summary>
	/// Setter-only properties write straight into the labels.
	/// </summary>
	public string TitleText { set { m_TitleLabel.text = value; } }
	
	/// <summary>
	/// 中断ボタン名の設定
	/// </summary>
	[SerializeField] private UILabel m_BreakButtonLabel;
	public string BreakButtonText { set { m_BreakButtonLabel.text = value; } }

	/// <summary>
	/// メッセージ名の設定
	/// </summary>
	[SerializeField] private UILabel m_TextLabel;
	public string MessageText { set { m_TextLabel.text = value; } }

	/// <summary>
	/// Searching...の設定
	/// </summary>
	[SerializeField] private UILabel m_SearchingLabel;
	/// <summary>
	/// The text is also stored as m_BaseText, because Update rebuilds the label from it each time
	/// the dots advance.
	/// </summary>
	public string SearchingText { set { m_BaseText = value; m_SearchingLabel.text = m_BaseText; } }

	/// <summary>
	/// サーチ中スプライト
	/// </summary>
	[SerializeField] private UISprite m_SearchingSprite;

	/// <summary>
	/// 当たり判定
	/// </summary>
	[SerializeField] private BoxCollider m_Collider;

	// ドット数を進める感覚
	private float m_DotTimer = 0;
	// ドット数
	private int m_DotCount = 0;
	// 検索結果文字列を保持
	private string m_BaseText = string.Empty;
	/// <summary>
	/// Dots cycle through 0 to DOT_MAX-1, advancing after each DOT_INTERVAL seconds.
	/// </summary>
	private readonly int DOT_MAX = 4;
	private readonly float DOT_INTERVAL = 0.7f;
	private readonly char DOT_CHAR = '・';


	// 中断フラグ
	private bool m_InterruptionFlag = false;

    /// <summary>
    /// 結果通知の登録
    /// </summary>
	public Action<SearchResult, PartyAcceptInfo[]> m_Result;

    /// <summary>
    /// 作成
    /// </summary>
    public static PartySearchingWindow Create(Action<SearchResult, PartyAcceptInfo[]> result)
    {
		PartySearchingWindow window = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/PartySearchingWindow").GetComponent<PartySearchingWindow>();
        // The second Create overload leaves m_Result unset.
        window.m_Result = result;
        return window;
    }

	/// <summary>
	/// 作成
	/// </summary>
	public static PartySearchingWindow Create()
	{
		return CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/PartySearchingWindow").GetComponent<PartySearchingWindow>();
	}

	// パネルの大きさに合わせて当たり判定の大きさを調整
	private void ColliderSet()
	{
		// The collider takes the full UI root width and height, covering the whole screen area
		// regardless of panel size.
		m_Collider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0);
	}

    /// <summary>
    /// 初期化
    /// </summary>
	protected override void Awake()
	{
		base.Awake();

		ColliderSet();
		SetFocus();
	}

    /// <summary>
    /// 更新
    /// </summary>
	private void Update()
	{
		// Once more than 0.7 s has built up, the timer resets and the dot count goes up by one,
		// wrapping to 0 at 4. Example with base "Searching": the label shows 0, 1, 2, 3 dots, then
		// plain "Searching" again.
		m_DotTimer += Time.deltaTime;
		if (m_DotTimer > DOT_INTERVAL)
		{
			// 指定秒で描画
			m_DotTimer = 0;
			// 指定秒でドット数を上げる
			m_DotCount += 1;
			if (DOT_MAX <= m_DotCount)
			{
				m_DotCount = 0;
			}
			// ドット数描画
			m_SearchingLabel.text = m_BaseText;
			for(int i = 0; i < m_DotCount; ++i)
			{
				m_SearchingLabel.text += DOT_CHAR;
			}
		}
	}

	/// <summary>
	/// 検索開始
	/// </summary>
	public UnityEngine.Coroutine SeartingStart<T>(SearchingHandler<T> method, Action<T> dst, int roop_count, float limitTime, float waitTime)
	{
		// The coroutine runs on this window, so Unity stops it if the window's GameObject is
		// destroyed or deactivated.
		return StartCoroutine(method(dst, roop_count, limitTime, waitTime));
	}

	/// <summary>
	/// 子供からインタラクト通知
	/// </summary>
	public override void OnChildClick(UnityEngine.GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	protected virtual IEnumerator OnClickTask(UnityEngine.GameObject component)
	{
		switch (component.name)
		{
			case "BreakButton":
				m_InterruptionFlag = true;
				break;
			default:
				break;
		}
		yield return null;
	}

	// オブジェにフォーカスを当てる
	private void SetFocus()
	{
		// SelectObjectでの操作でShowToolTipが通らないため、必要であれば、
		// 立ち上がり直後は触り直した後B＞RETURNしてください。
		UIFocusableComponent.CreateAndSetFocus(new GameObject[] {
			m_BreakButtonLabel.transform.parent.gameObject
		},
			UIFocusableComponent.OperationMode.Cursor,
			this.gameObject);
	}
}
