/*
 * Tells the player the remaining cool time before world chat can be used again and offers a shop
 * for the megaphone item. Awake sets the fixed labels and focus; Start fetches the cool time from
 * the server and formats it into the message. Either path ends in Close, which runs the optional
 * callback before destroying the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorldChatNoticeWindow : UiPanelControl
{
	[SerializeField]private UILabel titleLabel;
	[SerializeField]private UILabel messageLabel;
	[SerializeField]private UILabel ShopButtonLabel;
	[SerializeField]private UILabel CloseButtonLabel;

	System.Action OnCloseCallback;
	public static WorldChatNoticeWindow Create(System.Action callback=null)
	{
		WorldChatNoticeWindow ret = CommonApiBase.CreateUi("UI Root (2D)", "ui/ChatWindow/WorldChatNoticeWindow").GetComponent<WorldChatNoticeWindow>();
		ret.OnCloseCallback = callback;
		return ret;
	}

	protected override void Awake()
	{
		base.Awake();
		
		titleLabel.text = StringTable.GetStringTable(StringTable.TableData.NoticeWordWindowTitle); // 注意
		// メッセージは初期化で取るのでこちらで行わない
		ShopButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NoticeWordWindowShopButton); // お買い物
		CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NoticeWordWindowCloseButton); // 閉じる

		SetFocus();
	}

	IEnumerator Start()
	{
		// The message label stays unset until the cool-time request returns.
		yield return Init();
	}

	IEnumerator Init()
	{
		// 残り時間の取得
		WorldRegionChatCoolTimeResponsePacket responce = null;
		yield return CommonApi.GetWorldChatCoolTime(obj => responce = obj);

		string message = StringTable.GetStringTable(StringTable.TableData.NoticeWordWindowContent);
		messageLabel.text = string.Format(message, responce.GetRemainigCoolTime());
	}

	public override void OnChildClick(GameObject component)
	{
		switch(component.name)
		{
		case "ShopButton":
			CreateShopWindow();
			break;
		case "CloseButton":
			Close();
			break;
		default:break;
		}
	}

	void CreateShopWindow()
	{
		// The notice is hidden, not destroyed, while the shop menu is open, so the purchase
		// callback can still close it.
		gameObject.SetActive(false);
		if(!AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
		{
			// On a successful purchase, chat is switched to world type and the remark window
			// opened before this notice closes; a failed or cancelled purchase just closes it.
			AcShopItemBuyMenu.Create((res, bag) => {
				if(res)
				{
					GameSystem.inst.chatDatas.remarkType = ChatType.WORLD;
					GameSystem.inst.remark_window.StartWindow();
					this.Close();
				}
				else
				{
					this.Close();
				}
			}, GlobalResources.instance.constData.GetValue<int>(GameConstants.WORLD_REGION_CHAT_MEGAPHONE_ITEM_ID), IndividualWebItemBuyDialog.ProductSituationCodeType.NOT_SITUATION, StringTable.GetStringTable(StringTable.TableData.ShopCategoryChatMegaphone));
		}
		else
		{
			this.Close();
		}
	}

	void Close()
	{
		// The callback runs before destruction on every close path.
		if(OnCloseCallback != null)
			OnCloseCallback();
		GameObject.Destroy(this.gameObject);
	}

	private void SetFocus()
	{
		var focusObjList = new List<GameObject>();
		
		focusObjList.Add(ShopButtonLabel.transform.parent.gameObject);
		focusObjList.Add(CloseButtonLabel.transform.parent.gameObject);
		UIFocusableComponent.CreateAndSetFocus(focusObjList.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
	}
}
