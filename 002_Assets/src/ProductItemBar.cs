/*
 * A list row for one item: InfoUpdate fills its labels, icons and shared parts from an ItemElement
 * and keeps a receiver and message name, and a click sends that message with the row itself.
 * BackColorCheck switches the background between its selected and unselected looks by comparing
 * the given index with the stored one. Each frame the row turns its collider off when it lies
 * outside a band around the clipping panel's centre, so rows scrolled out of view take no clicks.
 */
using UnityEngine;

public class ProductItemBar : MonoBehaviour
{
    public void GetInfos(System.Action<ItemElement, int> dst)
    {
        // Passes the stored element and index to the callback instead of returning them.
        dst(element, index);
    }

    private void Awake()
    {
        CommonParts.GetRankIcon(RankRoot);
        ElementIcon.enabled = false;
        itemIcon = ItemIcon.Create(itemIconRoot);
    }

    private void Start()
    {
        parent = transform.parent;
        // Expects the row's parent to sit directly under the object that carries the UIPanel.
        m_panel = parent.parent.GetComponent<UIPanel>();
    }

    private void Update()
    {
        // The clip centre minus the parent's offset gives the visible centre in the parent's
        // space. For example, with clip y 0 and parent y -100 the centre is 100. A row at y 400
        // has a band from 150 to 650, so its collider is disabled.
        if (m_panel.clipRange.y - parent.localPosition.y > transform.localPosition.y + WINDOW_HALF_SIZE || m_panel.clipRange.y - parent.localPosition.y < transform.localPosition.y - WINDOW_HALF_SIZE)
        {
            GetComponent<Collider>().enabled = false;
        }
        else
        {
            GetComponent<Collider>().enabled = true;
        }
    }

    public void InfoUpdate(GameObject in_eventReceiver, string callName, ItemElement ele, int in_index)
    {
        eventReceiver = in_eventReceiver;
        callWhenSelected = callName;
        element = ele;
        index = in_index;
        ItemNameLabel.text = element.jpName;
        ItemEffectLabel.text = ItemBagUIManager.ItemEffectGet(element);
        itemIcon.SetItemInfo(element);
        var itemElementFixEquipElement = ele.GetElementFixEquipElement();
        // The element icon shows only for items that have a fixed equip element.
        if (itemElementFixEquipElement != null)
        {
            ElementIcon.enabled = true;
            ElementIcon.spriteName = itemElementFixEquipElement.GetElementIconPath();
        }
        else
        {
            ElementIcon.enabled = false;
        }
        CommonParts.SetInfo(element, false);
    }

    private void OnClick()
    {
        // With DontRequireReceiver, a receiver that has no such method is ignored without an
        // error.
        eventReceiver.SendMessage(callWhenSelected, this, SendMessageOptions.DontRequireReceiver);
    }

    public void BackColorCheck(int in_index)
    {
        if (index == in_index)
        {
            // The sprite is only written when it differs from the current one, so repeated calls
            // leave an already correct row untouched.
            if (Background.spriteName != SELECT_SPRITE)
            {
                Background.spriteName = SELECT_SPRITE;
                Background.color = SELECT_COLOR;
                return;
            }
        }
        else if (Background.spriteName != NON_SELECT_SPRITE)
        {
            Background.spriteName = NON_SELECT_SPRITE;
            Background.color = NON_SELECT_COLOR;
        }
    }

    [SerializeField]
    private UILabel ItemNameLabel;

    [SerializeField]
    private UILabel ItemNumLabel;

    [SerializeField]
    private UILabel ItemEffectLabel;

    [SerializeField]
    private UISlicedSprite Background;

    [SerializeField]
    private UISprite ElementIcon;

    [SerializeField]
    private UIGrid RankRoot;

    [SerializeField]
    private Transform itemIconRoot;

    private int index;

    private GameObject eventReceiver;

    private string callWhenSelected;

    private ItemElement element;

    private readonly string NON_SELECT_SPRITE = "windowFrameBlack";

    private readonly string SELECT_SPRITE = "windowFrameWhite";

    private readonly Color32 NON_SELECT_COLOR = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);

    private readonly Color32 SELECT_COLOR = new Color32(84, byte.MaxValue, 0, 80);

    private UIPanel m_panel;

    private Transform parent;

    /// <summary>
    /// Half the height, in local units, of the band in which the collider stays enabled.
    /// </summary>
    private readonly int WINDOW_HALF_SIZE = 250;

    protected ItemBarCommonParts CommonParts;

    private ItemIcon itemIcon;
}
