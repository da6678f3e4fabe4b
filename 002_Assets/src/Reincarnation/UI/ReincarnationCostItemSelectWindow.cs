/*
 * Window for choosing how many cost items to spend during reincarnation. Its label properties are
 * write-only and only set the text of the serialized labels, and the count control and item bar
 * are exposed for the caller to configure. Clicks on child objects are routed by GameObject name
 * to the Enter, Cancel and Shop events. The back key raises the same event as Cancel, so the
 * caller handles the two alike.
 */
using System;
using UnityEngine;

namespace Reincarnation.UI{
	/// <summary>
	/// 転生時 コストアイテム選択Window
	/// </summary>
	public class ReincarnationCostItemSelectWindow : UiPanelControl{
		/// <summary>
		/// Each event is initialized with an empty handler, so a click with no subscriber does
		/// nothing instead of throwing.
		/// </summary>
		public event Action OnEnterButtonClick = delegate() {};
		public event Action OnCancelButtonClick = delegate() {};
		public event Action OnShopButtonClick = delegate() {};
		#region SerializeField
		[SerializeField] private UILabel titleLabel;
		[SerializeField] private UILabel enterButtonLabel;
		[SerializeField] private UILabel cancelButtonLabel;
		[SerializeField] private UILabel shopButtonLabel;
		[SerializeField] private UILabel needMoneyLabel;
		[SerializeField] private UILabel titleNeedMoneyLabel;
		[SerializeField] private UILabel needCostItemLabel;
		[SerializeField] private UILabel titleNeedCostItemLabel;
		[SerializeField] private UILabel titleCountInputLabel;
		[SerializeField] private CountInput countInputCtrl;
		[SerializeField] private DispItemBarBase costItemBar;
		/// <summary>
		/// Objects passed to the focus component in Start for cursor navigation.
		/// </summary>
		[SerializeField] private GameObject[] focusObjects;
		#endregion

		private UIFocusableComponent focusComponent;

		#region Property
		/// <summary>
		/// タイトルテキストの設定
		/// </summary>
		public string TitleLabel {
			set {
				titleLabel.text = value;
			}
		}
		/// <summary>
		/// 決定ボタンテキストの設定
		/// </summary>
		public string EnterButtonLabel {
			set {
				enterButtonLabel.text = value;
			}
		}
		/// <summary>
		/// 戻るボタンテキストの設定
		/// </summary>
		public string CancelButtonLabel {
			set {
				cancelButtonLabel.text = value;
			}
		}

		/// <summary>
		/// ショップボタンテキストの設定
		/// </summary>
		public string ShopButtonLabel {
			set {
				shopButtonLabel.text = value;
			}
		}

		/// <summary>
		/// 必要ゲーム内通貨(お金)テキストの設定
		/// </summary>
		public string NeedMoneyLabel {
			set {
				needMoneyLabel.text = value;
			}
		}

		/// <summary>
		/// 必要ゲーム内通貨(お金)タイトルテキストの設定
		/// </summary>
		public string TitleNeedMoneyLabel {
			set {
				titleNeedMoneyLabel.text = value;
			}
		}

		/// <summary>
		/// 必要な所持数の注意テキスト
		/// </summary>
		public string NeedCostItemLabel{
			set {
				needCostItemLabel.text = value;
			}
		}

		/// <summary>
		/// 必要な所持数(消費アイテム)タイトルテキストの設定
		/// </summary>
		public string TitleNeedCostItemLabel {
			set {
				titleNeedCostItemLabel.text = value;
			}
		}

		/// <summary>
		/// 使用数(カウント数)タイトルテキストの設定
		/// </summary>
		public string TitleCountInputLabel {
			set {
				titleCountInputLabel.text = value;
			}
		}

		/// <summary>
		/// 使用数可変ボタンスクリプト
		/// </summary>
		/// <value>The count input ctrl.</value>
		public CountInput CountInputCtrl{
			// Exposed so the caller can set the count range, the current value and the change
			// callback.
			get {
				return countInputCtrl;
			}
		}

		/// <summary>
		/// Exposed so the caller can fill the item display and its parameter label.
		/// </summary>
		public DispItemBarBase CostItemBar{
			get{ return costItemBar; }
		}
		#endregion

		#region function

		/// <summary>
		/// Windowの生成処理
		/// </summary>
		public static ReincarnationCostItemSelectWindow Create(){
			// Instantiates the window prefab under the UI root and returns its component, so the
			// prefab must carry this component.
			GameObject obj = CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH, "ui/ReincarnationWindow/ReincarnationCostItemSelectWindow", true);
			return obj.GetComponent<ReincarnationCostItemSelectWindow> ();
		}

		protected override void Awake(){
			base.Awake ();
		}


		void Start(){
			// Cursor focus is set up on the first frame the window is active.
			focusComponent = UIFocusableComponent.CreateAndSetFocus (focusObjects, UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		}

		/// <summary>
		/// 子要素クリック時処理
		/// </summary>
		/// <param name="component">Component.</param>
		public override void OnChildClick(GameObject component){
			// Matching is by child object name, so renaming EnterButton, CancelButton or
			// ShopButton in the prefab silently stops that button from working; clicks on any
			// other name are ignored.
			switch (component.name) {
			case "EnterButton":
				OnEnterButtonClick ();
				break;
			case "CancelButton":
				OnCancelButtonClick ();
				break;
			case "ShopButton":
				OnShopButtonClick ();
				break;
			}
		}

		/// <summary>
		/// ブラウザバック処理
		/// </summary>
		public override void OnBackKey(){
			// The back key acts exactly like the cancel button.
			OnCancelButtonClick ();
		}
		#endregion
	}
}
