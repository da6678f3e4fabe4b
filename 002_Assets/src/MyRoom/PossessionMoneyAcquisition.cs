/*
 * Sends a character status request and keeps the money value from its response. The connect
 * counter wraps the exchange, and dst runs after the value is stored. The setter lets callers
 * change the kept value without sending a request.
 */
using System;

namespace MyRoom
{
	public class PossessionMoneyAcquisition : IPossessionMoneyAcquisition
	{
		private int								m_possession_money				= 0;



		/// <summary>
		/// 所持金
		/// </summary>
		public int possession_money
		{
			get
			{
				return m_possession_money;
			}
			set
			{
				m_possession_money = value;
			}
		}



		/// <summary>
		/// 取得開始
		/// </summary>
		public UnityEngine.Coroutine UpdateStart(Action dst)
		{
			ConnectCounter.GetInstance().PlusCount();
			return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
				(response)=>
				{
					ConnectCounter.GetInstance().MinusCount();
					m_possession_money = response.inHaveMoney;
					dst();
				},
				new ChrStatRequestPacket()
			);
		}
	}
}
