/*
 * Binds a button row to its element: a click runs the element's action, and the title and button
 * label come from the element. Its reset and editable events keep the row current after setup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Config.Window
{

	public class ConfigComponent_Button : ConfigComponent
	{
		//==================================================================
		[SerializeField]
		private Text _titleLabel = default;
		public Text titleLabel => this._titleLabel;

		[SerializeField]
		private Text _buttonLabel = default;
		public Text buttonLabel => this._buttonLabel;

		[SerializeField]
		private Button _buttton = default;
		public Button buttton => this._buttton;

		//==================================================================

		public override ConfigType configType { get { return ConfigType.Button; } }
		public override void SetInfo(IConfigElement iElement)
		{
			// The cast assumes the element matches configType Button; any other element type
			// throws InvalidCastException.
			ConfigElement_Button element = (ConfigElement_Button)iElement;

			this.buttton.onClick.AddListener(element.clickAction);
			this.titleLabel.text = element.titleLabel;
			this.SetEditable(element.loadEditable.Invoke());
			element.onEditableChanged.AddListener(this.SetEditable);
			// The button label works as the row's value: it is read once here and replaced
			// whenever onResetValue fires.
			this.OnResetValue(element.loadValue.Invoke());
			element.onResetValue.AddListener(this.OnResetValue);
		}

		private void OnResetValue(string buttonLabel)
		{
			this.buttonLabel.text = buttonLabel;
		}
	}
}
