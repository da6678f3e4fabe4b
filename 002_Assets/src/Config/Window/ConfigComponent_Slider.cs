/*
 * Binds a slider row to its element. The start value, the title and the labels at both ends come
 * from the element, and each move passes the new float to the element's action. Reset and editable
 * events keep the slider current after setup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Config.Window
{
	
	public class ConfigComponent_Slider : ConfigComponent
	{
		//==================================================================
		[SerializeField]
		private Text _titleLabel = default;
		public Text titleLabel => this._titleLabel;

		[SerializeField]
		private Text _minLabel = default;
		private Text minLabel => this._minLabel;

		[SerializeField]
		private Text _maxLabel = default;
		private Text maxLabel => this._maxLabel;

		[SerializeField]
		private Slider _slider = default;
		private Slider slider => this._slider;
		//==================================================================

		public override ConfigType configType { get { return ConfigType.Slider; } }
		public override void SetInfo(IConfigElement iElement)
		{
			ConfigElement_Slider element = (ConfigElement_Slider)iElement;

			// The value is set before the listener is added, so loading the saved value is not
			// reported back through clickAction.
			this.slider.value = element.loadValue.Invoke();
			this.slider.onValueChanged.AddListener(element.clickAction);
			this.titleLabel.text = element.titleLabel;
			this.minLabel.text = element.minLabel;
			this.maxLabel.text = element.maxLabel;
			this.SetEditable(element.loadEditable.Invoke());
			element.onResetValue.AddListener(this.OnResetValue);
			element.onEditableChanged.AddListener(this.SetEditable);
		}

		/// <summary>
		/// Slider.value clamps to the slider's min and max and raises onValueChanged when the value
		/// changes, so a reset also runs clickAction.
		/// </summary>
		private void OnResetValue(float defaultValue)
		{
			this.slider.value = defaultValue;
		}
	}
}
