namespace PaidShop
{
	/** ガチャを回す際に使うもの */
	public enum SpinType
	{
		Gem,		/** ジェム */
		Ticket,		/** ガチャチケット */
		Free,		/** 無料 */
	}
}
