/*
 * Loads and shows a pet model from an asset bundle in its own preview space, scaling the camera
 * values from the pet's preview setting entry. PreviewStartTask is a coroutine: it drops the
 * previous model and material, applies the setting, resets the space, waits for the load, then
 * instantiates the model, parents it and swaps in a preview shader. The material copy made by
 * ShaderChange is kept in a field so that it can be destroyed with the model in DestroyModel or on
 * the next start.
 */
using System.Collections;
using UnityEngine;

namespace UGUI.Preview{
	public class PetViewer : BaseViewer{

		const float CAMERA_SCALE_FIX = 0.0016666667f;// 親オブジェクトのスケール修正値。
		const float CAMERA_SIZE_FIX = 1.0f / 3.0f;// 表示サイズ修正値。

		const float ZOOMIN_COEFFICIENT = 0.5f;// ズームイン時、 previewSetting.defaultZoomValue に対する係数。
		const float ZOOMOUT_COEFFICIENT = 2.0f;// ズームアウト時、 previewSetting.defaultZoomValue に対する係数。

		protected string modelPath;
		protected Animation animCom;
		protected Material material;

		protected override string spacePath { get { return "UGUI/Preview/PetViewer"; } }

		protected override void OnDestroy()
		{
			DestroyModel();
			base.OnDestroy();
		}
		protected override void Reset()
		{
			base.Reset();
			// Lighting and camera movement are off for pets; the model starts turned 20 degrees
			// about Y.
			this.previewSetting.enableLight = false;
			this.previewSetting.enableZoom = true;
			this.previewSetting.enableMove = false;
			this.previewSetting.enableRotate = true;
			this.previewSetting.orthographic = true;
			this.previewSetting.defaultCameraPos = new Vector3(0.0f, 1.3f, -3.0f);
			this.previewSetting.defaultCameraAngle = new Vector3(0, 0, 0);
			this.previewSetting.defaultModelAngle = new Vector3(0, 20, 0);
			this.previewSetting.defaultZoomValue = 1f;
			this.previewSetting.cameraZoomInMax = 0.5f;
			this.previewSetting.cameraZoomOutMax = 2f;
			this.previewSetting.cameraMoveUpMax = 1.0f;
			this.previewSetting.cameraMoveDownMax = -1f;
		}

		public virtual IEnumerator PreviewStartTask(PetsElement petsElement){
			// The old material is destroyed only when an old model exists; the fields are cleared
			// further down either way.
			if(previewModelObj){
				GameObject.Destroy(previewModelObj);
				if(material){
					GameObject.Destroy(material);
				}
			}

			PreviewSettingElement settingElement = GlobalResources.instance.previewSettingData.Find(petsElement.preview_setting);
			// With no setting entry, the previous previewSetting values are reused.
			if (settingElement != null)
			{
				previewSetting.orthographic = settingElement.is_orthographic;
				previewSetting.defaultCameraPos = settingElement.camera_position * CAMERA_SCALE_FIX;
				previewSetting.defaultCameraAngle = settingElement.camera_rotation;
				// For orthographic previews, view_size 300 gives 300 × 0.01 × 1/3 = 1.0, so the
				// zoom limits below become 0.5 and 2.0. For perspective previews view_size is used
				// as is, and SetPreviewSetting applies it as the field of view.
				previewSetting.defaultZoomValue = settingElement.is_orthographic ? settingElement.view_size * 0.01f * CAMERA_SIZE_FIX : settingElement.view_size;
				previewSetting.enableZoom = true;// ギャラリー画面表示での Pinch は許可する。
				previewSetting.cameraZoomInMax = previewSetting.defaultZoomValue * ZOOMIN_COEFFICIENT;
				previewSetting.cameraZoomOutMax = previewSetting.defaultZoomValue * ZOOMOUT_COEFFICIENT;
			}

			space.SetPreviewSetting(previewSetting);
			space.ResetPreviewSpace();

			previewModelObj = null;
			material = null;
			modelPath = petsElement.FullModelPath;

			string err_text = string.Empty;
			UnityEngine.Object resObj = null;
			yield return AssetBundleManager.LoadResourceStart((errText, resourceObj)=>{
				err_text = errText;
				resObj = resourceObj;
			}, modelPath);
			// If the load yields nothing, previewModelObj stays null and nothing else is set up.
			if(resObj){
				previewModelObj = GameObject.Instantiate(resObj) as GameObject;
			}

			if(previewModelObj){
				previewModelObj.transform.SetParent (space.modelRoot, false);
				animCom = previewModelObj.GetComponent<Animation> ();
				ShaderChange();
			}
		}

		/// <summary>
		/// Only the first MeshRenderer is changed, including inactive ones; a SkinnedMeshRenderer
		/// is used only when no MeshRenderer is found. The shared material is copied so that the
		/// bundle's asset is not modified. The shader is replaced only when GetPreviewShader
		/// returns one for the original shader name.
		/// </summary>
		protected virtual void ShaderChange(){
			Renderer render = previewModelObj.GetComponentInChildren<MeshRenderer> (true);
			if (! render) {
				render = previewModelObj.GetComponentInChildren<SkinnedMeshRenderer> (true);
			}
			if (render) {
				material = new Material (render.sharedMaterial);
				Shader shader = avatargen.shaders.GetPreviewShader (render.sharedMaterial.shader.name);
				if (shader) {
					material.shader = shader;
				}
				render.sharedMaterial = material;
			}
		}

		/// <summary>
		/// Runs before the base OnDestroy so the model and material copy are gone before the space
		/// is torn down.
		/// </summary>
		void DestroyModel(){
			if (previewModelObj) {
				GameObject.Destroy (previewModelObj);
			}
			if (material) {
				GameObject.Destroy (material);
			}
			previewModelObj = null;
			material = null;
			modelPath = string.Empty;
			animCom = null;
		}
	}
}
