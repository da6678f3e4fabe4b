/*
 * A confirmation window that shows the login bonus received now and the next one. Create
 * instantiates the prefab under the UI root, stores the callback, the labels, both bonus elements
 * and their cycle flags, and sets the window's z to -600. Start later fills the two item bars from
 * those stored fields, so Create must set them first. The back key passes true to the callback and
 * destroys the window.
 */
using System;
using UnityEngine;

public class OkWindowLoginBonusNotify : OkWindowExec
{
	[SerializeField]
	private UILabel m_nextBonusMessage;

	[SerializeField]
	private DispItemBarBase m_nowLoginBonusItemBar;

	[SerializeField]
	private DispItemBarBase m_nextLoginBonusItemBar;

	[SerializeField]
	private UILabel m_loginDayLabel;

	private LoginBonussElement m_nowBonus;

	private LoginBonussElement m_nextBonus;

	private bool m_nowBonusIs2ndCycle;

	private bool m_nextBonusIs2ndCycle;

	public static OkWindowLoginBonusNotify Create(Action<bool> res, string title, string message, string nextBonusMessage, LoginBonussElement nowBonus, LoginBonussElement nextBonus, string loginDayMessage, bool nowBonusIs2ndCycle, bool nextBonusIs2ndCycle)
	{
		OkWindowLoginBonusNotify okWindowLoginBonusNotify = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/OkWindowLoginBonusNotify").GetComponent<OkWindowLoginBonusNotify>();
		okWindowLoginBonusNotify.result = res;
		okWindowLoginBonusNotify.SetLabel(title, message);
		okWindowLoginBonusNotify.m_nextBonusMessage.text = nextBonusMessage;
		okWindowLoginBonusNotify.m_nowBonus = nowBonus;
		okWindowLoginBonusNotify.m_nextBonus = nextBonus;
		okWindowLoginBonusNotify.m_loginDayLabel.text = loginDayMessage;
		okWindowLoginBonusNotify.m_nowBonusIs2ndCycle = nowBonusIs2ndCycle;
		okWindowLoginBonusNotify.m_nextBonusIs2ndCycle = nextBonusIs2ndCycle;
		Vector3 localPosition = okWindowLoginBonusNotify.transform.localPosition;
		okWindowLoginBonusNotify.transform.localPosition = new Vector3(localPosition.x, localPosition.y, -600f);
		return okWindowLoginBonusNotify;
	}

	protected override void Awake()
	{
		base.Awake();
	}

	private void Start()
	{
		// Create sets these fields right after instantiation, and Unity runs Start only after
		// that, so the bars see the stored values.
		SetDispItemInfo(m_nowLoginBonusItemBar, m_nowBonus, m_nowBonusIs2ndCycle);
		SetDispItemInfo(m_nextLoginBonusItemBar, m_nextBonus, m_nextBonusIs2ndCycle);
	}

	private void SetDispItemInfo(DispItemBarBase dispItemBar, LoginBonussElement bonus, bool is2ndCycle)
	{
		// The bar is cleared first, so a null bonus, or one with no known item, coins or tickets,
		// stays empty.
		dispItemBar.ItemNone();
		if (bonus != null)
		{
			int item_no = bonus.item_no;
			int item_num = bonus.item_num;
			int gain_shop_coin = bonus.gain_shop_coin;
			int gain_gacha_ticket = bonus.gain_gacha_ticket;
			// As out parameters, all four values are always overwritten, chosen by is2ndCycle; the
			// assignments above are only initial values.
			bonus.GetBonusDetailInfo(is2ndCycle, out item_no, out item_num, out gain_shop_coin, out gain_gacha_ticket);
			ItemElement itemElement = GlobalResources.instance.itemData.find(item_no);
			// Only one reward is shown. An item found in the item data wins, then shop coins, then
			// gacha tickets.
			if (itemElement != null)
			{
				InventoryListResponsePacket.Bag data = new InventoryListResponsePacket.Bag();
				data.itemNo = item_no;
				data.itemCount = item_num;
				dispItemBar.SetItemInfo(data);
			}
			else if (gain_shop_coin > 0)
			{
				dispItemBar.SetShopCoinInfo(gain_shop_coin);
			}
			else if (gain_gacha_ticket > 0)
			{
				dispItemBar.SetGachaTicketInfo(gain_gacha_ticket);
			}
		}
	}

	public override void OnBackKey()
	{
		if (result != null)
		{
			result(true);
		}
		// The window closes itself whether or not a callback exists.
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
