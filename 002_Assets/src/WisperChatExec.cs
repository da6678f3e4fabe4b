/*
 * Whisper chat window: fetches the friend list, shows it ten per page in a scrolling grid, and
 * sends a typed message to the chosen friend through the supplied IChatMessageSender. Start
 * records the panel's default position and clip range before InfoUpdate runs, because InfoUpdate
 * may scroll the panel so a preselected friend is visible and later page changes restore those
 * defaults. The selected friend is shared between the bars and this window: each WisperFriendBar
 * calls SelectFriend by name through SendMessage, and selection then repaints every bar. The send
 * button is enabled only when a receiver is selected and the input differs from the placeholder
 * text. The last receiver number is kept in GameSystem chat data, so a later window starts on the
 * same friend.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WisperChatExec : UiPanelControl
{
	/// <summary>
	/// Sort ids match the order of entries added in CreatePullDownSortBar, so the pull-down index
	/// maps directly onto these values.
	/// </summary>
	const int SORT_LAST_LOGIN = 0;
	const int SORT_NAME = 1;
	const int SORT_LV_ASCENDING = 2;
	const int SORT_LV_DESCENDING = 3;
	const int SORT_JOB = 4;

	/// <summary>
	/// Method name each WisperFriendBar invokes on this object through SendMessage when clicked; it
	/// must match SelectFriend.
	/// </summary>
	readonly string SELECT_METHOD_NAME = "SelectFriend";
	/// <summary>
	/// Height in panel units of one friend bar, used to scroll the panel by whole rows.
	/// </summary>
	readonly int BAR_SIZE = 80;
	/// <summary>
	/// Number of bars visible at once inside the clip area.
	/// </summary>
	readonly int DISP_BAR_MAX = 3;

	string m_text = string.Empty;
	/// <summary>
	/// Bars per page; page counts and the first friend index of a page are both derived from it.
	/// </summary>
	int maxBarCount = 10;
	int pageMax = 1;
	int numPage = 1;
	string m_receiverName = string.Empty;

	[SerializeField]
	PullDownListButton m_SortPullDownButton = null;

	[SerializeField]
	private GameObject m_barPrefab;

	[SerializeField]
	private UILabel TitleLabel;
	[SerializeField]
	private UILabel PlayerNameTextLabel;
	[SerializeField]
	private UILabel PlayerJobTextLabel;
	[SerializeField]
	private UILabel PlayerLoginTextLabel;
	[SerializeField]
	private UILabel SpeechTextLabel;
	[SerializeField]
	private UILabel SpeechLabel;
	[SerializeField]
	private UILabel CloseLabel;
	[SerializeField]
	private InputCheck m_Input;
	[SerializeField]
	private UISlicedSprite m_SpeechButonBack;

	[SerializeField]
	private InputCheck m_pageInput;
	[SerializeField]
	private UILabel m_pageLabel;
	[SerializeField]
	private GameObject m_leftPageObj;
	[SerializeField]
	private GameObject m_rightPageObj;

	[SerializeField]
	private UIGrid m_Grid;
	[SerializeField]
	private UIDraggablePanel parentDraggablePanel;

	private FriendInfo[] friendInfo;
	private List<WisperFriendBar> m_barList;

	private string m_defaultMessage;
	private bool m_sendOkFlag = false;

	private Collider m_speechButtonCollider;
	private int friendNum = 0;
	private int m_CurrentSortId = 0;

	private SpringPosition m_springPos;
	private FriendInfo selectFriend;

	IChatMessageSender m_message_sender;

	/// <summary>
	/// Backed by shared chat data rather than a field, so the value outlives this window.
	/// </summary>
	int LastSendMessagePlayerNo
	{
		get { return GameSystem.inst.chatDatas.lastSentWhisperCharaNo; }
		set { GameSystem.inst.chatDatas.lastSentWhisperCharaNo = value; }
	}

	/// <summary>
	/// Points at the most recently awakened window.
	/// </summary>
	public static WisperChatExec m_instance = null;

	public static WisperChatExec Create(IChatMessageSender message_sender, int? targetCharacterNo = null)
	{
		WisperChatExec ob = CommonApiBase.CreateUi ("UI Root (2D)", "ui/ChatWindow/WisperChatWindow").GetComponent<WisperChatExec>();
		ob.m_message_sender = message_sender;
		// An optional character number that overrides the last whisper target when the list loads.
		ob.targetCharacterNo = targetCharacterNo;
		return ob;
	}

	protected override void Awake () {
		base.Awake ();

		m_instance = this;

		// Falls back to loading the bar prefab from resources when none is assigned in the
		// inspector.
		if(!m_barPrefab)
		{
			m_barPrefab = (GameObject)Resources.Load("ui/ChatWindow/WisperFriendBar");
		}
		m_speechButtonCollider = m_SpeechButonBack.transform.parent.GetComponent<Collider>();

		// The send button starts disabled and greyed until a receiver and text are both present.
		m_SpeechButonBack.color = Color.gray;
		m_speechButtonCollider.enabled = false;

		m_barList = new List<WisperFriendBar>();

		TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ConversationText); //会話
		PlayerNameTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PlayerNameText); //キャラクター名
		PlayerJobTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PlayerJobText); //職業
		PlayerLoginTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PlayerLoginText); //ログイン
		SpeechTextLabel.text= StringTable.GetStringTable(StringTable.TableData.SpeechTextContent) + ":"; //内容
		SpeechLabel.text = StringTable.GetStringTable(StringTable.TableData.SpeechTextContent);			//内容
		CloseLabel.text = StringTable.GetStringTable(StringTable.TableData.CloseNoticeMenu); //閉じる
		m_Input.m_placeholderText = StringTable.GetStringTable(StringTable.TableData.SpeechContent); //入力してください
		m_Input.label.text = StringTable.GetStringTable(StringTable.TableData.SpeechContent);
		m_Input.text = StringTable.GetStringTable(StringTable.TableData.SpeechContent);
		// Kept so later checks can tell placeholder text from a real message.
		m_defaultMessage = m_Input.text;

		SetFocus();
	}

	IEnumerator Start()
	{
		DefaultPanelPosition = parentDraggablePanel.transform.localPosition;
		// These defaults must be captured before InfoUpdate, which offsets from them.
		DefaultPanelCliprange = parentDraggablePanel.GetComponent<UIPanel>().clipRange;

		CreatePullDownSortBar();

		//通信
		yield return InfoUpdate();
	}

	public void CreatePullDownSortBar()
	{
		List<string> catNameList = new List<string>();

		catNameList.Add(StringTable.GetStringTable(StringTable.TableData.LoginTime)); // ログイン順
		catNameList.Add(StringTable.GetStringTable(StringTable.TableData.Name)); // 名前
        catNameList.Add(StringTable.GetStringTable(StringTable.TableData.LVAscending)); // 低LV順
        catNameList.Add(StringTable.GetStringTable(StringTable.TableData.LVDescending)); // 高LV順
        catNameList.Add(StringTable.GetStringTable(StringTable.TableData.Job)); // 職業順

		m_SortPullDownButton.Init(catNameList, (labelName) =>
		{
			// The pull-down reports the chosen label, so it is mapped back to its index; an
			// unknown label is ignored.
			int index = catNameList.FindIndex(str => str == labelName);
			if (index >= 0)
			{
				SortFriendList(index);
			}
		});
	}

	public void Delete()
	{
		Destroy(this.gameObject);
	}

	private IEnumerator InfoUpdate ()
	{
		//通信ウィンドウ生成
		CommonUtilBase.CreateConnectDialog();
		//Friend情報を取得
        yield return CommonApi.ListingFriend((FriendInfo[] in_info) =>
        {
            List<FriendInfo> friendList = new List<FriendInfo>(in_info);
            // Initial order matches SORT_LAST_LOGIN: logged-in friends first, then the most recent
            // login date first.
            friendList.Sort((a, b) =>
            {
                int value = b.inLogined.CompareTo(a.inLogined);
                if (value == 0)
                {
                    value = b.login_date.CompareTo(a.login_date);
                }
                return value;
            });

            friendInfo = friendList.ToArray();

        }, true);

        friendNum = friendInfo.Length;

        //前回密談での最終送信先のプレイヤー番号
		int selectPlayerNo = LastSendMessagePlayerNo;
		//指定されたターゲットがフレンドリストに存在する場合は設定を変更
		if (targetCharacterNo != null)
		{
			// An explicit target replaces the last whisper receiver.
			selectPlayerNo = targetCharacterNo.Value;
		}
		// response に最終送信先のキャラがいるかどうか
		if (selectPlayerNo > 0)
		{
			int index = -1;
			// The scan keeps the last matching friend if several share the number.
			for (int i = 0; i < friendNum; ++i)
			{
				if (friendInfo[i].inCharaNo == selectPlayerNo) {
					selectFriend = friendInfo[i];
					index = i;
				}
			}
			if (index >= 0)
			{
				// Page of the found friend; e.g. index 14 gives page 2.
				numPage = index / maxBarCount + 1;
				if (numPage <= 0)
				{
					numPage = 1;
				}

				// スクロール位置を変更し、フレンドリストが見えるようにする
				int diff = index - ((numPage - 1) * 10);
				if (diff > (DISP_BAR_MAX - 1))
				{
					diff -= (DISP_BAR_MAX - 1);
					parentDraggablePanel.transform.localPosition = new Vector3(
						DefaultPanelPosition.x,
						DefaultPanelPosition.y + (diff * BAR_SIZE),
						0f);
					parentDraggablePanel.panel.clipRange = new Vector4(
						DefaultPanelCliprange.x,
						DefaultPanelCliprange.y - (diff * BAR_SIZE),
						DefaultPanelCliprange.z,
						DefaultPanelCliprange.w);
				}
			}
			else
			{
				// A target that is not in the list is dropped, so nothing is preselected.
				selectPlayerNo = 0;
			}
		}

		// Pages are rounded up, e.g. 23 friends give 2 full pages plus 1 for the remaining 3; an
		// empty list still shows one page.
		pageMax = friendNum / maxBarCount;
		//余りがあれば、もう１ページ足して終了、
		//無ければそのままか初期値1として表示
		if(friendNum % maxBarCount > 0)
		{
			pageMax += 1;
		}

		if(pageMax == 0)
		{
			pageMax += 1;
		}

		LabelUpdate();
		CreateExec();

		if (selectPlayerNo > 0)
		{
			// Runs after CreateExec so the new bars exist to be highlighted.
			SelectFriend(selectFriend);
		}
		//通信ウィンドウ削除
		CommonUtilBase.DeleteConnectDialog();
	}

	private void CreateExec ()
	{
		DeleteBar();

		// Index of the first friend on the current page; page 3 of 23 friends starts at 20 and
		// shows 3 bars.
		int friendDir = (numPage - 1) * maxBarCount;
		int barCount = (friendNum - friendDir);
		if(barCount > maxBarCount)
		{
			barCount = maxBarCount;
		}

		for(int i=friendDir;i<(friendDir + barCount);i++)
		{
			CreateBar(friendInfo[i]);
		}
		m_Grid.Reposition ();

		// フォーカス対象更新
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	private void CreateBar(FriendInfo in_info)
	{
		if (m_barPrefab != null)
		{
			GameObject bar = CommonApiBase.CreatePreUI(m_barPrefab, m_Grid.transform);
			if (bar != null)
			{
				// UIDragPanelContentsのないオブジェクトのスクロールを抑止する
				var contents = bar.AddComponent<UIDragPanelContents>();
				contents.draggablePanel = parentDraggablePanel;

				WisperFriendBar friendBar = bar.GetComponent<WisperFriendBar>();
				// The bar calls back into this window by method name when clicked.
				friendBar.SetInfo(this.gameObject, SELECT_METHOD_NAME, in_info);
				m_barList.Add(friendBar);
				// Viewに戻った時に選択状態を保持している
				if (selectFriend.inCharaNo == in_info.inCharaNo)
				{
					friendBar.BackColorCheck(in_info.inCharaNo);
				}
			}
		}
	}

	/// <summary>
	/// Rewrites the existing bars with the friends of the current page, reselects, and resets
	/// scrolling.
	/// </summary>
	private void UpdateBar()
	{
		int friendDir = (numPage - 1) * maxBarCount;
		for(int i=0; i < m_barList.Count; i++)
		{
			int loop = friendDir + i;
			if(loop < friendNum)
			{
				m_barList[i].SetInfo(this.gameObject, SELECT_METHOD_NAME, friendInfo[loop]);
			}
		}
		//(変化したフレンド情報の)選択バー選択
		SelectFriend(selectFriend);

		// ソートやページ切り替え時にスクロール量もリセットしておく
		parentDraggablePanel.Scroll(0f);
	}

	private void DeleteBar()
	{
		if (m_barList != null)
		{
			for (int i = 0; i < m_barList.Count; i++)
			{
				// Immediate destruction keeps the grid from repositioning around bars that are
				// still pending removal.
				GameObject.DestroyImmediate(m_barList[i].gameObject);
			}
			m_barList.Clear();
		}
	}

	private void SortFriendList(int _sortId)
	{
		// ソート条件が前と同じなら何もしない
		if (m_CurrentSortId == _sortId)
		{
			return;
		}
		m_CurrentSortId = _sortId;

		// Any new sort restarts from the first page.
		numPage = 1;

		// 特殊ソート
		List<FriendInfo> friendList = new List<FriendInfo>(friendInfo);
		switch (m_CurrentSortId)
		{
		// ログインでソート
		case SORT_LAST_LOGIN:
			friendList.Sort((a, b) =>
			{
				int value = b.inLogined.CompareTo(a.inLogined);
				if (value == 0)
				{
					value = b.login_date.CompareTo(a.login_date);
				}
				return value;
			});
			break;
		// 名前でソート
		case SORT_NAME:
			friendList.Sort((a, b) =>
			{
				return string.CompareOrdinal(a.inCharaName, b.inCharaName);
			});
			break;
		// LV小さい順でソート
		case SORT_LV_ASCENDING:
			friendList.Sort((a, b) =>
			{
				// Level subtraction gives negative, zero or positive as ascending order needs; the
				// descending case swaps the operands.
				return a.inLevel - b.inLevel;
			});
			break;
		// LV大きい順でソート
		case SORT_LV_DESCENDING:
			friendList.Sort((a, b) =>
			{
				return b.inLevel - a.inLevel;
			});
			break;
		// Jobでソート
		case SORT_JOB:
			friendList.Sort((a, b) =>
			{
				return a.inJobNo - b.inJobNo;
			});
			break;
		// どれでもない
		default:
			break;
		}
		friendInfo = friendList.ToArray();
		LabelUpdate();
		CreateExec();
		// CreateExec rebuilds the bars for page 1; UpdateBar then reselects the current friend and
		// resets the scroll offset.
		UpdateBar();
	}

	//送信先選択
	public  void SelectFriend(FriendInfo in_info)
	{
		selectFriend = in_info;

		m_receiverName = selectFriend.inCharaName;
	
			//バー選択フレンド変更
		//各バー判定
		if (m_Input.text != string.Empty && m_Input.text != m_defaultMessage && m_receiverName != string.Empty)
		{
			m_text = m_Input.text;
			m_SpeechButonBack.color = Color.white;
			m_speechButtonCollider.enabled = true;
			m_sendOkFlag = true;
		}

		foreach (var bar in m_barList)
		{
			bar.BackColorCheck(selectFriend.inCharaNo);
		}
	}

	//テキスト入力
	private  void MessageInputTask()
	{
		if(m_Input.text != string.Empty &&
		   m_receiverName != string.Empty &&
		   m_Input.text != m_defaultMessage)
		{
			//発言ボタン有効成
			m_text = m_Input.text;
			m_SpeechButonBack.color = Color.white;
			m_speechButtonCollider.enabled = true;
			m_sendOkFlag = true;

		}
		else
		{
			//発言ボタン無効
			m_SpeechButonBack.color = Color.gray;
			m_speechButtonCollider.enabled = false;
			m_sendOkFlag = false;
		}
	}

	//発言ボタン押下時の動き
	public IEnumerator MessageSpeech()
	{
		//送信先の指定がない場合は送信出来ない
		if(m_receiverName == string.Empty)
		{
			yield break;
		}
		// Both a receiver and a validated message (set in MessageInputTask or SelectFriend) are
		// required.
		if (m_sendOkFlag == false) { //テキストまだ		
			yield break;
		}

		// The window's children are hidden while sending or while the offline notice is shown.
		WindowOnOff (false);
		if (selectFriend.inLogined)
		{
			LastSendMessagePlayerNo = selectFriend.inCharaNo;

			// method を切っていつもの方法で送信
			m_message_sender.ChatMessageSend(LastSendMessagePlayerNo, m_text);
			Delete ();
		}
		//ログインしていない・探しているプレイヤーがいない場合
		else
		{
			friendNoExistDialog = GuildManager.CreateOkWindow(StringTable.GetStringTable(StringTable.TableData.ConversationText), string.Format(StringTable.GetStringTable(StringTable.TableData.FriendNoExit),selectFriend.inCharaName));
			// Waits until the OK dialog is destroyed, either by its own button or by OnBackKey,
			// then shows the window again.
			while(friendNoExistDialog) {
				yield return null;
			}
			WindowOnOff (true);
			
		}
		yield break;
	}

	//ページ更新
	public void PageUpdate(int in_page)
	{
		//ページが１ページのみの場合は処理を行わずに戻る
		if(pageMax <= 1){
			return;
		}
		// Page controls are disabled while the bars are rebuilt.
		m_leftPageObj.GetComponent<Collider>().enabled = false;
		m_rightPageObj.GetComponent<Collider>().enabled = false;
		m_pageInput.GetComponent<Collider>().enabled = false;

		int nextPage = in_page;

		// Paging wraps: moving left from page 1 goes to the last page, right from the last goes to
		// page 1.
		if(nextPage < 1)
		{
			nextPage = pageMax;
		}
		else if(nextPage > pageMax)
		{
			nextPage = 1;
		}

		numPage = nextPage;
		LabelUpdate();

		if (m_springPos == null) {
			m_springPos = parentDraggablePanel.GetComponent<SpringPosition>();
		}
		// The spring is stopped so it does not pull the panel away from the restored default
		// position.
		if (m_springPos != null) {
			m_springPos.enabled = false;
		}
		parentDraggablePanel.transform.localPosition = DefaultPanelPosition;
		parentDraggablePanel.panel.clipRange = DefaultPanelCliprange;

		CreateExec();
		m_leftPageObj.GetComponent<Collider>().enabled = true;
		m_rightPageObj.GetComponent<Collider>().enabled = true;
		m_pageInput.GetComponent<Collider>().enabled = true;
	}

	//ページ数が入力された時の挙動
	public void SubmitTask()
	{
		int result;
		// Typed page numbers are clamped to 1..pageMax; e.g. 9 with 3 pages becomes 3.
		if(int.TryParse(m_pageInput.text, out result))
		{
			if(result > pageMax)
			{
				result = pageMax;
			}
			else if(result < 1)
			{
				result = 1;
			}
			numPage = result;
			m_pageInput.text = numPage.ToString();
		}
		else
		{
			numPage = 1;
			m_pageInput.text = numPage.ToString();
		}

		PageUpdate(result);
	}

	public void WindowOnOff(bool in_switchFlag)
	{
		// Toggles every direct child recursively, leaving this object itself active.
		for(int i=0;i<transform.childCount;i++)
		{
			GameObject loopObj = transform.GetChild(i).gameObject;
			CommonUtilBase.SetActiveRecursively(loopObj,in_switchFlag);
		}
	}

	//テキスト変更
	private void LabelUpdate()
	{
		m_pageLabel.text = string.Format("{0}{1}/{2}",StringTable.GetStringTable(StringTable.TableData.SelectList),numPage,pageMax);
		m_pageInput.text = numPage.ToString();
	}

	//子コンポーネントのクリック時に呼ばれる
	public override void OnChildClick(GameObject component)
	{
		// Runs as a coroutine so the speech button can wait on MessageSpeech's dialog.
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
			//ウィンドウを閉じる
			case "BackButton":
				Delete();
				break;
			//発言ボタン
			case "SpeechButton":
				yield return MessageSpeech();
				break;
			case "LeftPageButton":
				PageUpdate(numPage - 1);
				break;
			case "RightPageButton":
				PageUpdate(numPage + 1);
				break;
			default: break;
		}
	}

	public override void OnChildSubmit(GameObject component)
	{
		if(component.name == "PageInput")
		{
			SubmitTask();
			return;
		}
		if(component.name == "MessageInput")
		{
			MessageInputTask();
			return;
		}
	}

    public override void OnBackKey()
    {
		// An open offline notice is closed first; only a second back press closes the window.
		if (friendNoExistDialog != null) {
			Destroy (friendNoExistDialog);
			return;
		}
		Delete();
    }

	private UIFocusableComponent m_FocusCom;
	private Vector3  DefaultPanelPosition;
	private Vector4 DefaultPanelCliprange;
	int? targetCharacterNo;
	/// <summary>
	/// Holds the offline notice while it is open; MessageSpeech polls it until it is destroyed.
	/// </summary>
	GameObject friendNoExistDialog {
		get;
		set;
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
	}

	List<GameObject> GetFocusObjList()
	{
		// Focus order runs sort pull-down, friend bars, page controls, text input, send button,
		// then close.
		List<GameObject> list = new List<GameObject>();

		// ソート
		list.AddRange(m_SortPullDownButton.GetFocusObjList());

		// リスト
		foreach (var friendBar in m_barList)
		{
			list.Add(friendBar.gameObject);
		}
		// ページ送り
		list.Add(m_leftPageObj);
		list.Add(m_pageInput.gameObject);
		list.Add(m_rightPageObj);
		// テキスト入力
		list.Add(m_Input.gameObject);
		list.Add(m_speechButtonCollider.gameObject); // 送信
		// 閉じる
		list.Add(CloseLabel.transform.parent.gameObject);
		return list;
	}
}
