/*
 * Runs a quest world-boss room as a singleton controller on top of the dungeon controller base,
 * which calls one exec method per state. Create builds the component and, if the room still has
 * wait time, asks the server to force a start. It then fills the participant list, sets the
 * countdown and applies the room info. The state moves from Create to Waiting, then to Stundby
 * when the count runs out, to Playing on a start notice and to End on a finish notice. EndState
 * adds the exit portals and starts the ExitWait countdown, and ExitExec runs when that countdown
 * reaches zero.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UGUI.DungeonController;

public class QuestWorldBossMapController : DungeonControllerSuperClass
{
    /// <summary>
    /// Awake sets this, and Create sets it again. Create returns at once while it is non-null, so a
    /// second call does not build another controller.
    /// </summary>
    private static QuestWorldBossMapController s_instance;

	/// <summary>
	/// Stops EndStateExec, which is called repeatedly, from starting the EndState coroutine more
	/// than once.
	/// </summary>
	private bool m_endStateStart;

	/// <summary>
	/// Seconds of ExitWait countdown; EndState divides it by 60, so 300 appears as 5 in the
	/// message.
	/// </summary>
	private readonly float EXIT_WAIT_TIME = 300f;

	public override DungeonControllerSuperClass.RoomType roomType
	{
		get { return DungeonControllerSuperClass.RoomType.QuestWorldBoss; }
	}

	protected override bool isMemberDisp
	{
		get { return false; }
	}

	public override bool enableNameColorChange
	{
		get { return false; }
	}

	public override bool isWatching
	{
		get { return false; }
	}

	/// <summary>
	/// Passed as the entrance number to both portals that EndState adds.
	/// </summary>
	public override byte returnEntranceNo
	{
		get { return 6; }
	}

	public static QuestWorldBossMapController instance
	{
		get { return s_instance; }
	}

    public static IEnumerator Create( PvpRoomDetailInfo _roomDetailInfo )
    {
        if( instance != null ) yield break;

        PvpRoomDetailInfo _detailInfo = _roomDetailInfo;

        GameObject _go = new GameObject( "QuestWorldBossMapController" );
        QuestWorldBossMapController _controller = _go.AddComponent<QuestWorldBossMapController>();
        s_instance = _controller;

		if( _controller == null ) yield break;

        // A positive waitTime_sec means the room is still in its wait period, so the server is
        // asked to force a start. If the callback never runs, result stays net_error and is
        // handled like any answer other than waiting.
        if( _detailInfo.waitTime_sec > 0 )
        {
            ServerApiResult result = ServerApiResult.net_error;
            yield return CommonApi.PvpForceStart( ( ServerApiResult dst ) => result = dst );

            // A waiting answer goes straight to Stundby. Any other answer goes to Create with a
            // message, and CreateStateExec later moves that to Waiting.
            if( result == ServerApiResult.waiting ){ instance.state = PvController.PvState.Stundby; }
            else
            {
                instance.state = PvController.PvState.Create;
                instance.waitMsg =  StringTable.GetStringTable( StringTable.TableData.QUEST_WORLDBOSS_LABEL_6 );
            }
        }
        else
        {
            instance.state = PvController.PvState.Playing;
        }

        // RoomInfoUpdate runs last, so for the Waiting and Playing states its SetCountTime
        // replaces the one set just above.
        instance.ParticipantListSet( _detailInfo );
        instance.SetCountTime( Time.unscaledTime, _detailInfo.waitTime_sec );
        instance.RoomInfoUpdate( _detailInfo );
    }

    protected override void Awake()
    {
        base.Awake();
        s_instance = this;
    }

    /// <summary>
    /// Moves the local player to the end of the list and makes the first entry the authority.
    /// Example: players 5, 3, 8 with local 3 give 5, 8, 3, and 5 becomes authority. If the local
    /// player is alone, they become the authority.
    /// </summary>
    void ParticipantListSet( PvpRoomDetailInfo _roomDetailInfo )
    {
        foreach( PvpRoomPalyerInfo info in _roomDetailInfo.playerInfoS )
        {
            participantList.Add( info.character_no );
        }

        int _myPlayerNo = PlayerController.inst.fieldPlayer.playerNo;
        participantList.Remove( _myPlayerNo );
        participantList.Add( _myPlayerNo );

        authorityPlayer = participantList[0];
    }

    protected override void RoomInfoUpdate( PvpRoomDetailInfo _info )
    {
        base.RoomInfoUpdate( _info );

        if( state == PvController.PvState.Waiting )
        {
            SetCountTime( Time.unscaledTime, myRoomDetailInfo.waitTime_sec );
            StartButtonCreate();
        }
        else if( state == PvController.PvState.Playing )
        {
            // The duration countdown starts waitTime_sec seconds from now. With wait 30 and
            // duration 600, the 600 seconds begin 30 seconds later.
            SetCountTime( myRoomDetailInfo.waitTime_sec + Time.unscaledTime, myRoomDetailInfo.duration_sec );
        }
    }

    protected override void CreateStateExec()
    {
    	// Once DISP_TIME seconds have passed since dispTime, the message phase ends and waiting
    	// begins with an exit button.
    	if( Time.unscaledTime > dispTime + DISP_TIME )
        {
            dispTime = 0.0f;
            state = PvController.PvState.Waiting;
            CreateExitButton();
        }
    }

    protected override void WaitingStateExec()
    {
        // Turns the damage-annul flag on for the waiting phase; PlayingStateExec turns it off
        // again.
        if( ! NetManager.inst.isDamageAnnul )
        {
            NetManager.inst.isDamageAnnul = true;
        }

        if( ! createdExitButton && ! PlayerController.inst.isDead ) CreateExitButton();

        // The count UI is built only while countObj is missing. StartButtonExec watches the same
        // object and closes its confirm window when the object goes away.
        if( countObj == null )
        {
            CountUICreate();
            StartButtonCreate();
        }

        int _count = GetCountTime();
        // Leaves only when the count is below zero, so 0 is still shown. ExitWaitStateExec, in
        // contrast, leaves at zero.
        if( _count < 0 )
        {
            CountUIDelete();
            state = PvController.PvState.Stundby;
        }
        else
        {
            if( countLabel != null ) countLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText( _count, false );
        }
    }

    protected override void StundbyStateExec()
    {
    	// Stundby only removes the count UI and then waits for a start notice in ResponseNotify.
    	CountUIDelete();
    }

    protected override void PlayingStateExec()
    {
        if( startButton != null ) UnityEngine.Object.Destroy( startButton );

        if( NetManager.inst.isDamageAnnul )
        {
            NetManager.inst.isDamageAnnul = false;
        }

        if( ! createdExitButton && ! PlayerController.inst.isDead ) CreateExitButton();
    }

    protected override void EndStateExec()
    {
        if( ! m_endStateStart )
        {
            m_endStateStart = true;
            StartCoroutine( EndState() );
        }
    }

    protected override void ExitWaitStateExec()
    {
        if( countObj == null ) CountUICreate();

        int _count = GetCountTime();
        if( _count <= 0 )
        {
            CountUIDelete();
            state = PvController.PvState.Non;
            ExitExec();
        }
        else
        {
            if( countLabel != null ) countLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText( _count, false );
        }
    }

    /// <summary>
    /// A start notice restarts the countdown with the full duration from now. It also disposes the
    /// attack collision managers of the local player, the game system and every other player. A
    /// stop notice skips the End phase and exits directly.
    /// </summary>
    public override void ResponseNotify( PvpNotifyType _type )
    {
        if( _type == PvpNotifyType.PvpNotifyType_Start )
        {
            state = PvController.PvState.Playing;
            SetCountTime( Time.unscaledTime, myRoomDetailInfo.duration_sec );

            PlayerController.inst.attackCollisionManager.Dispose();

            GameSystem.inst.attackCollisionManager.Dispose();

            foreach( FieldPlayerController player in OPCManager.inst )
            {
                player.attackCollisionManager.Dispose();
            }
        }
        else if( _type == PvpNotifyType.PvpNotifyType_Finish )
        {
            state = PvController.PvState.End;
        }
        else if( _type == PvpNotifyType.PvpNotifyType_Stop )
        {
            ExitStart();
        }
    }

    protected override IEnumerator StartButtonExec( Action<bool> _res )
	{
	    GameObject _obj = GuildManager.CreateYesNoWindow( ( bool flag ) => _res( flag ), 
                                                          StringTable.GetStringTable( StringTable.TableData.SHARED_LABEL_CONFIRM ),
                                                          StringTable.GetStringTable(StringTable.TableData.QUEST_WORLDBOSS_LABEL_1),
                                                          GameConstants.UI_ROOT_PATH );
        // The loop ends when the window is destroyed. If countObj disappears first, the window is
        // destroyed here so that no confirm outlives the countdown.
        while( _obj )
        {
            if( ! countObj )
            {
                DestroyImmediate( _obj );
                break;
            }
            yield return null; 
        }
    }

    protected override IEnumerator ExitButtonExec( Action<bool> _res )
    {
        GameObject _obj = GuildManager.CreateYesNoWindow( ( bool flag ) => _res( flag ),
                                                          StringTable.GetStringTable( StringTable.TableData.QUEST_WORLDBOSS_LABEL_2),
                                                          StringTable.GetStringTable( StringTable.TableData.QUEST_WORLDBOSS_LABEL_3),
                                                          GameConstants.UI_ROOT_PATH );

        // Holds the coroutine open until the confirm window is gone.
        while( _obj ){ yield return null; }
    }

    private void CreateExitButton()
    {
        UIManager.CreateExitButton( OnExitButtonClick, StringTable.GetStringTable( StringTable.TableData.QUEST_WORLDBOSS_LABEL_4 ) );
    }

    /// <summary>
    /// Removes the exit button, reserves the quest clear with the server and ignores the response.
    /// It then adds a portal back to the last field. If the quest has a next quest id, the exit
    /// portal is labelled and, when that quest exists, a second portal is added for it.
    /// </summary>
    IEnumerator EndState()
    {
        if( createdExitButton ) UIManager.DestroyExitButton();

        yield return CommonApi.QuestClearReserveStart( ( QuestClearReserveResponse _response ) =>
        {

        }, myRoomDetailInfo.any_master_id );

        QuestElement _element = GlobalResources.instance.questData.find( myRoomDetailInfo.any_master_id );

	    PortalController exitPortalObj = SceneManager.portalManager.AddNewMapQuestPortal( 
																	                    _element.portalPos,
																	                    NetManager.inst.LastEnteredFieldNo,
																	                    returnEntranceNo );

        if( _element.graid_next_quest > 0 )
        {
            QuestElement _nextElement = GlobalResources.instance.questData.find( _element.graid_next_quest );

            if( _nextElement != null )
            {
                PortalController _nextPortalObj =  SceneManager.portalManager.AddNewGraidQuestNextPortal(
                                                                                                          _element.graid_next_portalPos,
                                                                                                          NetManager.inst.LastEnteredFieldNo,
                                                                                                          returnEntranceNo,
                                                                                                          _element.graid_next_quest );
                
                _nextPortalObj.SetText( StringTable.GetStringTable( StringTable.TableData.QUEST_WORLDBOSS_LABEL_7 ) );
                // Raises the name label on the portal; the exit portal gets the same 2.5 height.
                _nextPortalObj.DispNameTall = 2.5f;
            }
            
            exitPortalObj.SetText( StringTable.GetStringTable( StringTable.TableData.QUEST_WORLDBOSS_LABEL_4 ) );
            exitPortalObj.DispNameTall = 2.5f;
        }

        // EXIT_WAIT_TIME / 60 is passed as a float, so 300 seconds is formatted as 5.
        UGUI.InformTextWindow.ShowText( string.Format( StringTable.GetStringTable( StringTable.TableData.QUEST_WORLDBOSS_LABEL_5), EXIT_WAIT_TIME / 60.0f ), true );
        
        SetCountTime( Time.unscaledTime, EXIT_WAIT_TIME );
        state = PvController.PvState.ExitWait;
    }
}
