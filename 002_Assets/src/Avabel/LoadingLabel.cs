using UnityEngine;

namespace Avabel
{
	/// <summary>
	/// ダウンロードのプログレスバーに表示する文言ラベル
	/// </summary>
	public class LoadingLabel : MonoBehaviour
	{
	}
}
