/*
 * Static text row that shows the element's title and follows its editable state; it has no value
 * and no reset handling.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Config.Window
{
	
	public class ConfigComponent_TextLine : ConfigComponent
	{
		//==================================================================
		[SerializeField]
		private Text _label = default;
		private Text label => this._label;
		//==================================================================

		public override ConfigType configType { get { return ConfigType.TextLine; } }
		public override void SetInfo(IConfigElement iElement)
		{
			ConfigElement_TextLine element = (ConfigElement_TextLine)iElement;

			// The element's title is the row's whole content, so there is no separate title label.
			this.label.text = element.titleLabel;
			this.SetEditable(element.loadEditable.Invoke());
			element.onEditableChanged.AddListener(this.SetEditable);
		}
	}
}
