/*
 * Holds one furniture definition and derives placement facts from it by testing type_category and
 * placement_category against FurnitureData flag bits. SetGridFromTexture2D fills the occupancy
 * grid; until then grid_width and grid_height report 0.
 */
using UnityEngine;

public class FurnitureElement {
	public int id;
	public string name;
	public byte placement_category;
	public short type_category;
	public string resource_path;
	public string icon_name;
	public int sale_gp;
	public int preview_id;
	public string description;
	public bool[][] grid;
	public Vector3 collider_size;
	public Vector3 collider_center;
	public Vector3 marker_position;

	public FurnitureElement() {
	}

	public int grid_width { 
		// Every row is built with the same width, so row 0 gives the width for all rows.
		get { return grid == null ? 0 : grid [0].Length; }
	}

	public int grid_height {
		get { return grid == null ? 0 : grid.Length; }
	}

	public byte grid_category {
		// Carpets set the kFloor1 bit; pedestals, accessories, decorations, chairs and pillars set
		// kFloor2; a type with both kinds of flag gets both bits.
		get {
			byte category = 0;
			if ((type_category & (short)FurnitureData.TypeCategory.kCarpet) > 0) {
				category |= (byte)GuildRoomFloorDeco.PlacementKind.kFloor1;
			}
			if ((type_category & ((short)FurnitureData.TypeCategory.kFloorPedestal | (short)FurnitureData.TypeCategory.kAccessory | (short)FurnitureData.TypeCategory.kDecoration | (short)FurnitureData.TypeCategory.kChair | (short)FurnitureData.TypeCategory.kPillar)) > 0) {
				category |= (byte)GuildRoomFloorDeco.PlacementKind.kFloor2;
			}
			return category;
		}
	}

	public bool is_pattern {
		get {
			return (type_category & ((short)FurnitureData.TypeCategory.kCeilingPattern | (short)FurnitureData.TypeCategory.kWallPattern | (short)FurnitureData.TypeCategory.kFloorPattern)) > 0;
		}
	}

	public bool is_peddestal {
		get {
			return (type_category & ((short)FurnitureData.TypeCategory.kWallPedestal | (short)FurnitureData.TypeCategory.kFloorPedestal)) > 0;
		}
	}

	public bool on_pedestal {
		get {
			return ((placement_category & (byte)FurnitureData.PlacementCategory.kFloor) > 0) && ((type_category & (short)FurnitureData.TypeCategory.kAccessory) > 0);
		}
	}

	public PreviewSettingElement preview_element {
		get {
			return GlobalResources.instance.previewSettingData.Find (preview_id);
		}
	}

	public void SetGridFromTexture2D (Texture2D texture) {
		var pixels = texture.GetPixels32();
		grid = new bool[texture.height][];
		// GetPixels32 returns rows from the bottom up, so y counts down while i counts up, which
		// puts the texture's top row in grid[0].
		for (int y = texture.height - 1, i = 0; 0 <= y; y--, i++) {
			grid [i] = new bool[texture.width];
			for (int x = 0; x < texture.width; x++) {
				int p = (y * texture.width + x);
				var pixel = pixels[p];
				// A cell is occupied only when red, green and blue are all at least 230; alpha is
				// ignored.
				grid[i][x] = pixel.r >= 230 && pixel.g >= 230 && pixel.b >= 230;
			}
		}
	}

	public float name_height {
		get {
			// Top of the collider box, e.g. center y 0.5 plus half of size y 1 gives 1.0.
			return collider_center.y + collider_size.y / 2f;
		}
	}
}
