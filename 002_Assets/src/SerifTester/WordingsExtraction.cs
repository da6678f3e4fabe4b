/*
 * Declares WordingsExtraction, a SerifTesterBase subclass with no members.
 */
using UnityEngine;
using UnityEngine.UI;


using Object = UnityEngine.Object;


namespace SerifTester
{
	public class WordingsExtraction : SerifTesterBase
	{
	}
}
