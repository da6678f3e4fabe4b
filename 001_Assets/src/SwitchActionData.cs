/*
 * Reads switch action records from a binary stream into a plain array and searches it linearly,
 * without the DataDicAbstract base. Create wraps the bytes in a ByteArrayInputStream.
 * create(InputStream) then disposes the current array, reads a header and a count, and seeks to
 * each element to read its fields in file order. Each SwitchActionElement pairs a switch condition
 * and its values with an action, an optional position and angle, and a clear condition.
 * GetSwitchArea turns the two switch values into a box ordered on every axis.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

using Avabel;

public class SwitchActionData : ICreate
{
	private SwitchActionElement[] m_elements = new SwitchActionElement[0];

	public SwitchActionElement[] elements{ get{ return m_elements; } }

	public SwitchActionData()
	{}

	public bool Create(byte[] bytes)
	{
		return create(bytes, bytes.Length);
	}

	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream ist=new ByteArrayInputStream(bytes, size) ;
	  	if(ist==null) return false ;
	  	bool bRet = create(ist) ;
	  	ist=null ;
	  	return bRet ;
	}

	public bool create(InputStream ist)
	{
		// dispose sets m_elements to null. If the count read next is zero or less, it stays null,
		// which is why the finders check for null.
		dispose() ;
		FileDataInputStream fdis = new FileDataInputStream(ist) ;
		short lastModified ;
		fdis.readHeader(out lastModified) ;
		int elementCount = fdis.readInt() ;
		if(elementCount > 0)  	m_elements = new SwitchActionElement[elementCount] ;
		for (int i = 0 ; i < elementCount ; ++i)
		{
			// Each element is read after seeking to its own offset, so records are located by
			// index rather than read back to back.
			fdis.seekElementAt(i) ;
			SwitchActionElement element = m_elements[i] = new SwitchActionElement() ;
			element.id = fdis.readInt() ;
			element.map_no = fdis.readInt() ;
			element.switch_condition = fdis.readByte() ;
			element.switch_value1 = fdis.readUtf8Len1() ;
			element.switch_value2 = fdis.readUtf8Len1() ;
			element.loop = fdis.readBool() ;
			// Text of the form "x,y,z" or "x,y,z,angle", parsed with invariant culture. With fewer
			// than three parts, action_position and angle stay null. A part that fails to parse
			// becomes 0.
			string action_position = fdis.readUtf8Len1() ;
			string[] SPAction_position = action_position.Split(new char[]{','});
			if(SPAction_position.Length >= 3)
			{
				float actionX = 0f;
				float actionY = 0f;
				float actionZ = 0f;
				float actionAngle = 0f;
				float.TryParse(SPAction_position[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out actionX);
				float.TryParse(SPAction_position[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out actionY);
				float.TryParse(SPAction_position[2], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out actionZ);
				element.action_position = new Vector3(actionX, actionY, actionZ);
				
				if(SPAction_position.Length >= 4)
				{
					float.TryParse(SPAction_position[3], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out actionAngle);
					element.angle = actionAngle;
				}
			}
			element.action_type = fdis.readByte() ;
			element.action_value = fdis.readUtf8Len1() ;
			element.clear_condition = fdis.readByte() ;
			element.clear_value = fdis.readInt () ;

			// 言語別
			if (StringTable.languageType != LanguageType.Japanese)
			{
				string actionValueText;
				// Tries the nine-digit padded key first, "SwitchActions000000042_1" for id 42,
				// then "SwitchActions42_1". If neither exists, the value from the file stays.
				if (StringTable.XlsDataDictionary.TryGetValue("SwitchActions" + string.Format("{0:000000000}", element.id) + "_1", out actionValueText)
					|| StringTable.XlsDataDictionary.TryGetValue("SwitchActions" + element.id + "_1", out actionValueText))
				{
					element.action_value = actionValueText;
				}
			}
		}
		return true ;
	}

	public SwitchActionElement Find(int id)
	{
		// Returns the first element with a matching id, or null when none match or nothing is
		// loaded.
		if (m_elements != null)
		{
			foreach (SwitchActionElement element in m_elements)
			{
				if (element == null) continue;
				if (element.id == id)
				{
					return element;
				}
			}
		}
		return null;
	}

	public SwitchActionElement[] FindInClearSwitchID(int id)
	{
		List<SwitchActionElement> listElem = new List<SwitchActionElement>();
		if (m_elements != null)
		{
			foreach (SwitchActionElement element in m_elements)
			{
				// Picks elements whose clear condition is kSwitch (1) and whose clear_value equals
				// the given id.
				if(element.clear_condition == (int)ClearCondition.kSwitch)
				{
					if(element.clear_value == id)
					{
						listElem.Add(element);
					}
				}
			}
		}
		return listElem.ToArray();
	}

	public SwitchActionElement[] FindInMapNo(int map_no)
	{
		List<SwitchActionElement> listElem = new List<SwitchActionElement>();
		if (m_elements != null)
		{
			foreach (SwitchActionElement element in m_elements)
			{
				if (element == null) continue;
				if (element.map_no == map_no)
				{
					listElem.Add(element);
				}
			}
		}
		return listElem.ToArray();
	}

	public void dispose()
	{
		if (m_elements != null)
		{
			// Empties each slot and then drops the array. Afterward, elements returns null until
			// the next successful create.
			for (int i = m_elements.Length - 1 ; i >= 0 ; --i)
			{
				if (m_elements[i] != null) m_elements[i] = null;
			}
			m_elements = null;
		}
	}

	public enum SwitchCondition : byte
	{
		kArea = 1,
		kTime,
		kKillMob,
	}
	// チェック条件種別
	public enum ClearCondition : byte
	{
		// スイッチ値チェック
		kSwitch = 1,
		// 時間チェック
		kTime,
	}

	// アクション種別
	public enum ActionType : byte
	{
		// モブ
		kMob = 1,
		// メッセージ
		kMessage,
		// エフェクト
		kEffect,
		// NPC
		kNPC,
		// SE
		kSE,
		// BGM
		kBGM,
	}
}

public class SwitchActionElement
{
	// チェック条件
	public int							id;
	public int							map_no;	// マップ情報取得用

	public byte							switch_condition;
	public string						switch_value1;
	public string						switch_value2;
	public bool  						loop;

	public Vector3?  					action_position;
	public float?  						angle;
	public byte							action_type;
	public string   					action_value;

	// チェック条件種別
	public byte							clear_condition;

	// クリア値
	public int   						clear_value;

	public SwitchActionElement()
	{}

	/// <summary>
	/// Both switch values are "x,y,z" strings. If the first has fewer than three parts, both
	/// outputs stay zero. Unlike create, float.Parse throws FormatException on malformed numbers.
	/// </summary>
	public void GetSwitchArea(out Vector3 left_bottom, out Vector3 right_top)
	{
		left_bottom = right_top = Vector3.zero;
		string[] LeftBottomPos = switch_value1.Split(new char[]{','});
		if(LeftBottomPos.Length < 3) return;

		left_bottom.x = float.Parse(LeftBottomPos[0], CultureInfo.InvariantCulture);
		left_bottom.y = float.Parse(LeftBottomPos[1], CultureInfo.InvariantCulture);
		left_bottom.z = float.Parse(LeftBottomPos[2], CultureInfo.InvariantCulture);

		string[] RightTopPos = switch_value2.Split(new char[]{','});
		// If the second string is short, left_bottom keeps its parsed values, right_top stays
		// zero, and no axes are swapped.
		if(RightTopPos.Length < 3) return;

		right_top.x = float.Parse(RightTopPos[0], CultureInfo.InvariantCulture);
		right_top.y = float.Parse(RightTopPos[1], CultureInfo.InvariantCulture);
		right_top.z = float.Parse(RightTopPos[2], CultureInfo.InvariantCulture);
		float temp = 0;
		// Each axis is swapped so that left_bottom holds the minimum. For example, "5,0,-2" and
		// "1,3,4" give left_bottom (1,0,-2) and right_top (5,3,4).
		if(left_bottom.x > right_top.x)
		{
			temp = left_bottom.x;
			left_bottom.x = right_top.x;
			right_top.x = temp;
		}
		if(left_bottom.y > right_top.y)
		{
			temp = left_bottom.y;
			left_bottom.y = right_top.y;
			right_top.y = temp;
		}
		if(left_bottom.z > right_top.z)
		{
			temp = left_bottom.z;
			left_bottom.z = right_top.z;
			right_top.z = temp;
		}
	}
}
