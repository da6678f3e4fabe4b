/*
 * Shows one tournament's schedule and rewards in a popup with four tabs: entry, qualifying, final
 * and rewards. Create instantiates the window prefab and calls Init, which stores the result
 * callback and the tournament element, opens the starting tab through SetMode, builds the reward
 * bars once, sets the tournament name and registers focus. Awake must already have run when Init
 * is called, because RewardInfoUpdate uses the bar list and prefab that Awake prepares. Tab
 * buttons go through OnChildClick to SetMode, which swaps the visible content. The close button
 * and the device back key both report BackKey through the callback and destroy the window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//=============================================================================
/**
 *  OfficialPvScheduleWindow.
 *  公式PV 日程説明＆報酬（詳細）ウィンドウ.
 */
//=============================================================================
public class OfficialPvScheduleWindow : UiPanelControl
{
	// 本クラスはController ―――――――――――――――――――――――――――――――――――――――

	/// <summary>
	/// mode.
	/// </summary>
	private enum Mode
	{
		/// <summary>
		/// Init casts an OfficialPvState straight to Mode, so these numbers (Entry 2, then
		/// Qualifying 3, FinalSelection 4, Reward 5) must stay equal to the matching
		/// OfficialPvState values.
		/// </summary>
		Entry = 2,
		Qualifying,
		FinalSelection,
		Reward
	}

	#region SerializeField
	[SerializeField] private UILabel LeftTitleLabel = null;
	[SerializeField] private UILabel RightTitleLabel = null;
	[SerializeField] private UILabel EntryButtonLabel = null;
	[SerializeField] private UILabel QualifyingButtonLabel = null;
	[SerializeField] private UILabel FinalSelectionButtonLabel = null;
	[SerializeField] private UILabel RewardButtonLabel = null;
	[SerializeField] private UILabel CloseButtonLabel = null;
	[SerializeField] private UISlicedSprite EntryButtonBack = null;
	[SerializeField] private UISlicedSprite QualifyingButtonBack = null;
	[SerializeField] private UISlicedSprite FinalSelectionButtonBack = null;
	[SerializeField] private UISlicedSprite RewardButtonBack = null;

	// 日程説明
	[SerializeField] private GameObject ScheduleObj = null;
	[SerializeField] private UILabel TournamentNameLabel = null;
	[SerializeField] private UILabel PeriodLabel = null;
	[SerializeField] private UILabel PeriodTextLabel = null;
	[SerializeField] private UILabel DetailLabel = null;
	/// <summary> 日程説明部分のパネル </summary>
	[SerializeField] private UIPanel SchedulePanel = null;
	/// <summary> 日程説明部分のスクロール有りエリア </summary>
	[SerializeField] private GameObject ScheduleDescWindowObj = null;

	// 報酬説明
	[SerializeField] private GameObject RewardObj = null;
	[SerializeField] private UILabel RewardDetailTextLabel = null;
	[SerializeField] private UILabel RankingTextLabel = null;						// 順位報酬テキスト
	[SerializeField] private UISprite RankingSprite = null;							// 順位報酬スプライト
	[SerializeField] private UILabel PointTextLabel = null;							// 累計ポイント報酬テキスト
	[SerializeField] private UISprite PointSprite = null;							// 累計ポイント報酬スプライト
	/// <summary> 報酬説明部分のパネル </summary>
	[SerializeField] private UIPanel RewardPanel = null;
	/// <summary> 報酬説明部分のスクロール有りエリア </summary>
	[SerializeField] private GameObject RewardDescWindowObj = null;
	#endregion

	#region PrivateValue
	/// <summary> 透明なマスク位置 </summary>
	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(445f, -120f, -1f);
	/// <summary> 透明なマスク範囲 </summary>
	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 480f, 320f);
	/// <summary>
	/// Background tint for the selected tab button; SetMode sets the other three tab backgrounds to
	/// white.
	/// </summary>
	private readonly Color32 BUTTON_SELECT_COLOR = new Color32(153, 255, 51, 255);
	/// <summary> ボタンで指定されたモード </summary>
	private Mode selectMode = Mode.Entry;
	/// <summary> 報酬Barリスト </summary>
	private List<GameObject> RewardBarList;
	/// <summary> 報酬Barプレハブ </summary>
	private GameObject RewardItemBarPrefab;
	/// <summary> 報酬Barの縦間隔 </summary>
	private readonly float REWARD_BAR_SPACE = 70f;

	/// <summary>
	/// Tournament data that every tab reads; Init closes the window at once if this is null.
	/// </summary>
	private OfficialPvElement PvInSessionEle;

	/// <summary> フォーカスコンポーネント </summary>
	private UIFocusableComponent m_FocusCom = null;
	/// <summary> メニュー操作返却値. </summary>
	private System.Action<GameConstants.WindowResult> result = null;
	#endregion


	#region ウィンドウ起動
	//-----------------------------------------------------------------
	/// <summary>
	/// OfficialPvScheduleウィンドウを生成する 
	/// </summary>
	/// <param name="res">コールバック</param>
	/// <param name="ele">大会情報</param>
	/// <param name="in_state">開く画面の状態</param>
	public static OfficialPvScheduleWindow Create(System.Action<GameConstants.WindowResult> res, OfficialPvElement ele, OfficialPvMenuManager.OfficialPvState in_state)
	{
		// The returned object must carry an OfficialPvScheduleWindow component, otherwise the Init
		// call below dereferences null.
		GameObject prefab = CommonApiBase.CreateUi("UI Root (2D)", "ui/OfficialPvWindow/OfficialPvScheduleWindow");
		OfficialPvScheduleWindow obj = prefab.GetComponent<OfficialPvScheduleWindow>();
		obj.Init(res, ele, in_state);
		return obj;
	}

	public void Init(System.Action<GameConstants.WindowResult> res, OfficialPvElement ele, OfficialPvMenuManager.OfficialPvState in_state)
	{
		result = res;
		PvInSessionEle = ele;
		// With no tournament, the callback receives NONE and the window is destroyed. The return
		// matters, because SetMode and the reward build would otherwise dereference the null
		// element.
		if (PvInSessionEle == null) {
			// Pvイベントではないモードを見ているときはウィンドウを閉じる
			result(GameConstants.WindowResult.NONE);
			Destroy(gameObject);
			return;
		}

		Mode mode = Mode.Entry;

		// Non opens the Entry tab; any other state is cast to the tab with the same number.
		if (in_state != OfficialPvMenuManager.OfficialPvState.Non) {
			mode = (Mode)in_state;
		}

		// 現在選択している画面がPvモードであればそっちを開く
		SetMode(mode);

		// Reward bars are built only here, once per window; switching to the reward tab later only
		// shows objects that already exist.
		RewardInfoUpdate();

		TournamentNameLabel.text = PvInSessionEle.tournament_name;									// 大会名設定

		// Focus is registered last, after the tabs and reward content are set up.
		SetFocus();

	}
	#endregion


	#region Override
	/// <summary> 初期化 </summary>
	protected override void Awake()
	{
		base.Awake();
		LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OfficialPvScheduleTitle);		// 日程・報酬
		EntryButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OfficialPvEntryButton);		// エントリー
		QualifyingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OfficialPvQualifyingButton);		// 予選
		FinalSelectionButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OfficialPvFinalSelectionButton);		// 決勝
		RewardButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OfficialPvRewardButton);		// 報酬
		CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Ok);		// 閉じる
		// The leading newline pushes the ranking reward heading down one line inside its label.
		RankingTextLabel.text = ("\n" + StringTable.GetStringTable(StringTable.TableData.OfficialPvRankingReward));	// 順位報酬単語代入
		PointTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OfficialPvPointReward);					// 累計ポイント報酬単語代入

		RewardBarList = new List<GameObject>();															// 報酬Barリスト
		// Resources.Load returns null when no asset is at this path; RewardInfoUpdate then passes
		// that null prefab to CreatePreUI for every bar.
		RewardItemBarPrefab = Resources.Load("ui/OfficialPvWindow/OfficialPvRewardItemBar") as GameObject;		// 報酬Barプレハブのロード
	}
	#endregion

	#region Private
	/// <summary> モード設定 </summary>
	private void SetMode(Mode mode)
	{
		// selectMode is stored before PanelPosInit because that method uses it to choose which
		// panel to reset.
		selectMode = mode;
		PanelPosInit();

		switch (selectMode) {
			case Mode.Entry:
				// Each tab first makes sure that only its own content root is active; the
				// activeInHierarchy checks skip SetActive when the state already matches.
				if (!ScheduleObj.activeInHierarchy) {
					ScheduleObj.SetActive(true);
				}
				if (RewardObj.activeInHierarchy) {
					RewardObj.SetActive(false);
				}
				EntryButtonBack.color = BUTTON_SELECT_COLOR;
				QualifyingButtonBack.color = Color.white;
				FinalSelectionButtonBack.color = Color.white;
				RewardButtonBack.color = Color.white;
				RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OfficialPvEntryTitle);		// エントリー
				DetailLabel.text = PvInSessionEle.entry_description;	// テキスト表示

				// エントリー期間表示
				DateTime begin_time = PvInSessionEle.tournament_start_date;
				// The entry period runs from the tournament start to the end of qualifying, not to
				// a separate entry end date.
				DateTime end_time = PvInSessionEle.qualifying_end_date;
				// NowTime is nullable; when it is missing, the period is shown as ended. Comparing
				// against end plus one day keeps the period open for the whole end date. Example
				// with end on the 10th at 00:00: at 15:00 on the 10th, (end − now).Days is 0, so 1
				// day remains; at 12:00 on the 8th, the difference is 1 day 12 hours, so 2 days
				// remain.
				if (OfficialPvMenuManager.NowTime != null && OfficialPvMenuManager.NowTime < end_time.AddDays(1)) {
					PeriodLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.OfficialPvPeriodFormat), begin_time.Year, begin_time.Month, begin_time.Day, end_time.Year, end_time.Month, end_time.Day);
					PeriodTextLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.OfficialPvRemainingDaysFormat), (end_time - OfficialPvMenuManager.NowTime.Value).Days + 1);
				} else {
					PeriodLabel.text = StringTable.GetStringTable(StringTable.TableData.OfficialPvPeriodEnded);
					PeriodTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OfficialPvPeriodEndedText);
				}

				// The description area's collider, and so its touch scrolling, is turned on only
				// when the label's scaled height exceeds the area height minus 10. Example:
				// relativeSize.y 4 × scale 20 = 80 fits within 300 − 10, so the collider is
				// disabled.
				if (DetailLabel.relativeSize.y * DetailLabel.transform.localScale.y <= ScheduleDescWindowObj.transform.localScale.y - 10) {

					ScheduleDescWindowObj.GetComponent<Collider>().enabled = false;
				} else {
					ScheduleDescWindowObj.GetComponent<Collider>().enabled = true;
				}
				break;
			case Mode.Qualifying:
				if (!ScheduleObj.activeInHierarchy) {
					ScheduleObj.SetActive(true);
				}
				if (RewardObj.activeInHierarchy) {
					RewardObj.SetActive(false);
				}
				EntryButtonBack.color = Color.white;
				QualifyingButtonBack.color = BUTTON_SELECT_COLOR;
				FinalSelectionButtonBack.color = Color.white;
				RewardButtonBack.color = Color.white;
				RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OfficialPvQualifyingTitle);		// 予選
				DetailLabel.text = PvInSessionEle.qualifying_description;	// テキスト表示
				
				// 予選期間表示
				DateTime begin_time_2 = PvInSessionEle.qualifying_start_date;
				// Uses the same period and remaining-day logic as the entry tab, but over the
				// qualifying dates.
				DateTime end_time_2 = PvInSessionEle.qualifying_end_date;
				if (OfficialPvMenuManager.NowTime != null && OfficialPvMenuManager.NowTime < end_time_2.AddDays(1)) {
					PeriodLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.OfficialPvPeriodFormat), begin_time_2.Year, begin_time_2.Month, begin_time_2.Day, end_time_2.Year, end_time_2.Month, end_time_2.Day);
					PeriodTextLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.OfficialPvRemainingDaysFormat), (end_time_2 - OfficialPvMenuManager.NowTime.Value).Days + 1);
				} else {
					PeriodLabel.text = StringTable.GetStringTable(StringTable.TableData.OfficialPvPeriodEnded);
					PeriodTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OfficialPvPeriodEndedText);
				}

				if (DetailLabel.relativeSize.y * DetailLabel.transform.localScale.y <= ScheduleDescWindowObj.transform.localScale.y - 10) {

					ScheduleDescWindowObj.GetComponent<Collider>().enabled = false;
				} else {
					ScheduleDescWindowObj.GetComponent<Collider>().enabled = true;
				}
				break;
			case Mode.FinalSelection:
				if (!ScheduleObj.activeInHierarchy) {
					ScheduleObj.SetActive(true);
				}
				if (RewardObj.activeInHierarchy) {
					RewardObj.SetActive(false);
				}
				EntryButtonBack.color = Color.white;
				QualifyingButtonBack.color = Color.white;
				FinalSelectionButtonBack.color = BUTTON_SELECT_COLOR;
				RewardButtonBack.color = Color.white;
				RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OfficialPvFinalSelectionTitle);		// 決勝
				DetailLabel.text = PvInSessionEle.finalselection_description;	// テキスト表示

				// 決勝期間表示
				DateTime begin_time_3 = PvInSessionEle.finalselection_start_date;
				// Uses the same logic again over the final dates; the day count includes the final
				// end date.
				DateTime end_time_3 = PvInSessionEle.finalselection_end_date;
				
				if (OfficialPvMenuManager.NowTime != null && OfficialPvMenuManager.NowTime < end_time_3.AddDays(1)) {
					PeriodLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.OfficialPvPeriodFormat), begin_time_3.Year, begin_time_3.Month, begin_time_3.Day, end_time_3.Year, end_time_3.Month, end_time_3.Day);
					PeriodTextLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.OfficialPvRemainingDaysFormat), (end_time_3 - OfficialPvMenuManager.NowTime.Value).Days + 1);
				} else {
					PeriodLabel.text = StringTable.GetStringTable(StringTable.TableData.OfficialPvPeriodEnded);
					PeriodTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OfficialPvPeriodEndedText);
				}

				if (DetailLabel.relativeSize.y * DetailLabel.transform.localScale.y <= ScheduleDescWindowObj.transform.localScale.y - 10) {

					ScheduleDescWindowObj.GetComponent<Collider>().enabled = false;
				} else {
					ScheduleDescWindowObj.GetComponent<Collider>().enabled = true;
				}
				break;
			// The reward tab only swaps the visible root and sets texts; its bars were created in
			// Init.
			case Mode.Reward:
				if (ScheduleObj.activeInHierarchy) {
					ScheduleObj.SetActive(false);
				}
				if (!RewardObj.activeInHierarchy) {
					RewardObj.SetActive(true);
				}
				EntryButtonBack.color = Color.white;
				QualifyingButtonBack.color = Color.white;
				FinalSelectionButtonBack.color = Color.white;
				RewardButtonBack.color = BUTTON_SELECT_COLOR;
				RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OfficialPvRewardTitle);		// 報酬
				RewardDetailTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OfficialPvRewardDetail);	// 特別に用意されたトロフィー
				break;
		}
	}
	//-------------------------------------------------------------
	/// <summary> 報酬パネル作成 </summary>
	private void RewardInfoUpdate()
	{

		// Both arrays are indexed at 0 below, so each must be non-null and hold at least one
		// element.
		OfficialPvElement.RankingReward[] RankingRewardArray = PvInSessionEle.ranking_rewards;										// 順位報酬配列
		OfficialPvElement.BattlePointReward[] BattlePointArray = PvInSessionEle.battle_point_rewards;							// 累計ポイント報酬配列

		// Bars are laid out downward from this Y value. Each bar subtracts 70 before it is placed,
		// so the first bar sits at 55.
		float tmpPosY = 125;																									// 縦要素初期化

		// A non-positive item number in the first entry hides the whole ranking section, including
		// its heading and sprite.
		if (RankingRewardArray[0].reward_item_no > 0) {																			// 先頭が存在しない場合は非表示

			RankingTextLabel.enabled = true;																					// 順位報酬テキスト
			RankingSprite.enabled = true;																						// 順位報酬スプライト

			for (int i = 0; i < RankingRewardArray.Length; i++) {																// 報酬数ぶん

				// The list counts as ending at the first non-positive item number; later entries
				// are ignored even if they are valid.
				if (RankingRewardArray[i].reward_item_no <= 0) {																// 0のとき終了
					break;
				}

				// If creation returns null, the entry is skipped without using any vertical space.
				GameObject itembar = CommonApiBase.CreatePreUI(RewardItemBarPrefab, RewardPanel.transform);						// 報酬Barオブジェクト生成

				if (itembar != null) {																							// Nullでなければ
					OfficialPvRewardItemBar itemBarScript = itembar.GetComponent<OfficialPvRewardItemBar>();					// Barスクリプトをとる
					itemBarScript.SetInfo(RankingRewardArray[i]);																// スクリプトを介し情報書換え 
					tmpPosY -= REWARD_BAR_SPACE;
					itembar.transform.localPosition = new Vector3(0, tmpPosY, 0);												// 本体の位置更新
					RewardBarList.Add(itembar);																					// リストに追加
				}
			}
			// Leaves one extra row for the point heading. Example with two ranking bars: 125 → 55
			// → −15, then −85 for the heading, so the first point bar lands at −155.
			tmpPosY -= REWARD_BAR_SPACE;																						// 間隔だけ下げる
		} else {
			RankingTextLabel.enabled = false;																					// 順位報酬テキスト
			RankingSprite.enabled = false;																						// 順位報酬スプライト
		}

		// The point section follows the ranking section. If the ranking section is hidden, tmpPosY
		// is still 125, so the point heading is placed there and its first bar at 55.
		if (BattlePointArray[0].reward_item_no > 0) {																			// 先頭が存在しない場合は非表示

			PointTextLabel.enabled = true;																						// 累計ポイント報酬テキスト
			PointSprite.enabled = true;																							// 累計ポイント報酬スプライト

			Vector3 pos = PointTextLabel.transform.localPosition;																// テキストの場所を取る
			PointTextLabel.transform.localPosition = new Vector3(pos.x, tmpPosY, pos.z);										// テキスト位置更新

			pos = PointSprite.transform.localPosition;																			// スプライトの場所を取る
			// The sprite sits 5 units above the heading text's Y.
			PointSprite.transform.localPosition = new Vector3(pos.x, tmpPosY + 5, pos.z);										// スプライト位置更新


			for (int i = 0; i < BattlePointArray.Length; i++) {																	// 報酬数ぶん

				// The same stop rule applies here: the first non-positive item number ends the
				// point list.
				if (BattlePointArray[i].reward_item_no <= 0) {																	// 0のとき終了
					break;
				}

				GameObject itembar = CommonApiBase.CreatePreUI(RewardItemBarPrefab, RewardPanel.transform);						// 報酬Barオブジェクト生成

				if (itembar != null) {																							// Nullでなければ
					OfficialPvRewardItemBar itemBarScript = itembar.GetComponent<OfficialPvRewardItemBar>();					// Barスクリプトをとる
					itemBarScript.SetInfo(BattlePointArray[i]);																	// スクリプトを介し情報書換え 
					tmpPosY -= REWARD_BAR_SPACE;
					itembar.transform.localPosition = new Vector3(0, tmpPosY, 0);												// 本体の位置更新
					RewardBarList.Add(itembar);																					// リストに追加
				}
			}
		} else {
			PointTextLabel.enabled = false;																						// 累計ポイント報酬テキスト
			PointSprite.enabled = false;																						// 累計ポイント報酬スプライト
		}
	}
	//-------------------------------------------------------------
	/// <summary> パネル位置初期化 </summary>
	private void PanelPosInit()
	{
		// Only the panel for the current tab is reset, which returns its scroll offset and clip
		// area to the defaults whenever a tab is opened.
		if (selectMode != Mode.Reward) {
			SchedulePanel.transform.localPosition = DEFAULT_PANEL_POS;
			SchedulePanel.clipRange = DEFAULT_PANEL_CLIPRANGE;
		} else {
			RewardPanel.transform.localPosition = DEFAULT_PANEL_POS;
			RewardPanel.clipRange = DEFAULT_PANEL_CLIPRANGE;
		}
	}
	#endregion

	#region Action
	/// <summary>
	/// ウィンドウ内のボタンをおした時の制御
	/// </summary>
	/// <param name="component">押されたボタン</param>
	public override void OnChildClick(GameObject component)
	{
		// Buttons are matched by GameObject name, so renaming one in the prefab silently stops its
		// click from doing anything; unknown names are ignored.
		switch (component.name) {
			case "EntryButton":
				SetMode(Mode.Entry);
				break;
			case "QualifyingButton":
				SetMode(Mode.Qualifying);
				break;
			case "FinalSelectionButton":
				SetMode(Mode.FinalSelection);
				break;
			case "RewardButton":
				SetMode(Mode.Reward);
				break;
			case "CloseButton":
				// Closing with the button reports the same BackKey result as the device back key.
				result(GameConstants.WindowResult.BackKey);
				Destroy(gameObject);
				break;
		}
	}
	//-------------------------------------------------------------
	/// <summary> deviceキー戻る </summary>
	public override void OnBackKey()
	{
		result(GameConstants.WindowResult.BackKey);
		Destroy(gameObject); // ウィンドウ閉じる

	}
	#endregion

	#region SetFocus
	/// <summary> フォーカス初期化 </summary>
	private void SetFocus()
	{
		List<GameObject> compList = GetFocusObjList();
		// The focus component is built from the objects in GetFocusObjList, in that list's order.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(compList.ToArray(), UIFocusableComponent.OperationMode.Default, gameObject);
	}

	/// <summary>
	/// フォーカスされてるオブジェクトリストを返す
	/// </summary>
	/// <returns>フォーカスされてるオブジェクトリスト</returns>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> compList = new List<GameObject>();
		// Each button label's parent is added, so the focusable object is the button itself, not
		// its label.
		compList.Add(EntryButtonLabel.transform.parent.gameObject);
		compList.Add(QualifyingButtonLabel.transform.parent.gameObject);
		compList.Add(FinalSelectionButtonLabel.transform.parent.gameObject);
		compList.Add(RewardButtonLabel.transform.parent.gameObject);
		compList.Add(CloseButtonLabel.transform.parent.gameObject);
		// Both description areas are added regardless of which tab is active at the time.
		compList.Add(ScheduleDescWindowObj);
		compList.Add(RewardDescWindowObj);
		return compList;
	}
	#endregion

}
