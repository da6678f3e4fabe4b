/*
 * Shows a confirmation window for paying to open a challenge-dungeon reward box. Create builds the
 * panel and stores the caller's callback and floor number. Awake fills the fixed labels and sets
 * cursor focus. Start then fetches the player's money and the box states, works out the fee from
 * how many boxes are already opened, and greys out the open button when money is short. Pressing
 * open runs RewardOpenTask, which asks the server to open the box for the stored floor and then
 * shows a result dialog, followed by the bag window on success. The caller's callback receives OK
 * or CANCEL before the window destroys itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeDungeonRewardOpenWindow : UiPanelControl {

	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_OpenButtonLabel;
	[SerializeField]
	private UILabel m_CancelButtonLabel;
	[SerializeField]
	private UILabel m_MessageTextLabel;
	[SerializeField]
	private UILabel m_OpenFeeLabel;
	[SerializeField]
	private UILabel m_OpenFeeTextLabel;
	[SerializeField]
	private UILabel m_PossessionLabel;
	[SerializeField]
	private UILabel m_PossessionTextLabel;
	[SerializeField]
	private UILabel m_PossessionShortageLabel;

	[SerializeField]
	private GameObject m_OpenButtonObj;

	[SerializeField]
	private UISlicedSprite m_OpenButtonBack;

	private ChallengeDungeonElement m_CDElement;
	private int m_OpenFee;
	private int m_HaveMoney;
	private int m_ToFloorNo;

	private System.Action<GameConstants.WindowResult> m_Result;

	/// <summary>
	/// Grey applied to both the open button's back sprite and its label when the player cannot
	/// afford the fee.
	/// </summary>
	private readonly Color32 OFF_BUTTON_COLOR = new Color32(81, 81, 81, 255);

	/// <summary>
	/// The callback and floor number are assigned here, after CreateUi returns, so they are already
	/// set when Start and the click handlers read them.
	/// </summary>
	public static ChallengeDungeonRewardOpenWindow Create(System.Action<GameConstants.WindowResult> in_result, int in_floor_no) {
		var ui = (CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ChallengeDungeon/ChallengeDungeonRewardOpenWindow")).GetComponent<ChallengeDungeonRewardOpenWindow>();
		ui.m_Result = in_result;
		ui.m_ToFloorNo = in_floor_no;
		return ui;
	}

	protected override void Awake() {
		base.Awake();
		m_TitleLabel.text					= StringTable.GetStringTable(StringTable.TableData.REWARD_10);
		m_OpenButtonLabel.text				= StringTable.GetStringTable(StringTable.TableData.REWARD_11);
		m_CancelButtonLabel.text			= StringTable.GetStringTable(StringTable.TableData.COMMON_2);
		m_MessageTextLabel.text				= StringTable.GetStringTable(StringTable.TableData.REWARD_12);
		m_OpenFeeTextLabel.text				= StringTable.GetStringTable(StringTable.TableData.REWARD_13);
		m_PossessionTextLabel.text			= StringTable.GetStringTable(StringTable.TableData.REWARD_14);
		m_PossessionShortageLabel.text		= StringTable.GetStringTable(StringTable.TableData.REWARD_15);
		SetFocus();
	}

	/// <summary>
	/// The connect dialog stays up across both server waits and the fee calculation, and is removed
	/// only at the end.
	/// </summary>
	private IEnumerator Start() {
		CommonApi.CreateConnectDialog();
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
			(dst) => {
				PlayerController.inst.playerStatus.UpdateStatus(dst);
				// If this callback never runs, m_HaveMoney keeps its default of 0, so any positive
				// fee disables the open button.
				m_HaveMoney = dst.inHaveMoney;
				m_PossessionLabel.text = m_HaveMoney + "G";
			}
			, new ChrStatRequestPacket());

		yield return ChallengeDungeonRewardManager.inst.RewardInfoUpdate();
		ChallengeItemListResponse.BoxInfo[] infos = ChallengeDungeonRewardManager.inst.RewardInfos;
		// The dungeon data is looked up by the reward manager's dungeon number; its fee fields are
		// only read when at least one box is already opened.
		m_CDElement = GlobalResources.instance.challeDungeonData.Find(ChallengeDungeonRewardManager.inst.CDungeonNo);
		int all_open_num = 0;

		foreach (ChallengeItemListResponse.BoxInfo info in infos) {
			if (info.is_opened) {
				// 開封済み
				all_open_num++;
			}
		}

		// With no opened boxes the open is free; otherwise the base fee is scaled once for each
		// opened box beyond the first.
		if (all_open_num <= 0) {
			// 該当する開けた数がない場合

			m_OpenFee = 0;	// 費用なし
		} else {
			// 該当する開けた数以上の場合

			// 開封費用を計算する
			m_OpenFee = m_CDElement.open_fee;
			// The fee is floored after each multiplication. For example, open_fee 100, scale 1.5
			// and three opened boxes give 100, then 150, then 225.
			for (int i = 1; i < all_open_num; i++) {
				m_OpenFee = (int)Mathf.Floor(m_OpenFee * m_CDElement.open_fee_scale);
			}
		}

		// The comparison is strict, so money exactly equal to the fee counts as enough. Disabling
		// the collider is what blocks clicks; the colour change is only visual.
		if (m_OpenFee > m_HaveMoney) {
			// 開封費用を所持金が足りない
			m_PossessionShortageLabel.enabled = true;
			m_OpenButtonObj.GetComponent<Collider>().enabled = false;
			m_OpenButtonBack.color = OFF_BUTTON_COLOR;
			m_OpenButtonLabel.color = OFF_BUTTON_COLOR;

			// The NGUI colour markup prefix shows the unaffordable fee in red.
			m_OpenFeeLabel.text = "[FF0000]" + m_OpenFee + "G";

		}else{
			// 十分ある
			m_PossessionShortageLabel.enabled = false;
			m_OpenButtonObj.GetComponent<Collider>().enabled = true;
			m_OpenButtonBack.color = Color.white;
			m_OpenButtonLabel.color = Color.white;

			m_OpenFeeLabel.text = m_OpenFee + "G";

		}

		CommonApi.DeleteConnectDialog();
	}

	/// <summary>
	/// result starts as FAIL, so if the callback is never invoked the failure dialog is shown. The
	/// window is deactivated rather than destroyed here, and only the dialog callbacks destroy it.
	/// </summary>
	private IEnumerator RewardOpenTask() {
		CommonApi.CreateConnectDialog();
		ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;

		// 開封開始
		yield return CommonApi.ChallengeItemPayStart(
			(arg1) => {
				result = arg1;
			},
			m_ToFloorNo
		);
		
		CommonApi.DeleteConnectDialog();
		
		gameObject.SetActive(false);

		// 成功すれば次へ
		if (result == ServerApiResult.GAMEAPIRESULT_OK) {
			
			// ダイアログ表示
			var okw = OkWindowExec.Create(
				(res) => {
					// 特になし
				}
				,StringTable.GetStringTable(StringTable.TableData.REWARD_10)
				,StringTable.GetStringTable(StringTable.TableData.REWARD_26)
			);
			// Polls every frame until okw compares equal to null; for a Unity object this includes
			// after it has been destroyed. This keeps the bag window from opening until the
			// success dialog has closed.
			while (okw != null) {
				yield return null;
			}

			// カバンを開く
			ChallengeDungeonRewardBagWindow.Create(
				(res) => {

					// ターゲットの報酬受け取りウィンドウへ
					if (m_Result != null) {
						m_Result(GameConstants.WindowResult.OK);
					}

					Destroy(gameObject);
				}
				,m_ToFloorNo
			);
		}else{
			// 失敗したら無効
			// ダイアログ表示
			OkWindowExec.Create(
				(res) => {

					// ターゲットの報酬受け取りウィンドウへ
					if (m_Result != null) {
						m_Result(GameConstants.WindowResult.CANCEL);
					}

					Destroy(gameObject);
				}
				,StringTable.GetStringTable(StringTable.TableData.REWARD_10)
				,StringTable.GetStringTable(StringTable.TableData.REWARD_27)
			);
		}
	}

	public override void OnChildClick(GameObject component) {
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component) {
		switch(component.name) {

			// それぞれ個別挙動
			case "OpenButton":
				// RewardOpenTask deactivates this gameObject partway through, and in Unity that
				// stops coroutines started on this behaviour. For that reason it is handed to
				// CommonApi.StartCoroutine instead.
				yield return CommonApi.StartCoroutine(RewardOpenTask());
				break;

			case "CancelButton":
				// Cancel reports CANCEL and closes without contacting the server.
				m_Result(GameConstants.WindowResult.CANCEL);
				Destroy(gameObject);
				break;
		}

	}

	// 端末の戻るボタン
	public override void OnBackKey() {
		// 上に子画面があるときは跳ねる
		if(OverlayUiPanelControl.isExist) return;

		// The device back key behaves like Cancel, but only when no overlay panel is open above
		// this one.
		m_Result(GameConstants.WindowResult.CANCEL);
		Destroy(gameObject);
	}

	// 決定などのボタンが押せるフォーカスがある部品
	void SetFocus() {
		UIFocusableComponent.CreateAndSetFocus(
			GetFocusObjList().ToArray()
			, UIFocusableComponent.OperationMode.Cursor
			, gameObject
			);
	}

	/// <summary>
	/// The focus order is the open button first, then the cancel button, reached as the parent of
	/// its label.
	/// </summary>
	List<GameObject> GetFocusObjList() {
		List<GameObject> o = new List<GameObject>();
		o.Add(m_OpenButtonObj);
		o.Add(m_CancelButtonLabel.transform.parent.gameObject);

		return o;
	}
}
