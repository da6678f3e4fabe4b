/// <summary>
/// マイルーム編集クラス.
/// </summary>
namespace MyRoomEdit
{

	using UnityEngine;
	using System.Collections.Generic;
	using System.Collections;
	using GuildRoomEdit;
	/// <summary>
	/// 編集クラス.
	/// </summary>
	public class EditManager : GuildRoomEdit.EditManager
	{
		#region メンバ変数.

		/// <summary>
		/// Room size id set by SetRoomSize; every placement lookup in this class uses it as the key
		/// together with the placement number and category.
		/// </summary>
		private int m_room_size_id = 0;
		/// <summary>
		/// Size table entry for m_room_size_id; SetFurnitureTask builds each asset path from it, so
		/// it stays null until SetRoomSize has run.
		/// </summary>
		private MyRoomSizeElement m_room_size_element = null;
		#endregion

		#region パブリック関数.
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public EditManager() : base () {

		}

		/// <summary>
		/// 編集クラスの作成.
		/// </summary>
		public static EditManager Create()
		{
			// Creates a fresh GameObject and attaches this component, so the manager lives as a
			// Unity component and the caller gets that instance back.
			GameObject obj = new GameObject("MyRoomEditManager");
			return obj.AddComponent<EditManager>();
		}

		/// <summary>
		/// 編集クラスの初期化.
		/// </summary>
		protected override void Awake(){}

		/// <summary>
		/// 部屋のサイズをセットする.(天井に配置できる家具の数)
		/// </summary>
		/// <param name="room_size_id">Room_size_id.</param>
		public void SetRoomSize(int room_size_id)
		{
			// Run before placements: fills the ceilings and walls slots with empty entries
			// numbered 1 up to the count for this room size, e.g. a ceiling count of 3 gives keys
			// 1, 2 and 3 mapped to null.
			m_room_size_id = room_size_id;

			//配置できる家具の数.
			int	ceiling_amount = GlobalResources.instance.myRoomFurniturePlacementData.GetNumberPlaced(m_room_size_id, (byte)FurnitureData.PlacementCategory.kCeiling);
			for (int i = 1; i <= ceiling_amount; i++)
			{
				ceilings.Add(i, null);
			}

			//配置できる家具の数.
			int	wall_amount = GlobalResources.instance.myRoomFurniturePlacementData.GetNumberPlaced(m_room_size_id, (byte)FurnitureData.PlacementCategory.kWall);
			for (int i = 1; i <= wall_amount; i++)
			{
				walls.Add(i, null);
			}

			// Cached for SetFurnitureTask's resource path; it is null when the id is not in the
			// size table.
			m_room_size_element = GlobalResources.instance.myRoomSizeData.Find(m_room_size_id);
		}


		/// <summary>
		/// 天井家具配置の実体.
		/// </summary>
		public override void PlacementCeilingFurniture(System.Action dst, int placement_no, GuildRoom.Furniture furniture)
		{

			// A placement number with no row for this room size and the ceiling category returns
			// at once, without calling dst.
			MyRoomFurniturePlacementElement	placement = GlobalResources.instance.myRoomFurniturePlacementData.Find(m_room_size_id, placement_no, (byte)FurnitureData.PlacementCategory.kCeiling);
			if (placement == null)
			{
				return;
			}

			// Adds the slot if SetRoomSize did not create it, so the indexer reads below always
			// find the key.
			if (!ceilings.ContainsKey(placement_no))
			{
				ceilings.Add(placement_no, null);
			}

			// A positive id loads and places the furniture; zero or a negative id means clearing
			// the slot.
			if(furniture.id > 0){

				// SetFurnitureStart reports back with the created object or null. The old occupant
				// is destroyed only after the new one exists, so a failed load leaves the slot as
				// it was.
				SetFurnitureStart((result) => {
					if (result != null)
					{
						result.SetCollider();
						if (ceilings[placement_no] != null)
						{
							//元の別の家具を削除.
							DestroyFurnitureObject(ceilings[placement_no].gameObject);
						}
						ceilings[placement_no] = result;
					}
					// dst runs whether or not the load succeeded, so the caller can move on to the
					// next item.
					dst();
				}, furniture, placement.position, placement.angle);
			}else{
				//家具の削除だよ.

				if (ceilings[placement_no] != null)
				{
					//元の別の家具を削除.
					DestroyFurnitureObject(ceilings[placement_no].gameObject);
				}

				dst();
			}
		}


		/// <summary>
		/// 天井家具配置の実体(飾りつけ付き).
		/// </summary>
		public override void PlacementStartCeilingAndAccessoryFurniture(int placement_no, GuildRoom.Furniture furniture)
		{
			// Same steps as PlacementCeilingFurniture, but with no completion callback, and
			// accessories are placed once the furniture has loaded.
			MyRoomFurniturePlacementElement	placement = GlobalResources.instance.myRoomFurniturePlacementData.Find(m_room_size_id, placement_no, (byte)FurnitureData.PlacementCategory.kCeiling);
			if (placement == null)
			{
				return;
			}

			if (!ceilings.ContainsKey(placement_no))
			{
				ceilings.Add(placement_no, null);
			}

			if(furniture.id > 0){

				//リスト上にあれば既存の家具を置き換え.
				SetFurnitureStart((result) => {
					if (result != null)
					{
						result.SetCollider();
						if (ceilings[placement_no] != null)
						{
							//元の別の家具を削除.
							DestroyFurnitureObject(ceilings[placement_no].gameObject);
						}
						ceilings[placement_no] = result;

						//飾りつけを0番目から配置.
						foreach(GuildRoom.Accessory accessory in furniture.accessorys){
							// Each accessory goes to the anchor that the new furniture object
							// returns for the accessory's own placement number. This only happens
							// when the furniture itself loaded.
							PlacementAccessory(() => {

							}, result.GetLocation(accessory.placement_no), accessory);
						}
					}
				}, furniture, placement.position, placement.angle);
			}else{
				//家具の削除だよ.

				if (ceilings[placement_no] != null)
				{
					//元の別の家具を削除.
					DestroyFurnitureObject(ceilings[placement_no].gameObject);
				}
			}
			
		}

		/// <summary>
		/// 壁家具配置の実体.
		/// </summary>
		public override void PlacementWallFurniture(System.Action dst, int placement_no, GuildRoom.Furniture furniture)
		{
			// Wall counterpart of PlacementCeilingFurniture: the same steps against the walls
			// slots and the wall placement category.
			MyRoomFurniturePlacementElement	placement = GlobalResources.instance.myRoomFurniturePlacementData.Find(m_room_size_id, placement_no, (byte)FurnitureData.PlacementCategory.kWall);
			if (placement == null)
			{
				return;
			}

			if (!walls.ContainsKey(placement_no))
			{
				walls.Add(placement_no, null);
			}

			if(furniture.id > 0){

				//リスト上にあれば既存の家具を置き換え.
				SetFurnitureStart((result) => {
					if (result != null)
					{
						result.SetCollider();
						if (walls[placement_no] != null)
						{
							//元の別の家具を削除.
							DestroyFurnitureObject(walls[placement_no].gameObject);
						}
						walls[placement_no] = result;
					}
					dst();
				}, furniture, placement.position, placement.angle);
			}else{

				//家具の削除だよ.

				if (walls[placement_no] != null)
				{
					//元の別の家具を削除.
					DestroyFurnitureObject(walls[placement_no].gameObject);
				}

				dst();
			}
		}


		/// <summary>
		/// 壁家具配置の実体(飾りつけ付き).
		/// </summary>
		public override void PlacementStartWallAndAccessoryFurniture(int placement_no, GuildRoom.Furniture furniture)
		{
			// Wall counterpart of PlacementStartCeilingAndAccessoryFurniture, using the walls
			// slots and the wall category.
			MyRoomFurniturePlacementElement	placement = GlobalResources.instance.myRoomFurniturePlacementData.Find(m_room_size_id, placement_no, (byte)FurnitureData.PlacementCategory.kWall);
			if (placement == null)
			{
				return;
			}

			if (!walls.ContainsKey(placement_no))
			{
				walls.Add(placement_no, null);
			}

			if(furniture.id > 0){

				//リスト上にあれば既存の家具を置き換え.
				SetFurnitureStart((result) => {
					if (result != null)
					{
						result.SetCollider();
						if (walls[placement_no] != null)
						{
							//元の別の家具を削除.
							DestroyFurnitureObject(walls[placement_no].gameObject);
						}
						walls[placement_no] = result;

						//飾りつけを0番目から配置.
						foreach(GuildRoom.Accessory accessory in furniture.accessorys){
							PlacementAccessory(() => {

							}, result.GetLocation(accessory.placement_no), accessory);
						}
					}
				}, furniture, placement.position, placement.angle);
			}else{

				//家具の削除だよ.

				if (walls[placement_no] != null)
				{
					//元の別の家具を削除.
					DestroyFurnitureObject(walls[placement_no].gameObject);
				}
			}
		}
		#endregion	//パブリック関数ここまで.

		#region プロテクテッド関数.
		/// <summary>
		/// 家具を配置(実体).
		/// </summary>
		/// <param name="dst">終了コールバック.</param>
		/// <param name="furniture">配置する家具.</param>
		/// <param name="position">座標.</param>
		/// <param name="angle">Y軸角度.</param>
		protected override IEnumerator SetFurnitureTask(System.Action<FurnitureObject> dst, GuildRoom.Furniture furniture, Vector3 position, float angle)
		{
			//家具情報から家具リソースを取得.
			FurnitureElement	furniture_element = furniture.furniture_element;

			//リソースがなければnullを返す.
			if (furniture_element == null)
			{
				//次の家具があれば先へ続く.
				dst(null);
				yield break;
			}

			//家具リソースを取得.

			UnityEngine.Object prefab = null;
			
			//アセットバンドルからリソースをを取得.
			yield return AssetBundleManager.LoadResourceStart((file_name, load_prefab)=>{
				
				// The load callback keeps the loaded asset. If this component's object has been
				// destroyed by then (Unity's overloaded null check), the asset is dropped, and the
				// null check below ends the task.
				prefab = load_prefab;
				
				if(gameObject == null){
					//ここまで来ているのはおかしい状況なのでとりあえず無視しておく.
					prefab = null;
				}
			}, m_room_size_element.GetResourcePath(furniture_element), AssetBundleManager.UnloadTiming.SceneLoad, AssetBundleManager.LOAD_PRIORITY.NORMAL);
			
			//リソースがなければnullを返す.
			if (prefab == null)
			{
				//次の家具があれば先へ続く.
				dst(null);
				yield break;
			}

			//要求終了時点で親オブジェクトが破棄されていないかチェック.
			if(gameObject){

				//リソースからオブジェクトを生成しコンポーネントを取得.
				GameObject obj = Instantiate(prefab) as GameObject;
				// Parenting under the manager means the furniture is destroyed along with it. Only
				// yaw is applied from angle, e.g. 90 turns the default +Z facing toward +X.
				obj.transform.parent = this.transform;
				obj.transform.position = position;
				obj.transform.eulerAngles = new Vector3(0, angle, 0);

				//家具コンポーネントを作成.
				GuildRoomEdit.FurnitureObject ret = obj.AddComponent<GuildRoomEdit.FurnitureObject>();
				// Stores the source furniture data on the component, so callers receiving ret can
				// reach it from the placed object.
				ret.furniture = furniture;

				SceneManager.objectManager.AddObject(obj);

				//次の家具があれば先へ続く.
				dst(ret);
			}
		}
		#endregion	//プロテクテッド関数ここまで.
	}
}
