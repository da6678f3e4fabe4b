/*
 * Shows a yes/no confirmation for gold-warehouse amounts, loaded from a UI prefab by Create.
 * Callers fill its labels through write-only properties. The window reports the choice through
 * OnYesOrNoButtonClick: a child named YesButton gives true, and NoButton or the back key gives
 * false. Start sets up cursor-mode focus handling over the serialized focusObjects.
 */
using System;
using UnityEngine;

namespace GoldWarehouse.UI
{
	/// <summary>
	/// 確認ウィンドウ
	/// </summary>
	public class GoldWarehouseConfirmWindow : UiPanelControl
	{
		/// <summary>
		/// タイトルラベル
		/// </summary>
		[SerializeField] UILabel titleLabel = default;

		/// <summary>
		/// メッセージラベル.
		/// </summary>
		[SerializeField] UILabel messageLabel = default;

		/// <summary>
		/// YesButtonラベル
		/// </summary>
		[SerializeField] UILabel yesButtonLabel = default;

		/// <summary>
		/// NoButtonラベル
		/// </summary>
		[SerializeField] UILabel noButtonLabel = default;

		/// <summary>
		/// 金庫金額タイトルラベル
		/// </summary>
		[SerializeField] UILabel titleMoneyNotationLabel = default;

		/// <summary>
		/// 預入金額ラベル
		/// </summary>
		[SerializeField] UILabel moneyNotationLabel = default;

		/// <summary>
		/// フォーカス系オブジェクト
		/// </summary>
		[SerializeField] GameObject[] focusObjects = {};

		/// <summary>
		/// UIフォーカスコンポーネント
		/// </summary>
		UIFocusableComponent focusComponent;

		/// <summary>
		/// Yes/No結果を返すイベント
		/// </summary>
		public event Action<bool> OnYesOrNoButtonClick = delegate { };

		public string TitleLabel
		{
			set
			{
				titleLabel.text = value;
			}
		}

		public string MessageLabel
		{
			set
			{
				messageLabel.text = value;
			}
		}

		public string YesButtonLabel
		{
			set
			{
				yesButtonLabel.text = value;
			}
		}

		public string NoButtonLabel
		{
			set
			{
				noButtonLabel.text = value;
			}
		}

		public string TitleMoneyNotationLabel
		{
			set
			{
				titleMoneyNotationLabel.text = value;
			}
		}

		public string MoneyNotationLabel
		{
			set
			{
				moneyNotationLabel.text = value;
			}
		}

		/// <summary>
		/// 生成
		/// </summary>
		public static GoldWarehouseConfirmWindow Create()
		{
			var winObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GoldWarehouse/GoldWarehouseConfirmWindow");
			// GetComponent returns null unless the created object's root carries this component.
			return winObj.GetComponent<GoldWarehouseConfirmWindow>();
		}

		/// <summary>
		/// Awakeイベント.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
		}

		/// <summary>
		/// Startイベント.
		/// </summary>
		void Start()
		{
			focusComponent = UIFocusableComponent.CreateAndSetFocus(
					focusObjects,
					UIFocusableComponent.OperationMode.Cursor,
					gameObject
			);
		}

		/// <summary>
		/// 子供がクリックされたとき
		/// </summary>
		/// <param name="component">クリックされたボタン</param>
		public override void OnChildClick(GameObject component)
		{
			// Matching is by the clicked object's name, so the prefab's buttons must keep these
			// exact names; clicks on other children are ignored.
			switch (component.name) {
				case "YesButton":
					// 「はい」
					OnYesOrNoButtonClick(true);
					break;
				case "NoButton":
					// 「いいえ」
					OnYesOrNoButtonClick(false);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// バックキーが押されたとき
		/// </summary>
		public override void OnBackKey()
		{
			// The back key counts as No, so callers handle it the same as the cancel button.
			OnYesOrNoButtonClick(false);
		}
	}
}
