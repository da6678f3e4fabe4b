/*
 * Holds field object placements read from a binary master and answers which objects should appear
 * on a map at a given time. Create resets the table and reads a version header and a row count. It
 * then parses each row into a FieldObjectElement with a position, a yaw rotation, optional start
 * and end times, a quest condition and a language permission. FindAll and GetResourcePaths both
 * filter rows through CheckEnable, then either split them by start time or gather distinct
 * resource paths.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// フィールドオブジェクト.
/// </summary>
public class FieldObjectData : Avabel.ICreate
{
	/// <summary>
	/// 配置するフィールドオブジェクト情報.
	/// </summary>
	public class PlacementData
	{
		public FieldObjectElement[] placement_elements;
		public FieldObjectElement[] might_elements;
		public int[] quest_ids;
	}

	private FieldObjectElement[] m_elements = new FieldObjectElement[0];



	public FieldObjectData()
	{
	}

	#region カスタム作成

	public bool Create( byte[] bytes )
	{
		return Create( bytes, bytes.Length );
	}

	public bool Create( byte[] bytes, int size )
	{
		ByteArrayInputStream ist = new ByteArrayInputStream( bytes, size );
		if( null == ist ) return false;
		bool result = Create( ist );
		ist = null;
		return result;
	}

	public bool Create( InputStream ist )
	{
		// The table is reset first, and the array is only replaced when the count is positive. An
		// input with zero rows therefore leaves an empty table, not the previous rows.
		Dispose();
		FileDataInputStream dis = new FileDataInputStream( ist );

		short version;
		dis.readHeader( out version );

		// 件数を取得
		int element_count = dis.readInt();
		if( element_count > 0 )
		{
			m_elements = new FieldObjectElement[ element_count ];
		}

		// データを読み込む
		for( int i = 0; i < element_count; i++ )
		{
			dis.seekElementAt( i );
			FieldObjectElement element = m_elements[ i ] = new FieldObjectElement();

			element.id = dis.readInt();
			element.map_no = dis.readInt();

			element.position = new Vector3(
					dis.readFloat(),
					dis.readFloat(),
					dis.readFloat()
				);

			// Only one float is stored for rotation, a yaw in degrees about the world up axis,
			// since Quaternion.AngleAxis takes degrees.
			element.rotation = Quaternion.AngleAxis(
					dis.readFloat(),
					Vector3.up
				);

			element.resource_path = dis.readUtf8Len1();
			element.icon_name = dis.readUtf8Len1();

			// 開始日時
			string date = dis.readUtf8Len1();
			// An empty or unparseable date string yields null, which the element's time checks
			// treat as no bound on that side. The DateTime.Now seed is never stored, because
			// TryParse overwrites it.
			DateTime tmp_time = DateTime.Now;
			if( false == string.IsNullOrEmpty( date ) )
			{
				if( DateTime.TryParse( date, out tmp_time ) )
				{
					element.start_date_time = tmp_time;
				}
				else
				{
					element.start_date_time = null;
				}
			}
			else
			{
				element.start_date_time = null;
			}

			// 終了日時
			date = dis.readUtf8Len1();
			if( false == string.IsNullOrEmpty( date ) )
			{
				if( DateTime.TryParse( date, out tmp_time ) )
				{
					element.end_date_time = tmp_time;
				}
				else
				{
					element.end_date_time = null;
				}
			}
			else
			{
				element.end_date_time = null;
			}

			// クエストID
			element.quest_id = dis.readInt();

			// クエスト状態
			element.quest_state = dis.readByte();

			string permitLang = string.Empty;
			// Version 0 rows carry no language string, so an empty string is passed to
			// PermitLanguage instead.
			if( version >= 1 ) permitLang = dis.readUtf8Len1();
			element.permitLanguage = new PermitLanguage( permitLang );
		}

		return true;
	}

	public void Dispose()
	{
		m_elements = new FieldObjectElement[0];
	}

	/// <summary>
	/// 配置するフィールドオブジェクト情報を取得する.
	/// </summary>
	public PlacementData FindAll( int map_no, DateTime now_time )
	{
		// Enabled rows whose start time has passed, or that have no start, go to
		// placement_elements, and rows not yet started go to might_elements. quest_ids gathers
		// each non-zero quest id once, in first-seen order: rows with ids 5, 0, 5, 7 give [5, 7].
		var placement_elements = new List<FieldObjectElement>();
		var might_elements = new List<FieldObjectElement>();
		var quest_ids = new List<int>();

		foreach( var element in m_elements )
		{
			if( false == this.CheckEnable( element, map_no, ref now_time ) )
			{
				continue;
			}

			if( true == element.IsPastStartTime( now_time ) )
			{
				placement_elements.Add( element );
			}
			else
			{
				might_elements.Add( element );
			}

			int quest_id = element.quest_id;
			if( 0 != quest_id )
			{
				// Quest id 0 means no quest condition and is skipped. The search keeps duplicates
				// out of the list.
				int index = quest_ids.FindLastIndex( ( int id ) => { return ( id == quest_id ); } );
				if( 0 > index )
				{
					quest_ids.Add( quest_id );
				}
			}
		}

		PlacementData data = new PlacementData() {
				placement_elements = placement_elements.ToArray(),
				might_elements = might_elements.ToArray(),
				quest_ids = quest_ids.ToArray(),
			};

		return data;
	}

	/// <summary>
	/// 表示するフィールドオブジェクトのリソースパスリストを取得する.
	/// </summary>
	public string[] GetResourcePaths( int map_no, DateTime now_time )
	{
		var resource_paths = new List<string>();

		foreach( var element in m_elements )
		{
			if( false == this.CheckEnable( element, map_no, ref now_time ) )
			{
				continue;
			}

			string resource_path = element.resource_path;
			// Contains is a linear scan, so each path is kept once, in first-seen order.
			if( false == resource_paths.Contains( resource_path ) )
			{	// 重複リソース避け
				resource_paths.Add( resource_path );
			}
		}
		return resource_paths.ToArray();
	}

	/// <summary>
	/// 配置できるかどうか調べる.
	/// </summary>
	private bool CheckEnable( FieldObjectElement element, int mapNo, ref DateTime nowTime )
	{
		// A row passes only if it is on the requested map, its end time has not passed and its
		// language permission allows it. Start time is not checked here, which lets FindAll put
		// rows that have not started yet into might_elements.
		if( element.map_no != mapNo )
		{	// マップ違い.
			return false;
		}

		if( element.IsPastEndTime( nowTime ) )
		{	// 配置期間外.
			return false;
		}
		
		if( !element.permitLanguage.IsPermitLanguage )
		{	// 言語非対応.
			return false;
		}

		return true;
	}

	#endregion
}




/// <summary>
/// エレメントクラス.
/// </summary>
public class FieldObjectElement
{
	/// <summary>
	/// The values match the quest_state byte stored in each row: 0 for not cleared, 1 for cleared.
	/// </summary>
	public enum QuestState : byte
	{
		/// <summary>
		/// 条件を満たしていない.
		/// </summary>
		kNotClear,

		/// <summary>
		/// 条件を満たしている.
		/// </summary>
		kCleared,
	}

	public int id;
	public int map_no;
	public Vector3 position;
	public Quaternion rotation;
	public string resource_path;
	public string icon_name;
	/// <summary>
	/// 配置開始日時.
	/// </summary>
	public DateTime? start_date_time;
	/// <summary>
	/// 配置終了日時.
	/// </summary>
	public DateTime? end_date_time;
	/// <summary>
	/// ClaerするクエストID.
	/// </summary>
	public int quest_id;
	/// <summary>
	/// クエストクリアステータス.
	/// </summary>
	public byte quest_state;
	/// <summary>
	/// 表示制限.
	/// </summary>
	public PermitLanguage permitLanguage { get; set; }

	/// <summary>
	/// 配置開始期間にあるか.
	/// </summary>
	public bool IsPastStartTime( DateTime now_time )
	{
		// A null start means the row counts as already started, and a start equal to now also
		// counts as started.
		if( this.start_date_time.HasValue )
		{
			if( this.start_date_time.Value > now_time )
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// 配置終了期間にあるか.
	/// </summary>
	public bool IsPastEndTime( DateTime now_time )
	{
		// A row is past its end only when now is strictly later than the end, and a null end never
		// expires. For example, end 12:00 and now 12:00 gives false.
		if( this.end_date_time.HasValue )
		{
			if( this.end_date_time.Value < now_time )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 時間の条件を満たしているか.
	/// </summary>
	public bool IsCelarTimeCondition( DateTime now_time )
	{
		// 開始時刻
		if( this.start_date_time.HasValue )
		{
			// Applies the same start rule as IsPastStartTime together with the end check, so a row
			// is live only from its start through its end, inclusive.
			if( this.start_date_time.Value > now_time )
			{
				return false;
			}
		}

		if( this.IsPastEndTime( now_time ) )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// クエストクリア状態の条件を満たしているかどうか.
	/// </summary>
	public bool? IsClearQuestStateCondition( int quest_id, bool is_cleard )
	{
		// Gives a three-way result: true when the row has no quest condition, the state comparison
		// when quest_id is the row's quest, and null when the row depends on some other quest. For
		// a row with quest 7 and state kCleared, (7, true) gives true, (7, false) gives false and
		// (8, any) gives null.
		if( 0 == this.quest_id )
		{	// 指定なし
			return true;
		}

		if( this.quest_id == quest_id )
		{	// 指定クエストに合致
			byte state = ( is_cleard ) ? (byte)QuestState.kCleared : (byte)QuestState.kNotClear;
			return ( this.quest_state == state );
		}

		return null;
	}
}
