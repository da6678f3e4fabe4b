/*
 * Holds one character's stats as received in a ChrStatResponsePacket and notifies listeners
 * through onStatusUpdate when they change. UpdateStatus and SetStatus both copy the whole packet
 * through Set and then raise one event; they differ only in the flag they pass. Assigning hp or sp
 * directly clamps the value and raises the event with false every time.
 */
using UnityEngine;
using UnityEngine.Events;

public class PlayerStatus
{
	public class UpdateEvent : UnityEvent<PlayerStatus, bool>{} //更新通知(引数：ステータス情報,ゲーム側のステータス更新命令によるものか)

	public int charaNo;

	public byte featureNo;

	public int itemCapacity;

    public int money;		//所持金

	public long experience;	//経験値

	public long needExperience;

	public short level;

	public int jobExperience;

	public int needJobExperience;

	public short jobLevel;

	public short statusPoint;

	private int hp_;

	private int sp_;

	private int maxHp_;

	private int maxSp_;

	public short statusStr;

	public short statusInt;

	public short statusVit;

	public short statusMen;
    
	public short statusDex;

	public short statusMinAtk;

	public short statusMaxAtk;

	public short statusMinMAtk;

	public short statusMaxMAtk;

	public short statusAddDef;

	public short statusMulDef;

	public short statusAddMDef;

	public short statusMulMDef;

	public short statusHit;

	public byte atkElementNo;

	public byte defElementNo;

	public short correctStr;

	public short correctInt;

	public short correctVit;

	public short correctMen;

	public short correctDex;

	public int weight;

	public int maxWeight;

    public int reincarnationCount;

    /// <summary>
    /// Created along with the object, so onStatusUpdate is never null and listeners can be added at
    /// any time.
    /// </summary>
    private UpdateEvent _onStatusUpdate = new UpdateEvent();

	private int wvw_rank_id;
	private int inspection;

    public PlayerStatus() { }

	public UpdateEvent onStatusUpdate
	{
		get
		{
			return _onStatusUpdate;
		}
	}

	public int hp
	{
		get
		{
			return hp_;
		}
		set
		{
			// Clamps to the current maxHp, so set maxHp first when both change. With maxHp 100,
			// assigning 150 stores 100 and assigning -5 stores 0.
			hp_ = Mathf.Clamp(value, 0, maxHp);
			onStatusUpdate.Invoke(this, false);
		}
	}

	public int sp
	{
		get
		{
			return sp_;
		}
		set
		{
			sp_ = Mathf.Clamp(value, 0, maxSp);
			onStatusUpdate.Invoke(this, false);
		}
	}

	public int maxHp
	{
		get
		{
			return maxHp_;
		}
		set
		{
			// Changing the maximum neither reclamps hp nor raises onStatusUpdate.
			maxHp_ = value;
		}
	}

	public int maxSp
	{
		get
		{
			return maxSp_;
		}
		set
		{
			maxSp_ = value;
		}
	}

	public int WvWRankId {
		get { return this.wvw_rank_id; }
	}

	public int Inspection {
		get { return this.inspection; }
		set { this.inspection = value; }
	}

	public bool SetWvWRankId(int wvw_rank_id)
	{
		// Rejects ids that the rank data does not contain, keeping the previous value and
		// returning false.
		if( !GlobalResources.instance.wvwRankData.IsExist( wvw_rank_id ) )
			return false;

		this.wvw_rank_id = wvw_rank_id;
		
		return true;
	}

    public void UpdateStatus(ChrStatResponsePacket packet)
    {
        Set(packet);
		onStatusUpdate.Invoke( this, false );
    }

    public void SetStatus(ChrStatResponsePacket packet)
    {
        Set(packet);
		// Passes true, where UpdateStatus passes false. This is the only place in this class that
		// raises the event with true.
		onStatusUpdate.Invoke( this, true );
    }

    private void Set(ChrStatResponsePacket packet)
    {
        featureNo = packet.inJobNo;
        money = packet.inHaveMoney;
        experience = packet.inNowExp;
        needExperience = packet.inNeedExp;
        level = packet.inBaseLv;
        jobExperience = packet.inJobNowExp;
        needJobExperience = packet.inJobNeedExp;
        jobLevel = packet.inJobLv;
        statusPoint = packet.inStatPt;
        // Writes the backing fields directly, skipping the clamp and the per-assignment event. The
        // order relative to maxHp below therefore does not matter, and the caller raises one event
        // afterwards.
        hp_ = packet.inHP;
        sp_ = packet.inSP;
        maxHp = packet.inMaxHP;
        maxSp = packet.inMaxSP;
        statusStr = packet.inBaseSTR;
        statusInt = packet.inBaseINT;
        statusVit = packet.inBaseVIT;
        statusMen = packet.inBaseMEN;
        statusDex = packet.inBaseDEX;
        statusMinAtk = packet.inMinATK;
        statusMaxAtk = packet.inMaxATK;
        statusMinMAtk = packet.inMinMATK;
        statusMaxMAtk = packet.inMaxMATK;
        statusAddDef = packet.inAddPhysicDEF;
        statusMulDef = packet.inMultiplePhysicDEF;
        statusAddMDef = packet.inAddMagicDEF;
        statusMulMDef = packet.inMultipleMagicDEF;
        statusHit = packet.inHIT;
        atkElementNo = packet.inATKAttributeNo;
        defElementNo = packet.inDEFAttributeNo;
        correctStr = packet.inRevisionSTR;
        correctInt = packet.inRevisionINT;
        correctVit = packet.inRevisionVIT;
        correctMen = packet.inRevisionMEN;
        correctDex = packet.inRevisionDEX;
        weight = packet.inNowWeight;
        maxWeight = packet.inMaxWeight;
        reincarnationCount = packet.inReincarnationCount;
		// The result is ignored, so an unknown rank leaves the old rank id in place.
		SetWvWRankId( packet.RankId );
		inspection = packet.Inspection;
    }
}
