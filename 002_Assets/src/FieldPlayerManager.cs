/*
 * Keeps one shared instance that finds field characters across the local player, the OPC manager
 * and the mob manager, which Start takes from SceneManager. Targeting builds hit lists from a bit
 * mask of relations to an owner's team and seat, and screen picking returns the nearest character
 * whose hit test passes. About once a second LateUpdate turns each OPC and mob shadow on or off by
 * its distance to the local player. Event staff NPCs are read lazily from const data into a
 * dictionary that ClearConstCache drops, so the next lookup rebuilds it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Config;

public class FieldPlayerManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; if several instances wake, the last one wins.
	/// </summary>
	public static FieldPlayerManager inst;

	#region property
	private NPCManager npcManager;
	private MobManager mobManager;
	private OPCManager opcManager;

	private GameObject myPlayer;
	private FieldPlayerController myPlFldPl;

	/// <summary>
	/// Null until the first GetEventStaffNPC call, and null again after ClearConstCache.
	/// </summary>
	private CompactDictionary <int, NPCElement> eventStaffNPCDict
	{
		get;
		set;
	}
	
	#endregion

	#region SHADOW

	/// <summary>
	/// Time of the last shadow pass; LateUpdate runs another once more than SHADOW_INTERVAL seconds
	/// have gone by.
	/// </summary>
	private float m_ShadowUPdateTime;
	private readonly float SHADOW_INTERVAL = 1f;
	private float SHADOW_DRAW_DISTANCE = 20f;
	/// <summary>
	/// Squared so CheckShadowDraw can compare sqrMagnitude without a square root; Awake rederives
	/// it from the configured distance.
	/// </summary>
	private float SHADOW_DRAW_SQRMAGNITUDE = 20*20;

	#endregion
    #region デバッグ用
    public bool debug_isPVTestMode = false;//!< 同Empireの対戦テストON/OFF
    #endregion デバッグ用

	#region MonoBehaviour

	private void Awake()
	{
		inst = this;

        SHADOW_DRAW_DISTANCE = GlobalResources.instance.constData.GetValue<float>("ShadowDrawDistance", SHADOW_DRAW_DISTANCE);
        // Must follow the line above so the squared limit always matches the distance actually in
        // use.
        SHADOW_DRAW_SQRMAGNITUDE = SHADOW_DRAW_DISTANCE * SHADOW_DRAW_DISTANCE; 
	}

	private void Start()
	{
		mobManager = SceneManager.mobManager;
		opcManager = SceneManager.opcManager;
		npcManager = SceneManager.npcManager;

		// Requires a scene object named MyPlayer carrying a FieldPlayerController; without it the
		// next line throws.
		myPlayer = GameObject.Find("MyPlayer");
		myPlFldPl = myPlayer.GetComponent<FieldPlayerController>();

	}

	#endregion

	/// <summary>
	/// Tries the local player first, then OPCs, then mobs; returns null when no seat matches.
	/// </summary>
	public FieldPlayerController GetFieldPlayerBySeatId(SeatNo seatId)
	{
		if (myPlFldPl.seatId == seatId) return myPlFldPl;

		FieldPlayerController tgt = opcManager.GetOPCBySeatId(seatId);
		if (tgt==null) tgt = mobManager.GetMobBySeatId(seatId);

		return tgt;
    }

    public List<FieldPlayerController> GetTargets( FieldPlayer owner,int hitTgtType )
    {
		return GetTargets( hitTgtType, owner.teamType, owner.SeatId );
	}

    /// <summary>
    /// hitTgtType is a bit mask: 1 enemy, 2 mate, 4 the owner itself, 8 party. For example 3
    /// collects every non-Empty character on another team and every one on the owner's team, except
    /// the owner's own seat.
    /// </summary>
    public List<FieldPlayerController> GetTargets(int hitTgtType, GameConstants.TeamType owner_team, SeatNo owner_seatId)
	{
		List<FieldPlayerController> tgtList = new List<FieldPlayerController>();

		bool bEnemy = ( ( hitTgtType & 1 )!=0 );
		bool bMate = ( ( hitTgtType & 2 )!=0 );
		bool bMySelf =( ( hitTgtType & 4 )!=0 );
		bool bParty = ( ( hitTgtType & 8 )!=0 );

        FieldPlayerController own = GetFieldPlayerBySeatId(owner_seatId);

        // The owner joins only through bit 4; the checks below skip the owner's seat, so it is
        // never added twice.
        if( own && bMySelf ) tgtList.Add( own );

		if( myPlFldPl != null && myPlFldPl.fieldPlayer != null )
		{
			if( myPlFldPl.fieldPlayer.SeatId != owner_seatId && myPlFldPl.fieldPlayer.teamType != GameConstants.TeamType.Empty )
			{

				// The else-if chain adds the local player at most once even when several bits
				// match; party membership is looked up by the owner's playerNo.
				if( bEnemy && myPlFldPl.fieldPlayer.teamType != owner_team )
				{
					tgtList.Add( myPlFldPl );
				}
				else
				if( bMate && myPlFldPl.fieldPlayer.teamType == owner_team )
				{
					tgtList.Add( myPlFldPl );
				}
				else
				if( bParty && myPlFldPl.fieldPlayer.teamType == owner_team && own && PartyManager.inst.IsPartyMember( own.fieldPlayer.playerNo ) )
				{
					tgtList.Add( myPlFldPl );
				}
			}
		}

		// OPCs and mobs are tested for the enemy and mate bits only; the party bit has no effect
		// on them.
		if( opcManager != null )
		{
			foreach( FieldPlayerController opc in opcManager )
			{
				if( opc.fieldPlayer.SeatId == owner_seatId || opc.fieldPlayer.teamType == GameConstants.TeamType.Empty ) continue;
				
				if( bEnemy && opc.fieldPlayer.teamType != owner_team ) tgtList.Add( opc );
				else
				if( bMate && opc.fieldPlayer.teamType == owner_team ) tgtList.Add( opc );
			}
		}

		if( mobManager != null )
		{
			foreach( FieldPlayerController mob in mobManager )
			{
				if( mob.fieldPlayer.SeatId == owner_seatId || mob.fieldPlayer.teamType == GameConstants.TeamType.Empty ) continue;
				
				if( bEnemy && mob.fieldPlayer.teamType != owner_team ) tgtList.Add( mob );
				else
				if( bMate && mob.fieldPlayer.teamType == owner_team ) tgtList.Add( mob );
			}
		}

		return tgtList;
	}
	
	/// <summary>
	/// Returns the FieldPlayer with the smallest depth among OPCs and NPCs whose screen hit test
	/// passes, or null if none hits; each optional predicate filters its group before testing.
	/// </summary>
	public FieldPlayer GetFieldPlayerByScreenPosition(Vector2 scPos, float limDist, float adjustRadius,
		Predicate<FieldPlayerController> npcCondition = null,
		Predicate<FieldPlayerController> opcCondition = null)
	{
		FieldPlayer selPlayer = null;
		float minZ = float.MaxValue;

		// Control Field Players (OPC)
		foreach( FieldPlayerController opc in opcManager )
		{
			if (opcCondition != null && !opcCondition(opc))
				continue;
			GetFieldPlayerByScreenPositionInnerTest( opc, scPos, limDist, adjustRadius, ref minZ, ref selPlayer );
		}

		// Free Field Players (NPC)
		foreach (NPCController controller in npcManager) {
			if (npcCondition != null && !npcCondition (controller))
				continue;
			// NPCs with objType 1 keep adjustRadius; all others get 2.5 times it, so 10 becomes
			// 25.
			float hitRadius = controller.NpcElement.objType == 1 ? adjustRadius : adjustRadius * 2.5f;
			GetFieldPlayerByScreenPositionInnerTest (controller, scPos, limDist, hitRadius, ref minZ, ref selPlayer);
		}
		
		return selPlayer;
	}

	private void GetFieldPlayerByScreenPositionInnerTest(FieldPlayerController gObj, Vector2 scPos, float limDist, float adjustRadius, ref float minZ, ref FieldPlayer selPlayer )
	{
		if( gObj == null ) return;
		
		float zPos = 0;
		if( gObj.IsHitScreenPosition( scPos, out zPos, limDist, adjustRadius ) )
		{
			// Strictly smaller depth is required, so on a tie the earlier candidate wins, and OPCs
			// are tested before NPCs.
			if( zPos < minZ )
			{
				selPlayer = gObj.fieldPlayer;
				minZ = zPos;
			}
		}
	}

    public GameObject GetMyPlayer()
    {
        return myPlayer;
    }

    public MobManager GetMobManager()
    {
        return mobManager;
    }

    public OPCManager GetOPCManager()
    {
        return opcManager;
    }

    /// <summary>
    /// Clears mobs and OPCs only; NPCs are left as they are.
    /// </summary>
    public void Reset()
    {
    	mobManager.Reset();
    	opcManager.Reset();

    }

    public void Remove(SeatNo seatId)
    {
		FieldPlayerController tgt = GetFieldPlayerBySeatId( seatId );

		if( tgt != null )
		{
    		// The match is handed to both managers' Remove, whichever list holds it.
    		mobManager.Remove( tgt );
    		opcManager.Remove( tgt );
    	}
	}

	public float GetDrawDist()
	{
 		// Uses the larger of the two managers' draw distances.
 		return Mathf.Max( mobManager.GetDrawDist(),  opcManager.GetDrawDist() );
	}

	#region MonoBehaviour
    private void LateUpdate ()
	{
		// Throttles the shadow pass to one run per SHADOW_INTERVAL.
		if (Time.time > m_ShadowUPdateTime + SHADOW_INTERVAL)
		{
			m_ShadowUPdateTime = Time.time;

			/// プレイヤー・MOB影描画
			/// ※ 1個ずつ影を取るだけであれば負荷軽減できる
			Transform plTrans = myPlayer.transform;
			for( int i = 0; i < opcManager.GetOPCCount(); i++ ){
				CheckShadowDraw( opcManager.GetOPCCtrl( i ),plTrans );
			}
			for( int i = 0; i < mobManager.GetMobCount(); i++ ){
				CheckShadowDraw( mobManager.GetMobCtrl( i ),plTrans );
			}

		}
	}

	void CheckShadowDraw(FieldPlayerController fieldPl, Transform plTrans)
	{
		if (fieldPl.ShadowObj == null) return;

		Vector3 pos = plTrans.position;

		// A shadow stays on only while the character renders, its model renders and it is within
		// range; with the default 20 the limit is 400, so 15 units away (225) keeps the shadow and
		// 25 (625) hides it.
		if (fieldPl.isRendering && fieldPl.IsModelRender &&
			(pos - fieldPl.transform.position).sqrMagnitude < SHADOW_DRAW_SQRMAGNITUDE)
		{
			// activeSelf is checked first so SetActive is called only on a real change.
			if (!fieldPl.ShadowObj.activeSelf)
				fieldPl.ShadowObj.SetActive(true);
			return;
		}

		if ( fieldPl.ShadowObj.activeSelf )
			fieldPl.ShadowObj.SetActive(false);
	}
	#endregion

	/// <summary>
	/// イベント依頼NPC情報参照
	/// </summary>
	/// <param name="playerNo">クエスト依頼者プレイヤーNo</param>
	/// <returns>`NPCElement`</returns>
	public NPCElement GetEventStaffNPC(int playerNo)
	{
		/// 紐づけ取得
		if (eventStaffNPCDict == null)
		{
			eventStaffNPCDict = new CompactDictionary<int, NPCElement>();
			List<ConstElement> eventNpcs = GlobalResources.instance.constData.FindList("EventStaffNpc");
			// Each EventStaffNpc entry holds a player number in value[0] and an NPC number in
			// value[1]; entries that fail to parse or name an unknown NPC are skipped, and a
			// repeated player number keeps the last entry.
			for (int i = 0; i < eventNpcs.Count; i++)
			{
				int pNo, npcNo;
				ConstElement cst = eventNpcs[i];
				if (!int.TryParse(cst.value[0], out pNo) || !int.TryParse(cst.value[1], out npcNo))
					continue;
				
				NPCElement npc = GlobalResources.instance.npcData.find(npcNo);
				if (npc == null)
					continue;
				
				eventStaffNPCDict[pNo] = npc;
			}
		}

		NPCElement ret = null;
		// Leaves ret null when the player number has no mapping.
		eventStaffNPCDict.TryGetValue(playerNo, out ret);
		return ret;
	}

	/// <summary>
	/// const_excelにしかないデータの残骸クリア
	/// </summary>
	public void ClearConstCache()
	{
		eventStaffNPCDict = null;
	}

	public void BlackListRegist( int player_No, bool flag )
	{
		// Only a true flag acts, removing the first OPC with that playerNo and stopping there;
		// false changes nothing.
		if( flag )
		{
			foreach( FieldPlayerController opc in opcManager )
			{
				if( player_No == opc.fieldPlayer.playerNo )
				{
					opcManager.Remove( opc );
					break;
				}
			}
		}
	}

	public void SetOtherFieldPlayerVisible(bool visible)
	{
		// For mobs the Visible setter also reruns the draw pass at once.
		npcManager.Visible = visible;
		opcManager.Visible = visible;
		mobManager.Visible = visible;
	}
}
