/*
 * Caches a money balance that is reloaded from a server stat response and changed locally by
 * signed amounts that cannot make it negative.
 */
namespace WvW
{
    public class MoneyManager
    {
        int m_money;

        public UnityEngine.Coroutine UpdateStart(System.Action dst)
        {
            ConnectCounter.GetInstance().PlusCount();

            return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((cpacket) =>
            {
                // Balances the PlusCount above; m_money is set before dst runs, so the callback
                // reads the new value.
                ConnectCounter.GetInstance().MinusCount();

                m_money = cpacket.inHaveMoney;
                dst();
            }, new ChrStatRequestPacket());
        }

        public int money
        {
            get
            {
                return m_money;
            }
        }

        public bool FluctuateMoeny(int value)
        {
            int dstMoney = m_money + value;
            // E.g. 50 with -80 gives -30: the balance is kept and false is returned.
            if (dstMoney >= 0)
            {
                m_money = dstMoney;
                return true;
            }

            return false;
        }

    }
}
