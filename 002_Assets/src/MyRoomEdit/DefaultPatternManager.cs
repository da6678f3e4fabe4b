/*
 * Supplies the default ceiling, wall and floor furniture ids. The constructor reads each one from
 * the constant data by key and overwrites the built-in default only when the entry exists and its
 * first value is non-empty.
 */
namespace MyRoomEdit
{
	using UnityEngine;
	/// <summary>
	/// マイルーム初期家具管理実装.
	/// </summary>
	public class DefaultPatternManager : GuildRoomEdit.IDefaultPatternManager
	{
		#region メンバ変数.
		
		/// <summary>
		/// Built-in defaults, used when the constant data has no usable entry.
		/// </summary>
		private int	m_ceiling = 100011;
		private int	m_wall = 200011;
		private int	m_floor = 300011;

		#endregion	//メンバ変数ここまで.
		#region プロパティ.
		
		/// <summary>
		/// 天井の初期家具ID.
		/// </summary>
		/// <value>天井の初期家具ID.</value>
		public int ceiling{
			get{
				return m_ceiling;
			}
		}
		
		/// <summary>
		/// 壁の初期家具ID.
		/// </summary>
		/// <value>壁の初期家具ID.</value>
		public int wall{
			get{
				return m_wall;
			}
		}
		
		/// <summary>
		/// 床の初期家具ID.
		/// </summary>
		/// <value>床の初期家具ID.</value>
		public int floor{
			get{
				return m_floor;
			}
		}
		
		#endregion	//プロパティ文ここまで.

		#region メソッド.

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public DefaultPatternManager()
		{
			//エンジニア用パラメータから初期家具のパターンを取ってくる.
			ConstElement	element = null;

			//天井.
			element = GlobalResources.instance.constData.Find("MyRoomDefaultCeilingFurniture");
			if(element != null){
				if(string.IsNullOrEmpty(element.value[0]) == false){
					// int.TryParse writes 0 to the field when the text is not a number, so a
					// non-numeric value replaces the default with 0.
					int.TryParse(element.value[0], out m_ceiling);
				}
			}

			//壁.
			element = GlobalResources.instance.constData.Find("MyRoomDefaultWallFurniture");
			if(element != null){
				if(string.IsNullOrEmpty(element.value[0]) == false){
					int.TryParse(element.value[0], out m_wall);

				}
			}

			//床.
			element = GlobalResources.instance.constData.Find("MyRoomDefaultFloorFurniture");
			if(element != null){
				if(string.IsNullOrEmpty(element.value[0]) == false){
					int.TryParse(element.value[0], out m_floor);
				}
			}
		}

		#endregion 
	}
}
