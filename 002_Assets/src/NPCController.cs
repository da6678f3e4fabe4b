/*
 * Drives a field NPC. Init places the NPC from an NPCElement and builds its overhead name panel
 * and resident effect, and InitCustomNPC can add weapons, a pet and scale settings. The nested
 * DisplayControl decides visibility from quest conditions, player level and a time window, so
 * CheckDisp and CheckDispAtLevelAndTime should run before SetVisible for the flags to match the
 * current player. A tap enters ExecNPCTapTask, which blocks re-entry, hides the main UI, plays
 * motions and hands off to the static ExecNPCFunctionTask. That task picks and shows the talk
 * text, opens the UI for the NPC type, usually waits until that UI is gone, then restores
 * SceneManager.invalidGamePlay and UIManager.MainUIVisible, the two globals this whole flow
 * shares.
 */
using System.Collections;
using UnityEngine;
using Photon;
using System.IO;
using UGUI;
using Avabel;
using MovieSystem;

/// <summary>
/// Non Player Character
/// </summary>
public class NPCController : FieldPlayerController
{
	/// <summary>
	/// Element this NPC was built from. Most methods read it, so Init (through the NpcElement
	/// setter) must run before them.
	/// </summary>
	NPCElement npcElement;
	/// <summary>
	/// Effect attached to the NPC, set by AddResidentEffect or SetEffectObj. A tap that passes the
	/// guards in ExecNPCTapTask destroys whatever this holds.
	/// </summary>
	GameObject effectObj;
	/// <summary>
	/// Number of finished talks for CountUp NPCs, passed to ExecNPCFunctionTask to choose the count
	/// text. Update zeroes it after TALK_COUNT_RESET_TIME seconds with no new talk.
	/// </summary>
	int talkCount;
	/// <summary>
	/// Time.time when the last counted talk finished. Update compares it with
	/// TALK_COUNT_RESET_TIME.
	/// </summary>
	float talkCountStartTime;
	/// <summary>
	/// True while ExecNPCTapTask is running, so a second tap during a conversation ends at once.
	/// </summary>
	bool m_isUpdateTask;
	private static readonly Vector3 ICON_SCALE = new Vector3(30, 30f, 0f);
	private readonly Color32 NPC_NAME_COLOR = new Color32(255, 255, 0, 255);
	/// <summary>
	/// 会話カウントのリセットが入る時間
	/// </summary>
	private readonly float TALK_COUNT_RESET_TIME = 10f;
	private readonly float UI_LOCAL_POS_Z = 100;		/// <summary> UIの高さ調整 </summary>
	/// <summary>
	/// Whether weapons may be shown. InitCustomNPC clears it when the right-hand weapon item is 0,
	/// and SetVisible combines it with the requested visibility.
	/// </summary>
	private bool m_is_enabled_weapon = true;

	/// <summary>
	/// Holds the four flags that together decide whether the NPC may be shown. The constructor
	/// seeds them from the element's fields, and the Check methods refresh them from live quest,
	/// level and time data.
	/// </summary>
	class DisplayControl
    {
		/// <summary>
		/// True while the hide condition holds. The constructor sets it true whenever a hide
		/// condition exists, so such an NPC stays hidden until CheckDisp finds the condition unmet.
		/// </summary>
		private bool isClearedHideQuest = true;
		/// <summary>
		/// True once the show condition holds. It starts true only when the element has no show
		/// condition.
		/// </summary>
		private bool isClearedShowQuest;
		/// <summary>
		/// Starts true only when the element has no positive level bound; CheckDispLevel refreshes
		/// it from the player's level.
		/// </summary>
		private bool isDisplayableLevel;
		/// <summary>
		/// Starts true only when both display dates carry a year of 1 or less, as an unset DateTime
		/// does. Otherwise CheckDispTime must run before the NPC can be shown.
		/// </summary>
		private bool isDisplayableTime;

		private NPCElement npcElement;

		/// <summary>
		/// All three parts must hold. For example, an NPC whose quest check passes but whose player
		/// level is below showLevel stays hidden.
		/// </summary>
		public bool IsDisplayable { get { return IsDisplayableQuest && isDisplayableLevel && isDisplayableTime; } }
		/// <summary>
		/// The quest part passes only when the hide condition is unmet and the show condition is
		/// met.
		/// </summary>
		private bool IsDisplayableQuest { get { return !isClearedHideQuest && isClearedShowQuest; } }

		/// <summary>
		/// Keeps only the element reference. Until a Check method runs, the flags reflect nothing
		/// but the element's own fields.
		/// </summary>
		public DisplayControl(NPCElement ele)
        {
			npcElement = ele;
			isClearedHideQuest = (npcElement.hideCondition != NPCConditionType.NON);
			isClearedShowQuest = npcElement.showCondition == NPCConditionType.NON;
			isDisplayableLevel = npcElement.hideLevel <= 0 && npcElement.showLevel <= 0;
			isDisplayableTime = npcElement.dispStartDate.Year <= 1 && npcElement.dispEndDate.Year <= 1;
		}

		/// <summary>
		/// Tests one condition against the quest manager's current state. QUEST_PROGRESS_HUNDRED
		/// needs progress of at least 100, and ACHIEVE_ACCEPT tests the cleared-achievement set.
		/// Any type not listed, NON included, returns false.
		/// </summary>
		private bool CheckCondition(NPCConditionType condition, int conditionId)
        {
			switch(condition)
            {
				case NPCConditionType.QUEST_ACCEPT:
					return GameSystem.inst.questManager.ContainsAcceptedQuest(conditionId);

				case NPCConditionType.QUEST_PROGRESS_HUNDRED:
					return GameSystem.inst.questManager.GetQuestProgress(conditionId) >= 100;

				case NPCConditionType.QUEST_CLEAR:
					return GameSystem.inst.questManager.ContainsClearedQuest(conditionId);

				case NPCConditionType.ACHIEVE_ACCEPT:
					return GameSystem.inst.questManager.ContainsClearedAchievement(conditionId);


			}
			return false;
        }

		/// <summary>
		/// Re-evaluates only the conditions whose type equals checkType, or both conditions when
		/// checkType is NON. Example: with hideCondition QUEST_CLEAR and showCondition
		/// QUEST_ACCEPT, a call with QUEST_CLEAR refreshes only isClearedHideQuest and leaves the
		/// show flag as it was.
		/// </summary>
		public void CheckDisp(NPCConditionType checkType)
        {
			if(npcElement.hideCondition != NPCConditionType.NON)
            {
				// When checkType is NON, the condition is compared with itself, so it always
				// matches.
				if(npcElement.hideCondition == (checkType == NPCConditionType.NON ? npcElement.hideCondition : checkType))
                {
					isClearedHideQuest = CheckCondition(npcElement.hideCondition, npcElement.hideConditionId);
                }
            }
			if (npcElement.showCondition != NPCConditionType.NON)
			{
				if (npcElement.showCondition == (checkType == NPCConditionType.NON ? npcElement.showCondition : checkType))
				{
					isClearedShowQuest = CheckCondition(npcElement.showCondition, npcElement.showConditionId);
				}
			}
		}



		public void CheckDispLevel(int level)
        {
			isDisplayableLevel = CheckDispLevelInternal(level);
        }

		private bool CheckDispLevelInternal(int level)
        {
			// && binds tighter than ||, so this reads as "below showLevel" or "above hideLevel",
			// and each bound applies only when it is positive. With showLevel 10 and hideLevel 20,
			// levels 5 and 25 hide the NPC, while 10 through 20 show it.
			if(npcElement.showLevel > 0 && level < npcElement.showLevel ||
				npcElement.hideLevel > 0 && level > npcElement.hideLevel)
            {
				return false;
            }
			return true;
        }

		/// <summary>
		/// Hands the window test to the element and stores the result for IsDisplayable.
		/// </summary>
		public void CheckDispTime(System.DateTime time)
        {
			isDisplayableTime = npcElement.CheckDispTime(time);
        }
    }

	/// <summary>
	/// Null until NpcElement is first assigned, so IsForceDisp and the CheckDisp methods need the
	/// element set first.
	/// </summary>
	private DisplayControl npcDisplayCtrl;

	/// <summary>
	/// NPC 情報
	/// </summary>
	public NPCElement NpcElement
	{
		get { return npcElement; }
		// Assigning a new element discards every flag evaluated so far, so the Check methods must
		// run again afterwards.
		set
		{
			this.npcElement = value;
			npcDisplayCtrl = new DisplayControl(value);
		}
	}

	/// <summary>
	/// Reports the stored DisplayControl result; it runs no check itself.
	/// </summary>
	public bool IsForceDisp
	{
		get { return npcDisplayCtrl.IsDisplayable; }
	}

	public OverheadPanel.OverheadPanelNPC overheadPanel { get; private set; }

	public void SetEffectObj(GameObject obj)
	{
		effectObj = obj;
	}

	/// <summary>
	/// Creates the overhead panel the first time it is needed. An empty name with no panel does
	/// nothing, but an empty name with an existing panel is written into it. Unlike Init, no
	/// campaign text is placed before the name.
	/// </summary>
	public void SetName(string name)
	{
		if (string.IsNullOrEmpty(name) && !overheadPanel)
		{
			return;
		}
		if(!overheadPanel)
        {
			overheadPanel = UIManager.inst.overheadRoot.AddPanelNPC(this);
        }
		overheadPanel.npcName = name;
		overheadPanel.iconName = npcElement.iconName;
	}

	/// <summary>
	/// NPCの表示、非表示
	/// </summary>
	/// <param name="visible"></param>
	public void SetVisible(bool visible)
	{
		// When the display checks fail, the requested value is ignored. Rendering, colliders and
		// the pet are turned off, and only once, because isRendering is cleared on the first pass.
		if (IsForceDisp == false)
		{
			if (this.isRendering)
			{
				this.isRendering = false;
				CommonUtilBase.RenderChange(this.gameObject, false);
				CommonUtilBase.ColliderChange(this.gameObject, false);

				if (this.PetCtrl != null) PetCtrl.IsVisible = false;
			}
			return;
		}
		// A request equal to the current state changes nothing.
		if (this.isRendering != visible)
		{
			this.isRendering = visible;

			// For objType 2, renderers and colliders stay on in both states and weapon display is
			// left alone. Only isRendering and the pet follow the request.
			if (NpcElement.objType == 2)
            {
				CommonUtilBase.RenderChange(this.gameObject, true);
				CommonUtilBase.ColliderChange(this.gameObject, true);
			} else
            {
				CommonUtilBase.RenderChange(this.gameObject, visible);
				CommonUtilBase.ColliderChange(this.gameObject, visible);
                // Weapons appear only when the NPC is visible and InitCustomNPC allowed them.
                WeaponDispChange(m_is_enabled_weapon && visible);
            }

            if (this.PetCtrl != null) PetCtrl.IsVisible = visible;
        }
	}

    //============================================================
    //[概　要] NPCの名前だけ表示,非表示
    //[引　数] isVisible → true : 表示, false : 非表示
    //============================================================
    public void SetNameVisible(bool isVisible)
    {
    }

    protected override void Start()
	{
		base.Start();
		// An NPC that starts hidden also hides its shadow. Only the first Renderer found under
		// shadowObj is disabled.
		if (isRendering == false && shadowObj != null)
		{
			Renderer renderer = shadowObj.GetComponentInChildren<Renderer>();
			if (renderer != null) renderer.enabled = false;
		}
	}

	/// <summary>
	/// NPCの初期化
	/// </summary>
	/// <param name="npcEle"></param>
	/// <returns></returns>
	public void Init(NPCElement npcEle)
	{
		// Order matters here. fieldPlayer must exist before its name and height are written, and
		// NpcElement must be assigned, which builds DisplayControl, before any visibility or name
		// call.
		this.seatId = SeatNo.None;
		fieldPlayer = FieldPlayer.InitFieldPlayer(gameObject, GameConstants.PlayerType.Npc, GameConstants.TeamType.Empty);
		fieldPlayer.playerType = GameConstants.PlayerType.Npc;
		this.NpcElement = npcEle;
		fieldPlayer.playerName = npcEle.name;
		gameObject.name = "NPC" + npcEle.name;
		fieldPlayer.tall = npcEle.tall;

		// isObjNPC makes LateUpdate skip the shadow update and makes AnimationPlay skip borrowing
		// the player's motions.
		isObjNPC = npcEle.objType == 2;

		gameObject.transform.position = npcEle.position;
		gameObject.transform.rotation = Quaternion.Euler(new Vector3(0, npcEle.directionY, 0));
		// Resets the CountUp talk state, so a reused controller starts again from count 0.
		talkCount = 0;
		talkCountStartTime = 0.0f;

		// Only named NPCs get an overhead panel. The shown name is the campaign text from
		// RoutineCampaignUtil followed by the element's name.
		if (npcEle.name != string.Empty)
		{
			overheadPanel = UIManager.inst.overheadRoot.AddPanelNPC(this);
			overheadPanel.npcName = RoutineCampaignUtil.GetCampaignNPCText(npcEle) + npcEle.name;
			overheadPanel.iconName = npcEle.iconName;
		}


		//NPC常設エフェクトの追加（このインスタンスが存在する間は消えない）
		AddResidentEffect();

	}

	/// <summary>
	/// Stops early in three cases: no effect id, no matching EffectElement, or no object returned
	/// by EffectManager. The first two leave effectObj untouched; the third leaves it null.
	/// </summary>
	private void AddResidentEffect()
	{
		if (string.IsNullOrEmpty(NpcElement.resident_effect_id))
		{
			return;
		}

		EffectElement element = GlobalResources.instance.effectData.find(NpcElement.resident_effect_id);
		if (element == null)
		{
			return;
		}

		effectObj = EffectManager.inst.GetEffectObject(EffectManager.GetSystemEffectPath(element));
		if (effectObj == null)
		{
			return;
		}

		// Parents the effect to the NPC at its origin. Its world rotation is reset, so it does not
		// take on the NPC's current facing.
		effectObj.transform.parent = transform;
		effectObj.transform.localPosition = Vector3.zero;
		effectObj.transform.rotation = Quaternion.identity;
		CommonUtilBase.SetActiveRecursively(effectObj, true);
	}

	/// <summary>
	/// Acts only for elements flagged is_custom_npc and reads NpcElement, so Init must run first.
	/// It wires the base controller's animation and avatar fields and derives weapon categories
	/// from the item ids. It then sheathes weapons as configured and applies the pet and scale
	/// settings.
	/// </summary>
	public void InitCustomNPC()
	{
		if (NpcElement.is_custom_npc)
		{
			var element = NpcElement.custom_element;
			charAnim = GetComponentInChildren<Animation>();
			avatar = gameObject;
			ava = element.avatar_display;
			//現在装備武器タイプ取得
			equip_weapon_category = ItemUtil.GetWeaponCategory(element.right_weapon_item);
			// A left item of 0 means left_weapon_type keeps its previous value. The dual type is
			// still computed from both ids.
			if (element.left_weapon_item != 0)
			{
				left_weapon_type = ItemUtil.GetWeaponCategory(element.left_weapon_item);
			}
			//二刀流かどうかチェック
			dual_weapon_type = ItemUtil.GetDualType(element.right_weapon_item, element.left_weapon_item);

			// Collects every child transform before FindWeaponObject and the bone lookup run.
			all_transform = gameObject.GetComponentsInChildren<Transform>();
			// 武器オブジェクトを検索
			FindWeaponObject();

			if (element.is_sheathing_right_weapon)
			{
				SheatheWeapon(true);
			}
			if (element.is_sheathing_left_weapon)
			{
				SheatheWeapon(false);
			}
			// A right item of 0 turns weapon display off, both here and in later SetVisible calls.
			m_is_enabled_weapon = element.right_weapon_item != 0;
			// The SkinnedMeshRenderer on the Hips bone is registered only when that bone exists.
			viewModelTrans = getBone("Hips");
			if (viewModelTrans != null)
				SetViewModelRenderer(viewModelTrans.GetComponent<SkinnedMeshRenderer>());
			WeaponDispChange(m_is_enabled_weapon);

			TakePetNo = element.pet_id;
			ScaleAdd = element.add_character_scale;
		}
	}

	/// <summary>
	/// 初回ログイン時表示を行ったかどうかをチェックし表示が完了していない場合はメッセージの表示を行います
	/// メッセージ表示を行った場合 return true
	/// </summary>
	/// <returns></returns>
	public bool CreateFirstLoginMessage()
	{
		// The flag is stored per player number. Only a stored value of exactly 1 starts the
		// coroutine; the default 0, or any other value, returns false. A true result means the
		// task has started, not that it has finished.
		string key = GameConstants.FIRST_LOGIN_PLEASE_TOUCH + PlayerController.inst.fieldPlayer.playerNo;
		int count = PlayerPrefs.GetInt(key, 0);
		if (count == 1)
		{
			//初回メッセージ表示
			StartCoroutine(FirstLoginMessageTask());

            return true;
		}
		return false;
	}


	/// <summary>
	/// NPCを初タッチ時の処理
	/// </summary>
	/// <returns></returns>
	IEnumerator FirstLoginMessageTask()
	{
		//NPCタッチ処理
		yield return ExecNPCTapTask();
		// チュートリアル実行
		if(TutorialFlowManager.instance)
			yield return TutorialFlowManager.instance.CallTask(null, 1);
	}

	/// <summary>
	/// Only CountUp NPCs age their talk counter.
	/// </summary>
	void Update()
	{
		if (NpcElement.textType == NpcTextType.CountUp)
		{// 一定時間以上経過したならカウントリセット
			// Example: a talk ending at Time.time 50 stores 50. At 60 or later, with talkCount
			// above 0, both fields drop back to 0, and the next talk uses count 0 again.
			if (0 < talkCount && TALK_COUNT_RESET_TIME <= (Time.time - talkCountStartTime))
			{
				this.talkCount = 0;
				this.talkCountStartTime = 0;
			}
		}
	}

	/// <summary>
	/// 影の頂点座標を子オブジェクトに書き込む処理になっている
	/// </summary>
	void LateUpdate()
	{
		//	当たり判定のあるオブジェクトのみ、影をつける.
		if (!isObjNPC)
		{
			// Only non-object NPCs move their shadow, using the current height.
			UpdateShadowPosition(transform.position.y);
		}
	}

	/// <summary>
	/// Forwards to DisplayControl. Pass NON to re-check both quest conditions.
	/// </summary>
	public void CheckDisp(NPCConditionType checkType)
    {
		npcDisplayCtrl.CheckDisp(checkType);
	}

	/// <summary>
	/// Refreshes the level and time flags from the local player's level and the server clock.
	/// SetVisible then reads the result through IsForceDisp.
	/// </summary>
	public void CheckDispAtLevelAndTime()
    {
		npcDisplayCtrl.CheckDispLevel(PlayerController.inst.playerStatus.level);
		npcDisplayCtrl.CheckDispTime(SceneManager.serverTimeManager.SeverTime);
	}

	/// <summary>
	/// Tests the element's time window directly and stores nothing in DisplayControl.
	/// </summary>
	public bool CheckDispTime()
	{
		return NpcElement.CheckDispTime(SceneManager.serverTimeManager.SeverTime);
	}

	/// <summary>
	/// NPCをタッチした
	/// </summary>
	public void ExecNPCTap()
	{
		// Runs the tap flow as a coroutine on this component, so it stops if the GameObject is
		// deactivated or destroyed.
		StartCoroutine(ExecNPCTapTask());
	}

	IEnumerator ExecNPCTapTask()
	{
		NPCType npcType = (NPCType)npcElement.npcType;

		// Shortcut buttons are cancelled before any guard runs, so even a rejected tap cancels
		// them.
		ShortCutManager.m_inst.AllButtonCancel();

		//攻城兵器の管制官
		if (TowerAttackController.m_inst != null && TowerAttackController.m_inst.IsAttackGuild)
		{
			// Taps are ignored while TowerAttackController reports IsAttackGuild.
			yield break;
		}

		//商会建物
		if (npcType == NPCType.GUILD_BUILDING)
		{
			yield break;
		}

		if (IsForceDisp == false)
		{
			yield break;
		}

		if (UIManager.MainUIVisible == false)
		{
			yield break;
		}

		// Re-entry guard: a tap that arrives while a talk is running is dropped, not queued.
		if (m_isUpdateTask == true)
        {
			yield break;
		}

		m_isUpdateTask = true;

		// invalidGamePlay is set to the opposite of receive_damage, and the main UI is hidden. The
		// cases in ExecNPCFunctionTask restore both when their UI closes.
		SceneManager.invalidGamePlay = !npcElement.receive_damage;
		UIManager.MainUIVisible = false;
		// Unity's null check is false for a destroyed object, so later taps skip this.
		if (effectObj != null) Destroy(effectObj);

		// 会話始動アニメーション
		if (charAnim != null && npcElement.tap_start_motion_name != string.Empty)
		{
			yield return AnimationPlay(npcElement.tap_start_motion_name, false);
		}
		// talkCount is passed before it is incremented, so a CountUp NPC's first talk uses count
		// 0, its second uses 1, and so on.
		yield return ExecNPCFunctionTask(NpcElement, talkCount, this);

		if (npcElement.textType == NpcTextType.CountUp)
		{
			this.talkCount++;
			this.talkCountStartTime = Time.time;
		}

		// 会話終了アニメーション
		if (npcElement.event_end_motion_name != string.Empty)
		{
			// AnimationPlay returns at once when charAnim is null, so only the name is checked
			// here.
			yield return AnimationPlay(npcElement.event_end_motion_name, true);
		}


		// Cleared before NpcTapEvent, so a new tap is accepted as soon as the talk is over.
		m_isUpdateTask = false;

        GameSystem.inst.eventDefinesManager.NpcTapEvent(npcElement.npcNo);
	}

	/// <summary>
	/// NPCの機能実行
	/// </summary>
	/// <param name="npcElement"></param>
	/// <returns></returns>
	public static IEnumerator ExecNPCFunctionTask(NPCElement npcElement, int talkCount, FieldPlayerController fieldPlayerController)
	{
		NPCType npcType = (NPCType)npcElement.npcType;
		string firstMessageText = string.Empty;
		string key = string.Format("NpcTalkHistory_{0}_{1}", PlayerController.inst.fieldPlayer.playerNo, npcElement.npcNo);
		// The history key combines player number and NPC number. It is set to 1 before the first
		// text is fetched, so a first talk with no first text still counts as the first.
		bool isFirstTalk = PlayerPrefs.GetInt(key, 0) == 0;
		if (isFirstTalk == true)
		{// 初回会話
			PlayerPrefs.SetInt(key, 1);
			firstMessageText = GlobalResources.instance.npcTextData.GetFirstText(npcElement.npcNo);
		}
		// With no first-talk text, textType chooses among the level-based, random and count-based
		// texts, and message1 is the last fallback. Example: a CountUp NPC on its third talk asks
		// GetCountText for count 2, and only if that is empty shows message1.
		if (string.IsNullOrEmpty(firstMessageText))
		{
			if (npcElement.textType == NpcTextType.LEVEL)
			{
				firstMessageText = GlobalResources.instance.npcTextData.GetText(npcElement.npcNo, PlayerController.inst.playerStatus.level, PlayerController.inst.playerStatus.reincarnationCount);
			}
			else if (npcElement.textType == NpcTextType.Rundom)
			{
				firstMessageText = GlobalResources.instance.npcTextData.GetRandomText(npcElement.npcNo, PlayerController.inst.playerStatus.level, PlayerController.inst.playerStatus.reincarnationCount);
			}
			else if (npcElement.textType == NpcTextType.CountUp)
			{
				firstMessageText = GlobalResources.instance.npcTextData.GetCountText(npcElement.npcNo, talkCount);
			}
		}
		if (string.IsNullOrEmpty(firstMessageText))
		{
			firstMessageText = npcElement.message1;
		}



		string npcName = npcElement.name;

		if (npcType == NPCType.Quest)
		{
			// This key holds no player or NPC number, so message2 replaces the text only on the
			// first talk with any quest NPC on this device, whichever player is logged in.
			if (PlayerPrefs.GetInt("QuestNPCFirstTalk") == 0)
			{
				firstMessageText = npcElement.message2;
				PlayerPrefs.SetInt("QuestNPCFirstTalk", 1);
			}
		}

		//アカウント紐付けされていない場合はアカウント開始画面へ
		if (!Avabel.Context.AsbAuthService.isGarnorexAccountLongin && 
			Avabel.CommonUtil.isNeedGarnorexAccountNPC(npcElement.npcNo))
		{
			// Replacing the type sends the switch to the AsbAccountNpc case, which shows a notice
			// instead of the NPC's own function.
			npcType = NPCType.AsbAccountNpc;
		}

		// These types skip the shared message window: they go straight to their own UI, and WvW
		// shows its text inside its own case.
		if (npcType == NPCType.SecondJobChange ||
			npcType == NPCType.OfficialPv ||
			npcType == NPCType.SiegeReception ||
			npcType == NPCType.JobChange ||
			npcType == NPCType.Tutorial ||
			npcType == NPCType.WvW ||
			npcType == NPCType.CrystalCase ||
			npcType == NPCType.ThirdJobChange
			)
		{ }
		else if (firstMessageText != string.Empty)
		{
			// WaitWhile relies on Unity's null check, so the wait ends once the window object has
			// been destroyed.
			var msgWin = PagedMessageWindow.Create(null);
			msgWin.SetMessageInfo(firstMessageText, npcName);
			yield return new WaitWhile(() => msgWin);
		}

		if (npcElement.helpNo != 0)
		{
			// The number is cast to byte, so only its low eight bits reach the help book; 300
			// would arrive as 44.
			HelpBookManager.m_inst.HelpUpdateMessage((byte)npcElement.helpNo);
		}

		// The achievement call runs to completion, with its result ignored, before the
		// type-specific UI opens.
		yield return CommonApi.AchieveNpcTalkEventStart(dst => { }, npcElement.npcNo);

		AppMovieSystem.GetInstance().HandleRequest(Phenomenon.NpcTalk, npcElement.npcNo);

		// Most cases open a window, wait until its object is destroyed or a finish flag is set,
		// then clear invalidGamePlay and show the main UI. Cases that do not restore both here say
		// so where they occur.
		switch (npcType)
		{
			case NPCType.WeaponShop: //=-= 武器商
			case NPCType.Shop:   //=-= アイテム屋
			case NPCType.ArmorShop:
			{
				var createShopMenu = Resources.Load("ui/ShopWindow/ShopWindowManager");
				GameObject obj = (GameObject)Instantiate(createShopMenu);
				// Instantiate adds (Clone) to the name; copying the prefab name removes it.
				obj.name = createShopMenu.name;
				ShopWindowManager shopWindowManager = obj.GetComponent<ShopWindowManager>();
                shopWindowManager.SetShopNo(npcElement.shopNo);
                shopWindowManager.NpcType = npcType;

				while (obj != null)
					yield return null;

				// Queues a quest progress check once the shop window has closed.
				SceneManager.questProgressManager.ReservationQuestProgressCheck(0);
				SceneManager.invalidGamePlay = false;
				UIManager.MainUIVisible = true;
			}
			break;

            //=-= チャレンジダンジョン受付
            case NPCType.Dungeon:
                {
                    // The return value chooses between the ChallengeDungeonMenuManager prefab and
                    // the DungeonSelectMenu prefab. Neither branch waits or restores the globals
                    // here.
                    bool decrypt = GameConstants.CheckEvolutionDungeonBlockLang(StringTable.languageType);
                    if (decrypt == true)
                    {
                        GameObject resObj = Instantiate(Resources.Load("ui/ChallengeDungeon/ChallengeDungeonMenuManager")) as GameObject;
                        ChallengeDungeonMenuManager menuWindow = resObj.GetComponent<ChallengeDungeonMenuManager>();
                        menuWindow.npcElement = npcElement;
                    }
                    else
                    {
                        GameObject resObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/RundomDungeon/DungeonSelectMenu");
                        DungeonSelectMenu menuWindow = resObj.GetComponent<DungeonSelectMenu>();
                        menuWindow.npcElement = npcElement;
                    }
                }
                break;
            //=-= 変幻の儀
            case NPCType.Blacksmith:
            {
                // Opens the upgrade menu without waiting; this case does not restore the globals.
                CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipEvolutionMenu/UpgradeUISelectMenu", false);
            }
            break;

            //=-= 商会
            case NPCType.Guild:
                {
                    //商会メニュー作成
                    GameObject menuObj = GuildManager.m_inst.GuildNpcMenuCreate();

                    while (menuObj)
                        yield return null;

                    SceneManager.invalidGamePlay = false;
                    UIManager.MainUIVisible = true;
                }
                break;

            //=-= 倉庫
            case NPCType.Warehouse:
            {
                // The warehouse reports closing through its OnClose event, so a flag tracks
                // completion instead of object destruction.
                var isFinish = false;
                var wnd = WarehouseWindowManager.Create();
                wnd.OnClose += () => isFinish = true;
                yield return new WaitWhile(() => !isFinish);

                SceneManager.invalidGamePlay = false;
				// While NetManager reports isAcShopReading, the main UI is left hidden. The
				// JobChange, SecondJobChange and Quest cases follow the same rule.
				if (!NetManager.inst.isAcShopReading)
				{
					UIManager.MainUIVisible = true;
				}
                SceneManager.questProgressManager.ReservationQuestProgressCheck(0);
            }
            break;

            //=-= 保管所
            case NPCType.GoldWarehouse:
            {
                var isFinish = false;
                var wnd = GoldWarehouse.Control.GoldWarehouseTaskSelectController.Create();
                wnd.OnClose += () => isFinish = true;
                yield return new WaitWhile(() => !isFinish);

                SceneManager.invalidGamePlay = false;
                UIManager.MainUIVisible = true;
            }
                break;

			//=-= 露天商出店
			case NPCType.StreetStall:
			{
				var resObj = Resources.Load("ui/StreetStall/StreetStallManager");
				GameObject obj = (GameObject)Instantiate(resObj);
				// The restore lines sit after this block but still inside the case.
				while (obj)
					yield return null;
			}

			SceneManager.invalidGamePlay = false;
			UIManager.MainUIVisible = true;
			break;

			//=-= PvP
			case NPCType.PvP:
			case NPCType.EventPvP:
			{
				var resObj = Resources.Load("ui/PvRoomCreate/PvRoomWindowManager");
				GameObject obj = (GameObject)Instantiate(resObj);
				var window = obj.GetComponent<PvRoomWindowManager>();
                window.NPCShopNo = npcElement.shopNo;
				// Only EventPvP marks the window as an event room; plain PvP leaves the flag at
				// its default.
				if (npcType == NPCType.EventPvP)
				{
					window.IsEventPvP = true; // PvPイベント部屋を立てる時用のフラグ
				}
				while (obj)
					yield return null;
			}

			SceneManager.invalidGamePlay = false;
			UIManager.MainUIVisible = true;
			break;

			//=-= チュートリアル関係
			case NPCType.Tutorial:
            {
				var controller = TutorialManager.inst;
				// With a TutorialManager instance, its window task is awaited. Otherwise the
				// prefab is instantiated and the globals are restored at once, without waiting.
				if(controller != null)
                {
					yield return controller.CreateWindow();
				}
				else
				{
					Instantiate(Resources.Load("ui/Tutorial/TutorialManager"));
				}

				SceneManager.invalidGamePlay = false;
				UIManager.MainUIVisible = true;
			}
			break;

			//=-= ジョブ転職
			case NPCType.JobChange:
				{
					// JobChange and SecondJobChange share this flow, which ends with an
					// achievement quest progress check instead of the plain one.
					GameObject resObj = JobWindowManager.Create(npcElement);
					while (resObj != null)
						yield return null;

					SceneManager.invalidGamePlay = false;
					if (!NetManager.inst.isAcShopReading)
					{
						UIManager.MainUIVisible = true;
					}
					SceneManager.questProgressManager.ReservationAchieveQuestProgressCheck(0f);
				}
				break;

			//=-= 掲示板
			case NPCType.GuildBoard:
				{
					GameObject wndObj = GuildManager.m_inst.GuildBoardMenuCreate();
					while (wndObj)
						yield return null;

					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				}
				break;

			//=-= PvPランキング
			case NPCType.RankingBoard:
				{
					bool is_finished = false;

					// This scene client reports completion through its Start callback, so the case
					// hides the UI itself and polls the flag. The WvW rank, MyRoom, MyRoomEnter,
					// ItemExchange and ModelRoom cases work the same way.
					SceneManager.invalidGamePlay = true;
					UIManager.MainUIVisible = false;

					var scene = new PvPRanking.UIClient();
					scene.Start(() => is_finished = true);

					while (!is_finished)
						yield return null;

					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				}
				break;

			//=-= 移動オブジェクト
			case NPCType.Transporter:
				{
					// Only a false result from the menu restores the globals; a true result leaves
					// them as they are.
					var Transporter = TransporterNpcMenu.Create(res =>
					{
						if (res == false)
						{
							SceneManager.invalidGamePlay = false;
							UIManager.MainUIVisible = true;
						}
					},
						npcElement.fieldNo,
						npcElement.shopNo);

					while (Transporter)
						yield return null;
				}
				break;

			//=-= 加工商
			case NPCType.Production:
				{
					GameObject menuObj = CreateWindowManager.CreateWindowManagerCreate(npcElement.shopNo, npcElement.eventNo);
					while (menuObj)
						yield return null;

					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				}
				break;
			//=-= PvP専用の通路
			case NPCType.PvTransporter:
				{
					GameObject obj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("ui/PvTransfer/PvTransferManager"));
					while (obj)
						yield return null;
				}
				SceneManager.invalidGamePlay = false;
				UIManager.MainUIVisible = true;
				break;

			//超進化素材袋
			case NPCType.UPGRADE_ITEM_BAG:
				{
					GameObject evolutionObj = EvolutionBagWindow.Create(ret => { }).gameObject;
					while (evolutionObj)
						yield return null;
				}
				SceneManager.invalidGamePlay = false;
				UIManager.MainUIVisible = true;
				break;

			//=-= クエスト関連
			case NPCType.Quest:
				{
					GameObject obj = QuestUtil.CreateNPCQuestMenu(npcElement.shopNos);
					while (obj) yield return null;

					SceneManager.invalidGamePlay = false;
					if (!NetManager.inst.isAcShopReading)
					{
						UIManager.MainUIVisible = true;
					}
					break;
				}

			case NPCType.OfficialPv:
				{
					// 公式PVP
					GameObject obj = OfficialPvMenuManager.Create(npcElement.npcNo, npcElement.shopNos).gameObject;
					while (obj) yield return null;

					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				}
				break;

			case NPCType.SecondJobChange:
				{
					GameObject resObj = JobWindowManager.Create(npcElement);
					while (resObj != null)
						yield return null;

					SceneManager.invalidGamePlay = false;
					if (!NetManager.inst.isAcShopReading)
					{
						UIManager.MainUIVisible = true;
					}
					SceneManager.questProgressManager.ReservationAchieveQuestProgressCheck(0f);
				}
				break;

			//=-= 守護者占有アイテム（武装商）
			case NPCType.OccupiedTowerItemBox:
				{
					GameObject obj = OccupiedTowerItemBox.Create(new[] { npcElement.shopNo }).gameObject;
					while (obj != null)
					{
						yield return null;
					}

					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				}
				break;

			//=-= 守護者占有アイテム生産（攻城拠点）
			case NPCType.SiegeReception:
				{
					GameObject obj = SiegeMenuWindowManager.Create(npcElement.npcNo, SiegeMenuWindow.CreateMode.EntranceRoom).gameObject;
					while (obj != null)
					{
						yield return null;
					}

					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				}
				break;

			//旗（チーム登録）
			case NPCType.SiegePreparation:
				{
					GameObject obj = SiegeMenuWindowManager.Create(npcElement.npcNo, SiegeMenuWindow.CreateMode.PreparationRoom).gameObject;
					while (obj != null)
					{
						yield return null;
					}

					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				}
				break;

			//=-= ギルド攻城戦支柱
			case NPCType.ReviveObject:
				//防衛ラインのNPC
				if(TowerAttackController.m_inst != null && TowerAttackController.m_inst.IsAttackGuild == false)
				{	TowerAttackController.m_inst.ObjReviveStart( fieldPlayerController.siegeObjectID );
				}else //通常
				{
					// Runs when there is no TowerAttackController or IsAttackGuild is true, and
					// only restores the globals. In the other branch, ObjReviveStart runs with the
					// controller's siegeObjectID and the globals are left unchanged.
					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				}
				break;

			//=-= 古代遺跡転送
			case NPCType.GuildDedicatedMap:
				{
					GameObject obj = GuildDedicatedMapMenu.Create(npcElement.shopNo).gameObject;
					while (obj) yield return null;

					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				}
				break;

			//ヘアサロンNPC
			case NPCType.HairSalon:
				{
					var window = HairSalonDialog.Create();
					while (window) yield return null;

					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				}
				break;


			// チャレンジダンジョン報告所
			case NPCType.ChalleDunRewardbox:
				{
					if (ChallengeDungeonRewardManager.inst != null)
					{
						// The reward window is awaited only when the manager exists; the globals
						// are restored either way.
						yield return ChallengeDungeonRewardManager.inst.CreateRewardWindow(fieldPlayerController.GeneralValue);
					}
					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				}
				break;

			// キューブダンジョン転送
			case NPCType.QueDunTransporter:
				{
					var Transporter = UnityEngine.Object.Instantiate<GameObject>(UnityEngine.Resources.Load("ui/QueDunTransfer/QueDunTransfer") as GameObject);
					QueDunTransfer queDunTransfer = Transporter.GetComponent<QueDunTransfer>();
					if (queDunTransfer != null)
					{
						queDunTransfer.ShopNo = npcElement.shopNo;
					}
					while (Transporter) yield return null;

					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				}
				break;

			// バトルステージ
			case NPCType.TechBattle:
				{
					GameObject battle = TechBattleManager.Create(npcElement).gameObject;
					while (battle) yield return null;

					// Unlike most cases, invalidGamePlay also stays set while isAcShopReading is
					// true.
					if (!NetManager.inst.isAcShopReading)
					{
						SceneManager.invalidGamePlay = false;
						UIManager.MainUIVisible = true;
					}
					break;
				}

			//=-= ペット
			case NPCType.PetCustodian:
				{
					
					var wnd =  PetWindowManager.Create();
					while (wnd != null ) yield return null;

					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				}
				break;
			//=-=  攻城兵器のNPCとの会話
			case NPCType.WvWConsoleObject:
				{
					// invalidGamePlay is cleared before the console opens as well as after, so the
					// flag is already false while the console is shown.
					SceneManager.invalidGamePlay = false;


					var window = WvWConsole.MainWindow2.Create (fieldPlayerController.siegeObjectID);
					while (window != null) 
						yield return null;

					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				}
				break;

            //=-= WvWのランク関係
            case NPCType.WvWRankGet:
                {
                    SceneManager.invalidGamePlay = true;
                    UIManager.MainUIVisible = false;

                    bool is_finished = false;
                    var scene = new WvWRank.UIClient();
                    scene.Start(() => is_finished = true);

                    while (!is_finished)
                        yield return null;

                    SceneManager.invalidGamePlay = false;
                    UIManager.MainUIVisible = true;

                    break;
                }

            //=-= WvW他PGからサーバー移動と官邸に戻る。
            case NPCType.WvW:
				{
					// On a WvW server, the text choice is repeated without the first-talk step,
					// because WvW skipped the shared message. A yes/no dialog follows: yes starts
					// the server change and leaves the globals untouched, and no restores them.
					if( GameConstants.IsWvWServer( ServerInfo.currentServerInfo.worldNo))
					{
						string firstMessageText2 = string.Empty;
						if (npcElement.textType == NpcTextType.LEVEL)
						{
							firstMessageText2 = GlobalResources.instance.npcTextData.GetText(npcElement.npcNo, PlayerController.inst.playerStatus.level, PlayerController.inst.playerStatus.reincarnationCount);
						}
						else if (npcElement.textType == NpcTextType.Rundom)
						{
							firstMessageText2 = GlobalResources.instance.npcTextData.GetRandomText(npcElement.npcNo, PlayerController.inst.playerStatus.level, PlayerController.inst.playerStatus.reincarnationCount);
						}
						else if (npcElement.textType == NpcTextType.CountUp)
						{
							firstMessageText2 = GlobalResources.instance.npcTextData.GetCountText(npcElement.npcNo, talkCount);
						}
						if (firstMessageText2 == string.Empty)
						{
							firstMessageText2 = npcElement.message1;
						}

						// メッセージ表示
						var windowObj = PagedMessageWindow.Create(null);

						windowObj.SetMessageInfo(firstMessageText2, npcName);
						while (windowObj != null)
						{
							yield return null;
						}

						YesNoExec.Create(
                            (res) =>
                            {
                                if(res)
                                {
									NetManager.inst.ChangeWvsWToOriginalServerStart();
								}
								else
                                {
									SceneManager.invalidGamePlay = false;
									UIManager.MainUIVisible = true;
								}
							},
								StringTable.GetStringTable( (StringTable.TableData)4185),
								 StringTable.GetStringTable((StringTable.TableData)4186));
					}
					else
					{
						//攻城戦サーバー時間を取得して、現時間で検索をかける。
						WvWTimeTableElement wvwTimeTable = null;
						var inSession = false;
						CommonUtilBase.CreateConnectDialog();
						// Converts the server time to local time and looks for a period containing
						// it; if there is none, it takes the next period. inSession is true only
						// for a current period, while wvwTimeTable may also hold an upcoming one.
						yield return CommonApi.GetServerTime(t =>
						{
							var convertedTime = CommonUtilBase.GetTimeOnLocale(t);
							wvwTimeTable = GlobalResources.instance.wvwTimeTableData.FindPeriod(convertedTime);

							// 攻城戦期間中なら「攻城参加中のリストを表示」する。
							inSession = wvwTimeTable != null;
							if (!inSession)
							{
								wvwTimeTable = GlobalResources.instance.wvwTimeTableData.FindPeriodNext(convertedTime);
							}
						});
						CommonUtilBase.DeleteConnectDialog();

						if (inSession || wvwTimeTable != null)
						{
							// Text 0 of this NPC is shown for both a current and an upcoming
							// period, and only when it is not empty.
							string sessionMessageText = GlobalResources.instance.npcTextData.GetText(npcElement.npcNo, 0);

							if (sessionMessageText.Length > 0)
							{
								var sessionMessageWindow = PagedMessageWindow.Create(null);
								sessionMessageWindow.SetMessageInfo(sessionMessageText, npcName);

								while (sessionMessageWindow != null)
								{
									yield return null;
								}
							}
						}

						if (inSession)
						{
							// If WorldOverCharacterInfoGetStart returns no value, the prepare
							// window opens fresh. If it returns a value, the prepare menu opens;
							// its info button can lead, after a confirmation, to the prepare
							// window seeded with that value.
							WvwSimpleCopyCharacterInfo? copyCharaInfo = null;

							CommonUtilBase.CreateConnectDialog();
							yield return CommonApi.WorldOverCharacterInfoGetStart(
																		(res, dst) => copyCharaInfo = dst);
							CommonUtilBase.DeleteConnectDialog();

							if (!copyCharaInfo.HasValue)
							{
								var prepareWnd = WvW.PrepareWindow2.Create();

								while (prepareWnd != null)
									yield return null;
							}
							else
							{
								var wndPrepareMenu = WvWPrepareMenuWindow.Create();
								var isChange = false;
								wndPrepareMenu.PrepareInfoWindow.SetAction(WvWInformationWindow.UIEventType.ButtonClick, () =>
								{
									// isPopupLock is set before closing, and isChange records that
									// the menu was closed through this button.
									wndPrepareMenu.isPopupLock = true;
									isChange = true;
									wndPrepareMenu.CloseWindow();
								});
								yield return new WaitWhile(() => wndPrepareMenu != null);

								if (isChange)
								{
									var isYes = false;
									yield return (CommonApiBase.YesNoDialogTask(obj => isYes = obj,
										StringTable.GetStringTable((StringTable.TableData)4189), StringTable.GetStringTable((StringTable.TableData)4143),
										StringTable.GetStringTable((StringTable.TableData)4197),
										StringTable.GetStringTable((StringTable.TableData)2), true, null));

									if (isYes)
									{
										var wnd = WvW.PrepareWindow2.Create(copyCharaInfo);

										while (wnd != null)
											yield return null;
									}
								}
							}
						}
						else
						{
							// Outside a session, an upcoming period opens the prepare menu. With
							// no period at all, text 1 is shown if it is not empty.
							if (wvwTimeTable != null)
							{
								var wndPrepareMenu = WvWPrepareMenuWindow.Create();
								while (wndPrepareMenu != null)
									yield return null;

							}
							else
							{
								string firstMessageText2 = string.Empty;
								firstMessageText2 = GlobalResources.instance.npcTextData.GetText(npcElement.npcNo, 1);

								if (firstMessageText2.Length > 0)
								{
									var windowObj2 = PagedMessageWindow.Create(null);
									windowObj2.SetMessageInfo(firstMessageText2, npcName);

									while (windowObj2 != null)
									{
										yield return null;
									}
								}
							}
						}

						// Both off-server branches end here and restore the globals.
						SceneManager.invalidGamePlay = false;
						UIManager.MainUIVisible = true;
					}

				}
				break;

            // ギルド攻城戦報酬告知
            case NPCType.UserRaidRewardbox:
				{
					// Starts as ERROR, so a window that closes without reporting never triggers
					// the auto delete.
					var result = ServerApiResult.ERROR;
					UserRaidRewardWindow window = UserRaidRewardWindow.Create(res => result = res, fieldPlayerController.userRaidUID);
					while (window != null)
						yield return null;

					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;

					// The NPC is removed only when auto delete is on and the server reported OK.
					if (fieldPlayerController.userRaidRewardAutoDelete && result == ServerApiResult.GAMEAPIRESULT_OK)
					{
						SceneManager.npcManager.DestroyNPC(fieldPlayerController);
					}
				}
				break;

			// ユーザーレイド転送
			case NPCType.UserRaidReception:
				{
					GameObject obj = UnityEngine.Object.Instantiate<GameObject>(Resources.Load("ui/UserRaid/UserRaidTransfer") as GameObject);
					while (obj) yield return null;

					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				}
				break;

			//=-= キャラクターリセット
			case NPCType.Reset:
				// The window does not block this coroutine; its callback restores the globals.
				WindowManager.Create((res) =>
				 {
					 SceneManager.invalidGamePlay = false;
					 UIManager.MainUIVisible = true;
				 }, "ui/CharacterResetWindow/CharacterResetWindow");
				break;

			case NPCType.CrystalCase:
				{
					var obj = CaseSelectMenu.CreateNPC(npcElement.npcNo);
					while (obj)
						yield return null;

					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				}
				break;

			// 商会小会議室
			case NPCType.GuildRoom:
				{
					// Opens the meeting room UI and leaves the globals as they are.
					var obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GuildRoom.UIClient.kResourcePath);
				}
				break;


			//=-= コラボムービー再生
			case NPCType.Advertising:
				{
					// COLLABO_MOVIE_ENABLE holds the on switch in value[0] and the movie count in
					// value[1]. Entries COLLABO_MOVIE_NAME1 to N each hold a file name in
					// value[0], a session timeout in value[1] and a shop number in value[2].
					ConstElement ele = GlobalResources.instance.constData.Find(GameConstants.COLLABO_MOVIE_ENABLE);
					if (ele != null)
					{
						// int.Parse throws on a non-numeric value, which ends this coroutine.
						int collboMoviewNum = int.Parse(ele.value[1]);
						ConstElement[] constElement = new ConstElement[collboMoviewNum];
						if (constElement != null)
						{
							// count starts at 1 because the entry names are numbered from 1 while
							// the array starts at 0, so index 0 holds COLLABO_MOVIE_NAME1.
							int count = 1;
							for (int i = 0; i < collboMoviewNum; i++)
							{
								constElement[i] = GlobalResources.instance.constData.Find(GameConstants.COLLABO_MOVIE_NAME + count.ToString());
								count++;
							}
							// 255 means no match. Example: with three movies and the element's
							// shopNo equal to value[2] of the second entry, moviePlayerNum becomes
							// 1. The first match wins.
							int moviePlayerNum = 255;
							for (int iM = 0; iM < collboMoviewNum; iM++)
							{
								if (npcElement.shopNo == int.Parse(constElement[iM].value[2]))
								{
									moviePlayerNum = iM;
									break;
								}
							}

							if (moviePlayerNum != 255)
							{

								string url = ServerInfo.currentServerInfo.ResourceServerDataUrl + constElement[moviePlayerNum].value[0];
								// The movie is cached under temporaryCachePath with the same file
								// name it has on the resource server.
								string fileName = UnityEngine.Application.temporaryCachePath + "/" + constElement[moviePlayerNum].value[0];
								//URLは設定されているか
								if (int.Parse(ele.value[0]) == 1)
								{
									//ファイルが存在するか
									if (System.IO.File.Exists(fileName))
									{
										// The session timeout is set to the entry's value while
										// the movie plays, then set back to 0.
										CommonApi.SetServerSessionTimeOut(int.Parse(constElement[moviePlayerNum].value[1]));
										yield return Handheld.PlayFullScreenMovie("file://" + fileName,
											Color.black, FullScreenMovieControlMode.CancelOnInput);
										CommonApi.SetServerSessionTimeOut(0);
									}
									else
									{
										CommonApi.SetServerSessionTimeOut(int.Parse(constElement[moviePlayerNum].value[1]));
										bool bLoadWait = true;
										// On confirmation, the download runs as a coroutine on
										// fieldPlayerController; declining clears bLoadWait at
										// once. The loop below waits until the download callback
										// or the refusal makes it false, and the movie plays only
										// if the file now exists.
										yield return YesNoExec.Create(confirm =>
										{
											if (confirm)
											{
												fieldPlayerController.StartCoroutine(WWWUtil.LoadWWWInterruption(complete => bLoadWait = complete, url, fileName, true, 0));
											}
											else
											{
												bLoadWait = false;
											}
										},
											StringTable.GetStringTable((StringTable.TableData)4978),
											StringTable.GetStringTable((StringTable.TableData)4979));

										while (bLoadWait)
											yield return null;

										if (System.IO.File.Exists(fileName))
										{
											yield return Handheld.PlayFullScreenMovie("file://" + fileName,
												Color.black, FullScreenMovieControlMode.CancelOnInput);
										}
										//設定値はデフォルトに戻す
										CommonApi.SetServerSessionTimeOut(0);
									}
								}
								else
								{
									//無効時は動画ファイルを削除
									if (System.IO.File.Exists(fileName))
									{
										// With the switch off, any cached movie file is deleted.
										System.IO.File.Delete(fileName);
									}
								}
							}

						}
					}

                    
					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				}
				break;

			//=-= 魔法属座
			case NPCType.GuildRoomField:
				{
					// The four resource-spot cases open their UI, keep invalidGamePlay set and
					// keep the main UI hidden. This coroutine neither waits for them nor restores
					// the globals.
					var wnd = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildRoomField/UIClient", false);
					wnd.GetComponent<GuildRoomField.UIClient>();
					SceneManager.invalidGamePlay = true;
					UIManager.MainUIVisible = false;
				}
				break;

			//=-= 魔法釣属座
			case NPCType.GuildRoomFishingSpot:
				{
					var wnd = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildRoomFishing/UIClient", false);
					wnd.GetComponent<GuildRoomFishing.UIClient>();
					SceneManager.invalidGamePlay = true;
					UIManager.MainUIVisible = false;
				}
				break;

			//=-= 魔法採掘属座
			case NPCType.GuildRoomMine:
				{
					var wnd = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildRoomMining/UIClient", false);
					wnd.GetComponent<GuildRoomMining.UIClient>();
					SceneManager.invalidGamePlay = true;
					UIManager.MainUIVisible = false;
				}
				break;

			//=-= 魔法伐採属座
			case NPCType.GuildRoomTree:
				{
					var wnd = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildRoomFelling/UIClient", false);
					wnd.GetComponent<GuildRoomFelling.UIClient>();
					SceneManager.invalidGamePlay = true;
					UIManager.MainUIVisible = false;
				}
				break;

			//=-= チュートリアルフィールド マイルームへの扉を開く
			case NPCType.TutorialExit:
				{
					// The transfer component sits on a new GameObject, and the loop waits until
					// that object is destroyed.
					var obj = new GameObject("TutorialExitTransfer");
					obj.AddComponent<TutorialExitTransfer>();
					while (obj)
						yield return null;

					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				}
				break;

			//=-= 守護者召還
			case NPCType.GuildGuardianManagement:
				GuildGuardianWindow.Create((result) =>
				{
					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				});

				// The globals are set to hidden after Create returns, and the window's callback
				// restores them.
				SceneManager.invalidGamePlay = true;
				UIManager.MainUIVisible = false;
				break;

			case NPCType.EventCollaboGacha:
				{
					var wnd = EventCollaboGachaManager.Create();
					wnd.ShoptNo = npcElement.shopNo;
					while (wnd) yield return null;

					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				}
				break;

			//=-= マイルーム
			case NPCType.MyRoom:
				{
					var is_finished = false;

					SceneManager.invalidGamePlay = true;
					UIManager.MainUIVisible = false;

					var scene = new MyRoom.UIClient();
					scene.Start(() => is_finished = true);

					while (!is_finished)
						yield return null;

					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				}
				break;

			case NPCType.MyRoomEnter:
				{
					var is_finished = false;

					SceneManager.invalidGamePlay = true;
					UIManager.MainUIVisible = false;

					var scene = new MyRoomEnter.UIClient();
					scene.Start(() => is_finished = true);

					while (!is_finished)
						yield return null;

					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				}
				break;

			case NPCType.SERIALCODE_SHOP:
				{
					//もしイベントIDが0だった場合は取得しない
					SelealKeyResponsePacket resPacket = null;
					// An eventNo of 0 skips the serial key request, and the URL opens without a
					// key.
					if (npcElement.eventNo != 0)
					{
                        //通信接続ダイアログ表示
                        CommonUtilBase.CreateConnectDialog();
                        yield return NetManager.inst.ExchangePacket<SelealKeyResponsePacket>(dst =>
						{
							resPacket = dst;
                        }, new SerialKeyRequestPacket(npcElement.eventNo));
                        //通信接続ダイアログ非表示
                        CommonUtilBase.DeleteConnectDialog();

						// On a non-OK result, an error window is shown, the globals are restored
						// and the coroutine ends before any browser opens.
						if (resPacket.result != ServerApiResult.GAMEAPIRESULT_OK)
						{
							var errorWindow = OkWindowExec.Create(obj => { }, StringTable.SystemUI38, StringTable.SystemUI1);
							errorWindow.SetButtonLabelText(StringTable.GetStringTable((StringTable.TableData)0));
							while (errorWindow != null)
								yield return null;

							SceneManager.invalidGamePlay = false;
							UIManager.MainUIVisible = true;
							yield break;
						}
                    }
					//urlからspawn一回
					string url = GlobalResources.instance.npcUrlData.Find(npcElement.shopNo);
					if (string.IsNullOrEmpty(url) == false)
					{
						if (resPacket != null)
						{
							// The serial key is appended directly to the configured URL.
							url = url + resPacket.serialKey;
						}
						PluginUtil.SpawnBrowser(url, false);
					}
					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				}
				break;

			case NPCType.WebView:
				{
					//ドメイン変わるので先にnullチェック
					var url = GlobalResources.instance.npcUrlData.Find(npcElement.shopNo);
                    if (!string.IsNullOrEmpty(url))
                    {
						//ショップ表示
						var window = PaidShop.PaidShopWebViewWindow.LoginWebShop(url, CanvasManager.Layer.Dialog);
						// Waits on the window's IsOpenWebView flag rather than on its object.
						while (window.IsOpenWebView)
							yield return null;
					}
					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				}
				break;

			//=-= 成竜転生(真)
			case NPCType.Reincarnation:
				{
					//成竜転生メニューを開く。
					GameObject Reincarnation = ReincarnationManager.Create();
					while (Reincarnation != null)
						yield return null;
					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				}
				break;

			//=-= 限定キャンペーン NPC
			case NPCType.ItemExchange:
				{
					bool is_finished = false;

					SceneManager.invalidGamePlay = true;
					UIManager.MainUIVisible = false;

					var scene = new ItemExchange.UIClient();
					scene.Start(() => is_finished = true, npcElement.shopNo);

					while (!is_finished)
						yield return null;

					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				}
				break;

			//モデルルーム
			case NPCType.ModelRoom:
				{
					bool is_finished = false;

					SceneManager.invalidGamePlay = true;
					UIManager.MainUIVisible = false;

					var scene = new ModelRoom.UIClient();
					scene.Start(() => is_finished = true, NetManager.inst.channelFieldNo);

					while (!is_finished)
						yield return null;

					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				}
				break;
			//=-= アバター倉庫
			case NPCType.AvatarWarehouse:
				{
					yield return AvatarWareHouse.AvatarWarehouseManager.Exec();

					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				}
				break;
			//=--= NPC 同盟マスタ儀式
			case NPCType.League:
				{
					// 同盟メニューウィンドウを開く
					var Transporter = LeagueMenuWindow.Create();
					while (Transporter != null)
						yield return null;

					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				}
				break;
			//回収ポイント
			case NPCType.Recycle:
			{
				yield return RecyclePoint.RecyclePointExec.Exec();

				SceneManager.invalidGamePlay = false;
				UIManager.MainUIVisible = true;
			}
			break;
			//兵器の建造
			case NPCType.WvWBuildWeaponConsole:
			{
				//こちらで処理を終了しておく
				SceneManager.invalidGamePlay = false;
				// invalidGamePlay is cleared before the build task, and the main UI is shown only
				// after the task finishes.
				yield return CommonUtilBase.StartCoroutine(WvWBuildWeapon.WvWBuildWeaponExec.BuildExec(fieldPlayerController.siegeObjectID));
				UIManager.MainUIVisible = true;
			}
			break;
			//兵器への搭乗
			case NPCType.InstallationWeapon:
			{
				//こちらで処理を終了しておく
				SceneManager.invalidGamePlay = false;
				// Only invalidGamePlay is cleared; this case does not show the main UI again.
				yield return CommonUtilBase.StartCoroutine(
					InstallationWeapon.InstallationWeaponExec.BoardingExec(fieldPlayerController.siegeObjectID));
			}
			break;
			//シリアルコード入力_ギルド版
			case NPCType.CodeManager:
			{
				yield return CommonUtil.SerialCodeInputTask();

				SceneManager.invalidGamePlay = false;
				UIManager.MainUIVisible = true;
			}
			break;
                
            case NPCType.RescueBoard://兵器からの救助NPC
            {
				var rescueObj = RescueBoard.Ctrl.RescueBoardController.Create(() => { });

				yield return new WaitWhile(() => rescueObj);

				SceneManager.invalidGamePlay = false;
				UIManager.MainUIVisible = true;
			}
			break;
		case NPCType.Defense: //防衛者採用を受け付ける
		{
				DefenseAcceptanceMode obj = DefenseAcceptanceMode.Create(npcElement);
				yield return new WaitWhile(() => obj != null );

				SceneManager.invalidGamePlay = false;
				UIManager.MainUIVisible = true;
		}
		break;
		
		case NPCType.Campaign:	//キャンペーン対象受付
		{
				// The campaign control is created on a new GameObject and given the element. The
				// wait ends when the component is destroyed.
				var obj = new GameObject("CampaignApplyControl").AddComponent<UI.CampaignApplyControl>();
				obj.Init(npcElement);
				yield return new WaitWhile(() => obj != null);

				SceneManager.invalidGamePlay = false;
				UIManager.MainUIVisible = true;
		}
		break;
		case NPCType.UnitCampaign:	//キャンペーン対象受取
		{
				var obj = UnitCampaignControl.Create(npcElement);
				yield return new WaitWhile(() => obj != null );

				SceneManager.invalidGamePlay = false;
				UIManager.MainUIVisible = true;
		}
		break;
		
		case NPCType.InspectionRankingBoard:	//視察結果ランキング
		{
				SceneManager.invalidGamePlay = true;
				UIManager.MainUIVisible = false;

				var obj = InspectionRanking.InspectionRankingWindow.Create();
				var objWindow = obj.gameObject;
				while (objWindow) yield return null;

				SceneManager.invalidGamePlay = false;
				UIManager.MainUIVisible = true;
		}
		break;

		case NPCType.ThirdJobChange: // 三次転職
		{
				var obj = ThirdJobChangeMenuManager.Create();
				var objWindow = obj.gameObject;
				obj.NPCNo = npcElement.npcNo;
				while (objWindow) yield return null;

				SceneManager.invalidGamePlay = false;
				UIManager.MainUIVisible = true;

			}
			break;
			
		case NPCType.SyvoDexSend: // マーケットナビ
		{
				var obj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("ui/SyvoDex/SyvoDexManager"));

				while (obj)
					yield return null;

				// Only invalidGamePlay is restored; the main UI stays hidden after this window
				// closes.
				SceneManager.invalidGamePlay = false;

			}
			break;
			
		case NPCType.AsbAccountNpc:	//アカウント紐付け
		{
				var headerMessage = StringTable.GetStringTable((StringTable.TableData)5);
				var bodyMesage = StringTable.GetStringTable((StringTable.TableData)8);
				var okWindow = OkWindowExec.Create(null,headerMessage,bodyMesage);
				
				yield return new WaitWhile(() => okWindow);

				SceneManager.invalidGamePlay = false;
				UIManager.MainUIVisible = true;
			}
			break;

            case NPCType.AvatarSetPreview:    // アバター変更
                { 
                    // Hides the UI again before opening the catalog, and shows it once the catalog
                    // object is gone.
                    SceneManager.invalidGamePlay = true;
                    UIManager.MainUIVisible = false;
                    var catalog = AvatarSetPreview.AvatarSetPreviewController.Create(null, npcElement.shopNo).gameObject;
                    while (catalog) yield return null;

                    SceneManager.invalidGamePlay = false;
                    UIManager.MainUIVisible = true;

                }
                break;
            // Types without a case only restore the globals, after any talk text shown earlier.
            default:
                SceneManager.invalidGamePlay = false;
                UIManager.MainUIVisible = true;
                break;
		}
		yield break;
	}

	/// <summary>
	/// Plays a named motion and waits at most half a second; it does not wait for the whole clip.
	/// </summary>
	IEnumerator AnimationPlay(string mosion_name, bool wait_motion_play)
	{
		if (charAnim == null || string.IsNullOrEmpty(mosion_name))
		{
			yield break;
		}

		string clip = string.Empty;
		float length = 0.0f;
		WrapMode mode = WrapMode.Default;
		// Searches this NPC's own clips. The loop does not break, so the last state with the name
		// wins.
		foreach (AnimationState anim in charAnim)
		{
			if (anim.name == mosion_name)
			{
				clip = mosion_name;
				length = anim.length;
				mode = anim.wrapMode;
			}
		}
		// A motion missing on a non-object NPC is borrowed from the local player's Animation and
		// added here under the requested name.
		if (clip == string.Empty && !isObjNPC)
		{
			AnimationState anim = PlayerController.inst.charAnim[mosion_name];
			if (anim != null && anim.clip != null)
			{
				charAnim.AddClip(anim.clip, mosion_name);
				clip = anim.clip.name;
				length = anim.length;
				mode = anim.wrapMode;
			}
		}
		// Ends without playing when no clip was found or its length is not positive.
		if (clip == string.Empty || length <= 0)
			yield break;

		// Example: a 2.3 second clip waits 0.5 seconds, and a 0.3 second clip waits 0.3.
		length = Mathf.Min(0.5f, length);
		charAnim.CrossFade(clip);
		if (wait_motion_play || mode == WrapMode.Once)
		{
			// Queues the default clip to follow, so the NPC returns to it after the motion. This
			// happens when waiting was requested or the clip plays once.
			charAnim.CrossFadeQueued(charAnim.clip.name);
		}

		yield return new WaitForSeconds(length);
	}

}
