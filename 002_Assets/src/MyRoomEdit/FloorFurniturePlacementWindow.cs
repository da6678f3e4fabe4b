/*
 * Floor furniture placement window for rooms: after SetRoomSizeID has found a room size entry,
 * furniture previews use that entry's settings instead of the base window's.
 */
namespace MyRoomEdit
{
	using UnityEngine;

	/// <summary>
	/// 床家具配置ウィンドウ.
	/// </summary>
	public class FloorFurniturePlacementWindow : GuildRoomEdit.FloorFurniturePlacementWindow
	{
		#region メンバ変数.

		public const string kResourcePath = "ui/MyRoomEdit/FloorFurniturePlacementWindow";

		private MyRoomSizeElement	m_room_size_element = null;
		#endregion

		#region インターフェイス定義.

		/// <summary>
		/// ルームサイズIDを設定する.
		/// </summary>
		public void SetRoomSizeID(int room_size_id)
		{
			m_room_size_element = GlobalResources.instance.myRoomSizeData.Find(room_size_id);
		}

		/// <summary>
		/// プレビュー用パラメータ取得.
		/// (マイルーム用にオーバーライドする)
		/// </summary>
		protected override PreviewSettingElement GetPreviewSettingElement(FurnitureElement furniture)
		{
			PreviewSettingElement	element = base.GetPreviewSettingElement(furniture);

			// If the id was never set or was not found, the base setting is kept.
			if(m_room_size_element != null){
				element = m_room_size_element.GetPreviewSetting(furniture);
			}

			return element;
		}
		#endregion
	}
}
