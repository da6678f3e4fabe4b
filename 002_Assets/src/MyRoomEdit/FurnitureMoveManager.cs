/// <summary>
/// 家具移動クラス.
/// </summary>
namespace MyRoomEdit
{
	using UnityEngine;
	using GuildRoom;

	/// <summary>
	/// 編集クラス.
	/// </summary>
	public class FurnitureMoveManager : GuildRoomEdit.FurnitureMoveManager
	{

		#region メソッド.

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public FurnitureMoveManager(int room_size_id)
		{
			MyRoomSizeElement	element = GlobalResources.instance.myRoomSizeData.Find(room_size_id);
			// An unknown size id leaves every base setting untouched.
			if(element != null){

				int grid_count_x = element.grid_count_x;
				int grid_count_y = element.grid_count_y;

				// Splits the grid count around zero: 10 gives -5 and 5, and the even case below
				// lowers the upper bound to 4, so -5..4 spans 10 cells; 9 gives -4..4.
				int right = -grid_count_x/2;
				int left = -right;
				int bottom = -grid_count_y/2;
				int top = -bottom;

				if((grid_count_x % 2) == 0){
					left--;
				}
				if((grid_count_y % 2) == 0){
					top--;
				}

				// The negative x bound goes to field_left, and the negative y bound goes to
				// field_top.
				grid_world.field_left = right;
				grid_world.field_right = left;
				grid_world.field_bottom = top;
				grid_world.field_top = bottom;

				converter.grid_size = element.grid_size;
				converter.first_gird_position = element.first_grid_position;
			}
		}

		#endregion	//メソッドここまで.
	}
}
