/*
 * A dialog wrapped around an ItemChoosePanel. Create instantiates the prefab under the UI root,
 * initializes the panel in user-input mode, then turns detail mode on and sets the message. OK
 * sends the panel's chosen items through ReturnEvent and Cancel sends null; both then destroy the
 * dialog immediately. The DetailCheckbox child's value drives the panel's move mode. Start hooks
 * panel events so the focus grid is rebuilt when item counts change, and the dialog is hidden
 * while the panel's input window is shown.
 */
using System;
using UnityEngine;


/// <summary>
/// アイテムの複数選択後戻り値付のダイアログです.
/// </summary>
public class StandardItemChooseWindow : UiPanelControl 
{
	// [SerializeField].
	[SerializeField] private ItemChoosePanel m_ItemChoosePanel;

	// ReturnEvent.
	public event Action<ItemConsumeInfo[]> ReturnEvent;

	/// <summary>
	/// 詳細移動モードプロパティ
	/// </summary>
	public bool IsDetailMoveMode
	{
		// The value lives in the DetailCheckbox child; the setter also keeps the panel's move mode
		// in step with it.
		get { return UIUtil.GetUiChildBoolValue(this.gameObject, "DetailCheckbox"); }
		set
		{
			UIUtil.SetUiChildBoolValue(this.gameObject, "DetailCheckbox", value);
			m_ItemChoosePanel.ParamMoveMode = value ? ItemChoosePanel.MoveModes.UserInputAndDetail : ItemChoosePanel.MoveModes.UserInput;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Start ()
	{
		m_ItemChoosePanel.AnyListItemCountChangedEvent += UpdateForcus;
		// Hides this dialog while the panel's input window is visible and shows it again when that
		// window closes.
		m_ItemChoosePanel.UserInputWindowShowEvent += delegate (bool visible) { this.gameObject.SetActive(!visible); };
	}

	/// <summary>
	/// フォーカス Forcusをセットする
	/// </summary>
	private void UpdateForcus()
	{
		// Rows y0 to y2 by columns x0 to x3; null cells have no focus target, and a repeated name
		// makes one control span several cells.
		UIUtil.SetFocusGrid(this.gameObject, new string[,] 
		{	// x0	x1(Scroll)	x2(Scroll)	x3
			{ "ItemChoosePanel/InventoryMenu",				"ItemChoosePanel/FilterMenu",				null,										null, },		// y0
			{ "ItemChoosePanel/LeftScrollBarPanel",			"ItemChoosePanel/LeftScrollBarPanel",		"ItemChoosePanel/RightScrollBarPanel",		"ItemChoosePanel/RightScrollBarPanel", },	// y1
			{ "DetailCheckbox",								"DetailCheckbox",							"OkButton",									"CancelButton", },			// y2
		}, true);
	}

	/// <summary>
	/// 子要素がクリックされた時に呼ばれる処理
	/// </summary>
	/// <param name="component">クリック要素</param>
	public override void OnChildClick(GameObject component)
	{
		// 「OK」ボタンが押された場合
		if (component.name == "OkButton")
		{
			if (ReturnEvent != null)
			{
				// Listeners receive the chosen list before the object is destroyed.
				ReturnEvent(m_ItemChoosePanel.GetChosenInfoList());
			}
			DestroyImmediate(this.gameObject);
		}
		// 「Canceル」ボタンが押された場合
		else if (component.name == "CancelButton")
		{
			if (ReturnEvent != null)
			{
				// null marks cancellation, which is separate from an empty selection.
				ReturnEvent(null);
			}
			DestroyImmediate(this.gameObject);
		}
		// 「詳細移動モード」チェックボックスが押された場合
		else if (component.name == "DetailCheckbox")
		{
			// Maps the checkbox's current value to a move mode: checked gives UserInputAndDetail,
			// unchecked gives UserInput.
			m_ItemChoosePanel.ParamMoveMode = IsDetailMoveMode ? ItemChoosePanel.MoveModes.UserInputAndDetail : ItemChoosePanel.MoveModes.UserInput;
		}

	}

	/// <summary>
	/// ダイアログを生成します.
	/// </summary>
	/// <param name="message">ダイアログで表示する文言.</param>
	/// <param name="use_inveS">使用インベントリ情報のリスト.</param>
	/// <param name="filter">フィルター情報のリスト</param>
	public static StandardItemChooseWindow Create(string message, InventoryType[] use_inveS, ItemChoosePanel.FilterInfo[] filterS, System.Collections.Generic.List<ItemConsumeInfo> dataS = null)
    {
		GameObject gameObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/StandardItemChooseWindow");
        StandardItemChooseWindow component = gameObj.GetComponent<StandardItemChooseWindow>();
        
		// 初期化
		component.m_ItemChoosePanel.Init(ItemChoosePanel.MoveModes.UserInput, use_inveS, filterS, dataS);
		component.IsDetailMoveMode = true;
		component.m_ItemChoosePanel.LeftMsgLabelText = message;
        return component;
    }
    
	/// <summary>
	/// ダイアログを生成します.
	/// </summary>
	/// <param name="ret">戻り値.</param>
	/// <param name="message">ダイアログで表示する文言.</param>
	/// <param name="use_inveS">使用インベントリ情報のリスト.</param>
	/// <param name="filter">フィルター情報のリスト</param>
	public static StandardItemChooseWindow Create(Action<ItemConsumeInfo[]> ret, string message, InventoryType[] use_inveS, ItemChoosePanel.FilterInfo[] filterS, System.Collections.Generic.List<ItemConsumeInfo> dataS = null)
    {
		StandardItemChooseWindow cntl = Create(message, use_inveS, filterS ,dataS);
        // The callback is subscribed after creation, so it receives the result on OK or Cancel.
        cntl.ReturnEvent += ret;
        return cntl;
    }
}
