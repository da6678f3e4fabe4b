/*
 * Shows one room row in the watching list and counts its time down every frame. SetInfo loads a
 * room and starts either a wait countdown or a match countdown, and Update switches from the wait
 * to the match when the wait runs out. OnClick reports the bar to the receiver given in SetInfo.
 * NotExsit turns the bar into a placeholder that ignores Update and clicks.
 */
using UnityEngine;

/// <summary>
/// 公式PV観戦バークラス.
/// </summary>
public class OfficialPvWatchingBar : MonoBehaviour
{
	private const string NON_SELECT_SPRITE = "windowFrameBlack";
	private const string SELECT_SPRITE = "windowFrameWhite";
	private readonly Color32 NON_SELECT_COLOR = new Color32( 255, 255, 255, 255 );
	private readonly Color32 SELECT_COLOR = new Color32( 84, 255, 0, 80 );
	[SerializeField]
	private UILabel IndexLabel;
	[SerializeField]
	private UILabel StateLabel;
	[SerializeField]
	private UILabel TimeLabel;
	[SerializeField]
	private UISlicedSprite BackSprite;
	

	/// <summary>
	/// Receiver and method name used by OnClick's SendMessage; only SetInfo sets them.
	/// </summary>
	private GameObject eventReceiver = null;
	private string callWhenSelected = string.Empty;

	private PvpRoomInfo roomInfo = default(PvpRoomInfo);
	public PvpRoomInfo RoomInfo { get { return this.roomInfo; } }
	
	// ルーム番号.
	private int roomIndex = 0;
	public int RoomIndex { get { return this.roomIndex; } }
	
	// 操作待ち？.
	private bool isWaiting = false;

	private bool isNotExist = false;

	/// <summary>
	/// Seconds left in the current phase: the wait while isWaiting is true, otherwise the match.
	/// </summary>
	private float m_Time = 0f;

	void Update()
	{
		if( this.isNotExist == true ) {
			return;
		}

		// 待機中の場合.
		if( this.isWaiting == true && this.m_Time <= 0f ) {
			
			this.isWaiting = false;
			// Adds the leftover wait, which is zero or negative, to the duration so frame
			// overshoot is kept: duration 600 and m_Time -0.2 give 599.8.
			this.m_Time = this.roomInfo.duration_sec + this.m_Time;
			this.StateLabel.text = "[FFFF00]" + StringTable.GetStringTable( (StringTable.TableData)3452 );
		}
		// 残り時間がない場合.
		else if( this.m_Time < 0f ) {
			// Once match time drops below zero, the label stays at 00:00 and decrementing stops.
			this.TimeLabel.text = "00:00";
			return;
		}

		//時間更新.
		this.m_Time -= Time.deltaTime;
		this.TimeLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText( (int)this.m_Time );
	}

	/// <summary>
	/// 情報を設定.
	/// </summary>
	public void SetInfo( GameObject in_eventReceiver, string callName, PvpRoomInfo info, int index )
	{
		//返却情報を格納.
		this.eventReceiver = in_eventReceiver;
		this.callWhenSelected = callName;

		//各種情報を格納しラベル表示.
		this.roomInfo = info;

		//各種情報を格納.
		this.roomIndex = index;

		// ラベル表示.
		this.IndexLabel.text = this.roomIndex.ToString();
		
		//待機でない場合（本番中）.
		if( this.roomInfo.waitTime_sec < 0 ) {
			this.isWaiting = false;
			// A negative wait means the match began that many seconds ago: duration 600 and wait
			// -120 leave 480 seconds.
			this.m_Time = this.roomInfo.duration_sec + this.roomInfo.waitTime_sec;
			this.StateLabel.text = "[FFFF00]" + StringTable.GetStringTable( (StringTable.TableData)3452 );
			this.TimeLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText( (int)this.m_Time );
		}
		//待機中の場合.
		else {
			this.isWaiting = true;
			// A wait of exactly 0 lands here, and the first Update then switches straight to the
			// match countdown.
			this.m_Time = this.roomInfo.waitTime_sec;
			this.StateLabel.text = StringTable.GetStringTable( (StringTable.TableData)3453 );
			this.TimeLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText( (int)this.m_Time );
		}
	}

	/// <summary>
	/// クリック処理.
	/// </summary>
	private void OnClick()
	{
		if( this.isNotExist == true ) {
			return;
		}

		// Passes this bar as the argument so the receiver can read RoomIndex and RoomInfo.
		this.eventReceiver.SendMessage( this.callWhenSelected, this, SendMessageOptions.DontRequireReceiver );
	}

	/// <summary>
	/// 存在しない場合.
	/// </summary>
	public void NotExsit()
	{
		this.IndexLabel.enabled = false;
		this.TimeLabel.enabled = false;
		this.StateLabel.text = StringTable.GetStringTable( (StringTable.TableData)3457 );
		this.StateLabel.transform.SetLocalPosX( -175f );
		this.StateLabel.lineWidth = 0;
		this.isNotExist = true;
	}

	/// <summary>
	/// 背景色を同じか調べて設定する.
	/// </summary>
	public void BackColorCheck( int index )
	{
		//色設定.
		if( this.roomIndex == index ) {
			// The name check skips reassigning when the bar already shows the wanted state.
			if( this.BackSprite.spriteName != SELECT_SPRITE ) {
				this.BackSprite.spriteName = SELECT_SPRITE;
				this.BackSprite.color = SELECT_COLOR;
			}
		}
		else {
			if( this.BackSprite.spriteName != NON_SELECT_SPRITE ) {
				this.BackSprite.spriteName = NON_SELECT_SPRITE;
				this.BackSprite.color = NON_SELECT_COLOR;
			}
		}
	}
}
