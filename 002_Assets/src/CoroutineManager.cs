using UnityEngine;

/// <summary>
/// コルーチンを動かす為だけのコンポーネント
/// (持ち主とは別のオブジェクトで動かし、オブジェクトごと破棄して止める)
/// </summary>
public class CoroutineManager : MonoBehaviour
{
}
