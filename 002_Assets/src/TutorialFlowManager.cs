/*
 * Drives the field tutorials for the local player as a single component made by Create. Awake
 * reads the player and the channel field number and loads field numbers, quest ids and the trainer
 * area from constant data, with built-in defaults. It then decides which steps to start on this
 * field and listens for main UI visibility changes. Each step's completion is a PlayerPrefs flag
 * keyed by step and player number: CallTask runs a step only while its flag is unset, and sets the
 * flag after the step finishes. The guide steps raise view flags that MainUIVisibleFunc uses to
 * put the menu-select UI back.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.Events;

public class TutorialFlowManager : MonoBehaviour
{
	/// <summary>
	/// Filled with the step number and the player number; for example, step 9 for player 3 gives
	/// "Tutorial9_3". A stored 1 means done, and a missing key reads as 0.
	/// </summary>
	private static readonly string KEY_TUTORIAL_DONE = "Tutorial{0}_{1}";

	// 読み込みから始める必要のある定数名
	private static readonly string TutorialFieldNo_Grassland	= "TutorialFieldNo_Grassland";
	private static readonly string TutorialFieldNo_Mine			= "TutorialFieldNo_Mine";
	private static readonly string TutorialFieldNo_Revere		= "TutorialFieldNo_Revere";
	private static readonly string TutorialQuestID_LeafLiz		= "TutorialQuestID_LeafLiz";
	private static readonly string TutorialQuestID_ClassChange	= "TutorialQuestID_ClassChange";
	private static readonly string TutorialQuestIDList_Celebration	= "TutorialQuestIDList_Celebration";
	private static readonly string TutorialQuestID_Jabbawock	= "TutorialQuestID_Jabbawock";
	private static readonly string TutorialQuestID_Gift			= "TutorialQuestID_Gift";
	private static readonly string TutorialQuestID_BeginnerRing	= "TutorialQuestID_BeginnerRing";
	private static readonly string TutorialArea_TrainerBenan = "TutorialArea_TrainerBenan";

	// 読み込みから始める必要のある定数宣言
	private int FIELD_NO_GRASSLAND;
	private int FIELD_NO_MINE;
	private int FIELD_NO_REVERE;
	private int QUEST_ID_LEAF_LIZ;							// 「死の番人調査」
	private int QUEST_ID_CLASS_CHANGE;						// 「おや？　あなたは…」レヴィア要塞都市視察団のクエスト
	/// <summary>
	/// Any quest id in this list makes AfterQuestReport choose step 7.
	/// </summary>
	private List<int> QUEST_ID_LIST_CELEBRATION;			// 「どうぶつ王国」ジェリド営倉地のおわびクエスト
	private int QUEST_ID_JABBAWOCK;							// 「夢魔特別クエスト」
	private int QUEST_ID_GIFT;								// クラス転職祝いのクエスト
	private int QUEST_ID_BEGINNER_RING;						// 「みならい冒険者に贈る指輪」
	/// <summary>
	/// Centre of the trainer area; only x and z are used by InArea.
	/// </summary>
	private Vector3 TRAINER_BENAN_AREA_POS;
	/// <summary>
	/// Radius of the trainer area in world units, compared squared in InArea.
	/// </summary>
	private float TRAINER_BENAN_AREA_DISTANCE;

	/// <summary>
	/// Set only by Create, which returns the existing instance instead of making a second object.
	/// </summary>
	public static TutorialFlowManager instance { get; private set; }
	/// <summary>
	/// True while the recommended-equipment guide is waiting for the player; Tutorial8 clears it.
	/// </summary>
	public bool IsViewRecommendEquipSet	{ get; private set; }
	/// <summary>
	/// True while the status-up guide is waiting for the player; Tutorial10 clears it.
	/// </summary>
	public bool IsViewStatusUp			{ get; private set; }

	private FieldPlayer player;
	private int currentFieldNo;

	public static TutorialFlowManager Create()
	{
		if (instance == null) {
			GameObject obj = new GameObject();
			obj.name = "TutorialFlowManager";
			instance = obj.AddComponent<TutorialFlowManager>();
		}
		return instance;
	}

	// マネージャが生成されるフィールドかどうか
	public static bool IsGeneratable(int fieldNo)
	{
		// グラスランド
		ConstData constData = GlobalResources.instance.constData;
		// Static, so a caller can ask before any instance exists. Unlike ConstantSetting it has no
		// default field numbers, so a missing or non-integer constant simply doesn't match.
		ConstElement ce = GlobalResources.instance.constData.Find(TutorialFieldNo_Grassland);
		if (ce != null) {
			int rewardNo = 0;
			if (int.TryParse(ce.value[0], out rewardNo) && fieldNo == rewardNo) {
				return true;
			}
		}

		// 危険な地下坑道
		ce = GlobalResources.instance.constData.Find(TutorialFieldNo_Mine);
		if (ce != null) {
			int rewardNo = 0;
			if (int.TryParse(ce.value[0], out rewardNo) && fieldNo == rewardNo) {
				return true;
			}
		}

		// レヴィア要塞都市
		ce = GlobalResources.instance.constData.Find(TutorialFieldNo_Revere);
		if (ce != null) {
			int rewardNo = 0;
			if (int.TryParse(ce.value[0], out rewardNo) && fieldNo == rewardNo) {
				return true;
			}
		}

		// None of the three tutorial fields matched, so no manager is needed here.
		return false;
	}

	/// <summary>
	/// The order matters: the Confirm methods compare currentFieldNo and build keys from
	/// player.playerNo, so both must be set first. With no NetManager, currentFieldNo stays 0 and
	/// matches a tutorial field only if one is configured as 0.
	/// </summary>
	private void Awake()
	{
		// プレイヤー
		player = PlayerController.inst.fieldPlayer;

		// フィールドNo
		if (NetManager.inst != null) {
			this.currentFieldNo = NetManager.inst.channelFieldNo;
		}

		// 定数読み出し
		this.ConstantSetting();

		// チュートリアルの開始判定　そもそもやってるか、できるか
		this.ConfirmTutorialProcess();

		// 表示切り替えイベント監視
		UIManager.inst.onMainUIVisiblityChanged.AddListener(MainUIVisibleFunc);
	}

	private void OnDestroy()
	{
		// Removes the listener added in Awake, so the event no longer calls into this destroyed
		// component.
		UIManager.inst.onMainUIVisiblityChanged.RemoveListener(MainUIVisibleFunc);
	}

	private void ConstantSetting()
	{
		ConstData constData = GlobalResources.instance.constData;

		// FIELD_NO_GRASSLAND
		ConstElement ce = GlobalResources.instance.constData.Find(TutorialFieldNo_Grassland);
		// The first value of the constant is parsed; the built-in number is used only when the
		// constant is absent.
		FIELD_NO_GRASSLAND = (ce != null) ? int.Parse(ce.value[0]) : 20100;

		// FIELD_NO_MINE
		ce = GlobalResources.instance.constData.Find(TutorialFieldNo_Mine);
		FIELD_NO_MINE = (ce != null) ? int.Parse(ce.value[0]) : 20002;

		// FIELD_NO_REVERE
		ce = GlobalResources.instance.constData.Find(TutorialFieldNo_Revere);
		FIELD_NO_REVERE = (ce != null) ? int.Parse(ce.value[0]) : 10002;

		// QUEST_ID_LEAF_LIZ
		ce = GlobalResources.instance.constData.Find(TutorialQuestID_LeafLiz);
		QUEST_ID_LEAF_LIZ = (ce != null) ? int.Parse(ce.value[0]) : 1000011;

		// QUEST_ID_CLASS_CHANGE
		ce = GlobalResources.instance.constData.Find(TutorialQuestID_ClassChange);
		QUEST_ID_CLASS_CHANGE = (ce != null) ? int.Parse(ce.value[0]) : 1000013;

		// QUEST_ID_LIST_CELEBRATION
		ce = GlobalResources.instance.constData.Find(TutorialQuestIDList_Celebration);
		if (ce != null) {
			QUEST_ID_LIST_CELEBRATION = new List<int>();
			// Empty entries are dropped and non-integer entries skipped; for example,
			// "1000016,,x,1000017" gives [1000016, 1000017].
			string[] strList = ce.value[0].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < strList.Length; ++i) {
				int rewardNo = 0;
				if (int.TryParse(strList[i], out rewardNo)) {
					QUEST_ID_LIST_CELEBRATION.Add(rewardNo);
				}
			}
		} else {
			QUEST_ID_LIST_CELEBRATION = new List<int> { 1000016, 1000017, 1000018, 1000019, 1000020, 1000021, 1000022, 1000023, 1000024 };
		}

		// QUEST_ID_JABBAWOCK
		ce = GlobalResources.instance.constData.Find(TutorialQuestID_Jabbawock);
		QUEST_ID_JABBAWOCK = (ce != null) ? int.Parse(ce.value[0]) : 1000012;

		// QUEST_ID_GIFT
		ce = GlobalResources.instance.constData.Find(TutorialQuestID_Gift);
		QUEST_ID_GIFT = (ce != null) ? int.Parse(ce.value[0]) : 1000025;

		// QUEST_ID_BEGINNER_RING
		ce = GlobalResources.instance.constData.Find(TutorialQuestID_BeginnerRing);
		QUEST_ID_BEGINNER_RING = (ce != null) ? int.Parse(ce.value[0]) : 5001353;

		// TRAINER_BENAN_AREA_POS, TRAINER_BENAN_AREA_DISTANCE
		ce = GlobalResources.instance.constData.Find(TutorialArea_TrainerBenan);
		if (ce != null) {
			// The first value holds "x,y,z" and the second holds the radius. Invariant culture
			// makes '.' the decimal point on any device locale; for example, "10.5,-2.65,-14.98"
			// and "5".
			string[] strList = ce.value[0].Split(',');
			TRAINER_BENAN_AREA_POS.x = float.Parse(strList[0], CultureInfo.InvariantCulture);
			TRAINER_BENAN_AREA_POS.y = float.Parse(strList[1], CultureInfo.InvariantCulture);
			TRAINER_BENAN_AREA_POS.z = float.Parse(strList[2], CultureInfo.InvariantCulture);
			TRAINER_BENAN_AREA_DISTANCE = float.Parse(ce.value[1], CultureInfo.InvariantCulture);
		} else {
			TRAINER_BENAN_AREA_POS = new Vector3(10.5f, -2.65f, -14.98f);
			TRAINER_BENAN_AREA_DISTANCE = 5.0f;
		}
	}

	// 始めるかどうかの判定
	private void ConfirmTutorialProcess()
	{
		// おすすめ装備表示
		ConfirmRecommendEquipSetTask();
		// ステータス上昇ポイント説明
		ConfirmStatusUpTask();
		// These run on every field; each returns early where its field or flags don't apply.
		ConfirmAreaTask();
		ConfirmFieldInTask();
		ConfirmViewChatWindow();
	}

	/// <summary>
	/// On the grassland, this applies the equipment guide only when step 7 is done and step 8
	/// isn't. That puts the guide back if the player re-enters before finishing it.
	/// </summary>
	private void ConfirmRecommendEquipSetTask()
	{
		//-------------------------------------------
		// 「おすすめ装備」確認. 我流家族宿の北東ですること
		// グラスランドの１エントランスで実施
		if (currentFieldNo != FIELD_NO_GRASSLAND) {
			return;
		}

		// ブリキ、ワットからの発言を受けている場合実施
		string key = string.Format(KEY_TUTORIAL_DONE, 7, player.playerNo);
		if (PlayerPrefs.GetInt(key, 0) == 0) {
			return;
		}

		// もう実施する必要が無い場合カット
		key = string.Format(KEY_TUTORIAL_DONE, 8, player.playerNo);
		if (PlayerPrefs.GetInt(key, 0) != 0) {
			return;
		}

		RecommendEquipSetTask();
	}

	/// <summary>
	/// Same pattern for the status-up guide: step 9 done and step 10 not done.
	/// </summary>
	private void ConfirmStatusUpTask()
	{
		//-------------------------------------------
		// 「ステータスUP」確認  我流家族宿の北東ですること
		// グラスランドの１エントランスで実施
		if (currentFieldNo != FIELD_NO_GRASSLAND) {
			return;
		}

		// 環境マを読む発言を受けている場合実施
		string key = string.Format(KEY_TUTORIAL_DONE, 9, player.playerNo);
		if (PlayerPrefs.GetInt(key, 0) == 0) {
			return;
		}

		// もう実施する必要が無い場合カット
		key = string.Format(KEY_TUTORIAL_DONE, 10, player.playerNo);
		if (PlayerPrefs.GetInt(key, 0) != 0) {
			return;
		}

		StatusUpTask();
	}

	/// <summary>
	/// With step 8 done and step 9 not done, this polls for the player reaching the trainer area,
	/// which then triggers step 9.
	/// </summary>
	private void ConfirmAreaTask()
	{
		//-------------------------------------------
		// 「自由にスキルを習得するための方法」確認  マ屋のトレーナーベナンの付近でやること
		// グラスランドの１エントランスで実施
		if (currentFieldNo != FIELD_NO_GRASSLAND) {
			return;
		}

		// ターニングポイントの発言を受けている場合実施
		string key = string.Format(KEY_TUTORIAL_DONE, 8, player.playerNo);
		if (PlayerPrefs.GetInt(key, 0) == 0) {
			return;
		}

		// もう実施する必要が無い場合カット
		key = string.Format(KEY_TUTORIAL_DONE, 9, player.playerNo);
		if (PlayerPrefs.GetInt(key, 0) != 0) {
			return;
		}

		StartCoroutine(AreaTask());
	}

	/// <summary>
	/// On the mine field, step 11 goes through CallTask, so its done flag makes later entries skip
	/// it.
	/// </summary>
	private void ConfirmFieldInTask()
	{
		//-------------------------------------------
		// 「迷宮と宝の発言」　マ屋グリッド宿でやる
		// 危険な地下坑道１で実施
		if (this.currentFieldNo == FIELD_NO_MINE) {
			// もう実施する必要が無い場合カット
			Call(null, 11);
		}
	}

	/// <summary>
	/// Chat input is turned off on the grassland and mine fields and turned on everywhere else.
	/// </summary>
	private void ConfirmViewChatWindow()
	{
		// チュートリアル中はチャットを入力できなくさせる
		UIManager.chatActive = currentFieldNo != FIELD_NO_GRASSLAND && currentFieldNo != FIELD_NO_MINE;
	}

	/// <summary>
	/// Fire and forget. If the step is already done, CallTask reaches the callback before its first
	/// yield, so the callback runs inside this call.
	/// </summary>
	public void Call(Action callBack, int tutorialNo)
	{
		StartCoroutine(CallTask(callBack, tutorialNo));
	}

	public IEnumerator CallTask(Action callBack, int tutorialNo)
	{
		// The flag is set only after the step's coroutine completes, so a step cut off part way
		// isn't marked done. Numbers with no step (for example 2 or 3) set no flag but still reach
		// the callback.
		string key = string.Format(KEY_TUTORIAL_DONE, tutorialNo, player.playerNo);
		if (PlayerPrefs.GetInt(key, 0) == 0) {
			IEnumerator e = GetTutorialFunction(tutorialNo);
			if (e != null) {
				yield return e;
				PlayerPrefs.SetInt(key, 1);
			}
		}

		if (callBack != null) {
			callBack();
		}
	}

	private IEnumerator GetTutorialFunction(int tutorialNo)
	{
		switch (tutorialNo) {
		case 1:		return Tutorial1();
		case 4:		return Tutorial4();
		case 5:		return Tutorial5();
		case 6:		return Tutorial6();
		case 7:		return Tutorial7();
		case 8:		return Tutorial8();
		case 9:		return Tutorial9();
		case 10:	return Tutorial10();
		case 11:	return Tutorial11();
		case 12:	return Tutorial12();
		case 13:	return Tutorial13();
		case 14:	return Tutorial14();
		}
		return null;
	}

	// ジョブ継承　「おや？　あなたは、」クエストを取得する際に
	public int? QuestAcceptOrder(List<QuestElement> list)
	{
		// The first matching element in list order decides; for example, [leaf-liz quest,
		// class-change quest] returns 4, because index 0 matches first.
		for (int i = 0; i < list.Count; ++i) {
			if (list[i].quest_id == QUEST_ID_CLASS_CHANGE) {
				return 6;		// レヴィア「お話しをしましょうか」
			} else if (list[i].quest_id == QUEST_ID_LEAF_LIZ) {
				return 4;		// バルーニング「はがれたラベル」
			}
		}
		return null;
	}

	// 報告を行った結果出現したクエスト群
	public int? AfterQuestReport(List<QuestElement> list)
	{
		// Within one element the order is beginner ring, then gift, then the celebration list; the
		// earliest matching element in the list wins.
		for (int i = 0; i < list.Count; ++i) {
			if (list[i].quest_id == QUEST_ID_BEGINNER_RING) {
				return 14;		// カヌレ「マナの指輪」
			} else if (list[i].quest_id == QUEST_ID_GIFT) {
				return 13;		// カヌレ「クラスチェンジ記念品」
			} else if (QUEST_ID_LIST_CELEBRATION.Exists((int id) => { return id == list[i].quest_id; })) {
				return 7;		// （銀の剣争奪戦を勝ち抜いたフィリオルから報酬を受け取って秒で）ジェリド「魔族も戻りつつある」
			}
		}
		return null;
	}

	// クエスト達成後の演出チュートリアルの存在可否
	public int? CheckQuestAchievementPopUp(int questID)
	{
		// Only these two quest ids have a step after the achievement pop-up; any other id returns
		// null.
		if (questID == QUEST_ID_JABBAWOCK) {
			return 12;	// きゅんきゅんバルーニング クエスト順番：草原で「夢魔特別クエスト」→フィールドの反転
		} else if (questID == QUEST_ID_LEAF_LIZ) {
			return 5;	// きゅんきゅんバルーニング のエクストラクエスト（草原で最初に受注したクエスト）
		}
		return null;
	}

	///------------------------------------------------------------------------------------------

	// エリアタスク
	IEnumerator AreaTask()
	{
		// Polls every frame until the player enters the trainer area, then runs step 9 once and
		// ends. If the player never arrives, the loop keeps running for the life of this
		// component.
		while (true) {
			if (this.InArea(player.transform.position)) {
				// Blocks game play and idles the player before the message, so the player doesn't
				// keep moving into it.
				SceneManager.invalidGamePlay = true;

				// 勝手に移動している可能性があるから止める→再呼び出しに
				if (PlayerController.inst != null) {
					PlayerController.inst.DoIdling();
				}

				// チャットから入力した場合の消滅問題を緩和するための処理
				WaitWhile wait = new WaitWhile(() => { return !UIManager.MainUIVisible; });
				// Suspends while the main UI is hidden, so the message waits for any other screen
				// to close first.
				yield return wait;

				yield return CallTask(null, 9);		// タメになる話
				break;
			}
			yield return null;
		}
	}

	// トレーナー付近の範囲内にいるかどうか
	private bool InArea(Vector3 position)
	{
		// Compares horizontal distance only, squared to avoid a square root. For example, a player
		// 3 units off in x and 0 in z gives 9, which is at most 25, so the player is inside the
		// default radius of 5.
		float dis = Vector2.SqrMagnitude(new Vector2(position.x, position.z) - new Vector2(TRAINER_BENAN_AREA_POS.x, TRAINER_BENAN_AREA_POS.z));
		if (dis <= TRAINER_BENAN_AREA_DISTANCE * TRAINER_BENAN_AREA_DISTANCE) {
			return true;
		}
		return false;
	}

	// レヴィアでの誘導
	private IEnumerator Tutorial1()
	{
		yield return MessageTask(StringTable.GetStringTable(StringTable.TableData.TUTORIAL_VILLAGE_WELCOME), true, 0.0f);

		// ログイン時誘導しなくてよくなったことを記録する
		string key = GameConstants.FIRST_LOGIN_PLEASE_TOUCH + PlayerController.inst.fieldPlayer.playerNo;
		PlayerPrefs.SetInt(key, 2);
	}

	// バルーニング
	private IEnumerator Tutorial4()
	{
		yield return MessageTask(StringTable.GetStringTable(StringTable.TableData.TUTORIAL_VILLAGE_GUIDE_QUEST), false, 0.0f);
	}

	// マ屋
	private IEnumerator Tutorial5()
	{
		yield return MessageTask(StringTable.GetStringTable(StringTable.TableData.TUTORIAL_VILLAGE_GUIDE_QUEST_REPORT), true, 1.0f);
	}

	// マ屋その２
	private IEnumerator Tutorial6()
	{
		yield return MessageTask(StringTable.GetStringTable(StringTable.TableData.TUTORIAL_VILLAGE_GUIDE_EXTRA_QUEST), false, 0.0f);
	}

	// 装備選択下地
	private IEnumerator Tutorial7()
	{
		yield return MessageTask(StringTable.GetStringTable(StringTable.TableData.TUTORIAL_BATTLE_01), false, 0.0f);
		// Leaves the guide focus on the battle info button until Tutorial8 clears the flag and the
		// focus.
		RecommendEquipSetTask();
	}

	// 装備選択完了
	private IEnumerator Tutorial8()
	{
		IsViewRecommendEquipSet = false;
		UIManager.inst.mainUI.DestroyGuideFocus();
		yield return MessageTask(StringTable.GetStringTable(StringTable.TableData.TUTORIAL_BATTLE_02), true, 0.0f);

		// Starts the area watch as a separate coroutine, so this step ends and gets its flag
		// without waiting for the player to reach the trainer.
		StartCoroutine(AreaTask());
		yield break;
	}

	private IEnumerator Tutorial9()
	{
		yield return MessageTask(StringTable.GetStringTable(StringTable.TableData.TUTORIAL_BATTLE_03), true, 0.0f);
		// Leaves the guide focus on the info button until Tutorial10 clears it.
		StatusUpTask();
	}

	// StpatusUp完了
	private IEnumerator Tutorial10()
	{
		IsViewStatusUp = false;
		UIManager.inst.mainUI.DestroyGuideFocus();
		yield return MessageTask(StringTable.GetStringTable(StringTable.TableData.TUTORIAL_BATTLE_04), true, 0.0f);
	}

	private IEnumerator Tutorial11()
	{
		yield return MessageTask(StringTable.GetStringTable(StringTable.TableData.TUTORIAL_BATTLE_05), true, 0.0f);
	}

	// クエスト達成後の演出チュートリアル　夢魔特別クアエスト達成後
	private IEnumerator Tutorial12()
	{
		yield return MessageTask(StringTable.GetStringTable(StringTable.TableData.TUTORIAL_BATTLE_06), true, 1.0f);

	}

	// クラス転職祝い
	private IEnumerator Tutorial13()
	{
		yield return MessageTask(StringTable.GetStringTable(StringTable.TableData.TUTORIAL_BATTLE_07), false, 0.0f);
	}

	// 銀の剣争奪戦
	private IEnumerator Tutorial14()
	{
		yield return MessageTask(StringTable.GetStringTable(StringTable.TableData.TUTORIAL_BATTLE_08), false, 0.0f);
	}

	/// <summary>
	/// With isStopGamePlay set, the player is idled, game play is blocked and the main UI is
	/// hidden, and the window's close callback undoes both. Without it, the callback is empty and
	/// play goes on behind the window. The delay is passed on to window creation.
	/// </summary>
	private IEnumerator MessageTask(string message, bool isStopGamePlay, float delay)
	{
		UGUI.PagedMessageWindow window = null;
		if (isStopGamePlay) {
			// 常設フィールドにすでにいるプレイヤーはIdle設定しなきゃ動けっぱにできる
			if (PlayerController.inst != null) {
				PlayerController.inst.DoIdling();
			}
			// 強制操作境界を有効にし実行（素材を使用しないUI設定）
			SceneManager.invalidGamePlay = true;
			UIManager.MainUIVisible = false;
			window = UGUI.PagedMessageWindow.Create(
				delegate() {
					// 強制操作境界をきり実行（素材を使用しないUI設定）
					SceneManager.invalidGamePlay = false;
					UIManager.MainUIVisible = true;
				}, delay);
		} else {
			window = UGUI.PagedMessageWindow.Create(delegate() {}, delay);
		}
		window.SetMessageInfo(message);
		// A destroyed window converts to false, so this resumes once the message is closed.
		yield return new WaitWhile(()=>{return window;});
	}


	// 「おすすめ装備」
	private void RecommendEquipSetTask()
	{
		SetMainUIForMenuSelect();
		// This flag lets MainUIVisibleFunc put the menu-select UI back if the main UI comes back
		// while the guide is pending.
		IsViewRecommendEquipSet = true;
		UIManager.inst.mainUI.SetMainMenuGuideFocus(Def.MAIN_MENU_BUTTON.BATTLE_INFO);
	}

	// 「ステータスUP」
	private void StatusUpTask()
	{
		SetMainUIForMenuSelect();
		IsViewStatusUp = true;
		UIManager.inst.mainUI.SetMainMenuGuideFocus(Def.MAIN_MENU_BUTTON.INFO);
	}

	//　UIの表示状態が変わった場合、チュートリアルを必要な表示にする
	private void MainUIVisibleFunc(bool visible)
	{
		// Only a change to visible matters; setting MainUIVisible to false inside
		// SetMainUIForMenuSelect can't start another pass through this branch.
		if (visible) {
			if (this.IsViewRecommendEquipSet || this.IsViewStatusUp) {
				SetMainUIForMenuSelect();
			}
		}
	}

	// おすすめ、ステータス上昇案内用UI設定
	private void SetMainUIForMenuSelect()
	{
		// Blocks game play and swaps the main UI for the menu with the focus shown, so the guided
		// button is what the player can press.
		SceneManager.invalidGamePlay = true;
		UIManager.MainUIVisible = false;
		UIManager.menuActive = true;
		UIManager.inst.VisibleFocus(true);
	}


}
