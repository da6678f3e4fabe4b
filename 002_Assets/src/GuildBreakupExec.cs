/*
 * Runs the guild-disband panel: Create instantiates the prefab and stores the result callback,
 * Awake fills the wording and hides every child, and Start loads guild info, shows whether the
 * disband condition is met and only then reveals the panel. The disband button asks for
 * confirmation in a yes/no window and then runs GuildBreakupTask, which calls the server and shows
 * the outcome in an OK window. The back button and back key report Back and destroy the panel at
 * once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class GuildBreakupExec : UiPanelControl
{
	[SerializeField]
	private UILabel Conditions1;
	[SerializeField]
	private GameObject BreakupButton;
	[SerializeField]
	private GameObject BackButton;

	private GuildInfo m_guildInfo;
	/// <summary>
	/// Filled by the Start request; m_guildInfo.name is later formatted into the confirmation and
	/// success texts.
	/// </summary>
	private GuildMemberInfo[] memberInfo;
	/// <summary>
	/// Set when the guild has more than one member; the disband button is then hidden.
	/// </summary>
	private bool	ngFlag;

	[SerializeField]
	private UILabel[] WordingLabels;

	System.Action<GuildManager.Result> result;

	public static GuildBreakupExec Create(System.Action<GuildManager.Result> res)
	{
		var obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/GuildWindow/GuildBreakupWindow");
		var window = obj.GetComponent<GuildBreakupExec>();
		window.result = res;
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		{
			WordingLabels[0].text = StringTable.GetStringTable(800);
			WordingLabels[1].text = StringTable.GetStringTable(801);
			WordingLabels[2].text = StringTable.GetStringTable(802);
			WordingLabels[3].text = StringTable.GetStringTable(803);
			WordingLabels[4].text = StringTable.GetStringTable(809);
			WordingLabels[5].text = StringTable.GetStringTable(810);
		}
		// Children stay hidden until Start has loaded the guild data and set the condition text.
		CommonUtilBase.SetChildActiveRecursively(gameObject, false);
		
	}

	IEnumerator Start()
	{
		yield return null;
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.GetGuildInfoStart
		(
			(GuildInfo info, GuildMemberInfo[] member) =>
			{
				m_guildInfo = info;
				memberInfo = member;
			},
			0,
			true
		);

		// A member count of zero or one passes; with two members, for example, the condition text
		// is flagged and ngFlag is set.
		if(memberInfo.Length <= 1)
		{
			Conditions1.text = StringTable.GetStringTable(797);
		}
		else
		{
			Conditions1.text = "[FF0000]" + StringTable.GetStringTable(798); 
			ngFlag = true;
		}

		CommonUtilBase.SetActiveRecursively(gameObject, true);

		if(ngFlag)
		{
			CommonUtilBase.SetActiveRecursively(BreakupButton, false);
			// Only x is reset to 0, centring the back button while keeping its y and z.
			BackButton.transform.localPosition = new Vector3(0f, BackButton.transform.localPosition.y, BackButton.transform.localPosition.z);
		}

		CommonUtilBase.DeleteConnectDialog();
		SetFocus(); //コネクトダイアログを表示させたままだとfocusを設定できないのでここで設定しなおす
	}
	
	/// <summary>
	/// ギルド解散タスク
	/// </summary>
	public IEnumerator GuildBreakupTask()
	{
		CommonUtilBase.CreateConnectDialog();
		// Starts as Error, so if the callback never assigns it the failure texts are shown.
		ServerApiResult s_result = ServerApiResult.Error;
		yield return CommonApi.DeleteGuildStart
		(
			(ServerApiResult obj) =>
			{
				s_result = obj;
			}
		);
		CommonUtilBase.DeleteConnectDialog();

		string title = string.Empty;
		string text = string.Empty;

		if(s_result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			title = StringTable.GetStringTable(800);
			text = string.Format(StringTable.GetStringTable(806), m_guildInfo.name);
			PlayerController.inst.GuildInfoUpdate();
		}
		else
		{
			title = StringTable.GetStringTable(807);
			text = StringTable.GetStringTable(808);
		}
		// The panel is hidden behind the result window and is not shown again, since closing that
		// window destroys it.
		CommonUtilBase.SetActiveRecursively(gameObject, false);
		OkWindowExec.Create((bool res)=>
		{
			// Closing the result window, on success or failure, reports Close, destroys the panel
			// and clears isGuildRoomOpen.
			result(GuildManager.Result.Close);
			DestroyImmediate(gameObject);
			NetManager.inst.isGuildRoomOpen = false;
		}, title, text);
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		switch(component.name)
		{
	    	case "BreakupButton":
			CommonUtilBase.SetActiveRecursively(gameObject, false);
			YesNoExec.Create((res)=>
			{
				if(res)
				{
					// Yes reactivates the panel but hides its children, so the object stays live
					// for the coroutine while nothing is visible; no shows the panel fully again.
					CommonUtilBase.SetActiveRecursively(gameObject, true);
					CommonUtilBase.SetChildActiveRecursively(gameObject, false);
					StartCoroutine(GuildBreakupTask());
				}
				else
				{
					CommonUtilBase.SetActiveRecursively(gameObject, true);
				}
			},
			StringTable.GetStringTable(800),
			string.Format(StringTable.GetStringTable(804),m_guildInfo.name) + "\n" + 
			StringTable.GetStringTable(805));
				
				break;

		case "BackButton" :
			result(GuildManager.Result.Back);
			DestroyImmediate(gameObject);
					break;
		}
		yield break;
	}

	public override void OnBackKey()
	{
		result(GuildManager.Result.Back);
		DestroyImmediate(gameObject);
	}

	private void SetFocus()
	{
		List<GameObject> objList = new List<GameObject>();
		    objList.Add(BackButton);
		    objList.Add(BreakupButton);

		// Back comes first in the focus list, then the disband button, which is inactive when
		// ngFlag is set.
		UIFocusableComponent uic = UIFocusableComponent.CreateAndSetFocus(objList.ToArray(), UIFocusableComponent.OperationMode.Default, this.gameObject);
		uic.SetParts(objList , true);

	}
}
