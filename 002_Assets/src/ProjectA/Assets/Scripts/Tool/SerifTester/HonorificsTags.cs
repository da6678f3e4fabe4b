using ProjectA.Serif;


namespace SerifTester
{
	public class HonorificsTags : SerifTesterBase
	{
	}
}
