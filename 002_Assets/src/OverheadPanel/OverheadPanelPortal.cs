/*
 * Name label panel that floats above a portal. Create instantiates the prefab and binds the
 * controller. The overrides show the panel only while the player is near, anchored DispNameTall
 * above the portal.
 */
using UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace OverheadPanel
{
	public class OverheadPanelPortal : OverheadPanelAbstract
	{
		[SerializeField]
		private Text _nameLabel;

		private Text nameLabel { get { return this._nameLabel; } }

		private PortalController controller;
		private RectTransform rectTra;

		public string portalName { set { this.nameLabel.text = UGUI.UIUtil.GetModifiedMessage(value); } }
		public Color nameColor { set { this.nameLabel.color = value; } }

		/// <summary>
		/// The bool conversion is false once the portal controller is missing or destroyed.
		/// </summary>
		public override bool existOwner { get { return (bool)this.controller; } }

		public override bool dispEnable
		{
			get
			{
				//プレイヤー周辺の場合のみ表示（15 * 15）
				if (!PlayerController.inst)
					return false;

				var diff = PlayerController.inst.transform.position - this.controller.transform.position;
				// Height is dropped so only horizontal distance counts; e.g. offset (9, 5, 12)
				// gives 81+144=225, which is not under 225, so the panel hides.
				diff.y = 0;
				return diff.sqrMagnitude < (15 * 15);
			}
		}

		public override bool lerpPosition { get { return false; } }

		public override Vector3 position3D
		{
			get
			{
				Vector3 pos = this.controller.transform.position;
				pos.y += this.controller.DispNameTall;
				return pos;
			}
		}

		public override RectTransform rectTransform { get { return this.rectTra; } }

		public static OverheadPanelPortal Create(PortalController controller, RectTransform parent)
		{
			OverheadPanelPortal panel = UGUI.UIUtil.CreateUI<OverheadPanelPortal>("UGUI/OverheadPanel/OverheadPanelPortal", parent);
			panel.name = controller.name;
			panel.controller = controller;
			panel.rectTra = panel.RectTransform();
			return panel;
		}
	}
}
