/*
 * Lets the player pick a furniture category from a bar list. Clicking a bar records its category
 * id and enables OK. OK and Cancel each run the caller's action and then destroy the window, so
 * the caller should read select_category inside the OK action. The back key behaves like Cancel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MyRoom
{
	public class FurnitureCategorySelectWindow : UiPanelControl
	{
		[SerializeField]
		private UILabel m_title_label;
		[SerializeField]
		private UITextButton m_ok_button;
		[SerializeField]
		private UITextButton m_cancel_button;
		[SerializeField]
		private BarListManager m_bar_list;
		private UIFocusableComponent m_focus;
	
		/// <summary>
		/// Stays 0 until a bar click; OK cannot be pressed before then because it starts disabled.
		/// </summary>
		private int m_select_category;

		public FurnitureCategorySelectWindow()                                                                    // default
		{
		}

		public static FurnitureCategorySelectWindow Create()
		{
			return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/MyRoom/FurnitureCategorySelectWindow")
				.GetComponent<FurnitureCategorySelectWindow>();
		}

		protected string title_label_text { set { m_title_label.text = value; } }
		protected UITextButton ok_button   { get { return m_ok_button;       } }
		protected UITextButton cancle_button         { get { return m_cancel_button;   } }

		public int select_category { get { return m_select_category; } }

		protected override void Awake()
		{
			base.Awake();

			m_ok_button.		 gameObject.AddComponent<ActionCommandComponent>();
			m_cancel_button.	 gameObject.AddComponent<ActionCommandComponent>();

			// Protected virtual, so a subclass can replace what a bar click records.
			m_bar_list.SetBarClickAction(ClickFurnitureCategoryBar);
			m_bar_list.list_chagne_event = UpdateFocus;

			m_title_label.text       = StringTable.GetStringTable( StringTable.TableData.Furniture_SelectCategory_CategorySelect);
			m_ok_button.label_text   = StringTable.GetStringTable( StringTable.TableData.Furniture_SelectCategory_Sort);
			m_cancel_button.label_text      = StringTable.GetStringTable( StringTable.TableData.Common_Cancel);

			m_ok_button.is_enabled = false;
		}

		public void SetFurnitureCategories(FurnitureCategoryBar.BarMetaData[] meta_datas)
		{
			m_bar_list.meta_datas = meta_datas;
			// Called after assigning the data, so any click it triggers enables OK and sets the
			// category.
			m_bar_list.FirstBarClick();

			UpdateFocus();
		}

		public void SetOKButtonCommand(System.Action dst)
		{
			// dst runs before Destroy, so select_category can still be read inside it.
			m_ok_button.gameObject.GetComponent<ActionCommandComponent>().action = () =>
			{
				dst();
				Destroy(gameObject);
			};
		}

		public void SetCancelButtonCommand(System.Action dst)
		{
			m_cancel_button.gameObject.GetComponent<ActionCommandComponent>().action = () => { 
				dst(); 
				Destroy(gameObject); 
			};
		}

		private void Start()
		{
			UpdateFocus();
		}

		private void UpdateFocus()
		{
			if(m_focus != null){
				GameObject.Destroy(m_focus.gameObject);
			}

			m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		}

		//! カーソルの対象になるゲームオブジェクトの配列を取得する
		protected virtual GameObject[] GetFocusObjects()
		{
			var list = new List<GameObject>(m_bar_list.GetFocusObjects());
			// The cursor moves over the category bars first, then OK, then Cancel.
			list.AddRange(new GameObject[]{m_ok_button.gameObject, m_cancel_button.gameObject});
			return list.ToArray();
		}

		public override void OnChildClick (GameObject component)
		{
			var button_command = component.GetComponent<ButtonCommandComponent>();
			if( button_command != null )
			{
				button_command.Execute();
			}
		}

		public override void OnBackKey()
		{
			// Routes the back key through Cancel, so its action runs and the window is destroyed.
			OnChildClick( m_cancel_button.gameObject );
		}

		protected virtual void ClickFurnitureCategoryBar(BarBase bar)
		{
			var meta_data       = (FurnitureCategoryBar.BarMetaData)bar.MetaData;
			m_select_category   = meta_data.category_id;

			// Once enabled, OK is never disabled again, even if the list is replaced.
			m_ok_button.is_enabled = true;
		}
	}
}
