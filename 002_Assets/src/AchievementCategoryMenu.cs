/*
 * Shows the achievement category list and its claim-all button. Awake hides the main UI, sets the
 * labels, routes bar clicks and sets up the help-book button and keyboard focus. Start then runs
 * InfoUpdate, which refreshes AchievementManager.m_inst from the server, then enables or greys the
 * claim-all button and rebuilds the bars; this must come after the refresh because the bars are
 * read from the manager's per-category lists. Picking a bar hides this menu and opens
 * AchievementResult, whose result code decides whether the menu closes, refetches or only
 * rebuilds. Closing clears the manager's cached lists and shows the main UI again.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;



public class AchievementCategoryMenu : UiPanelControl
{
	[SerializeField]
	UILabel m_TitleLabel;
	[SerializeField]
	UILabel m_CloseButtonLabel;
	[SerializeField]
	GameObject m_GoogleAchieveButton;
	[SerializeField]
	ScrollBarPanel_lambda m_ScrollBarPanel;
	[SerializeField]
	UILabel m_GetButtonLabel;
	[SerializeField]
	GameObject m_helpBookButton;

	private HelpBookElement helpBookElement;
	/// <summary>
	/// Bars currently shown, in display order; DeleteBar destroys them before each rebuild and
	/// GetFocusObjList builds the focus order from this list.
	/// </summary>
	private List<AchievementCategoryBar> m_BarList = null;
	private GameObject m_BarPrefab = null;
	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Category last opened through SelectExec; CreateBar calls BackColorCheck on the matching bar
	/// so it stays highlighted after a rebuild. It stays empty until a category is picked.
	/// </summary>
	string m_SelectCategoryName = string.Empty;
	//UI生成
	public static AchievementCategoryMenu Create()
	{
		// Loads the menu prefab under the named UI root and returns its component, so the caller
		// can go straight on to SelectExec, as achiveMessageWindow does.
		return CommonApiBase.CreateUi("UI Root (2D)", "ui/Achievement/AchievementCategoryMenu").GetComponent<AchievementCategoryMenu>();
	}


	/// <summary>全部の報酬を受け取れる報酬があるか判定し、ボタンの有効性を更新する
	/// </summary>
	private void UpdateAllGetButton()
	{
		//IsAllGetButton()でデータに報酬可能なものが一つでもあるか判定しています。
		if ( IsAllGetButton() )
		{
			//ボタンのラベルの色を更新
			m_GetButtonLabel.color = Color.white;
			//ボタンのcolliderを有効化
			m_GetButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;
		}
		else
		{
			//ボタンのラベルの色を更新
			m_GetButtonLabel.color = Color.gray;
			//ボタンのcolliderを無効化
			m_GetButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		// The main UI stays hidden while the menu is open; AchievementManager.AllDelete, called
		// from Close, turns it back on.
		UIManager.MainUIVisible = false;

		m_BarList = new List<AchievementCategoryBar>();
		// Loaded once here and instantiated for every bar in CreateBar.
		m_BarPrefab = Resources.Load("ui/Achievement/AchievementCategoryBar") as GameObject;

		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.AchievementTitle);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.AchievementCloseButton);
		m_GetButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.AchievementGetButton);

		//GoogleboardはDMでは使っていないので、強制破棄
		Destroy(m_GoogleAchieveButton);

		// Bar clicks from the scroll panel go to ClickBar; the AchievementResult it returns is
		// dropped here.
		m_ScrollBarPanel.BarClickFunc = delegate (GameObject bar)
		{
			ClickBar(bar);
		};

		// The help-book button is kept only when this window has an invite entry that is enabled
		// and whose help_book_id resolves; otherwise helpBookElement stays null and the button is
		// hidden.
		ContentInviteElement? contentInviteElement = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.AchievementCategoryMenu) ;
		if (contentInviteElement.HasValue)
		{
			if (contentInviteElement.Value.isEnable)
			{
				helpBookElement = GlobalResources.instance.helpBookData.find(contentInviteElement.Value.help_book_id);
			}
		}
		if (helpBookElement == null)
		{
			m_helpBookButton.SetActive(false);
		}

		// Focus is set up before any bars exist, so at first it holds only the buttons;
		// UpdateLinks registers the parts again once CreateBar has run.
		SetFocus();
	}

	IEnumerator Start()
	{
		yield return InfoUpdate();
	}



	/// <summary>
	/// Order matters: ListUpdate must refill the manager's lists before IsReward and CreateBar read
	/// them. The same routine runs again when returning from the result window or from the
	/// claim-all flow.
	/// </summary>
	IEnumerator InfoUpdate()
	{
		yield return AchievementManager.m_inst.ListUpdate();

        //全部受け取るボタンの状態を更新
        UpdateAllGetButton();

		CreateBar();
    }

    /// <summary>
    /// Claim-all is turned off outright on WvW and sport servers. Elsewhere it is on as soon as any
    /// category holds a cleared achievement whose reward has not been gained.
    /// </summary>
    private bool IsAllGetButton()
    {
		if (( ServerInfo.currentServerInfo != null && GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo))
			|| ( ServerInfo.currentServerInfo != null && GameConstants.IsSportServer(ServerInfo.currentServerInfo.worldNo)))
		{
			return false;
		}

		string[] categoryName = GlobalResources.instance.achievementData.AllCategoryNames;
        foreach (string name in categoryName)
        {
            if (IsReward(AchievementManager.m_inst.GetAchievementInfoList(name)))
            {
                return true;
            }
        }
        return false;
    }

	/// <summary>
	/// Rebuilds the bars with reward categories first and keeps the data's order within each group;
	/// for example, categories A, B, C with a reward only in B give B, A, C. Categories the manager
	/// dropped for being empty are skipped.
	/// </summary>
	void CreateBar()
	{
		//バーを削除する
		DeleteBar();

		string[] categoryName = GlobalResources.instance.achievementData.AllCategoryNames;


		// Collects the categories with nothing to claim so they can be added after the reward
		// bars.
		List<string> rewardNoList = new List<string>();
			//バーを作成
		foreach (string name in categoryName)
		{
				//念のために、IDでリストをとって、なかったらcontinueしておく
			if (AchievementManager.m_inst.GetAchievementInfoList(name) == null)
				continue;

			if (IsReward(AchievementManager.m_inst.GetAchievementInfoList(name)))
			{
				AchievementCategoryBar bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<AchievementCategoryBar>();

				bar.CategoryName = name;
				bar.NewFlag = AchievementManager.m_inst.newCategoryList.Contains(name);
				bar.RewardFlag = true;

				m_ScrollBarPanel.AddBar(bar.gameObject);
				m_BarList.Add(bar);
				if (name == m_SelectCategoryName)
				{
					bar.BackColorCheck(name);
					
				}
			}
			else
			{
				rewardNoList.Add(name);
			}

		}
		for (int i = 0; i < rewardNoList.Count; i++)
		{
			AchievementCategoryBar bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<AchievementCategoryBar>();

			bar.CategoryName = rewardNoList[i];
			bar.NewFlag = AchievementManager.m_inst.newCategoryList.Contains(rewardNoList[i]);
			bar.RewardFlag = false;
			

			m_ScrollBarPanel.AddBar(bar.gameObject);
			m_BarList.Add(bar);
			if (rewardNoList[i] == m_SelectCategoryName)
			{
				bar.BackColorCheck(rewardNoList[i]);

			}

		}

		// The scroll goes back to the top, and the focus links are rebuilt from the new m_BarList.
		m_ScrollBarPanel.ScrollReset();
		UpdateLinks();
	}

	/// <summary>バーの削除
	/// </summary>
	void DeleteBar()
	{
		if ( m_BarList != null )
		{
			for ( int i = 0; i < m_BarList.Count; ++i )
			{
				// Destroyed at once so the old bars are gone from BarRoot before CreateBar adds
				// the new ones in the same frame.
				DestroyImmediate(m_BarList[i].gameObject);
			}
			
			m_BarList.Clear();
		}
	}
	
	/// <summary>バークリック
	/// </summary>
	/// <param name="obj">押されたUI</param>
	AchievementResult ClickBar(GameObject obj)
	{
        //コンポーネントを取得して名前をもらう
        AchievementCategoryBar catobj = obj.GetComponent<AchievementCategoryBar>();
		
		// Every bar gets the clicked category name so BackColorCheck can update its highlight.
		foreach (AchievementCategoryBar barobj in m_BarList)
		{
			barobj.BackColorCheck(catobj.CategoryName);
		}

        //並んでいる枠のNewフラグを折る
        if (catobj.NewFlag)
        {
            // Opening a category clears its new mark in the shared manager list; AllDelete later
            // removes the menu icon only when that list is empty.
            AchievementManager.m_inst.newCategoryList.Remove(catobj.CategoryName);
        }

		//項目が選択された時呼ばれる
		return SelectExec(catobj.CategoryName);
	}

	/// <summary>実績、項目新画面呼び出し
	/// </summary>
	/// <param name="cat_name">カテゴリ名</param>
	public AchievementResult SelectExec(string cat_name)
	{
		// Kept so the bar stays highlighted when CreateBar runs again on return.
		m_SelectCategoryName = cat_name;
		UpdateActiveGoogleAchieveButton();
		// The menu is hidden, not destroyed, while the result window is open; the callback below
		// shows it again or closes it.
		this.gameObject.SetActive(false);
		AchievementResult window = AchievementResult.Create((GameConstants.WindowResult res) =>
		{
			// Back closes the whole menu. BACK_NOT_EFF refetches everything from the server
			// through InfoUpdate. BACK_UPDATE_ONLY rebuilds the bars from the manager's current
			// lists without a request.
			if (res == GameConstants.WindowResult.Back)
			{
				this.Close();
			}
			else if (res == GameConstants.WindowResult.BACK_NOT_EFF)
			{
				this.gameObject.SetActive(true);
				UpdateActiveGoogleAchieveButton();
				StartCoroutine(InfoUpdate());
			}
			else if (res == GameConstants.WindowResult.BACK_UPDATE_ONLY)
			{
				this.gameObject.SetActive(true);
				UpdateActiveGoogleAchieveButton();
				UpdateAllGetButton();
				CreateBar();
			}
		}, m_SelectCategoryName);
		
		return window;
	}

	/// <summary>報酬が獲得できるものがあるか
	/// </summary>
	/// <param name="list"></param>
	/// <returns></returns>
	bool IsReward(List<AchievementManager.AchievementInfo> list)
	{
		// A missing list counts as having no reward, so the category sorts after the reward
		// categories and cannot turn on claim-all.
		if (list == null)
		{
			//エラー時報酬なかったきにしとく
			return false;
		}
		bool reward = false;
		foreach (AchievementManager.AchievementInfo info in list)
		{
			// A reward is waiting only when the achievement is cleared, has clear info and that
			// info is not yet marked gained; the first match ends the scan.
			if (info.isClear)
			{
				if (info.clearInfo != null)
				{
					if (info.clearInfo.Value.gained == false)
					{
						reward = true;
						break;
					}
				}
			}
		}

		return reward;
	}

	/// <summary>
	/// Dispatch goes by the clicked object's name; names not listed here are ignored.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		switch(component.name)
		{
			case "CloseButton":
				Close();
				break;
			case "GetButton":
				ClickGetButton();
				break;
			case "HelpBookButton":
				OnClickHelpBook();
				break;
		}
	}

	void OnClickHelpBook()
	{
		if (helpBookElement == null) return;

		// The menu is hidden while the help content shows; the callback brings it back whatever
		// the result.
		this.gameObject.SetActive(false);

		HelpContentExec.Create((bool res) =>
		{
			this.gameObject.SetActive(true);
		}, helpBookElement);
	}

	void ClickGetButton()
	{
		// Started on GameSystem.inst because GetTask deactivates this menu, and Unity stops
		// coroutines that run on an inactive object.
		GameSystem.inst.StartCoroutine(GetTask());
	}

	IEnumerator GetTask()
	{
		this.gameObject.SetActive(false);
		CommonUtilBase.CreateConnectDialog();

		// The callback first removes the connect dialog opened above, whatever the result.
		yield return CommonApi.AchieveGainAllStart((AchieveGainAllResponsePacket resPacket) => {

			CommonUtilBase.DeleteConnectDialog();
			if (resPacket.result == ServerApiResult.GAMEAPIRESULT_OK)
			{
				// Builds the result text: one line per known item, then experience, job experience
				// and money lines when positive, then stamps. Item or stamp ids missing from
				// master data are left out.
				string result = string.Empty;
				foreach (MinimumItemInfo item in resPacket.gain_itemS)
				{
					ItemElement itemEle = GlobalResources.instance.itemData.find(item.item_no);
					if (itemEle != null)
					{
						result += string.Format("{0} x {1}\n", itemEle.jpName, item.item_amount);
					}
				}

                if (resPacket.gain_exp > 0)
                {
                    result += string.Format(StringTable.GetStringTable(StringTable.TableData.AchievementGetExp) + "\n", resPacket.gain_exp);
                }
                if (resPacket.gain_job_exp > 0)
                {
                    result += string.Format(StringTable.GetStringTable(StringTable.TableData.AchievementGetJobExp) + "\n", resPacket.gain_job_exp);
                }

                if (resPacket.gain_money > 0)
				{
					result += string.Format(StringTable.GetStringTable(StringTable.TableData.AchievementGetMoney) + "\n", resPacket.gain_money);
				}
				foreach (MinimumStampInfo item in resPacket.gain_stampS)
				{
					StampElement itemEle = GlobalResources.instance.stampData.Find(item.stamp_id);
					if (itemEle != null)
					{
						result += StringTable.GetStringTable(StringTable.TableData.ItemDataStamp) + "(" + itemEle.stampName + ")\n";
					}
				}
				// The coin and kp lines are wrapped in an NGUI color tag so they show in yellow;
				// [-] closes the tag.
				result += "[ffff00]";
				if (resPacket.gain_shop_coin > 0)
				{
					result += string.Format(StringTable.GetStringTable(StringTable.TableData.AchieveAllGainResultShopCoin) + "\n", resPacket.gain_shop_coin);
				}
				if (resPacket.gain_gacha_coin > 0)
				{
					result += string.Format(StringTable.GetStringTable(StringTable.TableData.AchieveAllGainResultGachaCoin) + "\n", resPacket.gain_gacha_coin);
				}
				if (resPacket.gain_kp > 0)
				{
					result += string.Format(StringTable.GetStringTable(StringTable.TableData.AchieveAllGainResultKyouten) + "\n", resPacket.gain_kp);
				}

				result += "[-]";

				// Everything was claimed, so every new mark is cleared.
				AchievementManager.m_inst.newCategoryList.Clear();
				// The icon text depends on which inventory the server reports the items went to.
				string iconText = (resPacket.GainInventoryType == InventoryType.MYBAG_SPACE) ? StringTable.GetStringTable(StringTable.TableData.PMacroResultFull) : StringTable.GetStringTable(StringTable.TableData.PMacroResultViewSupport);

				AchieveAllGainResultMenu.Create(
						() =>
						{
							this.gameObject.SetActive(true);
							StartCoroutine(InfoUpdate());
						}, StringTable.GetStringTable(StringTable.TableData.AchievementGetTitle), result, iconText);

				// Makes AllDelete run a quest progress check when the menu closes.
				AchievementManager.m_inst.isGetItrem = true;
			}
			else if ((resPacket.result == ServerApiResult.ALL_GAIN_ACHIEVEMENT_NUM_ZERO)
			|| (resPacket.result == ServerApiResult.GAIN_ACHIEVEMENT_RECEIVED)
			|| (resPacket.result == ServerApiResult.GAIN_ACHIEVEMENT_NOT_ACHIEVE))
			{
				// Nothing-to-claim and already-claimed results get the system error text, and any
				// other failure gets the achievement error text; both show the menu again and
				// refetch.
				OkWindowExec.Create(
						(bool okRes) =>
						{
							this.gameObject.SetActive(true);
							StartCoroutine(InfoUpdate());
						}, StringTable.GetStringTable(StringTable.TableData.SystemErrorTitle), StringTable.GetStringTable(StringTable.TableData.SystemErrorAlldata));
			}
			else
			{
				OkWindowExec.Create(
						(bool okRes) =>
						{
							this.gameObject.SetActive(true);
							StartCoroutine(InfoUpdate());
						}, StringTable.GetStringTable(StringTable.TableData.AchievementErrorTitle), StringTable.GetStringTable(StringTable.TableData.AchievementErrorAll));
			}

		}, false);
	}

	public override void OnBackKey()
	{
		Close();
	}

	void Close()
	{
		// Clears the manager's cached lists and shows the main UI again before the menu goes away.
		AchievementManager.m_inst.AllDelete();
		
		DestroyImmediate( this.gameObject );
	}

	/// <summary>
	/// OzのGoogleboardはDMで使っていないので、関係ないとは思うが。
	/// </summary>
	void UpdateActiveGoogleAchieveButton()
	{
		if (m_GoogleAchieveButton == null)
		{
			//エラー回避
			return;
		}
		// The Google button follows its parent's visibility; Awake destroys it, so after Awake the
		// null check above returns early.
		bool active = m_GoogleAchieveButton.transform.parent.gameObject.activeInHierarchy;
		CommonUtilBase.SetActiveRecursively(m_GoogleAchieveButton, active);
	}

	void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
			GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.Cursor,
			gameObject
		);
		m_FocusCom.disableDefaultLRMove = true;
	}

	/// <summary>
	/// Runs after every rebuild because the set of bars and the claim-all button's enabled state
	/// both change.
	/// </summary>
	void UpdateLinks()
	{
		m_FocusCom.SetCancelButtonChange(m_CloseButtonLabel.transform.parent.gameObject);
		m_FocusCom.SetParts(GetFocusObjList(), true);
		m_FocusCom.ResetItemLinkElem();

		// 全部受け取るボタン, 閉じる, 一番上, 一番下, 項目
		GameObject allButton = m_GetButtonLabel.transform.parent.gameObject;
		GameObject closeButton = m_CloseButtonLabel.transform.parent.gameObject;
		// The first and last bars are passed as link targets for both buttons.
		GameObject firstBar = m_BarList[0].gameObject;
		GameObject lastBar = m_BarList[m_BarList.Count - 1].gameObject;

		// 全部受け取るボタンが有効
		bool getButtonEnabled = allButton.GetComponent<Collider>().enabled;

		// 全部受け取るボタンが有効な場合のみ閉じるボタンから全部受け取るボタンへつなぐ
		GameObject gotoItemsLinkObj = getButtonEnabled ? allButton : null;

		// UiElem作成
		// 全部受け取るボタンが無効な場合は閉じるボタンからのリンクはnullを渡す
		List<UIFocusableItemLinkElem> linkElems = new List<UIFocusableItemLinkElem>
		{
			// 全部受け取るボタンは有効無効が変化するので再登録する。
			new UIFocusableItemLinkElem(allButton, lastBar, firstBar, closeButton, null),
			// 閉じるボタン
			new UIFocusableItemLinkElem(closeButton, lastBar, firstBar, null, gotoItemsLinkObj),
		};
		for (int i = 0; i < linkElems.Count; i++)
		{
			m_FocusCom.AddItemLinkElem(linkElems[i]);
		}
	}

	/// <summary>
	/// Focus order is the bars in display order, then claim-all, then close, then the Google button
	/// if it still exists.
	/// </summary>
	List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (var bar in m_BarList)
		{
			list.Add(bar.gameObject);
		}
		list.Add(m_GetButtonLabel.transform.parent.gameObject);
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		if (m_GoogleAchieveButton != null)
		{
			list.Add(m_GoogleAchieveButton);
		}

		return list;
	}
}
