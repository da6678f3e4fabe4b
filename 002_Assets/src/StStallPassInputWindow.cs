/*
 * Shows a password prompt whose OK button stays gray and unclickable until a non-empty entry is
 * submitted, and reports the outcome through IsOK and AnswerPass. Awake builds the cursor focus
 * over the input, OK and back buttons. Start fills the labels from StreetStallManager, and every
 * OnEnable disables OK again. OK, cancel and the back key all deactivate the whole hierarchy.
 * SetModal sizes the background collider and moves the window forward in z.
 */
using UnityEngine;
using System.Collections.Generic;

//**************************************************
//パスワード入力画面
//**************************************************
public class StStallPassInputWindow : UiPanelControl
{
	[SerializeField] private UIInput m_PassInput;
	[SerializeField] private UILabel m_TapMsgLabel;
	[SerializeField] private UISlicedSprite m_Bg;
	[SerializeField] private BoxCollider m_Modal;
	[SerializeField] private UILabel m_TitleLabel;
	[SerializeField] private UILabel m_MsgLabel;
	[SerializeField] private UISlicedSprite m_OKButtonSprite;
	[SerializeField] private UILabel m_OKButtonLabel;
	[SerializeField] private BoxCollider m_OKButtonCollider;
	[SerializeField] private UILabel m_BackButtonLabel;

	/// <summary>
	/// Written only on OK or through the setter, so a cancel or back key leaves the previous value
	/// in place.
	/// </summary>
	private string m_AnswerPass;		//入力されているパスワード
	/// <summary>
	/// Set true only by the OK button; cancel and the back key reset it to false.
	/// </summary>
	private bool m_isOK;				//OKボタンが押されたかどうか


	//**************************************************************
	//プロパティ
	//**************************************************************
	//入力されているパスワード
	public string AnswerPass
	{
		get { return m_AnswerPass; }
		set { m_AnswerPass = value; }
	}



	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();
		// The focus list is built once, when the window is created, from the three objects that
		// GetFocusObjList returns.
		SetFocus();
	}


	//**************************************************************
	//プロパティ
	//**************************************************************
	public bool IsOK
	{
		get { return m_isOK; }
	}


	/// <summary>
	/// 子ボタンのクリック処理
	/// </summary>
	public override void OnChildClick (GameObject component)
	{
		switch (component.name)
		{
		//OKボタン
		case "OKButton":
			m_isOK = true;
			// The text is captured before the window is deactivated, so AnswerPass holds what was
			// typed at the moment OK was clicked.
			m_AnswerPass = m_PassInput.text;
			CommonUtilBase.SetActiveRecursively(this.gameObject, false);
			break;

		//キャンセルボタン
		case "CancelButton":
			m_isOK = false;
			CommonUtilBase.SetActiveRecursively(this.gameObject, false);
			break;
		
		//パスワードの入力欄
		case "PassInput":
			// Tapping the field hides the tap hint; OnSubmit shows it again if the entry is
			// submitted empty.
			m_TapMsgLabel.enabled = false;
			break;;

		default:
			break;
		}
	}


	/// <summary>
	/// BackKey制御
	/// </summary>
	public override void OnBackKey ()
	{
		m_isOK = false;
		CommonUtilBase.SetActiveRecursively (this.gameObject, false);
	}
	/// <summary>
	/// 開始処理.
	/// </summary>
	private void Start()
	{
		StreetStallManager manager = StreetStallManager.inst;
		m_TitleLabel.text	= manager.GetText(StreetStallManager.TEXT_KEY.BPI_TITLE);
		m_MsgLabel.text		= manager.GetText(StreetStallManager.TEXT_KEY.BPI_MSG);
		m_OKButtonLabel.text	= manager.GetText(StreetStallManager.TEXT_KEY.OK);
		m_BackButtonLabel.text	= manager.GetText(StreetStallManager.TEXT_KEY.BACK);
		m_TapMsgLabel.text		= StreetStallManager.inst.GetText(StreetStallManager.TEXT_KEY.BPI_PLEASE_TAP);
	}

	/// <summary>
	/// Runs on every activation, so a reshown window starts with OK disabled even if an earlier
	/// entry enabled it; the input text is not cleared here.
	/// </summary>
	private void OnEnable()
	{
		OKButtonOnOff(false);
	}

	/// <summary>
	/// 入力の決定を受信したら
	/// </summary>
	private void OnSubmit()
	{
		// Submitting "" grays OK and disables its collider so it cannot be clicked; submitting
		// "abc" turns it white and enables the collider.
		if (m_PassInput.text.Length == 0)
		{
			OKButtonOnOff(false);
			m_TapMsgLabel.enabled = true;
		}
		else
		{
			OKButtonOnOff(true);
			m_TapMsgLabel.enabled = false;
		}
	}

	/// <summary>
	/// OKボタンのON/OFF切り替え
	/// </summary>
	/// <param name="isOn">ONにするかどうか</param>
	private void OKButtonOnOff(bool isOn)
	{
		if (isOn)
		{
			m_OKButtonSprite.color = Color.white;
			m_OKButtonLabel.color = Color.white;
			m_OKButtonCollider.enabled = true;
		}
		else
		{
			m_OKButtonSprite.color = Color.gray;
			m_OKButtonLabel.color = Color.gray;
			m_OKButtonCollider.enabled = false;
		}
	}


	/// <summary>
	/// 呼び出し元（ToDialogWindow）からキャンセルボタンのBoxCollider範囲の設定
	/// ※ モーダルは親であるBackCollider(全項目タップ)を利用 ※
	/// </summary>
	public void SetModal()
	{
		//モーダルのサイズを設定
		m_Modal.size = new Vector3(
			GameSystemBase.UIRootWidth  / m_Bg.transform.localScale.x * 1.5f,
			GameSystemBase.UIRootHeight / m_Bg.transform.localScale.y * 1.5f,
			1);
		
		//縮小時用にwindowを前に配置
		Vector3 modalWindowPosition = base.gameObject.transform.position;
		// The collider size above is the root size divided by the background's local scale, times
		// 1.5: a root width of 1280 with scale x 2 gives 1280 / 2 * 1.5 = 960. The z here is -600
		// times lossyScale.z, so a window at lossy scale 0.5 lands at world z -300.
		modalWindowPosition.z = -600f * base.gameObject.transform.lossyScale.z;
		base.gameObject.transform.position = modalWindowPosition;
	}


	private void SetFocus()
	{
		//カーソル表示
		UIFocusableComponent.CreateAndSetFocus (GetFocusObjList ().ToArray (),
			UIFocusableComponent.OperationMode.Cursor,
			this.gameObject);
	}


	/// <summary>
	/// Entries go in as input field, OK button, back button; each button is reached as the parent
	/// of its label.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List <GameObject> focusObjList = new List <GameObject> ();
		focusObjList.Add (m_PassInput.gameObject);
		focusObjList.Add (m_OKButtonLabel.transform.parent.gameObject);
		focusObjList.Add (m_BackButtonLabel.transform.parent.gameObject);

		return focusObjList;
	}
}
