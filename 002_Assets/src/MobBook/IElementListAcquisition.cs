namespace MobBook
{
	//! 属性リストの取得
	public interface IElementListAcquisition
	{
		ElementBar.BarMetaData[] elements { get; }

		//! 更新
		void Update();
	}
}
