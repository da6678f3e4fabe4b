/*
 * Owns every overhead panel on the lifebar canvas layer: one for the own character, plus lists of
 * NPC, portal and other-player panels. Each LateUpdate projects every panel's world anchor through
 * the main camera into the root's local space. It then moves or hides the panel and prunes panels
 * whose owners are gone. The own panel's display flags refresh every frame, while other players'
 * panels refresh once per second of unscaled time. New panels are created inactive and appear only
 * once they pass the on-screen test.
 */
using System.Collections.Generic;
using UGUI;
using UnityEngine;

namespace OverheadPanel
{
	public class OverheadPanelRoot : UGUI.UIPanel
	{
		[SerializeField]
		private RectTransform _npcPanelRoot;
		[SerializeField]
		private RectTransform _opcPanelRoot;
		[SerializeField]
		private RectTransform _portalPanelRoot;

		private RectTransform npcPanelRoot { get { return this._npcPanelRoot; } }
		private RectTransform opcPanelRoot { get { return this._opcPanelRoot; } }

		private RectTransform portalPanelRoot { get { return this._portalPanelRoot; } }		
		private OverheadPanelFPC playerPanel;

		private List<OverheadPanelNPC> npcPanelList = new List<OverheadPanelNPC>();
		private List<OverheadPanelFPC> opcPanelList = new List<OverheadPanelFPC>();
		private List<OverheadPanelPortal> portalPanelList = new List<OverheadPanelPortal>();

		private RectTransform rectTransform;

		private float nextLifebarCheckTime = 0;

		private float screenWidth;
		private float screenHeight;
		private Vector3 tempScreenPos;
		private Vector2 tempRectTransPos;
		private Camera mainCamera;
		private Camera uiCamera;

		public static OverheadPanelRoot Create()
		{
			return UGUI.UIUtil.CreateUI<OverheadPanelRoot>("UGUI/OverheadPanel/OverheadPanelRoot", UGUI.CanvasManager.Layer.LifeBar);
		}

		private void Awake()
		{
			this.rectTransform = this.RectTransform();
			// The own character's panel is built and fully initialised as soon as the root exists,
			// and stored on the player controller.
			PlayerController.inst.overheadPanel = this.AddPanelPC(PlayerController.inst);
			PlayerController.inst.overheadPanel.InitAll();
		}

		private void LateUpdate()
		{
			// Without a main camera, the whole frame is skipped, so no panel moves, hides or is
			// pruned.
			this.mainCamera = Camera.main;
			if (!this.mainCamera)
				return;

			this.uiCamera = UGUI.CanvasManager.instance.uiCamera;

			this.screenWidth = Screen.width;
			this.screenHeight = Screen.height;

			// A panel whose owner is gone is destroyed but kept in the list for this frame.
			// Because Destroy is deferred, the next frame's null test removes it.
			this.npcPanelList.RemoveAll(this.RemoveCheckAndUpdate);
			this.portalPanelList.RemoveAll(this.RemoveCheckAndUpdate);
			this.opcPanelList.RemoveAll(this.RemoveCheckAndUpdate);

			this.UpdatePanel(this.playerPanel);
			this.playerPanel.UpdateDisplay();

			// Other players' display flags are rechecked at most once per second of unscaled time,
			// so config or party changes can take up to a second to show.
			if (Time.unscaledTime > this.nextLifebarCheckTime)
			{
				for (int i = 0; i < this.opcPanelList.Count; i++)
				{
					this.opcPanelList[i].UpdateDisplay();
				}

				this.nextLifebarCheckTime = Time.unscaledTime + 1f;
			}
		}

		private bool RemoveCheckAndUpdate(OverheadPanelAbstract panel)
		{
			if (!panel)
				return true;

			if (!panel.existOwner)
			{
				Destroy(panel.gameObject);
				return false;
			}

			this.UpdatePanel(panel);
			return false;
		}

		private void UpdatePanel(OverheadPanelAbstract panel)
		{
			if (!panel.dispEnable)
			{
				if (panel.gameObject.activeSelf)
					panel.gameObject.SetActive(false);
				return;
			}

			tempScreenPos = this.mainCamera.WorldToScreenPoint(panel.position3D);
			// A panel shows only if its anchor is in front of the camera, inside the screen
			// bounds, and converts into the root rectangle; otherwise it is deactivated.
			if (tempScreenPos.z > 0
				&& 0 <= tempScreenPos.x && tempScreenPos.x <= this.screenWidth
				&& 0 <= tempScreenPos.y && tempScreenPos.y <= this.screenHeight
				&& RectTransformUtility.ScreenPointToLocalPointInRectangle(this.rectTransform, tempScreenPos, this.uiCamera, out tempRectTransPos))
			{
				if (panel.lerpPosition && panel.gameObject.activeSelf)
				{
					// Smoothing moves the panel a fraction unscaledDeltaTime * 10 of the remaining
					// gap; at 60 fps that is about a sixth of the gap per frame. A panel that was
					// inactive snaps straight to its position.
					panel.rectTransform.anchoredPosition = Vector2.Lerp(panel.rectTransform.anchoredPosition, tempRectTransPos, Time.unscaledDeltaTime * 10);
				}
				else
				{
					panel.rectTransform.anchoredPosition = tempRectTransPos;
				}

				if (!panel.gameObject.activeSelf)
					panel.gameObject.SetActive(true);
			}
			else if (panel.gameObject.activeSelf)
			{
				panel.gameObject.SetActive(false);
			}
		}

		public OverheadPanelNPC AddPanelNPC(NPCController controller)
		{
			OverheadPanelNPC panel = OverheadPanelNPC.Create(controller, npcPanelRoot);
			// New panels start inactive and are activated by UpdatePanel once on screen.
			panel.gameObject.SetActive(false);
			this.npcPanelList.Add(panel);
			return panel;
		}

		public OverheadPanelPortal AddPanelPortal(PortalController controller)
		{
			OverheadPanelPortal panel = OverheadPanelPortal.Create(controller, portalPanelRoot);
			panel.gameObject.SetActive(false);
			this.portalPanelList.Add(panel);
			return panel;
		}

		public OverheadPanelFPC AddPanelOPC(FieldPlayerController controller)
		{
			OverheadPanelFPC panel = OverheadPanelFPC.Create(controller, opcPanelRoot);
			panel.gameObject.SetActive(false);
			this.opcPanelList.Add(panel);
			return panel;
		}

		public OverheadPanelFPC AddPanelPC(FieldPlayerController controller)
		{
			// The own character's panel is parented to the root itself and kept outside the lists,
			// so it is never pruned.
			this.playerPanel = OverheadPanelFPC.Create(controller, this.rectTransform);
			this.playerPanel.gameObject.SetActive(false);
			return this.playerPanel;
		}
	}
}
