/*
 * Blank row whose height is scaled by the element's space factor to separate other rows in the
 * layout.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Config.Window
{
	
	public class ConfigComponent_Space : ConfigComponent
	{
		//==================================================================
		[SerializeField]
		private LayoutElement _element = default;
		private LayoutElement layoutElement => this._element;
		//==================================================================

		public override ConfigType configType { get { return ConfigType.Space; } }
		public override void SetInfo(IConfigElement iElement)
		{
			ConfigElement_Space element = (ConfigElement_Space)iElement;

			// The factor multiplies the prefab's height: a preferred height of 20 with space 3
			// becomes 60.
			this.layoutElement.preferredHeight *= element.space;
			this.SetEditable(element.loadEditable.Invoke());
			element.onEditableChanged.AddListener(this.SetEditable);
		}
	}
}
