/*
 * Hub menu for equipment operations that opens the upgrade, evolution, arousal, element-gran and
 * type-enhance screens. Awake suspends gameplay and hides the main UI. ClickClose restores both,
 * while the other routes destroy this panel after creating their own screen. Start keeps the
 * children hidden until CheckEquipArousalRelease has fetched character stats and, the first time
 * arousal is unlocked for this player, shown a notice window. Clicks are debounced by m_isClick,
 * which Update clears every frame, and the back key is blocked while the notice is open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UpgradeUISelectMenu : UiPanelControl 
{
	[SerializeField]
	private UILabel m_TitleLabel = null;            // タイトルラベル

	[SerializeField]
	private UILabel m_UpgradeButtonLabel = null;    // 強化ボタンラベル
	[SerializeField]
	private UILabel m_EvolutionButtonLabel = null;  // 進化ボタンラベル
	[SerializeField]
	private UILabel m_ArousaButtonLabel = null;     // 覚醒ボタンラベル
	[SerializeField]
	private UILabel m_ElementGranrButtonLabel = null;	// 属性グラン錬成ボタンラベル
	[SerializeField]
	private UILabel m_TypeEnhanceButtonLabel = null;    // カテゴリエンハンスボタンラベル
	[SerializeField]
	private UILabel m_CloseButtonLabel = null;      // とじるボタンラベル

	/// <summary>
	/// Set by the first handled click and cleared in Update, so any further clicks in the same
	/// frame are ignored.
	/// </summary>
	private bool m_isClick = false;

	[SerializeField]
	private GameObject m_helpBookButton = null;		// 按鈕
	private HelpBookElement	m_helpBookElement = null;		// 幫助
	/// <summary>
	/// Cleared while the first-time arousal notice is open so that the back key cannot close the
	/// menu behind it.
	/// </summary>
	private bool m_backKeyEnable = true;

	protected override void Awake()
	{
		base.Awake();

		// Within this class, ClickClose is where these two flags are set back.
		SceneManager.invalidGamePlay = true;
		UIManager.MainUIVisible = false;

		SetText();
		m_isClick = false;

		SetHelpBookElement();

		SetFocus();
	}

	private IEnumerator Start()
	{
		// カメラの位置が近いのでポジションをちょっと下げる
		TransformExtend.SetLocalPosZ(transform, 0f);

		// The children stay hidden during the stats request and any notice, and the callback
		// re-enables them once the check completes.
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(false);
		}

		yield return CheckEquipArousalRelease(() =>
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				transform.GetChild(i).gameObject.SetActive(true);
			}
		});

		// Re-enabling every child can show the help button again if it is one of them, so it is
		// hidden again when no help entry was found.
		if (m_helpBookElement == null)
		{
			m_helpBookButton.SetActive(false);
		}
	}
	

	/// <summary>
	/// テキストを設定する
	/// </summary>
	private void SetText()
	{
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_EQUIP_UPGRADE__MENU_TITLE);
		m_UpgradeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_EQUIP_UPGRADE__BUTTON_UPGRADE);
		m_EvolutionButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_EQUIP_UPGRADE__BUTTON_EVOLUTION);
		m_ArousaButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.ID_EQUIP_EVOLUTION__MENU_TITLE_AROUSA );
		m_ElementGranrButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_ELEMENT_GRAN_BEFORE_TITLE);
		m_TypeEnhanceButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_EQUIP_ENHANCE_MENU_JP);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_EQUIP_UPGRADE__BUTTON_CLOSE);
	}

	/// <summary>
	/// 幫助書元素設定
	/// </summary>
	private void SetHelpBookElement()
	{
		// A help entry is loaded only when an invite for this window exists and is enabled;
		// otherwise the button is hidden.
		ContentInviteElement? invite = GlobalResources.instance.contentInviteData.Find (UiWindowNameEnum.UpgradeUISelectMenu);
		if (invite != null) {
			if (invite.Value.isEnable) {
				m_helpBookElement = GlobalResources.instance.helpBookData.find (invite.Value.help_book_id);
			}
		}
		if (m_helpBookElement == null) {
			m_helpBookButton.SetActive (false);
		}
	}

	/// <summary>
	/// 子オブジェクトクリックイベント
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		if (m_isClick)
			return;

		m_isClick = true;

		switch (component.name)
		{
			case "EvolutionButton":		ClickEvolution();  break;
			case "UpgradeButton":		ClickUpgrade();  break;
			case "ArousalButton":		ClickArousal(); break;
			// The panel is hidden, not destroyed, while the element-gran window is open; a PLAY
			// result closes this menu, and any other result shows it again.
			case "ElementGranrButton":	gameObject.SetActive(false);
													                    ElementGranrWindow.Create( (GameConstants.WindowResult res) => {
													                        if (res == GameConstants.WindowResult.PLAY) {
													                            ClickClose();
													                        }
													                        else {
													                            gameObject.SetActive(true);
													                        }
													                    });
													                    break;
			case "TypeEnhanceButton":	ClickTypeEnhance();		break;
			case "CloseButton":			ClickClose();		break;
			case "HelpBookButton":		ClickHelpBook();	break;
		}
	}

	private void Update()
	{
		// クリック解除
		m_isClick = false;
	}

	/// <summary>
	/// 戻るキー
	/// </summary>
	public override void OnBackKey() 
	{
		if( m_backKeyEnable ) {
			ClickClose();
		}
	}

	/// <summary>
	/// 進化ボタンクリック
	/// </summary>
	private void ClickEvolution()
	{
		// Each route creates the next screen before destroying this panel, leaving invalidGamePlay
		// and MainUIVisible as Awake set them.
		GameObject.Instantiate(Resources.Load("ui/EquipEvolutionMenu/EquipEvolutionMenuManager"));
		
		Destroy(this.gameObject);
	}

	/// <summary>
	/// 強化ボタンクリック
	/// </summary>
	private void ClickUpgrade()
	{
		GameObject.Instantiate(Resources.Load("ui/EquipUpgrade/EQUpgradeWindowManager"));
		
		Destroy(this.gameObject);
	}

	/// <summary>
	/// 覚醒ボタンクリック
	/// </summary>
	private void ClickArousal()
	{
		EquipArousalManager.Create();
		Destroy(this.gameObject);

	}

	/// <summary>
	/// カテゴリエンハンスボタンクリック
	/// </summary>
	private void ClickTypeEnhance()
	{
		EquipTypeEnhanceManager.Create();
		Destroy(this.gameObject);
	}

	/// <summary>
	/// とじるボタンクリック
	/// </summary>
	private void ClickClose()
	{
		SceneManager.invalidGamePlay = false;
		UIManager.MainUIVisible = true;
		Destroy(this.gameObject);
	}

	/// <summary>
	/// ヘルプブックボタンクリック
	/// </summary>
	private void ClickHelpBook()
	{
		if (m_helpBookElement == null) {
			return;
		}
		// The panel is hidden while the help content is shown, and shown again whatever result the
		// callback receives.
		gameObject.SetActive (false);
		HelpContentExec.Create ((bool res) =>{
			gameObject.SetActive (true);
		}, m_helpBookElement);
	}


	/// <summary>
	/// フォーカス設定
	/// </summary>
	private void	SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Default, this.gameObject);
	}

	/// <summary>
	/// フォーカス対象Obj取得
	/// </summary>
	private List<GameObject>	GetFocusObjList()
	{
		List<GameObject>	objList = new List<GameObject>();

		// The focus targets are the buttons that are the labels' parents; the help book button is
		// not in the list.
		objList.Add(m_UpgradeButtonLabel.transform.parent.gameObject);
		objList.Add(m_EvolutionButtonLabel.transform.parent.gameObject);
		objList.Add(m_ArousaButtonLabel.transform.parent.gameObject);
		objList.Add(m_ElementGranrButtonLabel.transform.parent.gameObject);
		objList.Add(m_TypeEnhanceButtonLabel.transform.parent.gameObject);
		objList.Add(m_CloseButtonLabel.transform.parent.gameObject);

		return objList;
	}

	/// <summary>
	/// 装備覚醒の解放をチェックする
	/// </summary>
	private IEnumerator CheckEquipArousalRelease(System.Action dst)
	{
		ChrStatResponsePacket chrStatPacket = null;
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((obj) => { chrStatPacket = obj; }, new ChrStatRequestPacket());

		//　プレイヤーのレベルを取得する
		ConstElement constEle = GlobalResources.instance.constData.Find("EquipArousalReleaseLebel");
		// The unlock level comes from constant data and falls back to 55 when the entry or its
		// first value is missing or empty; a non-numeric value makes Int32.Parse throw.
		int releaseLv = ((constEle != null) && (!string.IsNullOrEmpty(constEle.value[0]))) ? System.Int32.Parse(constEle.value[0]) : 55;

		// 装備覚醒案は解放状態かどうか
		if (chrStatPacket.inBaseLv >= releaseLv || chrStatPacket.inReincarnationCount > 0)
		{
			// 装備覚醒案内したか
			string keyName = "ReleaseShowEquipArousal" + PlayerController.inst.fieldPlayer.playerNo;
			// The key is per player number, and the default -1 means no notice has been shown yet;
			// arousal counts as unlocked at base level >= releaseLv or after any reincarnation, so
			// level 40 with one reincarnation still qualifies.
			int release = PlayerPrefs.GetInt(keyName, -1);

			// 未案内
			if (release == -1)
			{
				m_backKeyEnable = false;

				// 装備覚醒の案内をする
				OkWindowExec okWin = OkWindowExec.CreateLabelScrollMenu( (bool res) =>
				{
					return;
				},StringTable.GetStringTable( StringTable.TableData.ID_EQUIP_EVOLUTION__MENU_TITLE_AROUSA) , StringTable.GetStringTable( StringTable.TableData.ID_AROUSA_FIRST_MESSAGE ));

				// Waits a frame at a time until the window is destroyed; Unity's overloaded null
				// check makes a destroyed okWin compare equal to null.
				while (okWin != null && okWin.gameObject != null)
				{
					yield return null;
				}

				m_backKeyEnable = true;
				// The notice is marked as shown only after its window has closed.
				PlayerPrefs.SetInt(keyName, 1);
			}
		}

		// Runs whether or not the notice was needed, so the children reappear once the stats
		// exchange returns.
		dst();
	}

}
