/*
 * Name and icon panel that floats above an NPC. Create instantiates the prefab under a parent and
 * binds the controller. The overrides then read visibility and the head position from that
 * controller, so they are only usable after Create.
 */
using UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace OverheadPanel
{
	public class OverheadPanelNPC : OverheadPanelAbstract
	{
		[SerializeField]
		private Text _nameLabel;
		[SerializeField]
		private UGUI.AtlasImage _iconImage;

		private Text nameLabel { get { return this._nameLabel; } }
		private UGUI.AtlasImage iconImage { get { return this._iconImage; } }

		private NPCController controller;
		private RectTransform rectTra;

		public string npcName { set { this.nameLabel.text = UGUI.UIUtil.GetModifiedMessage(value); } }

		public string iconName
		{
			set
			{
				// A null or empty name hides the icon object instead of loading a sprite.
				if (string.IsNullOrEmpty(value))
				{
					this.iconImage.gameObject.SetActive(false);
				}
				else
				{
					AtlasResources.inst.SetMainSpriteAtlas(this.iconImage, value);
					this.iconImage.gameObject.SetActive(true);
				}
			}
		}

		/// <summary>
		/// The bool conversion is false once the controller is missing or destroyed.
		/// </summary>
		public override bool existOwner { get { return (bool)this.controller; } }

		public override bool dispEnable { get { return this.controller.isRendering; } }

		public override bool lerpPosition { get { return false; } }

		public override Vector3 position3D
		{
			get
			{
				Vector3 pos = this.controller.transform.position;
				// The anchor sits the NPC's tall value above its origin; e.g. origin y 0 and tall
				// 1.8 give y 1.8.
				pos.y += this.controller.NpcElement.tall;
				return pos;
			}
		}

		public override RectTransform rectTransform { get { return this.rectTra; } }

		public static OverheadPanelNPC Create(NPCController controller, RectTransform parent)
		{
			OverheadPanelNPC panel = UGUI.UIUtil.CreateUI<OverheadPanelNPC>("UGUI/OverheadPanel/OverheadPanelNPC", parent);
			panel.name = controller.NpcElement.name;
			panel.controller = controller;
			panel.rectTra = panel.RectTransform();
			return panel;
		}
	}
}
