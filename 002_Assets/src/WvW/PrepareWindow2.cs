/*
 * Walks the player through a sequence of preparation steps before joining the WvW server,
 * extending the shared prepare window with a fourth step for buying crystals. Awake creates a
 * money manager and a crystal manager that this window owns and hands to CrystalChangeWindow, so a
 * purchase there changes the same crystal count this window later sends. Start waits for the base
 * setup and a money update, then chooses the back-key behaviour. StateChangeInit restyles labels,
 * buttons and focus for each state, and the StateClick handlers move between states. On
 * confirmation, JoinWvWServer makes a chain of server calls that stops at the first failure with
 * an error dialog, and on success starts the WvW login.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WvW
{
	/// <summary>
	/// Adds the crystal step on top of WvWPrepareWindow's states and label fields.
	/// </summary>
	public class PrepareWindow2 : WvWPrepareWindow
	{
		/// <summary>
		/// Description text label 4.
		/// </summary>
		[SerializeField]
		UILabel m_prepare04_label = null;

		/// <summary>
		/// 購入クリスタル表示部.
		/// </summary>
		[SerializeField]
		private GameObject m_crystal_display;

		/// <summary>
		/// クリスタル名ラベルプロパティ.
		/// </summary>
		[SerializeField]
		private UILabel m_crystal_name_label;

		/// <summary>
		/// クリスタルラベルプロパティ.
		/// </summary>
		[SerializeField]
		private UILabel m_crystal_value_label;

		/// <summary>
		/// 所持通貨マネージャー.
		/// </summary>
		private MoneyManager m_money_manager;

		/// <summary>
		/// クリスタルマネージャー.
		/// </summary>
		private CrystalManager m_crystal_manager;

		/// <summary>
		/// 戻るボタン押下時イベント.
		/// </summary>
		private System.Action onBackKeyEvent = null;

		/// <summary>
		/// Create this instance.
		/// </summary>
		public static PrepareWindow2 Create()
		{
			// Passing null means there is no copied character, so team settings keep the base
			// defaults.
			return Create (null);
		}

		public static PrepareWindow2 Create(WvwSimpleCopyCharacterInfo? copy_chara_info)
		{
			PrepareWindow2 prepare_window2 = CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH, "ui/WvW/Renewal201609/PrepareWindow2")
				.GetComponent<PrepareWindow2>();

			// The team number is cast directly to eGroupKind, so its numbering must match the
			// enum. Setting IsSettingChange makes JoinWvWServer ask for yes/no confirmation first.
			if (copy_chara_info != null) {
				// 陣営情報を設定
				prepare_window2.GroupKind = (WvWPrepareWindow.eGroupKind)copy_chara_info.Value.team_no;
				prepare_window2.GroupChangeableCount = copy_chara_info.Value.count_of_team_no_changeable;
				prepare_window2.IsSettingChange = true;
			}

			return prepare_window2;

		}

		/// <summary>
		/// 起動時処理.
		/// </summary>
		protected override void Awake()
		{
			base.Awake ();
			// The handler is a no-op until Start replaces it, so the back key does nothing while
			// Start is still running.
			this.onBackKeyEvent = () => { };

			// 所持通貨マネージャーを生成
			this.m_money_manager = new MoneyManager ();

			// クリスタルマネージャー生成
			this.m_crystal_manager = new CrystalManager ();

			// The "4." prefix numbers this step label alongside the base window's step labels.
			this.m_prepare04_label.text = "4." + StringTable.GetStringTable (StringTable.TableData.WvWCrystalChangeWindowTitle);
			this.m_crystal_name_label.text = StringTable.GetStringTable (StringTable.TableData.WvWPurchaseCrystal);
		}

		/// <summary>
		/// Start this instance.
		/// </summary>
		protected override IEnumerator Start()
		{
			// The base Start and the money update finish before the crystal count is shown and
			// before a back-key handler is installed.
			yield return base.Start ();
			yield return this.m_money_manager.UpdateStart (() => {});
			this.m_crystal_value_label.text = string.Format ("{0:#,0}",this.m_crystal_manager.crystal);
			// In ASF mode the window jumps straight to the confirm state, and the back key closes
			// the window instead of stepping back.
			if (PlannerSetting.instance.isWvWASFMode)
			{
				State = eState.PrepareConfirm;
				onBackKeyEvent =()=>
				{
					// While IsClickDisable is set, the back key is ignored in both modes.
					if (IsClickDisable)
					{
						return;
					}

					Delete();
				};
			}else{
				onBackKeyEvent =()=>
				{
					if (IsClickDisable)
					{
						return;
					}

					// Otherwise the back key steps to the previous enum value, so Prepare04 goes
					// to Prepare03. From Prepare01 it closes the window. This relies on the states
					// having consecutive values.
					if(State == eState.Prepare01)
					{
						Delete();
					}
					else
					{
						State = ((eState)((int)State)-1);
					}
				};
			}
		}

		/// <summary>
		/// State init.
		/// </summary>
		protected override void StateChangeInit()
		{
			// Each case colours the current step green, earlier steps white and later steps gray,
			// and then rebuilds the focus list.
			switch (State) {
			case eState.Prepare01:
				this.Prepare01Label.color = Color.green;
				this.Prepare02Label.color = Color.gray;
				this.Prepare03Label.color = Color.gray;
				this.m_prepare04_label.color = Color.gray;
				this.PrepareConfirmLabel.color = Color.gray;
				this.PrepareConfirmLabel.text = StringTable.GetStringTable (StringTable.TableData.WvWPrepareKakunin);
				this.RightTitleLabel.text = StringTable.GetStringTable (StringTable.TableData.WvWPrepareState01);
				this.ConfirmButtonLabel.transform.parent.gameObject.SetActive (true);
				this.ConfirmButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.WvWChangePono);
				this.MsgLabel.gameObject.SetActive (false);
				PullDownListButtonActive = false;
				this.OKButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.FONT007);
				this.DescPanel.DescText = StringTable.GetStringTable (StringTable.TableData.WvWParepare01Desc);
				this.StateClickFunc = this.StateClick_Prepare01;

				// The crystal display is visible only in Prepare04; every other state hides it.
				this.m_crystal_display.SetActive (false);

				// The focus order is the description panel's objects, then confirm, OK and close.
				// States that hide the confirm button leave it out.
				List<GameObject> focus_list1 = new List<GameObject> ();
				focus_list1.AddRange (this.DescPanel.GetFocusObjList ());
				focus_list1.Add (this.ConfirmButtonLabel.transform.parent.gameObject);
				focus_list1.Add (this.OKButtonLabel.transform.parent.gameObject);
				focus_list1.Add (this.CloseButtonLabel.transform.parent.gameObject);

				this.FocusCom.SetParts (focus_list1, true);
				break;
			case eState.Prepare02:
				this.Prepare01Label.color = Color.white;
				this.Prepare02Label.color = Color.green;
				this.Prepare03Label.color = Color.gray;
				this.m_prepare04_label.color = Color.gray;
				this.PrepareConfirmLabel.color = Color.gray;
				this.PrepareConfirmLabel.text = StringTable.GetStringTable (StringTable.TableData.WvWPrepareKakunin);
				this.RightTitleLabel.text = StringTable.GetStringTable (StringTable.TableData.WvWPrepareState02);
				this.ConfirmButtonLabel.transform.parent.gameObject.SetActive (true);
				this.ConfirmButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.WvWPrepareState02);
				this.MsgLabel.gameObject.SetActive (false);
				PullDownListButtonActive = false;
				this.OKButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.FONT007);
				this.DescPanel.DescText = StringTable.GetStringTable (StringTable.TableData.WvWParepare02Desc);
				this.StateClickFunc = this.StateClick_Prepare02;

				this.m_crystal_display.SetActive (false);

				List<GameObject> focus_list2 = new List<GameObject> ();
				focus_list2.AddRange (this.DescPanel.GetFocusObjList ());
				focus_list2.Add (this.ConfirmButtonLabel.transform.parent.gameObject);
				focus_list2.Add (this.OKButtonLabel.transform.parent.gameObject);
				focus_list2.Add (this.CloseButtonLabel.transform.parent.gameObject);

				this.FocusCom.SetParts (focus_list2, true);
				break;
			case eState.Prepare03:
				this.Prepare01Label.color = Color.white;
				this.Prepare02Label.color = Color.white;
				this.Prepare03Label.color = Color.green;
				this.m_prepare04_label.color = Color.gray;
				this.PrepareConfirmLabel.color = Color.gray;
				this.PrepareConfirmLabel.text = StringTable.GetStringTable (StringTable.TableData.WvWPrepareKakunin);
				this.RightTitleLabel.text = StringTable.GetStringTable (StringTable.TableData.WvWPrepareState03);
				// Step 3 hides the confirm button and shows the message label in its place.
				this.ConfirmButtonLabel.transform.parent.gameObject.SetActive (false);
				this.MsgLabel.gameObject.SetActive (true);
				PullDownListButtonActive = false;
				this.OKButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.FONT007);
				// Two newlines leave a blank line between the two description texts.
				this.DescPanel.DescText = StringTable.GetStringTable (StringTable.TableData.WvWParepare03Desc1) + "\n"
						+ "\n" + StringTable.GetStringTable (StringTable.TableData.WvWParepare03Desc2);
				this.StateClickFunc = this.StateClick_Prepare03;

				this.m_crystal_display.SetActive (false);

				List<GameObject> focus_list3 = new List<GameObject> ();
				focus_list3.AddRange (this.DescPanel.GetFocusObjList ());
				focus_list3.Add (this.OKButtonLabel.transform.parent.gameObject);
				focus_list3.Add (this.CloseButtonLabel.transform.parent.gameObject);

				this.FocusCom.SetParts (focus_list3, true);
				break; 
			case eState.Prepare04:
				this.Prepare01Label.color = Color.white;
				this.Prepare02Label.color = Color.white;
				this.Prepare03Label.color = Color.white;
				this.m_prepare04_label.color = Color.green;
				this.PrepareConfirmLabel.color = Color.gray;
				this.PrepareConfirmLabel.text = StringTable.GetStringTable (StringTable.TableData.WvWPrepareKakunin);
				this.RightTitleLabel.text = StringTable.GetStringTable (StringTable.TableData.WvWCrystalChangeWindowTitle);
				this.ConfirmButtonLabel.transform.parent.gameObject.SetActive (true);
				this.ConfirmButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.WvWCrystalChangeWindowTitle);
				this.MsgLabel.gameObject.SetActive (false);
				PullDownListButtonActive = false;
				this.OKButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.FONT007);
				this.DescPanel.DescText = StringTable.GetStringTable (StringTable.TableData.WvWPrpare04Desc);
				// In this step the confirm button opens the crystal purchase window through
				// StateClick_Prepare04.
				this.StateClickFunc = this.StateClick_Prepare04;

				List<GameObject> focus_list4 = new List<GameObject> ();
				focus_list4.AddRange (this.DescPanel.GetFocusObjList ());
				focus_list4.Add (this.ConfirmButtonLabel.transform.parent.gameObject);
				focus_list4.Add (this.OKButtonLabel.transform.parent.gameObject);
				focus_list4.Add (this.CloseButtonLabel.transform.parent.gameObject);

				this.FocusCom.SetParts (focus_list4, true);

				// The crystal count label becomes visible only while step 4 is active.
				this.m_crystal_display.SetActive (true);
				break;
			case eState.PrepareConfirm:
				this.Prepare01Label.color = Color.white;
				this.Prepare02Label.color = Color.white;
				this.Prepare03Label.color = Color.white;
				this.m_prepare04_label.color = Color.white;
				this.PrepareConfirmLabel.color = Color.green;
				this.PrepareConfirmLabel.text = StringTable.GetStringTable (StringTable.TableData.WvWPrepareContents);
				this.RightTitleLabel.text = StringTable.GetStringTable (StringTable.TableData.WvWPrepareContents);
				this.ConfirmButtonLabel.transform.parent.gameObject.SetActive (false);
				this.MsgLabel.gameObject.SetActive (true);
				// "[FF0000]" is an NGUI colour tag, so the attention text and the message after it
				// render in red.
				this.MsgLabel.text = "[FF0000]" + StringTable.GetStringTable (StringTable.TableData.ATTENTION)
					+"\n\n"	+StringTable.GetStringTable(StringTable.TableData.WvWPrepareConfirmState2);
				PullDownListButtonActive = false;
				this.OKButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.WvWPrepareConfirmOK);
				this.DescPanel.DescText = StringTable.GetStringTable (StringTable.TableData.WvWPrepareConfimDesc2);
				this.StateClickFunc = this.StateClick_PrepareConfirm;


				this.m_crystal_display.SetActive (false);

				List<GameObject> focus_list5 = new List<GameObject> ();
				focus_list5.AddRange (this.DescPanel.GetFocusObjList ());
				focus_list5.Add (this.OKButtonLabel.transform.parent.gameObject);
				focus_list5.Add (this.CloseButtonLabel.transform.parent.gameObject);

				this.FocusCom.SetParts (focus_list5, true);
				break;
			}
		}

		/// <summary>
		/// ステート4.
		/// </summary>
		/// <returns>The prepare04.</returns>
		/// <param name="component">Component.</param>
		private IEnumerator StateClick_Prepare04(GameObject component)
		{
			// Dispatch is by GameObject name, so the prefab's buttons must be named "OKButton" and
			// "ConfirmButton".
			switch (component.name) {
			// 説明ステートに進める
			case "OKButton":
				// OK moves to the next enum value after Prepare04.
				this.State = (eState)((int)this.State + 1);
				break;
			case "ConfirmButton":
				// 規制の交換ウィンドウを生成
				CrystalChangeWindow window = CrystalChangeWindow.Create ();

				// 所持通過情報をセット
				window.SetMoney (this.m_money_manager);
				window.SetCrystalManager (this.m_crystal_manager);

				// 戻るボタンにコマンドを設定
				window.SetBackButtonCommand (() => {
					// 自分を表示して、情報を更新
					this.gameObject.SetActive (true);
					// When the purchase window's back command runs, this window reappears with the
					// crystal count re-read after any purchase.
					this.m_crystal_value_label.text = string.Format ("{0:#,0}", this.m_crystal_manager.crystal);

					// 交換ウィンドウを削除
					if(window != null){
						// The null check uses Unity's destroyed-object comparison before the
						// purchase window is destroyed.
						Destroy (window.gameObject);
					}
					});
				// 自分を非表示にする
				this.gameObject.SetActive (false);

				// クリックを有効にしておく
				this.IsClickDisable = false;
				// IsClickDisable is cleared so this window's buttons respond when it is shown
				// again.
				break;
			}
			yield break;
		}

		/// <summary>
		/// 確認中ステップ.
		/// </summary>
		/// <returns>IEnumerator.</returns>
		/// <param name="component">Component.</param>
		protected override IEnumerator StateClick_PrepareConfirm(GameObject component)
		{
			switch (component.name) 
			{
				case "OKButton":
					// OK waits for the whole join sequence before this handler finishes.
					yield return this.JoinWvWServer();
					break;
			}
			yield break;
		}

		/// <summary>
		/// WvWサーバーへの参加処理.
		/// </summary>
		private IEnumerator JoinWvWServer()
		{
			// The default is yes, so without a setting change the join proceeds with no dialog.
			bool isYes = true;
			// 設定変更で復帰になった場合
			if (IsSettingChange) {
				yield return CommonApiBase.YesNoDialogTask (
					(obj) => {
						isYes = obj;
					},
					StringTable.GetStringTable (StringTable.TableData.WvWPrepareConfirmMessage1),
					StringTable.GetStringTable (StringTable.TableData.WvWPrepareConfirmMessage2),
					StringTable.GetStringTable(StringTable.TableData.WvWPrepareConfirmYES),
					StringTable.GetStringTable(StringTable.TableData.CANCEL), false, null
				);
			}
			// Cancelling deletes the window before any server call is made.
			if(isYes == false)
			{
				this.Delete ();
				yield break;
			}
			// The connect dialog stays open through the calls. Each error path closes it from its
			// OK dialog callback.
			CommonUtilBase.CreateConnectDialog();

			// Each carried item's unique number, item number and count is copied into the array
			// sent with the character copy call.
			MinimumItemInfo[] itemInfo = new MinimumItemInfo[CarryItemList.Count];
			for(int i = 0; i < CarryItemList.Count; i++)
			{
				itemInfo[i].item_uid = CarryItemList[i].itemUniqueNo;
				itemInfo[i].item_no = CarryItemList[i].itemNo;
				itemInfo[i].item_amount = CarryItemList[i].itemCount;
			}

			// エラーチェック用結果保存変数
			ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;

			// クリスタル処理
			yield return CommonApi.WorldOverCharacterCopy2Start (
				(s_result) => {
					result = s_result;
				});

			// エラーチェック
			if (result != ServerApiResult.GAMEAPIRESULT_OK) {
				// 失敗ダイアログ
				OkWindowExec err_dialog = OkWindowExec.Create (
					(ok_result) => {
						CommonUtilBase.DeleteConnectDialog();
					},
					StringTable.GetStringTable (StringTable.TableData.FONT006),
					StringTable.GetStringTable (StringTable.TableData.MAINTENANCE_TEXT)
				);
				// On failure the maintenance dialog is shown and the sequence stops, leaving this
				// window open.
				yield break;
			}

			// ユーザ情報取得
			yield return CommonApi.WorldOverCharacterCopyStart (
				(s_result) => {
					result = s_result;
				},itemInfo,m_crystal_manager.crystal);

			// エラーチェック
			if (result != ServerApiResult.GAMEAPIRESULT_OK) {
				// 失敗ダイアログ
				OkWindowExec err_dialog = OkWindowExec.Create (
					(ok_result) => {
						CommonUtilBase.DeleteConnectDialog();
					},
					StringTable.GetStringTable (StringTable.TableData.FONT006),
					StringTable.GetStringTable (StringTable.TableData.MAINTENANCE_TEXT)
				);
				yield break;
			}
			// キャラクター情報設定
			yield return CommonApi.WorldOverCharacterInfoSetStart (
				(s_result) => {
					result = s_result;
				}, null, null);


			// Character info is fetched only after the set call succeeds. ShortCutCopy runs only
			// when the fetch reports OK with info; otherwise the sequence still continues to the
			// login.
			if (result == ServerApiResult.GAMEAPIRESULT_OK) {
				// キャラクター情報取得
				yield return CommonApi.WorldOverCharacterInfoGetStart (
					(s_result, info) => {
						if (s_result == ServerApiResult.GAMEAPIRESULT_OK && info != null) {
							this.ShortCutCopy (info.Value.player_no);
						}
					});
			} else {
				// エラーダイアログ
				OkWindowExec err_dialog = OkWindowExec.Create (
					(ok_result) => {
						CommonUtilBase.DeleteConnectDialog();
					},
					StringTable.GetStringTable (StringTable.TableData.FONT006),
					StringTable.GetStringTable (StringTable.TableData.MAINTENANCE_TEXT)
				);
				yield break;
			}

			CommonUtilBase.DeleteConnectDialog();
			// Authentication is ended before the WvW login is started, and then this window is
			// deleted.
			NetManager.inst.EndAuth();
			NetManager.inst.LoginWvsWStart(0);
			this.Delete ();
			CommonUtilBase.DeleteConnectDialog();
			yield break;
		}


		public override void OnBackKey()
		{
			// Runs whichever handler Start installed: the no-op from Awake, the ASF close, or
			// step-back.
			this.onBackKeyEvent ();
		}
	}
}
