using System.Collections;
using UnityEngine;

namespace UGUI.Preview
{
	/// <summary>
	/// ModelViewer に表示するモデルを用意する
	/// </summary>
	public interface IPreviewStarter
	{
		/// <summary>
		/// カメラなどの表示設定（無ければ null）
		/// </summary>
		PreviewSettingElement previewSettingElement { get; }

		/// <summary>
		/// モデルを作って dst に渡す
		/// </summary>
		IEnumerator PreviewStartTask(System.Action<GameObject> dst, ModelViewer viewer, Camera camera);
	}
}
