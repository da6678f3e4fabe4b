/*
 * Shows furniture models in a preview space that is configured from the starter's
 * PreviewSettingElement. PreviewStart first clears the previous model and applies the settings to
 * the space. It then runs the starter's coroutine, which loads the model and hands it back through
 * a callback that attaches it under the model root. Clear destroys the current model together with
 * its per-renderer material copies and forgets the starter.
 */
using UnityEngine;

namespace UGUI.Preview
{
	public class ModelViewer : BaseViewer
	{
		public IPreviewStarter currentPreviewStarter { get; private set; }

		protected override string spacePath { get { return "UGUI/Preview/FurnitureViewer"; } }

		/// <summary>
		/// Defaults used when a starter carries no PreviewSettingElement; all controls are on and
		/// the camera is orthographic.
		/// </summary>
		protected override void Reset()
		{
			base.Reset();
			this.previewSetting.enableLight = true;
			this.previewSetting.enableZoom = true;
			this.previewSetting.enableMove = true;
			this.previewSetting.enableRotate = true;
			this.previewSetting.orthographic = true;
			this.previewSetting.defaultCameraPos = new Vector3(0.0f, 1.3f, -3.0f);
			this.previewSetting.defaultCameraAngle = new Vector3(0, 0, 0);
			this.previewSetting.defaultModelAngle = new Vector3(0, 0, 0);
			this.previewSetting.defaultZoomValue = 1f;
			this.previewSetting.cameraZoomInMax = 0.5f;
			this.previewSetting.cameraZoomOutMax = 2f;
			this.previewSetting.cameraMoveUpMax = 1.0f;
			this.previewSetting.cameraMoveDownMax = -1f;
		}

		/// <summary>
		/// Clear must run before currentPreviewStarter is assigned, because Clear resets it to
		/// null.
		/// </summary>
		public void PreviewStart(IPreviewStarter preview_starter)
		{
			Clear();
			currentPreviewStarter = preview_starter;

			PreviewSettingElement settingElement = preview_starter.previewSettingElement;
			// With no setting element, the values left by Reset or by an earlier preview stay in
			// effect.
			if (settingElement != null)
			{
				// Equal dolly limits leave no zoom range, so zoom is turned off; for example,
				// limits 1 and 1 give enableZoom false.
				previewSetting.enableZoom = settingElement.DollyInLimit != settingElement.DollyOutLimit;
				previewSetting.orthographic = settingElement.is_orthographic;
				previewSetting.defaultCameraPos = settingElement.camera_position;
				previewSetting.defaultCameraAngle = settingElement.camera_rotation;
				previewSetting.defaultZoomValue = settingElement.view_size;
				previewSetting.cameraZoomInMax = settingElement.DollyInLimit;
				previewSetting.cameraZoomOutMax = settingElement.DollyOutLimit;
			}

			space.SetPreviewSetting(previewSetting);
			// The space is reset now so the camera is placed before loading, and reset again once
			// the model is attached.
			space.ResetPreviewSpace();

			CommonUtilBase.StartCoroutine(preview_starter.PreviewStartTask((preview_object)=> 
			{
				// Passing false keeps the model's local transform, so it sits relative to
				// modelRoot.
				preview_object.transform.SetParent(space.modelRoot, false);
				previewModelObj = preview_object;
				space.ResetPreviewSpace();
			}, this, space.previewCamera));
		}

		public void Clear()
		{
			if (previewModelObj)
			{
				Renderer[] model_renderers = previewModelObj.GetComponentsInChildren<Renderer>();
				if (model_renderers != null)
				{
					foreach (var render in model_renderers)
					{
						// Reading Renderer.materials yields per-renderer copies, which are
						// destroyed here so they do not outlive the model.
						Material[] materials = render.materials;
						if (materials != null)
						{
							for (int i = materials.Length - 1; i >= 0; i--)
							{
								GameObject.DestroyImmediate(materials[i]);
							}
						}
						materials = null;
					}
				}
				GameObject.Destroy(previewModelObj);
			}
            currentPreviewStarter = null;
		}

	}
}
