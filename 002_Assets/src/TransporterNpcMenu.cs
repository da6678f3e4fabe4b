/*
 * Runs an NPC menu that offers facility transport, a home-base move, a help book and close, and
 * passes the outcome to a callback. Create loads the prefab and calls Init. A nonzero shop number
 * skips the menu and goes straight to the transport level window. Each sub-window hides this
 * panel; if it reports false, the panel is shown again and the help button is hidden again when no
 * help entry exists. The callback gets true only after a completed transport; a base move, close
 * or back key give false. The menu also places an auto-guide highlight on a child found by path.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


/// <summary>
/// 拠点セーブ移送NPCダイアログ
/// </summary>
public class TransporterNpcMenu : UiPanelControl,Avabel.AutoGuide.IAutoGuideFocusable
{
	[SerializeField]
	private UILabel m_TitleLabel;
	
	[SerializeField]
	private UILabel m_TransportButtonLabel;
	
	[SerializeField]
	private UILabel m_BaseButtonLabel;

	[SerializeField]
	private UILabel m_CloseButtonLabel;
	
	[SerializeField]
	private GameObject m_BaseButtonObj;	// 不活性は透明化

	[SerializeField]
	private UISlicedSprite m_BaseButtonBack;	// 不活性は透明化
	
	[SerializeField]
	private GameObject m_helpBookButton;
	
	private UIFocusableComponent	m_FocusCom = null;

	/// <summary>
	/// true means a transport completed; a successful base move is still reported as false.
	/// </summary>
	private Action<bool> action;
	private int npcFieldNo;
	private int shop_no;
	
	private HelpBookElement m_helpBookElement;


	public TransporterNpcMenu()
	{
	}
	
	
	/// <summary>
	/// 作成
	/// </summary>
	public static	TransporterNpcMenu Create(Action<bool> result, int field_no, int in_shop_no)
	{
		GameObject ui	= CommonApiBase.CreateUi("UI Root (2D)", "ui/BaseSave/TransporterNpcMenu");
		TransporterNpcMenu	ctrl	= ui.GetComponent<TransporterNpcMenu>();
		
		ctrl.Init(result, field_no, in_shop_no);
		
		return	ctrl;
	}
	
	
	/// <summary>
	/// 初期化
	/// </summary>
	private	void Init(Action<bool> result, int field_no, int in_shop_no)
	{
		npcFieldNo	= field_no;
		shop_no		= in_shop_no;
		action		= result;

		// With a shop number the menu is hidden at once and never shown: the level window's result
		// goes straight to the callback and the menu is destroyed.
		if (shop_no != 0)
		{
			// 移送で手数料払って帰出
			CommonUtilBase.SetActiveRecursively(gameObject, false);
			
			MainTowerTransporterLevelWindow.Create
			(res => 
				{
					action(res);
					Destroy(gameObject);
				}, npcFieldNo, shop_no
			);
		}
	}
	
	
	/// <summary>
	/// 開始
	/// </summary>
	protected override	void Awake()
	{
		base.Awake();
		
		m_TitleLabel.text			= StringTable.GetStringTable(StringTable.TableData.UI_SEND_LEVEL_NO_TITLE);			// "施設の移送"
		m_TransportButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.UI_SEND_LEVEL_NO_LEVEL);			// "施設の移送"
		m_BaseButtonLabel.text		= StringTable.GetStringTable(StringTable.TableData.UI_SEND_LEVEL_NO_BASE);			// "拠点の移動"
		m_CloseButtonLabel.text		= StringTable.GetStringTable(StringTable.TableData.SERVER_BRA_NOT_TEXT);			// "閉じる"

		SetHelpBookElement();
		SetFocus();
	}


	
	/// <summary>
	/// ヘルプブックエレメントセット
	/// </summary>
	private	void SetHelpBookElement()
	{
		// The help book comes from this window's content-invite entry, and only when that entry is
		// enabled.
		ContentInviteElement? inviteElement	= GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.TransporterNpcMenu);
		if (inviteElement != null) {
			if ((bool)inviteElement?.isEnable) {
				m_helpBookElement	= GlobalResources.instance.helpBookData.find((byte)inviteElement?.help_book_id);
			}
		}

		// With no help entry the help button is hidden; the same check is repeated after each
		// re-show.
		if (m_helpBookElement == null) {
			m_helpBookButton.SetActive(false);
		}
	}


	/// <summary>
	/// 子が押された際のコールバック
	/// </summary>
	/// <param name="component">Component.</param>
	public override	void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "TransportButton":
			CommonUtilBase.SetActiveRecursively(gameObject, false);
			MainTowerTransporterLevelWindow.Create
			(res => 
				{
					if (res)
					{
						action(true);

						Destroy(gameObject);
					}
					else
					{
						// Re-activating the whole panel recursively also turns the help button
						// back on, so it is hidden again below when there is no help entry.
						CommonUtilBase.SetActiveRecursively(gameObject, true);

						if (m_helpBookElement == null) {
							m_helpBookButton.SetActive(false);
						}
					}
				}, npcFieldNo, shop_no
			);
			break;
		case "BaseButton":
			CommonUtilBase.SetActiveRecursively(gameObject, false);
			BaseSaveWindow.Create
			(res => 
				{
					if (res)
					{
						// A successful base move closes the menu but reports false to the caller.
						action(false);
						Destroy(gameObject);
					}
					else
					{
						CommonUtilBase.SetActiveRecursively(gameObject, true);

						if (m_helpBookElement == null) {
							m_helpBookButton.SetActive(false);
						}
					}
				}, npcFieldNo
			);
			break;
		case "CloseButton":
			action(false);
			Destroy(gameObject);
			break;
		case "HelpBookButton":
			OnClickHelpBook();
			break;
		}
	}


	/// <summary>
	/// バックキー
	/// </summary>
	public override	void OnBackKey()
	{
		action(false);
		// Destroyed immediately, unlike the Destroy used on the button paths.
		DestroyImmediate(gameObject);
	}

	
	/// <summary>
	/// ヘルプブックボタンセット
	/// </summary>
	private	void OnClickHelpBook()
	{
		if (m_helpBookElement == null)
			return;

		// The panel is hidden while the help content is open and shown again whatever the help
		// window returns.
		gameObject.SetActive(false);
		HelpContentExec.Create((bool res)=> {
			gameObject.SetActive(true);
		}, m_helpBookElement);
	}


	#region Focus

	/// <summary>
	/// フォーカスセット
	/// </summary>
	private	void SetFocus()
	{
		m_FocusCom	= UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		// The cancel key does not close the panel; it only moves the cursor to the close button.
		m_FocusCom.onCancelKeyAction = (() => {
			m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
		});
	}

	
	/// <summary>
	/// フォーカスリストを取得
	/// </summary>
	/// <returns>The focus object list.</returns>
	private	List<GameObject> GetFocusObjList()
	{
		List<GameObject> ret	= new List<GameObject>();
		ret.Add(m_TransportButtonLabel.transform.parent.gameObject);
		ret.Add(m_BaseButtonLabel.transform.parent.gameObject);
		ret.Add(m_CloseButtonLabel.transform.parent.gameObject);

		return	ret;
	}

	#endregion

    /// <summary>
    /// オートガイドのフォーカス対象となるゲームオブジェクトを構築
    /// </summary>
    /// <param name="parameter">フォーカス対象となるゲームオブジェクトのパス</param>
    public void SetAutoGuideFocus(object parameter)
    {
        // The parameter must be a string, or the cast throws; it is a child path under this
        // transform, and if no child matches, nothing is created.
        Transform target = this.transform.Find((string)parameter);
        if (target != null)
        {
            Avabel.AutoGuide.UIAutoGuideFocus focus = Avabel.AutoGuide.UIAutoGuideFocus.Create(target);
            focus.DockPosition = Avabel.AutoGuide.UIAutoGuideFocus.DockType.Right;
        }
    }
}
