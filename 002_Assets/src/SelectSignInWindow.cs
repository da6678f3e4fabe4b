/*
 * Shows a sign-in choice between registering and calling up an existing account, as a coroutine
 * the caller can wait on. ShowWindow creates the panel, subscribes both callbacks and yields until
 * the window is destroyed. Each choice button calls its callback, if set, then destroys the
 * window. Close and the back key destroy it without calling either. Awake fills the five labels
 * from the string table.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UGUI;
using Newtonsoft.Json;

public class SelectSignInWindow : UGUI.UIPanel
{
		[SerializeField]
		private Text _titleLabel;
		[SerializeField]
		private Text _messageLabel;
		[SerializeField]
		private Text _registButtonLabel;
		[SerializeField]
		private Text _callingButtonLabel;
		[SerializeField]
		private Text _cautionLabel;

		/// <summary>
		/// Awake reads the labels through these virtual properties, so an override changes which
		/// Text gets each string.
		/// </summary>
		protected virtual Text titleLabel { get { return _titleLabel; } }
		protected virtual Text messageLabel { get { return _messageLabel; } }
		protected virtual Text registButtonLabel { get { return _registButtonLabel; } }
		protected virtual Text callingButtonLabel { get { return _callingButtonLabel; } }
		protected virtual Text cautionLabel { get { return _cautionLabel; } }

		protected virtual event Action onSelectRegist;
		protected virtual event Action onSelectCalling;

		private static SelectSignInWindow Create()
		{
			return UGUI.UIUtil.CreateUI<SelectSignInWindow>("ui/Inheriting/SelectSignInWindow", CanvasManager.Layer.SceneUI);
		}

		public static IEnumerator ShowWindow(Action onSelectRegist, Action onSelectCalling)
		{
			var window = Create();
			window.onSelectRegist += onSelectRegist;
			window.onSelectCalling += onSelectCalling;
			// Unity's destroyed-object check makes the wait end as soon as any button or the back
			// key destroys the window.
			yield return new WaitWhile(() => window);
		}

		public void OnCloseButton()
		{
			Destroy(gameObject);
		}

		public void OnRegistButton()
		{
			if (onSelectRegist != null) onSelectRegist();
			Destroy(gameObject);
		}

		public void OnCallAccountButton()
		{
			if (onSelectCalling != null) onSelectCalling();
			Destroy(gameObject);
		}

		/// <summary>
		/// 戻るボタンを押した時に閉じる
		/// </summary>
		public override bool OnBackKey()
		{
			OnCloseButton();
			// Returning true reports the back key as handled.
			return true;
		}

		protected virtual void Awake()
		{
			titleLabel.text = UGUI.UIUtil.GetModifiedMessage(StringTable.LoginUI5);
			messageLabel.text = UGUI.UIUtil.GetModifiedMessage(StringTable.LoginUI6);
			registButtonLabel.text = UGUI.UIUtil.GetModifiedMessage(StringTable.LoginUI8);
			callingButtonLabel.text = UGUI.UIUtil.GetModifiedMessage(StringTable.LoginUI9);
			cautionLabel.text = UGUI.UIUtil.GetModifiedMessage(StringTable.LoginUI10);
		}

}
