/*
 * Drives the reincarnation flow through three windows and keeps only the one in m_nowWindow
 * active. Start shows a one-time guide, then builds the main, confirmation and count windows with
 * this manager attached. Moving to confirmation refreshes status and runs the condition checks
 * before showing that window. Execution sends the request and, on success, reloads inventory,
 * equipment, shortcuts, avatar and skill data. It then shows the result, and Close destroys every
 * window and this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ReincarnationManager : MonoBehaviour
{
	private ReincarnationWindow m_reinWindow;

	private ReincarnationConfirmationWindow m_reinConfirmationWindow;

	private ReincarnationCountWindow m_reinCountWindow;

	/// <summary>
	/// The window currently shown; every switch hides it before replacing it.
	/// </summary>
	private GameObject m_nowWindow;

	/// <summary>
	/// Extra cost items sent with the execution request; the confirmation window sets this to 0
	/// before executing.
	/// </summary>
	private int useCostItemNum;

	public int UseCostItemNum{
		set{
			useCostItemNum = value;
		}
	}

	public static GameObject Create(){
		GameObject obj = new GameObject ("ReincarnationManager");
		ReincarnationManager r_manager = obj.AddComponent<ReincarnationManager> ();
		return obj;
	}

	IEnumerator Start(){
		// The PlayerPrefs key is written before the guide is shown, so the guide appears only the
		// first time on this device.
		if (!PlayerPrefs.HasKey ("REINCARNATION")) {
			PlayerPrefs.SetInt ("REINCARNATION",1);
			//転生ガイド表示
			OKWindow okw = OKWindow.Create();
			okw.SetModal();
			okw.SetText(StringTable.GetStringTable(5351UL),StringTable.GetStringTable(5390UL));
			okw.SetButtonText(StringTable.GetStringTable(11));
			// Waits frame by frame until the dialog is dismissed and becomes inactive.
			while (okw.gameObject.activeSelf) {
				yield return null;
			}
			Destroy (okw.gameObject);
		}

		// ウィンドウ生成
		m_reinWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ReincarnationWindow/ReincarnationWindow").
			GetComponent<ReincarnationWindow>();
		this.m_reinWindow.Manager = this;
		this.m_reinWindow.gameObject.SetActive(true);

		this.m_reinConfirmationWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ReincarnationWindow/ReincarnationConfirmationWindow").
			GetComponent<ReincarnationConfirmationWindow>();
		this.m_reinConfirmationWindow.Manager = this;
		// The confirmation and count windows are created hidden and are shown only by the switch
		// methods.
		this.m_reinConfirmationWindow.gameObject.SetActive(false);

		this.m_reinCountWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ReincarnationWindow/ReincarnationCountWindow").
			GetComponent<ReincarnationCountWindow>();
		this.m_reinCountWindow.Manager = this;
		this.m_reinCountWindow.gameObject.SetActive(false);
		m_nowWindow = m_reinWindow.gameObject;
		yield break;
	}

	public void ChangeReincarnationExecWindow(){
		this.m_nowWindow.SetActive (false);
		// The confirmation window becomes current but stays hidden until the CheckCondition
		// callback activates it.
		this.m_nowWindow = this.m_reinConfirmationWindow.gameObject;
		StartCoroutine (ChangeReincarnationExecWindowInternal ());
	}

	public IEnumerator ChangeReincarnationExecWindowInternal(){
		CommonUtilBase.CreateConnectDialog ();
		// 転生可能かチェック
		bool canRein = false;
		yield return this.m_reinConfirmationWindow.CanDoReincarnation (delegate(bool _canRein) {
			canRein = _canRein;
		});
		// 転生不可なら、お知らせを挿し込み元に戻る
		if(canRein == false){
			// On refusal, the connection dialog is removed, a notice is shown and awaited, and the
			// main window is restored.
			CommonUtilBase.DeleteConnectDialog ();
			OKWindow okw = OKWindow.Create();
			okw.SetText(StringTable.GetStringTable(5351UL),StringTable.GetStringTable(5359UL));
			okw.SetButtonText(StringTable.GetStringTable(11));
			while (okw.gameObject.activeSelf) {
				yield return null;
			}
			Destroy (okw.gameObject);
			ChangeReincarnationWindow();
			yield break;
		}

		// 転生条件などチェック
		this.StartCoroutine (this.m_reinConfirmationWindow.CheckCondition (delegate() {
			// The connection dialog stays up until the checks finish, and then the confirmation
			// window is shown.
			CommonUtilBase.DeleteConnectDialog ();
			this.m_nowWindow.SetActive (true);
		}));
	}


	public void ChangeReincarnationWindow(){
		this.m_nowWindow.SetActive (false);
		this.m_nowWindow = this.m_reinWindow.gameObject;
		this.m_nowWindow.SetActive (true);
	}

	public void ChangeReincarnationCountWindow(){
		this.m_nowWindow.SetActive (false);
		this.m_nowWindow = this.m_reinCountWindow.gameObject;
		this.m_nowWindow.gameObject.SetActive (true);
	}

	#region 呼び出し

	public void ReincarnationExc(){
		this.StartCoroutine (this.ReincarnationExce ());
	}

	#endregion 呼び出し

	/// <summary>
	/// 転生執り行いtask
	/// </summary>
	private IEnumerator ReincarnationExce(){
		// Hides whichever window started execution, while this manager's coroutine keeps running.
		this.m_nowWindow.SetActive (false);
		CommonUtilBase.CreateConnectDialog ();

		// 転生
		ServerApiResult packetResult = ServerApiResult.ERR_OTHER;
		// packetResult stays ERR_OTHER if the callback never sets it, which leads to the failure
		// message. The count is clamped to 32767 to fit a short, so 40000 is sent as 32767.
		yield return CommonApi.ReincarnationExecStart (delegate(ReinCarnationExecResponsePacket obj) {
			packetResult = obj.result;
		}, (short)Mathf.Min(useCostItemNum, 32767));// short.MaxValue

		// 転生成功
		if (packetResult == ServerApiResult.SUCCESS_REINCARNATION) {
			// 所持アイテムを適用
			InventoryListResponsePacket.Bag[] bagList = new InventoryListResponsePacket.Bag[0];
			// On success, inventory and equipment are both fetched before the avatar task, which
			// takes both lists.
			yield return CommonApi.GetInventoryItemListStart(delegate(InventoryListResponsePacket arg1) {
				bagList = arg1.inBag;
			});
			EquipListResponsePacket eqPacket = null;
			yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(delegate(EquipListResponsePacket obj) {
				eqPacket = obj;
			}, new EquipListRequestPacket());

			// ショートカットのスキル習得状況を最新のものにする
			yield  return ShortCutManager.m_inst.ShortcutSkillLearningCheck ();

			FieldPlayerController fPlayerController = PlayerController.inst;
			yield return GameSystem.inst.StartCoroutine(AvatarUtil.SetAvatarTask(fPlayerController, eqPacket,bagList));
			yield return GameSystem.inst.StartCoroutine (PlayerController.inst.LoadSkillBoostList ());
			PlayerController.inst.LifeBarUpdate (false,true);

			// 新規クエストリスト削除
			QuestUtil.ResetNewAcceptQuestList ();
		}

		CommonUtilBase.DeleteConnectDialog ();
		OKWindow okWindow = OKWindow.Create();

		if (packetResult == ServerApiResult.SUCCESS_REINCARNATION) {
			EffectManager.inst.StartSuccessEffect();
			UISoundManager.PlaySound(UISoundManager.SoundType.JobChange);
			okWindow.SetText(
				StringTable.GetStringTable(5351UL),
				string.Format(StringTable.GetStringTable(5372UL),PlayerController.inst.fieldPlayer.playerName)
			);
		} else {
			okWindow.SetText(
				StringTable.GetStringTable(5351UL),
				StringTable.GetStringTable(5373UL)
			);

		}

		// Waits for the result dialog to be dismissed before tearing everything down.
		while (okWindow.gameObject.activeSelf) {
			yield return null;
		}
		Destroy (okWindow.gameObject);
		this.Close ();
		yield break;
	}

	/// <summary>
	/// Destroys each window that still exists, then the manager itself; the null checks cover
	/// windows that were never created.
	/// </summary>
	public void Close(){
		if (this.m_reinWindow != null) {
			Destroy (this.m_reinWindow.gameObject);
		}
		if (this.m_reinConfirmationWindow != null) {
			Destroy (this.m_reinConfirmationWindow.gameObject);
		}
		if (this.m_reinCountWindow != null) {
			Destroy (this.m_reinCountWindow.gameObject);
		}
		Destroy (this.gameObject);
	}
}
