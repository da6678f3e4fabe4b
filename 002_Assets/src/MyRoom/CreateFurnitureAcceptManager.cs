/*
 * Sends the accept request for the finished creation in slot frame_index and passes the server
 * result to dst. ConnectCounter is raised before the request and lowered inside the callback, so
 * it stays raised until the server answers. Non-OK results are logged and then forwarded
 * unchanged.
 */
using System;

namespace MyRoom
{
	public class CreateFurnitureAcceptManager : ICreateFurnitureAcceptManager
	{
		private int													m_frame_index			= 0;


		
		/// <summary>
		/// フレームインデックスの設定
		/// </summary>
		public int frame_index
		{
			get
			{
				return m_frame_index;
			}
			set
			{
				m_frame_index = value;
			}
		}



		/// <summary>
		/// 受け取り開始
		/// </summary>
		public UnityEngine.Coroutine AcceptStart(Action<ServerApiResult> dst)
		{
			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.AcceptMyRoomRecipe(
				(result)=>{
					ConnectCounter.GetInstance().MinusCount();
					
					if(result != ServerApiResult.GAMEAPIRESULT_OK){
						MyRoomDebug.MyRoomErrorLog("FurnitureCreateManager result: \n{0} {1}", result, result.ToMessage());
					}

					dst(result);
				},
				m_frame_index
			);
		}
	}
}
