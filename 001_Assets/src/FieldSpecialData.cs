/*
 * Loads special field points, such as boss room start positions, from a binary master into a list,
 * and looks them up by type with optional field or height map filters. FieldSpecialInfo also
 * exposes static entries for lobby and reception fields. These start with preset field ids, and
 * Create overwrites each one when a row carries the matching type_name. Code that reads the
 * statics before the master is loaded sees the presets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public struct FieldSpecialInfo
{
	/// <summary>
	/// These preset field ids are used until a loaded row replaces them. Only fieldId is set; the
	/// other members keep their default values.
	/// </summary>
	public static FieldSpecialInfo SystemFieldLoby = new FieldSpecialInfo() { fieldId = 10001 };
	public static FieldSpecialInfo SystemFieldLobyB = new FieldSpecialInfo() { fieldId = 10002 };
	public static FieldSpecialInfo SystemFieldLobyC = new FieldSpecialInfo() { fieldId = 10003 };
	public static FieldSpecialInfo SystemFieldPvpReception = new FieldSpecialInfo() { fieldId = 10004 };
	public static FieldSpecialInfo SystemFieldSiegeReception = new FieldSpecialInfo() { fieldId = 10005 };
    public static FieldSpecialInfo SystemFieldQueDunReception = new FieldSpecialInfo() { fieldId = 10001 };

    public enum FieldSpecialType
    {
        FIELDSPECIAL_BOSSROOM_POS_FROM      = 8,	// ボス部屋のプレイヤー初期位置
		CHALLE_DUN_REWARD_BOX_CENTER_POS	= 13,	// チャレンジダンジョンの報酬ボックス開く際の状態
    };

    public FieldSpecialType         type;
    public string                   type_name;
    public int                      fieldId;
    public byte                     entransId;
    public string                   hightMapPath;
    public Vector3                  pos;
}

public class FieldSpecials : List<FieldSpecialInfo>, Avabel.ICreate
{
	public Boolean Create( Byte[] bin ) {
		ByteArrayInputStream ist = new ByteArrayInputStream( bin, bin.Length );
        FileDataInputStream dis = new FileDataInputStream( ist );

		Int16 version;
        dis.readHeader( out version );

        //件数を取得
        var element_count = dis.readInt();

		//データを読み込む
		for( var i=0; i<element_count; i++ ) {
			dis.seekElementAt( i );

			FieldSpecialInfo element = new FieldSpecialInfo();
			// type_name defaults to empty, so rows from files before version 3 match none of the
			// static names below.
			element.type_name = string.Empty;
            element.type         = (FieldSpecialInfo.FieldSpecialType)dis.readInt();    // type
			element.fieldId      = dis.readInt();   // field_id
			element.entransId    = dis.readByte();  // entrance_id
			element.hightMapPath = dis.readUtf8Len1();  // high_map_path
			element.pos          = new Vector3( dis.readFloat(), dis.readFloat(), dis.readFloat() );
			// From version 3, each row has an extra float after the position, which is read and
			// discarded to keep the stream aligned, followed by the type name.
			if (version >= 3) {
				var dummy = dis.readFloat();
				element.type_name = dis.readUtf8Len1();
			}
			// Create does not clear the list, so rows are appended to whatever it already holds.
			// Each static takes the most recently loaded row with its name.
			base.Add( element );
			if (element.type_name == "SystemFieldLoby") {
				FieldSpecialInfo.SystemFieldLoby = element;
			}
			if (element.type_name == "SystemFieldLobyB") {
				FieldSpecialInfo.SystemFieldLobyB = element;
			}
			if (element.type_name == "SystemFieldLobyC") {
				FieldSpecialInfo.SystemFieldLobyC = element;
			}
			if (element.type_name == "SystemFieldPvpReception") {
				FieldSpecialInfo.SystemFieldPvpReception = element;
			}
			if (element.type_name == "SystemFieldSiegeReception") {
				FieldSpecialInfo.SystemFieldSiegeReception = element;
			}
            if( element.type_name == "SystemFieldQueDunReception" ) {
                FieldSpecialInfo.SystemFieldQueDunReception = element;
            }
		}

		return true;
	}

	public static FieldSpecialInfo? Find( List<FieldSpecialInfo> data, FieldSpecialInfo.FieldSpecialType fieldspecial_type, Int32 field_no, string heightmap_path )
	{
		// An empty path, or one whose first char is NUL, is treated as no path, so it cannot match
		// rows whose hightMapPath is empty.
		if( heightmap_path != null && ( heightmap_path.Length == 0 || heightmap_path[0] == 0 ) ) { heightmap_path = null; }
		for( var i = 0 ; i < data.Count ; i++ ) {
			var info = data[i];

			if( info.type != fieldspecial_type ) continue;

			// A field_no of 0 turns off the field match. The first row of the type that matches
			// either the field or the path wins: for field 5 and path a, a row with field 9 and
			// path a listed before a row with field 5 is the one returned.
			if( field_no != 0 && info.fieldId == field_no ) {
				return info;
			}
			if( heightmap_path != null && heightmap_path == info.hightMapPath ) {
				return info;
			}
		}
		return null;
	}
	/// <summary>
	/// Returns the first row of the given type regardless of field, or null.
	/// </summary>
	public static FieldSpecialInfo? Find( List<FieldSpecialInfo> data, FieldSpecialInfo.FieldSpecialType fieldspecial_type ) {
		for( var i = 0; i < data.Count; i++ ) {
			if( data[i].type == fieldspecial_type ) {
				return data[i];
			}
		}
		return null;
	}
	/// <summary>
	/// Unlike the four-argument overload, this one compares a field_no of 0 like any other value.
	/// </summary>
	public static FieldSpecialInfo? Find( List<FieldSpecialInfo> data, FieldSpecialInfo.FieldSpecialType fieldspecial_type, Int32 field_no ) {
		for( var i = 0; i < data.Count; i++ ) {
			if( data[i].type != fieldspecial_type ) continue;

			if( data[i].fieldId == field_no ) {
				return data[i];
			}
		}
		return null;
	}
}
