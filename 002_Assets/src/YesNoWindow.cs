/*
 * Provides a two-button window by attaching this component at runtime to a prefab instance and
 * finding its children by name. Create adds the component; its Awake locates the labels and hides
 * the help button, and Start later resets m_result and registers Yes and No for cursor focus. A
 * click or the back key stores the outcome in m_result, invokes the optional callback and only
 * deactivates the object, so callers can still read m_result afterwards. DefaulttYesResult flips
 * which value each button reports, and the help path hides the children while the help content is
 * open.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class YesNoWindow : UiPanelControl {
	/// <summary>
	/// Public so callers can read the last choice after the window deactivates. Start resets it to
	/// false.
	/// </summary>
	public bool m_result = false;
	private Action<bool> m_ResFunc;
	UILabel m_titleLabel;
	UILabel m_messageLabel;
    private GameObject m_helpBookButton; // ヘルプ部屋ボタン

    // ヘルプ部屋に表示するデータ
    private HelpBookElement m_helpBookElement = null;
	
	// YesかNoのデフォルト値
	private bool m_defaultYesResult = true;

	public UILabel MessageLabel { get { return m_messageLabel; } }	// 外部からこのウインドウに対してメッセージ指定できるように
	public System.Action<bool> ResFunc{set{m_ResFunc=value;}}
	
	public bool DefaulttYesResult { set { m_defaultYesResult = value; } }
	public static YesNoWindow Create() {
		// Uses AddComponent rather than GetComponent because this prefab carries no YesNoWindow,
		// so each Create attaches a new one.
		YesNoWindow control =  CommonApiBase.CreateUi("UI Root (2D)", "ui/JobWindow/YesNoWindow").AddComponent<YesNoWindow>();

		return control;
	}
	
	public static YesNoWindow Create(Action<bool> res) {
		YesNoWindow control =  CommonApiBase.CreateUi("UI Root (2D)", "ui/JobWindow/YesNoWindow").AddComponent<YesNoWindow>();
		control.ResFunc = res;
		return control;
	}
	
	protected override void Awake() {
		base.Awake ();

		// The prefab must contain children named exactly "TitleLabel" and "Message"; the help
		// button is only optional.
		m_titleLabel = gameObject.transform.Find("TitleLabel").gameObject.GetComponent<UILabel>();
		m_messageLabel = gameObject.transform.Find ("Message").gameObject.GetComponent<UILabel>();

        // ヘルプ部屋への参照、非表示は先に念のためしておく
		var trans = gameObject.transform.Find("HelpBookButton");
        // Prefabs without a HelpBookButton leave the field null, and SetHelpBookElement then
        // returns early.
        if (trans != null)
        {
            m_helpBookButton = trans.gameObject;
            this.m_helpBookButton.SetActive(false);
        }
	}

	/// <summary>
	/// Start runs after Create has returned, so any m_result value set before then is reset here.
	/// </summary>
	void Start () {
		m_result = false;
		List<GameObject> lt = new List<GameObject>();
		lt.Add(gameObject.transform.Find ("YesButton").gameObject);
		lt.Add (gameObject.transform.Find ("NoButton").gameObject);
        UIFocusableComponent.CreateAndSetFocus(lt.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
    }

	// テキストを指定
	public void SetText (string Title, string Message) {
		m_titleLabel.text = Title;
		m_messageLabel.text = Message;
	}

	// テキストを指定
	public void SetButtonText (string YesText, string NoText) {
		gameObject.transform.Find ("YesButton/Label").gameObject.GetComponent<UILabel>().text = YesText;
		gameObject.transform.Find ("NoButton/Label").gameObject.GetComponent<UILabel>().text = NoText;
	}

	// モーダルで表示
	public void SetModal() {
		var back = this.transform.Find("Back").gameObject;
		// The collider is sized in the Back object's local units: dividing by its scale and
		// multiplying by 1.5 gives 1.5 times the UI root. For example, width 960 at scale 2 gives
		// 720 local units, which is 1440 scaled.
		back.GetComponentInChildren<BoxCollider>().size = new Vector3( (GameSystemBase.UIRootWidth / back.transform.localScale.x) * 1.5f, (GameSystemBase.UIRootHeight / back.transform.localScale.y ) * 1.5f, 1.0f);
		Vector3 w2 = this.gameObject.transform.position;
        // Multiplying by lossyScale.z converts -580 into a world-space z.
        w2.z = -580f * this.gameObject.transform.lossyScale.z;
        this.gameObject.transform.position = w2;
    }

    // ヘルプ部屋のボタンを表示する処理
    public void SetHelpBookElement(UiWindowNameEnum name)
    {
        // Without the button there is nothing to show, so the lookup is skipped.
        if (this.m_helpBookButton == null) return;

        // ウインドウタイプからデータを参照して、ヘルプ部屋対象の画面かどうかを確認する
        ContentInviteElement? elem = GlobalResources.instance.contentInviteData.Find(name);
        if (elem.HasValue)
        {
            if (elem.Value.isEnable)
            {
                // ウインドウタイプに対応するヘルプブックデータを検索する
                this.m_helpBookElement = GlobalResources.instance.helpBookData.find(elem.Value.help_book_id);
            }
        }

        // ヘルプ部屋に紐づくHelpBookElementが取得できたか確認し、ボタンの表示を切り替える
        // ヘルプ部屋から以下導線で妖精につながる場合もあるため、
        // ウインドウタイプからのチェックではなくm_helpBookElementがnullのチェックにしています
        if(m_helpBookElement != null)
        {
            this.m_helpBookButton.SetActive(true);
        }
    }

    /// <summary>
    /// 子クリック反応
    /// </summary>
    public override void OnChildClick (GameObject component) {
		// ClickTask only yields at its end, so all of its work runs inside this StartCoroutine
		// call.
		StartCoroutine(ClickTask(component));
	}
	
	private IEnumerator ClickTask (GameObject component) {
		
		switch (component.name) {
			case "YesButton" :
				// Yes reports m_defaultYesResult itself; No and the back key report its negation.
				m_result = m_defaultYesResult;
				// Task を投げる
				if(m_ResFunc != null){
					m_ResFunc.Invoke(m_defaultYesResult);
				}
				// The window is deactivated rather than destroyed, so the same instance and its
				// m_result remain.
				this.gameObject.SetActive (false);
				break;

			case "NoButton" :

				m_result = !m_defaultYesResult;
				// Task を投げる
				if(m_ResFunc != null){
					m_ResFunc.Invoke(!m_defaultYesResult);
				}
				this.gameObject.SetActive (false);
				break;

            // ヘルプ部屋ボタン
            case "HelpBookButton":
                OnClickHelpBook();
                break;
        }
        yield break;
    }

	public override void OnBackKey () {
		m_result = !m_defaultYesResult;
		// Task を投げる
		if(m_ResFunc != null){
			m_ResFunc.Invoke(!m_defaultYesResult);
		}
		this.gameObject.SetActive (false);
	
	}

    // 『？』のヘルプ部屋ボタンを押したとき
    private void OnClickHelpBook()
    {
        if (this.m_helpBookElement == null) return;

        // このウインドウをいったん全非表示にして、ヘルプ部屋を開く
        CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);
        // ヘルプ部屋のウインドウを開く（閉じた後のコールバックで、自分自身を有効にして復帰）
        HelpContentExec.Create
        (
            delegate(bool res)
            {
                // Reactivates all children recursively once the help window reports closing,
                // whatever bool it passes.
                CommonUtilBase.SetChildActiveRecursively(this.gameObject, true);
            },
            this.m_helpBookElement
        );
    }
}
