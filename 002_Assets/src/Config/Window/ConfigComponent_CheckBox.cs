/*
 * Shows a row of toggles for a check-box setting whose value is an int bit mask, with bit i
 * standing for box i. SetInfo clones the first serialized box once per label, sets each toggle
 * from the loaded mask, and hooks clicks, resets and editable changes from the element. A click
 * rebuilds the whole mask and passes it to the element's click action, and a reset writes a mask
 * back onto the toggles. Start later splits the row width evenly among the children.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UGUI;
using UnityEngine.UI;

namespace Config.Window
{
	public class ConfigComponent_CheckBox : ConfigComponent
	{
		//==================================================================
		[SerializeField]
		private Text _titleLabel = default;
		public Text titleLabel => this._titleLabel;

		[SerializeField]
		private GameObject[] _boxes = default;
		public GameObject[] boxes
		{
			get { return this._boxes; }
			private set { this._boxes = value; }
		}

		/// <summary>
		/// Receives the full bit mask after each click; it is set from the element in SetInfo.
		/// </summary>
		private UnityEngine.Events.UnityAction<int> clickAction { get; set; }

		private int bitMask { get; set; }
		//==================================================================

		public override ConfigType configType { get { return ConfigType.CheckBox; } }
		public override void SetInfo(IConfigElement iElement)
		{
			ConfigElement_CheckBox element = (ConfigElement_CheckBox)iElement;

			this.clickAction = element.clickAction;
			this.titleLabel.text = element.titleLabel;
			this.bitMask = element.loadValue.Invoke();

			GameObject[] boxes = new GameObject[element.buttonLabels.Length];
			for (int i = 0; i < boxes.Length; i++)
			{
				// Box 0 is reused and later boxes are clones placed under the same parent, so the
				// serialized array only needs its first entry.
				boxes[i] = i > 0 ? Instantiate(this.boxes[0], this.boxes[0].transform.parent) : this.boxes[0];
				boxes[i].GetComponentInChildren<Text>().text = element.buttonLabels[i];
				Toggle toggle = boxes[i].GetComponent<Toggle>();
				// Example: a loaded mask of 5 (binary 101) turns on boxes 0 and 2 and leaves box 1
				// off.
				toggle.isOn = ((this.bitMask & (1 << i)) > 0);
				toggle.onValueChanged.AddListener(this.OnClick);
				boxes[i].SetActive(true);
			}

			this.boxes = boxes;
			this.SetEditable(element.loadEditable.Invoke());
			element.onResetValue.AddListener(this.OnResetValue);
			element.onEditableChanged.AddListener(this.SetEditable);
		}

		private void OnClick(bool isOn)
		{
			// The mask is rebuilt from every toggle because the bool argument does not say which
			// box changed.
			this.bitMask = 0;
			for (int i = 0; i < this.boxes.Length; i++)
			{
				Toggle toggle = this.boxes[i].GetComponent<Toggle>();
				this.bitMask |= toggle.isOn ? 1 << i : 0;
			}

			this.clickAction.Invoke(this.bitMask);
		}

		private void OnResetValue(int bitmask)
		{
			for (int i = 0; i < this.boxes.Length; i++)
			{
				Toggle toggle = this.boxes[i].GetComponent<Toggle>();
				// Setting isOn raises onValueChanged when the value changes, which runs OnClick
				// and reports the new mask through the click action.
				toggle.isOn = ((bitmask & (1 << i)) > 0);
			}
		}

		//   ---------------------
		private IEnumerator Start()
		{
			// Waits one frame before reading sizes. Example: width 600, padding 10 and 10, and
			// three children give each child 193.33.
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
