/*
 * Shows floating experience labels over characters in world space. AddExpDisp only queues an entry
 * holding the packet and a world position above the target. Update creates the Text for at most
 * one queued entry per frame, then on later frames projects each label to the canvas, raises and
 * fades it, and destroys it once its time runs out. The shared instance is created on first
 * access, on the notify layer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
	public class ExpView : MonoBehaviour
	{
		private const float viewTime = 1f;

		private static ExpView instance = null;

		[SerializeField]
		private Text _labelPrefab;
		private Text labelPrefab { get { return _labelPrefab; } }

		private class DispLabel
		{
			public Text label;
			public float lifeTime;
			public Vector3 position;
			public ExpResponsePacket packet;
		}

		private List<DispLabel> dispLabelList = new List<DispLabel>();

		private RectTransform rectTransform;

		private bool createdThisFrame;

		private float screenWidth;
		private float screenHeight;
		private Vector3 tempScreenPos;
		private Vector2 tempRectTransPos;
		private readonly string dispFormat = "<color=#FFA040>{0:#,0}Exp</color>\n<color=#40D0FF>{1:#,0}JExp</color>";

		private Color tempColor = Color.white;

		private Camera mainCamera;
		private Camera uiCamera;

		public static ExpView Instance
		{
			get
			{
				// Created lazily on first use.
				return instance ?? (instance = Create());
			}
		}

		private static ExpView Create()
		{
			return UIUtil.CreateUI<ExpView>("UGUI/ExpView/ExpView", CanvasManager.Layer.Notify);
		}

		private void Awake()
		{
			rectTransform = this.RectTransform();
		}

		private void Update()
		{
			if(dispLabelList.Count <= 0) {
				return;
			}

			mainCamera = Camera.main;
			if(!mainCamera) {
				return;
			}

			uiCamera = CanvasManager.instance.uiCamera;
			screenWidth = Screen.width;
			screenHeight = Screen.height;

			createdThisFrame = false;

			// RemoveAll both advances every entry and drops the finished ones in a single pass.
			dispLabelList.RemoveAll(RemoveCheckOrUpdate);
		}

		private bool RemoveCheckOrUpdate(DispLabel disp)
		{
			if(!disp.label) {
				// Spreads the instantiation of several queued labels over successive frames.
				if(createdThisFrame) { return false; }

				Text obj = Instantiate(labelPrefab, rectTransform);
				obj.gameObject.SetActive(false);
				obj.text = GetDispString(disp.packet);
				disp.label = obj;
				// Starting below zero keeps a new label hidden for about 0.2 seconds before it is
				// positioned.
				disp.lifeTime = -0.2f;
				createdThisFrame = true;

				return false;
			}

			if(disp.lifeTime >= viewTime) {
				Destroy(disp.label.gameObject);
				return true;
			}

			if(disp.lifeTime > 0f) {
				tempScreenPos = mainCamera.WorldToScreenPoint(disp.position);
				// A label behind the camera (z <= 0) or off screen is hidden but keeps aging.
				if(tempScreenPos.z > 0f
				&& tempScreenPos.x >= 0f
				&& tempScreenPos.x <= screenWidth
				&& tempScreenPos.y >= 0f
				&& tempScreenPos.y <= screenHeight
				&& RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, tempScreenPos, uiCamera, out tempRectTransPos)) {
					float lifePer = disp.lifeTime / viewTime;
					// Rises 135 units over the full second; at half life it is 67.5 up.
					tempRectTransPos.y += lifePer * 135f;
					disp.label.rectTransform.anchoredPosition = tempRectTransPos;
					// Stays opaque until 80% of its life; at 90% the alpha is 4.5*0.1+0.1 = 0.55,
					// and the color is set to white with that alpha.
					float colorRate = Mathf.Clamp01(4.5f * (1f - lifePer) + 0.1f);
					if(colorRate < 1f) {
						tempColor.a = colorRate;
						disp.label.color = tempColor;
					}
					if(!disp.label.gameObject.activeSelf) {
						disp.label.gameObject.SetActive(true);
					}
				} else if(disp.label.gameObject.activeSelf) {
					disp.label.gameObject.SetActive(false);
				}

			}

			// Unscaled time keeps labels moving and expiring while game time is paused or slowed.
			disp.lifeTime += Time.unscaledDeltaTime;
			return false;
		}

		private string GetDispString(ExpResponsePacket packet)
		{
			return string.Format(dispFormat, packet.inGotExp, packet.inGotJobExp);
		}

		public void AddExpDisp(ExpResponsePacket packet, FieldPlayerController targetMob)
		{
			DispLabel disp = new DispLabel();
			disp.packet = packet;
			disp.position = targetMob.transform.position;
			// The label is anchored at 75% of the target's height, scaled by (1 + ScaleAdd).
			disp.position.y += targetMob.fieldPlayer.tall * (1f + targetMob.ScaleAdd) * 0.75f;

			dispLabelList.Add(disp);
		}

		public void DestroyAll()
		{
			if(dispLabelList.Count <= 0) {
				return;
			}

			for(int i = 0; i < dispLabelList.Count; i++) {
				Destroy(dispLabelList[i].label);
			}

			dispLabelList.Clear();
		}
	}
}
