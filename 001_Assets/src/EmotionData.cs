/*
 * Loads emotion records from a binary stream into an array and applies a localized name and
 * description when the language is not Japanese. It also tracks a release flag on each record.
 * IsReleaseCheck sets the flags from a list of released numbers, and the Save, Load and Delete
 * methods persist them per player as a positional bool array under the persistent data folder.
 * Lookups skip unreleased records unless debug mode or a caller flag overrides the check.
 * create(InputStream) disposes earlier data first, and saved flags line up only with elements
 * loaded in the same order.
 */
using System.Collections.Generic;
using UnityEngine;
using Avabel;

public class EmotionData : ICreate {

	public int 		element_count;
	public EmotionElement[] elements;

	/// <summary>
	/// The player number is put in front of this suffix, e.g. player 3 gives persistentDataPath +
	/// "/3_EmotionReleaseData.dat".
	/// </summary>
	public string resourceName = "_EmotionReleaseData.dat";
	/// <summary>
	/// When true, find and findShop ignore the release flag.
	/// </summary>
	bool isDebugEmotionMode;

	public EmotionData() {
		element_count    = 0;
		elements         = null;
	}

	public bool IsDebugEmotionMode {
		get { return isDebugEmotionMode; }
		set { isDebugEmotionMode = value; }
	}

	/// <summary>
	/// Wraps the whole byte array, so the size passed on is its full length.
	/// </summary>
	public bool Create(byte[] bytes){ return create(bytes, bytes.Length); }
	public bool create(byte[] bytes, int size) {
		ByteArrayInputStream bytesis;
		bytesis = new ByteArrayInputStream(bytes, size);
		if(bytesis == null) {
			return false;
		}
		bool isSuccess = create(bytesis);
		bytesis = null;
		return isSuccess;
	}
	public bool create(InputStream ist) {
		// ɤ  			
		this.dispose();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);

		//the number of element
		element_count = dis.readInt();
		
		// When the count is zero or less, elements stays null and the loop body never runs, so
		// every lookup returns null.
		if(element_count > 0){ elements = new EmotionElement[element_count]; }
		//the element of elements
		for(int i=0; i<element_count; i++) {
			dis.seekElementAt(i);
			EmotionElement item = elements[i] = new EmotionElement();
			dis.readByte(); 												// ִ
			item.weapon_category  = dis.readByte();							// ִ
			item.emotion_name     = dis.readUtf8Len1(); 					// 西
			item.motion_type1     = dis.readUtf8Len1();						// ⡼1
			item.motion_type2     = dis.readUtf8Len1();						// ⡼2
			item.motion_type3	  = dis.readUtf8Len1();						// ⡼3
			item.motion1_playTime = dis.readFloat(); 						// Ż
			item.emotion_Description  = dis.readUtf8Len2();	 				// ༨
			item.iconPath               = dis.readUtf8Len1();				// ֥ǥ쥯ȥѥ
			item.weapon_Disp = dis.readByte() != 0 ? true : false;			// ̷ɽޤ
			item.loopFlag =dis.readByte() != 0 ? true : false;				// 1Ȱֿ˺ƥץ쥤
			item.break_time = dis.readFloat();								// á뤿ޤǤλ
			item.motion3_playTime = dis.readFloat();						// 3s
			item.action_tag_name = dis.readUtf8Len1();  					// äη
			dis.readBool();													// å󲽥ե饰
			item.clear_quest = dis.readInt();								// ꥢɬפʥƥֹ
			item.effect = dis.readInt();									// 襨եֹ
			item.itemNumber = dis.readInt();								// ľʤθǤʴɬפʥƥֹ
			// release already defaults to true in the constructor, so every freshly loaded element
			// starts released until IsReleaseCheck or SetReleaseData runs.
			if(elements[i].itemNumber == 0) { elements[i].release = true; } 
			// ֹ
			item.emotion_no = dis.readInt();
			// ... End of Read Data
			
			// StringTable
			string s;
			// The string table keys use emotion_no, not the index: "_1" is the name and "_2" is
			// the description, e.g. "Emotion7_1".
			if (StringTable.languageType != LanguageType.Japanese) {
				if ((StringTable.XlsDataDictionary.TryGetValue ("Emotion" + item.emotion_no + "_1", out s))) {
					item.emotion_name = s;
				}
				if ((StringTable.XlsDataDictionary.TryGetValue ("Emotion" + item.emotion_no + "_2", out s))) {
					item.emotion_Description = s;
				}
			}
		}
		return true;
	}

	public void dispose() {
		if(elements != null) {
			// element_count is reset only when an array existed; each slot is nulled before the
			// array itself is dropped.
			for(int i=0; i<element_count; i++) { 
				if(elements[i] != null) {
					elements[i] = null;
				}
			}
			elements = null;
			element_count = 0;
		}
	}

	// Ǹ
	public EmotionElement find(int emotionNo, bool isOpsPlayer=false) {
		// Returns the first element with the given number that is released, or the first one with
		// that number at all when debug mode or isOpsPlayer is set.
		for(int i=0; i<element_count; i++) {
			if( elements[i].release || isDebugEmotionMode || isOpsPlayer ) {
				if( elements[i].emotion_no == emotionNo ) {
					return elements[i];
				}
			}
		}
		return null;
	}

	// ޤǸ
	public EmotionElement findTargetUnRelease(int emotionNo, bool isOpsPlayer=false) {
		// Matches on the number alone, whatever the release flag says.
		for(int i=0; i<element_count; i++) {
			if( elements[i].emotion_no == emotionNo ) {
				return elements[i];
			} 
		}
		return null;
	}

	// å
	public EmotionElement findItem(int itemNumber) {
		for(int i=0; i<element_count; i++) {
			// In debug mode the first element matches whatever its item number is.
			if(elements[i].itemNumber == itemNumber || isDebugEmotionMode) {
				return elements[i];
			}
		}
		return null;
	}
	public EmotionElement findShop(int emotionNo, bool bShopShow) {
		for(int i=0; i<element_count; i++) {
			// bShopShow lets the shop find unreleased emotions as well.
			if( elements[i].release || bShopShow || isDebugEmotionMode ) {
				if( elements[i].emotion_no == emotionNo ) {
					return elements[i];
				}
			}
		}
		return null;
	}

	/// <summary> ֤줿󤫤¦ </summary>
	public void IsReleaseCheck(int[] releaseId) {
		int posData = -1 ;
		// Array.Sort reorders the caller's array in place, which BinarySearch requires. Example:
		// {5,2} becomes {2,5}, so an element numbered 5 is found at index 1 and becomes released.
		// Elements with itemNumber 0 are released even when absent from the list.
		System.Array.Sort(releaseId);
		for(int i=0; i<element_count; i++) {
			posData = System.Array.BinarySearch(releaseId, elements[i].emotion_no);
			elements[i].release = ( posData >= 0 || elements[i].itemNumber == 0 );
		}
	}
	public void SetReleaseData(bool[] releaseData) {
		// Flags are assigned by position: a longer array throws IndexOutOfRangeException, and a
		// shorter one leaves the remaining elements unchanged.
		for(int i=0; i<releaseData.Length; i++) {
			elements[i].release = releaseData[i];
		}
	}
	public bool[] GetReleaseData() {
		List<bool> release = new List<bool>();
		// The flags are collected in element index order, which is the order SetReleaseData
		// expects.
		for(int i=0; i<element_count; i++) {
			release.Add(elements[i].release);
		}
		return release.ToArray();
	}

	public void SaveReleaseData(int playerNo) {
		string fileName = Application.persistentDataPath + "/" + playerNo + resourceName;
		// A file is written only when none exists yet, so later changes are not saved until
		// DeleteReleaseData removes the old file.
		if(!System.IO.File.Exists(fileName)) {
			CommonUtilBase.Seialize(fileName, GetReleaseData());
		}
	}
	public void LoadReleaseData(int playerNo) {
		string fileName = Application.persistentDataPath + "/" + playerNo + resourceName;
		// If there is no saved file, the current flags are left as they are.
		if(System.IO.File.Exists(fileName)) {
			SetReleaseData(CommonUtilBase.Deserialize<bool[]>(fileName));
		}
	}
	public void DeleteReleaseData(int playerNo) {
		string fileName = Application.persistentDataPath + "/" + playerNo + resourceName;
		if(System.IO.File.Exists(fileName)) {
			System.IO.File.Delete(fileName);
		}
	}

}


/// <summary>
/// Shows the number and name in the debugger's variable view.
/// </summary>
[System.Diagnostics.DebuggerDisplayAttribute("Id = {emotion_no}, Name = {emotion_name}")]
public class EmotionElement {

	public byte   weapon_category;					// ִ

	public string emotion_name;					// ̾
	public string  motion_type1;					// ।⡼1
	public string  motion_type2;					// ।⡼2
	public string  motion_type3;					// 3ܤޤǤΥ⡼
	public float  motion1_playTime;				// Ż
	public string  emotion_Description;
	// Union SetTypeDataΤʬ
	public string iconPath;						// ֥ѥ
	public bool  weapon_Disp;						// Ť뤫
	public bool  loopFlag;							// 󥻥
	public float break_time;						// ֿޤܤ(֥֤)
	public float motion3_playTime;					// 3ܤ
	public string  action_tag_name;				// Ūʥƥ̵̾
	public int clear_quest;						// äвǽΥ(ɬסơ? äȤ䥢ƥʤ)
	public int  effect;							// եҤåɢ襨եID
	public int itemNumber;							// ҤȤʬ
	public bool release;							// ꥢ
	public int emotion_no;							//ɲ

	public EmotionElement() {
		weapon_category     = 0;		emotion_name     = string.Empty;
		motion_type1    = string.Empty;		motion_type2    = string.Empty;		motion_type3    = string.Empty;
		motion1_playTime    = 0;		emotion_Description    = string.Empty;		iconPath                = string.Empty;
		weapon_Disp         = false;	loopFlag            = false;			break_time              = 0.0f;	
		motion3_playTime    = 0;		clear_quest             = 0;						
		effect              = 0;		itemNumber  = 0;						release = true;							emotion_no = 0;
	}

	public EmotionEffectElement GetRandomStartEffect(int random_value) {
		// Uses this element's effect value as the group id in the global effect table; returns
		// null when no such group exists or the draw falls through.
		return GlobalResources.instance.emotionEffectData.GetRandomEffect(effect, random_value);
	}
}
