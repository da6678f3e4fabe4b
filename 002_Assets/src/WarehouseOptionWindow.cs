/*
 * Warehouse option window with a detail checkbox and a count-selection checkbox. Awake fills the
 * labels from the string table and restores the checkbox states from PlayerPrefs. It then wires
 * each checkbox to a handler by method name and builds cursor focus over both boxes and the close
 * button. The detail box controls the count box. When the detail box is unchecked, the count box
 * is forced on and locked. Close hands control back to the manager's main screen and hides this
 * window, and each later enable resets the focus selection.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 倉庫画面用オプションウィンドウ
/// </summary>
public class WarehouseOptionWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel = null;				// ウィンドウ名用ラベル

	[SerializeField]
	private UILabel m_closeButtonLabel = null;			// 閉じるボタン用ラベル

	[SerializeField]
	private UICheckbox m_detailCheckBox = null;			// 詳細チェックボックス

	[SerializeField]
	private UILabel m_detailCheckLabel = null;			// 詳細チェックボックス用ラベル

	[SerializeField]
	private UICheckbox m_countCheckBox = null;			// 数指定チェックボックス

	[SerializeField]
	private UILabel m_countCheckLabel = null;			// 数指定チェックボックス用ラベル

	/// <summary>
	/// 倉庫画面管理クラスをセットする
	/// </summary>
	public WarehouseWindowManager Manager { set { m_mane = value; } }

	// 倉庫画面管理クラス格納用
	WarehouseWindowManager m_mane;

	/// <summary>
	/// 製作した親
	/// </summary>
	UIFocusableComponent m_focusCom;

	/// <summary>
	/// 詳細モードならtrue
	/// </summary>
	public bool IsOpenDetail { get { return !m_detailCheckBox.isChecked; } }

	/// <summary>
	/// 数指定モードならtrue
	/// </summary>
	public bool IsSelectCount { get { return m_countCheckBox.isChecked; } }

	/// <summary>
	/// UI生成
	/// </summary>
	/// <returns></returns>
	public static WarehouseOptionWindow Create()
	{
		// The panel is created under the root object found by the literal name "UI Root (2D)".
		var ui_object = CommonApiBase.CreateUi("UI Root (2D)", "ui/Warehouse/WarehouseOptionWindow", true);
		return ui_object.GetComponent<WarehouseOptionWindow>();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// StringTableを調べる
		// 詳細
		m_detailCheckLabel.text = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_OPTION_0005);

		// 数指定
		m_countCheckLabel.text = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_OPTION_0006);

		// タイトル
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_OPTION_0004);

		// 閉じるボタン用ラベル
		m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SYSTEM_0000);

		// Only a stored 1 checks a box; 0, the default when the key is absent, and any other value
		// leave it unchecked.
		int detailCheck = PlayerPrefs.GetInt("IsDetailCheck", 0);
		m_detailCheckBox.isChecked = detailCheck == 1 ? true : false;

		int countCheck = PlayerPrefs.GetInt("IsCountCheck", 0);
		m_countCheckBox.isChecked = countCheck == 1 ? true : false;

		// 詳細チェックボックスのコールバック設定
		m_detailCheckBox.eventReceiver = this.gameObject;
		// The checkbox invokes the receiver by this string, so it must match the handler's method
		// name.
		m_detailCheckBox.functionName = "ChangeDetailCheck";

		// 数指定チェックボックスのコールバック設定
		m_countCheckBox.eventReceiver = this.gameObject;
		m_countCheckBox.functionName = "ChangeCountCheck";

		// Focus order follows GetFocusList: detail box, count box, then close button.
		m_focusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
	}

	/// <summary>
	/// UIボタンが押された時に呼ばれる関数を定義
	/// </summary>
	/// <param name="component"></param>
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case "CloseButton":
				// メイン画面有効化
				m_mane.SetMainActive(true);
				// 自身を無効化
				gameObject.SetActive(false);
				break;
		}
	}

	/// <summary>
	/// 詳細モードが切り替わった場合処理
	/// </summary>
	private void ChangeDetailCheck()
	{
		// Checking detail enables the count box in normal colors. Unchecking it grays the box,
		// disables its collider and forces it checked, so IsSelectCount stays true until detail is
		// checked again.
		if (m_detailCheckBox.isChecked)
		{
			m_countCheckLabel.color = Color.white;
			m_countCheckBox.checkSprite.color = Color.red;
			m_countCheckBox.GetComponent<Collider>().enabled = true;
		}
		// 数指定は強制チェックにする
		else
		{
			m_countCheckLabel.color = Color.gray;
			m_countCheckBox.checkSprite.color = Color.gray;
			m_countCheckBox.GetComponent<Collider>().enabled = false;
			m_countCheckBox.isChecked = true;
		}
	}

	/// <summary>
	/// 数指定モードが切り替わった場合処理
	/// </summary>
	private void ChangeCountCheck()
	{
	}

	void OnEnable()
	{
		// Resets the focus selection each time the window is shown again.
		if (m_focusCom != null)
			m_focusCom.SelectReset();
	}

	List<GameObject> GetFocusList()
	{
		var result = new List<GameObject>();

		result.Add(m_detailCheckBox.gameObject);
		result.Add(m_countCheckBox.gameObject);
		// The close button is the parent of its label, so it is reached through the label's
		// transform.
		result.Add(m_closeButtonLabel.transform.parent.gameObject);

		return result;
	}
}
