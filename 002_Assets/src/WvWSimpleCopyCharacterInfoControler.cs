using System.Collections;

/// <summary>
/// WvW簡易コピーキャラクター情報
/// </summary>
public class WvWSimpleCopyCharacterInfoControler
{
	/// <summary> WvW簡易コピーキャラクター情報 </summary>
	private WvwSimpleCopyCharacterInfo? m_CopyCharaInfo;

	/// <summary> 通信成功か </summary>
	private bool m_IsResultOK;

	// ===========================================================

	/// <summary>
	/// WvW簡易コピーキャラクター情報
	/// </summary>
	public WvwSimpleCopyCharacterInfo? CopyCharaInfo { get { return m_CopyCharaInfo; } }

	/// <summary>
	/// 通信成功か
	/// </summary>
	public bool IsResultOK { get { return m_IsResultOK; } }

	/// <summary>
	/// 情報を更新
	/// </summary>
	public IEnumerator UpdateInfo()
	{
		yield return CommonApi.WorldOverCharacterInfoGetStart((ServerApiResult res, WvwSimpleCopyCharacterInfo? dst) =>
		{
			m_IsResultOK = res == ServerApiResult.GAMEAPIRESULT_OK;
			m_CopyCharaInfo = dst;
		});
	}
}
