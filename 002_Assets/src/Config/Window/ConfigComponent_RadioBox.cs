/*
 * Shows a row of toggles for a setting whose value is one selected index. SetInfo clones the first
 * serialized box for each label, turns on only the box matching the loaded index, and puts every
 * toggle in one toggle group that may not be switched fully off. A click reports the index of the
 * box that is on through the element's click action, and a reset turns on the box at the given
 * index. Start later splits the row width evenly among the children.
 */
using System.Collections;
using UnityEngine;
using UGUI;
using UnityEngine.UI;

namespace Config.Window
{
	public class ConfigComponent_RadioBox : ConfigComponent
	{
		//==================================================================
		[SerializeField]
		private Text _titleLabel = default;
		public Text titleLabel => this._titleLabel;

		[SerializeField]
		private ToggleGroup _toggleGroup = default;
		private ToggleGroup toggleGroup => this._toggleGroup;

		[SerializeField]
		private GameObject[] _boxes = default;
		public GameObject[] boxes
		{
			get { return this._boxes; }
			private set { this._boxes = value; }
		}

		/// <summary>
		/// Receives the selected index; it is set from the element in SetInfo.
		/// </summary>
		private UnityEngine.Events.UnityAction<int> clickAction { get; set; }
		//==================================================================

		public override ConfigType configType { get { return ConfigType.RadioBox; } }
		public override void SetInfo(IConfigElement iElement)
		{
			ConfigElement_RadioBox element = (ConfigElement_RadioBox)iElement;

			// With switch-off disallowed, clicking the box that is already on cannot leave the
			// group with no selection.
			this.toggleGroup.allowSwitchOff = false;
			this.clickAction = element.clickAction;
			this.titleLabel.text = element.titleLabel;
			int currentIndex = element.loadValue.Invoke();

			GameObject[] boxes = new GameObject[element.buttonLabels.Length];
			for (int i = 0; i < boxes.Length; i++)
			{
				boxes[i] = i > 0 ? Instantiate(this.boxes[0], this.boxes[0].transform.parent) : this.boxes[0];
				boxes[i].GetComponentInChildren<Text>().text = element.buttonLabels[i];
				Toggle toggle = boxes[i].GetComponent<Toggle>();
				// If the loaded index is outside 0 to label count minus 1, no box starts on.
				toggle.isOn = (i == currentIndex);
				toggle.onValueChanged.AddListener(this.OnClick);
				this.toggleGroup.RegisterToggle(toggle);
				toggle.group = this.toggleGroup;
				boxes[i].SetActive(true);
			}

			this.boxes = boxes;
			this.SetEditable(element.loadEditable.Invoke());
			element.onResetValue.AddListener(this.OnResetValue);
			element.onEditableChanged.AddListener(this.SetEditable);
		}

		private void OnClick(bool isOn)
		{
			// Turning one box on also turns another off, so the off event is ignored and a change
			// is reported from the on event only.
			if (!isOn) return;
			for (int i = 0; i < this.boxes.Length; i++)
			{
				Toggle toggle = this.boxes[i].GetComponent<Toggle>();
				if (toggle.isOn)
				{
					// The scan stops at the first box that is on, and that index is the value
					// passed on.
					this.clickAction.Invoke(i);
					break;
				}
			}
		}

		private void OnResetValue(int defaultValue)
		{
			for (int i = 0; i < this.boxes.Length; i++)
			{
				Toggle toggle = this.boxes[i].GetComponent<Toggle>();
				// Example: a default of 2 turns on box 2; through the group and onValueChanged
				// this can also run OnClick and report 2.
				toggle.isOn = (i == defaultValue);
			}
		}

		//   ---------------------
		private IEnumerator Start()
		{
			// Waits one frame before reading sizes, then gives each child the row width minus left
			// and right padding, divided by the child count.
			yield return null;
			RectOffset padding = this.GetComponent<HorizontalOrVerticalLayoutGroup>().padding;
			float size = this.RectTransform().sizeDelta.x;
			size -= padding.left + padding.right;
			size /= this.transform.childCount;
			foreach (RectTransform rtm in this.transform)
			{
				rtm.SetSizeDeltaX(size);
			}
		}
	}
}
