/*
 * Builds the status preview object for a furniture id, choosing by room type. If the room size
 * held by the edit manager is found in the my-room size table, it returns a my-room preview that
 * also takes that size; otherwise it returns the guild-room preview, which takes only the id.
 */
using UnityEngine;
using MyRoomEdit;
using UGUI.Preview;

namespace MyRoom
{
	/// <summary>
	/// マイルーム家具ステータスプレビュー処理実装.
	/// </summary>
	public class FurnitureStatusPreviewInfoFactory : IStatusPreviewInfoFactory
	{
		/// <summary>
		/// ステータスプレビュー情報を取得する.
		/// </summary>
		/// <param name="furniture_id">取得したい家具のID.</param>
		/// <returns>ステータスプレビュー情報.</returns>
		public StatusPreviewInfo CreateStatusPreviewInfo(int furniture_id)
		{
			StatusPreviewInfo	status = null;
			int	room_size_id = MyRoomEditManager.GetInstance().room_size;

			bool	is_myroom = GlobalResources.instance.myRoomSizeData.Find(room_size_id) != null;
			if(is_myroom == true){
				//マイルーム.

				//家具IDを元に家具シリアルナンバー情報を引いてくる.
				status = new MyRoomFurnitureStatusPreveiwInfo(furniture_id, room_size_id);	
			}else{
				//ギルドルーム.

				//家具IDを元に家具シリアルナンバー情報を引いてくる.
				status = new FurnitureStatusPreveiwInfo(furniture_id);
			}

			return	status;
		}
	}
}
