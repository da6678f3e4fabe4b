/*
 * Shows a full-screen pause panel on the PauseFilter canvas layer, whose close button runs the
 * callback given to Create. While the panel is enabled, NGUI input is turned off; it is turned
 * back on when the panel is disabled. The back key acts as if the close button had been pressed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
	/// <summary>
	/// 一時停止画面UI
	/// プレイヤー移動チャット位置時にゲーム進行しないようにする画面
	/// </summary>
	public class PauseFilter : UIPanel
	{
		[SerializeField]
		private Button _closeButton;
		/// <summary>
		/// 閉じるボタン
		/// </summary>
		private Button closeButton{get{return _closeButton;}}

		[SerializeField]
		private Text _titleLabel;
		/// <summary>
		/// タイトルテキスト
		/// </summary>
		private Text titleLabel{get{return _titleLabel;}}
	
		/// <summary>
		/// 作成
		/// </summary>
		public static PauseFilter Create(UnityEngine.Events.UnityAction onClick)
		{
			var self = UIUtil.CreatePanelUI<PauseFilter>("UGUI/Common/PauseFilter", CanvasManager.Layer.PauseFilter);
			// The listener is added once at creation; the button has no other behaviour of its
			// own.
			self.closeButton.onClick.AddListener(onClick);
			return self;
		}

		void Awake()
		{
			titleLabel.text = global::StringTable.PauseUI1;
		}

		void OnEnable()
		{
			//NGUIの入力を止める
			UIUtil.DisableNGUIInput();
		}
	
		void OnDisable()
		{
			//NGUIの入力を再開する
			UIUtil.EnableNGUIInput();
		}

		/// <summary>
		/// キー押下時通知
		/// </summary>
		public override bool OnBackKey()
		{
			// The back key invokes the same listeners as the button, and true is returned to the
			// caller.
			closeButton.onClick.Invoke();
			return true;
		}
	}
}
