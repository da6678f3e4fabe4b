/*
 * Shows a two-button confirmation overlay and reports the choice through one Action<bool>. Create
 * instantiates the prefab, stores the callback, fills title and message, and overrides only the
 * local z with -600. Awake fills the default button texts from the string table, hides the help
 * button and registers Yes and No for cursor focus. A click on Yes or No, or the back key (treated
 * as No), invokes the callback and then destroys the window. When SetHelpBookElement has found
 * help data, the help button hides this window while the help content is open, and that window's
 * close callback shows it again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class YesNoExec : OverlayUiPanelControl {
	[SerializeField]
	private UILabel titleLabel;
	[SerializeField]
	private UILabel messageLabel;
	[SerializeField]
	private UILabel yesButtonLabel;
	[SerializeField]
	private UILabel noButtonLabel;
	[SerializeField]
	private UISlicedSprite background;
	[SerializeField]
	private BoxCollider m_Collider;
	[SerializeField]
	private GameObject m_helpBookButton; // ヘルプ部屋ボタン
	
	/// <summary>
	/// Receives true for Yes and false for No or the back key. It may be null, in which case the
	/// window simply closes.
	/// </summary>
	public Action<bool> yes_noFlag;
	/// <summary>
	/// Stays null unless SetHelpBookElement finds data. Once set, it is never cleared, so a later
	/// call for a window type without help keeps the button shown.
	/// </summary>
	private HelpBookElement m_helpBookElement = null; // ヘルプ部屋で表示する説明データ

	public static YesNoExec Create(Action<bool> res, string title, string message)
	{
		var ui = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/YesNoWindow").GetComponent<YesNoExec>();
		ui.yes_noFlag = res;
		ui.SetLabel (title, message);
		var position = ui.transform.localPosition;
		// Keeps the prefab's x and y and only replaces the local z with -600.
		ui.transform.localPosition = new Vector3 (position.x, position.y, -600f);
		return ui;
	}

	/// <summary>
	/// Same as the three-argument Create, except that with opacity true it also calls
	/// BackgroundOpacity before the z is set.
	/// </summary>
	public static YesNoExec Create(Action<bool> res, string title, string message, bool opacity)
	{
		var ui = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/YesNoWindow").GetComponent<YesNoExec>();
		ui.yes_noFlag = res;
		ui.SetLabel (title, message);
		if (opacity) {
			ui.BackgroundOpacity();
		}
		var position = ui.transform.localPosition;
		ui.transform.localPosition = new Vector3 (position.x, position.y, -600f);
		return ui;
	}

	protected override void Awake () {
		base.Awake();
		
		// These are only defaults: SetButtonText and the SetLabel overloads that take button texts
		// overwrite them.
		yesButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.YesNoExec_Yes );
		noButtonLabel.text  = StringTable.GetStringTable( StringTable.TableData.YesNoExec_No );

		// ヘルプ部屋ボタンは無効にして表示しないようにしておく
		if (m_helpBookButton != null)
		{
			m_helpBookButton.SetActive(false);
		}

		// フォーカスの登録
		SetFocus();
	}


	// ヘルプ部屋のボタンを表示するかどうかを、
	// ウインドウタイプに応じて判断して表示/非表示を設定
	public void SetHelpBookElement(UiWindowNameEnum name)
	{
		// ウインドウタイプからデータを参照して、ヘルプ部屋対象の画面かどうかを確認する
		ContentInviteElement? elem = GlobalResources.instance.contentInviteData.Find(name);
		// Find returns a nullable struct. No value means the window type has no entry, and the
		// stored element is left as it was.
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

	
	public void SetFinger(bool isYes)
	{
		// The tappable button is the label's parent object, the same object SetFocus registers.
		var button = (isYes == true) ? yesButtonLabel.transform.parent.gameObject : noButtonLabel.transform.parent.gameObject;
		
		var position = new Vector3(120f, -48f, -100.0f);
		float width	 = 1.0f;
		float playBack = 0.8f;
		GameObject arrow = button;
		// Passes the chosen button as the guide target, together with the fixed offset, width 1.0
		// and playback 0.8.
		TutorialGuideCreate.CreateTapGuide(position, width, playBack, 0.0f, null, arrow);
	}

	/// <summary>
	/// 子クリック反応
	/// </summary>
	public override void OnChildClick(GameObject component) {
		// Matches on the clicked child's GameObject name. Renaming "Yes", "No" or "HelpBook" in
		// the prefab silently disables that branch, and any other name does nothing.
		switch (component.name) {
			case "Yes":
				if (yes_noFlag != null) {
					// The callback runs before Destroy, and Unity's Destroy only removes the
					// object at the end of the frame, so the callback can still use this window.
					yes_noFlag (true);
				}
				Destroy (this.gameObject);
				break;

			case "No":
				if (yes_noFlag != null) {
					yes_noFlag (false);
				}
				Destroy (this.gameObject);
				break;

			case "HelpBook":
				OnClickHelpBook();
				break;
		}
	}

	/// <summary>
	/// The back key counts as No: it invokes the callback with false and then destroys the window.
	/// </summary>
	public override void OnBackKey()
	{
		if (yes_noFlag != null) {
			yes_noFlag (false);
		}
		
		Destroy (this.gameObject);
	}

	// 『？』のヘルプ部屋ボタンを押したとき
	private void OnClickHelpBook()
	{
		// Without help data the click is ignored and the window stays visible.
		if(this.m_helpBookElement == null) return;

		// このウインドウ自体を非表示にして、ヘルプ部屋を開く
		this.gameObject.SetActive(false);
		// ヘルプ部屋のウインドウを開く（閉じた後のコールバックで、自分自身を有効にして復帰）
		HelpContentExec.Create
		(
			delegate(bool res)
			{
				// The bool passed by the help window is ignored; however it closes, this window is
				// reactivated.
				this.gameObject.SetActive(true);
			},
			this.m_helpBookElement
		);
	}
	
	/// <summary>
	/// Every SetLabel overload ends up here, so each one also resizes the collider.
	/// </summary>
	public void SetLabel (string title, string message)
	{
		titleLabel.text = title;
		messageLabel.text = message;

		ColliderSet ();
	}
	
	public void SetLabel (string title, string message, string yesLabel, string noLabel)
	{
		// The overloads chain: each calls the next shorter one, then applies its own extra
		// argument. For example, the six-argument form sets the texts, collider and pivot, and
		// finally the message position.
		SetLabel (title, message);
		yesButtonLabel.text = yesLabel;
		noButtonLabel.text  = noLabel;
	}

	public void SetLabel (string title, string message, string yesLabel, string noLabel, UIWidget.Pivot pivot)
	{
		SetLabel (title, message, yesLabel, noLabel);
		messageLabel.pivot = pivot;
	}

	public void SetLabel (string title, string message, string yesLabel, string noLabel, UIWidget.Pivot pivot, Vector3 messagePos)
	{
		SetLabel (title, message, yesLabel, noLabel, pivot);
		messageLabel.transform.localPosition = messagePos;
	}

	public void SetPivot (UIWidget.Pivot pivot)
	{
		messageLabel.pivot = pivot;
	}
	
	public void SetButtonText (string YesText, string NoText)
	{
		yesButtonLabel.text = YesText;
		noButtonLabel.text = NoText;
	}

	public void BackgroundOpacity()
	{
		// The original background switches sprite. Then a copy of it is added as a child with
		// depth 1 and the same scale, drawing a second sprite.
		background.spriteName = "bg_matte";

		var backgroundOpacity = NGUITools.AddChild (gameObject, background.gameObject).GetComponent<UISlicedSprite>();
		backgroundOpacity.spriteName = "windowFrame";
		backgroundOpacity.depth = 1;
		backgroundOpacity.transform.localScale = background.transform.localScale;
	}

	private void ColliderSet()
	{
		// Sizes the collider to the full UI root width and height, with zero depth.
		m_Collider.size = new Vector3 (GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0f);
	}

	protected void SetFocus()
	{
		List<GameObject> l = new List<GameObject>();

		l.Add( yesButtonLabel.transform.parent.gameObject );
		l.Add( noButtonLabel.transform.parent.gameObject );

		// Yes is registered before No, which sets the cursor order.
		UIFocusableComponent.CreateAndSetFocus( l.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject );
	}
}
