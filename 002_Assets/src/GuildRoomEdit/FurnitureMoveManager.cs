/*
 * Tracks which floor grid cells are taken during a room edit and moves one piece of furniture at a
 * time through a grid move controller. The constructor sizes the grid world and the 3D converter
 * from two const-data entries, and AddFloorPlaceInfo registers floor furniture that is already
 * placed. MovementSrart must run before Update, CanPlacement, PlacementFurniture or
 * PlacementCancel, because it sets up the controller and records the starting position in
 * m_place_info. PlacementCancel later restores that position. Update turns stick input into
 * whole-cell steps, and a tap on the moving object into a 90-degree turn.
 */
using System;
using System.Globalization;
using GuildRoom;
using UnityEngine;

namespace GuildRoomEdit
{
	public class FurnitureMoveManager : IFurnitureMoveManager
	{
		private GridWorld m_world = new GridWorld();
		private GridMoveController m_controller;
		private IEditManager m_edit_manager;
		private FloorPlaceInfo m_place_info = new FloorPlaceInfo();
		/// <summary>
		/// Fractional cell movement carried from frame to frame by Update; only x and z are used.
		/// </summary>
		private Vector3 m_velocity;
		private Grid3DConverter m_3d_converter = new Grid3DConverter();

		public FurnitureMoveManager()
		{
			m_controller = GridMoveController.Find();
			m_controller.converter = m_3d_converter;
			m_controller.grid_visible = false;
			m_3d_converter.grid_world = m_world;
			ConstElement constElement = GlobalResources.instance.constData.Find("GuildRoomGridSize");
			// Defaults apply only when the "GuildRoomGridSize" entry is missing. When the entry
			// exists, each TryParse overwrites its default, and writes 0 if the text does not
			// parse.
			int grid_width = (24);
			int grid_height = (32);
			float grid_size = (1f);
			if (constElement != null)
			{
				int.TryParse(constElement.value[(0)], out grid_width);
				int.TryParse(constElement.value[(1)], out grid_height);
				float.TryParse(constElement.value[(2)], NumberStyles.Float, CultureInfo.InvariantCulture, out grid_size);
			}
			// Bounds are inclusive cell indices centred on zero. Width 24 gives left -12 and right
			// 12, and the even-width step drops right to 11, leaving 24 cells from -12 to 11.
			// Width 25 gives -12 to 12, which is also 25 cells.
			int left = (-grid_width / 2);
			int right = (-left);
			int top = (-grid_height / 2);
			int bottom = (-top);
			if (grid_width % 2 == 0)
			{
				right--;
			}
			if (grid_height % 2 == 0)
			{
				bottom--;
			}
			this.m_world.field_left = (left);
			this.m_world.field_right = (right);
			this.m_world.field_top = (top);
			this.m_world.field_bottom = (bottom);
			this.m_3d_converter.grid_size = (grid_size);
			constElement = (GlobalResources.instance.constData.Find("GuildRoomFirstGridPosition"));
			// Stays at the origin when the "GuildRoomFirstGridPosition" entry is absent.
			var gridPosition = (new Vector3());
			if (constElement != null)
			{
				float.TryParse(constElement.value[(0)], NumberStyles.Float, CultureInfo.InvariantCulture, out gridPosition.x);
				float.TryParse(constElement.value[(1)], NumberStyles.Float, CultureInfo.InvariantCulture, out gridPosition.y);
				float.TryParse(constElement.value[(2)], NumberStyles.Float, CultureInfo.InvariantCulture, out gridPosition.z);
			}
			this.m_3d_converter.first_gird_position = (gridPosition);
		}

		public IEditManager edit_manager
		{
			set
			{
				this.m_edit_manager = (value);
			}
		}

		public GridWorld grid_world
		{
			get
			{
				return m_world;
			}
		}

		public Grid3DConverter converter
		{
			get
			{
				return m_3d_converter;
			}
		}

		/// <summary>
		/// Registers placed floor furniture under its uid, with placement_z stored as the block's
		/// y. Furniture without an element gets a single-cell grid and no category.
		/// </summary>
		public void AddFloorPlaceInfo(FloorPlaceInfo place_info)
		{
			GridBlock gridBlock = (new GridBlock());
			gridBlock.x = (place_info.placement_x);
			gridBlock.y = (place_info.placement_z);
			FurnitureElement furniture_element = place_info.furniture.furniture_element;
			if (furniture_element != null)
			{
				gridBlock.grids = (furniture_element.grid);
				gridBlock.category = (furniture_element.grid_category);
			}
			else
			{
				gridBlock.grids = (new bool[][]{new bool[1]});
			}
			gridBlock.angle = (place_info.angle);
			this.m_world.AddBlock(place_info.furniture.uid, gridBlock);
		}

		public void MovementSrart(Furniture furniture, GameObject display_object)
		{
			// A piece not yet in the world gets a fresh block, which is not added to the world
			// here; only PlacementFurniture adds it.
			GridBlock gridBlock = this.m_world.GetBlock(furniture.uid);
			if (gridBlock == null)
			{
				gridBlock = (new GridBlock());
				FurnitureElement furniture_element = furniture.furniture_element;
				if (furniture_element != null)
				{
					gridBlock.grids = (furniture_element.grid);
					gridBlock.category = (furniture_element.grid_category);
				}
				else
				{
					gridBlock.grids = (new bool[][]{new bool[1]});
				}
				// Centres the new block on the origin with truncating division, so width 3 gives x
				// = -1.
				gridBlock.x = (-gridBlock.width / 2);
				gridBlock.y = (-gridBlock.height / 2);
			}
			// Makes sure the display object carries a FurnitureObject bound to this furniture,
			// with its collider set, so the tap raycast in Update can hit it.
			FurnitureObject furnitureObject = display_object.GetComponent<FurnitureObject>();
			if (furnitureObject == null)
			{
				furnitureObject = (display_object.AddComponent<FurnitureObject>());
			}
			furnitureObject.furniture = (furniture);
			furnitureObject.SetCollider();
			// Starting position that PlacementCancel restores.
			this.m_place_info = (new FloorPlaceInfo
			{
				furniture = (furniture),
				placement_x = (gridBlock.x),
				placement_z = (gridBlock.y),
				angle = (gridBlock.angle)
			});
			// For a piece already on the floor, the edit manager's angle replaces the block's
			// angle in the saved start.
			FloorPlaceInfo floor_place_info = this.m_edit_manager.GetFloorFurniture(furniture.uid);
			if (floor_place_info != null)
			{
				this.m_place_info.angle = (floor_place_info.angle);
			}
			this.m_controller.Init(display_object, (gridBlock));
			this.m_controller.grid_visible = (true);
			this.m_controller.display_object_y = (1f);
			// Clears any fractional movement left from an earlier session, so it cannot trigger a
			// step.
			this.m_velocity = Vector3.zero;
		}

		/// <summary>
		/// Rejects the controller's current block when IsOverWall reports any flag at zero offset,
		/// or when the world reports an overlap.
		/// </summary>
		public bool CanPlacement()
		{
			if (0 < this.m_world.IsOverWall(m_controller.grid_block, 0, 0))
			{
				return false;
			}
			if (m_world.IsOverlapping(this.m_controller.grid_block))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Commits the controller's final cell and angle to the edit manager, then stores the
		/// controller's block under the furniture uid.
		/// </summary>
		public void PlacementFurniture()
		{
			FloorPlaceInfo place_info = (new FloorPlaceInfo
			{
				furniture = (this.m_place_info.furniture),
				placement_x = (this.m_controller.grid_block.x),
				placement_z = (this.m_controller.grid_block.y),
				angle = (this.m_controller.angle)
			});
			this.m_edit_manager.PlacementFloorFurniture(place_info, this.m_controller.display_object);
			this.m_world.AddBlock(this.m_place_info.furniture.uid, this.m_controller.grid_block);
			this.m_controller.grid_visible = (false);
		}

		/// <summary>
		/// If the edit manager still has a floor record, the object is put back there; otherwise
		/// the piece was never placed, and its display object is destroyed.
		/// </summary>
		public void PlacementCancel()
		{
			FloorPlaceInfo floorFurniture = this.m_edit_manager.GetFloorFurniture(this.m_place_info.furniture.uid);
			if (floorFurniture != null)
			{
				this.m_edit_manager.PlacementFloorFurniture(floorFurniture, this.m_controller.display_object);
			}
			else
			{
				UnityEngine.Object.Destroy(this.m_controller.display_object);
			}
			// Only a block already in the world gets its start coordinates and angle back.
			GridBlock gridBlock = this.m_world.GetBlock(this.m_place_info.furniture.uid);
			if (gridBlock != null)
			{
				gridBlock.x = (this.m_place_info.placement_x);
				gridBlock.y = (this.m_place_info.placement_z);
				gridBlock.angle = (this.m_place_info.angle);
			}
			this.m_controller.grid_visible = (false);
		}

		public void Remove(long uid)
		{
			this.m_world.RemoveBlock(uid);
		}

		public void Clear()
		{
			this.m_world.Clear();
		}

		public void Update()
		{
			Vector2 analog = Vector2.zero;
			analog = TouchButtonManager.GetAnalogData(0);
			// Stick input is projected onto the camera's forward and right vectors, flattened to
			// the ground plane, so pushing up moves away from the camera.
			Vector3 forward = Camera.main.transform.forward;
			forward.y = (0f);
			forward.Normalize();
			Vector3 right = Camera.main.transform.right;
			right.y = (0f);
			right.Normalize();
			Vector3 move = forward * analog.y + right * analog.x;
			// Dead zone: each axis below 0.3 is dropped on its own.
			if (Mathf.Abs(move.x) < 0.3f)
			{
				move.x = (0f);
			}
			if (Mathf.Abs(move.z) < 0.3f)
			{
				move.z = (0f);
			}
			// Scales by 5 per second. z is negated before it becomes the grid row step j.
			move *= (5f * Time.deltaTime);
			move.z *= (-1f);
			this.m_velocity += (move);
			// Whole cells are taken as this frame's step and the fraction is kept. The cast
			// truncates toward zero, so 1.3 gives 1 and leaves 0.3, and -1.3 gives -1 and leaves
			// -0.3.
			int i = (int)this.m_velocity.x;
			int j = (int)this.m_velocity.z;
			this.m_velocity.x -= (i);
			this.m_velocity.z -= (j);
			// With no input the remainder is discarded, so releasing the stick never completes a
			// partial step.
			if (move.sqrMagnitude == 0f)
			{
				this.m_velocity = (Vector3.zero);
			}
			// IsOverWall returns bit flags: bit 0 cancels the x step and bit 1 cancels the row
			// step. A value of 3 stops both; a value of 2 lets i through.
			int over_wall = this.m_world.IsOverWall(this.m_controller.grid_block, i, j);
			i *= (1 - (over_wall & 1));
			j *= (1 - ((over_wall & 2) >> 1));
			this.m_controller.Move(i, j);
			Vector2 tap_position;
			// A tap whose ray, up to 50 units long, hits the moving object turns it 90 degrees. If
			// it then sticks past a wall, it is moved back by the reported overshoot.
			if (TapManager.GetTapPosition(out tap_position))
			{
				RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(new Vector3(tap_position.x, tap_position.y, 0f)), 50f);
				for (int k = 0; k < hits.Length; k++)
				{
					RaycastHit raycastHit = (hits[k]);
					if (raycastHit.transform != null && raycastHit.transform == this.m_controller.display_object.transform)
					{
						this.m_controller.Rotate90();
						int over_x;
						int over_z;
						if (this.m_world.IsOverWall(this.m_controller.grid_block, out over_x, out over_z))
						{
							this.m_controller.Move(-over_x, -over_z);
						}
						break;
					}
				}
			}
		}
	}
}
