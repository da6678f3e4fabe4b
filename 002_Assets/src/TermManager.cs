/*
 * Runs the terms-of-service agreement flow as a small state machine. Init downloads the terms
 * pages and then starts the first state. Each Calc call asks the current state for its successor,
 * calls Init on it when it is a different instance, and copies its agreement flag into isAgree.
 * The selection dialog leads to the terms viewer or to a quit message; both return to a fresh
 * selection dialog, and only a Yes result sets agreement.
 */
using System;
using System.Collections;
using UGUI;
using UnityEngine;

public class TermManager : MonoBehaviour
{
	private interface ITermState
	{
		bool isAgree();

		void Init(string[] _arg, TermManager manager);

		ITermState Update();
	}

	private class SelectState : ITermState
	{
		private YesNoCancelDialog ynWnd;

		private bool bAgree;

		/// <summary>
		/// -1 matches no case in Update, so the state stays put until the dialog callback stores a
		/// result.
		/// </summary>
		private YesNoCancelDialog.Result sbState = (YesNoCancelDialog.Result)(-1);

		private readonly string LABEL_TITLE = StringTable.GetStringTable(StringTable.TableData.TIT_TERMS_AND_SERVICE);

		private readonly string LABEL_WINDOW = StringTable.GetStringTable(StringTable.TableData.TERMS_AND_NO_QUESTION);

		private readonly string LABEL_BUTTON = StringTable.GetStringTable(StringTable.TableData.TIT_TERMS_AND_SERVICE);

		private readonly string LABEL_YES_BUTTON = StringTable.GetStringTable(StringTable.TableData.TERMS_AND_AGREE);

		private readonly string LABEL_NO_BUTTON = StringTable.GetStringTable(StringTable.TableData.TERMS_AND_DISAGREE);

		public void Init(string[] _arg, TermManager manager)
		{
			ynWnd = YesNoCancelDialog.Create(delegate(YesNoCancelDialog.Result res)
			{
				sbState = res;
			}, LABEL_TITLE, LABEL_WINDOW, LABEL_YES_BUTTON, LABEL_BUTTON, LABEL_NO_BUTTON, YesNoCancelDialog.Result.Cancel, DialogBase.BackgroundType.Tint);
		}

		public ITermState Update()
		{
			switch (sbState)
			{
			case YesNoCancelDialog.Result.Yes:
				// Agreeing keeps this state; the manager sees it through isAgree after Calc.
				bAgree = true;
				break;
			case YesNoCancelDialog.Result.No:
				return new ViewTermState();
			case YesNoCancelDialog.Result.Cancel:
				return new DisAgreeState();
			}
			return this;
		}

		public bool isAgree()
		{
			return bAgree;
		}
	}

	private class ViewTermState : ITermState
	{
		private TermViewWindow termWnd;

		private bool bRes;

		private readonly string LABEL_TITLE = StringTable.GetStringTable(StringTable.TableData.TIT_TERMS_AND_SERVICE);

		private readonly string LABEL_YES_BUTTON = StringTable.GetStringTable(StringTable.TableData.OK);

		private readonly string LABEL_NO_BUTTON = StringTable.GetStringTable(StringTable.TableData.CLOSE);

		public void Init(string[] _arg, TermManager manager)
		{
			termWnd = TermViewWindow.Create(delegate(bool res)
			{
				bRes = res;
			});
			// The window gets both downloaded pages and opens on the first.
			termWnd.pageText = _arg;
			termWnd.SetButtonLabel(LABEL_YES_BUTTON, LABEL_NO_BUTTON);
			termWnd.SetMsgLabel(LABEL_TITLE, _arg[0]);
		}

		public ITermState Update()
		{
			// bRes turns true only when the window closes, since page switches report false.
			if (bRes)
			{
				return new SelectState();
			}
			return this;
		}

		public bool isAgree()
		{
			return false;
		}
	}

	private class DisAgreeState : ITermState
	{
		private bool bRes;

		private readonly string LABEL_TITLE = StringTable.GetStringTable(StringTable.TableData.TIT_TERMS_AND_SERVICE);

		private readonly string LABEL_BUTTON = StringTable.GetStringTable(StringTable.TableData.TERMS_AND_QUIT_BUTTON);

		private readonly string LABEL_WINDOW = StringTable.GetStringTable(StringTable.TableData.QUIT_THE_GAME);

		public void Init(string[] _arg, TermManager manager)
		{
			manager.StartCoroutine(CommonApiBase.MessageBoxTask(delegate
			{
				// Once the message box is dismissed, the next Calc returns to a new selection
				// dialog.
				bRes = true;
			}, LABEL_TITLE, LABEL_WINDOW, LABEL_BUTTON, false, manager.UIRootObj));
		}

		public ITermState Update()
		{
			if (bRes)
			{
				return new SelectState();
			}
			return this;
		}

		public bool isAgree()
		{
			return false;
		}
	}

	/// <summary>
	/// Each transition creates a new instance, so Calc's reference comparison is what triggers
	/// Init.
	/// </summary>
	private ITermState currentState = new SelectState();

	private ITermState oldState;

	public bool isAgree;

	private readonly int PAGE_MAX = 2;

	private string[] termStr;

	private GameObject uiRootObj;

	public GameObject UIRootObj
	{
		get
		{
			return uiRootObj ?? (uiRootObj = GameObject.Find("UI Root (2D)"));
		}
	}

	public IEnumerator Init()
	{
		string[] termURL = GameConstants.GetTermURL(StringTable.languageType, StringTable.languageType, GameSystemBase.isUnderReview);
		termStr = new string[PAGE_MAX];
		int i = 0;
		// Each of the PAGE_MAX pages gets up to two requests; success needs non-empty text and no
		// error.
		while (i < PAGE_MAX)
		{
			string wwwError = null;
			int retryCnt = 2;
			while (retryCnt > 0)
			{
				Action<string, string, string> act = delegate(string text, string error, string status)
				{
					termStr[i] = text;
					wwwError = error;
				};
				string url = termURL[i];
				Hashtable head = new Hashtable();
				head.Add("Cache-Control", "no-cache");
				yield return WWWUtil.HttpRequestWithRetryTask(act, url, head);
				if (!string.IsNullOrEmpty(termStr[i]) && string.IsNullOrEmpty(wwwError))
				{
					break;
				}
				LanguageType fallback = StringTable.languageType;
				// After a first failure the URLs are rebuilt for a fallback language; after a
				// second they are rebuilt for the player's language, which the next page then
				// starts with. A page fetched through the fallback leaves the fallback URLs in
				// place for the next page.
				if (retryCnt > 1)
				{
					fallback = ((StringTable.languageType == LanguageType.Portuguese || StringTable.languageType == LanguageType.Spanish || StringTable.languageType == LanguageType.English || StringTable.languageType == LanguageType.English) ? LanguageType.Japanese : LanguageType.English);
				}
				termURL = GameConstants.GetTermURL(fallback, StringTable.languageType, GameSystemBase.isUnderReview);
				retryCnt--;
			}
			i++;
		}
		currentState.Init(termStr, this);
		oldState = currentState;
	}

	public void Calc()
	{
		currentState = currentState.Update();
		if (oldState != currentState)
		{
			currentState.Init(termStr, this);
		}
		oldState = currentState;
		isAgree = currentState.isAgree();
	}
}
