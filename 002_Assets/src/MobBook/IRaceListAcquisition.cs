namespace MobBook
{
	//! 種族リストの取得
	public interface IRaceListAcquisition
	{
		RaceBar.BarMetaData[] races { get; }

		//! 更新
		void Update();
	}
}
