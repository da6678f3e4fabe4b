/*
 * Binds a toggle row to its element. The saved on/off state is loaded first, each change passes
 * the new bool to the element's action, and reset and editable events keep the toggle current.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Config.Window
{
	
	public class ConfigComponent_Toggle : ConfigComponent
	{
		//==================================================================
		[SerializeField]
		private Text _titleLabel = default;
		public Text titleLabel => this._titleLabel;

		[SerializeField]
		private Toggle _toggle = default;
		private Toggle toggle => this._toggle;
		//==================================================================

		public override ConfigType configType { get { return ConfigType.Toggle; } }
		public override void SetInfo(IConfigElement iElement)
		{
			ConfigElement_Toggle element = (ConfigElement_Toggle)iElement;

			// Assigned before the listener is added, so loading the saved state does not call
			// clickAction.
			this.toggle.isOn = element.loadValue.Invoke();
			this.toggle.onValueChanged.AddListener(element.clickAction);
			this.titleLabel.text = element.titleLabel;
			this.SetEditable(element.loadEditable.Invoke());
			element.onResetValue.AddListener(this.OnResetValue);
			element.onEditableChanged.AddListener(this.SetEditable);
		}

		/// <summary>
		/// Setting isOn raises onValueChanged when the state changes, so a reset also passes the
		/// default through clickAction.
		/// </summary>
		private void OnResetValue(bool defaultValue)
		{
			this.toggle.isOn = defaultValue;
		}
	}
}
