/*
 * Full-screen tap panel for skipping the movie: Create loads its prefab on the SceneUI layer and
 * stores the callback. Both a click on the skip button and the back key call that callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GachaDirection
{
	/// <summary>
	/// ガチャ演出中にムービーを飛ばすパネル
	/// </summary>
	/// <remarks>
	/// どこか適当にタップしたらムービーを飛ばすパネル<br />
	/// UIPanelにしてるのは、他ダイアログ表示時にタップ判定を削減するため
	/// </remarks>
	public class DirectionSkipPanel : UGUI.UIPanel
	{
		[SerializeField] private Button _skipButton;
		[SerializeField] private Text _skipLabel;

		private Button skipButton
		{
			get { return this._skipButton; }
		}

		private Text skipLabel
		{
			get { return this._skipLabel; }
		}

		private Action resultAction { get; set; }

		/// <summary>
		/// The label is shown only when non-empty text is given, so with the default empty string
		/// it is hidden.
		/// </summary>
		public static DirectionSkipPanel Create(Action resultAct, string skipLabel = "")
		{
			var inst = UGUI.UIUtil.CreatePanelUI<DirectionSkipPanel>("UGUI/GachaDirection/DirectionSkipPanel", UGUI.CanvasManager.Layer.SceneUI);
			inst.resultAction = resultAct;
			inst.skipLabel.text = skipLabel;
			inst.skipLabel.gameObject.SetActive(!String.IsNullOrEmpty(skipLabel));
			return inst;
		}

		private void Awake()
		{
			this.skipButton.onClick.AddListener(this.OnClickSkip);
		}

		private void OnClickSkip()
		{
			this.resultAction();
		}

		/// <summary>
		/// The back key runs the same callback as a tap and returns true.
		/// </summary>
		public override bool OnBackKey()
		{
			OnClickSkip();
			return true;
		}

		public override void SelectFirstObject()
		{
			this.skipButton.Select();
		}
	}
}
