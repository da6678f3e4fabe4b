/*
 * Shows one achievement in detail: its name, description, progress, reward summary and a button
 * that claims the reward. Create loads the panel and calls SetInfo, which fills every label, hides
 * the claim button unless a claim is possible, and then builds cursor focus. A reward button click
 * runs GetRewardTask as a coroutine. That task asks the server to grant the reward, hides the
 * panel and shows an OK dialog. On success the dialog closes the panel with Update; on failure it
 * reactivates the panel. Close always reports the result through the callback before destroying
 * the panel, and WillCloseAll turns every result into Back.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AchievementCategory : UiPanelControl {
    [SerializeField]
    UILabel m_TitleLabel;
    [SerializeField]
    UILabel m_RewardButtonLabel;
    [SerializeField]
    UILabel m_BackButtonLabel;
    [SerializeField]
    UILabel m_ContentTextLabel;
    [SerializeField]
    UILabel m_ProgressTextLabel;
    [SerializeField]
    UILabel m_RewardTextLabel;
    [SerializeField]
    UILabel m_ProgressLabel;
    [SerializeField]
    UILabel m_RewardLabel;
    [SerializeField]
    GameObject m_RewardButtonObj;
	[SerializeField]
	ItemDescPanel m_DescPanel;

	/// <summary>
	/// The achievement being shown, set by SetInfo; the reward claim, item list and weight helpers
	/// all read it later.
	/// </summary>
	AchievementManager.AchievementInfo m_SelectInfo;
	/// <summary>
	/// Called once by Close with the result; it is invoked without a null check.
	/// </summary>
	Action<GameConstants.WindowResult> m_Result;
	/// <summary>
	/// Created in SetFocus; SetInfo uses it to move the cursor onto the reward button.
	/// </summary>
	UIFocusableComponent m_FocusCom;

    /// <summary>
    /// When true, Close reports Back no matter which button closed the panel.
    /// </summary>
    public bool WillCloseAll { get; set; }

	/// <summary>
	/// SetInfo runs right after the prefab is loaded, so Awake's fixed labels are set before the
	/// achievement data is filled in.
	/// </summary>
	public static AchievementCategory Create(Action<GameConstants.WindowResult> res, AchievementManager.AchievementInfo in_info)
	{
        AchievementCategory obj = CommonApi.CreateUi("UI Root (2D)", "ui/Achievement/AchievementCategory").GetComponent<AchievementCategory>();
		obj.SetInfo(res,in_info);
		return obj;
	}

    protected override void Awake() {
        base.Awake();

        // 各文言セット.
        m_ContentTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_1065);
        m_ProgressTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_1066);
        m_RewardTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_1067);
        m_RewardButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_1068);
        m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_1069);
    }
	
	public void SetInfo(Action<GameConstants.WindowResult> res, AchievementManager.AchievementInfo in_info)
	{
		m_Result = res;
		// Progress text: a cleared achievement shows target/target; otherwise the status value_a
		// is used if a status exists, or 0 if it does not.
		m_SelectInfo = in_info;
		//名称セット
		m_TitleLabel.text = m_SelectInfo.element.name;

		//説明文セット
		m_DescPanel.DescText = m_SelectInfo.element.description;

		//進捗具合
		m_ProgressLabel.text = m_SelectInfo.isClear ? GetValue(m_SelectInfo.element, 0,true) : (m_SelectInfo.status != null ? GetValue(m_SelectInfo.element, m_SelectInfo.status.Value.value_a,false) : GetValue(m_SelectInfo.element, 0,false));

		//報酬説明
		string value = string.Empty;

		// Builds the first reward line from money, exp, jexp and KP, separated by ", ". For
		// example, exp 30 and KP 2 with no money or jexp give "30Exp, 2KP".
		if(m_SelectInfo.element.reward_money > 0)
		{
			value += CommonUtil.GetTextOfMoneyAmount(m_SelectInfo.element.reward_money) + "G";
		}
		if(m_SelectInfo.element.reward_exp > 0)
		{
			value += (value != string.Empty) ? ", " + m_SelectInfo.element.reward_exp + "Exp" : m_SelectInfo.element.reward_exp + "Exp";
		}
        if (m_SelectInfo.element.reward_jexp > 0)
        {
            value += (value != string.Empty) ? ", " + m_SelectInfo.element.reward_jexp + "Jexp" : m_SelectInfo.element.reward_jexp + "Jexp";
        }
		if(m_SelectInfo.element.kp > 0)
		{
			value += (value != string.Empty) ? ", " + m_SelectInfo.element.kp + "KP" : m_SelectInfo.element.kp + "KP";
		}
        // Shop coins and gacha tickets go on their own line in NGUI yellow colour tags. A newline
        // is added first only if the line above has text.
        if (m_SelectInfo.element.reward_shop_coin > 0 || m_SelectInfo.element.reward_gacha_ticket > 0)
        {
            if (!string.IsNullOrEmpty(value))
            {
                value += "\n";
            }

            value +="[ffff00]";
            if (m_SelectInfo.element.reward_shop_coin > 0)
            {
                value += string.Format(StringTable.GetStringTable(StringTable.TableData.ST_1055), m_SelectInfo.element.reward_shop_coin);
            }
            if (m_SelectInfo.element.reward_gacha_ticket > 0)
            {
                if (m_SelectInfo.element.reward_shop_coin > 0)
                {
                    value += ", ";
                }
                value += string.Format(StringTable.GetStringTable(StringTable.TableData.ST_1056), m_SelectInfo.element.reward_gacha_ticket);
            }
            value +="[-]";
        }

        // Items start on a new line only if some reward text came before them.
        if(value != string.Empty)
        {
            value += "\n";
        }

		// Items with item_no 0 are skipped. Each remaining item adds "name×count" and two spaces,
		// so all items share one line.
		for(int i=0; i<m_SelectInfo.element.rewardItems.Length; i++)
		{
			if(m_SelectInfo.element.rewardItems[i].item_no > 0)
			{
				ItemElement item_ele = GlobalResources.instance.itemData.find(m_SelectInfo.element.rewardItems[i].item_no);
				value += item_ele.jpName + "×" + m_SelectInfo.element.rewardItems[i].item_num + "  ";	
			}
		}

		if(value != string.Empty)
		{
			value += "\n";
		}

        // Type 101 adds only a blank line. Type 201 adds the stamp label and the stamp name in
        // parentheses. Other types add nothing.
        if (m_SelectInfo.element.rewardOthers.type > 0)
        {
            if (m_SelectInfo.element.rewardOthers.type == 101)
            {//称号の場合
                value += "\n";
            }

            if (m_SelectInfo.element.rewardOthers.type == 201)
            {//スタンプの場合
                StampElement stampEle = GlobalResources.instance.stampData.Find(m_SelectInfo.element.rewardOthers.id);
                value += StringTable.GetStringTable(StringTable.TableData.ST_1621) + "(" + stampEle.stampName + ")";
            }
        }

        m_RewardLabel.text = value;

		// Hides the claim button unless the achievement is cleared, has clear info and is not yet
		// gained. It is also hidden on a WvW or sport world. Because && binds tighter than ||,
		// each server check runs only when current server info exists.
		if((!m_SelectInfo.isClear || m_SelectInfo.clearInfo == null || m_SelectInfo.clearInfo.Value.gained || ServerInfo.currentServerInfo != null && GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo) || ServerInfo.currentServerInfo != null && GameConstants.IsSportServer(ServerInfo.currentServerInfo.worldNo)))
		{
			m_RewardButtonObj.SetActive(false);
		}

		// Focus is built after the button's visibility is decided. If the button is still active,
		// the cursor starts on it and gets an OnHover(true) message.
		SetFocus();

		if (m_RewardButtonObj.activeSelf) {
			m_FocusCom.SelectObject (m_RewardButtonObj);
			m_FocusCom.selectedObject.SendMessage ("OnHover", true, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Returns a label prefix plus "current/target". Depending on the kind, the target comes from
	/// value[0] or value[1]. Cleared achievements show target/target. For example, TOTAL_DAMAGE
	/// with value[0] "1000" and value 250 gives prefix + "250/1000". Some kinds ignore value and
	/// read live player, party, friend or guild data instead.
	/// </summary>
	private string GetValue(AchievementElement in_ele, long value, bool isClear){

		string tex_value = string.Empty;

		switch((AchieveType)in_ele.kind)
		{
			//最大キャラクターレベルが[value_a]に
			case AchieveType.MAX_CHARA_LV:
				tex_value += StringTable.GetStringTable(StringTable.TableData.ST_1070) + (isClear ? in_ele.value[0] + "/" + in_ele.value[0] : value + "/" + in_ele.value[0]);
				break;

			//最大ジョブレベルが[value_b]に
			case AchieveType.MAX_JOB_LV:
				tex_value += StringTable.GetStringTable(StringTable.TableData.ST_1070) + (isClear ? in_ele.value[1] + "/" + in_ele.value[1] : value + "/" + in_ele.value[1]);
				break;

			//転職コレクションの発見が確認された時、達成とする
			case AchieveType.FIND_CORREC_JOB:
				tex_value += StringTable.GetStringTable(StringTable.TableData.ST_1071) + (isClear ? 1 + "/" + 1 : 0 + "/" + 1);
				break;

			//スキルコレクションの発見が確認された時、達成とする
			case AchieveType.FIND_CORREC_SKILL:
				tex_value += StringTable.GetStringTable(StringTable.TableData.ST_1072) + (isClear ? 1 + "/" + 1 : 0 + "/" + 1);
				break;

			//与ダメージの累計が[value_a]に
			case AchieveType.TOTAL_DAMAGE:
				tex_value += StringTable.GetStringTable(StringTable.TableData.ST_1073) + (isClear ? in_ele.value[0] + "/" + in_ele.value[0] : value + "/" + in_ele.value[0]);
				break;

			//最大レベルが[value_a]に
			case AchieveType.LevelArrival:
				tex_value += "Lv:"+ (isClear ? in_ele.value[0] + "/" + in_ele.value[0] : PlayerController.inst.playerStatus.level + "/" + in_ele.value[0]);
				break;

			//被ダメージの累計が[value_a]に
			case AchieveType.TOTAL_DEFFENCE:
				tex_value += StringTable.GetStringTable(StringTable.TableData.ST_1074) + (isClear ? in_ele.value[1] + "/" + in_ele.value[1] : value + "/" + in_ele.value[1]);
				break;

			//Gの獲得累計が[value_a]に
			case AchieveType.Money:
				tex_value += StringTable.GetStringTable(StringTable.TableData.ST_1075);
				// The target is parsed from value[0], and text that is not a number becomes 0. The
				// current amount is the player's money now, not the value argument.
				int amount = -1;

				if(!int.TryParse(in_ele.value[0], out amount)){
					amount = 0;
				}

				tex_value += (isClear ? CommonUtil.GetTextOfMoneyAmount(amount) + "G/" + CommonUtil.GetTextOfMoneyAmount(amount) + "G" : CommonUtil.GetTextOfMoneyAmount(PlayerController.inst.playerStatus.money) + "G/" + CommonUtil.GetTextOfMoneyAmount(amount) + "G");
				break;

			//回復量の累計が[value_a]に
			case AchieveType.TOTAL_RECOVERY:
				tex_value += StringTable.GetStringTable(StringTable.TableData.ST_1070) + (isClear ? in_ele.value[1] + "/" + in_ele.value[1] : value + "/" + in_ele.value[1]);
				break;

			//敵を[value_b]倒したに
			case AchieveType.OverallSubjugate:
				tex_value += StringTable.GetStringTable(StringTable.TableData.ST_1076) + (isClear ? in_ele.value[1] + "/" + in_ele.value[1] : value + "/" + in_ele.value[1]);
				break;

			//[value_a]回ねてんだにに
			case AchieveType.NAP_TIMES:
				tex_value += StringTable.GetStringTable(StringTable.TableData.ST_1077) + (isClear ? in_ele.value[0] + "/" + in_ele.value[0] : value + "/" + in_ele.value[0]);
				break;

			//ログイン累計日数が[value[a]]日に
			case AchieveType.TOTAL_LOGIN_DAYS:
				tex_value += StringTable.GetStringTable(StringTable.TableData.ST_1078) + (isClear ? in_ele.value[0] + "/" + in_ele.value[0] : value + "/" + in_ele.value[0]);
				break;

			//複数敵を[value_b]倒したに
			case AchieveType.TOTAL_OF_DEFEATED_ENEMIES_MULTI:
				tex_value += StringTable.GetStringTable(StringTable.TableData.ST_1076) + (isClear ? in_ele.value[1] + "/" + in_ele.value[1] : value + "/" + in_ele.value[1]);
				break;

			//[value_b]回コンボしたに
			case AchieveType.COMBO_COUNT_LIMIT:
				tex_value += StringTable.GetStringTable(StringTable.TableData.ST_1072) + (isClear ? in_ele.value[1] + "/" + in_ele.value[1] : value + "/" + in_ele.value[1]);
				break;

			//友達に[value_a]人いるしに
			case AchieveType.FriendCount:
				tex_value += StringTable.GetStringTable(StringTable.TableData.ST_1079);
                // If the friend count is not loaded yet, the prefix is replaced by the loading
                // text and a coroutine fetches the list. When the fetch ends, the callback
                // overwrites the progress label with "count/target" and no prefix.
                if (!isClear)
                {
                    if (AchievementManager.m_inst.GetFriendCount() == null)
                    {
                        tex_value = StringTable.GetStringTable(StringTable.TableData.ST_1173);    
                        StartCoroutine(AchievementManager.m_inst.GetFriendList(loadEnd => {
                            m_ProgressLabel.text = AchievementManager.m_inst.GetFriendCount() + "/" + in_ele.value[0];
                        }));
                    }
                    else
                    {
                        tex_value += AchievementManager.m_inst.GetFriendCount() + "/" + in_ele.value[0];
                    }
                }
                else
                {
                    tex_value += in_ele.value[0] + "/" + in_ele.value[0];
                }
				break;

			//アレクシール街へいったに
			case AchieveType.VISIT_AREXIRU:
				tex_value += StringTable.GetStringTable(StringTable.TableData.ST_1072) + (isClear ? 1 + "/" + 1 : 0 + "/" + 1);
				break;

			//キャンガルーの偉大さ
			case AchieveType.CANGA_CHALLENGE:
				tex_value += StringTable.GetStringTable(StringTable.TableData.ST_1072) + (isClear ? 1 + "/" + 1 : 0 + "/" + 1);
				break;

			//ギャザリングアイランドへいったに
			case AchieveType.VISIT_GATHERING:
				tex_value += StringTable.GetStringTable(StringTable.TableData.ST_1072) + (isClear ? 1 + "/" + 1 : 0 + "/" + 1);
				break;

			//ギルドメンバーが[value_a]人になったに
			case AchieveType.GuildMemberCount:
                // Works like FriendCount, but the ST_1080 prefix appears only when the count is
                // already cached or the achievement is cleared.
                if (!isClear)
                {
                    if (AchievementManager.m_inst.GetGuildMemberCount() == null)
                    {
                        tex_value = StringTable.GetStringTable(StringTable.TableData.ST_1173);
                        StartCoroutine(AchievementManager.m_inst.GetGuildInfo(loadEnd => {
                            m_ProgressLabel.text = AchievementManager.m_inst.GetGuildMemberCount() + "/" + in_ele.value[0];
                        }));
                    }
                    else
                    {
                        tex_value += StringTable.GetStringTable(StringTable.TableData.ST_1080) + AchievementManager.m_inst.GetGuildMemberCount() + "/" + in_ele.value[0];
                    }
                }
                else
                {
                    tex_value += StringTable.GetStringTable(StringTable.TableData.ST_1080) + in_ele.value[0] + "/" + in_ele.value[0];
                }
				break;

			//パーティを[value_a]人組んだに
			case AchieveType.PartyMemberCount:
				// Current progress is the party's present member count, so it can drop after the
				// party changes.
				tex_value += StringTable.GetStringTable(StringTable.TableData.ST_1081) + (isClear ? in_ele.value[0] + "/" + in_ele.value[0] : (PartyManager.inst.memberInfoS.Length + "/" + in_ele.value[0]));
				break;

			//ミドラーシュレイクスへいったに
			case AchieveType.VISIT_MIDLERAS:
				tex_value += StringTable.GetStringTable(StringTable.TableData.ST_1072) + (isClear ? 1 + "/" + 1 : 0 + "/" + 1);
				break;

			//[value_a]囲碁撃破したに
			case AchieveType.HERO_BEAT:
				tex_value += StringTable.GetStringTable(StringTable.TableData.ST_1089) + (isClear ? in_ele.value[0] + "/" + in_ele.value[0] : value + "/" + in_ele.value[0]);
				break;

			//死んじゃった
			case AchieveType.OverallDead:
			//初獲得アイテムが[value_a]から[value_b]に
			case AchieveType.FIRST_GET_ITEM:
				// OverallDead falls through to this case, so both kinds use the ST_1090 prefix and
				// value[1] as the target.
				tex_value += StringTable.GetStringTable(StringTable.TableData.ST_1090) + (isClear ? in_ele.value[1] + "/" + in_ele.value[1] : value + "/" + in_ele.value[1]);
				break;

			//引き継ぎIDでの発見したに
			case AchieveType.LATEST_MAP:
			// LATEST_MAP and any kind not listed show a done flag: 1/1 when cleared, otherwise
			// 0/1.
			default:
				tex_value += StringTable.GetStringTable(StringTable.TableData.ST_1072) + (isClear ? 1 + "/" + 1 : 0 + "/" + 1);
				break;
		}

		return tex_value;
	}

    protected IEnumerator GetRewardTask()
    {
        // Filled by the server call's callback; the code after the yield reads it straight away.
        AchieveGainResponsePacket res = null;

        CommonUtil.CreateConnectDialog();
        yield return CommonApi.AchieveGainStart((AchieveGainResponsePacket dst) => { res = dst; }, m_SelectInfo.element.achive_no);
        CommonUtil.DeleteConnectDialog();

        // The whole panel is deactivated while the result dialog is open. On failure the dialog's
        // callback turns it back on; on success the panel is destroyed instead.
        CommonUtil.SetActiveRecursively(this.gameObject, false);

        string title = string.Empty;
        string text = string.Empty;

        // The success text starts with ST_1088 if the reward went to the material inventory,
        // otherwise ST_1048. The reward summary already built in m_RewardLabel follows it.
        if (res.result == ServerApiResult.SUCCESS_AN0016)
        {
            if (res.GainInventoryType == InventoryType.MATERIAL)
            {
                text = StringTable.GetStringTable(StringTable.TableData.ST_1088) + "\n\n" + m_RewardLabel.text;
            }
            else
            {
                text = StringTable.GetStringTable(StringTable.TableData.ST_1048) + "\n\n" + m_RewardLabel.text;
            }
            
            // After OK, the panel updates shortcuts and quest targets for the granted items, sets
            // the manager flag and closes with Update.
            OkWindowExec.Create((bool a_res) =>
            {
                ShortcutCheck(m_SelectInfo.element.rewardItems);
                AchievementManager.m_inst.isGetItrem = true;
                Close(GameConstants.WindowResult.Update);
            }, StringTable.GetStringTable(StringTable.TableData.ST_1082), text);

            yield break;
        }

        // The two item-list errors use a scrolling window because the item list can be long. The
        // weight error appends the total reward weight, and any other result gets a generic
        // message.
        bool isLabelScrollWindow = false;
        switch (res.result)
        {
            case ServerApiResult.ERR_AN0022:
                isLabelScrollWindow = true;
                title = StringTable.GetStringTable(StringTable.TableData.ST_1082);
                text = StringTable.GetStringTable(StringTable.TableData.ST_1084) + "\n" + GetRewardItemName();
                break;
            case ServerApiResult.ERR_AN0023:
                title = StringTable.GetStringTable(StringTable.TableData.ST_1082);
                text = StringTable.GetStringTable(StringTable.TableData.ST_1085) + "\n\n" + StringTable.GetStringTable(StringTable.TableData.ST_2920) + CalcRewardItemWeight();
                break;
            case ServerApiResult.ERR_AN0020:
            case ServerApiResult.ERR_AN0034:
                isLabelScrollWindow = true;
                title = StringTable.GetStringTable(StringTable.TableData.ST_1082);
                text = StringTable.GetStringTable(StringTable.TableData.ST_1086) + "\n" + GetRewardItemName();
                break;
            default:
                title = StringTable.GetStringTable(StringTable.TableData.ST_1082);
                text = StringTable.GetStringTable(StringTable.TableData.ST_1087);
                break;
        }

        if (isLabelScrollWindow)
        {
            OkWindowExec.CreateLabelScrollMenu((bool a_res) =>
            {
                CommonUtil.SetActiveRecursively(this.gameObject, true);
            }, title, text);
        }
        else
        {
            OkWindowExec.Create((bool a_res) =>
            {
                CommonUtil.SetActiveRecursively(this.gameObject, true);
            }, title, text);
        }
    }

    /// <summary>
    /// Lists the reward items one per line, skipping empty slots. For example, slots A×1 and B×2
    /// give "A×1\nB×2". The newline is left off only after the last array slot.
    /// </summary>
    private string GetRewardItemName()
    {
        string retStr = string.Empty;
        for (int i = 0; i < m_SelectInfo.element.rewardItems.Length; i++)
        {
            if (m_SelectInfo.element.rewardItems[i].item_no > 0)
            {
                ItemElement item_ele = GlobalResources.instance.itemData.find(m_SelectInfo.element.rewardItems[i].item_no);
                retStr = retStr + item_ele.jpName + "×" + m_SelectInfo.element.rewardItems[i].item_num + (i != (m_SelectInfo.element.rewardItems.Length - 1) ? "\n" : string.Empty);
            }
        }

        return retStr;
    }

    /// <summary>
    /// Adds weight × count for each filled slot. Each product is cast to short before it is added,
    /// so totals outside the short range wrap. For example, weight 5 × 3 plus weight 2 × 1 gives
    /// 17.
    /// </summary>
    private short CalcRewardItemWeight()
    {
        short retWeight = 0;
        for (int i = 0; i < m_SelectInfo.element.rewardItems.Length; i++)
        {
            if (m_SelectInfo.element.rewardItems[i].item_no > 0)
            {
                ItemElement item_ele = GlobalResources.instance.itemData.find(m_SelectInfo.element.rewardItems[i].item_no);
                retWeight += (short)(item_ele.weight * m_SelectInfo.element.rewardItems[i].item_num);
            }
        }

        return retWeight;
    }

    /// <summary>
    /// ショートカットにアイテムが登録されているかチェックして、クエスト進捗更新させる.
    /// </summary>
    /// <param name="inItemReward">報酬アイテムリスト.</param>
    private void ShortcutCheck(AchievementElement.RewardItemInfo[] inItemReward) {
        // An empty first slot means there are no item rewards. The loop stops at the first empty
        // slot, so filled slots are expected to come before empty ones. Each item's number and
        // count is passed to quest progress, then all item ids go to the shortcut update in one
        // call.
        if (inItemReward[0].item_no <= 0)
        {
            return;
        }

        var ownItemIds = new List<int>();
        foreach (var itemReward in inItemReward)
        {
            if (itemReward.item_no <= 0)
            {
                break;   
            }

            ownItemIds.Add(itemReward.item_no);
            
            SceneManager.questProgressManager.SetTargetItemInfo(itemReward.item_no, itemReward.item_num);
        }

        ShortCutManager.m_inst.itemShortCutUpdate(ownItemIds.ToArray());
    }

    public override void OnChildClick(GameObject component)
    {
        // Runs the click as a coroutine so the reward claim can wait for the server before
        // finishing.
        StartCoroutine(OnClickTask(component));
    }

    IEnumerator OnClickTask(GameObject component)
    {
        switch (component.name)
        {
            case "RewardButton":
                yield return GetRewardTask();
                break;
            case "BackButton":
                Close(GameConstants.WindowResult.WINDOW_BACK);
                break;
        }
    }

    public override void OnBackKey()
    {
        Close(GameConstants.WindowResult.WINDOW_BACK);
    }

    /// <summary>
    /// The callback runs before DestroyImmediate, so a listener that opens another window does so
    /// while this panel still exists.
    /// </summary>
    void Close(GameConstants.WindowResult windowResult)
    {
        if (WillCloseAll)
        {
            windowResult = GameConstants.WindowResult.Back;
        }
        m_Result(windowResult);
        DestroyImmediate(this.gameObject);
    }

	/// <summary>
	/// Left/right cursor moves are disabled, and the back button becomes the cancel target.
	/// </summary>
	void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus (GetFocusObjList ().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		m_FocusCom.disableDefaultLRMove = true;
		m_FocusCom.SetCancelButtonChange (m_BackButtonLabel.transform.parent.gameObject);
	}

	/// <summary>
	/// Focus order is the description panel's objects, then the reward button, then the back
	/// button. The reward button is listed even when SetInfo has hidden it.
	/// </summary>
	List<GameObject> GetFocusObjList()
	{
		List<GameObject> objList = new List<GameObject> ();

		objList.AddRange (m_DescPanel.GetFocusObjList ());
		objList.Add (m_RewardButtonObj);
		objList.Add (m_BackButtonLabel.transform.parent.gameObject);

		return objList;
	}
}
