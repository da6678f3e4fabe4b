/*
 * Dialog that animates trailing dots after a base text. Create builds it under the UI root and
 * makes it modal. The static Inst refers to the live instance from Awake until Destroy or
 * OnDestroy clears it.
 */
using UnityEngine;

/// <summary>
/// 「通信中」と出すアレ()
/// </summary>
public class ConnectingMsgDialog : MonoBehaviour
{
	// static
	public static ConnectingMsgDialog Inst;

	// local
    private const int DOT_MAX = 4;											// 進捗表示用ドットのMAX
	private const float DOT_INTERVAL	= 0.7f;								// 進捗表示の更新間隔
	private const string DOT_CHAR = "・";									// 進捗表示用ドットの文字
	[SerializeField] private UILabel m_TitleLabel = null;					// タイトルラベル
	[SerializeField] private UILabel m_MsgLabel = null;						// メッセージラベル
    [SerializeField] private UILabel m_MsgLabel2 = null;					// メッセージラベル２
    [SerializeField] private BoxCollider m_Collider = null;					// 入力抑止用コライダ
	[SerializeField] private UISlicedSprite m_Bg = null;					// 背景画像
	private float m_Timer = 0;												// 進捗ドットの表示用タイマー
	private int m_DotCnt = 0;												// 進捗ドットの表示用カウンタ
	private string m_BaseText = null;										// 進捗ドット前の文字列
	private string m_Msg = null;											// 本文

	/// <summary>
	/// インスタンス化
	/// </summary>
	public static ConnectingMsgDialog Create()
	{
		ConnectingMsgDialog ret = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/ConnectingMsgDialog").GetComponent<ConnectingMsgDialog>();
		ret.SetModal();
		return ret;
	}

	void Awake()
	{
		Inst = this;
		SetText();
	}

    /// <summary>
    /// テキスト設定
    /// </summary>
    private void SetText()
	{
		m_BaseText = StringTable.SystemUI42;
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		// Once more than 0.7 s has built up, the timer restarts at 0, dropping the overshoot. The
		// dot count then steps through 0, 1, 2, 3 and wraps, and the label is rebuilt as message,
		// newline, base text and that many dots.
		m_Timer += Time.deltaTime;
		if (m_Timer > DOT_INTERVAL)
		{
			m_Timer = 0;
			m_DotCnt++;
			if (m_DotCnt == DOT_MAX)
			{
				m_DotCnt = 0;
			}
			m_MsgLabel.text = m_Msg + "\n" + m_BaseText;
			for (int ii = 0; ii < m_DotCnt; ++ii)
			{
				m_MsgLabel.text += DOT_CHAR;
			}
		}
	}

    /// <summary>
    /// 表示文章をセット
    /// </summary>
    public void SetMsg(string title, string msg, string msg2)
	{
		m_TitleLabel.text = title;
		// m_Msg keeps the message without dots so Update can rebuild the label from it each tick.
		// The base text is appended right away, so it shows before the first tick.
		m_Msg = m_MsgLabel.text = msg;
        m_MsgLabel2.text = msg2;
		m_MsgLabel.text = m_Msg + "\n" + m_BaseText;
	}

    /// <summary>
    /// モーダルウインドウ化
    /// </summary>
    public void SetModal()
    {
        // Example: a root width of 960 and a background x scale of 2 give an input-blocking
        // collider width of 960 / 2 * 1.5 = 720. Height follows the same formula, and the depth
        // stays 1.
        m_Collider.size = new Vector3(GameSystemBase.UIRootWidth / m_Bg.transform.localScale.x * 1.5f, GameSystemBase.UIRootHeight / m_Bg.transform.localScale.y * 1.5f, 1);
        Vector3 pos = gameObject.transform.position;
        // Multiplying by lossyScale.z keeps the fixed depth in proportion to the scale of the
        // hierarchy.
        pos.z = -595 * gameObject.transform.lossyScale.z;
        gameObject.transform.position = pos;
    }

    /// <summary>
    /// 削除
    /// </summary>
    public void Destroy()
	{
		Inst = null;
		DestroyImmediate(gameObject);
	}

	void OnDestroy()
	{
		Inst = null;
	}
}
