/*
 * A password-entry dialog panel. Init stores the expected answer and sets the input field's label
 * text, and Start fills the other labels from the room manager's text table. OK sets m_isResult to
 * true and hides the panel, while Cancel only hides it. Awake resets m_isResult to false and sets
 * up cursor focus over the input field and both buttons.
 */
using System.Collections.Generic;
using UnityEngine;

public class PvRoomPassInputWindow : UiPanelControl
{
	[SerializeField]
	private BoxCollider m_ScreenCollider;
	public UIInput m_Input;
    public string m_AnswerWord;
    public bool m_isResult;

	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_MsgLabel;
	[SerializeField]
	private UILabel m_OKButtonLabel;
	[SerializeField]
	private UILabel m_CancelButtonLabel;
	[SerializeField]
	private UILabel m_PassInputMsg;

	private UIFocusableComponent m_FocusCom;

	public string AnswerWord
    {
		get
		{
			return m_AnswerWord;
		}
		set
		{
			m_AnswerWord = value;
		}
    }

	protected override void Awake()
    {
		base.Awake();

        m_isResult = false;
		// The collider is sized in screen pixels, so it spans the whole screen at the panel's
		// scale.
		m_ScreenCollider.size = new Vector3(Screen.width, Screen.height, 1.0f);

		SetFocus();
    }

	/// <summary>
	/// モーダルにする
	/// </summary>
	public void Modal()
	{
		Vector3 pos = base.gameObject.transform.position;
		// Multiplying by lossyScale.z keeps the offset at -600 local units whatever the parent
		// scale; for example, a lossyScale.z of 0.002 gives a world z of -1.2.
		pos.z = -600 * base.gameObject.transform.lossyScale.z;
		base.gameObject.transform.position = pos;
	}

    private void SetText()
    {
		PvRoomWindowManager inst = PvRoomWindowManager.inst;

		m_TitleLabel.text       = inst.m_TextDict[ 48];
		m_MsgLabel.text         = inst.m_TextDict[ 49];
		m_OKButtonLabel.text    = inst.m_TextDict[100];
		m_CancelButtonLabel.text = inst.m_TextDict[103];
		m_PassInputMsg.text     = StringTable.GetStringTable(StringTable.TableData.STR_PASSWORD_INPUT);
	}

	private void Start()
	{
	    SetText();
	}

    // Update
    void Update()
    {
		
	}

    public void Init(long uid, string pass)
    {
        m_AnswerWord = pass;

        m_Input.label.text = PvRoomWindowManager.inst.m_TextDict[47];
	}

	/// <summary>
	/// GameObject名を指定して、ボタンなど押された時の挙動を指定するハンドラ
	/// </summary>
	/// <param name="component"></param>
	public override void OnChildClick(GameObject component)
	{
		// Buttons are matched by GameObject name, so renaming either button silently breaks it,
		// and any other name is ignored.
		switch (component.name) {
			case "OKButton":
				ClickOK();
				break;
			case "CancelButton":
				// m_isResult is left unchanged here, so after Awake it stays false.
				CommonUtilBase.SetActiveRecursively(base.gameObject, false);
				break;
		}
	}

	/// <summary>
	/// The back key is ignored, so only the two buttons can close the panel.
	/// </summary>
	public override void OnBackKey()
	{
		// 何もしない
	}

    void ClickOK()
    {
        m_isResult = true;
        CommonUtilBase.SetActiveRecursively(base.gameObject, false);
    }

	//--------------------------------------------
	// FocusableComponentに関して
	//--------------------------------------------
	void SetFocus()
	{
		// ボタンとパスワードフィールドとでフォーカス
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
	}

	/// <summary>
	/// フォーカスする対象のゲームオブジェクトのリストを作成してして返す
	/// </summary>
	/// <returns></returns>
	List<GameObject> GetFocusObjList()
	{
		// List order sets the focus order: the input field, then OK, then Cancel.
		List<GameObject> obj_list = new List<GameObject>();

		// 入力フィールド
		obj_list.Add(m_Input.gameObject);

		// 各ボタン
		obj_list.Add(m_OKButtonLabel.transform.parent.gameObject); // OK
		// Each button is taken as the parent of its label.
		obj_list.Add(m_CancelButtonLabel.transform.parent.gameObject); // Cancel

		return obj_list;
	}
}
