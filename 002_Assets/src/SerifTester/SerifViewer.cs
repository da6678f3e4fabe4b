/*
 * Declares SerifViewer, a SerifTesterBase subclass with no members.
 */
using UnityEngine;
using UnityEngine.UI;



namespace SerifTester
{
	public class SerifViewer : SerifTesterBase
	{
	}
}
