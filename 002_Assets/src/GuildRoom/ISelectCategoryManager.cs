namespace GuildRoom
{
	// 選択している家具カテゴリ
	public interface ISelectCategoryManager
	{
		int furniture_category { set; }
	}
}
