public interface IAtlasPearArrayBuilder
{
	void CreateAtlasPearArray();

	void SetAtlas();

	AtlasPearArray GetAtlasPearArray();
}
