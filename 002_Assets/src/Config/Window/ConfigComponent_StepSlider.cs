/*
 * Shows an integer setting as a slider with one text label per step. SetInfo fixes the slider to
 * whole numbers from 0 to label count minus 1, loads the saved value, and forwards every slider
 * change, rounded to int, to the element's click action. The first serialized label is reused and
 * more are cloned into the layout group, one per step. Start later sets the layout spacing so the
 * labels spread across the group width.
 */
using System.Collections;
using UnityEngine;
using UGUI;
using UnityEngine.UI;

namespace Config.Window
{
	
	public class ConfigComponent_StepSlider : ConfigComponent
	{
		//==================================================================
		[SerializeField]
		private Text _titleLabel = default;
		public Text titleLabel => this._titleLabel;

		[SerializeField]
		private HorizontalLayoutGroup _layoutGroup = default;
		private HorizontalLayoutGroup layoutGroup => this._layoutGroup;

		[SerializeField]
		private Text[] _stepTexts = default;
		private Text[] stepTexts
		{
			get { return this._stepTexts; }
			set { this._stepTexts = value; }
		}

		[SerializeField]
		private Slider _slider = default;
		private Slider slider => this._slider;
		//==================================================================

		public override ConfigType configType { get { return ConfigType.StepSlider; } }
		public override void SetInfo(IConfigElement iElement)
		{
			ConfigElement_StepSlider element = (ConfigElement_StepSlider)iElement;

			this.slider.wholeNumbers = true;
			this.slider.minValue = 0f;
			// Example: five step labels give a range of 0 to 4.
			this.slider.maxValue = element.stepLabels.Length - 1;
			this.slider.value = element.loadValue.Invoke();
			this.slider.onValueChanged.AddListener((float val) =>
			{
				// The slider uses whole numbers, so rounding only turns the float value into the
				// int the action takes.
				element.clickAction.Invoke(Mathf.RoundToInt(val));
			});
			this.titleLabel.text = element.titleLabel;



			Text[] stepTexts = new Text[element.stepLabels.Length];
			for (int i = 0; i < stepTexts.Length; i++)
			{
				// Label 0 is reused; the rest are clones added under the layout group.
				stepTexts[i] = i > 0 ? Instantiate(this.stepTexts[0], this.layoutGroup.transform) : this.stepTexts[0];
				stepTexts[i].text = element.stepLabels[i];
			}
			this.stepTexts = stepTexts;
			this.SetEditable(element.loadEditable.Invoke());
			element.onResetValue.AddListener(this.OnResetValue);
			element.onEditableChanged.AddListener(this.SetEditable);
		}

		//   ---------------------
		private IEnumerator Start()
		{
			yield return null;
			float size = this.layoutGroup.RectTransform().Size().x;
			// Spacing is the width divided by the gaps between labels. Example: width 400 with
			// five labels gives 100.
			this.layoutGroup.spacing = size / (this.stepTexts.Length - 1);
		}

		//   ---------------------
		private void OnResetValue(int defaultValue)
		{
			// Assigning the slider value raises onValueChanged when it changes, so a reset is also
			// passed on to the click action.
			this.slider.value = defaultValue;
		}
	}
}
