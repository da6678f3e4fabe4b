/*
 * Reads the frame situations for one farm kind from the shared GuildRoomFarmController every time
 * situations is accessed, so nothing is cached here.
 */
using UnityEngine;
namespace GuildRoomField
{
	// フレーム値管理クラス
	public class FrameManager : IFrameManager
	{
		#region members

		// 畑種別
		private int m_farm_kind;

		#endregion

		#region constructor methods

		public FrameManager( int farm_kind )
		{
			this.m_farm_kind	   = farm_kind;
		}

		#endregion

		#region properties

		// フレーム状態
		public FrameSituation[] situations	
		{ 
			get
			{
				GuildRoomFarmController controller = GuildRoomFarmController.instance;
				if( controller != null )
				{
					return controller.GetSituations( this.m_farm_kind );
				}
				else
				{
					// With no controller instance, an empty array is returned instead of null, so
					// callers can loop over it without checking.
					return new FrameSituation[ 0 ];
				}
			}
		}

		#endregion
	}
}
