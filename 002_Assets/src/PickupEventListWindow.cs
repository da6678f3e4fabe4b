/*
 * A scrollable list of pickup event banners. Create hides the main UI and places the panel.
 * SetEventInfo starts a coroutine that clones one banner per event from a hidden prototype and
 * adds each clone to the scroll panel with drag support. A frame later the coroutine resets
 * scrolling and builds a cursor focus ring over the banners and the close button. Clicking a
 * banner hides the list and opens the event detail window, which brings the list back on Cancel or
 * destroys it otherwise. Closing or the back key shows the main UI again.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using UGUI;

public class PickupEventListWindow : UiPanelControl
{
	static readonly string UI_PATH = "ui/PickupEventListWindow/PickupEventListWindow";
	const float UI_POS_Z = -30f;

	//=============================================================
	// ui
	//=============================================================
	[SerializeField] UILabel titleLabel;
	[SerializeField] ScrollBarPanel_lambda scrollBarPanel;
	[SerializeField] GameObject bannerProtoObj;
	[SerializeField] UILabel closeButtonLabel;
	[SerializeField] GameObject closeButtonObj;

	/// <summary>
	/// With this many events or fewer, the draggable panel's position is also reset after the
	/// scroll reset.
	/// </summary>
	const int REPOSITION_BANNER_NUM = 1;
	
	private UIFocusableComponent focusCom;

	public static PickupEventListWindow Create()
	{
		UIManager.MainUIVisible = false;

		var prefab = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, UI_PATH);
		var ret = prefab.GetComponent<PickupEventListWindow>();

		ret.transform.SetLocalPosZ(UI_POS_Z);

		return ret;
	}

	public void SetEventInfo(List<PickupEventElement> eventList)
	{
		// A null or empty list starts nothing, which also keeps GetFocusObjList from ever being
		// empty here.
		if(eventList != null && eventList.Count > 0)
		{
			StartCoroutine(EventUpdateTask(eventList));
		}
	}
	
	IEnumerator EventUpdateTask(List<PickupEventElement> eventList)
	{
		SetTexts();

		// The prototype stays inactive so only clones appear; GenerateEventBanner activates each
		// clone.
		bannerProtoObj.gameObject.SetActive(false);

		for(int i = 0; i < eventList.Count; i++)
		{
			PickupEventListBanner banner = GenerateEventBanner();
			scrollBarPanel.AddBar(banner.gameObject);
			
			banner.transform.localPosition = Vector3.zero;
			banner.transform.localScale = Vector3.one;
			
			banner.SetInfo(eventList[i]);
			
			// The drag component points at the scroll panel's draggable panel, so dragging a
			// banner scrolls the list.
			UIDragPanelContents dragContents = banner.gameObject.AddComponent<UIDragPanelContents>();
			dragContents.draggablePanel = scrollBarPanel.draggablePanel;
		}
		
		scrollBarPanel.BarClickFunc = ClickBanner;

		// Waits one frame after all bars are added, before the scroll reset and focus setup.
		yield return null;
		
		scrollBarPanel.ScrollReset();

		if(REPOSITION_BANNER_NUM >= eventList.Count)
		{
			scrollBarPanel.draggablePanel.ResetPosition();
		}

		SetFocus();

		yield break;
	}
	
	void SetTexts()
	{
		titleLabel.text = StringTable.GetStringTable(StringTable.TableData.PickupEventListWindow_Title);
		closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Common_Close);
	}
	
	private PickupEventListBanner GenerateEventBanner()
	{
		GameObject instantiate = GameObject.Instantiate(bannerProtoObj);
		instantiate.SetActive(true);
		return instantiate.GetComponent<PickupEventListBanner>();
	}

	public override void OnChildClick(GameObject component)
	{
		switch(component.name)
		{
		case "CloseButton":
			ClickCloseButton();
			break;
		}
	}

	private void ClickBanner(GameObject banner)
	{
		PickupEventListBanner bannerObj = banner.GetComponent<PickupEventListBanner>();
		if (!bannerObj)
		{
			return;
		}

		OpenDetailWindow(bannerObj.element);
	}
	
	private void ClickCloseButton()
	{
		CloseWindow();
	}
	
	// 詳細ウィンドウ表示.
	private void OpenDetailWindow(PickupEventElement element)
	{
		// The list is only hidden, so Cancel in the detail window can show it again with its
		// banners intact.
		gameObject.SetActive(false);
		PickupEventWindow detailWindow = PickupEventWindow.Create(
			(PickupEventWindow.ResultActionType result) =>
			{
				if (result == PickupEventWindow.ResultActionType.Cancel)
				{
					gameObject.SetActive(true);
				}
				else
				{
					Destroy(gameObject);
				}
			},
			element);
	}

	private void CloseWindow()
	{
		UIManager.MainUIVisible = true;
		Destroy(gameObject);
	}

	/// <summary>
	/// バックキー.
	/// </summary>
	public override void OnBackKey()
	{
		CloseWindow();
	}

	private void SetFocus()
	{
		List<GameObject> focusObjList = GetFocusObjList();

		focusCom = UIFocusableComponent.CreateAndSetFocus(focusObjList.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		for (int i = 0; i < focusObjList.Count; i++)
		{
			GameObject objCurNode = focusObjList[i];
			
			// Neighbours wrap around the list, and adding Count keeps the index non-negative.
			// Example with 3 items at i = 0: right is (0+3+1)%3 = 1 and left is (0+3-1)%3 = 2.
			GameObject objRightNode = focusObjList[(i + focusObjList.Count + 1) % focusObjList.Count];
			GameObject objLeftNode = focusObjList[(i + focusObjList.Count - 1) % focusObjList.Count];
			
			focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(objCurNode, objLeftNode, objRightNode, objRightNode, objLeftNode));
		}
		
		focusCom.gameObject.SetActive(true);
		UIFocusManager.RequestFocus(focusCom);
	}
	
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> objList = new List<GameObject>();
		
		// Banners come first in focus order, then the close button when it is assigned.
		objList.AddRange(scrollBarPanel.BarList);
		if (closeButtonObj != null)
		{
			objList.Add(closeButtonObj);
		}

		return objList;
	}
}
