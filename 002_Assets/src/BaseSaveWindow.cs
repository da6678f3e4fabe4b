/*
 * Shows a confirmation dialog for making a given field the player's home base, and tells the
 * caller through a callback when it closes. Create loads the prefab and calls Init, which stores
 * the callback and target field and fills in the current and new base names; Awake sets the fixed
 * label text and cursor focus. Yes hides the window's children and handles three cases: the target
 * is already home, the server change succeeds, or it fails. In each case a message is shown, then
 * the callback runs and the window destroys itself. No and the back key call the callback with
 * false straight away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 拠点セーブ確認額
/// </summary>
public class BaseSaveWindow : UiPanelControl
{
	[SerializeField]
	private	UILabel TitleLabel;

	[SerializeField]
	private	UILabel NowBaseTextLabel;

	[SerializeField]
	private	UILabel AfterBaseTextLabel;

	[SerializeField]
	private	UILabel Message2Label;

	[SerializeField]
	private	UILabel YesLabel;

	[SerializeField]
	private	UILabel NoLabel;

	[SerializeField]
	private	UILabel NowBaseNameLabel;

	[SerializeField]
	private	UILabel AfterBaseNameLabel;
	
	/// <summary>
	/// Caller's callback: true means a change-home request was sent to the server, whether or not
	/// it succeeded; false means the dialog closed without sending one.
	/// </summary>
	private	Action<bool>						action;
	private	int									fieldNo;
	private UIFocusableComponent				m_FocusCom = null;


	public BaseSaveWindow()
	{
	}


	/// <summary>
	/// Loads the prefab under the 2D UI root and runs Init on its component, so Create is the only
	/// path that sets the callback and target field.
	/// </summary>
	public static	BaseSaveWindow Create(Action<bool> res, int field_no)
	{
		GameObject ui	= CommonApiBase.CreateUi("UI Root (2D)", "ui/BaseSave/BaseSaveWindow");
		BaseSaveWindow	ctrl	= ui.GetComponent<BaseSaveWindow>();
		ctrl.Init(res, field_no);
		return	ctrl;
	}


	protected override void Awake()
	{
		base.Awake();

		TitleLabel.text			= StringTable.GetStringTable(StringTable.TableData.UI_SEND_BASE_TITLE);		// "ここをテスト拠点に"
		NowBaseTextLabel.text	= StringTable.GetStringTable(StringTable.TableData.UI_SEND_CUR_BASE);		// "現在の拠点"
		AfterBaseTextLabel.text	= StringTable.GetStringTable(StringTable.TableData.UI_SEND_ADD_BASE);		// "新しい拠点"
		Message2Label.text		= StringTable.GetStringTable(StringTable.TableData.UI_SEND_BASE_MESSAGE);	// "こちらの拠点でよろしいでしょうか？"
		YesLabel.text			= StringTable.GetStringTable(StringTable.TableData.SYSTEM_YESNO_TEXT12);	// "はい"
		NoLabel.text			= StringTable.GetStringTable(StringTable.TableData.SYSTEM_YESNO_TEXT13);	// "いいえ"

		SetFocus();
	}


	private	void Init(Action<bool> res, int field_no)
	{
		action	= res;
		fieldNo	= field_no;
		
		// 現在拠点の名前
		int	nowFieldNo	= NetManager.inst.homeFieldNo;
		// If the current home field is not found, NowBaseNameLabel keeps its prefab text, while
		// the target label below is cleared to empty.
		FieldElement	nowFieldData	= GlobalResources.instance.fieldData.find(nowFieldNo);
		if (nowFieldData != null)
		{
			NowBaseNameLabel.text	= nowFieldData.field_jname;
		}
		
		// 移動先拠点の名前
		FieldElement	afterFieldData	= GlobalResources.instance.fieldData.find(fieldNo);
		AfterBaseNameLabel.text	= ((afterFieldData != null) ? (afterFieldData.field_jname) : (String.Empty));
	}


	/// <summary>
	/// Only the children are toggled, so this GameObject stays active and the running OnClickTask
	/// coroutine is not stopped, as it would be by deactivating the object itself.
	/// </summary>
	private	void WindowOnOff(bool enable)
	{
		for (int i = 0; i < transform.childCount; ++i)
		{
			GameObject	child	= transform.GetChild(i).gameObject;
			CommonUtilBase.SetActiveRecursively(child, enable);
		}
	}


	public	override void OnChildClick(GameObject component)
	{
		// Runs as a coroutine because the Yes path waits on a server call and on OK dialogs before
		// it closes.
		StartCoroutine(OnClickTask(component));
	}

	
	private	IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
		case "YesButton":
		{
			WindowOnOff(false);

			// Choosing the field that is already home shows a notice and reports false without
			// calling the server.
			if (NetManager.inst.homeFieldNo == fieldNo)
			{
				yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable(StringTable.TableData.UI_SEND_BASE_REGIST10), StringTable.GetStringTable(StringTable.TableData.UI_SEND_BASE_REGIST11));
				action(false);
				Destroy(gameObject);
				yield break;
			}
			
			// 変更処理.
			ServerApiResult	res	= ServerApiResult.Error;
			yield return CommonApi.ChangeHomeStart(
				(ServerApiResult	obj)=>
				{
					res	= obj;
				}, fieldNo, 1
			);

			if (res == ServerApiResult.GAMEAPIRESULT_OK)
			{
				// The local home field is updated only after a GAMEAPIRESULT_OK reply, and the
				// home-return menu icon is then removed.
				NetManager.inst.homeFieldNo	= fieldNo;
				MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.HomeReturn);
				yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable(StringTable.TableData.UI_SEND_BASE_REGIST1), StringTable.GetStringTable(StringTable.TableData.UI_SEND_BASE_REGIST2));
			}
			else
			{
				yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable(StringTable.TableData.UI_SEND_BASE_REGIST3), StringTable.GetStringTable(StringTable.TableData.UI_SEND_BASE_REGIST4));
			}

			// Reached after both the success and the failure dialog, so true does not mean the
			// change succeeded.
			action(true);
			Destroy(gameObject);

			yield break;
		}
		case "NoButton":
		{
			action(false);
			Destroy(gameObject);
		}
			break;
		}
	}

	
	public override void OnBackKey()
	{
		// While an overlay panel exists, the back key is ignored and the dialog stays open.
		if (OverlayUiPanelControl.isExist == true)
			return;

		action(false);
		Destroy(gameObject);
	}
	
	#region Focus

	/// <summary>
	/// フォーカスセット
	/// </summary>
	private	void SetFocus()
	{
		m_FocusCom	= UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
	}

	
	/// <summary>
	/// フォーカスリストを取得
	/// </summary>
	/// <returns>The focus object list.</returns>
	private	List<GameObject> GetFocusObjList()
	{
		List<GameObject> ret	= new List<GameObject>();
		// The focus targets are the button objects that are the labels' parents, in cursor order
		// Yes then No.
		ret.Add(YesLabel.transform.parent.gameObject);
		ret.Add(NoLabel.transform.parent.gameObject);

		return	ret;
	}

	#endregion
}
