using System.Collections;
using UnityEngine;

namespace UGUI.Preview
{
	public class PreviewStarterAssetBundle : IPreviewStarter
	{
		private string m_resource_path;
		private bool m_change_preview_shader = true;

		public PreviewSettingElement previewSettingElement { get; set; }

		public string resource_path{ set { m_resource_path = value; } }
		public bool change_preview_shader { set { m_change_preview_shader = value; } }

		public IEnumerator PreviewStartTask(System.Action<GameObject> dst, ModelViewer viewer, Camera camera)
		{
			UnityEngine.Object prefab = null;
			yield return AssetBundleManager.LoadResourceStart((err_text, res_obj)=> 
			{
				prefab = res_obj;
				if (!(bool)viewer)
				{
					prefab = null;
				}
			}, m_resource_path);

			if (prefab && viewer && (viewer.currentPreviewStarter == this))
			{
				GameObject preview_object = GameObject.Instantiate(prefab) as GameObject;
				BillBoardObject[] board_objs = preview_object.GetComponentsInChildren<BillBoardObject>(true);
				if (board_objs != null)
				{
					for (int i = 0; i < board_objs.Length; i++)
					{
						board_objs[i].TargetCamera = camera;
					}
				}

				CommonApiBase.SetLayer(preview_object.transform, AvabelLayerMask.inst.PREVIEW);
				if(m_change_preview_shader) CommonApi.ChangePreviewShader(preview_object);
				dst(preview_object);
			}
			yield break;
		}



	}
}
