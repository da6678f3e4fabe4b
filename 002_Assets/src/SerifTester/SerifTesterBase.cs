/*
 * Declares SerifTesterBase, a memberless MonoBehaviour that the SerifTester classes extend.
 */
using UnityEngine;
using UnityEngine.UI;



namespace SerifTester
{
	public class SerifTesterBase : MonoBehaviour
	{
	}
}
