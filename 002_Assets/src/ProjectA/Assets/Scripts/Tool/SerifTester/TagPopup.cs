using UnityEngine;
using UnityEngine.UI;

using Object = UnityEngine.Object;

using ProjectA.Serif;



namespace SerifTester
{
	public class TagPopup : SerifTesterBase
	{
	}
}
