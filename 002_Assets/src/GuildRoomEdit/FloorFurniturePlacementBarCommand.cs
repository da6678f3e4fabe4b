/*
 * Runs when a floor placement bar is picked. It records the chosen placement and passes its
 * furniture to the removal manager. It then frames the preview camera on that furniture and moves
 * a marker effect to its grid position. The removal manager, camera, label and converter setters
 * must all be set before Execute. The marker object is kept in a field, so it is created once and
 * later only moved.
 */
using UnityEngine;

namespace GuildRoomEdit
{
	public class FloorFurniturePlacementBarCommand : IBarCommand
	{
		IRemovalManager		m_removal_manager;
		UnityEngine.Camera	m_preview_camera;
		GameObject			m_target_effect;
		FloorPlaceInfo		m_select_place_info;
		UILabel				m_name_label;
		Grid3DConverter		m_converter;

		public IRemovalManager removal_manager{ set{ m_removal_manager = value; }}
		public UnityEngine.Camera preview_camera{ set{ m_preview_camera = value; }}
		public FloorPlaceInfo select_place_info{ get{ return m_select_place_info; }}
		public UILabel name_label{ set{ m_name_label = value; }}
		public Grid3DConverter converter{ set{ m_converter = value; }}

		/// <summary>
		/// 実行
		/// </summary>
		/// <param name="bar">バー</param>
		public void Execute( BarBase bar )
		{
			// 選択状態の更新
			FloorFurniturePlacementBar.BarMetaData meta_data = (FloorFurniturePlacementBar.BarMetaData)bar.MetaData;
			m_select_place_info = meta_data.place_info;
			m_removal_manager.furniture = meta_data.place_info.furniture;

			FurnitureElement furniture_element = meta_data.place_info.furniture.furniture_element;
			if( furniture_element != null )
			{
				// 選択対象の家具をプレビューに表示
				m_name_label.text = furniture_element.name;
				PreviewSettingElement preview_setting = furniture_element.preview_element;
				if( preview_setting != null )
				{
					preview_setting.PreviewSetting(m_preview_camera);

					// 1.5 倍のカメラ距離で指定
					m_preview_camera.transform.position = m_preview_camera.transform.position * 1.5f;
					m_preview_camera.transform.position = m_preview_camera.transform.position + meta_data.place_info.GetPosition(m_converter);
				}
			}

			// 対象エフェクト設置
			if( !m_target_effect )
			{
				EffectManager.StartEffect( (EffectController result) => {

					// 非自動破壊の設定
					result.autoDestroy = false;

					// 親の設定
					result.transform.parent = m_preview_camera.transform;

					// 設定
					m_target_effect = result.gameObject;
					// The marker is parented to the preview camera but positioned in world space
					// at the placement point, 0.0625 units up.
					m_target_effect.transform.position = meta_data.place_info.GetPosition(m_converter) + new Vector3(0, 0.0625f, 0);	// フィールド上のカーソルと合わせるために少々高くしている
					m_target_effect.transform.eulerAngles = Vector3.zero;

				}, "MARKER_W", 0.0f, 0.0f );
			}
			else
			{
				m_target_effect.transform.position = meta_data.place_info.GetPosition(m_converter) + new Vector3(0, 0.0625f, 0);	// フィールド上のカーソルと合わせるために少々高くしている
				m_target_effect.transform.eulerAngles = Vector3.zero;
			}
		}	
	}
}
