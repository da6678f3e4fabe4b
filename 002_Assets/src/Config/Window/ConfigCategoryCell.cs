/*
 * Category cell in the config window that shows a name and a selected or unselected look. SetInfo
 * stores its name and position, and SetSelect switches the text color and the highlight image
 * together.
 */
using UnityEngine;

namespace Config.Window
{
	public class ConfigCategoryCell : UGUI.ButtonControlBase<ConfigCategoryCell>
	{
		[SerializeField]
		private UnityEngine.UI.Text _titleText = default;
		private UnityEngine.UI.Text titleText => this._titleText;
		[SerializeField]
		private UnityEngine.UI.Image _selectImage = default;
		private UnityEngine.UI.Image selectImage => this._selectImage;


		/// <summary>
		/// 上から何個目のCellか
		/// </summary>
		public int index { get; private set; }

		protected override void Awake()
		{
			base.Awake();
			// Every cell starts unselected, so the highlight appears only after an explicit
			// SetSelect(true).
			this.SetSelect(false);
		}

		public void SetSelect(bool isOn)
		{
			if (isOn)
			{
				this.titleText.color = UGUI.UIUtil.DefaultSelectColor;
				this.selectImage.gameObject.SetActive(true);
			}
			else
			{
				this.titleText.color = UGUI.UIUtil.DefaultNonSelectColor;
				this.selectImage.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// The index is kept so a click can be mapped back to the category's position in the list.
		/// </summary>
		public void SetInfo(int index, string name)
		{
			this.titleText.text = name;
			this.index = index;
		}
	}
}
