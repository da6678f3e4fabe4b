/*
 * Runs the alliance list window. It fetches alliances, shows them as selectable bars, lists the
 * member guilds of the selected alliance and sends an application to it. Start calls InfoUpdate,
 * which fetches every alliance or only those matching searchKeyword, rebuilds the guild bars and
 * auto-selects the first. ClickGuildBar stores m_SelectAllianceData and starts
 * MemberBarCreateExec. The search dialog can change searchKeyword and trigger InfoUpdate again.
 * Enter applies to the stored selection. The callback given to Create reports OK after a
 * successful application, or Back on close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SiegeAllianceGuildSearchWindow : UiPanelControl {

	[SerializeField] private UILabel m_LeftTitleLabel;
	[SerializeField] private UILabel m_RightTitleLabel;

	[SerializeField] private UILabel m_SearchButtonLabel;
	[SerializeField] private UILabel m_UpdateButtonLabel;
	[SerializeField] private UILabel m_EnterButtonLabel;
	[SerializeField] private UILabel m_BackButtonLabel;

	[SerializeField] private ScrollBarPanel_lambda m_GuildScrollBarPanel;
	private List<SiegeAllianceGuildBar> m_GuildBarList;
	private GameObject m_GuildBarPrefab;
	private SiegeAllianceGuildBar m_SelectBar;
	[SerializeField] private ScrollBarPanel_lambda m_MemberScrollBarPanel;
	private List<SiegeAllianceGuildBar> m_MemberBarList;

	private AllianceData[] m_AllianceData;
	/// <summary>
	/// Null means nothing is selected: Enter does nothing then, and InfoUpdate clears it so that
	/// the first rebuilt bar becomes selected.
	/// </summary>
	private AllianceData? m_SelectAllianceData = null;

	private Action<GameConstants.WindowResult> m_Result = null;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Null or empty loads the unfiltered list; otherwise InfoUpdate searches by this name, and the
	/// dialog is prefilled with it.
	/// </summary>
	private string searchKeyword;

	private SiegeAllianceGuildSearchDialog searchDialog;

	public static SiegeAllianceGuildSearchWindow Create(System.Action<GameConstants.WindowResult> res) {
		SiegeAllianceGuildSearchWindow component = CommonApiBase.CreateUi("UI Root (2D)", "ui/SiegeWindow/SiegeAllianceGuildSearchWindow").GetComponent<SiegeAllianceGuildSearchWindow>();
		component.m_Result = res;
		return component;
	}

	protected override void Awake() {
		base.Awake();

		// Both lists must exist before SetFocus, because GetFocusObjList iterates them; they are
		// still empty here, so focus starts with the four buttons only.
		m_GuildBarList = new List<SiegeAllianceGuildBar>();
		m_GuildBarPrefab = Resources.Load("ui/SiegeWindow/SiegeAllianceGuildSearchBar") as GameObject;
		m_MemberBarList = new List<SiegeAllianceGuildBar>();

		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_LIST_TITLE);
		m_SearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_SEARCH_BUTTON);
		m_UpdateButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_BUTTON_UPDATE);
		m_EnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_WORD_ENTER);
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_WORD_BACK);

		m_GuildScrollBarPanel.BarClickFunc = (GameObject bar) => { ClickGuildBar(bar); };

		this.SetFocus();
	}

	private IEnumerator Start() {
		yield return this.InfoUpdate();
	}

	private IEnumerator SearchAllianceTask() {
		var needUpdate = false;

		searchDialog = CommonApiBase.CreateUi("UI Root (2D)", "ui/SiegeWindow/SiegeAllianceGuildSearchDialog")
			.GetComponentInChildren<SiegeAllianceGuildSearchDialog>();

		// The dialog runs this callback before destroying itself, so needUpdate and searchKeyword
		// are set by the time the wait loop ends; Back changes neither. Reset reloads only if a
		// keyword was active. For example, keyword "abc" followed by Reset clears it and reloads
		// the full list, while Reset with no keyword does nothing.
		searchDialog.Init((SiegeAllianceGuildSearchDialog.ButtonAction act, string keyword) => {
			switch(act) {
				case SiegeAllianceGuildSearchDialog.ButtonAction.Search:
					needUpdate = true;
					this.searchKeyword = keyword;
					break;
				case SiegeAllianceGuildSearchDialog.ButtonAction.Reset:
					//前回とことばがちがくかったら更新
					if(!string.IsNullOrEmpty(this.searchKeyword)) {
						needUpdate = true;
					}
					this.searchKeyword = null;
					break;
				default:
					break;
			}
		}, this.searchKeyword, -100);

		// Waits one frame at a time until the dialog is destroyed; Unity's overloaded null check
		// makes the destroyed component test false.
		while(searchDialog) {
			yield return null;
		}

		if(needUpdate) {
			yield return this.InfoUpdate();
		}
	}

	private IEnumerator InfoUpdate() {
		CommonUtilBase.CreateConnectDialog();

		// Old bars and the selection are cleared before the request, so each reload starts from an
		// empty window.
		this.GuildBarDelete();
		this.MemberBarDelete();
		m_RightTitleLabel.text = string.Empty;

		this.m_SelectAllianceData = null;

		//同盟名からの検索の場合は引数の検索ワードで検索
		if(string.IsNullOrEmpty(this.searchKeyword)) {
			yield return CommonApi.SiegeGetCallForJobList(
				delegate (AllianceData[] arg1) {
					m_AllianceData = arg1;
				}
				);
		} else {
			yield return CommonApi.SiegeGetCallForJobListFromName(
				delegate (AllianceData[] arg1) {
					m_AllianceData = arg1;
				},
				this.searchKeyword
				);
		}

		// Alliances with delete_flg above zero get no bar. While no selection exists, each created
		// bar is clicked; once a guild_no match sets the selection, later bars are only added.
		for(int i0 = 0; i0 < m_AllianceData.Length; i0++) {
			if(m_AllianceData[i0].delete_flg > 0) {
				continue;
			}

			GameObject obj = CommonApiBase.CreateUi(this.m_GuildScrollBarPanel.BarRoot.gameObject, this.m_GuildBarPrefab, true);
			if(obj != null) {
				SiegeAllianceGuildBar bar = obj.GetComponent<SiegeAllianceGuildBar>();

				//スクロール用コンポーネントを登録する
				var dp = obj.gameObject.AddComponent<UIDragPanelContents>();
				dp.draggablePanel = m_GuildScrollBarPanel.draggablePanel;

				obj.transform.SetLocalPosZ(0f);
				bar.SetInfo(m_AllianceData[i0]);
				m_GuildBarList.Add(bar);
				m_GuildScrollBarPanel.AddBar(obj);

				if(!this.m_SelectAllianceData.HasValue) {
					this.ClickGuildBar(obj);
				}
			}
		}

		m_GuildScrollBarPanel.ScrollReset();

		CommonUtilBase.DeleteConnectDialog();

		//背景タップ選択のためフォーカス
		this.m_FocusCom.SetParts(this.GetFocusObjList(), true);
	}

	/// <summary>
	/// DestroyImmediate removes the bars at once, so the list can be cleared and refilled within
	/// the same frame.
	/// </summary>
	private void GuildBarDelete() {
		if(m_GuildBarList != null) {
			for(int i0 = 0; i0 < m_GuildBarList.Count; i0++) {
				DestroyImmediate(m_GuildBarList[i0].gameObject);
			}
			m_GuildBarList.Clear();
		}
	}

	private void MemberBarDelete() {
		if(m_MemberBarList != null) {
			for(int i0 = 0; i0 < m_MemberBarList.Count; i0++) {
				DestroyImmediate(m_MemberBarList[i0].gameObject);
			}
			m_MemberBarList.Clear();
		}
	}

	/// <summary>
	/// Highlights the clicked bar, finds its alliance in m_AllianceData by guild_no, shows the name
	/// on the right and loads its member guilds. Objects without a SiegeAllianceGuildBar are
	/// ignored. A previously selected bar that a reload destroyed compares equal to null under
	/// Unity's operator, so un-highlighting it is skipped.
	/// </summary>
	private void ClickGuildBar(GameObject obj) {
		if(obj == null) {
			return;
		}
		var bar = obj.GetComponent<SiegeAllianceGuildBar>();
		if(bar == null) {
			return;
		}

		//前回選択を元に戻す
		if(m_SelectBar != null) {
			m_SelectBar.ChangeColor(false);
		}

		//選択バーを灰色に
		bar.ChangeColor(true);

		m_SelectBar = bar;

		for(int i0 = 0; i0 < m_AllianceData.Length; i0++) {
			if(m_AllianceData[i0].guild_no == bar.GuildNo) {
				this.m_SelectAllianceData = m_AllianceData[i0];
				break;
			}
		}

		if(!this.m_SelectAllianceData.HasValue) {
			return;
		}

		m_RightTitleLabel.text = this.m_SelectAllianceData.Value.guild_name;

		//バーの背景で選択解除
		foreach(var barObj in this.m_GuildBarList) {
			barObj.BackColorCheck(bar.GuildNo);
		}

		// Each click starts a new member load, and each load first deletes the current member
		// bars.
		StartCoroutine(this.MemberBarCreateExec());
	}

	private IEnumerator MemberBarCreateExec() {
		MemberBarDelete();

		CommonUtilBase.CreateConnectDialog();

		// Starts empty, so the loop below creates nothing if the callback never assigns it.
		AllianceData[] datas = new AllianceData[] { };
		yield return CommonApi.SiegeGetAllianceGuild(
			delegate (AllianceData[] arg1) {
				datas = arg1;
			},
			this.m_SelectAllianceData.Value.alli_no);

		for(int i0 = 0; i0 < datas.Length; i0++) {
			GameObject obj = CommonApiBase.CreateUi(this.m_MemberScrollBarPanel.BarRoot.gameObject, this.m_GuildBarPrefab, true);
			if(obj != null) {
				//スクロール用コンポーネントを登録する
				var dp = obj.gameObject.AddComponent<UIDragPanelContents>();
				dp.draggablePanel = m_MemberScrollBarPanel.draggablePanel;

				obj.transform.SetLocalPosZ(0f);
				var bar = obj.GetComponent<SiegeAllianceGuildBar>();
				bar.SetInfo(datas[i0]);
				m_MemberBarList.Add(bar);

				//会員数を空にする(gssに未対応のため)
				bar.MemberNum = string.Empty;
			}
		}

		m_MemberScrollBarPanel.ScrollReset();

		CommonUtilBase.DeleteConnectDialog();

		//背景タップ選択のためフォーカス
		this.m_FocusCom.SetParts(this.GetFocusObjList(), false);
	}

	private IEnumerator AllianceApplySendTask() {
		CommonUtilBase.CreateConnectDialog();

		ServerApiResult result = ServerApiResult.ERROR_DATA_FORMAT;      //impossbleデフォルト値で初期化

		yield return CommonApi.SiegeSendApp(
			delegate (ServerApiResult res) {
				result = res;
			},
			m_SelectAllianceData.Value.alli_no);

		CommonUtilBase.DeleteConnectDialog();

		// The window is hidden while the result popup shows. Only ERROR_SW_CAST2_POINT counts as
		// success: it reports OK and destroys the window. Any other result shows the window again
		// so the user can retry.
		this.gameObject.SetActive(false);

		if(result == ServerApiResult.ERROR_SW_CAST2_POINT) {
			//成功
			OkWindowExec.Create((bool res) => {
				m_Result(GameConstants.WindowResult.OK);
				DestroyImmediate(this.gameObject);
			},
			StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_APPLY_SUCCESS_TITLE),
			string.Format(StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_APPLY_SUCCESS_MESSAGE), this.m_SelectAllianceData.Value.guild_name)
			);
		} else {
			OkWindowExec.Create((bool res) => {
				this.gameObject.SetActive(true);
			},
			StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_APPLY_FAILED_TITLE),
			StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_APPLY_FAILED_MESSAGE)
			);
		}
	}

	public override void OnChildClick(GameObject component) {
		// Each click runs as its own coroutine, so server calls and the search dialog can be
		// awaited.
		StartCoroutine(this.OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component) {

		switch(component.name) {
			case "SearchButton":
				yield return this.SearchAllianceTask();
				yield break;
			case "UpdateButton":
				yield return this.InfoUpdate();
				yield break;
			case "EnterButton":
				// Ignored until an alliance is selected; the application is sent only after Yes in
				// the confirmation.
				if(!this.m_SelectAllianceData.HasValue) {
					yield break;
				}
				YesNoExec.Create((bool res) => {
					if(res) {   //Yes
						StartCoroutine(this.AllianceApplySendTask());
					}
				},
				StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_APPLY_CONFIRM_TITLE),
				string.Format(StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_APPLY_CONFIRM_MESSAGE), this.m_SelectAllianceData.Value.guild_name)
				);
				yield break;
			case "BackButton":
				m_Result(GameConstants.WindowResult.Back);
				DestroyImmediate(this.gameObject);
				break;
			default:
				yield break;
		}

	}

	public override void OnBackKey() {
		// Ignored while an overlay or the search dialog is open, so the back key does not close
		// this window underneath them.
		if(OverlayUiPanelControl.isExist || searchDialog != null) {
			return;
		}
		m_Result(GameConstants.WindowResult.Back);
		DestroyImmediate(this.gameObject);
	}

	private void SetFocus() {
		List<GameObject> list = this.GetFocusObjList();
		//左開始
		m_FocusCom = (UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject));
		// The cancel key moves the cursor to the Back button instead of closing the window.
		m_FocusCom.onCancelKeyAction = () => {
			m_FocusCom.SelectObject(m_BackButtonLabel.transform.parent.gameObject, false);
		};
	}

	/// <summary>
	/// Focus order runs down the left side (search, update, guild bars, enter, back) and then
	/// through the member bars. InfoUpdate and MemberBarCreateExec pass this list to SetParts again
	/// after rebuilding bars.
	/// </summary>
	private List<GameObject> GetFocusObjList() {
		List<GameObject> list = new List<GameObject>();
		//左側
		list.Add(m_SearchButtonLabel.transform.parent.gameObject);
		list.Add(m_UpdateButtonLabel.transform.parent.gameObject);
		foreach(var bar in this.m_GuildBarList) {
			list.Add(bar.gameObject);
		}
		list.Add(this.m_EnterButtonLabel.transform.parent.gameObject);
		list.Add(this.m_BackButtonLabel.transform.parent.gameObject);

		foreach(var bar in this.m_MemberBarList) {
			list.Add(bar.gameObject);
		}
		return list;
	}
}
