/*
 * A detail panel for one pickup event. Create hides the main UI, stores the result callback and
 * fills the labels from the element. Non-Japanese languages get localized title and description
 * overrides, the title can be scaled, and a banner image is downloaded by a coroutine. Buttons
 * route through OnChildClick. Join asks for confirmation, then warps to an NPC or opens the paid
 * shop for the linked gacha. Details and the banner open a web view, and close or back report
 * Cancel. The list window uses the reported ResultActionType to reappear or close.
 */
using PaidShop;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class PickupEventWindow : UiPanelControl
{
	static readonly string UI_PATH = "ui/PickupEventWindow/PickupEventWindow";
	static readonly string BANNER_SPRITE_NAME = "banner";
	static readonly string BANNER_ATLAS_NAME = "OtherLinkSpriteAtlasBunner";

	public enum ResultActionType
	{
		Cancel,
		JumpToNPC,
		JumpToShop,
	}
	const float UI_POS_Z = -30f;
	const float tarmPaddingToTop = 10f;

	//=============================================================
	// ui
	//=============================================================
	[SerializeField] UIPanel dragPanel;
	[SerializeField] UILabel titleLabel;
	[SerializeField] GameObject eventTerm;
	[SerializeField] UILabel startDateLabel;
	[SerializeField] UILabel endDateLabel;
	[SerializeField] UISprite bannarImage;
	[SerializeField] UILabel descriptionLabel;
	[SerializeField] UILabel joinButtonLabel;
	[SerializeField] UILabel datailsButtonLabel;
	[SerializeField] UILabel closeButtonLabel;
	[SerializeField] GameObject joinButton;
	[SerializeField] GameObject detailsButton;
	[SerializeField] GameObject closeButton;
	[SerializeField] GameObject bannerButton;

	int npcNo;
	string detailsWebURL;
	int gachaId;
	PaidShopWebViewWindow detailWindow;
	/// <summary>
	/// Set only after a downloaded banner atlas is created, so CloseWindow deletes only that atlas.
	/// </summary>
	bool isCloseAndDeleteAtlas = false;

	UIFocusableComponent focusCom;

	private System.Action<ResultActionType> resultAction { get; set; }

	public static PickupEventWindow Create(System.Action<ResultActionType> resultAction, PickupEventElement element)
	{
		UIManager.MainUIVisible = false;

		var prefab = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, UI_PATH);
		var ret = prefab.GetComponent<PickupEventWindow>();

		ret.transform.SetLocalPosZ(UI_POS_Z);
		// The callback must be stored before SetEventInfo, because a null element closes the
		// window and calls the callback with Cancel at once.
		ret.resultAction = resultAction;
		ret.SetEventInfo(element);

		return ret;
	}

	public void SetEventInfo(PickupEventElement currentEvent)
	{
		if (currentEvent != null)
		{
			SetParamToWindow(currentEvent);

			// Focus is built right after the fields are set, while the banner download may still
			// be running.
			SetFocus();
		}
		else
		{
			CloseWindow();
			resultAction(ResultActionType.Cancel);
		}
	}

	private void SetParamToWindow(PickupEventElement currentEvent)
	{
		// title
		if (string.IsNullOrEmpty(currentEvent.title))
		{
			titleLabel.text = StringTable.GetStringTable(StringTable.TableData.PickupEventWindow_Title);
		}
		else
		{
			titleLabel.text = currentEvent.title;
		}

		// event term
		startDateLabel.text = currentEvent.startDate + "";
		endDateLabel.text = currentEvent.endDate + "";

        // description
        descriptionLabel.text = currentEvent.description;

		// datails buton
		datailsButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PickupEventWindow_DetailsButton);

		// clase button
		closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Common_OK);

        // 言語対応がある項目は書き換える.
        if (StringTable.languageType != LanguageType.Japanese)
        {
            string tableKey;
            string setText;

            // title.
            tableKey = string.Format("PickupEvent{0}_1", currentEvent.eventNo);
            if (StringTable.XlsDataDictionary.TryGetValue(tableKey, out setText))
            {
                titleLabel.text = setText;
            }

            // description.
            tableKey = string.Format("PickupEvent{0}_2", currentEvent.eventNo);
            if (StringTable.XlsDataDictionary.TryGetValue(tableKey, out setText))
            {
                descriptionLabel.text = setText;
            }
        }

		// サイズ変更.
		SetTitleSize(currentEvent.titleSize);

		// jump UI & L.
		npcNo = currentEvent.npcNo;
		gachaId = currentEvent.gachaId;
		
		// The NPC takes precedence: with both numbers set, the label and ClickJoinButton use the
		// NPC path.
		bool isEnableNPCJump = npcNo > 0;
		bool isEnableGachaJump = gachaId > 0;
		joinButton.SetActive(isEnableNPCJump || isEnableGachaJump);
		joinButtonLabel.gameObject.SetActive(isEnableNPCJump || isEnableGachaJump);
		if (isEnableNPCJump)
		{
			joinButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PickupEventWindow_JoinButton);
		}
		else if (isEnableGachaJump)
		{
			joinButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PickupEventWindow_JoinButton_GachaID);
		}

		// detail web url
		detailsWebURL = currentEvent.detailsWebURL;
		if (string.IsNullOrEmpty(detailsWebURL))
		{
			// Destroy takes effect at frame end, so the field is also nulled to keep
			// GetFocusObjList from including the button. Removing the banner's collider and button
			// components leaves the image shown but not clickable.
			Destroy(detailsButton);
			this.detailsButton = null;

			Destroy(bannerButton.GetComponent<BoxCollider>());
			Destroy(bannerButton.GetComponent<UIButtonColor>());
			Destroy(bannerButton.GetComponent<UISoundButton>());
		}

		// bunner
		if (string.IsNullOrEmpty(currentEvent.bannerImageURL))
		{
			// Without a banner URL, the whole banner button is removed and no download starts.
			Destroy(bannerButton);
			this.bannerButton = null;
			return;
		}
		else
		{
			StartCoroutine(SetBannerImage(currentEvent.bannerImageURL));
		}
	}

	private void SetTitleSize(string setSize)
	{
		if (string.IsNullOrEmpty(setSize))
		{
			return;
		}
		
		float scale = 0f;
		// Parsed with the invariant culture, so "1.5" reads the same in any locale. Unparsable
		// text leaves the title unchanged.
		if (float.TryParse(setSize, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out scale))
		{
			float defScale = titleLabel.transform.localScale.y;
			titleLabel.transform.SetLocalScaleX(scale);
			titleLabel.transform.SetLocalScaleY(scale);
			
			// differenceScale is the old scale minus the new one. Example: default 30 and new 40
			// give -10, so the clip center y rises by 5, the clip height shrinks by 10 and the
			// panel is shifted by -10.
			float differenceScale = -(scale - defScale);
			Vector4 clipRange = dragPanel.clipRange;
			clipRange.y -= differenceScale / 2f;
			clipRange.w += differenceScale;
			dragPanel.clipRange = clipRange;
			
			dragPanel.transform.AddLocalPosY(differenceScale);
		}
	}

	private IEnumerator SetBannerImage(string bannerImageURL)
	{
		Texture2D img = null;
		string wwwError = null;

		if (!string.IsNullOrEmpty(bannerImageURL))
		{
			// The file name is appended under SD/img_board on the resource server, and the request
			// asks not to use a cache.
			bannerImageURL = ServerInfo.currentServerInfo.resourceServerUrl + "/" + "SD" + "/" + "img_board" + "/" + bannerImageURL;
			yield return WWWUtil.LoadWWW((string error, Texture2D texture) =>
			{
				img = texture;
				wwwError = error;
			}, bannerImageURL, new byte[1], new System.Collections.Generic.Dictionary<string, string>{{"Cache-Control","no-cache"}});
		}

		// A null texture or any error removes the banner button and leaves the rest of the window
		// as it was set.
		if (img == null || wwwError != null)
		{
			Destroy(bannerButton);
			this.bannerButton = null;
		}
		else
		{
		    bannarImage.spriteName = BANNER_SPRITE_NAME;
			bannarImage.atlas = UIUtil.CreateAtlas(img, BANNER_ATLAS_NAME, BANNER_SPRITE_NAME);
			
			bannerButton.AddComponent<UiComponentControl>().panelControll = this;

			img = null;
			
			isCloseAndDeleteAtlas = true;
			
			// Moves the term and description down by the banner's height scale plus 10 of padding;
			// a banner scaled 200 high shifts them by -210.
			float adjusyPosY = -(bannarImage.transform.localScale.y + tarmPaddingToTop);
			eventTerm.transform.AddLocalPosY(adjusyPosY);
			descriptionLabel.transform.AddLocalPosY(adjusyPosY);
		}
	}

	//=============================================================
	// event
	//=============================================================
	public override void OnChildClick(GameObject component)
	{
		switch(component.name)
		{
		case "JoinButton":
			ClickJoinButton();
			break;
		case "DetailsButton":
			ClickDetailsButton();
			break;
		case "CloseButton":
			ClickCloseButton();
			break;
		// The banner shares the details action, and it stays clickable only when a details URL
		// exists.
		case "BannerButton":
			ClickDetailsButton();
			break;
		}
	}

	private void ClickJoinButton()
	{
		if (npcNo > 0)
		{
			OpenJoinWindow();
		}
		else if (gachaId > 0)
		{
			OpenShopWindow();
		}
	}
	
	private void ClickDetailsButton()
	{
		string wwwURL = "http://" + GameConstants.WebAPIHttpHost + detailsWebURL;
		// The web view window is kept so CloseWindow can tell whether it is still open.
		detailWindow = PaidShopWebViewWindow.CreateAndOpenWebView(wwwURL, null, UGUI.CanvasManager.Layer.Dialog);
	}
	
	private void ClickCloseButton()
	{
		CloseWindow();
		resultAction(ResultActionType.Cancel);
	}

	// イベントのNPCへジャンプする.
	private void OpenJoinWindow()
	{
		gameObject.SetActive(false);
		YesNoExec.Create(
			(bool result) =>
			{
				// The confirm callback can run after this window was destroyed; Unity's null check
				// then skips it.
				if (this == null)
				{
					return;
				}
				// A failed warp, like a No answer, shows this window again instead of closing it.
				if (result && WarpToEvent(npcNo, 0))
				{
					CloseWindow();
					resultAction(ResultActionType.JumpToNPC);
				}
				else
				{
					gameObject.SetActive(true);
				}
			},
			StringTable.GetStringTable(StringTable.TableData.PickupEventWindow_JumpToNPC_Message),
			StringTable.GetStringTable(StringTable.TableData.PickupEventWindow_JumpToNPC_JOIN_Site));
	}

	/// <summary>
	/// NPCの場所へジャンプさせる.
	/// </summary>
	private bool WarpToEvent(int npcNo, int eventNo)
	{
		// Returns false without logging or reporting when the NPC or its field is not found. As
		// called from OpenJoinWindow, eventNo is 0 in the log line.
		NPCElement elem = GlobalResources.instance.npcData.find(npcNo);
		if (elem == null)
		{
			return false;
		}

		FieldElement field = GlobalResources.instance.fieldData.find(elem.fieldNo);
		if (field == null)
		{
			return false;
		}

		CommonApi.SendClientLog(string.Format("Jump_event_npc,{0}", eventNo));
		QuestUtil.QuestReportMapChange(elem);
		return true;
	}

	// ガチャ購入ショップ遷移.
	private void OpenShopWindow()
	{
		gameObject.SetActive(false);
		YesNoExec.Create(
			(bool result) =>
			{
				if (this == null)
				{
					return;
				}
				if (result)
				{
					// The window closes and reports JumpToShop before the shop opens. The shop
					// category comes from the gacha's detail info, or is NONE when that gacha is
					// not in the list.
					CloseWindow();
					resultAction(ResultActionType.JumpToShop);

					GachaDetailInfo targetDetail = SceneManager.noticeSaleExec.manager.allGachaInfoList.Find((GachaDetailInfo gacha) => { return gacha.gacha_id == gachaId; });
					PaidShopCategory category = (targetDetail != null) ? PaidShopWindow.GetGachaCategory(targetDetail) : PaidShopCategory.NONE;
					
					PaidShopCategory requestCategory = category;

					PaidShopManager.Create(null, requestCategory, gachaId);

					return;
				}
				else
				{
					gameObject.SetActive(true);
				}
			},
			StringTable.GetStringTable(StringTable.TableData.PickupEventWindow_JumpToShop_Message),
			StringTable.GetStringTable(StringTable.TableData.PickupEventWindow_JumpToShop_JOIN_Site));
	}
	
	private void CloseWindow()
	{
		// Nothing is destroyed while the details web view is open. The atlas is deleted only when
		// this window created it from a download.
		if (detailWindow == null || !detailWindow.IsOpenWebView)
		{
			if (isCloseAndDeleteAtlas && bannarImage != null && bannarImage.atlas != null)
			{
				UIUtil.DeleteAtlas(bannarImage.atlas);
				bannarImage.atlas = null;
			}
			
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// バックキー.
	/// </summary>
	public override void OnBackKey()
	{
		CloseWindow();
		resultAction(ResultActionType.Cancel);
	}

	private void SetFocus()
	{
		List<GameObject> focusObjList = GetFocusObjList();
		
		focusCom = UIFocusableComponent.CreateAndSetFocus(focusObjList.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		for (int i = 0; i < focusObjList.Count; i++)
		{
			GameObject objCurNode = focusObjList[i];
			
			// The same wrap-around ring as in the list window: with 2 items at i = 1, right is
			// (1+2+1)%2 = 0 and left is (1+2-1)%2 = 0.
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

		// Only buttons still referenced and active take part, so details and banner drop out after
		// SetParamToWindow removes them.
		if (bannerButton != null && bannerButton.activeSelf)
		{
			objList.Add(bannerButton);
		}

		if (joinButton != null && joinButton.activeSelf)
		{
			objList.Add(joinButton);
		}

		if (detailsButton != null && detailsButton.activeSelf)
		{
			objList.Add(detailsButton);
		}

		if (closeButton != null && closeButton.activeSelf)
		{
			objList.Add(closeButton);
		}

		return objList;
	}
}
