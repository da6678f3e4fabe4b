/*
 * Holds a field number and changes the map to it on request; set field_no first, because it
 * otherwise stays 0.
 */
namespace MyRoom
{
	public class GoModelRoomManager : IGoModelRoomManager
	{
		private int												m_field_no;

		
		
		/// <summary>
		/// フィールド設定
		/// </summary>
		public int field_no
		{
			get
			{
				return m_field_no;
			}
			set
			{
				m_field_no = value;
			}
		}



		/// <summary>
		/// マップ移動
		/// </summary>
		public void GoModelRoom()
		{
			CommonApi.MapChange(m_field_no, 0);
		}
	}
}
