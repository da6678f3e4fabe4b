using UnityEngine;
using UnityEngine.UI;

using ProjectA.Serif;

using Object = UnityEngine.Object;


namespace SerifTester
{
	public class WordingsExtraction : SerifTesterBase
	{
	}
}
