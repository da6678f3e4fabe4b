/*
 * Declares SerifGenerator as a SerifTesterBase subclass with no members of its own.
 */
namespace SerifTester
{
	public class SerifGenerator : SerifTesterBase
	{

	}
}
