/*
 * Keeps a client-side copy of WvW occupation data. UpdateInfo must run as a coroutine before any
 * lookup. It fetches the area list, sorts it by field_no, and then fetches field and object
 * statuses into dictionaries. Each call clears the old data before refilling it. GetWvWField joins
 * the three sources for one list index. FieldNoToIndex and GetBattleWvWField work by field_no.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 占拠情報
/// </summary>
public class WvWOccupationControler
{
	/// <summary> WvW占拠エリア情報 </summary>
	public class WvWField
	{
		/// <summary>
		/// Each property stays null when no matching entry exists.
		/// </summary>
		public WvWFieldInfo? FieldInfo { get; set; }
		public WvWAreaInfo? AreaInfo { get; set; }
		public WvWFieldOBj? ObjInfo { get; set; }
	}

	/// <summary> WvW占拠エリア情報リスト</summary>
	private List<WvWAreaInfo> m_AreaInfos = new List<WvWAreaInfo>();

	/// <summary> WvW占拠エリアステータス保持情報 </summary>
	private CompactDictionary<int, WvWFieldInfo> m_FieldInfos = new CompactDictionary<int, WvWFieldInfo>();

	/// <summary> 砦、柱のステータス保持情報 </summary>
	private CompactDictionary<int, WvWFieldOBj> m_ObjInfos = new CompactDictionary<int, WvWFieldOBj>();

	// ===========================================================

	/// <summary> WvW占拠エリア情報リスト</summary>
	public List<WvWAreaInfo> AreaInfos { get { return m_AreaInfos; } }

	/// <summary>
	/// すべてのエリア情報のカウント
	/// </summary>
	public int AreaInfoCount { get { return m_AreaInfos.Count; } }

	/// <summary>
	/// 情報を更新
	/// </summary>
	public IEnumerator UpdateInfo()
	{
		yield return CommonApi.WvWGetAreaInfo((WvWAreaInfo[] dst) =>
		{
			// The list is cleared before the null check, so a null response leaves it empty.
			m_AreaInfos.Clear();

			if (dst != null)
			{
				foreach (var val in dst)
				{
					m_AreaInfos.Add(val);
				}

				// field_no順にソート
				m_AreaInfos.Sort((WvWAreaInfo info1, WvWAreaInfo info2) =>
				{
					// Sorts in ascending order by field_no: for field 3 against field 1 the result
					// is 2, so field 3 comes after field 1.
					return (info1.field_no - info2.field_no);
				});
			}
		});

		yield return CommonApi.WvWGetFieldInfo((WvWFieldInfo[] fieldInfo, WvWFieldOBj[] objInfo) =>
		{
			m_FieldInfos.Clear();

			if (fieldInfo != null)
			{
				foreach (var val in fieldInfo)
				{
					// Keyed by field_no so GetWvWField can reach it from an area entry.
					m_FieldInfos.Add(val.field_no, val);
				}
			}

			m_ObjInfos.Clear();

			if (objInfo != null)
			{
				foreach (var val in objInfo)
				{
					// Keyed by object id, which GetWvWField matches against the obelisk found for
					// a field.
					m_ObjInfos.Add(val.id, val);
				}
			}
		});
	}

	/// <summary>
	/// WvWFieldを取得
	/// </summary>
	/// <param name="index">指定WvWAreaInfoリスト要素番号</param>
	/// <returns>取得結果</returns>
	public WvWField GetWvWField(int index)
	{
		// An index outside the area list returns null rather than throwing.
		if (index < 0 || index >= m_AreaInfos.Count)
		{
			return null;
		}

		var wvwField = new WvWField();

		wvwField.AreaInfo = m_AreaInfos[index];

		if (m_FieldInfos.ContainsKey(wvwField.AreaInfo.Value.field_no))
		{
			wvwField.FieldInfo = m_FieldInfos[wvwField.AreaInfo.Value.field_no];
		}

		// The field's obelisk from global object data links field_no to an entry in m_ObjInfos.
		var wvwObject = GlobalResources.instance.wvwObjectData.FindObeliskByFieldID(wvwField.AreaInfo.Value.field_no);
		if (wvwObject != null && m_ObjInfos.ContainsKey(wvwObject.id))
		{
			wvwField.ObjInfo = m_ObjInfos[wvwObject.id];
		}

		return wvwField;
	}

	/// <summary>
	/// 人数がpcNum以上いるエリア番号取得
	/// </summary>
	/// <param name="pcNum">指定PC人数</param>
	/// <returns>人数がpcNum以上いるエリア番号リスト</returns>
	public List<int> GetBattleWvWField(int pcNum)
	{
		List<int> wvwFields = new List<int>();

		// エリアの番号を調べてからWvWFieldのリストに追加
		foreach (var val in m_FieldInfos.GetEnumerable())
		{
			// 占拠エリア毎の人数合計算出
			var sum = 0;
			// Adds up every force's count. For example, {3,4,2} gives 9, which passes a pcNum of 8
			// or 9.
			foreach (var num in val.Value.force_pc_num)
			{
				sum += num;
			}

			// 人数がpcNum以上ならリストに追加
			if (sum >= pcNum)
			{
				// The list holds field_no values, not list indexes. FieldNoToIndex converts them.
				wvwFields.Add(val.Value.field_no);
			}
		}

		return wvwFields;
	}

	/// <summary>
	/// field_noからWvWAreaInfoのインデックスを取得
	/// </summary>
	/// <param name="fieldNo">field_no</param>
	/// <returns>WvWAreaInfoのインデックス(取得失敗の場合-1)</returns>
	public int FieldNoToIndex(int fieldNo)
	{
		// FindIndex returns -1 when no area has this field_no.
		return m_AreaInfos.FindIndex(info => info.field_no == fieldNo);
	}
}
