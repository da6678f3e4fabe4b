/*
 * Loads persistent object records from a binary blob into a dictionary keyed by object id and
 * exposes typed views of them. ReadElement consumes each record field by field in stream order and
 * builds a WvWObjectElement whose fields are readonly. An element's kind is decided only by
 * comparing varName with the static name strings, and the occupy and NPC groupings are built from
 * those checks. Mob numbers are kept per force, with NONE holding the default, and lookups either
 * go by id or scan elements with a predicate.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


//永続用オブジェクトデータクラス
public class WvWObjectData : Avabel.DataDicAbstract<int,WvWObjectElement>
{
    public WvWObjectData()
    {
    }

    public override bool Create(byte[] bytes)
    {
        return Create(bytes, ReadKey, ReadElement, KeyGet);
    }

    int KeyGet(WvWObjectElement element)
    {
        return element.id;
    }

    private int ReadKey( Avabel.BinaryStreamReader reader )
    {
        return reader.ReadInt();
    }

    private WvWObjectElement ReadElement( Avabel.BinaryStreamReader reader )
    {
        // The order of these reads follows the record layout. Reordering them would misassign
        // every later field.
        int id = reader.ReadInt();
        string varName = reader.ReadShortString();
        int field_no = reader.ReadInt();
        Vector3 pos = new Vector3( reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat() );
        float rot = reader.ReadFloat();
        int portalNo = reader.ReadInt();
        int mobNo = reader.ReadInt();
        string addAttr1 = reader.ReadShortString();
        string addAttr2 = reader.ReadShortString();

        // These empty and zero defaults are overwritten right away by the reads below, so every
        // record must carry all four attribute strings and all three per-force mob numbers.
        string addAttr3 = string.Empty;
        string addAttr4 = string.Empty;

        addAttr3 = reader.ReadShortString();
        addAttr4 = reader.ReadShortString();

        int mobNoRed = 0;
        int mobNoBlue = 0;
        int mobNoGreen = 0;

        mobNoRed = reader.ReadInt();
        mobNoBlue = reader.ReadInt();
        mobNoGreen = reader.ReadInt();

        bool stationary_flag = false;
        bool pass_flag = false;

        // BitsEdit対応
        stationary_flag = Convert.ToBoolean(reader.ReadByte());
        // Convert.ToBoolean maps any nonzero byte to true.
        pass_flag = Convert.ToBoolean(reader.ReadByte());

		// The four attribute strings go in through the params array in read order, so addAttr[0]
		// is the first attribute read.
		return new WvWObjectElement(id,varName,field_no,pos,rot,portalNo,mobNo,mobNoRed,mobNoBlue,mobNoGreen,stationary_flag,pass_flag,addAttr1, addAttr2, addAttr3,addAttr4);
    }

    public WvWObjectElement FindByID( int id )
    {
        return FindInternal(id);
    }

    public WvWObjectElement FindObeliskByFieldID( int fieldID )
    {
        // Returns one matching obelisk on the field, or null. If a field holds several obelisks,
        // only one of them is returned.
        return FindInternal((ele) => 
        {
            return ele.isObeliskObject && ele.fieldNo == fieldID;
        });
    }

    public bool IsWvWMobObject(int mobNo)
    {
        // Matches a mob number under any force, including the default stored under NONE.
        WvWObjectElement element = FindInternal((check) =>
        {
            return check.CheckMobNo(mobNo);
        });
        return element != null;
    }
}

//永続用オブジェクトエレメントクラス
public class WvWObjectElement
{
	public readonly int id;
    public readonly string varName;
    public readonly int fieldNo;
    public readonly Vector3 pos;
    public readonly float rot;
    public readonly int portalNo;
    /// <summary>
    /// The constructor fills this with four entries: NONE for the default, then RED, BLUE and
    /// GREEN.
    /// </summary>
    public readonly CompactDictionary<WvWForceType, int> mobNos;
    public readonly int dispTime;
	public readonly List<string> addAttr;

    public readonly bool stationaryFlg;
    public readonly bool passFlg;


    /// <summary>
    /// Element kinds are found by exact, case-sensitive equality between varName and these strings.
    /// Note that InstallationWeapon holds "Weapon", not its member name.
    /// </summary>
    public readonly static string Obelisk = "Obelisk";
    public readonly static string RespawnObject = "RespawnObject";
    public readonly static string ObjectControl = "ObjectControl";
    public readonly static string CORE = "Core";
    public readonly static string Gardian = "Gardian";
    public readonly static string GateDef = "GateDef";
    public readonly static string BaseReturnPortal = "BaseReturnPortal";
    public readonly static string SpecialMonster = "SpecialMonster";
    public readonly static string BattleExistPortal = "BattleExistPortal";
    public readonly static string InstallationWeapon = "Weapon";
    public readonly static string WeaponControl = "WeaponControl";
    public readonly static string WeaponCreate = "WeaponCreate";


    public WvWObjectElement
    (
         int id
        ,string varName
        ,int fieldNo
	    ,Vector3 pos
	    ,float rot
        ,int portalNo
        ,int defaultMobNo
        ,int mobNoRed
        ,int mobNoBlue
        ,int mobNoGreen
        ,bool stationaryFlg
        ,bool passFlg
	    ,params string[] addAttr
    )
    {
        this.id = id;
        this.varName = varName;
        this.fieldNo = fieldNo;
        this.pos = pos;
        this.rot = rot;
        this.portalNo = portalNo;
        this.mobNos = new CompactDictionary<WvWForceType, int>();
        this.mobNos.Add( WvWForceType.NONE, defaultMobNo );
        this.mobNos.Add( WvWForceType.RED, mobNoRed );
        this.mobNos.Add( WvWForceType.BLUE, mobNoBlue );
        this.mobNos.Add( WvWForceType.GREEN, mobNoGreen );
        this.stationaryFlg = stationaryFlg;
        this.passFlg = passFlg;
		// Copies the params array into a new list, so the caller's array is not shared with the
		// element.
		this.addAttr = new List<string>(addAttr);
    }

	/// <summary>召喚設置物</summary>
	public bool isObeliskObject { get { return varName == Obelisk; } }
    public bool isRespawnObject { get { return varName == RespawnObject; } }
    public bool isObjectControlObject { get { return varName == ObjectControl; } }
    /*　メロウ用　隣接チーム加算対応　ここから */
    public bool isCoreObject { get { return varName == CORE; } }
    public bool isGardianObject { get { return varName == Gardian; } }
    public bool isGateDefObject { get { return varName == GateDef; } }
    public bool isBaseReturnPortal { get { return varName == BaseReturnPortal; } }
    public bool isSpecialMonster { get { return varName == SpecialMonster; } }
    public bool isBattleExistPortal { get { return varName == BattleExistPortal; } }

    /* アイテム設置用 */
    public bool isInstallationWeapon { get { return varName == InstallationWeapon; } }
    public bool isWeaponControl { get { return varName == WeaponControl; } }
    public bool isWeaponCreate { get { return varName == WeaponCreate; } }
    /*　メロウ用　隣接チーム加算対応　ここまで */
	public bool isOccupyObject {
		get{
			return isObeliskObject || isCoreObject || isGateDefObject;
		}
	}
	/// <summary>
	/// Respawn, object-control, weapon-create and weapon-control objects count as NPC objects;
	/// installation weapons do not.
	/// </summary>
	public bool isNPCObject {
		get{
			//メロウ用　隣接チーム加算対応　ここから
            return isRespawnObject || isObjectControlObject || isWeaponCreate || isWeaponControl;
			//メロウ用　隣接チーム加算対応　ここまで
		}
	}

    public int GetMobNoOrDefault( WvWForceType type )
    {
        // Falls back to the NONE entry when the given force has no entry of its own, for example
        // any force type other than the four the constructor adds.
        return mobNos.ContainsKey(type) ? mobNos[type] : mobNos[WvWForceType.NONE];
    }

    public bool CheckMobNo( int mobNo )
    {
        bool ret = false;

        // Linear scan over all stored values. For example, a mobNo of 0 matches any element where
        // some force's number was stored as 0.
        for ( int i = 0; i < mobNos.Values.Count; i++ )
        {
            if ( mobNos.Values[ i ] == mobNo )
            {
                ret = true;
                break;
            }
        }
        return ret;
    }

}
