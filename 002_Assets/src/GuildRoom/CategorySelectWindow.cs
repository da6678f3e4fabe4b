/*
 * Shows a category picker window. Create loads the prefab; the caller then supplies the object
 * that receives the choice, the bar metadata and a close callback. Choosing a bar and pressing
 * cancel both end in Callback, which runs the caller's callback and destroys the window; only a
 * bar choice writes the category first.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GuildRoom
{
	public class CategorySelectWindow : UiPanelControl
	{
		[SerializeField]
		private UILabel m_title_label = null;
		[SerializeField]
		private UILabel m_cancel_button_label = null;
		[SerializeField]
		private BarListManager m_bar_list = null;
		[SerializeField]
		private BarPageControl m_bar_page_control = null;
		private UIFocusableComponent m_focus = null;
		private System.Action m_callback = null;
		private BarCommand m_bar_command = null;

		public System.Action callback
		{
			set
			{
				m_callback = value;
			}
		}

		public static CategorySelectWindow Create()
		{
			var obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildRoom/CategorySelectWindow", false);
			return obj.GetComponent<CategorySelectWindow>();
		}

		protected override void Awake()
		{
			base.Awake();

			// The cancel button gets an action component that calls Callback directly.
			var callback_ctrl = m_cancel_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>();
			callback_ctrl.action = Callback;

			m_title_label.text = StringTable.GetStringTable(StringTable.TableData.GR_CATEGORY_WINDOW_TITLE);
			m_cancel_button_label.text = StringTable.GetStringTable(StringTable.TableData.COM_CANCEL);

			m_bar_command = new BarCommand();
			// The bar command reuses Callback, so a selection closes the window just as cancel
			// does.
			m_bar_command.callback = Callback;

			m_bar_list.bar_command = m_bar_command;
		}

		public void SetSelectCategoryManager(ISelectCategoryManager select_category_manager)
		{
			m_bar_command.select_category_manager = select_category_manager;
		}

		public void SetCategories(CategoryBar.BarMetaData[] meta_datas)
		{
			m_bar_list.meta_datas = meta_datas;
		}

		private void Start()
		{
			// Focus targets are rebuilt whenever the bar list reports a change, as well as once
			// here.
			m_bar_list.list_chagne_event = UpdateFocusObjects;
			UpdateFocusObjects();
		}

		public override void OnChildClick(GameObject component)
		{
			ButtonCommandComponent button_command = component.GetComponent<ButtonCommandComponent>();
			if (button_command != null)
			{
				button_command.Execute();
			}
		}

		public override void OnBackKey()
		{
			// The back key goes through the same click path as the cancel button.
			OnChildClick(m_cancel_button_label.transform.parent.gameObject);
		}

		private void UpdateFocusObjects()
		{
			List<GameObject> obj_list = new List<GameObject>(m_bar_list.GetFocusObjects());
			obj_list.AddRange(m_bar_page_control.GetFocusObjList().ToArray());
			obj_list.Add(m_cancel_button_label.transform.parent.gameObject);

			// The previous focus object is destroyed first, so only one focus component drives the
			// cursor.
			if (m_focus)
			{
				Destroy(m_focus.gameObject);
			}

			m_focus = UIFocusableComponent.CreateAndSetFocus(obj_list.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		}

		private void Callback()
		{
			if (m_callback != null)
			{
				m_callback();
			}
			Destroy(gameObject);
		}

		public class BarCommand : IBarCommand
		{
			private ISelectCategoryManager m_select_category_manager;
			private System.Action m_callback;
			public ISelectCategoryManager select_category_manager
			{
				set
				{
					m_select_category_manager = value;
				}
			}
			public System.Action callback
			{
				set
				{
					m_callback = value;
				}
			}

			public void Execute(BarBase bar)
			{
				// The metadata must be a CategoryBar.BarMetaData; any other type makes the
				// explicit cast throw InvalidCastException.
				CategoryBar.BarMetaData meta_data = (CategoryBar.BarMetaData)bar.MetaData;
				// Without a manager no category is stored, but the callback still runs and closes
				// the window.
				if(m_select_category_manager != null)
				{
					m_select_category_manager.furniture_category = meta_data.category;
				}
				if(m_callback != null)
				{
					m_callback();
				}
			}
		}
	}
}
