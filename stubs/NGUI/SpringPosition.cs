// Stand-in for NGUI's SpringPosition (the project only finds it and switches it off; it moves nothing by itself).
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
}
