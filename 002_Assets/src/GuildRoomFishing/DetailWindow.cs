/*
 * Adapts the field detail window to fishing. In Awake it adds a ChangeWindowComponent to the raise
 * button's parent, targeting the harvest item select window. SetWindowFactory later gives that
 * component the factory, so Awake must run first. Start sets the fishing texts after the base
 * setup. Focus goes to the scroll collider, the shortening button and the raise button, in that
 * order.
 */
using UnityEngine;

namespace GuildRoomFishing
{
	public class DetailWindow : GuildRoomField.DetailWindow
	{
		[SerializeField]
		private UILabel m_caution_message_label;

		[SerializeField]
		private UILabel m_raise_button_label;

		[SerializeField]
		private GameObject m_scroll_collider;

		protected override void Awake()
		{
			base.Awake();
			m_raise_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(transform.parent.gameObject, GuildRoomField.WindowFactory.WINDOW_HARVEST_SELECT_ITEM_WINDOW);
		}
		
		public override void SetWindowFactory(IWindowFactory factory)
		{
			base.SetWindowFactory(factory);
			// GetComponent finds the component added in Awake and returns null if Awake has not
			// added it.
			m_raise_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
		}

		protected override void Start()
		{
			base.Start();
			harvest_text = StringTable.GetStringTable(StringTable.TableData.FISHING_TIME);
			m_caution_message_label.text = StringTable.GetStringTable(StringTable.TableData.FISHING_ZONE_GET_MESSAGE);
			m_raise_button_label.text = StringTable.GetStringTable(StringTable.TableData.FISHING_GET_BUTTON);
		}

		public override GameObject[] GetFocusObjects()
		{
			GameObject[] objects = {
				m_scroll_collider,
				shortening_button_label.transform.parent.gameObject,
				m_raise_button_label.transform.parent.gameObject,
			};
			return objects;
		}		
	}
}
