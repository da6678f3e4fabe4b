/*
 * Shows one player's details and lets the user blacklist, report or go back. The caller must
 * assign Player before running the Init coroutine, which fills the labels and fetches the profile
 * message. Report and Back only forward this panel's GameObject to the callbacks passed to Init.
 * Register runs a chain: confirm, blacklist on the server, mark the player locally, remove the
 * friendship and any pending friend request, refuse any guild application, refresh the blacklist,
 * then show the result. m_isBackKey stops the back key from acting before Start and while that
 * chain runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


/// <summary>
/// ブラックリスト登録管理
/// </summary>
public class BlackListDetailWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_LeftTitleLabel;

	[SerializeField]
	private UILabel m_RightTitleLabel;
	
	[SerializeField]
	private UILabel m_RegistButtonLabel;

	[SerializeField]
	private UILabel m_ReportButtonLabel;
	
	[SerializeField]
	private UILabel m_BackButtonLabel;
	
	[SerializeField]
	private UILabel m_playerNoLabel;

	[SerializeField]
	private UILabel m_LevelLabel;

	[SerializeField]
	private UILabel m_JobNameLabel;
	
	[SerializeField]
	private UILabel m_IntroduceNameLabel;

	[SerializeField]
	private UILabel m_IntroduceLabel;

	private BlackListSearchWindow.OPCInfo m_Player;
	/// <summary>
	/// False until Start runs and during ClickRegist, so the back key cannot fire the back callback
	/// mid-flow.
	/// </summary>
	private	bool	m_isBackKey = false;
	private UIFocusableComponent m_FocusCom = null;// フォーカスコンポーネント

	/// <summary>
	/// Both callbacks receive this panel's GameObject; closing or destroying it is left to the
	/// caller.
	/// </summary>
	private Action<GameObject>	m_buckButtonAction;
	private Action<GameObject>	m_reportButtonAction;
	
	
	/// <summary>
	/// 情報プロパティ
	/// </summary>
	public BlackListSearchWindow.OPCInfo Player
	{
		get
		{
			return this.m_Player;
		}
		set
		{
			m_Player		= value;
		}
	}


	/// <summary>
	/// 開始
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		SetFocus();
	}


	/// <summary>
	/// 初期化
	/// </summary>
	public IEnumerator Init(Action<GameObject> reportButtonAction, Action<GameObject> buckeButtonAction)
	{
		m_reportButtonAction	= reportButtonAction;
		m_buckButtonAction		= buckeButtonAction;
		
		// Reads m_Player, so Player must be set before Init; both title labels show the same name.
		m_RightTitleLabel.text = m_LeftTitleLabel.text = m_Player.name;
		// The "#,0" format groups digits, for example playerNo 1234567 becomes "1,234,567" after
		// the ID label and a space.
		m_playerNoLabel.text	= string.Format("{0} {1:#,0}", StringTable.GetStringTable(StringTable.TableData.FRIEND_ID), m_Player.playerNo);
		m_LevelLabel.text	= string.Format("Lv: {0}", m_Player.level);
		var jobName = GlobalResources.instance.featuresData.GetFullName(m_Player.jobNo);
		m_JobNameLabel.text	= string.Format("{0}: {1}", StringTable.GetStringTable(StringTable.TableData.FRIEND_JOB), jobName);

		// The self-introduction label is only written if the profile callback runs; otherwise it
		// keeps its prefab text.
		yield return CommonApi.GetCharacterProfileStart(
			(GetCharacterProfileRespons.CharacterProfileInfo obj)=>
			{
				m_IntroduceLabel.text	= obj.message;
			}, m_Player.playerNo
		);
	}


	// Use this for initialization
	private void Start ()
	{
		m_RegistButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.FRIEND_BLACK_REGIST);
		m_ReportButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.FRIEND_BLACK_WARNINNG);
		m_BackButtonLabel.text		= StringTable.GetStringTable(StringTable.TableData.FRIEND_BACK);
		
		m_IntroduceNameLabel.text	= "■" + StringTable.GetStringTable(StringTable.TableData.FRIEND_INTRODUCE);
		// The back key only becomes usable once Start has run.
		m_isBackKey	= true;
	}


	/// <summary>
	/// 子第が選択時
	/// </summary>
	/// <param name="component">Component.</param>
	public	override	void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "RegistButton":
			StartCoroutine(ClickRegist());
			break;

		case "ReportButton":
			m_reportButtonAction(this.gameObject);
			break;

		case "BackButton":
			m_buckButtonAction(this.gameObject);
			break;
		}
	}

	
	/// <summary>
	/// バックキー
	/// </summary>
	public override	void OnBackKey()
	{
		if (m_isBackKey)
		{
			m_buckButtonAction(this.gameObject);
		}
	}


	/// <summary>
	/// ブラックリスト登録が押された際のフロー
	/// </summary>
	private	IEnumerator	ClickRegist()
	{
		m_isBackKey	= false;
		
		// A single result is reused through the chain, so each later API call overwrites it, and
		// the final value decides which dialog is shown.
		var result = ServerApiResult.Error;
		
		BlackListManager mane	= BlackListManager.inst;
		
		// yes/no.
		var	YNWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/JobWindow/YesNoWindow");
		var	ynw = YNWindow.AddComponent<YesNoWindow>();
		ynw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.TOWER_TITLE_SUSPENDED), StringTable.GetStringTable(StringTable.TableData.TOWER_TITLE_ACTIVE));
		ynw.SetText(StringTable.GetStringTable(StringTable.TableData.FRIEND_BLACK_REGIST_TITLE), string.Format(StringTable.GetStringTable(StringTable.TableData.FRIEND_BLACK_ALERT),m_Player.name));
		ynw.SetModal();

		// Waits a frame at a time until the yes/no window hides itself, then reads its m_result.
		while (YNWindow.activeSelf == true)
		{
			yield return 0;
		}

		var isYesNo	= ynw.m_result;
		
		DestroyImmediate(YNWindow);
		if (isYesNo == true)	// YES
		{
			CommonUtilBase.CreateConnectDialog();
			
			yield return CommonApi.BlackListChangeStart((obj) =>{
				result = obj;
			},m_Player.playerNo,true);
			
			// The player is marked locally as blacklisted whatever the server returned.
			FieldPlayerManager.inst.BlackListRegist(m_Player.playerNo, true);
			
			// The friend is removed only if the blacklist call succeeded; its result then replaces
			// the earlier one.
			if(result == ServerApiResult.GAMEAPIRESULT_OK)
			{
				yield return CommonApi.DelFriend(
					apiResult =>
					{
						result	= apiResult;
					}, m_Player.playerNo
				);
				if (result == ServerApiResult.GAMEAPIRESULT_OK)
				{
					// Looks for a pending friend application from this player; idx stays -1 if
					// there is none.
					var applyList = FriendManager.m_inst.GetApplyList(FriendManager.ApplyKind.Friend);
					var idx = -1;
					for (int i = 0; i < applyList.Count; ++i)
					{
						if (applyList[i].playerNo == m_Player.playerNo)
						{
							idx = i;
							break;
						}
					}
					if (0 <= idx)
					{
						yield return CommonApi.AnswerApplicationFriend(
							apiResult =>
							{
								result	= apiResult;
							}, m_Player.playerNo, false
						);
						if (result == ServerApiResult.GAMEAPIRESULT_OK)
						{
							// 削除は成功したら
							applyList.RemoveAt(idx);
						}
					}
				}
			}
			
			// Here result comes from the last step that ran: the blacklist call, the friend
			// deletion or the application answer.
			if(result == ServerApiResult.GAMEAPIRESULT_OK)
			{
				bool isExist = false;
				// isExist becomes true if any guild application has this player's character
				// number.
				yield return CommonApi.ListGuildApplicationStart((ary)=>{
					foreach (var info in ary)
					{
						if (info.charactor_no == m_Player.playerNo)
						{
							isExist = true;
						}
					}
				});
				if(isExist)
				{
					yield return CommonApi.RefuseGuildApplicationStart((apiResult) =>
					{
						result	= apiResult;
					},m_Player.playerNo);
				}
			}
			
			// The blacklist is refreshed whatever the outcome, before the connecting dialog is
			// removed.
			yield return BlackListManager.GetBlackListInfo();
			
			CommonUtilBase.DeleteConnectDialog();
			
			// A success dialog appears for OK and a failure dialog for Error; any other non-OK
			// code shows no dialog.
			if (result == ServerApiResult.GAMEAPIRESULT_OK)
			{
				var	okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
				var	okw = okWindow.AddComponent<OKWindow>();
				okw.SetText(StringTable.GetStringTable(StringTable.TableData.FRIEND_ERRMESSAGE1), string.Format(StringTable.GetStringTable(StringTable.TableData.FRIEND_ERRMESSAGE2),m_Player.name));
				okw.SetModal();

				while (okWindow.activeSelf == true)
				{
					yield return 0;
				}
				
				Destroy(okWindow);
			}
			else if(result == ServerApiResult.Error)
			{
				// 通信に失敗しました
				var	okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
				var	okw = okWindow.AddComponent<OKWindow>();
				okw.SetText(StringTable.GetStringTable(StringTable.TableData.FRIEND_ERRMESSAGE3), StringTable.GetStringTable(StringTable.TableData.FRIEND_ERRMESSAGE4));
				okw.SetModal();
				while (okWindow.activeSelf == true)
				{
					yield return 0;
				}
				
				Destroy(okWindow);
			}
			m_isBackKey	= true;
			// If the blacklist manager still exists, it is asked to switch back to its main view.
			if (BlackListManager.inst != null)
			{
				BlackListManager.inst.ChangeMain(true);
			}
		}
		else if(isYesNo == false)
		{
			m_isBackKey	= true;
		}
		
		// Turns the back key back on whatever the confirmation answer was.
		m_isBackKey	= true;
		
		yield break;
	}

	#region Focus
	/// <summary>
	/// フォーカスセット
	/// </summary>
	private	void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
	}	

	/// <summary>
	/// フォーカスリストを取得
	/// </summary>
	/// <returns>The focus object list.</returns>
	private	List<GameObject> GetFocusObjList()
	{
		List<GameObject> ret = new List<GameObject>();
		// The focus targets are the three button objects, in cursor order Register, Report, Back.
		ret.Add(m_RegistButtonLabel.transform.parent.gameObject);
		ret.Add(m_ReportButtonLabel.transform.parent.gameObject);
		ret.Add(m_BackButtonLabel.transform.parent.gameObject);

		return	ret;
	}
	#endregion 
}
