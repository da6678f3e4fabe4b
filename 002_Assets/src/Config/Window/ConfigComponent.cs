/*
 * Base for config UI elements: Create loads the prefab chosen by the element's type under the
 * parent and calls SetInfo on it. SetEditable hides the element, or shows it dimmed and
 * non-interactive unless the state is Ok.
 */
using UnityEngine;
using UGUI;

namespace Config.Window
{

	public abstract class ConfigComponent : MonoBehaviour
	{
		public abstract ConfigType configType { get; }
		public abstract void SetInfo(IConfigElement iElement);

		protected ConfigEditableType editableType { get; set; }


		//-------------------------------InstantiateがUIで使われているのでnew static

		public new static ConfigComponent Create(Transform parent, IConfigElement elemenet)
		{
			string resourcePath = "UGUI/Config/ConfigComponent_" + elemenet.type;
			var component = UGUI.UIUtil.CreateUI<ConfigComponent>(resourcePath, parent);
			component.SetInfo(elemenet);
			return component;
		}


		public virtual void SetEditable(ConfigEditableType editableType)
		{
			// Repeated calls with the same state do nothing, including a first call whose state
			// equals the property's default value.
			if (this.editableType == editableType)
			{
				return;
			}

			if (editableType == ConfigEditableType.Hide)
			{
				this.gameObject.SetActive(false);
				this.editableType = editableType;
				return;
			}

			// Any shown state other than Ok is shown at half alpha and cannot be used.
			bool isEditable = editableType == ConfigEditableType.Ok;

			var canvasGroup = this.CanvasGroup();
			canvasGroup.alpha = isEditable ? 1f : 0.5f;
			canvasGroup.interactable = isEditable;
			this.gameObject.SetActive(true);
			this.editableType = editableType;
		}
	}
}
