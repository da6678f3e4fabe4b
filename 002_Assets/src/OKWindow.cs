using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// OK ボタンだけのメッセージウインドウ。プレハブ（ui/PlayerTower/EditTowerMember/OKWindow）に後から付ける。
/// OK で閉じると GameObject を非表示にし、このコンポーネントを破棄する
/// （SetAutoDestroyFlag(true) なら GameObject ごと破棄する）。
/// </summary>
public class OKWindow : UiPanelControl {
	private const string RESOURCE_PATH = "ui/PlayerTower/EditTowerMember/OKWindow";

	UILabel m_titleLabel;
	UILabel m_messageLabel;
	private bool m_autoDestroy = false;

	/// <summary>
	/// メッセージのカラータグなどを解釈するか
	/// </summary>
	public bool EnableSupportEncoding {
		set { m_messageLabel.supportEncoding = value; }
	}

	public static OKWindow Create() {
		return CommonApiBase.CreateUi("UI Root (2D)", RESOURCE_PATH).AddComponent<OKWindow>();
	}

	protected override void Awake() {
		base.Awake();

		m_titleLabel = gameObject.transform.Find("TitleLabel").gameObject.GetComponent<UILabel>();
		m_messageLabel = gameObject.transform.Find("Message").gameObject.GetComponent<UILabel>();
	}

	void Start() {
		List<GameObject> lt = new List<GameObject>();
		lt.Add(gameObject.transform.Find("OKButton").gameObject);
		UIFocusableComponent.CreateAndSetFocus(lt.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
	}

	// テキストを指定
	public void SetText(string Title, string Message) {
		m_titleLabel.text = Title;
		m_messageLabel.text = Message;
	}

	// ボタンのテキストを指定
	public void SetButtonText(string OkText) {
		gameObject.transform.Find("OKButton/Label").gameObject.GetComponent<UILabel>().text = OkText;
	}

	// 閉じたときに GameObject ごと破棄するか
	public void SetAutoDestroyFlag(bool flag) {
		m_autoDestroy = flag;
	}

	// モーダルで表示
	public void SetModal() {
		var back = this.transform.Find("Back").gameObject;
		back.GetComponentInChildren<BoxCollider>().size = new Vector3( (GameSystemBase.UIRootWidth / back.transform.localScale.x) * 1.5f, (GameSystemBase.UIRootHeight / back.transform.localScale.y ) * 1.5f, 1.0f);
		Vector3 w2 = this.gameObject.transform.position;
		w2.z = -580f * this.gameObject.transform.lossyScale.z;
		this.gameObject.transform.position = w2;
	}

	/// <summary>
	/// 子クリック反応
	/// </summary>
	public override void OnChildClick(GameObject component) {
		if (component.name == "OKButton") {
			Close();
		}
	}

	public override void OnBackKey() {
		Close();
	}

	private void Close() {
		this.gameObject.SetActive(false);
		if (m_autoDestroy) {
			Destroy(this.gameObject);
		} else {
			Destroy(this);
		}
	}
}
