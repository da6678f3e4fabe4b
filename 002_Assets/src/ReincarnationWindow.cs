/*
 * Drives the reincarnation confirmation panel. On Awake it fills its labels from the string table,
 * hides the help book button when no usable help entry exists, and registers cursor focus on the
 * OK and Close buttons. Clicks are routed by child object name. OK checks that a reincarnation
 * trigger entry exists for the player's current count before asking the manager to switch windows.
 * Manager must be set before any click or back key, since closing and switching go through it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ReincarnationWindow : UiPanelControl {
	[SerializeField]
	private UILabel m_titleLabel;						//	タイトルラベル
	[SerializeField]
	private UILabel m_descLabel;						//	詳細ラベル
	[SerializeField]
	private UILabel m_OKButtonLabel;					//	OKボタンラベル
	[SerializeField]
	private UILabel m_CloseButtonLabel;					//	閉じるボタンラベル
	[SerializeField]
	private GameObject m_helpBookButton;				//	ヘルプブックボタン
	[SerializeField]
	private UIDraggablePanel m_descDragPanel;			//	詳細枠のドラッグするため
	private ReincarnationManager m_manager;				//	転生のマネージャー
	private HelpBookElement m_helpBookElement;			//	ヘルプブックエレメント

	// Propert

	public ReincarnationManager Manager {
		set { m_manager = value; }
	}

	protected override void Awake() {
		base.Awake();

		// 文字をセットする
		this.SetText();

		// ヘルプブックがあるかどうか
		this.SetHelpBookElement();

		// Focusのセット
		this.SetFocus();
	}

	// テキストをセットする
	void SetText() {
		// タイトル名
		m_titleLabel.text = StringTable.GetStringTable( StringTable.TableData.REINCARNATION_TITLE );

		// OKボタン名
		m_OKButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.REINCARNATION_OK_BUTTON );

		// 閉じるボタン名
		m_CloseButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.CLOSE_BTN );

		// 説明文
		this.SetReincarnationDescText();
	}

	// 転生の説明文
	void SetReincarnationDescText() {
		// The two trailing newlines leave blank space after the second line inside the scrollable
		// label.
		string descText = string.Format( "{0}\n{1}\n\n",
										 StringTable.GetStringTable(StringTable.TableData.REINCARNATION_EXTERIOR_LINE_1),
										 StringTable.GetStringTable(StringTable.TableData.REINCARNATION_NAME_DESC) );

		m_descLabel.text = descText;
	}

	// やり直しの説明文
	void SetRegressionDescText() {
		m_descLabel.text = string.Empty;
	}

	//	ヘルプブックエレメントをセットする
	void SetHelpBookElement() {
		// The help button stays visible only when this window's invite entry exists, is enabled,
		// and its help_book_id resolves to a help book element.
		var ele = GlobalResources.instance.contentInviteData.Find( UiWindowNameEnum.ReincarnationWindow );
		if ( ele != null ) {
			if ( ele.Value.isEnable ) {
				m_helpBookElement = GlobalResources.instance.helpBookData.find( ele.Value.help_book_id );
			}
		}
		if ( m_helpBookElement == null ) {
			m_helpBookButton.SetActive( false );
		}
	}

	void OnEnable() {
		//	ドラッグパネルの位置をリセット
		m_descDragPanel.verticalScrollBar.scrollValue = 0.0f;
		if ( m_descDragPanel.panel != null ) {
			Vector4 clipRange = m_descDragPanel.panel.clipRange;
			m_descDragPanel.panel.clipRange = new Vector4( 0.0f, 0.0f, clipRange.z, clipRange.w );
			m_descDragPanel.transform.localPosition = Vector3.zero;
			m_descDragPanel.DisableSpring();
		}
	}

	IEnumerator ChangeWindow() {
		var element = GlobalResources.instance.reincarnationTriggerData.find( PlayerController.inst.playerStatus.reincarnationCount );
		// 未取得の為、次のウィンドウが起動しない
		if ( element == null ) {
			this.gameObject.SetActive( false );
			var window = OKWindow.Create();
			window.SetModal();
			window.SetText( StringTable.GetStringTable( StringTable.TableData.REINCARNATION_TITLE ), 
							StringTable.GetStringTable( StringTable.TableData.REINCARNATION_MSG_11 ) );
			window.SetButtonText( StringTable.GetStringTable( StringTable.TableData.RESULT_OKBTN ) );

			while ( window.gameObject.activeSelf ) {
				yield return null;
			}
			GameObject.Destroy( window.gameObject );

			this.gameObject.SetActive( true );

			yield break;
		}

		// 転生実行のウィンドウを起動させる
		m_manager.ChangeReincarnationExecWindow();
	}

	public override void OnChildClick( GameObject component ) {
		switch ( component.name ) {
		case "OKButton":
			// Runs on the manager rather than on this object, so the coroutine survives
			// ChangeWindow deactivating this panel's GameObject.
			m_manager.StartCoroutine( this.ChangeWindow() );
			break;
		case "CloseButton":
			m_manager.Close();
			break;
		case "HelpBookButton":
			this.OnClickHelpBook();
			break;
		}
	}

	// OSからのBackキーの通知(基本的に閉じるのと同じ動き)
	public override void OnBackKey() {
		m_manager.Close();
	}

	void OnClickHelpBook() {
		if ( m_helpBookElement == null ) {
			return;
		}

		// このUiは無効にする
		this.gameObject.SetActive( false );

		// ヘルプコンテンツの開始
		var helpInvite = HelpContentExec.Create( (bool res) => {
			// 有効にする
			this.gameObject.SetActive( true );
		}, m_helpBookElement );
	}

	void SetFocus() {
		List<GameObject> focusList = new List<GameObject>();
		focusList.Add( m_OKButtonLabel.transform.parent.gameObject );
		focusList.Add( m_CloseButtonLabel.transform.parent.gameObject );

		//	フォーカスコンポーネントを作成
		UIFocusableComponent.CreateAndSetFocus(
			focusList.ToArray(),
			UIFocusableComponent.OperationMode.Cursor,
			gameObject
			);
	}
}
