/*
 * A four-step preparation window for entering WvW: it walks the player through an order list, a
 * carry-item check, team selection and a final confirmation, then calls the server APIs that copy
 * the character over and switch the login. Create instantiates the prefab and can seed team,
 * change count and a re-entry flag before Start runs. Start fetches server time and the carry-item
 * list, builds the team pulldown and focus component, then sets State. Each State assignment runs
 * StateChangeInit, which swaps label colors, texts, focus parts and the click handler. Clicks go
 * through OnChildClick and OnClickTask, which hold m_IsClickDisable while a handler coroutine
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// WvW準備ウィンドウ
/// </summary>
public class WvWPrepareWindow : UiPanelControl
{
	/// <summary>
	/// グループ種別
	/// </summary>
	public enum eGroupKind
	{
		/// <summary>
		/// None means no team chosen yet; if it is still None at the final confirmation, a random
		/// team is picked before the server call.
		/// </summary>
		None = 0,	// なし
		Red,		// 赤チーム
		Blue,		// 青チーム
		Green,		// 緑チーム
		Max
	}

	/// <summary>
	/// ステートタイプ
	/// </summary>
	public enum eState
	{
		Prepare01 = 0,		// オーダー選択
		Prepare02,			// 装備品持込確認
		Prepare03,			// チーム選択
		Prepare04,			// スキルリスト
		PrepareConfirm		// 最終確認
	}

	/// <summary>
	/// ステート
	/// </summary>
	protected eState State
	{
		get { return m_State; }
		set
		{
			// m_State is stored before StateChangeInit runs, because StateChangeInit switches on
			// m_State; assigning the field directly would skip the UI rebuild.
			m_State = value;
			StateChangeInit();
		}
	}

	/// <summary>
	/// 準備１ラベル
	/// </summary>
	protected UILabel Prepare01Label { get { return m_Prepare01Label; } }
	
	/// <summary>
	/// 準備２ラベル
	/// </summary>
	protected UILabel Prepare02Label { get { return m_Prepare02Label; } }
	
	/// <summary>
	/// 準備３ラベル
	/// </summary>
	protected UILabel Prepare03Label { get { return m_Prepare03Label; } }

	/// <summary>
	/// 準備確認ラベル
	/// </summary>
	protected UILabel PrepareConfirmLabel { get { return m_PrepareConfirmLabel; } }
	
	/// <summary>
	/// 右上ラベル
	/// </summary>
	protected UILabel RightTitleLabel { get { return m_RightTitleLabel; } }
	
	/// <summary>
	/// 確認ボタンのラベル
	/// </summary>
	protected UILabel ConfirmButtonLabel { get { return m_ConfirmButtonLabel; } }

	/// <summary>
	/// メッセージラベル
	/// </summary>
	protected UILabel MsgLabel { get { return m_MsgLabel; } }

	/// <summary>
	/// プルダウンリストボタンのアクティブ絵設定
	/// </summary>
	protected bool PullDownListButtonActive { set { m_PullDownListButton.gameObject.SetActive(value); } }

	/// <summary>
	/// OKボタンのラベル
	/// </summary>
	protected UILabel OKButtonLabel { get { return m_OKButtonLabel; } }
	
	/// <summary>
	/// 「かえる」ボタンのラベル
	/// </summary>
	protected UILabel CloseButtonLabel { get { return m_CloseButtonLabel; } }

	/// <summary>
	/// 説明パネル
	/// </summary>
	protected ItemDescPanel DescPanel { get { return m_DescPanel; } }

	/// <summary>
	/// ステートごとのクリック処理
	/// </summary>
	protected System.Func<GameObject, IEnumerator> StateClickFunc { get { return m_StateClickFunc; } set { m_StateClickFunc = value; } }

	/// <summary>
	/// フォーカスコンポーネント
	/// </summary>
	protected UIFocusableComponent FocusCom { get { return m_FocusCom; } }

	/// <summary>
	/// グループ種別
	/// </summary>
	protected eGroupKind GroupKind { get { return m_GroupKind; } set { m_GroupKind = value; } }

	/// <summary>
	/// 変更可能回数を設定できます
	/// </summary>
	protected int GroupChangeableCount { set { m_GroupChangeableCount = value; } }

	/// <summary>
	/// 設定変更かどうか
	/// </summary>
	protected bool IsSettingChange { get { return m_IsSettingChange; } set { m_IsSettingChange = value; } }

	/// <summary>
	/// クリック禁止フラグ
	/// </summary>
	protected bool IsClickDisable { get { return m_IsClickDisable; } set { m_IsClickDisable = value; } }

	/// <summary>
	/// 持ち込みアイテムリスト
	/// </summary>
	protected List<InventoryListResponsePacket.Bag> CarryItemList { get { return m_CarryItemList; } }


	/// <summary>
	/// WvW準備ウィンドウを生成します
	/// </summary>
	/// <returns>生成したウィンドウのインスタンス</returns>
	public static WvWPrepareWindow Create()
	{
		return Create(null);
	}

	/// <summary>
	/// WvW準備ウィンドウを生成します
	/// </summary>
	/// <param name="copyCharaInfo">キャラクターコピー情報</param>
	/// <returns>生成したウィンドウのインスタンス</returns>
	public static WvWPrepareWindow Create(WvwSimpleCopyCharacterInfo? copyCharaInfo)
	{
		// Awake runs inside CreateUi, before the copied values below are set, so Awake only sees
		// the defaults; Start runs later, so the pulldown and the change rules do see them.
		WvWPrepareWindow instance = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/WvW/WvWPrepareWindow").GetComponent<WvWPrepareWindow>();
		if (copyCharaInfo != null)
		{
			// 初期値を設定
			instance.m_GroupKind = (WvWPrepareWindow.eGroupKind)copyCharaInfo.Value.team_no;
			instance.m_GroupChangeableCount = copyCharaInfo.Value.count_of_team_no_changeable;
			// Marks a re-entry with existing WvW data. This turns on the elapsed-day limit for
			// team changes and the extra yes/no dialog on final confirmation.
			instance.m_IsSettingChange = true;
		}
		return instance;
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// 各ラベルの設定
		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.M2WvWSelectTopTitle);
		m_RightTitleLabel.text = string.Empty;
		// The step labels get fixed "1." to "3." prefixes; only their colors change later, except
		// the confirm label, whose text StateChangeInit also swaps.
		m_Prepare01Label.text = "1." + StringTable.GetStringTable(StringTable.TableData.M3WvWOrderSelect);
		m_Prepare02Label.text = "2." + StringTable.GetStringTable(StringTable.TableData.M3WvWItemCheck);
		m_Prepare03Label.text = "3." + StringTable.GetStringTable(StringTable.TableData.M3WvWGroupSelect);
		m_PrepareConfirmLabel.text = StringTable.GetStringTable(StringTable.TableData.M3WvWDescTitle);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CancelButton);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OK);

		// グループ名を文字列を生成
		m_GroupNameDic = new CompactDictionary<eGroupKind, string>();
		m_GroupNameDic.Add(eGroupKind.None,		StringTable.GetStringTable(StringTable.TableData.M3WvWChoiceGroupNone));
		m_GroupNameDic.Add(eGroupKind.Red,		StringTable.GetStringTable(StringTable.TableData.M3WvWChoiceGroupRed));
		m_GroupNameDic.Add(eGroupKind.Blue,		StringTable.GetStringTable(StringTable.TableData.M3WvWChoiceGroupBlue));
		m_GroupNameDic.Add(eGroupKind.Green,	StringTable.GetStringTable(StringTable.TableData.M3WvWChoiceGroupGreen));

		// ヘルプブックの取得
		SetHelpBookElement();
	}

	/// <summary>
	/// ヘルプブック要素を生成
	/// </summary>
	private void SetHelpBookElement()
	{
		// コンテンツ招待情報の取得
		ContentInviteElement? inviteGuideElement = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.WvWPrepareWindow);
		if(inviteGuideElement != null)
		{
			// 有効状態
			if(inviteGuideElement.Value.isEnable)
			{
				// ヘルプブック情報の取得
				m_helpBookElement = GlobalResources.instance.helpBookData.find(inviteGuideElement.Value.help_book_id);
			}
		}

		// The help button stays visible only when an invite entry exists, is enabled and its help
		// book id resolves; any missing step leaves m_helpBookElement null and hides the button.
		if(m_helpBookElement == null)
		{
			// 表示しない
			m_helpBookButton.SetActive(false);
		}
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	protected virtual IEnumerator Start()
	{
		// ドロップボタンのリスト生成
		var groupNameList = new List<string>();
		// The pulldown entries come from enumerating the dictionary, so the None entry is offered
		// as a choice too.
		foreach (var groupName in m_GroupNameDic)
		{
			groupNameList.Add(groupName.Value);
		}

		// ドロップボタンのリスト設定
		m_PullDownListButton.Init(groupNameList, delegate (string name)
		{
			// selGroup starts as the current team, so a name that matches no entry leaves the team
			// unchanged; if two entries shared a string, the later match would win.
			eGroupKind selGroup = m_GroupKind;
			foreach (var groupName in m_GroupNameDic)
			{
				if (groupName.Value == name)
				{
					selGroup = groupName.Key;
				}
			}
			m_GroupKind = selGroup;
		});
		// Shows the preset team in the pulldown. For example, a copied team_no of 2 gives Blue,
		// and its display string becomes both the selected bar and the button text.
		foreach (var groupName in m_GroupNameDic)
		{
			if (groupName.Key == m_GroupKind)
			{
				m_PullDownListButton.SelectBar(groupName.Value);
				m_PullDownListButton.ButtonLabel.text = groupName.Value;
				break;
			}
		}

		// 接続ダイアログ生成
		CommonUtil.CreateConnectDialog();

		// 現在時刻を取得してレポート開始経過日数を更新
		yield return CommonApi.GetServerTime(delegate (DateTime t)
		{
			// Server time is converted to local time before the period lookup, so the elapsed days
			// are measured in the same time base as the timetable dates.
			DateTime nowTime = CommonUtil.GetTimeOnLocale(t);
			WvWTimeTableElement periodEle = GlobalResources.instance.wvwTimeTableData.FindPeriod(nowTime);
			if (periodEle != null)
			{
				// The TotalDays value is truncated by the int cast, so 2.9 days counts as 2. If no
				// period matches, the field stays 0, which can never reach a positive change
				// limit.
				m_WvWStartElapsedDays = (int)(nowTime - periodEle.StartDate).TotalDays;
			}
		});

		// アイテム確認用のアイテムリストを取得
		if (m_CarryItemList == null)
		{
			// The equipment list is fetched only when none is held yet; the final confirmation
			// builds its item array from this list.
			yield return WvWPrepareItemSelectWindow.GetEquipItemList(delegate (List<InventoryListResponsePacket.Bag> res)
			{
				m_CarryItemList = res;
			});
		}

		// 接続ダイアログ削除
		CommonUtil.DeleteConnectDialog();

		// 操作設定
		List<GameObject> focusObjList = new List<GameObject>();
		// This first focus set only holds OK and Close; StateChangeInit replaces it with the full
		// per-state list right afterwards.
		focusObjList.Add(m_OKButtonLabel.transform.parent.gameObject);
		focusObjList.Add(m_CloseButtonLabel.transform.parent.gameObject);
		// The focus component must exist before State is assigned below, because every
		// StateChangeInit branch calls m_FocusCom.SetParts.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(focusObjList.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);

		// ステートの初期化
		State = eState.Prepare01;

		yield break;
	}

	/// <summary>
	/// 削除処理
	/// </summary>
	protected void Delete()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update()
	{
		// Null until the first state is set at the end of Start, so Update does nothing while the
		// server calls in Start are pending.
		if(m_StateUpdateFunc != null)
		{
			// 更新処理
			m_StateUpdateFunc();
		}
	}

	/// <summary>
	/// クリック
	/// </summary>
	/// <param name="component">Component</param>
	public override void OnChildClick(GameObject component)
	{
		// While a click handler is running, further clicks are dropped instead of queued.
		if (m_IsClickDisable)
		{
			return;
		}

		// Each click runs as a coroutine, so handlers can wait for dialogs and server replies
		// without blocking the frame.
		StartCoroutine(OnClickTask(component));
	}

	/// <summary>
	/// クリック処理タスク
	/// </summary>
	/// <param name="component">Component</param>
	private IEnumerator OnClickTask(GameObject component)
	{
		// The flag is raised for every click. The default branch clears it after the state handler
		// finishes, and the help branch clears it inside OnClickHelpBook.
		m_IsClickDisable = true;

		switch (component.name)
		{
			// 「かえる」ボタン
			case "CloseButton":
				{
					// The flag is not cleared here because the window destroys itself.
					Delete();
				}
				break;

			// ヘルプ本
			case "HelpBookButton":
				{
					OnClickHelpBook();
				}
				break;

			default:
			{
				if(m_StateClickFunc != null)
				{
					// Unity runs the returned enumerator as a nested coroutine. An early yield
					// break in a state handler ends only that handler, so control returns here and
					// clicks are enabled again, letting the player press OK once more after an
					// error.
					yield return m_StateClickFunc(component);
				}

				m_IsClickDisable = false;
			}
			break;
		}
	}

	/// <summary>
	/// バックキー押下
	/// </summary>
	public override void OnBackKey()
	{
		// The back key is ignored during a running click, so the window cannot be destroyed in the
		// middle of a server sequence.
		if (m_IsClickDisable)
		{
			return;
		}
		Delete();
	}

	/// <summary>
	/// ヘルプ本ボタン押下処理
	/// </summary>
	private void OnClickHelpBook()
	{
		// Clicks are enabled again first, because this path returns without going through the
		// default branch of OnClickTask.
		m_IsClickDisable = false;

		if(m_helpBookElement == null)
		{
			return;
		}

		// 表示切替
		gameObject.SetActive(false);
		// The window is hidden while the help content is shown, and the close callback makes it
		// active again.
		HelpContentExec helpExec = HelpContentExec.Create
		(
			delegate(bool res)
			{
				// 表示状態に戻す
				gameObject.SetActive(true);
			},
			m_helpBookElement
		);
	}

	/// <summary>
	/// クリック時の処理(準備１)
	/// </summary>
	/// <param name="component">コンポーネント</param>
	protected IEnumerator StateClick_Prepare01(GameObject component)
	{
		switch (component.name)
		{
			// 右下OKボタン
			case "OKButton":
			{
				// The increment goes through the State property, so the setter stores the next
				// enum value and rebuilds the UI for it.
				this.State++;
			}
			break;

			// 確認ボタン(右上)
			case "ConfirmButton":
			{
				// WvWシーンでは無い場合は、現在地を偽装してステータスウィンドウを開く
				Vector3 pos = gameObject.transform.localPosition;
				Vector3 tmp_pos = pos;
				// The window is moved 5000 units along x instead of being deactivated, so this
				// coroutine keeps running while the status window covers the screen; the saved
				// position is restored afterwards.
				tmp_pos.x += 5000.0f;
				gameObject.transform.localPosition = tmp_pos;
				// The main UI visibility is captured before the status window opens, so it can be
				// hidden again if it was hidden before.
				bool prevMainUIEnabled = UIManager.MainUIVisible;
				// ステータスウィンドウ作成
				var go = GameObject.Instantiate(Resources.Load("ui/StatusWindow/StatusWindowManager")) as GameObject;
				StatusWindowManager.Inst.SetWvW();
				// A destroyed Unity object compares equal to null, so this loop waits one frame at
				// a time until the status window instance is destroyed.
				while(go != null)
				{
					yield return null;
				}
				// The hidden main-UI state is only applied again when it was hidden before; if it
				// was visible, nothing is forced.
				if (!prevMainUIEnabled)
				{
					SceneManager.invalidGamePlay = true;
					UIManager.MainUIVisible = false;
				}
				gameObject.transform.localPosition = pos;
			}
			break;
		}
	}

	/// <summary>
	/// クリック時の処理(準備２)
	/// </summary>
	/// <param name="component">コンポーネント</param>
	protected IEnumerator StateClick_Prepare02(GameObject component)
	{
		switch (component.name)
		{
			// 右下OKボタン
			case "OKButton":
			{
				this.State++;
			}
			break;

			// 確認ボタン(右上)
			case "ConfirmButton":
			{
				Vector3 pos = gameObject.transform.localPosition;
				Vector3 tmp_pos = pos;
				tmp_pos.x += 5000.0f;
				gameObject.transform.localPosition = tmp_pos;

				// The current carry list is passed in, and a non-null result replaces it with a
				// new list copied from the result. A null result keeps the previous selection.
				WvWPrepareItemSelectWindow itemSelectWindow = WvWPrepareItemSelectWindow.Create(delegate (List<InventoryListResponsePacket.Bag> res)
				{
					if (res != null)
					{
						m_CarryItemList = new List<InventoryListResponsePacket.Bag>(res);
					}
				},
				m_CarryItemList);
				// The coroutine waits here until the selection window is destroyed, then moves
				// this window back to its saved position.
				while (itemSelectWindow != null)
				{
					yield return null;
				}

				gameObject.transform.localPosition = pos;
			}
			break;
		}
	}

	/// <summary>
	/// クリック時の処理(準備３)
	/// </summary>
	/// <param name="component">コンポーネント</param>
	protected IEnumerator StateClick_Prepare03(GameObject component)
	{
		switch (component.name)
		{
			// 右下OKボタン
			case "OKButton":
			{
				// The OK button moves to the next enum value; the pulldown choice has already been
				// stored in m_GroupKind by the pulldown callback.
				this.State++;
			}
			break;
		}

		yield break;
	}

	/// <summary>
	/// クリック時の処理(準備確認)
	/// </summary>
	/// <param name="component">コンポーネント</param>
	protected virtual IEnumerator StateClick_PrepareConfirm(GameObject component)
	{
		switch (component.name)
		{
			// 右下OKボタン
			case "OKButton":
			{
				// 開始確認(確かに、を入れる)
				bool isYes = true;

				// Only a re-entry asks for extra confirmation. A fresh entry keeps isYes at true
				// and goes straight to the server calls; answering no on re-entry closes the
				// window.
				if(m_IsSettingChange)
				{
					yield return CommonApiBase.YesNoDialogTask(delegate (bool obj)
					{
						isYes = obj;
					}, StringTable.GetStringTable(StringTable.TableData.M4WvWPrestartTitle), StringTable.GetStringTable(StringTable.TableData.M4WvWPrestartMsg), StringTable.GetStringTable(StringTable.TableData.M4WvWPrestartYes), StringTable.GetStringTable(StringTable.TableData.No), true, null);
				}

				if(isYes)
				{
					// 接続ダイアログ生成
					CommonUtil.CreateConnectDialog();

					// 持ち込み品
					MinimumItemInfo[] itemInfo = new MinimumItemInfo[m_CarryItemList.Count];
					// Each carried bag entry becomes one MinimumItemInfo with its unique number,
					// item number and count, in list order; an empty list sends an empty array.
					for (int i = 0; i < m_CarryItemList.Count; ++i)
					{
						itemInfo[i].item_uid = m_CarryItemList[i].itemUniqueNo;
						itemInfo[i].item_no = m_CarryItemList[i].itemNo;
						itemInfo[i].item_amount = m_CarryItemList[i].itemCount;
					}

					// 【api】他フィールドへのキャラクターコピー（事前情報）
					ServerApiResult apiResult = ServerApiResult.GAMEAPIRESULT_OK;
					// The three server steps run strictly in order: the copy pre-step, then the
					// copy with items, then the team and field setting. Each step checks the
					// result of the one before and stops on failure.
					yield return CommonApi.WorldOverCharacterCopy2Start(delegate (ServerApiResult res)
					{
						apiResult = res;
					});

					// On failure, the connect dialog stays up until the OK window is closed; its
					// callback removes the dialog.
					if(apiResult != ServerApiResult.GAMEAPIRESULT_OK)
					{
						/// 失敗したので、OKウィンドウ表示、再ボタンを押してもらう
						OkWindowExec okWindow = OkWindowExec.Create(delegate (bool res)
						{
							// 接続ダイアログ削除
							CommonUtil.DeleteConnectDialog();
						},
						StringTable.GetStringTable(StringTable.TableData.M2WvWSelectTopTitle), StringTable.GetStringTable(StringTable.TableData.M2WvWCopyError));

						// Ending here returns to OnClickTask, which enables clicks again, so OK
						// can be pressed once more to retry from the first server call.
						yield break;
					}


					// 【api】他フィールドへのキャラクターコピー（WvWスタート）
					yield return CommonApi.WorldOverCharacterCopyStart(delegate (ServerApiResult res)
					{
						apiResult = res;
					}, itemInfo);

					// The same shared result variable is overwritten by each call, so this check
					// only sees the result of the copy-with-items step.
					if (apiResult != ServerApiResult.GAMEAPIRESULT_OK)
					{
						/// 失敗したので、OKウィンドウ表示、再ボタンを押してもらう
						OkWindowExec okWindow = OkWindowExec.Create(delegate (bool res)
						{
							// 接続ダイアログ削除
							CommonUtil.DeleteConnectDialog();
						},
						StringTable.GetStringTable(StringTable.TableData.M2WvWSelectTopTitle), StringTable.GetStringTable(StringTable.TableData.M2WvWCopyError));

						yield break;
					}

					// 選定チームが「なし」の場合はチームを決める
					if (m_GroupKind == eGroupKind.None)
					{
						// Unity's integer Random.Range excludes its upper bound, so values 1 to 3
						// come out, that is Red, Blue or Green; None can never be drawn.
						m_GroupKind = (eGroupKind)UnityEngine.Random.Range(1, 4);
					}

					// ロビーのフィールド番号を取得
					int fieldNo = GlobalResources.instance.wvwFieldData.GetLobbyRoomFieldNo((int)m_GroupKind);

					// 【api】Wvwキャラクター情報設定
					yield return CommonApi.WorldOverCharacterInfoSetStart(delegate (ServerApiResult res)
					{
						apiResult = res;
					}, (int)m_GroupKind, fieldNo);


					// Only a successful team setting leads to the WvW switch; the lobby field
					// number sent with it was looked up from the chosen team.
					if(apiResult == ServerApiResult.GAMEAPIRESULT_OK)
					{
						// 【api】Wvwキャラクター情報取得
						yield return CommonApi.WorldOverCharacterInfoGetStart(delegate (ServerApiResult res, WvwSimpleCopyCharacterInfo? info)
						{
							// The shortcut copy uses the player number from the returned info. A
							// failed fetch or missing info skips the copy but does not stop the
							// switch below.
							if (res == ServerApiResult.GAMEAPIRESULT_OK && info != null)
							{
								ShortCutCopy(info.Value.player_no);
							}
							else
							{
								/// ショートカットコピー失敗したけど何もしない
							}
						});

						// 接続ダイアログ削除
						CommonUtil.DeleteConnectDialog();

						// WvWに切り替え
						NetManager.inst.EndAuth();
						// Authentication is ended before the WvW login starts, and the window is
						// destroyed afterwards.
						NetManager.inst.LoginWvsWStart(0);

						// ウィンドウを削除
						Delete();
					}
					else
					{
						/// 失敗したので、OKウィンドウ表示、再ボタンを押してもらう
						OkWindowExec okWindow = OkWindowExec.Create(delegate (bool res)
						{
							// 接続ダイアログ削除
							CommonUtil.DeleteConnectDialog();
						},
						StringTable.GetStringTable(StringTable.TableData.M2WvWSelectTopTitle), StringTable.GetStringTable(StringTable.TableData.M2WvWCopyError));

						yield break;
					}
					// 接続ダイアログ削除
					CommonUtil.DeleteConnectDialog();
				}
				else
				{
					// ウィンドウを削除
					Delete();
				}
			}
			break;
		}
	}


	/// <summary>
	/// ステートの切り替え時の初期化処理
	/// </summary>
	protected virtual void StateChangeInit()
	{
		// Each branch colors the current step green, completed steps white and later steps gray,
		// sets texts and visibility, installs the matching click handler and rebuilds the focus
		// list.
		switch (m_State)
		{
			// 準備１
			case eState.Prepare01:
			{
				m_Prepare01Label.color = Color.green;
				m_Prepare02Label.color = Color.gray;
				m_Prepare03Label.color = Color.gray;
				m_PrepareConfirmLabel.color = Color.gray;
				m_PrepareConfirmLabel.text = StringTable.GetStringTable(StringTable.TableData.M3WvWDescTitle);

				m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.M3WvWOrderSelect);
				// The confirm button's visibility is toggled through its parent GameObject, which
				// is the actual button object holding the label.
				m_ConfirmButtonLabel.transform.parent.gameObject.SetActive(true);
				m_ConfirmButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.M3WvWOrderSelectConfirm);
				m_MsgLabel.gameObject.SetActive(false);
				m_PullDownListButton.gameObject.SetActive(false);

				m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OK);
				m_DescPanel.DescText = StringTable.GetStringTable(StringTable.TableData.M3WvWLookOrderList);

				m_StateClickFunc = StateClick_Prepare01;
				// An empty update delegate keeps Update's null check passing once any state is
				// set.
				m_StateUpdateFunc = delegate()
				{
				};

				// フォーカスオブジェクトの設定
				List<GameObject> focusObjList = new List<GameObject>();
				focusObjList.AddRange(m_DescPanel.GetFocusObjList());
				focusObjList.Add(m_ConfirmButtonLabel.transform.parent.gameObject);
				focusObjList.Add(m_OKButtonLabel.transform.parent.gameObject);
				focusObjList.Add(m_CloseButtonLabel.transform.parent.gameObject);
				// The focus order runs from the description panel parts to the confirm button,
				// then OK, then Close.
				m_FocusCom.SetParts(focusObjList, true);
			}
			break;

			// 準備２
			case eState.Prepare02:
			{
				m_Prepare01Label.color = Color.white;
				m_Prepare02Label.color = Color.green;
				m_Prepare03Label.color = Color.gray;
				m_PrepareConfirmLabel.color = Color.gray;
				m_PrepareConfirmLabel.text = StringTable.GetStringTable(StringTable.TableData.M3WvWDescTitle);

				m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.M3WvWItemCheck);
				m_ConfirmButtonLabel.transform.parent.gameObject.SetActive(true);
				m_ConfirmButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.M3WvWItemCheck);
				m_MsgLabel.gameObject.SetActive(false);
				m_PullDownListButton.gameObject.SetActive(false);

				m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OK);
				m_DescPanel.DescText = StringTable.GetStringTable(StringTable.TableData.M3WvWItemCheckDesc);

				m_StateClickFunc = StateClick_Prepare02;
				m_StateUpdateFunc = delegate()
				{
				};

				// フォーカスオブジェクトの設定
				List<GameObject> focusObjList = new List<GameObject>();
				focusObjList.AddRange(m_DescPanel.GetFocusObjList());
				focusObjList.Add(m_ConfirmButtonLabel.transform.parent.gameObject);
				focusObjList.Add(m_OKButtonLabel.transform.parent.gameObject);
				focusObjList.Add(m_CloseButtonLabel.transform.parent.gameObject);
				m_FocusCom.SetParts(focusObjList, true);
			}
			break;

			// 準備３
			case eState.Prepare03:
			{
				m_Prepare01Label.color = Color.white;
				m_Prepare02Label.color = Color.white;
				m_Prepare03Label.color = Color.green;
				m_PrepareConfirmLabel.color = Color.gray;
				m_PrepareConfirmLabel.text = StringTable.GetStringTable(StringTable.TableData.M3WvWDescTitle);

				m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.M3WvWGroupSelect);
				// The team step has no confirm button; the message label and pulldown take its
				// place.
				m_ConfirmButtonLabel.transform.parent.gameObject.SetActive(false);
				m_MsgLabel.gameObject.SetActive(true);
				m_PullDownListButton.gameObject.SetActive(true);

				m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OK);
				m_DescPanel.DescText = StringTable.GetStringTable(StringTable.TableData.M3WvWCheckGroup) + "\n\n" + StringTable.GetStringTable(StringTable.TableData.M3WvWDescGroupSelect2);

				m_StateClickFunc = StateClick_Prepare03;
				m_StateUpdateFunc = delegate()
				{
				};

				ConstElement constEle = GlobalResources.instance.constData.Find(GameConstants.WVW_GROUP_CHANGE_ELAPSED_DAYS);
				// The first value of the constant entry is parsed as the day limit for team
				// changes; a non-numeric value would make int.Parse throw here.
				int changeableElapsedDays = int.Parse(constEle.value[0]);

				// 設定変更不可
				if (m_GroupChangeableCount <= 0 || (m_IsSettingChange && m_WvWStartElapsedDays >= changeableElapsedDays))
				{
					// Team change is locked when no changes remain, or on re-entry once the
					// elapsed days reach the limit. For example, count 1, re-entry, 3 days elapsed
					// with a limit of 3 locks it; a fresh entry with the default count of 1 is
					// never locked by days.
					m_MsgLabel.text = "[FF0000]" + StringTable.GetStringTable(StringTable.TableData.M3WvWChoiceGroupDisable);
					// Turning off the collider stops the pulldown from receiving clicks, while the
					// gray label and sprite show that it is disabled.
					m_PullDownListButtonCol.enabled = false;
					m_PullDownListButton.ButtonLabel.color = new Color32(121, 121, 121, 255);
					m_PullDownListButtonSprite.color = new Color32(121, 121, 121, 255);
				}
				// 設定変更可能
				else
				{
					// The unlocked branch restores the collider and white colors, so a later visit
					// to this state undoes an earlier lock.
					m_MsgLabel.text = StringTable.GetStringTable(StringTable.TableData.M3WvWDescGroupSelect);
					m_PullDownListButtonCol.enabled = true;
					m_PullDownListButton.ButtonLabel.color = Color.white;
					m_PullDownListButtonSprite.color = Color.white;
				}

				// フォーカスオブジェクトの設定
				List<GameObject> focusObjList = new List<GameObject>();
				focusObjList.AddRange(m_DescPanel.GetFocusObjList());
				// The pulldown's own focus targets replace the confirm button in this state's
				// focus order.
				focusObjList.AddRange(m_PullDownListButton.GetFocusObjList());
				focusObjList.Add(m_OKButtonLabel.transform.parent.gameObject);
				focusObjList.Add(m_CloseButtonLabel.transform.parent.gameObject);
				m_FocusCom.SetParts(focusObjList, true);
			}
			break;
			
			// 確認
			case eState.PrepareConfirm:
			{
				m_Prepare01Label.color = Color.white;
				m_Prepare02Label.color = Color.white;
				m_Prepare03Label.color = Color.white; ;
				m_PrepareConfirmLabel.color = Color.green;
				m_PrepareConfirmLabel.text = StringTable.GetStringTable(StringTable.TableData.M3WvWDescTitle2);

				m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.M3WvWDescTitle2);
				m_ConfirmButtonLabel.transform.parent.gameObject.SetActive(false);
				m_MsgLabel.gameObject.SetActive(true);
				// The message label is given the color prefix, so both warning lines show in red.
				m_MsgLabel.text = "[FF0000]" + StringTable.GetStringTable(StringTable.TableData.M3WvWPrestartMsg1) + "\n\n" + StringTable.GetStringTable(StringTable.TableData.M3WvWPrestartMsg3);
				m_PullDownListButton.gameObject.SetActive(false);

				// On this step the OK button label changes to the start-confirm text, and its
				// click runs the server sequence.
				m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.M3WvWPrestartConfirm);
				m_DescPanel.DescText = StringTable.GetStringTable(StringTable.TableData.M3WvWDesc);

				m_StateClickFunc = StateClick_PrepareConfirm;
				m_StateUpdateFunc = delegate()
				{
				};

				// フォーカスオブジェクトの設定
				List<GameObject> focusObjList = new List<GameObject>();
				focusObjList.AddRange(m_DescPanel.GetFocusObjList());
				focusObjList.Add(m_OKButtonLabel.transform.parent.gameObject);
				focusObjList.Add(m_CloseButtonLabel.transform.parent.gameObject);
				m_FocusCom.SetParts(focusObjList, true);
			}
			break;
		}
	}


	protected void ShortCutCopy(int CharaNo)
	{
		// The shortcuts of the current character are saved again under the given player number,
		// each one at the same slot index it had before.
		Shortcut myCharaShortcut = ShortCutManager.m_inst.myCharaShortcut;
		for(int i = 0; i < myCharaShortcut.shortcutData.Length;i++)
		{
			var item = myCharaShortcut.shortcutData[i];
			// Attack, Jump and Step slots are saved by their skill item number and Emotion slots
			// by their emotion number. A slot whose cast fails or whose element is null is skipped
			// and not saved.
			switch (item.kind)
			{
				case ShortcutKind.Attack:
				{
					SpecialShortcutData tmpData = myCharaShortcut.shortcutData[i] as SpecialShortcutData;
					if(tmpData != null && tmpData.ele != null)
					{
						ShortCutManager.m_inst.ShortcutSave<SpecialShortcutData>(
							tmpData, tmpData.kind, i, tmpData.ele.skill_item_no.ToString(), CharaNo);
					}
				}
				break;

				case ShortcutKind.Jump:
				{
					SpecialShortcutData tmpData = myCharaShortcut.shortcutData[i] as SpecialShortcutData;
					if (tmpData != null && tmpData.ele != null)
					{
						ShortCutManager.m_inst.ShortcutSave<SpecialShortcutData>(
							tmpData, tmpData.kind, i, tmpData.ele.skill_item_no.ToString(), CharaNo);
					}
				}
				break;

				case ShortcutKind.Step:
				{
					SpecialShortcutData tmpData = myCharaShortcut.shortcutData[i] as SpecialShortcutData;
					if (tmpData != null && tmpData.ele != null)
					{
						ShortCutManager.m_inst.ShortcutSave<SpecialShortcutData>(
							tmpData, tmpData.kind, i, tmpData.ele.skill_item_no.ToString(), CharaNo);
					}
				}
				break;

				case ShortcutKind.Skill:
				{
					SkillShortcutData tmpData = myCharaShortcut.shortcutData[i] as SkillShortcutData;
					if(tmpData != null && tmpData.skillInfo != null)
					{
						// A Skill slot is saved only if its skill item number still resolves in
						// the skill item data.
						SkillItemElement SkillItemEle = GlobalResources.instance.skillItemData.find(tmpData.skillInfo.skillItemNo);
						if(SkillItemEle != null)
						{
							ShortCutManager.m_inst.ShortcutSave<SkillShortcutData>(
								tmpData, tmpData.kind, i, SkillItemEle.skill_item_no.ToString(), CharaNo);
						}
					}
				}
				break;
				
				case ShortcutKind.Emotion:
				{
					EmotionShortcutData tmpData = myCharaShortcut.shortcutData[i] as EmotionShortcutData;
					if(tmpData != null && tmpData.emotionEle != null)
					{
						ShortCutManager.m_inst.ShortcutSave<EmotionShortcutData>(
							tmpData, tmpData.kind, i, tmpData.emotionEle.emotion_no.ToString(), CharaNo);
					}
				}
				break;
				
				default:
				{
					// Every other kind is saved as an empty Non entry with an empty key, so those
					// slots are cleared for the target character.
					ShortcutData tmpData = new ShortcutData();
					tmpData.kind = ShortcutKind.Non;
					ShortCutManager.m_inst.ShortcutSave<ShortcutData>(
						tmpData, ShortcutKind.Non, i, string.Empty, CharaNo);
				}
				break;
			}
		}
	}

	/// <summary>
	/// [タイトルラベル]
	/// </summary>
	[SerializeField]
	private UILabel m_LeftTitleLabel = null;

	/// <summary>
	/// [右上ラベル]
	/// </summary>
	[SerializeField]
	private UILabel m_RightTitleLabel = null;

	/// <summary>
	/// [準備１ラベル]
	/// </summary>
	[SerializeField]
	private UILabel m_Prepare01Label = null;

	/// <summary>
	/// [準備２ラベル]
	/// </summary>
	[SerializeField]
	private UILabel m_Prepare02Label = null;

	/// <summary>
	/// [準備３ラベル]
	/// </summary>
	[SerializeField]
	private UILabel m_Prepare03Label = null;

	/// <summary>
	/// [準備確認ラベル]
	/// </summary>
	[SerializeField]
	private UILabel m_PrepareConfirmLabel = null;

	/// <summary>
	/// [かえるボタン用ラベル]
	/// </summary>
	[SerializeField]
	private UILabel	m_CloseButtonLabel = null;

	/// <summary>
	/// [確認ボタンラベル]
	/// </summary>
	[SerializeField]
	private UILabel	m_ConfirmButtonLabel = null;

	/// <summary>
	/// [OKボタンラベル]
	/// </summary>
	[SerializeField]
	private UILabel	m_OKButtonLabel = null;

	/// <summary>
	/// [説明パネル]
	/// </summary>
	[SerializeField]
	private ItemDescPanel m_DescPanel = null;

	/// <summary>
	/// チーム名プルダウン
	/// </summary>
	[SerializeField]
	private PullDownListButton m_PullDownListButton = null;

	/// <summary>
	/// チーム名プルダウンのバー部分
	/// </summary>
	[SerializeField]
	private UISprite m_PullDownListButtonSprite = null;

	/// <summary>
	/// チーム名プルダウンのコリジョン部分
	/// </summary>
	[SerializeField]
	private BoxCollider	m_PullDownListButtonCol = null;

	/// <summary>
	/// メッセージラベル
	/// </summary>
	[SerializeField]
	private UILabel	m_MsgLabel = null;
	
	/// <summary>
	/// ヘルプ本ボタンのGameObject
	/// </summary>
	[SerializeField]
	private GameObject	m_helpBookButton = null;

	/// <summary>
	/// グループ種別
	/// </summary>
	private eGroupKind m_GroupKind;

	/// <summary>
	/// グループ設定可能回数
	/// </summary>
	private int m_GroupChangeableCount = 1;

	/// <summary>
	/// グループ名前辞書
	/// </summary>
	private CompactDictionary<eGroupKind, string> m_GroupNameDic;

	/// <summary>
	/// 持ち込みアイテムリスト
	/// </summary>
	private List<InventoryListResponsePacket.Bag> m_CarryItemList;

	/// <summary>
	/// WvW開始からの経過日数
	/// </summary>
	private int m_WvWStartElapsedDays;

	/// <summary>
	/// 設定変更かどうか
	/// </summary>
	private bool m_IsSettingChange = false;

	/// <summary>
	/// クリック禁止フラグ
	/// </summary>
	private bool m_IsClickDisable = false;

	/// <summary>
	/// ヘルプブックの要素情報
	/// </summary>
	private HelpBookElement m_helpBookElement;

	/// <summary>
	/// [ステートタイプ]
	/// </summary>
	private eState m_State;

	/// <summary>
	/// ステートごとのクリック処理
	/// </summary>
	private System.Func<GameObject, IEnumerator> m_StateClickFunc;

	/// <summary>
	/// アップデート処理
	/// </summary>
	private System.Action m_StateUpdateFunc;

	/// <summary>
	/// フォーカスコンポーネント
	/// </summary>
	private UIFocusableComponent m_FocusCom;
}
