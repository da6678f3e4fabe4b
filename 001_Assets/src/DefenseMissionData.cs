/*
 * Loads defense mission records from a binary master-data stream into an array and offers linear
 * lookups by record id or by defense id. Create seeks to each element's index before reading it,
 * so each record is found independently, but the fields inside a record must be read in file
 * order. In non-Japanese languages, the name read from the file is replaced from the string table
 * when a matching entry exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class DefenseMissionData : MasterData<DefenseMissionElement>
{
    public DefenseMissionData() : base() { }

	/// <summary> оݡ </summary>
	protected override void Create(FileDataInputStream dis, short version, int element_count) {
		elements = new DefenseMissionElement[element_count];
		for(int i=0; i<element_count; i++) {
			dis.seekElementAt(i);
			DefenseMissionElement data = elements[i] = new DefenseMissionElement();
			
			data.id = dis.readInt();				//Ͽ id
			data.defense_id = dis.readInt();		//ǥID defense_id
			data.name = dis.readUtf8Len1();			//̾ name
			data.disp_type = dis.readByte();		//̾ name
			data.mission_type = dis.readByte();		//̾ name
			// These three strings and the int are read and discarded so that the reads stay in
			// step with the record's field order.
			dis.readUtf8Len1();		//ͥޥ ˡ
			dis.readUtf8Len1();		//ͥбָ ˡ
			dis.readUtf8Len1();		//͸ļʾ name
			dis.readInt();			//exe̸
			
			// StringTable
			string s;
			// The localization key is built from the record id, e.g. id 12 gives
			// "DefenseMission12_1"; if the key is missing, the name from the file is kept.
			if (StringTable.languageType != LanguageType.Japanese) {
				if ((StringTable.XlsDataDictionary.TryGetValue ("DefenseMission" + data.id + "_1", out s))) {
					data.name = s;
				}
			}
		}
	}

	/// <summary> ID </summary>
	public DefenseMissionElement find(int id) {
		// Returns null both before any data is loaded and when no id matches; the first match
		// wins.
		if (elements == null) { return null; }
		for(int i=0, size=elements.Length; i<size; i++) {
			if(elements[i].id == id) {
				return elements[i];
			}
		}
		return null;
	}

	/// <summary> IDǥ </summary>
	public DefenseMissionElement[] findArrayFromDefenseID(int defense_id) {
		// Returns null before load, but an empty array when data is loaded and nothing matches, so
		// callers must handle both.
		if (elements == null) { return null; }
		List<DefenseMissionElement> list = new List<DefenseMissionElement>();
		for(int i=0, size=elements.Length; i<size; i++) {
			if(elements[i].defense_id == defense_id) {
				list.Add(elements[i]);
			}
		}
		return list.ToArray();
	}
}

public class DefenseMissionElement{

	/// <summary>ǥ̾ʰ̣̾</summary>
	public enum DispType: byte {
		ALWAYS,	//Ƥư/Ѵ
		CLEAR,	//ãǽ
		DISABLE,//ǽ
	};
	
	/// <summary>̾ʰ̣̾</summary>
	public enum MissionType : byte {
		INVALID,
		MUST,			//
		DEFEAT_MOB,		//ƨ˴
		DEFENSE,		//Ҿ
		//͡塼
		//	defense.xlsMission%s
		//	зԾʥ
		//		SSSѹ1'enemygroup_guard_structure'ˡסġƤƤ̾
		//			̾=>20,13,8['¾Ԥ'̾,intgate_id,Ҿid,insert_time]
		//			¾λԤ뤳ȤꤹĲǽ
		MULTI_MISSON,	//쥤͡塼
	};
	
	public int			id;				//Ͽ id
	public int			defense_id;		//ǥID
	public string		name;			//̾
	public byte			disp_type;		//̾ʰ̣̾
	public byte			mission_type;	//̾ʰ̣̾

	public DefenseMissionElement(){
		id = 0;
		defense_id = 0;
		name = string.Empty;
		disp_type = 0;
		mission_type = 0;
	}
	
	/// <summary>
	/// These compare the raw bytes with the enum values: 0 is ALWAYS, 1 is CLEAR, 2 is DISABLE, and
	/// mission_type 1 is MUST.
	/// </summary>
	public bool isAlwaysDispType { get { return disp_type == 0; } }
	public bool isClearDispType { get { return disp_type == 1; } }
	public bool isDisableDispType { get { return disp_type == 2; } }
	public bool isMustMissionType { get { return mission_type == 1; } }
	
	public override string ToString() {
		// The bytes are cast to the enums so that names print; a byte outside the enum prints as
		// its number.
		return string.Format("id:{0} defense_id:{1} name:{2} disp_type:{3} mission_type:{4}\n",
							 id, defense_id, name, (DispType)disp_type, (MissionType)mission_type);
	}
}
