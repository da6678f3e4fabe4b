/*
 * Collects recipient ids through AddAddress, then Transmission sends one bulk mail to all of them
 * and passes the server result to the callback.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// メール一括送信マネージャー
/// </summary>
public class MailMultiTransmissionManager : IMailMultiTransmissionManager {

	// オンラインサーバーへの送信
	public void Transmission(System.Action<ServerApiResult> dst, string subject, string message)
	{
		CommonUtilBase.CreateConnectDialog();
		CommonApi.FriendMailMultiPost(
				(result)=>
				{
					// Closes the connect dialog before handing the result to dst.
					CommonUtilBase.DeleteConnectDialog();
					dst(result);
				},
				m_address_infos.ConvertAll(item => item.id).ToArray(),
				subject,
				message
		);
	}

	// 送信先の設定
	public void AddAddress(int id)
	{
		// Ids are not deduplicated.
		m_address_infos.Add(new AddressInfo(){ id = id });
	}

	public class AddressInfo
	{
		public int id;
	}
	private List<AddressInfo> m_address_infos = new List<AddressInfo>();
}
