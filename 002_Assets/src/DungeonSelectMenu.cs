/*
 * Shows a menu that leads to the evolution dungeon menu, the challenge dungeon menu or a help
 * book, or closes. Awake blocks gameplay, hides the main UI, fills the labels, looks up an
 * optional help book and puts cursor focus on the three main buttons. Clicking a dungeon button
 * loads that menu's prefab, passes it this panel's NPC and then destroys this panel. Closing, by
 * button or back key, restores gameplay and the main UI. A flag that Update clears lets only one
 * click through per frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class DungeonSelectMenu : UiPanelControl {
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_EvoDungeonButtonLebel;
    [SerializeField]
    private UILabel m_ChallengeDungeonButtonLebel;
    [SerializeField]
    private UILabel m_CloseButtonLabel;

	[SerializeField]
	private GameObject m_helpBookButton;

	private NPCElement _npcElement;
	public virtual NPCElement npcElement {
		get {
			return this._npcElement;
		}
		// Writes the challenge label again with the campaign NPC text in front. SetText in Awake
		// writes the same label without that prefix, so whichever of the two runs last decides the
		// text.
		set {
			this._npcElement = value;

			this.m_ChallengeDungeonButtonLebel.text = RoutineCampaignUtil.GetCampaignNPCText(value) + StringTable.GetStringTable(StringTable.TableData.NPC_DUNGEONCHA_SELECTMENU);
		}
	}

	private HelpBookElement m_helpBookElement;

    /// <summary>
    /// Set by the first handled click and cleared in Update, so later clicks in the same frame are
    /// dropped.
    /// </summary>
    private bool m_isClick;

    protected override void Awake()
    {
        base.Awake();
        // Only ClickClose turns these back; the dungeon buttons destroy the panel and leave both
        // values as they are.
        SceneManager.invalidGamePlay = true;
        UIManager.MainUIVisible = false;
        m_isClick = false;
        SetText();
		SetHelpBookElement();

        SetFocus();
    }

    private void SetText()
    {
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.NPC_DUNGEON_SELECTMENU);
        m_EvoDungeonButtonLebel.text = StringTable.GetStringTable(StringTable.TableData.NPC_EVO_DUNGEON_SELECTMENU);
        m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CLOSE);
        m_ChallengeDungeonButtonLebel.text = StringTable.GetStringTable(StringTable.TableData.NPC_DUNGEONCHA_SELECTMENU);
    }

	private void SetHelpBookElement() {
		// The help book is used only when an invite entry exists for this window and is enabled.
		// In every other case the button is hidden below.
		var item = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.DungeonSelectMenu);
		if (item != null) {
			if (item.Value.isEnable) {
				this.m_helpBookElement = GlobalResources.instance.helpBookData.find(item.Value.help_book_id);
			}
		}

		// This also catches the case where the invite entry is enabled but helpBookData.find gives
		// nothing back.
		if (this.m_helpBookElement == null) {
			this.m_helpBookButton.SetActive(false);
		}
	}

    public override void OnChildClick(GameObject component)
    {
        if (m_isClick)
        {
            return;
        }

        m_isClick = true;
        switch (component.name)
        {
            case "EvoDungeonButton":
                ClickEvoDungeonButton();
                break;
            case "ChallengeDungeonButton":
                ClickChallengeDungeonButton();
                break;
            case "CloseButton":
                ClickClose();
                break;
            case "HelpBookButton":
                ClickHelpBookButton();
                break;
        }

        // Every component name except HelpBookButton destroys the panel, including names that no
        // case above matched.
        if (component.name != "HelpBookButton") {
            Destroy(gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        m_isClick = false;
    }

    private void ClickEvoDungeonButton()
    {
        GameObject obj = Instantiate(Resources.Load("ui/EvolutionDungeonMenu/EvolutionDungeonMenuManager")) as GameObject;
        EvolutionDungeonMenuManager menu = obj.GetComponent<EvolutionDungeonMenuManager>();
		menu.npcElement = this.npcElement;
    }

    private void ClickChallengeDungeonButton()
    {

        GameObject obj = Instantiate(Resources.Load("ui/ChallengeDungeon/ChallengeDungeonMenuManager")) as GameObject;
        ChallengeDungeonMenuManager menu = obj.GetComponent<ChallengeDungeonMenuManager>();
		menu.npcElement = this.npcElement;

    }

    private void ClickClose()
    {
        SceneManager.invalidGamePlay = false;
        UIManager.MainUIVisible = true;
    }
	
    private void ClickHelpBookButton() {
        if (this.m_helpBookElement == null) {
            return;
        }

        // While the panel is inactive its Update does not run, so m_isClick stays true until the
        // help content's callback reactivates it. That blocks clicks in the meantime.
        gameObject.SetActive(false);
        var exec = HelpContentExec.Create(res => {
            gameObject.SetActive(true);
        }, this.m_helpBookElement);
    }

    public override void OnBackKey()
    {
        ClickClose();

        // Runs the same state restore as the close button, then destroys the panel.
        Destroy(gameObject);
    }

    private void SetFocus()
    {
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        // The order sets the cursor order: evolution, challenge, then close. The help book button
        // is not in the list. Each button is found as its label's parent.
        var focusObjList = new List<GameObject>();
        focusObjList.Add(m_EvoDungeonButtonLebel.transform.parent.gameObject);
        focusObjList.Add(m_ChallengeDungeonButtonLebel.transform.parent.gameObject);
        focusObjList.Add(m_CloseButtonLabel.transform.parent.gameObject);
        return focusObjList;
    }
}
