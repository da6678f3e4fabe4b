/*
 * Builds and runs a yes/no dialog with a title and several message lines. Create instantiates the
 * prefab under the parent, fills the labels and stores the callback. Start then attaches click
 * handling to the parent objects of the yes and no labels and sets up cursor focus over them. A
 * click on either button, or the back key, passes the choice to the callback and destroys the
 * window.
 */
using System;
using UnityEngine;


public class YesNoWindowWithMultiMessage : UiPanelControl {
	[SerializeField] private UILabel m_title_label;
	[SerializeField] private UILabel[] m_message_labels;
	[SerializeField] private UILabel m_yes_button_label;
	[SerializeField] private UILabel m_no_button_label;
	UIFocusableComponent m_focus;
	Action<bool> m_call_back = null;

	//===================================================================================
	// 作成と開放
	public new static YesNoWindowWithMultiMessage Create(Action<bool> dst, string resource_path, GameObject parent, string title_text, string[] message_texts, string yes_text, string no_text)
	{
		GameObject result = CommonApiBase.CreateUi(parent, GameConstants.UI_ROOT_PATH, resource_path, false);
		YesNoWindowWithMultiMessage script = result.GetComponent<YesNoWindowWithMultiMessage>();
		// Texts beyond the number of message labels are dropped by SetMessageLabelText, and labels
		// that get no text keep their prefab text.
		for(int i = message_texts.Length-1; i >= 0; --i)
		{
			script.SetMessageLabelText(i, message_texts[i]);
		}
		script.title_label_text = title_text;
		script.yes_button_label_text = yes_text;
		script.no_button_label_text = no_text;
		script.call_back = dst;
		return script;
	}
	public static YesNoWindowWithMultiMessage Create(Action<bool> dst, string title_text, string message_text, string yes_text, string no_text)
	{
		// Single-message overload: it uses a fixed prefab path, finds the UI root by path and
		// wraps the one message in an array.
		return YesNoWindowWithMultiMessage.Create(dst, "ui/GuildRoom/YesNoWindow", GameObject.Find(GameConstants.UI_ROOT_PATH), title_text, new string[]{message_text}, yes_text, no_text);
	}

	public string title_label_text { set{ m_title_label.text = value; } }
	public string yes_button_label_text { set{ m_yes_button_label.text = value; } }
	public string no_button_label_text { set{ m_no_button_label.text = value; } }
	public Action<bool> call_back { set { m_call_back = value; } }

	public UILabel[] Message{ get{ return m_message_labels; } }

	public UILabel YesButtonLabel{ get{ return m_yes_button_label; } }
	public UILabel NoButtonLabel{ get{ return m_no_button_label; } }

	//===================================================================================
	// Use this for initialization
	void Start()
	{
		// Each button is its label's parent object, and OnChildClick compares clicks against these
		// same parent objects.
		GameObject yes_button = m_yes_button_label.transform.parent.gameObject;
		yes_button.AddComponent<UiComponentControl>().panelControll = this;

		GameObject no_button  = m_no_button_label.transform.parent.gameObject;
		no_button.AddComponent<UiComponentControl>().panelControll = this;

		UpdateFocusObjects ();
	}

	//===================================================================================

	public void SetMessageLabelText(int index, string text){
		// Indexes at or past the label count are ignored.
		if (m_message_labels.Length <= index) {
			return;
		}
		m_message_labels [index].text = text;
	}

	public void SetTextColor(int index, Color color){
		if (m_message_labels.Length <= index) {
			return;
		}
		m_message_labels [index].color = color;
	}

	public void SetYesButtonEnabled(bool enabled){
		// When disabled, the label's alpha is halved and the button's collider is turned off, so
		// the button can't be clicked.
		float a = enabled? 1f: 0.5f;
		m_yes_button_label.alpha = a;
		GameObject yes_button = m_yes_button_label.transform.parent.gameObject;
		Collider col = yes_button.GetComponent<Collider> ();
		col.enabled = enabled;
	}

	//============================================================
	public override void OnChildClick(GameObject component)
	{
		GameObject yes_button = m_yes_button_label.transform.parent.gameObject;
		GameObject no_button  = m_no_button_label.transform.parent.gameObject;

		// Clicks from any other child leave the window open.
		if(component != yes_button && component != no_button) {
			return;
		}

		if (m_call_back != null) {
			// The callback gets true for yes and false for no, and the window is destroyed even if
			// no callback is set.
			m_call_back (component == yes_button);
		}

		Destroy (gameObject);
	}

	//============================================================
	public override void OnBackKey ()
	{
		// The back key counts as no.
		if (m_call_back != null) {
			m_call_back (false);
		}

		Destroy (gameObject);
	}

	//=========================
	void UpdateFocusObjects()
	{
		GameObject yes_button = m_yes_button_label.transform.parent.gameObject;
		GameObject no_button  = m_no_button_label.transform.parent.gameObject;
		GameObject[] array = new GameObject[]{no_button, yes_button};
		// The old focus object is removed at once, before a new one is created over the no and yes
		// buttons, so only one exists.
		if (m_focus != null) {
			DestroyImmediate(m_focus.gameObject);
		}
		m_focus = UIFocusableComponent.CreateAndSetFocus(array, UIFocusableComponent.OperationMode.Cursor, this.gameObject);
	}
}
