/*
 * Loads named constant records from a binary table and answers typed lookups on them. The create
 * methods clear earlier data, then read a header, a record count and, per record, a name plus
 * three text values. They then group every record named "QuestRandomAutoAccept" by its third value
 * for IsRandomAutoAcceptQuest. All lookups scan the elements array in file order, so create must
 * run before any of them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class ConstData : Avabel.ICreate
{
	public int element_count;
	public ConstElement[] elements;
	/// <summary>
	/// Holds the groups built at load time, in the order each groupNo first appears; it stays null
	/// if no auto-accept records exist.
	/// </summary>
	private List<QuestRandomAutoAcceptGroupInfo> autoAcceptList;
	public ConstData() {
		element_count = 0;
		elements = null;
		this.autoAcceptList = null;
	}
	
	public bool Create(byte[] bytes) {
		return create(bytes, bytes.Length);
	}
	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream b = new ByteArrayInputStream(bytes, size);
		if(b == null) {
			return false;
		}
		bool r = create(b);
		b = null;
		return r;
	}
	public bool create(InputStream ist)
	{
		dispose();
		FileDataInputStream dis = new FileDataInputStream(ist);
		
		dis.readHeader();
		element_count = dis.readInt();
		if(element_count>0) {
			elements = new ConstElement[element_count];
		}

		for(int i=0; i<element_count; i++) {
			dis.seekElementAt(i);
			ConstElement record = elements[i] = new ConstElement();
			record.const_name = dis.readUtf8Len1();
			// The loop count comes from the array that ConstElement's constructor creates, so each
			// record reads exactly three length-prefixed strings after its name.
			for(int index=0; index<record.value.Length; index++)
			{
				record.value[index] = dis.readUtf8Len2();
			}
		}

		// Example: records (10,11,1), (20,21,2), (12,13,1) give group 1 holding 10→11 then 12→13,
		// and group 2 holding 20→21.
		List<ConstElement> eles = this.FindList ("QuestRandomAutoAccept");
		if (eles.Count > 0) {
			this.autoAcceptList = new List<QuestRandomAutoAcceptGroupInfo> ();
			for (int i = 0; i < eles.Count; i++) {
				// value[0] is the trigger quest, value[1] the accepted quest and value[2] the
				// group number; int.Parse throws if any of them is not an integer.
				int triggerQuestNo = int.Parse (eles [i].value [0]);
				int acceptQuestNo = int.Parse (eles [i].value [1]);
				int groupNo = int.Parse (eles [i].value [2]);
				int index = this.autoAcceptList.FindIndex ((info) => {
					return info.groupNo == groupNo;
				});
				if (index >= 0) {
					this.autoAcceptList [index].AddInfo (new QuestRandomAutoAcceptInfo (triggerQuestNo, acceptQuestNo, groupNo));
				} else {
					QuestRandomAutoAcceptGroupInfo acceptGroupInfo = new QuestRandomAutoAcceptGroupInfo ();
					acceptGroupInfo.groupNo = groupNo;
					acceptGroupInfo.AddInfo (new QuestRandomAutoAcceptInfo (triggerQuestNo, acceptQuestNo, groupNo));
					this.autoAcceptList.Add (acceptGroupInfo);

				}
			}
		}
		return true;
	}
	public void dispose()
	{
		if(elements!=null)
		{
			for(int i=0; i<element_count; i++) {
				if(elements[i] != null) {
					elements[i] = null;
				}
			}
			elements = null;
			element_count = 0;
		}
	}

	/// <summary>
	/// Parses only the first value of the first matching record, and returns null when no record
	/// has that name.
	/// </summary>
	public int? GetIntValueTry(string const_name)
	{
		ConstElement result = this.Find (const_name);
		if (result != null) {
			return int.Parse (result.value [0]);
		}
		return null;
	}

	/// <summary>
	/// 指定された定数名の定数値を取得します。
	/// </summary>
	public T GetValue<T>(string const_name) where T : struct
	{
		return GetValue<T>(const_name, 0, default(T));
	}

	/// <summary>
	/// 指定された定数名の定数値を取得します。
	/// </summary>
	public T GetValue<T>(string const_name, T defaultValue) where T : struct
	{
		return GetValue<T>(const_name, 0, defaultValue);
	}

	/// <summary>
	/// 指定された定数名とインデックスの定数値を取得します。
	/// </summary>
	/// <param name="index">定数名に対応する値の配列要素番号</param>
	public T GetValue<T>(string const_name, byte index) where T : struct
	{
		return GetValue<T>(const_name, index, default(T));
	}

	/// <summary>
	/// 指定された定数名とインデックスの定数値を取得します。
	/// </summary>
	/// <param name="index">定数名に対応する値の配列要素番号</param>
	public T GetValue<T>(string const_name, byte index, T defaultValue) where T : struct
	{
		// Falls back to defaultValue only when the name is missing or the index is past the value
		// array; a conversion failure still throws.
		var result = GetValueTry<T>(const_name, index);
		return (result.HasValue)? result.Value : defaultValue;
	}

	/// <summary>
	/// Reads the first three values as x, y and z with invariant-culture parsing, so "1.5" works
	/// under any locale.
	/// </summary>
	public Vector3 GetValue (string const_name, Vector3 defaultValue)
	{
		ConstElement define = Find(const_name);
		if(define == null)
		{
			return defaultValue;
		}
		if( define.value.Length < 3)
		{
			return defaultValue;
		}
		Vector3 value = defaultValue;
		value.x = System.Convert.ToSingle( define.value[0], CultureInfo.InvariantCulture );
		value.y = System.Convert.ToSingle( define.value[1], CultureInfo.InvariantCulture );
		value.z = System.Convert.ToSingle( define.value[2], CultureInfo.InvariantCulture );
		return value;
	}

	/// <summary>
	/// 指定された定数名とインデックスの定数値を取得します。
	/// </summary>
	/// <param name="index">定数名に対応する値の配列要素番号</param>
	public T? GetValueTry<T>(string const_name, byte index = 0) where T : struct
	{
		ConstElement define = Find(const_name);
		if(define == null)
		{
			return null;
		}
		// With the fixed three-slot value array, index 3 or higher returns null.
		if(define.value.Length <= index)
		{
			return null;
		}
		string result = define.value[index];
		// Convert.ChangeType without a format provider parses with the current culture.
		return (T)System.Convert.ChangeType(result, typeof(T));
	}

	/// <summary>
	/// Returns the first record with this name, so later duplicates are never reached here;
	/// FindList returns all of them.
	/// </summary>
	public ConstElement Find(string const_name)
	{
		foreach(ConstElement element in elements)
		{
			if(element.const_name == const_name)
			{
				return element;
			}
		}
		return null;
	}

	public List<ConstElement> FindList(string const_name)
	{
		List<ConstElement> lst = new List<ConstElement> ();
		foreach (ConstElement element in elements) {
			if (element.const_name == const_name) {
				lst.Add (element);
			}
		}
		return lst;
	}



	#region AUTO ACCEPT QUEST

	// 特定のクエストが自動でランダムに受け取られるか判定
	public bool IsRandomAutoAcceptQuest(int quest_no)
	{
		if (this.autoAcceptList != null) {
			for (int i = 0; i < this.autoAcceptList.Count; i++) {
				if (this.autoAcceptList [i].infoS.Count > 0) {
					if (this.autoAcceptList [i].infoS [0].triggerQuestNo == quest_no) {
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// One trigger-to-accept pair read from a single auto-accept record.
	/// </summary>
	class QuestRandomAutoAcceptInfo
	{
		public int triggerQuestNo;
		public int acceptQuestNo;
		public int groupNo;

		public QuestRandomAutoAcceptInfo() {
			this.triggerQuestNo=0;
			this.acceptQuestNo=0;
			this.groupNo = 0;
		}

		public QuestRandomAutoAcceptInfo(int triggerQuestNo, int acceptQuestNo, int groupNo) {
			this.triggerQuestNo = triggerQuestNo;
			this.acceptQuestNo = acceptQuestNo;
			this.groupNo = groupNo;
		}
	}

	/// <summary>
	/// Collects the pairs that share one group number, in file order.
	/// </summary>
	class QuestRandomAutoAcceptGroupInfo
	{
		public int groupNo;
		public List<QuestRandomAutoAcceptInfo> infoS;

		public QuestRandomAutoAcceptGroupInfo() {
			this.groupNo=0;
			this.infoS = new List<QuestRandomAutoAcceptInfo> ();
		}

		public void AddInfo(QuestRandomAutoAcceptInfo info) {
			this.infoS.Add (info);
		}
	}
	#endregion


	public int GetEverydayLoginBonus(int day){
		foreach(ConstElement element in elements)
		{
			// The name is the shared prefix followed by the day number, so day 3 matches the
			// prefix plus "3"; a missing day yields 0.
			if(element.const_name == GameConstants.LOGIN_BONUS_CONST_NAME + day)
			{
				return int.Parse(element.value[0]);
			}
		}

		return 0;
	}
}
/// <summary>
/// One named constant; value always starts as three slots so the loader can fill them in place.
/// </summary>
public class ConstElement
{
	public string const_name;
	public string[] value;
	public ConstElement() {
		const_name = string.Empty;
		value = new string[3];
	}
}
