/*
 * Shows an animated connecting message and keeps at most one registered instance in Inst. Create
 * returns that instance if there is one; otherwise it instantiates the UI prefab. Awake registers
 * the instance and disables NGUI input, and OnDestroy clears it and enables input again. Update
 * appends zero to three dots to the base text, cycling over time.
 */
using UnityEngine;

/// <summary>
/// 接続中ダイアログのベースクラス
/// </summary>
public abstract class ConnectingDialogBase: MonoBehaviour {
	/// <summary> シングルトン </summary>
	public static ConnectingDialogBase Inst;
	
	private const int DOT_MAX = 4;
	private const float DOT_INTERVAL = 0.7f;
	private const string DOT_CHAR = "・";
	
	private float m_Timer;
	private int m_DotCnt;
	private string m_BaseText;
	
	protected abstract string labelText { get; set;}
	
	public static bool IsExist{
		get{ return null != Inst;}
	}

	/// <summary>
	/// 接続中ダイアログを表示する（既に表示中ならそれを返す）
	/// </summary>
	public static ConnectingDialogBase Create()
	{
		if (Inst != null) {
			return Inst;
		}
		GameObject obj = CommonApiBase.CreateUi("ui/ConnectingDialog");
		return obj.GetComponent<ConnectingDialog>();
	}

	/// <summary>
	/// モーダルを設定にする
	/// </summary>
	public abstract void SetModal();
	
	/// <summary>インスタンスと自分の存在を削除</summary>
	public abstract void Destroy();

	private void Awake()
	{
		UGUI.UIUtil.DisableNGUIInput();
		ConnectingDialogBase.Inst = this;
	}
	
	// Use this for initialization
	private void Start () {
		labelText = StringTable.SystemUI42;
		m_BaseText = StringTable.SystemUI42;
	}
	
	// Update is called once per frame
	private void Update () 
	{
		m_Timer += Time.deltaTime;
		
		// The timer is reset to zero rather than reduced by the interval, so each step takes
		// slightly more than 0.7 seconds.
		if( DOT_INTERVAL < m_Timer )
		{
			m_Timer = 0.0f;
			m_DotCnt++;
			// With DOT_MAX at 4, the count runs 0, 1, 2, 3 and then wraps to 0.
			if( m_DotCnt == DOT_MAX )
			{
				m_DotCnt = 0;
			}
			
			// The label is rebuilt from the base text on each step, so dots never pile up.
			labelText = m_BaseText;
			for( int i=0;i<m_DotCnt;i++ )
			{
				labelText += DOT_CHAR;
			}
		}
	}

	private void OnDestroy()
	{
		ConnectingDialogBase.Inst = null;
		UGUI.UIUtil.EnableNGUIInput();
	}
}
