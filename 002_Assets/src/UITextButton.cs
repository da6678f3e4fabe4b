/*
 * Wraps a button and its label. Text and color pass straight to the label, and enabling also turns
 * the label white or gray. SetPanelControl links the button to a parent panel controller through a
 * UiComponentControl, reusing one or adding it.
 */
using UnityEngine;

/// <summary>
/// テキストボタンの表示・コマンドが命令可能です
/// </summary>
public class UITextButton : MonoBehaviour
{
	[SerializeField] private UIButton           m_button;           // ボタン.
	[SerializeField] private UILabel            m_label;            // テキストラベル.

	/// <summary>
	/// ラベルテキスト
	/// </summary>
	public string label_text
	{
		get { return m_label.text; }
		set { m_label.text = value; }
	}

	/// <summary>
	/// ラベルカラー
	/// </summary>
	public Color label_color
	{
		get { return m_label.color; }
		set { m_label.color = value; }
	}

	/// <summary>
	/// ボタンの無効化状態を操作します
	/// </summary>
	public bool is_enabled
	{
		get { return m_button.isEnabled; }
		// Recoloring here overrides any color set earlier through label_color.
		set { m_button.isEnabled = value; m_label.color = value ? Color.white : Color.gray; }
	}

	// 親のUiPanelControlスクリプトを設定
	public void SetPanelControl( UiPanelControl parent )
	{
		UiComponentControl component_control = this.gameObject.GetComponent<UiComponentControl>();
		// An existing component is reused, so repeated calls do not add duplicates.
		if( component_control == null )
		{
			component_control = this.gameObject.AddComponent<UiComponentControl>();
		}

		component_control.panelControll = parent;
	}

}
