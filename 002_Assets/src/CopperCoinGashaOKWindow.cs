/*
 * A modal message box with a title, a message and one OK button, created under the 2D UI root at a
 * chosen z depth. Awake localizes the OK label, sends clicks on the button's parent object to this
 * panel, and sizes the background collider to the full UI root. It also gives the button cursor
 * focus. Clicking OK or pressing back only deactivates the window; nothing here destroys it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CopperCoinGashaOKWindow : UiPanelControl
{
	private static readonly string RESOURCE_PATH = "ui/PetWindow/CopperCoinGashaWindow/CopperCoinGashaOKWindow";

	private static readonly float DEFAULT_Z = -9.0f;

	[SerializeField]
	private UISprite m_back_ground;

	[SerializeField]
	private UILabel m_title_label;

	[SerializeField]
	private UILabel m_message_label;

	[SerializeField]
	private UILabel m_ok_button_label;

	public static CopperCoinGashaOKWindow Create(string title_text, string message_text)
	{
		// Callers that pass no depth get -9.
		return Create(title_text, message_text, DEFAULT_Z);
	}

	public static CopperCoinGashaOKWindow Create(string title_text, string message_text, float z)
	{
		var window = CommonApiBase.CreateUi("UI Root (2D)", RESOURCE_PATH).GetComponent<CopperCoinGashaOKWindow>();
		window.m_title_label.text = title_text;
		window.m_message_label.text = message_text;
		Vector3 window_position = window.gameObject.transform.localPosition;
		// Only z changes; x and y keep the prefab's local position.
		window.gameObject.transform.localPosition = new Vector3(window_position.x, window_position.y, z);
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		m_ok_button_label.text = StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_COMMON_BUTTON_OK);
		// Clicks on the button's parent reach OnChildClick through this control; since it is added
		// in Awake, each instance registers it once.
		m_ok_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_back_ground.gameObject.GetComponent<BoxCollider>().size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0.0f);
		SetFocus();
	}

	public override void OnChildClick(GameObject component)
	{
		// Any child click closes the window, because the OK button is its only clickable child.
		this.gameObject.SetActive(false);
	}

	public override void OnBackKey()
	{
		this.gameObject.SetActive(false);
	}

	private void SetFocus()
	{
		List<GameObject> object_array = new List<GameObject>();
		object_array.Add(m_ok_button_label.transform.parent.gameObject);
		UIFocusableComponent.CreateAndSetFocus(object_array.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
	}
}
