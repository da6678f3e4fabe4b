/*
 * Wraps the rescue board prefab. Create loads it and parents it under the global UI root. The
 * serialized labels, header bar, page control and scroll panel are exposed read-only to the
 * controller. Clicks on children named CloseButton or UpdateButton, and the back key, are
 * forwarded as events. SetFocusComponent rebuilds the cursor focus order whenever the bar list
 * changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RescueBoard.UI {
	/// <summary>
	/// ウィンドウ
	/// </summary>
	public class RescueBoardWindow : UiPanelControl {

		/// <summary>
		/// 更新ボタン
		/// </summary>
		public event Action OnUpdateButtonClick;

		/// <summary>
		/// クローズボタン
		/// </summary>
		public event Action OnCloseButtonClick;

		/// <summary>
		/// タイトルラベル
		/// </summary>
		[SerializeField]
		private UILabel titleLabel;

		/// <summary>
		/// 更新ボタンラベル
		/// </summary>
		[SerializeField]
		private UILabel updateButtonLabel;

		/// <summary>
		/// クローズボタンラベル
		/// </summary>
		[SerializeField]
		private UILabel closeButtonLabel;

		/// <summary>
		/// 見出しバーオブジェクト
		/// </summary>
		[SerializeField]
		private RescueInfoBar titleRescueInfo;

		/// <summary>
		/// ページコントロール
		/// </summary>
		[SerializeField]
		private BarPageControl barPageCtrl;

		/// <summary>
		/// スクロールバー
		/// </summary>
		[SerializeField]
		private ScrollBarPanel_lambda scrollBarPanel;

		public UILabel TitleLabel {
			get { return titleLabel; }
		}

		public UILabel UpdateButtonLabel {
			get { return updateButtonLabel; }
		}

		public UILabel CloseButtonLabel {
			get { return closeButtonLabel; }
		}

		public RescueInfoBar TitleRescueInfo {
			get { return titleRescueInfo; }
		}

		public BarPageControl BarPageCtrl {
			get { return barPageCtrl; }
		}

		public ScrollBarPanel_lambda ScrollBarPanel {
			get { return scrollBarPanel; }
		}

		/// <summary>
		/// フォーカスコンポーネント
		/// </summary>
		private UIFocusableComponent focusComponent;

		/// <summary>
		/// 作る
		/// </summary>
		public static RescueBoardWindow Create() {
			var prefab = UnityEngine.Resources.Load( "ui/RescueBoard/RescueBoardWindow" );
			var obj = ( GameObject )UnityEngine.Object.Instantiate( prefab );

			// Passing false keeps the prefab's local transform values instead of preserving its
			// world position under the new parent.
			obj.transform.SetParent( GameSystemBase.UIRoot.transform, false );

			return obj.GetComponent<RescueBoardWindow>();
		}

		protected override void Awake() {
			base.Awake();
		}

		/// <summary>
		/// UIイベントコールバック
		/// </summary>
		/// <param name="component"></param>
		public override void OnChildClick( GameObject component ) {
			switch( component.name ) {
				case "CloseButton":
					OnCloseButtonClick();
					break;
				case "UpdateButton":
					OnUpdateButtonClick();
					break;
			}
		}

		public override void OnBackKey() {
			// The back key behaves exactly like the close button.
			OnCloseButtonClick();
		}

		/// <summary>
		/// フォーカス関係 再作成
		/// </summary>
		public void SetFocusComponent() {
			// Focus order runs top to bottom: update button, each bar, left arrow, page input,
			// right arrow, then close button.
			var partsList = new List<GameObject>();
			
			partsList.Add( updateButtonLabel.transform.parent.gameObject );
			partsList.AddRange( scrollBarPanel.BarList );
			partsList.Add( barPageCtrl.LeftArrowObject );
			partsList.Add( barPageCtrl.PageInputObject );
			partsList.Add( barPageCtrl.RightArrowObject );
			partsList.Add( closeButtonLabel.transform.parent.gameObject );

			// The first call creates the focus component; later refreshes replace its parts in
			// place instead of creating another.
			if( !focusComponent ) {
				focusComponent = UIFocusableComponent.Create( partsList,
					UIFocusableComponent.OperationMode.Cursor,
					gameObject, true );
			}
			else {
				focusComponent.SetParts( partsList, false );
			}
		}
	}
}
