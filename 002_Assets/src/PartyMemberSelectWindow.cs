/*
 * A popup opened on another party member offers expel (leader variant), friend request, a visit to
 * that player's room, and close. It reports back through a bool callback. Create instantiates one
 * of two prefabs and runs Init, which stores the callback and sets the labels. The caller must
 * then call SetInfo to bind the target player; outside WvW servers this also starts a
 * room-capacity query. Clicks go to OnChildClick and run as coroutines: a confirmed expel reports
 * true, while close, the back key, a declined expel and a finished friend request report false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PartyMemberSelectWindow : UiPanelControl 
{
	/// <summary>
	/// Chooses which prefab Create loads; only Leader also sets the expel button text.
	/// </summary>
	public enum SelectKind : int
	{
		Leader = 0, // リーダー
		Member,     // メンバー
	}

	[SerializeField]
	private	UILabel TitleLabel;

	[SerializeField]
	private	UILabel RejectButtonLabel;
	
	[SerializeField]
	private	UILabel FriendApplyButtonLabel;

	[SerializeField]
	private	UILabel CloseButtonLabel;
	
	[SerializeField]
	private UILabel MyRoomButtonLabel;
	[SerializeField]
	private UISprite MyRoomButtonSprite;

	[SerializeField]
	private UILabel IDLabel;

	//	制御対象となるプレイヤー
	private	int	tgt_playerNo;
	private	string	tgt_name;
	
	//	制御対象の結果を返すコールバックを登録してもらう
	private	System.Action<bool>	result;

	//メンバー選択ウインドウを表示するじゃないか
	private	GameObject		CallObj;

	/// <summary>
	/// Cursor focus controller built in SetFocus; its cancel action is replaced there.
	/// </summary>
	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Both prefabs carry this same component, so only the resource path differs between the two
	/// kinds.
	/// </summary>
	public static PartyMemberSelectWindow Create(System.Action<bool> res, SelectKind kind)
	{
		PartyMemberSelectWindow matching_window;
		if (kind == SelectKind.Leader)
		{
			GameObject select_window = CommonApiBase.CreateUi("UI Root (2D)" , "ui/PartyWindow/PartyLeaderSelectWindow");
			matching_window = select_window.GetComponent<PartyMemberSelectWindow>();
		}
		else
		{
			GameObject select_window = CommonApiBase.CreateUi("UI Root (2D)" , "ui/PartyWindow/PartyMemberSelectWindow");
			matching_window = select_window.GetComponent<PartyMemberSelectWindow>();
		}

		// Init stores the callback; until it runs, result is null and any button that calls it
		// would fail.
		matching_window.Init(res, kind);
		return matching_window;
	}

	protected override void Awake() {
		base.Awake();
		// Starts the room button grayed and disabled, so it stays unusable until MyRoomButtonCheck
		// reports a room with capacity.
		this.ChangeMyRoomButtonColor(false);
		MyRoomButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PARTY_MEMBER_WINDOW__MY_ROOM);
		// Runs in Awake, before Init, so it cannot depend on kind; RejectButtonLabel may be
		// unassigned in the member prefab.
		this.SetFocus();
	}

	//	初期化
	private	void	Init	( System.Action<bool> res, SelectKind kind )
	{
		result	=	res;
		CloseButtonLabel.text	=	StringTable.GetStringTable( StringTable.TableData.COMMON_CLOSE );
		Vector3 position = gameObject.transform.localPosition;
		gameObject.transform.localPosition = new Vector3(position.x, position.y, -20);

		// The member kind leaves RejectButtonLabel untouched because that prefab may not have it.
		if (kind == SelectKind.Leader)
		{
			RejectButtonLabel.text	=	StringTable.GetStringTable( StringTable.TableData.PARTY_INFO__BUTTON_EXPEL );
		}

		FriendApplyButtonLabel.text =	StringTable.GetStringTable (StringTable.TableData.FRIEND_WINDOW__INFO__P_INPUT_LABEL);
	}


	//	情報をセットし、表示する
	public	void	SetInfo
	(
		int				in_playerNo,
		string			in_name,
		GameObject		callObj
	)
	{
		tgt_playerNo	=	in_playerNo;
		// The PT_UI_ID text has its double quotes trimmed and is used as a format string with the
		// player number as argument {0}.
		this.IDLabel.text = string.Format(StringTable.TrimDoubleQuotes(StringTable.GetStringTable(StringTable.TableData.PT_UI_ID)), tgt_playerNo);
		tgt_name		=	in_name;
		this.TitleLabel.text = tgt_name;
		CallObj			=	callObj;

		//	WVWサーバではOFF
		if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo))
		{
			// If the "Background" child is missing, only the label colour and collider are
			// changed.
			Transform backButtonGear = this.FriendApplyButtonLabel.transform.parent.Find("Background");
			if (backButtonGear != null)
			{
				backButtonGear.GetComponent<UISlicedSprite>().color = Color.gray;
			}
			this.FriendApplyButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
			this.FriendApplyButtonLabel.color = Color.gray;
			this.ChangeMyRoomButtonColor(false);
		}
		else
		{
			this.StartCoroutine(this.MyRoomButtonCheck(in_playerNo));
		}
	}

	private	IEnumerator	RejectTask()
	{
		// Defaults to false, so only an explicit yes from the dialog sends the expel request.
		bool yes_noFlag = false;
		yield return GuildManager.CreateYesNoWindowTask((bool flag) => {
			yes_noFlag = flag;
		}, StringTable.GetStringTable(StringTable.TableData.PT_LEAVE), string.Format(StringTable.GetStringTable(StringTable.TableData.PT_EXPEL_CONFIRM), tgt_name) + "\n" + StringTable.GetStringTable(StringTable.TableData.PT_EXPEL_CONFIRM_2));

		if (yes_noFlag)
		{
			// After the request is sent, OnClickTask destroys the window once this coroutine
			// returns.
			NetManager.inst.SendPacket(new PartyExpelRequest(tgt_playerNo), true);

			result(true);
		}
		else
		{
			result(false);
		}
	}

	//フレンド申請
	private	void	FriendApplyTask()
	{
		// Hides the whole window while the input dialog is open. Cancel shows it again; confirm
		// destroys it only after the friend request's completion callback has reported false.
		CommonUtilBase.SetActiveRecursively	(	this.gameObject, false	);
		FriendInputExec.Create(
			(bool res, string message)=>
			{
				if (res == true)
				{
					FriendManager.m_inst.FriendApplyTask(tgt_playerNo, tgt_name, CommonUtilBase.ReplaceInvalidChars(message), () =>
					{
						result(false);
						DestroyImmediate(gameObject);
					});
				}
				else
				{
					CommonUtilBase.SetActiveRecursively(this.gameObject, true);
				}
			},
			StringTable.GetStringTable(StringTable.TableData.FRIEND_REGISTER),
			string.Format(StringTable.GetStringTable(StringTable.TableData.FRIEND_REGISTER_WINDOW_MESSAGE), tgt_name),
			StringTable.GetStringTable(StringTable.TableData.LETTER_MESSAGE) + ":",
			StringTable.GetStringTable(StringTable.TableData.FRIEND_REGISTER_MESSAGE)
			);
	}

	//	ウィンドウ内を表示を OnOff
	private	void	WindowChildOnOff(bool in_switchFlag)
	{
		// Only the children are toggled and the root stays active. Unity stops a component's
		// coroutines when its object is deactivated, so RejectTask keeps running.
		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject tgt = transform.GetChild( i ).gameObject;
			CommonUtilBase.SetActiveRecursively( tgt , in_switchFlag);
		}
	}


	//	あるコンポーネントが押されたのならば
	public	override void	OnChildClick( GameObject component )
	{
		StartCoroutine( OnClickTask(component) );
	}
	private	IEnumerator	OnClickTask( GameObject component )
	{
		// Dispatches on the clicked object's name; unknown names fall through and do nothing.
		switch(component.name)
		{
		case "RejectButton":
			{
				this.WindowChildOnOff(false);
				yield return RejectTask();
				// Destroyed whether the expel was confirmed or declined.
				Destroy(this.gameObject);
				yield break;
			}

		case "FriendApplyButton":
			{
				FriendApplyTask();
				yield break;
			}

		case "MyRoomButton":
			{
				// Runs as a separate coroutine and leaves this window open.
				this.StartCoroutine( this.EnterMyRoom() );
				yield break;
			}

		case	"CloseButton":
			result(false);
			DestroyImmediate(this.gameObject);
			yield break;
			
		default:
			break;
		}
		yield break;
	}

	//	バックキーでも閉じる
	public	override	void	OnBackKey()
	{
		this.result( false );
		DestroyImmediate( this.gameObject );
	}

	/// <summary>
	/// True enables the room button and shows the normal text. False grays it, switches to the
	/// MY_ROOM_OUT text and disables the collider on the sprite's parent.
	/// </summary>
	private void ChangeMyRoomButtonColor(bool flag)
	{
		if (flag)
		{
			MyRoomButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PARTY_MEMBER_WINDOW__MY_ROOM);
			MyRoomButtonLabel.color = Color.white;
			MyRoomButtonSprite.color = Color.white;
			MyRoomButtonSprite.transform.parent.GetComponent<Collider>().enabled = true;
		}
		else
		{
			MyRoomButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PARTY_MEMBER_WINDOW__MY_ROOM_OUT);
			MyRoomButtonLabel.color = Color.gray;
			MyRoomButtonSprite.color = Color.gray;
			MyRoomButtonSprite.transform.parent.GetComponent<Collider>().enabled = false;
		}
	}

	private	IEnumerator	MyRoomButtonCheck(int playerNo)
	{
		// The counter goes up before the request and down in its callback. Example: Capacity 0
		// keeps the button gray, while Capacity 3 enables it.
		ConnectCounter cc = ConnectCounter.GetInstance();
		cc.PlusCount();
		yield return CommonApi.GetMyRoomBaseInfo((result, my_room_base_info) => {
			cc.MinusCount();
			this.ChangeMyRoomButtonColor(my_room_base_info.Capacity > 0);
		}, playerNo);
		yield break;
	}

	private IEnumerator EnterMyRoom()
	{
		bool isEnter = false;

		YesNoExec ynw = YesNoExec.Create(
			(res) => isEnter = res ,
			StringTable.GetStringTable(StringTable.TableData.PARTY_MEMBER_WINDOW__MY_ROOM),
			StringTable.GetStringTable(StringTable.TableData.PARTY_MEMBER_WINDOW__MY_ROOM_ENTER_CONFIRM)
		);

		// A destroyed Unity object converts to false, so this waits one frame at a time until the
		// yes/no window is gone.
		while(ynw)
		{
			yield return null;
		}

		if( isEnter == true )
		{
			// Loads the target player's room info and passes a callback that changes the map to
			// that player's room.
			yield return MyRoomEdit.MyRoomEditManager.GetInstance().SetRoomInfo(
				()=> CommonApi.MapChangeCharactorRoom( tgt_playerNo ) ,
				tgt_playerNo ,
				false
			);
		}

		yield break;
	}

	private void SetFocus()
	{
		// Order of the list sets the cursor order: reject (if present), friend, room, close.
		List<GameObject> selectableList = new List<GameObject>();
		if (RejectButtonLabel != null)
		{
			selectableList.Add(RejectButtonLabel.transform.parent.gameObject);
		}
		selectableList.Add(FriendApplyButtonLabel.transform.parent.gameObject);
		selectableList.Add(MyRoomButtonLabel.transform.parent.gameObject);
		selectableList.Add(CloseButtonLabel.transform.parent.gameObject);

		this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(selectableList.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		// The cancel key moves focus to the close button instead of closing the window.
		this.m_FocusCom.onCancelKeyAction = () =>
		{
			this.m_FocusCom.SelectObject(CloseButtonLabel.transform.parent.gameObject, false);
		};
	}
}
