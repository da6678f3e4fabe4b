using UnityEngine;
using UnityEngine.UI;

using ProjectA.Serif;


namespace SerifTester
{
	public class SerifViewer : SerifTesterBase
	{
	}
}
