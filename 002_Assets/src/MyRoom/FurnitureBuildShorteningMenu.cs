/*
 * Shortening dialog panel with no logic of its own. The owner fills its labels through setter
 * properties and supplies callbacks for Use, Cancel, the back key, count changes and a per-frame
 * update. Update, OnBackKey and OnChildClick only forward to the matching callback and do nothing
 * while it is null. Count changes are handed straight to the CountUpDown.
 */
using UnityEngine;

namespace MyRoom {
	public class FurnitureBuildShorteningMenu : UiPanelControl {
		//	見えるやつ
		[SerializeField]
		private UILabel		titleLabel = null;
		[SerializeField]
		private UILabel		msgLabel = null;
		[SerializeField]
		private UILabel		possessionTextLabel = null;
		[SerializeField]
		private UILabel		possessionNumLabel = null;
		[SerializeField]
		private UILabel		useTextLabel = null;
		[SerializeField]
		private UILabel		useNumLabel = null;
		[SerializeField]
		private UILabel		beforNameLabel = null;
		[SerializeField]
		private UILabel		beforTimeLabel = null;
		[SerializeField]
		private UILabel		afterNameLabel = null;
		[SerializeField]
		private UILabel		afterTimeLabel = null;
		[SerializeField]
		private UILabel		useButtonLabel = null;
		[SerializeField]
		private UILabel		cancelButtonLabel = null;
		[SerializeField]
		private CountUpDown	countInput = null;
		
		//　実行動作
		System.Action	clickBackExec = null;
		System.Action	clickUseExec = null;
		System.Action	clickBackKeyExec = null;
		System.Action	_updateExec = null;
		
		[SerializeField]
		Collider		useButtonCollider = null;
		[SerializeField]
		UISprite		useButtonSprite = null;
		
		public string titleLabelText { set { titleLabel.text = value; } }
		public string msgLabelText { set { msgLabel.text = value; } }
		public string possessionTextLabelText { set { possessionTextLabel.text = value; } }
		public string possessionNumLabelText { set { possessionNumLabel.text = value; } }
		public string useTextLabelText { set { useTextLabel.text = value; } }
		public string useNumLabelText { set { useNumLabel.text = value; } }
		public string beforNameLabelText { set { beforNameLabel.text = value; } }
		public string beforTimeLabelText { set { beforTimeLabel.text = value; } }
		public string afterNameLabelText { set { afterNameLabel.text = value; } }
		public string afterTimeLabelText { set { afterTimeLabel.text = value; } }
		public string useButtonLabelText { set { useButtonLabel.text = value; } }
		public Color useButtonTextColor { set { useButtonLabel.color = value; } }
		public string cancelButtonLabelText { set { cancelButtonLabel.text = value; } }

		/// <summary>
		/// Reads and writes the CountUpDown's value directly; the panel keeps no copy of its own.
		/// </summary>
		public int countNowValue {
			get{ return countInput.now_value;}
			set{ countInput.now_value = value; }
		}

		public int countMaxValue { set { countInput.max = value; } }
		public System.Action ClickBackExec { set { clickBackExec = value; } }
		public System.Action ClickUseExec { set { clickUseExec = value; } }
		public System.Action ClickBackKey { set { clickBackKeyExec = value; } }
		/// <summary>
		/// Hands the callback to the CountUpDown itself, so the panel keeps no reference to it.
		/// </summary>
		public System.Action<int> CountUpdateExec { set { countInput.call_back = value; } }
		public System.Action updateExec { set { _updateExec = value; } }
		
		/// <summary>
		/// Disabling the collider stops clicks from reaching the Use button, while useButtonColor
		/// only changes how it looks.
		/// </summary>
		public bool useButtonColliderEnable { set { useButtonCollider.enabled = value; } }
		public Color useButtonColor { set { useButtonSprite.color = value; } }

		//　起動時関数呼ばれる
		protected override void Awake() {
			base.Awake();
		}
		/// <summary>
		/// Runs the owner's callback every frame while the component updates.
		/// </summary>
		void Update() {
			if( _updateExec == null ) {
				return;
			}
			_updateExec();
		}
		//　バックキー動作
		public override void OnBackKey() {
			if( clickBackKeyExec == null ) {
				return;
			}
			clickBackKeyExec();
		}
		//　ボタンが押されたときに呼ばれる処理
		public override void OnChildClick(GameObject component) {
			// Buttons are matched by GameObject name, so renaming UseButton or CancelButton in the
			// scene stops them responding. Other children are ignored.
			switch( component.name ) {
				case "UseButton":	//　使用
					if( clickUseExec == null ) {
						return;
					}
					clickUseExec();
					break;
				case "CancelButton":	//　キャンセル
					if( clickBackExec == null ) {
						return;
					}
					clickBackExec();
					break;
			}
		}
	}
}
