/*
 * Loads a model prefab by resource path through AssetBundleManager, instantiates it for preview
 * and passes it to a callback. The display setters write into a PreviewSettingElement created on
 * first use. PreviewStartTask is a coroutine. It waits for the load and only continues if the
 * viewer still exists and still uses this starter. Then it rotates the model to start_angle,
 * points billboards at the preview camera, sets the preview layer, optionally swaps shaders and
 * calls dst.
 */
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

		// モデルの初期の向き（Y 軸の角度）
		public float start_angle { get; set; }

		// 表示設定を 1 項目ずつ指定する（previewSettingElement に入る）
		public bool is_orthographic { set { setting.is_orthographic = value; } }
		public float field_of_view { set { setting.view_size = value; } }
		/// <summary>
		/// field_of_view and full_size both write view_size, so whichever is set last is kept.
		/// </summary>
		public float full_size { set { setting.view_size = value; } }
		public Vector3 camera_position { set { setting.camera_position = value; } }
		public Vector3 camera_rotation { set { setting.camera_rotation = value; } }
		public float DollyInLimit { set { setting.DollyInLimit = value; } }
		public float DollyOutLimit { set { setting.DollyOutLimit = value; } }

		private PreviewSettingElement setting
		{
			// An element assigned from outside is modified in place; otherwise the first setter
			// creates one.
			get { return previewSettingElement ?? (previewSettingElement = new PreviewSettingElement()); }
		}

		public IEnumerator PreviewStartTask(System.Action<GameObject> dst, ModelViewer viewer, Camera camera)
		{
			UnityEngine.Object prefab = null;
			yield return AssetBundleManager.LoadResourceStart((err_text, res_obj)=> 
			{
				prefab = res_obj;
				// Drops the loaded object if the viewer was destroyed during the load.
				if (!(bool)viewer)
				{
					prefab = null;
				}
			}, m_resource_path);

			// Skips the result when another starter replaced this one on the viewer during the
			// load.
			if (prefab && viewer && (viewer.currentPreviewStarter == this))
			{
				GameObject preview_object = GameObject.Instantiate(prefab) as GameObject;
				preview_object.transform.localEulerAngles = new Vector3(0f, start_angle, 0f);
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
