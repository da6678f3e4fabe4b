/*
 * Runs the recycle point top menu panel: it builds itself from a prefab, fills its labels from the
 * string table, restores three option checkboxes from PlayerPrefs and sets cursor focus over its
 * buttons and boxes. Clicks are routed by the clicked object's name to the close, convert, trade
 * or help actions. Before the convert or trade menu opens, the panel hides itself and copies the
 * checkbox states into RecyclePointManager, and that menu's close callback shows the panel again.
 * Checkbox states are written back to PlayerPrefs when the panel is destroyed, which is what
 * closing does.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RecyclePoint
{
	public class RecyclePointTopMenu : UiPanelControl
	{
		[SerializeField]
		private UILabel titleLabel;
		[SerializeField]
		private UILabel optionTitleLabel;
		[SerializeField]
		private UILabel convertButtonLabel;
		[SerializeField]
		private UILabel tradeButtonLabel;
		[SerializeField]
		private UILabel closeButtonLable;
		[SerializeField]
		private UILabel detailOpenTextLabel;
		[SerializeField]
		private UILabel selectNumTextLabel;
		[SerializeField]
		private UILabel dispUpgradeTextLabel;
		[SerializeField]
		private UILabel dispUpgradeDescTextLabel;
		[SerializeField]
		private GameObject convertButton;
		[SerializeField]
		private GameObject tradeButton;
		[SerializeField]
		private GameObject closeButton;
		[SerializeField]
		private GameObject helpBookButton;
		[SerializeField]
		private UICheckbox detailOpenCheckBox;
		[SerializeField]
		private UICheckbox selectNumCheckBox;
		[SerializeField]
		private UICheckbox dispUpgradeCheckBox;
		[SerializeField]
		private Collider selectNumCheckBoxCollider;

		/// <summary>
		/// While true, child clicks and the back key are ignored; the convert and trade close
		/// callbacks reset it to false.
		/// </summary>
		private bool isClickTask;

		/// <summary>
		/// Stays null when no enabled help entry exists for this window, and the help button is
		/// hidden in that case.
		/// </summary>
		private HelpBookElement helpBookElement;

		private UIFocusableComponent focus;

		/// <summary>
		/// PlayerPrefs keys, each holding 1 for checked and 0 for unchecked; they are read in
		/// LoadCheckBoxOption and written in OnDestroy.
		/// </summary>
		private const string RECYCLE_OP_ITEM_DETAIL = "RECYCLE_OP_ITEM_DETAIL";
		private const string RECYCLE_OP_EACH_SELECT = "RECYCLE_OP_EACH_SELECT";
		private const string RECYCLE_OP_NO_UPGRADE = "RECYCLE_OP_NO_UPGRADE";

		public static GameObject Create()
		{
			GameObject rpTopMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/RecyclePoint/RecyclePointTopMenu");

			return rpTopMenu;
        }

		protected override void Awake()
		{
			base.Awake();

            SetText();
			SetHelpBookElement();
			// Restores the saved checkbox states and hooks the detail box to ClickDetailCheckBox
			// before focus is set up.
			LoadCheckBoxOption();
			SetFocus();
        }

        private void SetText()
		{
			titleLabel.text = StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_TITLE);
			convertButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_CONVERT);
			tradeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_TRADE);
			closeButtonLable.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE);
			optionTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_OPTION_TITLE);
			detailOpenTextLabel.text = StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_OPTION_DETAIL_OPEN);
			selectNumTextLabel.text = StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_OPTION_SELECT_NUM);
			dispUpgradeTextLabel.text = StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_OPTION_DISP_UPGRADE);
			dispUpgradeDescTextLabel.text = StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_OPTION_DISP_UPGRADE_DESC);
		}

		public override void OnChildClick(GameObject component)
		{
			if (isClickTask)
				return;

			StartCoroutine(ClickTask(component));
		}

		private IEnumerator ClickTask(GameObject button)
		{
			// Convert and trade wait until their menu coroutine ends, and names not listed here do
			// nothing.
			switch (button.name)
			{
				case "CloseButton":
					ClickCloseButton();
					break;
				case "ConvertButton":
					yield return CommonUtilBase.StartCoroutine(ClickConvertButton());
					break;
				case "TradeButton":
					yield return CommonUtilBase.StartCoroutine(ClickTradeButton());
					break;
				case "HelpBookButton":
					ClickHelpBookButton();
					break;
			}
			yield break;
		}

		public override void OnBackKey()
		{
			if (isClickTask)
				return;

			// The back key behaves like the close button.
			ClickCloseButton();
		}

		private void ClickCloseButton()
		{
			// Destroying the panel triggers OnDestroy, which saves the checkbox states.
			Destroy(gameObject);
		}

		private IEnumerator ClickConvertButton()
		{
			//ボタン類は非表示に.
			CommonUtilBase.SetActiveRecursively(gameObject, false);

			//ビュー操作を保存.
			SendCheckBoxInfo();

			//変換の設定表示.
			yield return CommonUtilBase.StartCoroutine(
				RecyclePointExec.ConvertMenuExec(
					//閉じた時のコールバック.
					() =>
					{
						//非アクティブの取り消し.
						isClickTask = false;
						// Recursive reactivation would also show the help button, so it is hidden
						// again when there is no help entry, as SetHelpBookElement does.
						CommonUtilBase.SetActiveRecursively(gameObject, true);
						if (helpBookElement == null)
							helpBookButton.SetActive(false);
					}
				)
			);
		}

		private IEnumerator ClickTradeButton()
		{
			//ボタン類は非表示に.
			CommonUtilBase.SetActiveRecursively(gameObject, false);

			//ビュー操作を保存.
			SendCheckBoxInfo();

			//交換の設定表示.
			yield return CommonUtilBase.StartCoroutine(
				RecyclePointExec.TradeMenuExec(
					//閉じた時のコールバック.
					() =>
					{
						//非アクティブの取り消し.
						isClickTask = false;
						// Same re-hiding of the help button as in the convert callback.
						CommonUtilBase.SetActiveRecursively(gameObject, true);
						if (helpBookElement == null)
							helpBookButton.SetActive(false);
					}
				)
			);
		}

		private void ClickHelpBookButton()
		{
			if (helpBookElement == null)
				return;

			// Only the panel root is deactivated, and the callback passed to HelpContentExec
			// reactivates it when the help content returns.
			gameObject.SetActive(false);

			var exec = HelpContentExec.Create(
				(res) =>
				{
					gameObject.SetActive(true);
				},
				helpBookElement
			);
		}

		private void SendCheckBoxInfo()
		{
			RecyclePointManager manager = RecyclePointManager.instance;
			// The detail and upgrade flags are stored inverted, while select-num is copied as is:
			// with all three boxes checked, checkDispDetail and checkDispUpgradeItem become false
			// and checkSelectNum becomes true.
			manager.checkDispDetail = !detailOpenCheckBox.isChecked;
			manager.checkSelectNum = selectNumCheckBox.isChecked;
			manager.checkDispUpgradeItem = !dispUpgradeCheckBox.isChecked;
		}

		/// <summary>
		/// チェックボックス情報の読み込み.
		/// </summary>
		private void LoadCheckBoxOption()
		{
			// With no saved value, the detail and upgrade boxes start checked, while the
			// select-num box gets GetInt's default of 0 and starts unchecked.
			detailOpenCheckBox.isChecked = (PlayerPrefs.GetInt(RECYCLE_OP_ITEM_DETAIL, 1) == 1) ? true : false;
			// The checkbox calls ClickDetailCheckBox on this object by name, so renaming that
			// method breaks the link.
			detailOpenCheckBox.eventReceiver = gameObject;
			detailOpenCheckBox.functionName = "ClickDetailCheckBox";

			selectNumCheckBox.isChecked = (PlayerPrefs.GetInt(RECYCLE_OP_EACH_SELECT) == 1) ? true : false;

			dispUpgradeCheckBox.isChecked = (PlayerPrefs.GetInt(RECYCLE_OP_NO_UPGRADE, 1) == 1) ? true : false;
		}

		private void ClickDetailCheckBox()
		{
			// The select-num option only applies while the detail box is checked; otherwise its
			// label and check mark are grayed and its collider is disabled so it cannot be
			// toggled.
			if (detailOpenCheckBox.isChecked)
			{
				selectNumTextLabel.color = Color.white;
				selectNumCheckBox.GetComponent<Collider>().enabled = true;
				selectNumCheckBox.checkSprite.color = Color.red;
			}
			else
			{
				selectNumTextLabel.color = Color.gray;
				selectNumCheckBox.GetComponent<Collider>().enabled = false;
				selectNumCheckBox.checkSprite.color = Color.gray;
			}
			// The check mark stays visible only when select-num is checked, whichever color it was
			// given above.
			selectNumCheckBox.checkSprite.alpha = selectNumCheckBox.isChecked ? 1 : 0;
		}

		/// <summary>
		/// 遷移先を変更する前にUIセ-ブしておく.
		/// </summary>
		private void OnDestroy()
		{
			// Saved on every destroy, so the next panel's LoadCheckBoxOption restores these
			// states.
			PlayerPrefs.SetInt(RECYCLE_OP_ITEM_DETAIL,	detailOpenCheckBox.isChecked	? 1 : 0);
			PlayerPrefs.SetInt(RECYCLE_OP_EACH_SELECT,	selectNumCheckBox.isChecked		? 1 : 0);
			PlayerPrefs.SetInt(RECYCLE_OP_NO_UPGRADE,	dispUpgradeCheckBox.isChecked	? 1 : 0);
		}

		/// <summary>
		/// ヘルプブック要素を設定.
		/// </summary>
		void SetHelpBookElement()
		{
			var contentInviteData = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.RecyclePointTopMenu);
			// The invite data is nullable, and the help book is looked up only when an entry
			// exists and is enabled.
			if (contentInviteData.HasValue)
			{
				if (contentInviteData.Value.isEnable)
				{
					helpBookElement = GlobalResources.instance.helpBookData.find(contentInviteData.Value.help_book_id);
				}
			}

			if (helpBookElement == null)
			{
				helpBookButton.SetActive(false);
			}
		}

		private void SetFocus()
		{
			// Cursor-mode focus moves through the objects in GetFocusObjList order, and the help
			// book button is not in that list.
			focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		}

		private List<GameObject> GetFocusObjList()
		{
			List<GameObject> ret = new List<GameObject>();

			ret.Add(convertButton);
			ret.Add(tradeButton);
			ret.Add(closeButton);
			ret.Add(detailOpenCheckBox.gameObject);
			ret.Add(selectNumCheckBox.gameObject);
			ret.Add(dispUpgradeCheckBox.gameObject);

			return ret;
		}
	}
}
