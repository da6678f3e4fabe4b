/*
 * Shows the team event countdown panel and the team scores. CreateNicoEventMenu fetches the team
 * details, builds a manager object holding the team list and the absolute start and finish times,
 * and creates the panel. Update then redraws the remaining time every frame from the clock.
 * SetScoreInfo later refreshes the times and scores, matching scores to rows by team type. The
 * static m_instance is set in Awake and cleared in OnDestroy, and CreateNicoEventMenu does nothing
 * while it is set.
 */
using UnityEngine;
using System.Collections;
using UGUI;
using System;
using UnityEngine.UI;


public class NicoEventMenuManager : UiPanelControl
{
	/// <summary>
	/// 生放送のチーム情報を取得してメニューを作成するメソッド
	/// </summary>
	public static IEnumerator CreateNicoEventMenu()
	{
		if(m_instance!=null)
		{
			yield break;
		}

		NicoTeamGetTeamDetailResponse nicoTeamRes = null;
		yield return CommonApi.GetNicoTeamDetailList((NicoTeamGetTeamDetailResponse dst) => { nicoTeamRes = dst; });
		// A missing response creates no manager, so a later call can try again.
		if (nicoTeamRes == null)
		{
			yield break;
		}

		GameObject go = new GameObject("NicoEventMenuManager");
		// AddComponent runs Awake at once, which registers m_instance before the fields below are
		// set.
		NicoEventMenuManager controller = go.AddComponent<NicoEventMenuManager>();

		EventPacketDefine.NicoTeamDetailInfo[] nicoInfo = nicoTeamRes.InfoS;
        if ( nicoInfo != null )
        {
            // With no team info, m_info stays null and the panel is made with no team rows.
            controller.m_info = nicoInfo;
        }

        controller.gameTimeSec = nicoTeamRes.RestTime.TotalSeconds;
        // Remaining times become absolute clock times, so the countdown keeps running without
        // further server data; for example, a RestTime of 300 seconds gives a finish time five
        // minutes after the fetch.
        controller.gameFinishTime = System.DateTime.Now + nicoTeamRes.RestTime;
        controller.gameStartTime = System.DateTime.Now + nicoTeamRes.RestStartTime;

        controller.CountUICreate();
	}

	/// <summary>
	/// 生PvPメニューのキャッシュ
	/// </summary>
	public static NicoEventMenuManager m_instance = null;

    private NicoEventCountPanel countPanel { get; set; }
	
	private EventPacketDefine.NicoTeamDetailInfo[] m_info; // ゲームスタート時のスコア、チーム情報
	private EventPacketDefine.NicoTeamScoreInfo[]  m_scoreInfo;

    private double gameTimeSec;
    private DateTime gameFinishTime;
    private DateTime gameStartTime;

    private static float m_countStartTime;
    private static float m_countEndTime;

    protected override void Awake()
    {
        base.Awake();
        m_instance = this;
        UIManager.pvpPanelActive = true;
    }

	/// <summary>
	/// 更新メソッド
	/// </summary>
    public new void Update()
    {
        // Nothing is drawn until CountUICreate has made the panel.
        if ( this.countPanel && this.countPanel.timeText )
        {
            var diff = this.gameStartTime - DateTime.Now;
            int countStartTime = (int)diff.TotalSeconds;

            // Before the start time the text counts down to the start, and afterwards it counts
            // down to the finish. The cast truncates, so 90.7 seconds left shows as 90, and once
            // the start is less than one second away the finish countdown takes over.
            if ( countStartTime > 0 )
            {
                countStartTime = Math.Max( 0, countStartTime ); //現在実際と違う時間を表示してしまうのを防ぐ
                this.countPanel.timeText.text = DungeonControllerSuperClass.GetCountTimeMinutesText( countStartTime, true );
            }
            else
            {
                diff = this.gameFinishTime - DateTime.Now;
                int countTime = (int)diff.TotalSeconds;

                // Clamping keeps the display at zero after the finish time instead of going
                // negative.
                countTime = Math.Max( 0, countTime ); //現在実際と違う時間を表示してしまうのを防ぐ
                this.countPanel.timeText.text = DungeonControllerSuperClass.GetCountTimeMinutesText( countTime, true );
            }
        }
    }

	/// <summary>
	/// デストロイ時の処理
	/// </summary>
    new void OnDestroy()
    {
        if( this.countPanel )
        {
            Destroy( this.countPanel.gameObject );
        }
        m_instance = null;
    }
	
	/// <summary>
	/// 削除メソッド
	/// </summary>
	public static void Delete()
	{
		if(m_instance == null)
		{
			return;
		}

        if ( m_instance.countPanel )
        {
            Destroy( m_instance.countPanel.gameObject );
        }
        // Destroying the object triggers OnDestroy, which clears m_instance so that a new menu can
        // be created.
        Destroy (m_instance.gameObject);
	}

    public void CountUICreate()
    {
        this.countPanel = UGUI.UIUtil.CreateUI<NicoEventCountPanel>( "UGUI/DungeonController/CountObject_Event20150327PvP", null );
        UIManager.inst.mainUI.RegistPvpPanel( this.countPanel.gameObject );

        if ( this.m_info != null )
        {
            // Rows are created in m_info order, so teams[i] belongs to m_info[i].
            this.countPanel.CreateTeams( this.m_info.Length );
            for ( int i = 0; i < m_info.Length; i++ )
            {
                // This is a struct copy, but its members are component references, so setting
                // their text changes the real UI.
                var team = this.countPanel.teams[ i ];
                AtlasResources.inst.SetMainSpriteAtlas( team.icon, m_info[ i ].ViewIconPath );
                team.nameText.text = m_info[ i ].Name;
                team.countText.text = m_info[ i ].Score.ToString();
            }
        }

    }

	/// <summary>
	/// スコアネームの更新メソッド
	/// </summary>
    private void UpdateScoreName()
    {
        if ( this.m_info != null && this.m_scoreInfo != null && this.countPanel )
        {
            for ( int i = 0; i < m_info.Length; i++ )
            {
                for ( int j = 0; j < m_scoreInfo.Length; j++ )
                {
                    // Scores are matched by team type rather than by position, so the score array
                    // may come in any order; a team with no matching score keeps its last value.
                    if ( this.m_info[ i ].TeamType == this.m_scoreInfo[ j ].TeamType )
                    {
                        this.countPanel.teams[ i ].countText.text = this.m_scoreInfo[ j ].Score.ToString();
                    }
                }
            }
        }
    }

	/// <summary>
	/// スコア情報のセット
	/// </summary>
	public void SetScoreInfo( TimeSpan restTime, EventPacketDefine.NicoTeamScoreInfo[] info, TimeSpan restStartTime )
	{
        this.gameFinishTime = System.DateTime.Now + restTime;
        // A null score array keeps the previous scores, while the times are updated either way.
        if ( info != null )
        {
            this.m_scoreInfo = info;
        }
        this.gameStartTime = System.DateTime.Now + restStartTime;
        
        UpdateScoreName();
	}

	/// <summary>
	/// カウント時間のセット
	/// </summary>
	private static void SetCountTime(float startTime, float endTime)
	{
		m_countStartTime = startTime;
		m_countEndTime = endTime;
	}

	/// <summary>
	/// チーム情報の取得
	/// </summary>
	public EventPacketDefine.NicoTeamDetailInfo? GetTeamInfo( GameConstants.TeamType teamType )
	{
		if( this.m_info != null )
		{
			for( int i = 0;i < m_info.Length;i++ )
			{
				if( m_info[ i ].TeamType == teamType )
				{
 					return m_info[ i ];
				}
			}
		}
        // Returns null when there is no team info or no team of that type.
        return null;
    }
    
	/// <summary>
	/// 開始時エフェクトの作成
	/// </summary>
	public void CreateStartEffect()
	{
		GameObject effectUIObject = UGUI.UIUtil.CreateUI("UGUI/CountdownEffect/battle_start", CanvasManager.Layer.Notify);

		// The effect object is destroyed one second after it is created.
		Destroy(effectUIObject, 1.0f);
	}

	/// <summary>
	/// 終了時エフェクトの作成
	/// </summary>
	public void CreateFinishEffect()
	{
		GameObject effectUIObject = UGUI.UIUtil.CreateUI("UGUI/CountdownEffect/battle_finish", CanvasManager.Layer.Notify);

		Destroy(effectUIObject, 1.0f);
	}

} 
