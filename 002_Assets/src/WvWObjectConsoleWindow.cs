/*
 * A Unity UI panel that lists the actions available at one controlled object and runs the chosen
 * one against the server. On start it loads the menu rows for the object id from global data. It
 * then fetches the player's crystal count, the object's menu state, the server time and per-force
 * scores, drops rows whose display conditions fail, and builds one selectable bar per remaining
 * row. Selecting a bar fills the detail area and sets the crystal input's range and the OK
 * button's state from the shared server data. Pressing OK runs a per-type coroutine that usually
 * confirms, calls the matching server API, reports the result, and then reloads everything so the
 * bars reflect the new state.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

/// <summary>
/// Child button clicks arrive through OnChildClick and the back key through OnBackKey, both
/// overriding UiPanelControl; a click lock field lets only one click task run at a time.
/// </summary>
public class WvWObjectConsoleWindow : UiPanelControl
{
	//! 左上に表示されるタイトルの文字
	[SerializeField]
	private UILabel m_LeftTitleLabel;

	//! 右上に表示されるタイトルの文字
	[SerializeField]
	private UILabel m_RightTitleLabel;

	//! スキル習得ボタンに表示される文字
	[SerializeField]
	private UILabel m_OKButtonLabel;

	//! 戻るボタンのボタンに表示される文字
	[SerializeField]
	private UILabel m_BackButtonLabel;

	//! プラーナ所持テキスト
	[SerializeField]
	private UILabel m_HaveCristalNameLabel;

	//! プラーナ所持数
	[SerializeField]
	private UILabel m_HaveCristalNumLabel;

	//! スキルバー.スクロールパネル
	[SerializeField]
	private ScrollBarPanel	m_SkillBarScrollPanel;

	//! 右側 説明パネル
	[SerializeField]
	private ItemDescPanel m_DescPanel;

	//! 習得に使うプラーナの数を入力するカウントインプット
	[SerializeField]
	private CountInput m_CristalCountInput;

	//! 選択されたスキルバーのアイコン
	[SerializeField]
	private UISprite m_BarIconSprite;

	//! 選択されたスキルバーのアイコンの枠
	[SerializeField]
	private UISprite m_BarIconWaku;

	//! スキルバー数選択されたスキルバーの名前
	[SerializeField]
	private UILabel m_BarNameLabel;

	//! 選択されたスキルバーの金額
	[SerializeField]
	private UILabel m_BarPriceLabel;

	//! スキル習得ボタンにセットされているSprite
	[SerializeField]
	private UISprite	m_OKButtonSprite;

	//! スキル習得ボタンにセットされているCollider
	[SerializeField]
	private BoxCollider	m_OKButtonCol;

	//! ヘルプ本ボタン
	[SerializeField]
	private GameObject m_helpBookButton;


	/// <summary>
	/// Bars currently shown, filled by the scroll panel's completion callback in UpdateInfomation;
	/// SetFocusObjList reads it to build the cursor order.
	/// </summary>
	private List<WvWObjectConsoleBar> m_SkillBarList;

	//! スキルバー名
	private readonly string SKILL_BAR_NAME = "SkillBar";

	//! 選択されたスキルバー
	private WvWObjectConsoleBar m_SelectSkillBar;

	//! 制御オブジェクトID
	private int m_Id;

	//! メニュー項目
	private List<WvWControlObjectMenuElement> m_MenuList;

	//! メニュー項目のサーバー情報
	private WvWObjectMenuInfoGetResponsePacket m_ObjectMenuInfo;

	//! プラーナ
	private int m_MyCristal;

	/// <summary>
	/// Server time fetched in LoadPacket; every elapsed-minutes check (charge, occupation time,
	/// add-MHP tiers) subtracts a server timestamp from this value, so it must be loaded before
	/// those checks run.
	/// </summary>
	private DateTime m_NowTime;

	//! ボタン押したらtrue ウィンドウが閉じるまでfalse
	private bool m_IsClickDisable;

	//! UIフォーカス判定用コンポーネント
	private UIFocusableComponent m_FocusCom;

	//! 勢力別情報リスト
	private List<ScoreInfo> m_ScoreInfoList;

	//! 開いたヘルプブック要素
	private HelpBookElement	m_helpBookElement;



	/**
	* @brief     選択されたスキルバーのデータを取得する
	*/
	protected WvWControlObjectMenuElement GetSelectSkillBarData()
	{
		// Throws if no bar has been selected yet; UpdateInfomation selects the first bar whenever
		// at least one menu row survives filtering.
		return	m_SelectSkillBar.Data;
	}

	/**
	* @brief     入力されたプラーナ数を取得する
	*/
	protected int GetInputCrystalCount()
	{
		// Current value of the crystal count input, which SelectBar_Set resets to 1 on every new
		// selection.
		return	m_CristalCountInput.NowCnt;
	}

	/**
	* @brief     制御オブジェクトIDをセット
	*/
    protected int Id
    {
        // Write-only; Create assigns m_Id directly rather than through this setter.
        set
        {
            m_Id = value;
        }
    }

    /**
	* @brief     生成処理
    * @param[in] 制御オブジェクトID
    * @retval    UiPanelControl
	*/
    public static WvWObjectConsoleWindow Create(int id)
    {
        // Instantiates the window prefab under the UI root; Unity runs Awake during instantiation,
        // before the id below is set.
        GameObject panel = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/WvW/WvWObjectConsoleWindow");
        var com = panel.GetComponent<WvWObjectConsoleWindow>();
        // Set before the first frame, so Start, which Unity runs later, loads the menu for this
        // id.
        com.m_Id = id;

        return com;
    }

    //! Awake
	protected override void Awake()
	{
		// The lists are created here, before Start, because UpdateInfomation and LoadPacket clear
		// and fill them.
		base.Awake();

		//! スキルバー初期化
		m_SkillBarList = new List<WvWObjectConsoleBar>();

		//! 勢力別情報リスト初期化
		m_ScoreInfoList = new List<ScoreInfo>();
				
		//! ヘルプ本開いているかチェック
		SetHelpBookElement();
	}

	/**
	* @brief  ヘルプ本セットと表示OFFCheck
	*/
	private void SetHelpBookElement()
	{
		//! World内でUI系はこの方法でHelpElementを管理する
		{
			// Looks up the invite entry registered for this window; a help book is attached only
			// when that entry exists and is enabled.
			ContentInviteElement? findData = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.WvWObjectConsoleWindow);
			if(findData.HasValue)
			{
				if(findData.Value.isEnable == true)
				{
					m_helpBookElement = GlobalResources.instance.helpBookData.find(findData.Value.help_book_id);
				}
			}
		}


		//! HelpBookElementがnullなら、ボタン非表示
		if(m_helpBookElement == null)
		{
			// With no help book the button is hidden; OnClickHelpBook also returns early on null,
			// so a click would do nothing.
			m_helpBookButton.SetActive(false);
		}
	}

	//! 削除
	private void Delete()
	{
		// Restores the global gameplay and main-UI flags before the window destroys itself; every
		// closing path in this class goes through here.
		SceneManager.invalidGamePlay = false;
		UIManager.MainUIVisible = true;
		GameObject.Destroy(gameObject);
	}

    /// <summary>
    /// Unity runs this as a coroutine; button labels and click routing are set only after the first
    /// data load completes.
    /// </summary>
    private IEnumerator Start()
	{
		yield return UpdateInfomation();

		// Each button's parent object gets a UiComponentControl whose panelControll points at this
		// window; OnClickTask later tells the buttons apart by GameObject name.
		m_OKButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_BackButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_helpBookButton.AddComponent<UiComponentControl>().panelControll = this;

		m_LeftTitleLabel.text	= StringTable.GetStringTable(StringTable.TableData.WVW_OBJECTCONSOLEWINDOW_TITLE_1);
		m_RightTitleLabel.text	= StringTable.GetStringTable(StringTable.TableData.WVW_OBJECTCONSOLEWINDOW_TITLE_2);
		m_OKButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.WVW_OBJECTCONSOLEWINDOW_BUTTON_DEFAULT);
		m_BackButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.MSG_BACK);

        m_HaveCristalNameLabel.text = StringTable.GetStringTable( StringTable.TableData.WVW_OBJECTCONSOLEWINDOW_MSG_06 ) + ":";
	}

	/**
	* @brief     情報の取得・ゲーム開始時に実行
	*/
	private IEnumerator UpdateInfomation()
	{
		// Menu rows for the controlled object, before any filtering; the two checks below remove
		// entries from this list.
		m_MenuList = GlobalResources.instance.wvwControlObjectMenuData.findMenuList( m_Id );

		//! 通信：プラナー、制御オブジェクトのメニュー情報
		yield return LoadPacket();

		// Filtering needs the scores and server time that LoadPacket just fetched, so these calls
		// must stay after that yield.
		SpecialSummonMenuEnableCheck();

		DefMdefMenuEnableCheck();

		// バーを破棄
		m_SkillBarScrollPanel.AllBarDestroy();

		// 一度クリア
		m_SkillBarList.Clear();

		//! ここからスキルバーを作っていく
		if( m_SkillBarList.Count == 0 && m_MenuList.Count != 0 )
		{
			// One bar is built per remaining menu row; idx indexes m_MenuList, so the list must
			// not change while bars are being created.
			m_SkillBarScrollPanel.CreateAndSetBar<WvWObjectConsoleBar>(
			// 生成時の処理
				(bar, idx) => {
					// This name is what OnClickTask matches in its "SkillBar" case.
					bar.gameObject.name = SKILL_BAR_NAME;
					
					if(m_MenuList[idx].isChargeMenu == true)
					{
						// Charge rows get the minutes since the last charge; a last charge at
						// 10:00 with server time 10:45 passes 45.
						TimeSpan span = m_NowTime - m_ObjectMenuInfo.info.charge_time;
						bar.SetParameter(m_MenuList[idx], m_ObjectMenuInfo, (int)span.TotalMinutes);
					}
					else if(m_MenuList[idx].isAddMHPMenu == true)
					{
						// Add-MHP rows get the cap of the occupation tier reached, from
						// GetSendCristalCount_AddMHP.
						int cnt = GetSendCristalCount_AddMHP(m_MenuList[idx]);
						bar.SetParameter(m_MenuList[idx], m_ObjectMenuInfo, cnt);
					}
					else
					{
						// All other rows get the player's crystal count as their third argument.
						bar.SetParameter( m_MenuList[idx], m_ObjectMenuInfo, m_MyCristal );
					}

					// Selecting the first bar fills the detail area and sets the input and OK
					// button, so the window does not open with nothing selected.
					if( idx == 0 ) {
						// 先頭を選択状態とする
						SelectBar_Set( bar );
					}
				},
			// バーが全て設定された後の処理
				( list ) => m_SkillBarList = list,
			// バー数
				m_MenuList.Count,
			// プレハブパス
				WvWObjectConsoleBar.ResPath,
			// 使用するWindow
				this
			);
			// Returns the scroll view to its start after the rebuild.
			m_SkillBarScrollPanel.ScrollReset(false);
		}

		
		//! スタック設定
		SetFocusObjList();
	}

	/**
	* @brief     通信 会話回避不可
	* @retval    IEnumerator
	*/
	protected virtual IEnumerator LoadPacket()
	{
		// The connect dialog stays up across all three requests and is removed at the end of this
		// method.
		CommonUtilBase.CreateConnectDialog();

		ChrStatResponsePacket _chrResPacket = null;

		// Waits for the character status exchange; the callback stores the response, whose
		// inHaveMoney becomes the crystal count.
		yield return NetManager.inst.ExchangePacket((ChrStatResponsePacket obj) =>
		{
			_chrResPacket = obj;
		}, new ChrStatRequestPacket());

		m_MyCristal = _chrResPacket.inHaveMoney;

		//! 所持Cristal情報の受け渡し
		yield return CommonApi.WvWObjectMenuInfoGetStart((arg) =>
		{
			// Menu state for the controlled object: charge time, occupation start, stocks, HP
			// values and per-force scores, used by the filters and by SelectBar_Set.
			m_ObjectMenuInfo = arg;
		});

        //！拠点メニュー情報
        m_HaveCristalNumLabel.text = m_MyCristal + "C";
		
		// Server time is used rather than device time for every elapsed-time check in this class.
		yield return CommonApi.GetServerTime((arg) =>
		{
			m_NowTime = arg;
		});

		//! 勢力別情報リスト初期化
		m_ScoreInfoList.Clear();

		//! 勢力ランク用情報（Rank順に並び変える)
		for(int i=0; i<m_ObjectMenuInfo.info.force_infoS.Length; i++)
		{
			// Rank starts at 1 and rises by one for each other force with a strictly higher total
			// score, so tied forces share a rank; scores 300, 200, 200 give ranks 1, 2, 2.
			int cnt = 1;

			for(int j=0; j<m_ObjectMenuInfo.info.force_infoS.Length; j++)
			{
				// Skips the force being ranked, matched by force number.
				if(m_ObjectMenuInfo.info.force_infoS[i].force_no == m_ObjectMenuInfo.info.force_infoS[j].force_no)
					continue;

				if(m_ObjectMenuInfo.info.force_infoS[i].total_score < m_ObjectMenuInfo.info.force_infoS[j].total_score)
					cnt++;
			}
			
			m_ScoreInfoList.Add( new ScoreInfo(m_ObjectMenuInfo.info.force_infoS[i], cnt) );
		}

		CommonUtilBase.DeleteConnectDialog();
	}

	//! 特殊召喚メニューの表示判定
	private void SpecialSummonMenuEnableCheck()
	{
		// rank stays 0 and myScore 0 if the player's team type matches no force in the list; rule
		// 3 below then never passes because it needs rank above 1.
		int				rank = 0;
		int				myScore = 0;
		int				topScore = 0;
		List<WvWControlObjectMenuElement> list = new List<WvWControlObjectMenuElement>();

		//! 自陣勢力のスコアと勢力Rank取得
		foreach(ScoreInfo res in m_ScoreInfoList)
		{
			// The player's force is found by casting the field player's team type to an int and
			// comparing it with force_no.
			if((int)PlayerController.inst.fieldPlayer.teamType == res.score.force_no)
			{
				rank = res.rank;
				myScore = res.score.total_score;
			}

			if(res.rank == 1)
			{
				// Every force ranked 1 holds the highest score, so ties still give the same
				// topScore.
				topScore = res.score.total_score;
			}
		}

		//! 不正な値なら1に補正
		myScore = myScore <= 0 ? 1 : myScore;

		//! 表示出来ないメニューをリストにおく
		foreach(WvWControlObjectMenuElement menu in m_MenuList)
		{
			//! 特殊召喚メニューでなければ抜ける
			if(menu.isSpSummonLv1Menu == false &&
				menu.isSpSummonLv2Menu == false &&
				menu.isSpSummonLv3Menu == false
				){
				// Rows that are not special-summon menus are kept as they are.
				continue;
			}

			// A summon row is shown only if its summon_rule is 1, 2 or 3 and that rule passes; any
			// other rule value hides it.
			bool isOK = false;
			//! 召喚条件なし
			if(menu.summon_rule == 1)
			{
				isOK = true;
			}
			//! 召喚条件が自陣勢力Rankの指定値のみ
			else if(menu.summon_rule == 2)
			{
				// Rule 2: shown only when the option is positive and equals the player's force
				// rank, so option 3 shows the row only to forces ranked third.
				if(menu.summon_rule_option > 0 && (rank == menu.summon_rule_option) )
				{
					isOK = true;
				}
			}
			//! 召喚条件トップ勢力スコアと比較し、自陣地勢力が一定数以下の場合
			else if(menu.summon_rule == 3)
			{
				// Rule 3: ratio of the top score to the own score, the own score having been
				// raised to at least 1; top 900 and own 400 give 2.25, so a force ranked 2 or
				// lower sees the row, while own 500 gives 1.8 and hides it.
				float fVal = topScore / (float)myScore;
				//! トップ以外 && ２倍以上
				if(rank > 1 && (fVal >= 2f))
				{
					isOK = true;
				}			
			}

			//! 召喚できないならリストに追加
			if(!isOK)
				list.Add(menu);
		}

		//! 表示できないものを削除
		foreach(WvWControlObjectMenuElement menu in list)
		{
			// Removal happens in a second loop because removing from m_MenuList while a foreach
			// enumerates it would throw.
			m_MenuList.Remove(menu);
		}
	}

	/// <summary>
	/// Hides the three defence-boost rows until the object has been held long enough; other rows
	/// are left alone.
	/// </summary>
	private void DefMdefMenuEnableCheck()
	{
		// Nothing is filtered when the menu info is null.
		if(m_ObjectMenuInfo != null)
		{
			// Minutes since occupation started, measured in server time.
			TimeSpan span = m_NowTime - m_ObjectMenuInfo.info.occupy_start_time;

			// Walks backwards so RemoveAt does not shift the rows still to be checked.
			for(int i=m_MenuList.Count -1; i>=0; --i )
			{
				//! DEFMDEFメニューで表示条件を達成してないなら、非表示にする
				if(
					m_MenuList[i].isAddDefMdefLv1Menu	||
					m_MenuList[i].isAddDefMdefLv2Menu	||
					m_MenuList[i].isAddDefMdefLv3Menu
				) {
					// Held for 25 minutes with a required 30 removes the row; at 30 minutes or
					// more it stays.
					if(span.TotalMinutes < m_MenuList[i].add_defmdef_occupy_time)
					{
						m_MenuList.RemoveAt(i);
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the add_max of the last add_info entry, in array order, whose occupy_time has been
	/// reached and whose add_max is positive; returns 0 if none qualifies or if the menu info or
	/// row is null.
	/// </summary>
	private int GetSendCristalCount_AddMHP(WvWControlObjectMenuElement data)
	{
		if(m_ObjectMenuInfo != null && data != null)
		{
			TimeSpan span = m_NowTime - m_ObjectMenuInfo.info.occupy_start_time;

			// With entries {0 min, 100} and {60 min, 200} and 45 minutes held, the second entry
			// fails and the first returns 100; at 60 minutes the result is 200.
			for(int i=data.add_info.Length -1; i >= 0; --i)
			{
				if( data.add_info[i].add_max <= 0 )
					continue;

				if(span.TotalMinutes >= data.add_info[i].occupy_time)
				{
					return data.add_info[i].add_max;
				}
			}
		}
		return 0;
	}

	public override void OnChildClick( GameObject component )
	{
		// Clicks are ignored while a previous click task is still running.
		if( m_IsClickDisable ) 
			return;

		StartCoroutine( OnClickTask( component ) );
	}

	/**
	* @brief     ボタンを押した時の処理
	* @param[in] component 押されたオブジェクト
	* @retval    IEnumerator
	*/
	private IEnumerator OnClickTask( GameObject component )
	{
		// Locked for the whole task, across every dialog and server call; the paths that call
		// Delete leave without unlocking since the window is destroyed.
		m_IsClickDisable = true;

		string name = component.name;
		bool update = false;
		
		{
			// Dispatch is by GameObject name: the button parents set up in Start, the bar name set
			// at creation, and the help button.
			switch( name )
			{
				case "BackButton":
					Delete();
					yield break;

				case "OKButton":
					// Any OK action, successful or not, triggers a full reload at the end unless
					// the window has closed.
					update	= true;

					// Dispatch by the selected row's type; types with no case here do nothing
					// apart from the reload.
					switch( (WvWControlObjectMenuElement.CONTROL_MENU_TYPE)m_SelectSkillBar.Data.type )
					{
						case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.TRANSPORT:
						{
							Vector3 oldPos = this.gameObject.transform.localPosition;

							Vector3 pos = oldPos;
							// The window is moved 5000 units along x while the child dialogs are
							// up and put back at oldPos afterwards; several OK branches repeat
							// this pattern.
							pos.x += 5000.0f;
							this.gameObject.transform.localPosition = pos;

							WvWTransportElement transElem = null;

							//! 移動可能先を取得する
							WvWObjectConsoleTransportWindow _transportWindow = WvWObjectConsoleTransportWindow.Create
							(
								// 決定時の処理
								( res ) => transElem = res
							);

							//! 終わるまで待機
							while(_transportWindow != null)
							{
								// The transport window reference compares equal to null once Unity
								// destroys it, which ends the wait; transElem stays null if
								// nothing was chosen.
								yield return null;

							}

							
							//! 転送先データがnullならそのまま戻る
							if(transElem != null)
							{
								//! 選択した移動先のフィールド名を取得する（ローカライズから取得)
								FieldElement field = GlobalResources.instance.fieldData.find( transElem.trans_field );

								bool isYes = false;
								// The callback sets isYes when the dialog closes; the dialog is
								// made modal before its text is filled in.
								var _confirmationDialog = YesNoWindowWithFrame.Create( ( res ) => isYes = res );
								_confirmationDialog.SetModal();

								//! プラナー内容
								string dispCristalStr = StringTable.GetStringTable(StringTable.TableData.WVW_OBJECTCONSOLEWINDOW_CONFIRM_MSG_03) + ": " + transElem.cost +"C";
								
								//! 足りなければ赤色に設定
								if(transElem.cost > m_MyCristal)
								{
									// The cost gets color markup only when it exceeds the crystals
									// held at load time; the player can still confirm.
									dispCristalStr = StringTable.GetStringTable(StringTable.TableData.WVW_OBJECTCONSOLEWINDOW_CONFIRM_MSG_03) + ": [FF0000]" + transElem.cost +"[FFFFFF]C";
								}


								_confirmationDialog.SetMsgLabel(
									StringTable.GetStringTable( StringTable.TableData.WVW_OBJECTCONSOLEWINDOW__CONFIRM_TITLE ),
									string.Format(StringTable.GetStringTable( StringTable.TableData.WVW_OBJECTCONSOLEWINDOW_CONFIRM_MSG_02 ),
									field.field_jname),
									dispCristalStr,
									"" );

								_confirmationDialog.SetButtonLabel(
									StringTable.GetStringTable( StringTable.TableData.WVW_OBJECTCONSOLEWINDOW_CONFIRM_OK ),
									StringTable.GetStringTable( StringTable.TableData.MSG_CANCEL ) );

								// Loops until Unity destroys the dialog object.
								while( _confirmationDialog )
								{
									yield return null;
								}

								if( isYes )
								{
									//! 制御オブジェクト上の処理
									ServerApiResult result = ServerApiResult._DATA_NOT_FOUND;
									// result starts as _DATA_NOT_FOUND, so if the callback never
									// sets it the request counts as failed.
									yield return CommonApi.WvWTransportFieldStart((arg) =>
									{	
										result = arg;
									}, transElem.trans_field);

									//! 成功したらウィンドウを閉じる
									if( result == ServerApiResult.GAMEAPIRESULT_OK )
									{
										Delete();
										yield break;
									}

									// The failure message depends on whether the crystals were
									// short, using the count fetched at load time.
									if( transElem.cost > m_MyCristal )
									{
										//! プラーナ不足
										yield return CommonApiBase.MessageBoxStart( StringTable.GetStringTable( StringTable.TableData.WVW_OBJECTCONSOLEWINDOW_WARNING_01 ), true );
									}
									else
									{
										//! 通信エラーが発生しました。
										yield return CommonApiBase.MessageBoxStart( StringTable.SystemUI1, true );
									}
								}
							}

							//！ ウィンドウを再表示
							this.gameObject.transform.localPosition = oldPos;
							break;
						}

						case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.CHARGE:
						{
							Vector3 oldPos = this.gameObject.transform.localPosition;

							Vector3 pos = oldPos;
							pos.x += 5000.0f;
							this.gameObject.transform.localPosition = pos;

							WvWChargeResponsePacket res = null;
							// Charging runs with no confirmation dialog; on success the message
							// reports the crystals gained from get_crystal, otherwise the generic
							// communication-error text is shown.
							yield return CommonApi.WvWChargeStart((arg) =>
							{
								res = arg;
							}, m_SelectSkillBar.Data.object_control_id);

							if(res.result == ServerApiResult.GAMEAPIRESULT_OK)
							{
								yield return CommonApiBase.MessageBoxStart
								(
									() =>
									{
									} ,
									m_SelectSkillBar.NameLabel.text,
									string.Format(
									StringTable.GetStringTable( StringTable.TableData.WVW_OBJECTCONSOLEWINDOW_MSG_03 ),
									m_SelectSkillBar.NameLabel.text,
                                    res.get_crystal + "C"),
									true
								);
							}
							else
							{
								//! 通信エラーが発生しました。
								yield return CommonApiBase.MessageBoxStart( StringTable.SystemUI1, true );
							}

							//! 操作を有効にする
							this.gameObject.transform.localPosition = oldPos;

							break;
						}

						case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.PASS_FIELD:
						{
							// Passing the field needs no position shift or confirmation; success
							// closes the window, any other result shows the generic error.
							ServerApiResult response = ServerApiResult._DATA_NOT_FOUND;
							
							yield return CommonApi.WvWPassFieldStart((arg) =>
							{
								response = arg;
							});

							if(response == ServerApiResult.GAMEAPIRESULT_OK)
							{
								Delete();
								yield break;
							}

							//! 通信エラーが発生しました。
							yield return CommonApiBase.MessageBoxStart( StringTable.SystemUI1, true );
							break;
						}

						case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV1:
						case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV2:
						case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV3:
						{
							Vector3 oldPos = this.gameObject.transform.localPosition;

							Vector3 pos = oldPos;
							pos.x += 5000.0f;
							this.gameObject.transform.localPosition = pos;

							bool _isUse = false;
							// The confirmation shows the selected row and the current input count,
							// and that same count is sent to the server afterwards.
							var _confirmWindow = WvWObjectConsoleConfirmWindow.Create( ( result ) => _isUse = result, m_SelectSkillBar.Data, m_CristalCountInput.NowCnt );

							// 確認ウィンドウが閉じるまで待機
							while( _confirmWindow != null ) yield return null;
							if( _isUse )
							{
								ServerApiResult res = ServerApiResult._DATA_NOT_FOUND;
								// The API level is chosen by the row's flags, not by the case
								// label; if no flag is set, res stays _DATA_NOT_FOUND and the
								// generic error is shown.
								if(m_SelectSkillBar.Data.isAddDefMdefLv1Menu)
								{
									yield return CommonApi.WvWObjectAddDefMdefLv1Start((arg) =>
									{
										res = arg;
									}, m_SelectSkillBar.Data.object_control_id,  m_CristalCountInput.NowCnt);
								}
								else if(m_SelectSkillBar.Data.isAddDefMdefLv2Menu)
								{
									yield return CommonApi.WvWObjectAddDefMdefLv2Start((arg) =>
									{
										res = arg;
									}, m_SelectSkillBar.Data.object_control_id,  m_CristalCountInput.NowCnt);
								}
								else if(m_SelectSkillBar.Data.isAddDefMdefLv3Menu)
								{
									yield return CommonApi.WvWObjectAddDefMdefLv3Start((arg) =>
									{
										res = arg;
									}, m_SelectSkillBar.Data.object_control_id,  m_CristalCountInput.NowCnt);
								}

								// Success and the two guild check failures each get their own
								// text; every other result falls through to the generic error.
								if(res == ServerApiResult.GAMEAPIRESULT_OK)
								{
									yield return CommonApiBase.MessageBoxStart
									(
										() =>
										{
										} ,
										m_SelectSkillBar.NameLabel.text,
										string.Format(
										StringTable.GetStringTable( StringTable.TableData.WVW_OBJECTCONSOLEWINDOW_MSG_04 ),
										m_SelectSkillBar.NameLabel.text),
										true
									);

								}
								else if(res == ServerApiResult._GUILD_TEAM_FP_CHECK_NG)
								{
									yield return CommonApiBase.MessageBoxStart
										(
											() =>
											{
											} ,
											m_SelectSkillBar.NameLabel.text,
											StringTable.GetStringTable( StringTable.TableData.WVW_OBJECTCONSOLEWINDOW_WARNING_02_1 ),
											true
										);
								}
								else if(res == ServerApiResult._GUILD_RANK_CHECK_NG)
								{
									yield return CommonApiBase.MessageBoxStart
										(
											() =>
											{
											} ,
											m_SelectSkillBar.NameLabel.text,
											StringTable.GetStringTable( StringTable.TableData.WVW_OBJECTCONSOLEWINDOW_WARNING_02_2 ),
											true
										);
								}
								else
								{
									yield return CommonApiBase.MessageBoxStart( StringTable.SystemUI1, true );
								}

								//! 操作を有効にする
								this.gameObject.transform.localPosition = oldPos;
							}
							else
							{
								//! 操作を有効にする
								this.gameObject.transform.localPosition = oldPos;
							}

							break;
						}

						case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_MHP:
						{
							Vector3 oldPos = this.gameObject.transform.localPosition;

							Vector3 pos = oldPos;
							pos.x += 5000.0f;
							this.gameObject.transform.localPosition = pos;

							bool _isUse = false;
							// Same confirmation flow as the defence boost, with a single add-MHP
							// request carrying the input count.
							var _confirmWindow = WvWObjectConsoleConfirmWindow.Create( ( result ) => _isUse = result, m_SelectSkillBar.Data, m_CristalCountInput.NowCnt );

							// 確認ウィンドウが閉じるまで待機
							while( _confirmWindow != null ) yield return null;
							if( _isUse )
							{
								ServerApiResult res = ServerApiResult._DATA_NOT_FOUND;
								yield return CommonApi.WvWObjectAddMhpStart((arg) =>
								{
									res = arg;
								}, m_SelectSkillBar.Data.object_control_id,  m_CristalCountInput.NowCnt);

								if(res == ServerApiResult.GAMEAPIRESULT_OK)
								{
									yield return CommonApiBase.MessageBoxStart
									(
										() =>
										{
										} ,
										m_SelectSkillBar.NameLabel.text,
										string.Format(
										StringTable.GetStringTable( StringTable.TableData.WVW_OBJECTCONSOLEWINDOW_MSG_04 ),
										m_SelectSkillBar.NameLabel.text),
										true
									);

								}
								else if(res == ServerApiResult._GUILD_TEAM_FP_CHECK_NG)
								{
									yield return CommonApiBase.MessageBoxStart
										(
											() =>
											{
											} ,
											m_SelectSkillBar.NameLabel.text,
											StringTable.GetStringTable( StringTable.TableData.WVW_OBJECTCONSOLEWINDOW_WARNING_02_1 ),
											true
										);
								}
								else if(res == ServerApiResult._GUILD_RANK_CHECK_NG)
								{
									yield return CommonApiBase.MessageBoxStart
										(
											() =>
											{
											} ,
											m_SelectSkillBar.NameLabel.text,
											StringTable.GetStringTable( StringTable.TableData.WVW_OBJECTCONSOLEWINDOW_WARNING_02_2 ),
											true
										);
								}
								else
								{
									yield return CommonApiBase.MessageBoxStart( StringTable.SystemUI1, true );
								}

								//! 操作を有効にする
								this.gameObject.transform.localPosition = oldPos;
							}
							else
							{
								//! 操作を有効にする
								this.gameObject.transform.localPosition = oldPos;
							}

							break;
						}

						case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.CLEANING:
						{
							Vector3 oldPos = this.gameObject.transform.localPosition;

							Vector3 pos = oldPos;
							pos.x += 5000.0f;
							this.gameObject.transform.localPosition = pos;

							bool _isUse = false;
							// Cleaning is the only action that opens its confirmation through the
							// virtual factory, so a subclass can change this dialog alone.
							var _confirmWindow = CreateWvWObjectConsoleConfirmWindow( ( result ) => _isUse = result );

							// 確認ウィンドウが閉じるまで待機
							while( _confirmWindow != null ) yield return null;
							if( _isUse )
							{
								ServerApiResult res = ServerApiResult._DATA_NOT_FOUND;
								
								yield return CommonApi.WvWObjectHealStart((arg) =>
								{
									res = arg;
								}, m_SelectSkillBar.Data.object_control_id, m_CristalCountInput.NowCnt);

								if(res == ServerApiResult.GAMEAPIRESULT_OK)
								{
									yield return CommonApiBase.MessageBoxStart
									(
										() =>
										{
										} ,
										m_SelectSkillBar.NameLabel.text,
										string.Format(
										StringTable.GetStringTable( StringTable.TableData.WVW_OBJECTCONSOLEWINDOW_MSG_04 ),
										m_SelectSkillBar.NameLabel.text),
										true
									);
								}
								else if(res == ServerApiResult._LIMITED_MAX)
								{
									// _LIMITED_MAX gets its own message; all other failures show
									// the generic text.
									yield return CommonApiBase.MessageBoxStart( StringTable.GetStringTable( StringTable.TableData.WVW_OBJECTCONSOLEWINDOW_MSG_02_1 ), true );
								}
								else
								{
									yield return CommonApiBase.MessageBoxStart( StringTable.SystemUI1, true );
								}

								//! 操作を有効にする
								this.gameObject.transform.localPosition = oldPos;
							}
							else
							{
								//! 操作を有効にする
								this.gameObject.transform.localPosition = oldPos;
							}
							break;
						}
						case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV1:
						case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV2:
						case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV3:
						{
							Vector3 oldPos = this.gameObject.transform.localPosition;

							Vector3 pos = oldPos;
							pos.x += 5000.0f;
							this.gameObject.transform.localPosition = pos;

							bool _isUse = false;
							var _confirmWindow = WvWObjectConsoleConfirmWindow.Create( ( result ) => _isUse = result, m_SelectSkillBar.Data, m_CristalCountInput.NowCnt );

							// 確認ウィンドウが閉じるまで待機
							while( _confirmWindow != null ) yield return null;
							if( _isUse )
							{
								ServerApiResult res = ServerApiResult._DATA_NOT_FOUND;
								// As with the defence boost, the level comes from the row's flags;
								// there is no FP check branch here, so that result shows the
								// generic error.
								if(m_SelectSkillBar.Data.isSpSummonLv1Menu)
								{
									yield return CommonApi.WvWSpecialSummonLv1Start((arg) =>
									{
										res = arg;
									}, m_SelectSkillBar.Data.object_control_id,  m_CristalCountInput.NowCnt);
								}
								else if(m_SelectSkillBar.Data.isSpSummonLv2Menu)
								{
									yield return CommonApi.WvWSpecialSummonLv2Start((arg) =>
									{
										res = arg;
									}, m_SelectSkillBar.Data.object_control_id,  m_CristalCountInput.NowCnt);
								}
								else if(m_SelectSkillBar.Data.isSpSummonLv3Menu)
								{
									yield return CommonApi.WvWSpecialSummonLv3Start((arg) =>
									{
										res = arg;
									}, m_SelectSkillBar.Data.object_control_id,  m_CristalCountInput.NowCnt);
								}

								if(res == ServerApiResult.GAMEAPIRESULT_OK)
								{
									yield return CommonApiBase.MessageBoxStart
									(
										() =>
										{
										} ,
										m_SelectSkillBar.NameLabel.text,
										string.Format(
										StringTable.GetStringTable( StringTable.TableData.WVW_OBJECTCONSOLEWINDOW_MSG_04 ),
										m_SelectSkillBar.NameLabel.text),
										true
									);

								}
								else if(res == ServerApiResult._GUILD_RANK_CHECK_NG)
								{
									yield return CommonApiBase.MessageBoxStart
										(
											() =>
											{
											} ,
											m_SelectSkillBar.NameLabel.text,
											StringTable.GetStringTable( StringTable.TableData.WVW_OBJECTCONSOLEWINDOW_WARNING_02_2 ),
											true
										);
								}
								else
								{
									yield return CommonApiBase.MessageBoxStart( StringTable.SystemUI1, true );
								}

								//! 操作を有効にする
								this.gameObject.transform.localPosition = oldPos;
							}
							else
							{
								//! 操作を有効にする
								this.gameObject.transform.localPosition = oldPos;
							}

							break;
						}

						case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.WVW_MOVE_MOVE:
						{
							WvWMoveResponsePacket wvw_move_response = null;
							// Sends the row's WvWMoveId; on success the player is placed at the
							// returned position with only the yaw set, then the window closes.
							yield return CommonApi.WvWMoveStart
								(
									(response) =>
									{
										wvw_move_response = response;

									}, 
									m_SelectSkillBar.Data.WvWMoveId
								);

							if( wvw_move_response.Result == ServerApiResult.GAMEAPIRESULT_OK)
							{
								PlayerController.inst.transform.position  = wvw_move_response.Position;
								PlayerController.inst.transform.eulerAngles  = new Vector3(0f, wvw_move_response.RotY, 0f);
								Delete();
								yield break;
							}

							//! 通信エラーが発生しました。
							yield return CommonApiBase.MessageBoxStart( StringTable.SystemUI1, true );

							break;
						}
						
						default:
							break;
					}
				break;

				case "SkillBar":
				{
					// The null check skips any object named like a bar that has no bar component.
					WvWObjectConsoleBar bar = component.GetComponent<WvWObjectConsoleBar>();
					if( bar != null )
					{
						SelectBar_Set( bar );
						// After a selection the cursor jumps to the input or the OK button.
						CheckFocusMove();
					}
					break;
				}

				case "HelpBookButton":
					OnClickHelpBook();
					break;
			}
		}
		
		//! 通信後スキルバーを再構築する
		if(update == true)
		{
			// The reload refetches all data and rebuilds the bars, which resets the selection to
			// the first row.
			yield return UpdateInfomation();
		}

		// Unlocks only after the reload finishes, so clicks during the reload are still ignored.
		m_IsClickDisable = false;
	}

	public override void OnBackKey()
	{
		// The back key uses the same lock as clicks, so it cannot close the window during a server
		// call.
		if( m_IsClickDisable ) 
			return;

		Delete();
	}


	private void OnClickHelpBook()
	{
		if(m_helpBookElement == null)
		{
			return;
		}

		// The window is hidden while the help content is open and shown again from the close
		// callback, whatever its result.
		gameObject.SetActive(false);

		//! HelpContentExecを生成	
		HelpContentExec exec = HelpContentExec.Create
		(
			//! Closeイベント
			( bool res ) =>
			{
				gameObject.SetActive(true);
			},

			
			//! HelpBookのXXXXElement型データ
			m_helpBookElement
		);
	}
	

	/**
	 * @brief     スキルバーを選択したときの処理
 	 * @param[in] WvWObjectConsoleBar バー
	 * @return    なし
	 */
	private void SelectBar_Set( WvWObjectConsoleBar bar )
	{
		// Reselecting the same bar does nothing, so the input count is not reset.
		if( m_SelectSkillBar == bar ) 
			return;

		if( m_SelectSkillBar != null ) {

			// 元々選択していたバーをノーマルの色にする
			m_SelectSkillBar.ChangeNormalColor();
		}

		// 選択したバーを選択時の色に変える
		m_SelectSkillBar = bar;
		// The highlight moves from the old bar to the new one.
		m_SelectSkillBar.ChangeSelectColor();
		
		//! 選択されたバーのアイコン
		m_BarNameLabel.text = m_SelectSkillBar.NameLabel.text;
		m_BarPriceLabel.text = m_SelectSkillBar.PriceLabel.text;

		//! 説明パネルに説明文を入る
		m_DescPanel.DescText = m_SelectSkillBar.Data.skill_explain;

		//! 選択されたバーのアイコン
		AtlasResources.inst.SetSkillSpriteAtlas(m_BarIconSprite, m_SelectSkillBar.Data.icon_name);

        // プラーナ選択数は1で固定
		m_CristalCountInput.NowCnt = 1;

		// OK starts enabled on each selection; only the type checks below may disable it.
		OKButton_SetEnable(true);


        //! ボタン初期化
        m_OKButtonLabel.text	= StringTable.GetStringTable( StringTable.TableData.WVW_OBJECTCONSOLEWINDOW_BUTTON_DEFAULT);

		//! 選択されたバーが特殊召喚・清掃なら
		if( (WvWControlObjectMenuElement.CONTROL_MENU_TYPE)m_SelectSkillBar.Data.type == WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV1
			|| (WvWControlObjectMenuElement.CONTROL_MENU_TYPE)m_SelectSkillBar.Data.type == WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV2
			|| (WvWControlObjectMenuElement.CONTROL_MENU_TYPE)m_SelectSkillBar.Data.type == WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV3
			|| (WvWControlObjectMenuElement.CONTROL_MENU_TYPE)m_SelectSkillBar.Data.type == WvWControlObjectMenuElement.CONTROL_MENU_TYPE.CLEANING
        ){
            //! ボタン文言
            m_OKButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.WVW_OBJECTCONSOLEWINDOW_BUTTON_03 );
        }

        //! 通行
		if( (WvWControlObjectMenuElement.CONTROL_MENU_TYPE)m_SelectSkillBar.Data.type == WvWControlObjectMenuElement.CONTROL_MENU_TYPE.PASS_FIELD)
		{
			//! 移動の文言
			m_OKButtonLabel.text =	StringTable.GetStringTable( StringTable.TableData.WVW_OBJECTCONSOLEWINDOW_BUTTON_02 );
		}

		//! 移動
		if( (WvWControlObjectMenuElement.CONTROL_MENU_TYPE)m_SelectSkillBar.Data.type == WvWControlObjectMenuElement.CONTROL_MENU_TYPE.WVW_MOVE_MOVE)
		{
			//! 移動の文言
			m_OKButtonLabel.text =	StringTable.GetStringTable( StringTable.TableData.WVW_OBJECTCONSOLEWINDOW_BUTTON_02 );
		}

		// Per-type setup of the count input; each cap is the smaller of the crystals held and what
		// the target still needs, floored at 0, and a cap of 0 disables OK.
		switch( (WvWControlObjectMenuElement.CONTROL_MENU_TYPE)m_SelectSkillBar.Data.type )
		{
			//! チャージ
			case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.CHARGE:
			{
				m_CristalCountInput.gameObject.SetActive(false);

				TimeSpan span = m_NowTime - m_ObjectMenuInfo.info.charge_time;
				// Minutes left until the next charge; interval 60 with 45 elapsed gives 15, so OK
				// stays disabled until this reaches 0.
				int time = m_SelectSkillBar.Data.charge_interval - (int)span.TotalMinutes;

				if(time > 0)
				{
					OKButton_SetEnable(false);
				}
				break;
			}

			//! 特殊召喚１制御
			case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV1:
			{
				// Crystals still needed for the level 1 summon stock; need 50 and stock 35 give
				// 15, and with 10 crystals held the cap is 10.
				int value = m_SelectSkillBar.Data.summon_need_cost - m_ObjectMenuInfo.info.lv1_summon_crystal_stock;

				if(value < 0)
					value = 0;
				
				m_CristalCountInput.gameObject.SetActive(true);
				
				m_CristalCountInput.MinCnt = 1;
				m_CristalCountInput.MaxCnt = Mathf.Min(m_MyCristal, value);

				if(m_CristalCountInput.MaxCnt <= 0)
				{
					OKButton_SetEnable(false);
				}
				break;
			}

			//! 特殊召喚２制御
			case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV2:
			{
				int value = m_SelectSkillBar.Data.summon_need_cost - m_ObjectMenuInfo.info.lv2_summon_crystal_stock;

				if(value < 0)
					value = 0;
				
				m_CristalCountInput.gameObject.SetActive(true);

				m_CristalCountInput.MinCnt = 1;
				m_CristalCountInput.MaxCnt = Mathf.Min(m_MyCristal, value);

				if(m_CristalCountInput.MaxCnt <= 0)
				{
					OKButton_SetEnable(false);
				}
				break;
			}

			//! 特殊召喚3制御
			case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV3:
			{
				int value = m_SelectSkillBar.Data.summon_need_cost - m_ObjectMenuInfo.info.lv3_summon_crystal_stock;

				if(value < 0)
					value = 0;
				
				m_CristalCountInput.gameObject.SetActive(true);

				m_CristalCountInput.MinCnt = 1;
				m_CristalCountInput.MaxCnt = Mathf.Min(m_MyCristal, value);

				if(m_CristalCountInput.MaxCnt <= 0)
				{
					OKButton_SetEnable(false);
				}
				break;
			}

			//! 清掃
			case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.CLEANING:
			{
				// Cleaning can use at most the missing HP; mhp 1000 and hp 940 allow up to 60
				// crystals.
				int mhp = m_ObjectMenuInfo.info.mhp - m_ObjectMenuInfo.info.hp;

				if(mhp < 0)
					mhp = 0;
				
				m_CristalCountInput.gameObject.SetActive(true);

				m_CristalCountInput.MinCnt = 1;
				m_CristalCountInput.MaxCnt = Mathf.Min(m_MyCristal, mhp);

				if(m_CristalCountInput.MaxCnt <= 0)
				{
					OKButton_SetEnable(false);
				}
				break;
			}

			//! 限界値を上げる
			case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_MHP:
			{
				m_CristalCountInput.gameObject.SetActive(true);

				m_CristalCountInput.MinCnt = 1;
				int val = m_MyCristal;

				
				// Room left below the current occupation tier's cap; cap 100 with 70 already added
				// allows 30.
				val = GetSendCristalCount_AddMHP(m_SelectSkillBar.Data) - m_ObjectMenuInfo.info.add_mhp;

				if(val < 0)
					val = 0;

				//!　限界値を満たすプラーナ数
				m_CristalCountInput.MaxCnt = Mathf.Min(m_MyCristal, val);

				if(m_CristalCountInput.MaxCnt <= 0)
				{
					OKButton_SetEnable(false);
				}
				break;
			}

			//! DEFMDEFv1
			case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV1:
			{
				// Same cap rule as the summons, using the level 1 defence stock.
				int value = m_SelectSkillBar.Data.add_defmdef_need_cost - m_ObjectMenuInfo.info.lv1_add_defmdef_stock;

				if(value < 0)
					value = 0;
				
				m_CristalCountInput.gameObject.SetActive(true);

				m_CristalCountInput.MinCnt = 1;
				m_CristalCountInput.MaxCnt = Mathf.Min(m_MyCristal, value);

				if(m_CristalCountInput.MaxCnt <= 0)
				{
					OKButton_SetEnable(false);
				}
				break;
			}

			//! DEFMDEFv2
			case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV2:
			{
				int value = m_SelectSkillBar.Data.add_defmdef_need_cost - m_ObjectMenuInfo.info.lv2_add_defmdef_stock;

				if(value < 0)
					value = 0;
				
				m_CristalCountInput.gameObject.SetActive(true);

				m_CristalCountInput.MinCnt = 1;
				m_CristalCountInput.MaxCnt = Mathf.Min(m_MyCristal, value);

				if(m_CristalCountInput.MaxCnt <= 0)
				{
					OKButton_SetEnable(false);
				}
				break;
			}

			//! DEFMDEFv3
			case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV3:
				// This section has no braces, so its local lives in the switch block's scope, and
				// C# forbids reusing the name value declared in the nested blocks above.
				int value1 = m_SelectSkillBar.Data.add_defmdef_need_cost - m_ObjectMenuInfo.info.lv3_add_defmdef_stock;
				if(value1 < 0)
					value1 = 0;
				
				m_CristalCountInput.gameObject.SetActive(true);

				m_CristalCountInput.MinCnt = 1;
				m_CristalCountInput.MaxCnt = Mathf.Min(m_MyCristal, value1);

				if(m_CristalCountInput.MaxCnt <= 0)
				{
					OKButton_SetEnable(false);
				}
				break;

			//! その他
			default:
				// Other types hide the count input.
				m_CristalCountInput.gameObject.SetActive(false);

				break;
		}
	}

	/**
	 * @brief     スキル習得ボタンが有効か
 	 * @param[in] bool	trueなら有効
	 */
	private void OKButton_SetEnable(bool enable)
	{
		//! 有効にする
		if(enable)
		{
			// Enabling restores the collider so clicks register again, and sets label and sprite
			// to white.
			m_OKButtonCol.enabled = true;
			m_OKButtonLabel.color = Color.white;
			m_OKButtonSprite.color = Color.white;
		}
		//! 無効にする
		else
		{
			// Disabling turns off the collider so the button cannot be clicked; the grey tint is
			// only visual.
			m_OKButtonCol.enabled = false;
			m_OKButtonLabel.color = new Color32(121,121,121,255);	//!(121,121,121)
			m_OKButtonSprite.color = new Color32(121,121,121,255);	//!(121,121,121)
		}
	}

	/**
	 * @brief     スデイックデータセット
 	 *　カウントインプッのボタン4つ、数字、戻る、OKボタン、スキルバーは遷移可能とする
	 */
	private void SetFocusObjList()
	{
		//! 戻る、OKボタン、スキルバー
		var _focusObjs = new List<GameObject>();
		
		// スキルバー
		foreach( var bar in m_SkillBarList )
		{
			// Focus order is bars first, then back, the description panel's objects, the count
			// input's controls and OK.
			_focusObjs.Add( bar.gameObject );
		}

		//! 戻る
		_focusObjs.Add(m_BackButtonLabel.transform.parent.gameObject);

		_focusObjs.AddRange( m_DescPanel.GetFocusObjList() );

		//! ヘルプボタンは含まない
        _focusObjs.AddRange( m_CristalCountInput.GetFocusObjList() );
		
		//! OK
		_focusObjs.Add(m_OKButtonLabel.transform.parent.gameObject);

		// A new focus component in cursor mode is created on every rebuild, attached to this
		// window.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( _focusObjs.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject );
	}

	/**
	 * @brief     ステイックデータセット
	 */
	private void CheckFocusMove()
	{
		//!　プラナー加算・・・プラナーボタンへのステイック
		if(m_CristalCountInput.gameObject.activeSelf == true && m_CristalCountInput.isEnableUpArrow == true)
		{
			// Prefers the input's up arrow when the input is shown and can still increase;
			// otherwise OK if enabled; otherwise focus stays where it was.
			m_FocusCom.selectedObject = m_CristalCountInput.UpArrowObj;
		}
		else if(m_OKButtonCol.enabled == true)
		{
			//! ok
			m_FocusCom.selectedObject = m_OKButtonCol.gameObject;
		}
	}

	/**
	* @brief     権限委譲メソッド
	*            立て看板の場合表示ダイアログを変更したいので権限委譲してます
	* @retval    WvWObjectConsoleConfirmWindow
	*/
	protected virtual WvWObjectConsoleConfirmWindow CreateWvWObjectConsoleConfirmWindow(
		// メッセージ表示中にユーザーが[使用]を選択したらtrue 
		Action<bool> result )
	{
		// Default confirmation, built from the selected row and the current input count.
		return WvWObjectConsoleConfirmWindow.Create( result, m_SelectSkillBar.Data, m_CristalCountInput.NowCnt );
	}

	/**
	* @brief     勢力別スコア情報
	*/
	private class ScoreInfo
	{
		/// <summary>
		/// Force data paired with the rank computed in LoadPacket, where tied scores share a rank.
		/// </summary>
		public WvWForceInfo	score;
		public int rank;

		public ScoreInfo(WvWForceInfo score, int rank)
		{
			this.score = score;
			this.rank = rank;
		}
	}
}
