/*
 * Furniture placement window that takes the room size into account. SetPlacementInfo fills the
 * scroll panel with one pattern bar first, then one placement bar per slot that the room-size data
 * allows for the category. It overlays already placed furniture onto those slots, selects the
 * first bar and shows the category name. room_size_id should be set before SetPlacementInfo, since
 * both bar commands and the slot count read it. MyRoomPatternBarCommand swaps in room-size preview
 * settings when the size entry is found.
 */
namespace MyRoomEdit
{
	using UnityEngine;
	using System.Collections.Generic;

	/// <summary>
	/// 家具配置ウィンドウ.
	/// </summary>
	public class FurniturePlacementWindow : GuildRoomEdit.FurniturePlacementWindow
	{
		public static readonly string kResourcePath		= "ui/MyRoomEdit/FurniturePlacementWindow";

		private int	m_room_size_id = 0;

		/// <summary>
		/// ルームサイズID.
		/// </summary>
		public int room_size_id{
			set{
				m_room_size_id = value;
			}
		}

		/// <summary>
		/// 家具配置情報を設定する.
		/// </summary>
		public override void SetPlacementInfo(GuildRoom.Furniture pattern, GuildRoomEdit.CeilingWallPlaceInfo[] place_infos, FurnitureData.PlacementCategory category, GuildRoomEdit.ISelectPlacementManager select_placement_manager)
		{
			List<MultiTypeBarListManager.BarInfo>	bar_infos = new List<MultiTypeBarListManager.BarInfo>();
			// Loads both bar prefabs up front; the same paths are loaded again when each BarInfo
			// is built.
			Resources.Load(GuildRoom.FurnitureBar.kResourcePath);
			Resources.Load(GuildRoomEdit.FurniturePlacementBar.kResourcePath);

			//家具パターンを取得.
			IBarCommand pattern_command = new MyRoomPatternBarCommand(
					right_title_label,
					placement_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>(),
					camera,
					m_room_size_id
			);

			//家具配置を取得.
			IBarCommand placement_command = new	FurniturePlacementBarCommand(
				camera,
				right_title_label,
				placement_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>(),
				select_placement_manager,
				m_room_size_id
			);

			//先頭に家具パターンのスクロールバーを常時表示する.
			GuildRoom.FurnitureBar.BarMetaData	pattern_meta_data = new GuildRoom.FurnitureBar.BarMetaData
			{
				furniture = pattern,
			};

			MultiTypeBarListManager.BarInfo pattern_info = new MultiTypeBarListManager.BarInfo() {
				bar_prefab = Resources.Load(GuildRoom.FurnitureBar.kResourcePath),
				meta_data = pattern_meta_data,
				command = pattern_command,
			};
			bar_infos.Add(pattern_info);


			//個数.
			int	num = GlobalResources.instance.myRoomFurniturePlacementData.GetNumberPlaced(m_room_size_id, (byte)category);

			//データ.
			GuildRoomEdit.FurniturePlacementBar.BarMetaData[]	datas = new GuildRoomEdit.FurniturePlacementBar.BarMetaData[num];
			for (int i = 0; i < num; i++)
			{
				// Each slot starts empty, with furniture id and uid 0, and gets a 1-based
				// placement number: index 0 is placement 1.
				datas[i] = new GuildRoomEdit.FurniturePlacementBar.BarMetaData
				{
					//データ.
					place_info = new GuildRoomEdit.CeilingWallPlaceInfo{
						furniture = new GuildRoom.Furniture{ id = 0, uid = 0, },
						placement_no = i + 1,
					},
					category = category,
				};
			}

			//すでに配置されている家具情報を取得する.
			foreach (GuildRoomEdit.CeilingWallPlaceInfo place_info in place_infos)
			{
				// A placed item with placement_no 3 replaces the empty entry at index 2; a number
				// outside 1..num throws IndexOutOfRangeException.
				datas[place_info.placement_no - 1].place_info = place_info;
			}

			//家具配置バー.
			for (int i = 0; i < num; i++)
			{
				// All placement bars share the single placement_command and differ only in their
				// meta data.
				MultiTypeBarListManager.BarInfo placement_info = new MultiTypeBarListManager.BarInfo() {
					bar_prefab = Resources.Load(GuildRoomEdit.FurniturePlacementBar.kResourcePath),
					meta_data = datas[i],
					command = placement_command,
				};
				bar_infos.Add(placement_info);
			}

			scroll_panel.bar_infos = bar_infos.ToArray();
			// Clicks the first bar, which is the pattern bar added first.
			scroll_panel.FirstBarClick();
			
			//左上に表示する家具配置カテゴリ名.
			FurnitureData.PlacementInfo	info = FurnitureData.GetPlacementInfo(category);
			if(info != null){
				left_title_label.text = info.name;
			}
			
			//家具配置決定ボタンのフォーカスを更新する.
			UpdateFocus();

		}

		/// <summary>
		/// マイルーム家具パターンレイアウトコマンドクラス.
		/// </summary>
		public class MyRoomPatternBarCommand : GuildRoomEdit.FurniturePlacementWindow.PatternBarCommand
		{
			private MyRoomSizeElement	m_room_size_element = null;
			
			public MyRoomPatternBarCommand(UILabel label, ChangeWindowComponent placement_button_command, Camera preview_camera, int room_size_id) : base(label, placement_button_command, preview_camera)
			{
				m_room_size_element = GlobalResources.instance.myRoomSizeData.Find(room_size_id);
			}

			/// <summary>
			/// プレビュー用パラメータ取得.
			/// (マイルーム用にオーバーライドする)
			/// </summary>
			protected override PreviewSettingElement GetPreviewSettingElement(FurnitureElement furniture)
			{
				// Falls back to the furniture's own preview setting, not the base command's, when
				// the size entry is missing.
				PreviewSettingElement	element = furniture.preview_element;

				if(m_room_size_element != null){
					element = m_room_size_element.GetPreviewSetting(furniture);
				}
				
				return element;
			}
		}

	}
}
