/*
 * Binds a text input row to its element. The character limit, content type, placeholder and stored
 * value come from the element, and each edit passes the new string to the element's action. Reset
 * and editable events update the field afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Config.Window
{
	
	public class ConfigComponent_InputText : ConfigComponent
	{
		//==================================================================
		[SerializeField]
		private Text _titleLabel = default;
		public Text titleLabel => this._titleLabel;

		[SerializeField]
		private InputField _input = default;
		private InputField input => this._input;
		//==================================================================

		public override ConfigType configType { get { return ConfigType.InputText; } }
		public override void SetInfo(IConfigElement iElement)
		{
			ConfigElement_InputText element = (ConfigElement_InputText)iElement;

			this.input.characterLimit = element.maxChara;
			this.input.contentType = element.contentType;
			((Text)this.input.placeholder).text = element.placeHolder;
			// The stored value is loaded before the listener is added, so this first assignment is
			// not passed on to clickAction.
			this.input.text = element.loadValue.Invoke();
			this.input.onValueChanged.AddListener(element.clickAction);
			this.titleLabel.text = element.titleLabel;
			this.SetEditable(element.loadEditable.Invoke());
			element.onResetValue.AddListener(this.OnResetValue);
			element.onEditableChanged.AddListener(this.SetEditable);
		}

		/// <summary>
		/// Setting text through the property raises onValueChanged, so a reset also reaches
		/// clickAction as a normal edit.
		/// </summary>
		private void OnResetValue(string text)
		{
			this.input.text = text;
		}
	}
}
