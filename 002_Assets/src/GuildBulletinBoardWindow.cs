/*
 * Shows the guild bulletin board as pages of message bars and lets the player post a comment.
 * Start downloads every message in batches before showing page 1, and BarPageCtrl calls PageUpdate
 * to rebuild the bars for another page. The comment button opens the on-screen keyboard; Update
 * polls it each frame and, once input is confirmed, posts the trimmed text, shows an OK window
 * with the result and reloads the whole board. The focus list is rebuilt whenever bars change,
 * since the bars themselves are focus targets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class GuildBulletinBoardWindow : UiPanelControl
{
	[SerializeField]
	private UILabel TitleLabel;
	[SerializeField]
	private UILabel	UpdateLabel;
	[SerializeField]
	private UILabel CommentLabel;
	[SerializeField]
	private UILabel CloseLabel;
	[SerializeField]
	private UIDraggablePanel 	draggablePanel;
	[SerializeField]
	private GuildBulletinBoardGrid Grid;
	[SerializeField]
	private UIScrollBar ScrollBar;
	[SerializeField]
	private BarPageControl BarPageCtrl;

	/// <summary>
	/// Bars created for the current page; DeleteBar destroys and clears them before each rebuild.
	/// </summary>
	private List<GameObject> barList;
	private GameObject barPrefab;
	private TouchScreenKeyboard CommentKeyboard = null;
	/// <summary>
	/// Set when the comment button opens the keyboard, so only that keyboard's result is posted;
	/// cleared on cancel and when sending starts.
	/// </summary>
	private bool CommentSendFlag = false;

	private System.Action<bool> closeFlag;
	private string m_text = string.Empty;

	/// <summary>
	/// Raised by PageUpdate and consumed by the next Update, which moves the scroll bar back to 0.
	/// </summary>
	private bool m_scrollBarReset = false;

	private int logDispMaxCount = 20;		// 一度に表示する件数の最大数
	private int msgMaxCount = 20;			// コメント最大文字数

	List<GuildMessageElement> m_guildMessageS = new List<GuildMessageElement>();

	UIFocusableComponent m_FocusCom;

	public static GuildBulletinBoardWindow Create( System.Action<bool> close)
	{
		var obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/GuildWindow/GuildBulletinBoardWindow");
		var window = obj.GetComponent<GuildBulletinBoardWindow>();
		window.closeFlag = close;
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
            
		barPrefab = (GameObject)Resources.Load("ui/GuildWindow/BulletinBoardLogBar");
		barList = new List<GameObject>();

		TitleLabel.text = StringTable.GetStringTable(660);
		UpdateLabel.text = StringTable.GetStringTable(662);
		CommentLabel.text = StringTable.GetStringTable(661);
		CloseLabel.text = StringTable.GetStringTable(654);

		// Both limits keep their defaults of 20 when the constant is absent; a present value is
		// parsed from its first entry.
		ConstElement cElement = GlobalResources.instance.constData.Find(GameConstants.GUILD_BULLET_BOARD_LOG_MAX_COUNT);
		if (cElement != null)
		{
			logDispMaxCount = int.Parse(cElement.value[0]);
		}

		cElement = GlobalResources.instance.constData.Find(GameConstants.GUILD_BULLET_BOARD_MSG_MAX_COUNT);
		if (cElement != null)
		{
			msgMaxCount = int.Parse(cElement.value[0]);
		}

		BarPageCtrl.UpdateFunc = PageUpdate;

		// Created while barList is still empty; Start and PageUpdate later replace the parts with
		// the full list.
		SetFocus();
	}

	IEnumerator Start()
	{
		yield return BulletinBoardInfoUpdate();

		m_FocusCom.SetParts(GetFocusObjList() , true);
	}

	void Update()
	{
		if(CommentKeyboard != null)
		{
			// コメント投稿
			if(CommentKeyboard.done && !CommentKeyboard.wasCanceled && CommentSendFlag)
			{
				// The text is cut to msgMaxCount characters, and the keyboard reference is dropped
				// so the same input is posted once.
				CommentSend(StringLengthCheck(CommentKeyboard.text, msgMaxCount));
				CommentKeyboard = null;
			}
			// ゲーム側の問題でTouchScreenKeyboardが消えた時の対応
			else if(!NetManager.inst.isLogin)
			{
				// Losing the login discards the draft and closes the keyboard instead of posting.
				m_text = string.Empty;
				CommentKeyboard.active = false;
				CommentKeyboard = null;
			}

			// キャンセルされた時
			if(CommentKeyboard != null && CommentKeyboard.wasCanceled)
			{
				CommentSendFlag = false;
				CommentKeyboard = null;
			}
		}

		if(m_scrollBarReset)
		{
			m_scrollBarReset = false;
			ScrollBar.scrollValue = 0f;
			ScrollBar.ForceUpdate();
		}
	}

	public IEnumerator BulletinBoardInfoUpdate()
	{
		yield return BulletinBoardUpdate();
	}

	private IEnumerator BulletinBoardUpdate()
	{
		CommonUtilBase.CreateConnectDialog();

		m_text = string.Empty;

		m_guildMessageS.Clear();
		// Messages are requested 50 at a time, at offsets 0, 50, 100 and so on, until the callback
		// reports no next batch.
		bool isLoop = false;
		int limit_start = 0;
		int row_count = 50;
		do
		{
			yield return CommonApi.GuildMessageListStart
			(
				(GuildMessageElement[] obj, bool isNext) => 
				{
					m_guildMessageS.AddRange(obj);
					isLoop = isNext;
				},
				limit_start,
				row_count
			);
			limit_start += row_count;
		}
		while(isLoop);

		CommonUtilBase.DeleteConnectDialog();

		// The page count comes from the total message count and the page size, and every reload
		// returns to page 1.
		BarPageCtrl.CalcMaxPage(m_guildMessageS.Count, logDispMaxCount);
		BarPageCtrl.NowPage = 1;
		PageUpdate(1);
	}

	private void PageUpdate(int page)
	{
		// With a page size of 20, page 3 gives offset 40 and shows messages 40 to 59, stopping
		// early at the end of the list.
		int offset = (page - 1) * logDispMaxCount;
		DeleteBar();
		
		for(int i = 0; i < logDispMaxCount; i++)
		{
			int no = offset + i;
			if(no >= m_guildMessageS.Count) break;

			GameObject obj = CommonApiBase.CreatePreUI(barPrefab, Grid.transform);
			if(obj != null)
			{
				// Each bar points at the shared draggable panel so a drag on a bar scrolls the
				// list.
				UIDragPanelContents dragable = obj.AddComponent<UIDragPanelContents>();
				dragable.draggablePanel = draggablePanel;
				BulletinBoradLogBar bar = obj.GetComponent<BulletinBoradLogBar>();
				CommentListAdd(bar, m_guildMessageS[no]);
				barList.Add(obj);
			}
		}
		Grid.Reposition();
		m_scrollBarReset = true;

		// Focus parts are replaced by the new bar set; Start passes true instead after the first
		// load.
		m_FocusCom.SetParts(GetFocusObjList() , false);
	}

	private void CommentListAdd(BulletinBoradLogBar bar, GuildMessageElement ele)
	{
		string userName = GuildUtil.GetGuildMessageNameString(ele);
		string comment = GuildUtil.GetGuildMessageCommentString(ele, 25, msgMaxCount);
		bar.SetInfo(userName, comment);
	}

	Coroutine CommentSend(string in_text)
	{
		return StartCoroutine(commentSend(in_text));
	}

	IEnumerator commentSend(string in_text)
	{
		CommonUtilBase.CreateConnectDialog();

		CommentSendFlag = false;

		// The text passes through symbol stripping, the NG-word filter and invalid-character
		// replacement in that order, and the result is both sent and kept in m_text.
		in_text = NGUITools.StripSymbols(in_text, "*");

		m_text = in_text;
	
		m_text = CommonUtilBase.ReplaceInvalidChars(GlobalResources.instance.wordNGChatData.changeString(m_text));

		ServerApiResult result = ServerApiResult.Error;
		yield return CommonApi.GuildMessagePostStart((ServerApiResult res)=>
		{
			result = res;
		},
		m_text);

		CommonUtilBase.DeleteConnectDialog();

		// The result window is awaited before the board is reloaded, whether the post succeeded or
		// not.
		if(result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			yield return GuildManager.CreateOkWindowTask(
				StringTable.GetStringTable(660), 
				StringTable.GetStringTable(664)
			);
		}
		else
		{
			yield return GuildManager.CreateOkWindowTask(
				StringTable.GetStringTable(660), 
				StringTable.GetStringTable(665)
			);
		}
		// ギルド掲示板再取得
		yield return BulletinBoardUpdate();
	}

	/// <summary>
	/// バー削除
	/// </summary>
	private void DeleteBar()
	{
		if(barList != null)
		{
			for(int i=0 ; i<barList.Count ; i++)
			{
				DestroyImmediate(barList[i]);
			}
			barList.Clear();
		}
	}

	/// <summary>
	/// ウィンドウオンオフ
	/// </summary>
	private void WindowOnOff(bool enable)
	{
		// Toggles each direct child and its descendants, leaving the window object's own active
		// state unchanged.
		for(int i = 0; i < gameObject.transform.childCount; ++i)
		{
			GameObject child = gameObject.transform.GetChild(i).gameObject;
			CommonUtilBase.SetActiveRecursively(child,enable);
		}
	}

	private string StringLengthCheck(string in_text, int textMax)
	{
		string text = in_text;
		if(text.Length > textMax)
		{
			// Remove drops everything from index textMax on, so "abcdef" with a limit of 4 becomes
			// "abcd"; shorter text is returned as is.
			text = text.Remove(textMax);
		}
		return text;
	}

	/// <summary>
	/// デバッグ用テキスト入力
	/// </summary>
	private IEnumerator DebugInputTask(System.Action<string> text)
	{
		yield return CommonApi.DebugInputTask((string in_text)=>
		{
			text(in_text);
		});
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		switch(component.name)
		{
		    case "CommentButton":
				// The keyboard starts from m_text, which each board reload resets to empty; the
				// prompt is formatted with msgMaxCount.
				CommentKeyboard = TouchScreenKeyboard.Open(m_text, TouchScreenKeyboardType.Default,  false, false, false, false,
					string.Format(StringTable.GetStringTable(669), msgMaxCount));
				CommentSendFlag = true;
				break;
			
			case "UpdateButton" :
				// ギルド掲示板再取得
				yield return BulletinBoardUpdate();
				break;
			
		    case "CloseButton":
				closeFlag(true);
				DestroyImmediate(gameObject);
		        	break;
 		}
		yield break;
	}

	public override void OnBackKey()
	{
		closeFlag(true);
		DestroyImmediate(gameObject);
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
			GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.Default,
			this.gameObject );
	}

	List<GameObject> GetFocusObjList()
	{
		List<GameObject> objList = new List<GameObject>();
		// Focus order is the update button, the page's bars, the page controls, then the comment
		// and close buttons; buttons are reached as the parents of their labels.
		objList.Add(UpdateLabel.transform.parent.gameObject);
		
		foreach(GameObject r_ava in barList)
		{
			objList.Add(r_ava.gameObject);
		}

		List<GameObject> pageList = BarPageCtrl.GetFocusObjList();
		objList.AddRange(pageList);
	
		objList.Add(CommentLabel.transform.parent.gameObject );
		objList.Add(CloseLabel.transform.parent.gameObject);

		return objList;
	}

}
