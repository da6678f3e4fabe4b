/*
 * Window for choosing a transport destination. Create stores a callback that receives the chosen
 * element, or null when the player cancels. Start runs as a coroutine: it waits for area info,
 * keeps the transports for the current field whose menu is enabled and whose target field belongs
 * to the player's team, builds one bar per kept transport, and sets up cursor focus. Clicking a
 * bar moves the selection. Use passes the selected element to the callback, and Cancel or the back
 * key passes null; either way the window is then destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 転送機能ウィンドウクラス
/// </summary>
public class WvWObjectConsoleTransportWindow : UiPanelControl
{

	[SerializeField]
	private ScrollBarPanel m_BarScrollPanel;

	[SerializeField]
	private UILabel m_UseButtonLabel;

	[SerializeField]
	private UISprite m_UseButtonSprite;

	[SerializeField]
	private BoxCollider m_UseButtonCol;

	[SerializeField]
	private UILabel m_CancelButtonLabel;

	[SerializeField]
	private UILabel m_TitleLabel;

	/// <summary>
	/// 転送先フィールド
	/// </summary>
	private List<WvWObjectConsoleTransportBar> m_BarList;

	private WvWObjectConsoleTransportBar m_SelectBar;


	private System.Action<WvWTransportElement> m_Result;

	private UIFocusableComponent m_FocusCom;

	public static WvWObjectConsoleTransportWindow Create(System.Action<WvWTransportElement> result)
	{
		WvWObjectConsoleTransportWindow obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/WvW/WvWObjectConsoleTransportWindow")
															.GetComponent<WvWObjectConsoleTransportWindow>();

		obj.m_Result = result;

		return obj;
	}

	protected override void Awake()
	{
		base.Awake();

		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.WVW_OBJECT_MENU_TRANSPOSITION_SELECT);
		m_UseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WVW_OBJECT_MENU_TRANSPOSITION_DETERMINATE);
		m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL);

		// Starts empty so the focus loop in Start still works when no bars are created.
		m_BarList = new List<WvWObjectConsoleTransportBar>();
	}

	private void Delete()
	{
		Destroy(gameObject);
	}

	private IEnumerator Start()
	{

		// ナビボタン
		m_UseButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_CancelButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		// Stays null if the callback never assigns it, in which case no transports qualify.
		WvWAreaInfo[] areaInfos = null;

		// The coroutine waits here until the area info request finishes; the lambda captures the
		// result.
		yield return CommonApi.WvWGetAreaInfo((WvWAreaInfo[] res) =>
		{
			areaInfos = res;
		});

		int nowFieldNo = NetManager.inst.channelFieldNo;

		WvWTransportElement[] transports = GlobalResources.instance.wvwTransportData.find_list(nowFieldNo);

		List<WvWTransportElement> transportList = new List<WvWTransportElement>();

		if (areaInfos != null)
		{

			// 味方陣営のみに転送可能
			for (int i = 0; i < transports.Length; ++i)
			{
				if (transports[i].transport_menu_enable)
				{

					// Stops at the first matching area that the player's force holds, so each
					// transport is added at most once.
					for (int ret = 0; ret < areaInfos.Length; ++ret)
					{
						if (transports[i].trans_field == areaInfos[ret].field_no)
						{
							// The team enum is compared as an int against the area's force number.
							if ((int)NetManager.inst.mainPlayer.teamType == areaInfos[ret].force_no)
							{
								transportList.Add(transports[i]);
								break;
							}
						}
					}

				}
			}

		}


		int barNum = transportList.Count;

		if (barNum > 0)
		{

			m_BarScrollPanel.CreateAndSetBar<WvWObjectConsoleTransportBar>(
				(WvWObjectConsoleTransportBar bar, int idx) =>
				{
					bar.gameObject.name = "Bar";
					bar.SetParameter(transportList[idx]);

					// The first bar is selected as soon as it is built, so Use always has a
					// selection whenever it is enabled.
					if (idx == 0)
					{
						SelectBar_Set(bar);
					}

				},
				(List<WvWObjectConsoleTransportBar> list) =>
				{
					// Replaces the empty list from Awake, so the bars can be added to the focus
					// list below.
					m_BarList = list;
				},
				barNum,
				WvWObjectConsoleTransportBar.ResPath, this
				);

			m_UseButtonCol.enabled = true;
			m_UseButtonSprite.color = Color.white;
			m_UseButtonLabel.color = Color.white;
		}
		else
		{
			// With no destinations the Use button's collider is turned off and the button greyed
			// to 121,121,121, so it cannot be clicked and m_SelectBar is never read while null.
			m_UseButtonCol.enabled = false;
			m_UseButtonSprite.color = new Color32(121, 121, 121, 255);
			m_UseButtonLabel.color = new Color32(121, 121, 121, 255);
		}


		List<GameObject> focusList = new List<GameObject>();

		// With no bars the list is still the empty one from Awake, so focus covers only the two
		// buttons.
		foreach (WvWObjectConsoleTransportBar bar in m_BarList)
		{
			focusList.Add(bar.gameObject);
		}

		focusList.Add(m_UseButtonLabel.transform.parent.gameObject);
		focusList.Add(m_CancelButtonLabel.transform.parent.gameObject);

		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(focusList.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);

	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
			case "CancelButton":
				m_Result(null);
				Delete();
				yield break;

			case "UseButton":

				m_Result(m_SelectBar.TransportElem);
				Delete();
				yield break;

			// Bars were renamed "Bar" when built, which routes their clicks here.
			case "Bar":
				WvWObjectConsoleTransportBar bar = component.GetComponent<WvWObjectConsoleTransportBar>();
				if (bar != null)
				{
					SelectBar_Set(bar);
				}
				// Selecting a bar keeps the window open; only Use, Cancel or back closes it.
				break;
		}
	}

	public override void OnBackKey()
	{
		m_Result(null);
		Delete();
	}

	private void SelectBar_Set(WvWObjectConsoleTransportBar bar)
	{
		// Clicking the already selected bar changes nothing.
		if (m_SelectBar == bar)
		{
			return;
		}

		if (m_SelectBar != null)
		{
			// The previous bar goes back to its normal color, so only one bar at a time is
			// highlighted.
			m_SelectBar.ChangeNormalColor();
		}

		m_SelectBar = bar;
		m_SelectBar.ChangeSelectColor();

	}

}
