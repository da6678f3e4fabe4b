/*
 * Shows a window asking how many items to create in a row, with a counter limited to the range 1
 * through the given maximum. Create instantiates the prefab and passes the result callback and the
 * maximum to Init. Awake fills the localized labels, sizes the collider and builds cursor focus.
 * Each way out (the Create button, the Cancel button or the back key) calls the callback and then
 * destroys the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ContinuouslyCreateWindow : OverlayUiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_CreateButtonLabel;

	[SerializeField]
	private UILabel m_CancelButtonLabel;

	[SerializeField]
	private UILabel m_MessageTextLabel;

	[SerializeField]
	private CountInput m_CountInput;

	[SerializeField]
	private BoxCollider m_Collider;

	private int m_ContinuouslyMax;

	private Action<bool, int> m_Result;

	private UIFocusableComponent m_FocusCom;

	public static ContinuouslyCreateWindow Create(Action<bool, int> action, int max)
	{
		ContinuouslyCreateWindow component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/CreateWindow/ContinuouslyCreateWindow").GetComponent<ContinuouslyCreateWindow>();
		component.Init(action, max);
		return component;
	}

	private void Init(Action<bool, int> action, int max)
	{
		m_Result = action;
		m_ContinuouslyMax = max;
		m_CountInput.MinCnt = 1;
		m_CountInput.MaxCnt = m_ContinuouslyMax;
		// The counter starts at the maximum, so with a max of 5 the Create button reports 5 unless
		// the user lowers it.
		m_CountInput.NowCnt = m_ContinuouslyMax;
	}

	private void ColliderSet()
	{
		// Covers the full UI root width and height, with zero depth.
		m_Collider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0f);
	}

	protected override void Awake()
	{
		base.Awake();
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ContinuouslyCreateWindowTitle);
		m_MessageTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ContinuouslyCreateWindowMessage);
		m_CreateButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Create);
		m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Cancel);
		ColliderSet();
		SetFocus();
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "CreateButton":
			m_Result(true, m_CountInput.NowCnt);
			UnityEngine.Object.Destroy(base.gameObject);
			break;
		case "CancelButton":
			// Cancel reports false with a count of 0, the same result the back key gives.
			m_Result(false, 0);
			UnityEngine.Object.Destroy(base.gameObject);
			break;
		}
	}

	public override void OnBackKey()
	{
		m_Result(false, 0);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
		// The cancel key only moves the selection to the Cancel button's object; this handler does
		// not close the window itself.
		m_FocusCom.onCancelKeyAction = delegate
		{
			m_FocusCom.SelectObject(m_CancelButtonLabel.transform.parent.gameObject, false);
		};
	}

	/// <summary>
	/// Focus order is the counter's own focus objects, then Create, then Cancel; each button is the
	/// parent object of its label.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.AddRange(m_CountInput.GetFocusObjList());
		list.Add(m_CreateButtonLabel.transform.parent.gameObject);
		list.Add(m_CancelButtonLabel.transform.parent.gameObject);
		return list;
	}
}
