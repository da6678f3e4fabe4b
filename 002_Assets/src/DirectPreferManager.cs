/// <summary>
/// 演出（ズームアウト）の優先管理
/// </summary>
public class DirectPreferManager
{
	private bool m_pauseZoomOut = false;	// ズームアウトの一時中断フラグ

	/// <summary>
	/// ズームアウトを一時中断する（一時中断フラグを立てる）
	/// </summary>
	public void PauseZoomOut()
	{
		m_pauseZoomOut = true;
	}
}
