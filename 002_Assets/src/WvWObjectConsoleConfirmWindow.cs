/*
 * Confirmation dialog asking whether to spend a crystal cost on an object menu element. Create
 * instantiates the prefab, fills the skill name, title, icon and cost through SetData, and stores
 * the result callback. Awake registers the Yes and No buttons for cursor focus, and Start fills in
 * the fixed texts. Yes passes true to the callback; No or the back key passes false. In each case
 * the window then destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WvWObjectConsoleConfirmWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;
	
	[SerializeField]
	private UILabel m_YesButtonLabel;

	[SerializeField]
	private UILabel m_NoButtonLabel;

	[SerializeField]
	private UILabel m_CristalNameLabel;

	[SerializeField]
	private UILabel m_CristalNumLabel;

	[SerializeField]
	private UILabel m_DescLabel;

	[SerializeField]
	private UISprite m_BarIconSprite;

	[SerializeField]
	private UISprite m_BarIconWaku;

	[SerializeField]
	private UILabel m_BarNameLabel;

	[SerializeField]
	private UILabel m_BarPriceLabel;

	private int m_PayCristal;

	private WvWControlObjectMenuElement m_Data;
	public WvWControlObjectMenuElement Data
	{
		get { return m_Data; }
	}

	private System.Action<bool> m_Result;
	protected System.Action<bool> Result
	{
		set { m_Result = value; }
	}

	public static WvWObjectConsoleConfirmWindow Create(System.Action<bool> result, WvWControlObjectMenuElement data, int pay_cristal)
	{
		WvWObjectConsoleConfirmWindow obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/WvW/WvWObjectConsoleConfirmWindow")
													 .GetComponent<WvWObjectConsoleConfirmWindow>();

		obj.SetData(data, pay_cristal);
		// Clicks and the back key call this callback directly, so it must be set here before any
		// input arrives.
		obj.m_Result = result;
		return obj;
	}

	protected override void Awake()
	{
		base.Awake();

		List<GameObject> focusList = new List<GameObject>();
		// The focus targets are the button objects themselves, reached as the parents of their
		// labels.
		focusList.Add(m_YesButtonLabel.transform.parent.gameObject);
		focusList.Add(m_NoButtonLabel.transform.parent.gameObject);

		UIFocusableComponent.CreateAndSetFocus(focusList.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
	}

	protected void SetData(WvWControlObjectMenuElement data, int cost_crystal)
	{
		m_Data = data;
		m_PayCristal = cost_crystal;

		// With null data the name, title and icon keep their prefab contents, but the cost below
		// is still written.
		if (data != null)
		{
			m_BarNameLabel.text = data.skill_name;
			m_TitleLabel.text = data.skill_name;

			AtlasResources.inst.SetSkillSpriteAtlas(m_BarIconSprite, data.icon_name);
		}

		// A cost of 30 is shown as "30C".
		m_CristalNumLabel.text = cost_crystal.ToString() + "C";

	}

	private void Start()
	{
		m_CristalNameLabel.text = StringTable.GetStringTable(StringTable.TableData.WVW_CP_COST);
		m_DescLabel.text = StringTable.GetStringTable(StringTable.TableData.WVW_OBJECT_MENU_SUMMON_CONFIRM);
		m_YesButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_DETERMINATE);
		m_NoButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL);
	}

	private void Delete()
	{
		Destroy(gameObject);
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		// Buttons are told apart by GameObject name; a click on any other child does nothing and
		// leaves the window open.
		switch (component.name)
		{
			case "NoButton":
				m_Result(false);
				Delete();
				yield break;

			case "YesButton":
				m_Result(true);
				Delete();
				yield break;
		}
	}

	public override void OnBackKey()
	{
		m_Result(false);
		Delete();
	}
}
