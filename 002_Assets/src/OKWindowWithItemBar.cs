/*
 * Shows an OK window that pairs title and message labels with an item bar for one inventory item,
 * shop coins or gacha tickets. Create builds it from its prefab. Callers then fill it through
 * SetMsg and one of the Set...Info methods, may relabel the button with SetButtonText, and may
 * call SetModal. The OK button child and the back key both close it through ClickOK, which only
 * destroys the window and runs no callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OKWindowWithItemBar : UiPanelControl
{
	[SerializeField]
	private DispItemBarBase m_DispItemBar;

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_OKButtonLabel;

	[SerializeField]
	private UILabel m_Msg;

	[SerializeField]
	private UILabel m_FrameMsg;

	[SerializeField]
	private BoxCollider m_Col;

	public UILabel TitleLabel
	{
		get
		{
			return m_TitleLabel;
		}
	}

	public UILabel OKButtonLael
	{
		get
		{
			return m_OKButtonLabel;
		}
	}

	public UILabel Msg
	{
		get
		{
			return m_Msg;
		}
	}

	public UILabel FrameMsg
	{
		get
		{
			return m_FrameMsg;
		}
	}

	public BoxCollider Col
	{
		get
		{
			return m_Col;
		}
	}

	public DispItemBarBase DispItemBar
	{
		get
		{
			return m_DispItemBar;
		}
	}

	public static OKWindowWithItemBar Create()
	{
		return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/OKWindowWithItemBar").GetComponent<OKWindowWithItemBar>();
	}

	protected override void Awake()
	{
		base.Awake();
		List<GameObject> list = new List<GameObject>();
		// Only the OK button, the parent of its label, is registered for cursor focus.
		list.Add(m_OKButtonLabel.transform.parent.gameObject);
		UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "OKButton":
			ClickOK();
			break;
		}
	}

	public override void OnBackKey()
	{
		ClickOK();
	}

	public void SetModal()
	{
		// The collider spans 1.5 times the UI root size, and the window is pushed to z = -600
		// times its world z scale.
		m_Col.size = new Vector3(GameSystemBase.UIRootWidth * 1.5f, GameSystemBase.UIRootHeight * 1.5f, 1f);
		Vector3 position = base.gameObject.transform.position;
		position.z = -600f * base.gameObject.transform.lossyScale.z;
		base.gameObject.transform.position = position;
	}

	private void ClickOK()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void SetMsg(string title, string msg, string frameMsg)
	{
		m_TitleLabel.text = title;
		m_Msg.text = msg;
		m_FrameMsg.text = frameMsg;
	}

	public void SetItemInfoForCollectBook(InventoryListResponsePacket.Bag item)
	{
		m_DispItemBar.SetItemInfo(item);
		// The bar first fills itself from the bag entry, and then its parameter and count texts
		// are blanked for the collection-book view.
		m_DispItemBar.ParamLabel.text = string.Empty;
		m_DispItemBar.ItemCountLabel.text = string.Empty;
	}

	public void SetShopCoinInfo(int num)
	{
		m_DispItemBar.NameLabel.text = StringTable.GetStringTable(StringTable.TableData.ShopCoinName);
		m_DispItemBar.ItemCountLabel.text = num.ToString();
		// The icon atlas is chosen by sprite name, and the frame sprite IconWaku is given that
		// same atlas so both draw from one atlas.
		AtlasResources.inst.SetItemSpriteAtlas(m_DispItemBar.IconSprite, "magicstone");
		m_DispItemBar.IconWaku.atlas = m_DispItemBar.IconSprite.atlas;
	}

	public void SetGachaTicketInfo(int num)
	{
		m_DispItemBar.NameLabel.text = StringTable.GetStringTable(StringTable.TableData.GachaTicketName);
		m_DispItemBar.ItemCountLabel.text = num.ToString();
		// Works the same as SetShopCoinInfo, but uses the gacha ticket name and sprite.
		AtlasResources.inst.SetItemSpriteAtlas(m_DispItemBar.IconSprite, "gacha_ticket");
		m_DispItemBar.IconWaku.atlas = m_DispItemBar.IconSprite.atlas;
	}

	public void SetItemInfo(InventoryListResponsePacket.Bag item)
	{
		m_DispItemBar.SetItemInfo(item);
	}

	public void SetButtonText(string text)
	{
		m_OKButtonLabel.text = text;
	}
}
