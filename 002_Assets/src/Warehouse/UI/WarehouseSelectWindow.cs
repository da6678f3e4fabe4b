/*
 * Shows a two-choice warehouse dialog with close and help buttons, and reports each press through
 * an event. Callers create it with Create, fill in the label text through the write-only
 * properties and subscribe to the events. OnChildClick maps a clicked child's name to one event,
 * and the back key raises the close event. Each event starts with an empty handler, so raising it
 * with no subscribers does not throw. Awake hides the help button, and Start then builds
 * cursor-mode focus over the serialized focusObjects.
 */
using System;
using UnityEngine;

namespace Warehouse.UI
{
	public class WarehouseSelectWindow : UiPanelControl
	{
		[SerializeField]
		private UILabel m_titleLabel = null;                    // ウィンドウ名用ラベル

		[SerializeField]
		private UILabel m_closeButtonLabel = null;              // 閉じるボタン用ラベル

		[SerializeField]
		private UILabel m_oneButtonLabel = null;                // 1のボタン用ラベル

		[SerializeField]
		private UILabel m_twoButtonLabel = null;                // 2のボタン用ラベル

		[SerializeField]
		private GameObject m_helpBookButton = null;             // ヘルプのボタン

		[SerializeField]
		private GameObject[] focusObjects = null;               // Tabキーで到達する対象となるオブジェクト達
		private UIFocusableComponent focusComponent = null;

		/// <summary>
		/// These setters write straight into the serialized labels, so each label must be assigned
		/// in the prefab before a caller sets text.
		/// </summary>
		public string TitleLabel { set { m_titleLabel.text = value; } }

		public string CloseButtonLabel { set { m_closeButtonLabel.text = value; } }

		public string OneButtonLabel { set { m_oneButtonLabel.text = value; } }

		public string TwoButtonLabel { set { m_twoButtonLabel.text = value; } }

		public bool HelpBookButton_Active { set { m_helpBookButton.SetActive(value); } }

		/// <summary>
		/// 1が押された際のデリゲート
		/// </summary>
		public event Action OnOneButtonClick = () => { };

		/// <summary>
		/// 2が押された際のデリゲート
		/// </summary>
		public event Action OnTwoButtonClick = () => { };

		/// <summary>
		/// 閉じるが押された際のデリゲート
		/// </summary>
		public event Action OnCloseButtonClick = () => { };

		/// <summary>
		/// ヘルプボタンが押された際のデリゲート
		/// </summary>
		public event Action OnHelpBookButtonClick = () => { };

		/// <summary>
		/// UI生成
		/// </summary>
		/// <returns></returns>
		public static WarehouseSelectWindow Create()
		{
			// Loads the prefab under the UI root and returns its WarehouseSelectWindow component;
			// GetComponent gives null if the prefab lacks one.
			var ui_object = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Warehouse/WarehouseSelectWindow", true);
			return ui_object.GetComponent<WarehouseSelectWindow>();
		}

		/// <summary>
		/// 初期化
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			// ヘルプブックは仮で無効化
			HelpBookButton_Active = false;
		}

		private void Start()
		{
			// フォーカス使用可能にする
			this.focusComponent = UIFocusableComponent.CreateAndSetFocus(focusObjects, UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		}

		/// <summary>
		/// UIボタンが押された時に呼ばれる関数を定義
		/// </summary>
		/// <param name="component"></param>
		public override void OnChildClick(GameObject component)
		{
			// The case strings must match the child GameObject names exactly; a click on any other
			// child is ignored.
			switch (component.name)
			{
				case "OneButton":
					// 1ボタンが押された際の処理
					OnOneButtonClick();
					break;
				case "TwoButton":
					// 2ボタンが押された際の処理
					OnTwoButtonClick();
					break;
				case "CloseButton":
					// 閉じるボタンが押された際の処理
					OnCloseButtonClick();
					break;
				case "HelpBookButton":
					// ヘルプブックボタンが押された際の処理
					OnHelpBookButtonClick();
					break;
			}
		}

		public override void OnBackKey()
		{
			// The back key raises the same event as the close button, so one close subscriber
			// handles both inputs.
			OnCloseButtonClick();
		}
	}
}
