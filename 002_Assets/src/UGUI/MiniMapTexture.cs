using UnityEngine;

namespace UGUI
{
	/// <summary>
	/// ミニマップに表示する画像（マップの「*_minimap_texture」オブジェクトに付く）
	/// </summary>
	public class MiniMapTexture : MonoBehaviour
	{
		public Texture m_Texture;
	}
}
