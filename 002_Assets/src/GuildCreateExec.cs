/*
 * Runs the guild-creation panel. Awake reads the gold cost and required level from constant data,
 * writes them into the wording, sets the name placeholder, and Init checks the player against both
 * so that a shortfall hides the name input and create button. The create button runs
 * GuildCreateTask, which rejects an empty name locally, otherwise asks the server to make the
 * guild with that name and cost, and shows an OK window. On success, closing it refreshes guild
 * info, reports Close and destroys the panel; on failure the panel is shown again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class GuildCreateExec : UiPanelControl
{
	[SerializeField]
	private UILabel Conditions1;
	[SerializeField]
	private UILabel Conditions2;
	[SerializeField]
	private UILabel Conditions3;
	[SerializeField]
	private UILabel GuildName;
	[SerializeField]
	private UILabel Label;
	[SerializeField]
	private InputCheck input;
	[SerializeField]
	private GameObject CreateButton;
	[SerializeField]
	private GameObject BackButton;

	/// <summary>
	/// Defaults used when the matching constant is missing; NEED_MONEY is also the amount sent with
	/// the create request.
	/// </summary>
	private int NEED_MONEY = 5000;
	private int NEED_LEVEL = 10;

	private bool	ngFlag = false;
	private System.Action<GuildManager.Result> result;

	private string m_name = string.Empty;
	private string defString = string.Empty;

	[SerializeField]
	private UILabel[] WordingLabels;

	private UIFocusableComponent m_FocusCom;

	public static GuildCreateExec Create(System.Action<GuildManager.Result> res)
	{
		var obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/GuildWindow/GuildCreateWindow");
		var window = obj.GetComponent<GuildCreateExec>();
		window.result = res;
		return window;
	}

	protected override void Awake()
	{
		base.Awake();

		ConstElement cElement = GlobalResources.instance.constData.Find(GameConstants.GUILD_CREATE_COST_MONEY);
		if(cElement != null)
		{
			NEED_MONEY = int.Parse(cElement.value[0]);
		}

		cElement = GlobalResources.instance.constData.Find(GameConstants.GUILD_CREATE_NEED_LV);
		if(cElement != null)
		{
			NEED_LEVEL = int.Parse(cElement.value[0]);
		}

		{
			WordingLabels[0].text = StringTable.GetStringTable(779);
			WordingLabels[1].text = StringTable.GetStringTable(780);
			WordingLabels[2].text = StringTable.GetStringTable(781);
			WordingLabels[3].text = StringTable.GetStringTable(782);
			// The cost is shown with a G suffix, so 5000 is written as 5000G.
			WordingLabels[4].text = string.Format(StringTable.GetStringTable(783), NEED_MONEY + "G");
			WordingLabels[5].text = string.Format(StringTable.GetStringTable(784), NEED_LEVEL);
			WordingLabels[6].text = StringTable.GetStringTable(785);
			WordingLabels[7].text = StringTable.GetStringTable(795);
			WordingLabels[8].text = StringTable.GetStringTable(796);
		}

		// The placeholder also goes into GuildName, and GuildCreateTask treats that exact text as
		// no input.
		defString = StringTable.GetStringTable(786)+ "(" + StringTable.GetStringTable(787) + ")";
		input.m_placeholderText = defString;
		GuildName.text = defString;

		Init();
		SetFocus();
	}

	private void Init()
	{
		// The first condition is always shown as met; only money and level can fail.
		Conditions1.text = StringTable.GetStringTable(797);

		PlayerStatus status = PlayerController.inst.playerStatus;
		// Both checks use >=, so exactly NEED_MONEY gold or exactly NEED_LEVEL passes, while 4999
		// gold against a cost of 5000 fails and sets ngFlag.
		ngFlag = false;

		//資金の条件
		if(status.money >= NEED_MONEY)
		{
			Conditions2.text = StringTable.GetStringTable(797);
		}
		else
		{
			Conditions2.text = "[FF0000]" + StringTable.GetStringTable(798);
			ngFlag = true;
		}
		
		if(status.level >= NEED_LEVEL)
		{
			Conditions3.text = StringTable.GetStringTable(797);
		}
		else
		{
			Conditions3.text = "[FF0000]" + StringTable.GetStringTable(798);
			ngFlag = true;
		}
		
		if(ngFlag)
		{
			Label.enabled = false;
			CommonUtilBase.SetActiveRecursively(input.gameObject, false);
			CommonUtilBase.SetActiveRecursively(CreateButton, false);
			// With the create button hidden, the back button moves to x = 0, keeping its y and z.
			BackButton.transform.localPosition = new Vector3(0f, BackButton.transform.localPosition.y, BackButton.transform.localPosition.z);
		}
	}

	/// <summary>
	/// ギルド結成タスク
	/// </summary>
	public IEnumerator GuildCreateTask()
	{
		//ギルド名を取得
		m_name = CommonUtilBase.ReplaceInvalidChars(GuildName.text);

		if (m_name == defString)
		{
			m_name = string.Empty;
		}
		
		//テキストに入力がなかったら
		if(m_name == string.Empty)
		{
			// An empty name shows an error and restores the panel without contacting the server.
			CommonUtilBase.SetActiveRecursively(gameObject, false);
			OkWindowExec.Create(
				(bool res)=>
				{
					CommonUtilBase.SetActiveRecursively(gameObject, true);
				},
				StringTable.GetStringTable(788),
				StringTable.GetStringTable(786)
			);
			yield break;
		}

		// Starts as Error, so a callback that never fires leads to the default failure text.
		ServerApiResult s_result = ServerApiResult.Error;
		CommonUtilBase.CreateConnectDialog();

		yield return CommonApi.MakeGuildStart
		(
			(ServerApiResult obj) =>
			{
				s_result = obj;
			},
			m_name,
			NEED_MONEY
		);
		CommonUtilBase.DeleteConnectDialog();
		
		string title = string.Empty;
		string text = string.Empty;

		//結成成功
		if(s_result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			title = StringTable.GetStringTable(799);
			// Success and name-deny texts show GuildName.text as displayed, while the request sent
			// m_name after invalid characters were replaced.
			text = string.Format(StringTable.GetStringTable(789), GuildName.text) + "\n" + StringTable.GetStringTable(790);
			CommonUtilBase.SetActiveRecursively(gameObject, false);
			OkWindowExec.Create((bool res)=>
			{
				// Guild info is refreshed only after the player closes the success window.
				PlayerController.inst.GuildInfoUpdate();
				result(GuildManager.Result.Close);
				DestroyImmediate(gameObject);
			}, title, text);
		}
		else
		{
			// Each listed result code picks its own title and text; any other code falls to the
			// generic failure text.
			switch(s_result)
			{
			case ServerApiResult.ErrorGuildCreateGuildNameDeny :
				title = StringTable.GetStringTable(791);
				text = StringTable.GetStringTable(785) + 
							string.Format(StringTable.GetStringTable(792), "「" + GuildName.text + "」");
				break;
				
			case ServerApiResult.Errorg :
				title = StringTable.GetStringTable(791);
				text = StringTable.GetStringTable(793);
				break;
				
			case ServerApiResult.CanNotCallSkList:
				title = StringTable.GetStringTable(5);
				text = StringTable.GetStringTable(10);
				break;
				
			default:
				title = StringTable.GetStringTable(791);
				text = StringTable.GetStringTable(794);
				break;
			}
			// On failure the panel is hidden behind the result window and shown again when it
			// closes.
			CommonUtilBase.SetActiveRecursively(gameObject, false);
			OkWindowExec.Create((bool res)=>
			{
				CommonUtilBase.SetActiveRecursively(gameObject ,true);
			}, title, text);
		}
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		switch(component.name)
		{
		    case "CreateButton":
				yield return GuildCreateTask();
				break;
		    case "BackButton":
				result(GuildManager.Result.Back);
				DestroyImmediate(gameObject);        	
				break;
		}
	}

	public override void OnChildSubmit(GameObject component)
	{
		switch(component.name)
		{
		case "Input":
			// Submitting the input runs it through the NG-word filter and writes the filtered text
			// back into the input field.
			m_name = GlobalResources.instance.wordNGChatData.changeString(input.text);		
			input.text = m_name;		
			break;
		}
	}

	public override void OnBackKey()
	{
		result(GuildManager.Result.Back);
		DestroyImmediate(gameObject);
	}

	private void SetFocus()
	{
		// The focus component is not kept; its order is input, create button, back button.
		UIFocusableComponent.CreateAndSetFocus(
			GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.Default,
			this.gameObject );
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> objList = new List<GameObject>();
		objList.Add(input.gameObject );
		objList.Add( CreateButton.gameObject );
		objList.Add( BackButton );

		return objList;
	}
}
