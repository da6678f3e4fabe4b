/*
 * Loads the furniture master table from a versioned binary stream into an array of
 * FurnitureElement records. When the language is not Japanese, it replaces each record's name and
 * description with localized strings. While loading, it groups element ids by grid texture path. A
 * caller later passes each loaded texture to SetGridFromTexture2D, which applies it to every
 * element in that group and then drops the group. grid_loading_count is only stored here, and
 * is_grid_load_finished reports when it is zero. Static placements and GetPlacementInfo supply the
 * placement filter entries with their UI labels.
 */
using UnityEngine;
using System.Collections.Generic;
using Avabel;

public class FurnitureData : ICreate {
	/// <summary>
	/// Set from outside through grid_loading_count; nothing in this class changes it, so
	/// is_grid_load_finished depends entirely on the caller.
	/// </summary>
	public int m_grid_loading_count;

	/// <summary>
	/// Each value is a single bit, so values can be combined and tested as flags.
	/// </summary>
	public enum TypeCategory : short {
		kCeilingPattern = 1,
		kSuspended = 2,
		kWallPattern = 4,
		kWallPedestal = 8,
		kTapestry = 16,
		kFloorPattern = 32,
		kCarpet = 64,
		kFloorPedestal = 128,
		kAccessory = 256,
		kDecoration = 512,
		kChair = 1024,
		kPillar = 2048
	}

	/// <summary>
	/// Bit flags; kAll sets every bit, so an AND test against it matches any non-zero category.
	/// </summary>
	public enum PlacementCategory : byte {
		kCeiling = 1,
		kWall = 2,
		kFloor = 4,
		kAll = 0xff
	}

	// ギルドルーム編集のウィンドウ種別（GuildRoomEdit.WindowFactory の番号）
	public enum UiWindow {
		MENU = 0,
		CEILING = 14,
		WALL = 15,
		CEILING_PLACEMENT = 17,
		WALL_PLACEMENT = 18
	}

	public class PlacementInfo {
		public PlacementCategory category;
		public string name;
	}

	/// <summary>
	/// Builds a new four-entry array and reads the labels from StringTable on every get, so callers
	/// never share entry objects between calls.
	/// </summary>
	public static PlacementInfo[] placements {
		get {
			return new PlacementInfo[] {
				new PlacementInfo {
					category = PlacementCategory.kAll,
					name = StringTable.GetStringTable(StringTable.TableData.GuildRoomUI34),
				},
				new PlacementInfo {
					category = PlacementCategory.kCeiling,
					name = StringTable.GetStringTable(StringTable.TableData.GuildRoomUI31),
				},
				new PlacementInfo {
					category = PlacementCategory.kWall,
					name = StringTable.GetStringTable(StringTable.TableData.GuildRoomUI32),
				},
				new PlacementInfo {
					category = PlacementCategory.kFloor,
					name = StringTable.GetStringTable(StringTable.TableData.GuildRoomUI33),
				}
			};
		}
	}

	/// <summary>
	/// Linear search over a freshly built placements array; returns null for a value with no entry,
	/// including a combined one such as kCeiling|kWall.
	/// </summary>
	public static PlacementInfo GetPlacementInfo(FurnitureData.PlacementCategory category) {
		foreach(var placement in placements) {
			if (placement.category == category) {
				return placement;
			}
		}
		return null;
	}

	public FurnitureElement[] m_elements = new FurnitureElement[0];
	/// <summary>
	/// Maps a grid texture path to the ids of elements that use it; create adds entries and
	/// SetGridFromTexture2D removes them.
	/// </summary>
	private CompactDictionary<string, List<int>> m_grid_paths = new CompactDictionary<string, List<int>> ();

	public FurnitureData() {}

	public FurnitureElement[] elements { get { return m_elements; } }

	public int grid_loading_count {
		set { m_grid_loading_count = value; }
		get { return m_grid_loading_count; }
	}

	public CompactDictionary<string, List<int>> grid_paths {
		get { return m_grid_paths; }
	}

	public bool is_grid_load_finished { 
		get { return m_grid_loading_count == 0; } 
	}

	public bool Create (byte[] bytes) {
		return create (bytes, bytes.Length);
	}

	public bool create (byte[] bytes, int size)
	{
		ByteArrayInputStream _is = new ByteArrayInputStream (bytes, size);
		if (_is == null) {
			return false;
		}
		bool result = create (_is);
		_is = null;
		return result;
	}

	public bool create (InputStream ist)
	{
		// dispose sets m_elements to null, so a count of zero or less leaves elements null;
		// m_grid_paths is not cleared here and keeps entries from an earlier load.
		dispose ();

		FileDataInputStream fis = new FileDataInputStream (ist);
		short version;
		fis.readHeader (out version);

		//データの件数を読み込む
		int max = fis.readInt ();
		//データを格納するための配列を生成する
		if (0 < max) {
			m_elements = new FurnitureElement[max];
		}

		// 読み込んだ件数分データを読み込む
		for (int i = 0; i < max; i++) {
			// The fields below are read in a fixed order, which must match the record layout.
			fis.seekElementAt(i);
			FurnitureElement element = m_elements [i] = new FurnitureElement ();
			element.id = fis.readInt ();
			element.name = fis.readUtf8Len1 ();
			element.placement_category = fis.readByte ();
			element.type_category = fis.readShort ();
			element.resource_path = fis.readUtf8Len1 ();
			var grid_texture_path = fis.readUtf8Len1 ();
			element.icon_name = fis.readUtf8Len1 ();
			element.sale_gp = fis.readInt ();
			element.preview_id = fis.readInt ();
			element.description = fis.readUtf8Len2 ();
			// Elements sharing a texture path are grouped under one key; for example, ids 10 and
			// 11 with the same path give one entry holding [10, 11]. An empty path adds nothing.
			if (!string.IsNullOrEmpty (grid_texture_path)) {
				if (m_grid_paths.ContainsKey (grid_texture_path)) {
					m_grid_paths [grid_texture_path].Add (element.id);
				} else {
					m_grid_paths.Add (grid_texture_path, new List<int> { element.id });
				}
			}
			// Version 0 records carry no collider data. Version 1 adds size and center y, and
			// version 2 adds center x and z plus the marker position, so older files leave those
			// fields as constructed.
			if (1 <= version) {
				element.collider_size = new Vector3 (fis.readFloat (), fis.readFloat (), fis.readFloat ());
				element.collider_center.y = fis.readFloat ();
			}
			if (2 <= version) {
				element.collider_center.x = fis.readFloat ();
				element.collider_center.z = fis.readFloat ();
				element.marker_position = new Vector3(fis.readFloat(), fis.readFloat(), fis.readFloat());
			}

			//多言語対応
			if (StringTable.languageType != LanguageType.Japanese)
			{
				// Tries the zero-padded key first, then the unpadded one; for id 42 that is
				// Furnitures000000042_1, then Furnitures42_1. The name changes only when one of
				// the keys exists.
				var cellname = "Furnitures" + string.Format("{0:000000000}",element.id) + "_1";
				string strname;
				if(StringTable.XlsDataDictionary.TryGetValue(cellname , out strname) 
					|| StringTable.XlsDataDictionary.TryGetValue("Furnitures" + element.id + "_1", out strname))
				{
					element.name = strname;
				}

				cellname = "Furnitures" + string.Format("{0:000000000}",element.id) + "_2";
				string strdesc;
				if(StringTable.XlsDataDictionary.TryGetValue(cellname, out strdesc) 
					|| StringTable.XlsDataDictionary.TryGetValue("Furnitures" + element.id + "_2", out strdesc))
				{
					element.description = strdesc;
				}
			}
		}
		return true;
	}

	public void dispose ()
	{
		if (m_elements != null) {
			for (int i = m_elements.Length - 1; 0 <= i; i--) {
				if (m_elements [i] != null) {
					m_elements [i] = null;
				}
			}
			m_elements = null;
		}
	}

	/// <summary>
	/// Linear scan that returns the first element with the id, or null when none matches or nothing
	/// is loaded.
	/// </summary>
	public FurnitureElement Find (int id)
	{
		if (m_elements != null) {
			foreach (var element in m_elements) {
				if (element.id == id) {
					return element;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Applies the texture to each element grouped under the path, skipping ids that Find cannot
	/// resolve, then removes the path so a repeated call for it does nothing.
	/// </summary>
	public void SetGridFromTexture2D (string path, Texture2D texture) {
		if( m_grid_paths.ContainsKey (path) ) {
			foreach (var id in m_grid_paths[path]) {
				var element = Find (id);
				if (element != null) {
					element.SetGridFromTexture2D (texture);
				}
			}
			m_grid_paths.Remove (path);
		}
	}
}
