

/*
 * Declares HonorificsTags, a SerifTesterBase subclass with no members.
 */
namespace SerifTester
{
	public class HonorificsTags : SerifTesterBase
	{
	}
}
