/*
 * Loads portal records from a versioned binary stream into an array and answers lookups by
 * destination, portal id or source field. Fields added in later data versions are read only when
 * the header version reaches them. Display names are localized and display start and end times are
 * parsed from text. create calls dispose first, so each load replaces the previous data, and every
 * lookup loops only up to element_count.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FieldPortalData : Avabel.ICreate
{
	public Int32					element_count;
	public FieldPortalElement[]	elements;

	private readonly string ENTRANCE_PORTAL_NAME = "pe_portal_entrance";
	private readonly string FIELD_PORTAL_NAME    = "pe_portal_field";
	
	public FieldPortalData()
	{
		element_count = 0;
		elements      = null;
	}

	#region カスタム作成
	public bool Create( byte[] bytes )
	{
		// Uses the whole byte array as the input size.
		return create( bytes, bytes.Length );
	}

	public bool create( byte[] bytes, int size )
	{
		ByteArrayInputStream ist = new ByteArrayInputStream( bytes, size );
		if( null == ist ) return false;
		bool result = create( ist );
		ist = null;
		return result;
	}

	public bool create( InputStream ist )
	{
		// Clears earlier data first so that element_count and elements describe only this load.
		dispose();
		FileDataInputStream dis = new FileDataInputStream( ist );

		short version;
		dis.readHeader( out version );

		//件数を取得
		element_count = dis.readInt();
		// With a count of zero or less, elements stays null and the loop below does not run, so
		// the lookups return null or an empty list.
		if( element_count > 0 ) {
			elements = new FieldPortalElement[element_count];
		}
		//データを読み込む
		for( int i=0; i<element_count; i++ ) {
			// Positions the stream for record i, then reads its fields in this fixed order.
			dis.seekElementAt( i );
			FieldPortalElement element = elements[i] = new FieldPortalElement();
			
			element.field_no				= dis.readInt();
			element.effect_file_name		= dis.readUtf8Len1();
			element.position.x				= dis.readFloat();
			element.position.y				= dis.readFloat();
			element.position.z				= dis.readFloat();
			element.to_field_no				= dis.readInt();
			// The spawn number is stored as a single byte and widened into the Int32 field.
			element.to_spwan_no				= dis.readByte();
			// Each version adds fields; data with a lower version leaves them at the defaults set
			// in the FieldPortalElement constructor.
			if( version >= 1 ) {
				element.collided_dist = dis.readFloat();
			}
			if( version >= 2 ) {
				element.unlock_quest_id1 = dis.readInt();
				element.unlock_quest_id2 = dis.readInt();
			}
			if( version >= 3 ) {
				element.no_release_effect_file_name = dis.readUtf8Len1();
			}
			if( version >= 4 ) {
				element.portal_id = dis.readInt();
			}
			if( version >= 5 ) {
				element.to_position.x = dis.readFloat();
				element.to_position.y = dis.readFloat();
				element.to_position.z = dis.readFloat();
				element.to_angle	  = dis.readFloat ();
			}
			if( version >= 6 ) {
				element.disp_name = dis.readUtf8Len1();
				string dispName;
				// 日本語以外の場合は言語対応の文章をセットする
				var currentLang = StringTable.languageType;
				// The key uses portal_id, so portal 7 looks up "FieldPortals7_1". This is why
				// portal_id, read from version 4, has to be read before this point.
				if( currentLang != LanguageType.Japanese && StringTable.XlsDataDictionary.TryGetValue( "FieldPortals"+element.portal_id+"_1", out dispName ) ) {
					element.disp_name = dispName;
				}
			}
			if( version >= 7 ) {
				element.disp_name_tall = dis.readFloat();
			}
			if( version >= 8 ) {
				element.return_home = dis.readByte();
			}
			if( version >= 9 ) {
				element.is_minimap_enable = dis.readByte() == 1 ? true : false;
			}
			if ( version >= 10 ) {
				// The start date is split on '/', and missing or empty parts become 1. An empty
				// string therefore gives year 1, month 1, day 1, which is zero Ticks. Non-numeric
				// parts make int.Parse throw.
				string data = dis.readUtf8Len1();
				string[] dispDates = data.Split( '/' );
				int dispSDateYear		= (dispDates.Length > 0 && dispDates[0] != string.Empty) ? int.Parse( dispDates[0] ) : 1;
				int dispSDateMonth		= (dispDates.Length > 1 && dispDates[1] != string.Empty) ? int.Parse( dispDates[1] ) : 1;
				int dispSDateDay 		= (dispDates.Length > 2 && dispDates[2] != string.Empty) ? int.Parse( dispDates[2] ) : 1;
				data = dis.readUtf8Len1();
				int dispSDateHour		= 0;
				int dispSDateMinute		= 0;
				// An empty time string leaves hour and minute at 0; otherwise they are split on
				// ':' with the same defaulting.
				if ( data != string.Empty ) {
					string[] dispTimes		= data.Split( ':' );
					dispSDateHour			= (dispTimes.Length > 0 && dispTimes[0] != string.Empty) ? int.Parse( dispTimes[0] ) : 0;
					dispSDateMinute 		= (dispTimes.Length > 1 && dispTimes[1] != string.Empty) ? int.Parse( dispTimes[1] ) : 0;
				}
				element.dispStartDate = new DateTime( dispSDateYear, dispSDateMonth, dispSDateDay, dispSDateHour, dispSDateMinute, 0 );
				data = dis.readUtf8Len1();
				dispDates = data.Split( '/' );
				// The end date defaults to year 9999 when its year part is empty, so an empty end
				// date still has nonzero Ticks.
				int dispEDateYear		= (dispDates.Length > 0 && dispDates[0] != string.Empty) ? int.Parse( dispDates[0] ) : 9999;
				int dispEDateMonth		= (dispDates.Length > 1 && dispDates[1] != string.Empty) ? int.Parse( dispDates[1] ) : 1;
				int dispEDateDay 		= (dispDates.Length > 2 && dispDates[2] != string.Empty) ? int.Parse( dispDates[2] ) : 1;
				data = dis.readUtf8Len1();
				int dispEDateHour		= 0;
				int dispEDateMinute		= 0;
				if ( data != string.Empty ) {
					string[] dispTimes		= data.Split( ':' );
					dispEDateHour			= (dispTimes.Length > 0 && dispTimes[0] != string.Empty) ? int.Parse( dispTimes[0] ) : 0;
					dispEDateMinute 		= (dispTimes.Length > 1 && dispTimes[1] != string.Empty) ? int.Parse( dispTimes[1] ) : 0;
				}
				// Seconds are always 0 for both start and end.
				element.dispEndDate = new DateTime( dispEDateYear, dispEDateMonth, dispEDateDay, dispEDateHour, dispEDateMinute, 0 );
			}
			if( version >= 11 ) {
				element.permitLangCSV = dis.readUtf8Len1();
			}
		}
		return true;
	}

	public void dispose()
	{
		// Does nothing when no array is loaded; otherwise it drops every entry and resets the
		// count to 0.
		if( elements != null ) {
			for( int i = 0; i < element_count; i++ ) {
				if( elements[i] != null ) {
					elements[i] = null;
				}
			}
			elements    = null;
			element_count = 0;
		}
	}

	/// <summary>
	/// Returns the first portal in array order that matches both the destination field and the
	/// spawn number, or null.
	/// </summary>
	public FieldPortalElement FindFromDestination( Int32 to_field_no, Int32 to_spawn_no )
	{
		for( int i = 0; i < element_count; ++i ) {
			FieldPortalElement ele = elements[i];
			if( ele.to_field_no == to_field_no && ele.to_spwan_no == to_spawn_no ) {
				return ele;
			}
		}
		return null;
	}
	public FieldPortalElement FindFromPortalId( Int32 portal_id )
	{
		for( int i = 0; i < element_count; ++i ) {
			FieldPortalElement ele = elements[i];
			if( ele.portal_id == portal_id ) {
				return ele;
			}
		}
		return null;
	}
	
	/// <summary>
	/// フィールドIDのリスト
	/// </summary>
	public List<FieldPortalElement> FindFieldIDList( Int32 fieldNo )
	{
		List<FieldPortalElement> out_List = new List<FieldPortalElement>();
		for( int i = 0; i < element_count; ++i ) {
			if( elements[i].field_no == fieldNo )
			{
				out_List.Add( elements[i] );
			}
		}
		return out_List;
	}
	/// <summary>
	/// Collects both the normal and the no-release effect names. It leaves out empty names and the
	/// two shared portal effects, and keeps each name once in first-seen order.
	/// </summary>
	public String[] GetEffectNameArray() {
		List<String> stringList = new List<string>();
		foreach( var element in elements ) {
			if( element.effect_file_name != string.Empty &&
				element.effect_file_name != ENTRANCE_PORTAL_NAME &&
				element.effect_file_name != FIELD_PORTAL_NAME &&
				!stringList.Contains( element.effect_file_name ) ) {
				stringList.Add( element.effect_file_name );
			}
			if( element.no_release_effect_file_name != string.Empty &&
				element.no_release_effect_file_name != ENTRANCE_PORTAL_NAME &&
				element.no_release_effect_file_name != FIELD_PORTAL_NAME &&
				!stringList.Contains( element.no_release_effect_file_name ) ) {
				stringList.Add( element.no_release_effect_file_name );
			}
		}
		return stringList.ToArray();
	}
	#endregion
}


// Elementクラスを作成
public class FieldPortalElement
{// 各データ用クラス
	// フィールドID
	public Int32 field_no;
	// 効果ファイル名
	public String effect_file_name;
	// ポジション
	public Vector3 position;
	// 到着先ID
	public Int32 to_field_no;
	// リスポーンID
	public Int32 to_spwan_no;
	// 侵入可能範囲
	public float collided_dist;
	// 開放条件クエストID
	public Int32 unlock_quest_id1;
	public Int32 unlock_quest_id2;
	// 非解放時に表示する効果ファイル名
	public String no_release_effect_file_name;
	// 飛ぶ角度（角度指定時）
	public float to_angle;
	// 移動先ポジション
	public Vector3 to_position;
	// ポータルID
	public Int32 portal_id;
	// ポータル名
	public String disp_name;
	// ポータル名の高さ
	public float disp_name_tall;
	// 0 : no_retuen
	// 1 : return
	// 2 : common_return (到着先フィールドではcommon_selectは使用不可)
	// 3 : common_select
	// 4 : none
	public byte		return_home;
	/// <summary>
	/// These defaults also apply to data older than version 9.
	/// </summary>
	public bool		is_minimap_enable;
	// 非表示になる
	public bool		isDispTimeLimit {
		get {
			// The limit is active only when both dates have nonzero Ticks. An empty start date
			// parses to zero Ticks, so it turns the limit off even when an end date is set.
			return ( dispStartDate.Ticks > 0 && dispEndDate.Ticks > 0 );
		}
	}
	public DateTime dispStartDate;
	public DateTime dispEndDate;
	public String	permitLangCSV;
	public bool		isPermitLocale {
		get {
			// Passes the comma-separated language list to CommonUtilBase.CheckPermitLocale.
			return CommonUtilBase.CheckPermitLocale( permitLangCSV );
		}
	}

	/// <summary>
	/// Strings start empty rather than null and minimap display starts enabled, so fields missing
	/// from older data versions keep these values.
	/// </summary>
	public FieldPortalElement() {
		field_no				= 0;
		effect_file_name		= string.Empty;
		position				= Vector3.zero;
		to_field_no				= 0;
		to_spwan_no				= 0;
		collided_dist			= 0;
		unlock_quest_id1		= 0;
		unlock_quest_id2		= 0;
		no_release_effect_file_name = string.Empty;
		to_angle				= 0;
		to_position				= Vector3.zero;
		portal_id				= 0;
		disp_name				= string.Empty;
		disp_name_tall			= 0;
		return_home				= 0;
		is_minimap_enable		= true;
		dispStartDate			= new DateTime();
		dispEndDate				= new DateTime();
		permitLangCSV           = string.Empty;
	}
}
