// Stand-in for the SmartBeat crash-report SDK's SmartBeatBehaviour (SmartBeat): a service object that reports nothing.
using UnityEngine;

namespace SmartBeat
{
	public class SmartBeatBehaviour : MonoBehaviour
	{
	}
}
