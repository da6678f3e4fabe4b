/*
 * Shows the result of making a piece of furniture: its name, icon and a status preview, a success
 * effect and an OK button. Awake attaches the window-changing command to the OK button.
 * SetWindowFactory, called after creation, gives that command the factory for the next window, and
 * the back key runs the same OK command.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GuildRoom
{
	public class CreateCompliteWindow : UiPanelControl
	{
		[SerializeField]
		private UILabel m_title_label = null;
		[SerializeField]
		private UILabel m_message_label1 = null;
		[SerializeField]
		private UILabel m_item_name_label = null;
		[SerializeField]
		private UISprite m_icon_sprite = null;
		[SerializeField]
		private UILabel m_message_label2 = null;
		[SerializeField]
		private UILabel m_ok_button_label = null;
		[SerializeField]
		private StatusPreviewUI m_status_preview = null;
		private UIFocusableComponent m_focus = null;

		protected override void Awake()
		{
			base.Awake();
			// SetWindowFactory reads this component back with GetComponent, so it must be called
			// after Awake has added it.
			var ok_button = m_ok_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>();
			ok_button.Set(gameObject, 19);
		}

		public void SetWindowFactory(IWindowFactory factory)
		{
			var ok_command = m_ok_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>();
			ok_command.window_factory = factory;
		}

		public void SetFurniture(int id)
		{
			FurnitureElement furniture_element = GlobalResources.instance.furnitureData.Find(id);

			// If the id is not found in the furniture data, the first message, name and icon are
			// not set here. The status preview is still filled from the id.
			if(furniture_element != null)
			{
				m_message_label1.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GR_FURNITURE_CREATE_COMPLETE_MASSEAGE1), furniture_element.name);
				m_item_name_label.text = furniture_element.name;
				AtlasResources.inst.SetItemSpriteAtlas(m_icon_sprite, furniture_element.icon_name);
			}

			FurnitureStatusPreveiwInfo status_info = new FurnitureStatusPreveiwInfo(id);
			m_status_preview.SetInfo(status_info);
		}

		private void Start()
		{
			var back_command = m_ok_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>();
			back_command.panelControll = this;

			m_title_label.text = StringTable.GetStringTable(StringTable.TableData.GR_CREATE_COMPLITE_WINDOW_TITLE);
			m_message_label2.text = StringTable.GetStringTable(StringTable.TableData.GR_FURNITURE_CREATE_COMPLETE_MASSEAGE2);
			m_ok_button_label.text = StringTable.GetStringTable(StringTable.TableData.COM_OK);

			UpdateFocusObjects();

			var effect = UIEffect.Create();

			effect.transform.parent = this.transform;

			// autoDestroy is turned off so the success effect stays; it is parented to this window
			// and goes away with it.
			effect.AddEffect((result)=>{
				result.autoDestroy = false;
			}, "SUCCESS", 0f, 0f);
		}

		public override void OnChildClick(GameObject component)
		{
			ButtonCommandComponent buttonCommand = component.GetComponent<ButtonCommandComponent>();
			if (buttonCommand != null)
			{
				buttonCommand.Execute();
			}
		}

		public override void OnBackKey()
		{
			// The back key runs the OK button's command, so it behaves like pressing OK.
			m_ok_button_label.transform.parent.gameObject.GetComponent<ButtonCommandComponent>().Execute();
		}

		private void UpdateFocusObjects()
		{
			List<GameObject> obj_list = new List<GameObject>();

			obj_list.Add(m_ok_button_label.transform.parent.gameObject);
			// The OK button comes first in the focus list, followed by the status preview's focus
			// targets.
			obj_list.AddRange(m_status_preview.GetFocusObjects());

			if (m_focus)
			{
				DestroyImmediate(m_focus.gameObject);
			}

			m_focus = UIFocusableComponent.CreateAndSetFocus(obj_list.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		}

		public static readonly string kResourcePath = "ui/GuildRoom/CreateCompliteWindow";
	}
}
