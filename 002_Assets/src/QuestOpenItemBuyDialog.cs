/*
 * Sells the item that opens a quest. Create loads the prefab, and Init stores the callback and
 * item number, sets the quest_open situation and starts the info update. Confirming hides this
 * dialog and opens a purchase-confirm window whose DECIDE or Back result is forwarded, with
 * anything else reported as CANCEL, before destruction.
 */
using UnityEngine;

public class QuestOpenItemBuyDialog : IndividualWebItemBuyDialog
{
	private QuestElement m_questElement;

    public static QuestOpenItemBuyDialog Create(System.Action<GameConstants.WindowResult> res, QuestElement _questElement)
	{
		QuestOpenItemBuyDialog instance = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/QuestWindow/QuestOpenItemBuyDialog").GetComponent<QuestOpenItemBuyDialog>();
		instance.Init(res, _questElement);
		return instance;
	}

	protected void Init(System.Action<GameConstants.WindowResult> res, QuestElement _questElement)
	{
		m_Result = res;
		m_questElement = _questElement;

		transform.localPosition = new Vector3(0f, 0f, -5f);

		m_ItemNo = m_questElement.open_item_id;
		SetStuetion(ProductSituationCodeType.quest_open);
		StartCoroutine(InfoUpdate());
	}

	protected override void ItemBuyEnterExec()
	{
		// Hidden rather than destroyed, so the confirm window's callback can still report through
		// m_Result and destroy it.
		gameObject.SetActive(false);

		SecondJobChangeUnlockItemBuyEnterWindow.Create((GameConstants.WindowResult res) =>
		{
			if (GameConstants.WindowResult.DECIDE == res)
			{
				m_Result(GameConstants.WindowResult.DECIDE);
				Destroy(gameObject);
			}
			else if (GameConstants.WindowResult.Back == res)
			{
				m_Result(GameConstants.WindowResult.Back);
				Destroy(gameObject);
			}
			else
			{
				// Any other result counts as CANCEL.
				m_Result(GameConstants.WindowResult.CANCEL);
				Destroy(gameObject);
			}
		}, m_ProductItem.product_id, m_ProductItem.game_id, m_ProductItem);
	}
}
