/*
 * Lists every guild guardian as a selectable bar and, for the selected one, shows each required
 * item with delivered against required counts. Start first works out whether the player is the
 * guild leader or a sub-leader, then ReloadInfo loads guardian, delivery and cage counts into
 * fields that SelectBar_Set reads. From those, SelectBar_Set decides whether the OK button employs
 * the guardian or opens the delivery window. After either action, ClickOkButton reloads the data
 * and re-applies the current selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildGuardianEmployWindow : UiPanelControl
{
	[SerializeField]
	UILabel m_LeftTitleLabel;
	[SerializeField]
	UILabel m_RightTitleLabel;
	[SerializeField]
	UILabel m_LeftDescLabel;
	[SerializeField]
	UILabel m_RightDescLabel;
	[SerializeField]
	UILabel m_CloseButtonLabel;
	[SerializeField]
	UILabel m_OKButtonLabel;
	[SerializeField]
	ScrollBarPanel m_BarScrollPanel;
	[SerializeField]
	ItemDescPanel m_ItemDescPanel;
	[SerializeField]
	UISprite m_OKButtonSprite;
	[SerializeField]
	BoxCollider m_OKButtonCol;
	/// <summary>
	/// Filled by the CreateAndSetBar callback in Start, which builds bars only while this list is
	/// still empty.
	/// </summary>
	List<GuildGuardianMobBar> m_BarList;
	GuildGuardianMobBar m_SelectBar;
	bool m_IsClickDisable;
	/// <summary>
	/// Delivery records for all guardians, replaced on each ReloadInfo; SelectBar_Set keeps only
	/// those whose guardian matches the selected bar's id.
	/// </summary>
	GuardianDeliveData[] m_GuardianDeliveData;
	bool m_EmployEnable;
	bool m_EmployUseFlag;
	/// <summary>
	/// True when any guardian from ReloadInfo has a taking_state other than TAKING_STATE_EMPTY;
	/// when false the employ message adds an appointment notice.
	/// </summary>
	bool m_IsAppointGuardian;
	/// <summary>
	/// Employing is allowed only while m_CageNum, the default cage count plus a cage facility's
	/// value, exceeds m_GuardianNum, the number of guardians held.
	/// </summary>
	int m_CageNum;
	int m_GuardianNum;
	UIFocusableComponent m_FocusCom;

	const int TAKING_STATE_EMPTY = 0;
	const int FACILITY_TYPE_CAGE = 6;

	public static GuildGuardianEmployWindow Create()
	{
		GameObject window_obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildGuardianEmployWindow");
		return window_obj.GetComponent<GuildGuardianEmployWindow>();
	}

	protected override void Awake()
	{
		base.Awake();
		
		m_BarList = new List<GuildGuardianMobBar>();
		
		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUARDIAN_EMPLOY);
		m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUARDIAN_EMPLOY_REQUIRED_TITLE);
		m_LeftDescLabel.text = StringTable.GetStringTable(StringTable.TableData.GUARDIAN_EMPLOY_SELECT_DESC);
		m_RightDescLabel.text = StringTable.GetStringTable(StringTable.TableData.GUARDIAN_EMPLOY_REQUIRED_DESC);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUARDIAN_DELIVER);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CLOSE);
		
		// 選択ボタンを押下不可
		m_OKButtonCol.enabled = false;
		m_IsClickDisable = true;
	}

	void Delete()
	{
		// リストにあるオブジェクトを全部破棄
		m_BarScrollPanel.AllBarDestroy();

		Destroy(this.gameObject);
	}

	IEnumerator Start()
	{
		// 接続ダイアログを表示する
		CommonUtilBase.CreateConnectDialog();

		// リーダーかサブリーダーなら雇用できる
		m_EmployUseFlag = false;
		// Only the leader, or a member whose sub_leader_flg is 1, sets m_EmployUseFlag; for anyone
		// else the employ button stays grey.
		yield return CommonApi.GetGuildInfoStart((guildInfo, members) => {
			var playerNo = PlayerController.inst.fieldPlayer.playerNo;
			if(guildInfo.leader_no == playerNo){
				m_EmployUseFlag = true;
			}else if(System.Array.Find(members, member => member.charactor_no == playerNo).sub_leader_flg == 1){
				m_EmployUseFlag = true;
			}
		}, 0, true);

		// 接続完了
		CommonUtilBase.DeleteConnectDialog();

		// ガードン情報のリロード
		yield return ReloadInfo();

		// ReloadInfo has to finish first, because selecting bar 0 inside this callback reads the
		// delivery records and cage counts.
		if(m_BarList.Count == 0){
			m_BarScrollPanel.CreateAndSetBar<GuildGuardianMobBar>((bar, idx) => {
				bar.name = "Bar";
				bar.SetParameter(GlobalResources.instance.guildGuardianData.elements[idx]);
				if(idx == 0){
					SelectBar_Set(bar);
				}
			}, (list) => m_BarList = list, GlobalResources.instance.guildGuardianData.elements.Length, GuildGuardianMobBar.ResPath, this);
		}
		
		// クリックコンポーネントをセット
		(m_OKButtonLabel.transform.parent.gameObject).AddComponent<UiComponentControl>().panelControll = this;
		(m_CloseButtonLabel.transform.parent.gameObject).AddComponent<UiComponentControl>().panelControll = this;
		
		m_IsClickDisable = false;
		
		SetFocus();
	}
	
	public override void OnBackKey()
	{
		if(m_IsClickDisable){
			return;
		}
		
		Delete();
	}
	
	public override void OnChildClick(GameObject component)
	{
		if(m_IsClickDisable){
			return;
		}

		CommonUtilBase.StartCoroutine(OnClickTask(component));
	}
	
	IEnumerator OnClickTask(GameObject component)
	{
		m_IsClickDisable = true;
		
		switch(component.name)
		{
			// ×ボタン：消去して終了
			case "CloseButton":
			Delete();
			yield break;

			case "OKButton":
			// Not awaited, so m_IsClickDisable is cleared at once; input is instead held off while
			// ClickOkButton keeps the window inactive. A coroutine owned by this component would
			// stop when its GameObject is deactivated.
			CommonUtilBase.StartCoroutine(ClickOkButton());
			break;

			case "Bar":
			var bar = component.GetComponent<GuildGuardianMobBar>();
			if(bar != null)
			{
				SelectBar_Set(bar);
			}
			break;
		}
		
		m_IsClickDisable = false;
	}

	void SelectBar_Set(GuildGuardianMobBar bar)
	{
		SelectBar_Set(bar, false);
	}

	/// <summary>
	/// force lets ClickOkButton recompute the same bar after a reload; without it, selecting the
	/// current bar again does nothing.
	/// </summary>
	void SelectBar_Set(GuildGuardianMobBar bar, bool force)
	{
		// 同じバーなら何もしない
		if(force == false && m_SelectBar == bar){
			return;
		}

		// 古いバーは色をもどす
		if(m_SelectBar != null){
			m_SelectBar.ChangeNormalColor();
		}

		// 新しいバーを選択中にして色を変える
		m_SelectBar = bar;
		m_ItemDescPanel.DescText = string.Empty;
		m_EmployEnable = false;

		if(m_SelectBar != null){
			m_SelectBar.ChangeSelectColor();

			// 配達物のリストを取得
			List<GuardianDeliveData> haveList = new List<GuardianDeliveData>();
			for(int i = 0; i < m_GuardianDeliveData.Length; ++i){
				if(m_GuardianDeliveData[i].guardian == m_SelectBar.GuardianElem.id){
					haveList.Add(m_GuardianDeliveData[i]);
				}
			}

			m_EmployEnable = true;

			// 必要なアイテム一覧を取得
			for(int i = 0; i < m_SelectBar.GuardianElem.items.Length; ++i){
				if(m_SelectBar.GuardianElem.items[i].no == 0){
					continue;
				}

				var itemData = GlobalResources.instance.itemData.find(m_SelectBar.GuardianElem.items[i].no);
				if(itemData != null){
					// 所有物リストをチェック
					var hasNum = 0;
					if(haveList.Count > 0){
						foreach(var hasItem in haveList){
							if(hasItem.item_no == itemData.itemNo){
								hasNum = hasItem.amout;
								break;
							}
						}
					}
					m_ItemDescPanel.DescText += "・" + itemData.jpName + string.Format(" [{0}/{1}]\n", hasNum, m_SelectBar.GuardianElem.items[i].amount);
					if(hasNum < m_SelectBar.GuardianElem.items[i].amount){
						m_EmployEnable = false;
					}
				}
			}
		}

		// 雇用ボタンを押下可にして色を変える
		if(m_EmployEnable){
			m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUARDIAN_EMPLOY);
			// With all items delivered, the button works only for a leader or sub-leader with a
			// free cage; for example, 3 cages and 3 guardians leave it grey.
			if(m_EmployUseFlag && m_CageNum > m_GuardianNum){
				m_OKButtonCol.enabled = true;
				m_OKButtonLabel.color = Color.white;
				m_OKButtonSprite.color = Color.white;
			}else{
				m_OKButtonCol.enabled = false;
				m_OKButtonLabel.color = new Color32(121,121,121,255);
				m_OKButtonSprite.color = new Color32(121,121,121,255);
			}
		}else{
			// 配達ボタンを有効にして色を変える
			m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUARDIAN_DELIVER);
			// With items missing the button is always active, so any member can open the delivery
			// window.
			m_OKButtonCol.enabled = true;
			m_OKButtonLabel.color = Color.white;
			m_OKButtonSprite.color = Color.white;
		}
	}

	// ガードン情報を再読込する
	IEnumerator ReloadInfo()
	{
		// 接続ダイアログを表示する
		CommonUtilBase.CreateConnectDialog();

		m_IsAppointGuardian = false;
		m_GuardianNum = 0;

		yield return CommonApi.GuildGuardianGetInfo(datas => {
			if(datas != null){
				foreach(var data in datas){
					if(data.taking_state != TAKING_STATE_EMPTY){
						m_IsAppointGuardian = true;
						break;
					}
				}

				m_GuardianNum = datas.Length;
			}
		});

		// ガードン配達情報の取得
		yield return CommonApi.GuildGuardianGetDelive(datas => {
			m_GuardianDeliveData = datas;
		});

		// ケージ数情報の取得
		m_CageNum = GuildGuardianWindow.GetCageDefaultNum();
		// Only the first cage-type facility adds its value; for example, a default of 2 plus a
		// value of 1 gives 3 cages.
		yield return CommonApi.GuildGuardianGetFacilityInfo(datas => {
			foreach(var facilityData in datas){
				var facilityElem = GlobalResources.instance.guildGuardianFacilityData.find(facilityData.facility_no);
				if(facilityElem == null){
					continue;
				}

				if(facilityElem.type == FACILITY_TYPE_CAGE){
					m_CageNum += facilityElem.value;
					break;
				}
			}
		});

		// 接続完了
		CommonUtilBase.DeleteConnectDialog();
	}
	
	IEnumerator ClickOkButton()
	{
		// 入力を無効にする
		gameObject.SetActive(false);

		if(!m_EmployEnable)
		{
			// 配達物を足りるまで作る
			GuildGuardianDeliverWindow deliverWindow = GuildGuardianDeliverWindow.Create(m_SelectBar.GuardianElem);
			// Unity's equality treats a destroyed object as null, so this waits until the delivery
			// window closes.
			while(deliverWindow != null){
				yield return null;
			}
		}
		else
		{
			// 雇用問い合わせ
			GuardianGetData? guardianGetData = null;
			// A null result, meaning the callback supplied nothing, shows the system error message
			// instead.
			yield return CommonApi.GuildGuardianGet(getData => guardianGetData = getData, m_SelectBar.GuardianElem.id);
			if(guardianGetData != null){
				Monster mob = GlobalResources.instance.monsterData.find(guardianGetData.Value.mob_no);
				if(mob != null){
					string msg = string.Format(StringTable.GetStringTable(StringTable.TableData.GUARDIAN_EMPLOY_RESULT), mob.monster_jname);
					if(!m_IsAppointGuardian){
						msg += "\n" + StringTable.GetStringTable(StringTable.TableData.GUARDIAN_APPOINT_NOTICE) + "\n" +"[FF0000]" + StringTable.GetStringTable(StringTable.TableData.GUARDIAN_APPOINT_WARNING);
					}
					yield return CommonApiBase.MessageBoxStart(() => {

					}, StringTable.GetStringTable(StringTable.TableData.GUARDIAN_EMPLOY), msg, true);
				}
			}
			else{
				yield return CommonApiBase.MessageBoxStart(StringTable.SystemUI1, true);
			}
		}

		// 入力を有効にする
		gameObject.SetActive(true);

		// ガードン情報のリロード
		yield return CommonUtilBase.StartCoroutine(ReloadInfo());

		// 現在選択中のガードンの再取得、選択色などを再設定する
		SelectBar_Set(m_SelectBar, true);
		// カーソル変更
		m_FocusCom.SelectObject(m_SelectBar.gameObject, false);
	}

	void SetFocus()
	{
		// The cursor runs through every bar, then Close, then OK; the cancel key only moves the
		// cursor to Close.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		m_FocusCom.onCancelKeyAction = () => m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
	}

	List<GameObject> GetFocusObjList()
	{
		List<GameObject> objList = new List<GameObject>();
		for(var i = 0; i < m_BarList.Count; i++){
			objList.Add(m_BarList[i].gameObject);
		}
		objList.Add(m_CloseButtonLabel.transform.parent.gameObject);
		objList.Add(m_OKButtonLabel.transform.parent.gameObject);

		return objList;
	}
}
