// Stand-in for NGUI's UIEventListener (the project only asks whether an object has one).
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
}
