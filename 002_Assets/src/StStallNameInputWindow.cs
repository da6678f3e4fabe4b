/*
 * Lets the player type an item name for a stall search and choose partial or perfect matching.
 * Submitted text has its spaces removed, and the search button is enabled only while text remains.
 * Pressing search stores the name and search mode in StreetStallManager and switches to the
 * results screen. Enabling the window restores any name kept in the manager from an earlier
 * search.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StStallNameInputWindow : UiPanelControl
{
	[SerializeField]
	private GameObject m_MessageLabel;

	[SerializeField]
	private GameObject m_NameInput;

	[SerializeField]
	private GameObject m_SearchButton;

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_BackButtonLabel;

	[SerializeField]
	private UILabel m_SearchItemLabel;

	[SerializeField]
	private UILabel m_SearchTypeLabel;

	[SerializeField]
	private PullDownListButton m_SearchTypePullDownListButton;

	private UILabel m_MessageLabelCom;

	private UIInput m_NameInputCom;

	private UISlicedSprite m_SearchButtonBack;

	private UILabel m_SearchLabel;

	/// <summary>
	/// Localized labels filled in SetText; the pull-down selection is compared against the
	/// perfect-match label.
	/// </summary>
	private string SEARCH_TYPE_PARTIAL_MATCH_LABEL;

	private string SEARCH_TYPE_PERFECT_MATCH_LABEL;

	protected override void Awake()
	{
		base.Awake();
		m_NameInputCom = m_NameInput.GetComponent<UIInput>();
		m_SearchButtonBack = m_SearchButton.transform.Find("Background").GetComponent<UISlicedSprite>();
		m_SearchLabel = m_SearchButton.transform.Find("Label").GetComponent<UILabel>();
		m_MessageLabelCom = m_MessageLabel.GetComponent<UILabel>();
		// Focus is set up in Awake, before Start fills the labels.
		SetFocus();
	}

	private void SetText()
	{
		StreetStallManager inst = StreetStallManager.inst;
		m_TitleLabel.text = inst.m_TextDict[109];
		m_SearchItemLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_UAS_TEXT_SEARCH_ITEM_NAME);
		m_SearchLabel.text = inst.m_TextDict[112];
		m_BackButtonLabel.text = inst.m_TextDict[133];
		m_SearchTypeLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_UAS_TEXT_SEARCH_TYPE_LABEL);
		SEARCH_TYPE_PARTIAL_MATCH_LABEL = StringTable.GetStringTable(StringTable.TableData.ST_UAS_TEXT_PARTIAL_MATCH_LABEL);
		SEARCH_TYPE_PERFECT_MATCH_LABEL = StringTable.GetStringTable(StringTable.TableData.ST_UAS_TEXT_PERFECT_MATCH_LABEL);
	}

	private IEnumerator Start()
	{
		// Labels are loaded before the list is built so the pull-down entries are not null;
		// partial match is listed first.
		SetText();
		List<string> list = new List<string>();
		list.Add(SEARCH_TYPE_PARTIAL_MATCH_LABEL);
		list.Add(SEARCH_TYPE_PERFECT_MATCH_LABEL);
		m_SearchTypePullDownListButton.Init(list, delegate(string selLabelText)
		{
			// Any selection other than the perfect-match label means partial matching.
			StreetStallManager.inst.m_isPerfectMatchSearchItemName = (selLabelText == SEARCH_TYPE_PERFECT_MATCH_LABEL);
		});
		yield break;
	}

	private void Update()
	{
	}

	private void OnEnable()
	{
		// Reopening with an earlier name shows it and unlocks search; an empty name greys the
		// button and disables its collider.
		if (StreetStallManager.inst.m_SearchItemName != string.Empty)
		{
			m_MessageLabelCom.enabled = false;
			m_NameInputCom.label.text = StreetStallManager.inst.m_SearchItemName;
			m_SearchLabel.color = Color.white;
			m_SearchButtonBack.color = Color.white;
			m_SearchButton.GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			m_NameInputCom.label.text = string.Empty;
			m_MessageLabelCom.enabled = true;
			m_SearchLabel.color = Color.gray;
			m_SearchButtonBack.color = Color.black;
			m_SearchButton.GetComponent<BoxCollider>().enabled = false;
		}
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "NameInput":
			m_MessageLabelCom.enabled = false;
			break;
		case "SearchButton":
			StreetStallManager.inst.m_NowBuySearch = StreetStallManager.SerachSelect.ITEM_NAME;
			// The name is read from the input's label, which OnEnable also fills, so a restored
			// name can be searched again without retyping.
			StreetStallManager.inst.m_SearchItemName = m_NameInputCom.label.text;
			StreetStallManager.inst.ChangeBuySearch(true);
			break;
		case "BackButton":
			StreetStallManager.inst.ChangeBuySearchSelect();
			break;
		}
	}

	public override void OnBackKey()
	{
		// The back key has the same effect as the back button.
		StreetStallManager.inst.ChangeBuySearchSelect();
	}

	public override void OnChildSubmit(GameObject component)
	{
		// Removes ASCII and ideographic spaces anywhere in the text. For example, "iron sword"
		// becomes "ironsword", and a name made only of spaces becomes empty and locks the button.
		m_NameInputCom.text = m_NameInputCom.text.Replace(" ", string.Empty);
		m_NameInputCom.text = m_NameInputCom.text.Replace("　", string.Empty);
		if (m_NameInputCom.text.Length > 0)
		{
			m_MessageLabelCom.enabled = false;
			m_SearchLabel.color = Color.white;
			m_SearchButtonBack.color = Color.white;
			m_SearchButton.GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			m_MessageLabelCom.enabled = true;
			m_SearchLabel.color = Color.gray;
			m_SearchButtonBack.color = Color.black;
			m_SearchButton.GetComponent<BoxCollider>().enabled = false;
		}
	}

	private void SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.AddRange(m_SearchTypePullDownListButton.GetFocusObjList());
		list.Add(m_NameInput.gameObject);
		list.Add(m_SearchButton);
		// The back button is the parent of its label.
		list.Add(m_BackButtonLabel.transform.parent.gameObject);
		return list;
	}
}
