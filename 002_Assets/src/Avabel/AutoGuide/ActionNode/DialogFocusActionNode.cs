/*
 * Finds a sequence of UI components in order and passes each its focus parameter, stepping back
 * when one that was found goes away. OnUpdate waits while a paged message window exists. It then
 * searches the scene for the component type of the next entry, stores its GameObject and calls
 * SetAutoGuideFocus on it. When the last found object is destroyed, the previous one is focused
 * again. Once the first is gone, the node finishes when a countdown runs out.
 */
using System;
using UnityEngine;
using UGUI;
using Newtonsoft.Json;

namespace Avabel.AutoGuide.ActionNode
{
	public class DialogFocusActionNode : IActionNode
	{
		public enum FindDialogTarget
		{
			TransporterNpcMenu,
			MainTowerTransporterLevelWindow,
			AutoGuideButton,
			AutoGuideButtonInDungeon,
			AutoHuntButton,
			DefaultMenuSelectUI,
			ShopShortcutButtons
		}
		public struct DialogInfo
		{
			public FindDialogTarget ComponentType;
			public string TargetParameter;
		}

		/// <summary>
		/// DefaultMenuSelectUI and ShopShortcutButtons have no case here and map to null.
		/// </summary>
		private static global::System.Type GetFromDialogTarget(FindDialogTarget target)
		{
			switch(target)
			{
			case FindDialogTarget.TransporterNpcMenu:
				return typeof(global::TransporterNpcMenu);
			case FindDialogTarget.MainTowerTransporterLevelWindow:
				return typeof(global::MainTowerTransporterLevelWindow);
			case FindDialogTarget.AutoGuideButton:
				return typeof(global::AutoGuideButton);
			case FindDialogTarget.AutoGuideButtonInDungeon:
				return typeof(global::AutoGuideButtonInDungeon);
			case FindDialogTarget.AutoHuntButton:
				return typeof(global::AutoHuntButton);
			default:
				return null;
			}
		}

		public DialogInfo[] TargetDialogList;

		private GameObject[] targetGameObjectList;

		public bool IsFinish { get; private set; }
		[SerializeField]
		public IActionNode NextNode { get; set; }

		private int nextTargetIndex;
		/// <summary>
		/// Seconds to wait at index 0 with nothing found. It is set to 1 when the chain has been
		/// walked back to the start.
		/// </summary>
		float findTimeout = 3.0f;

		public void OnStart()
		{
			this.IsFinish = false;
			this.targetGameObjectList = new GameObject[TargetDialogList.Length];
		}

		private void SendParameter(int index)
		{
			GameObject target = targetGameObjectList[index];
			if (target != null)
			{
				var func = target.GetComponent<IAutoGuideFocusable>();
				if (func != null)
					func.SetAutoGuideFocus(TargetDialogList[index].TargetParameter);
			}
		}

		public void OnUpdate()
		{
			if (PagedMessageWindow.IsCreated())
			{
				return;
			}
			if (nextTargetIndex < TargetDialogList.Length)
			{
				var targetDialog = TargetDialogList[nextTargetIndex];
				if (targetGameObjectList[nextTargetIndex] == null)
				{
					var componentType = GetFromDialogTarget(targetDialog.ComponentType);
					var targetComponent = UnityEngine.Object.FindObjectOfType(componentType);
					if (targetComponent != null)
					{
						var target = (targetComponent as MonoBehaviour).gameObject;
						targetGameObjectList[nextTargetIndex] = target;
						this.SendParameter(nextTargetIndex);
						nextTargetIndex++;
					}
				}
			}
			// Trace with two entries: finding both leaves the index at 2. When the second object
			// is destroyed, the index drops to 1 and the first is focused again. When the first
			// goes too, the index reaches 0 and the one-second countdown begins.
			if (nextTargetIndex > 0 && targetGameObjectList[nextTargetIndex - 1] == null)
			{
				nextTargetIndex--;
				if(nextTargetIndex > 0)
					this.SendParameter(nextTargetIndex - 1);
				if(nextTargetIndex == 0)
					findTimeout = 1.0f;
			}
			// The node finishes only when the first target is still missing after the countdown
			// drops below zero.
			if(nextTargetIndex == 0 && targetGameObjectList[0] == null)
			{
				if(findTimeout < 0.0f)
				{
					IsFinish = true;
				}
				else
				{
					findTimeout -= Time.deltaTime;
				}
			}
		}

		public void OnFinish() { }
		public void OnFinally() { }
	}
}
