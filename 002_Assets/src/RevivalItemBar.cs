/*
 * Represents one inventory row in a scrollable list. SetInfo fills it from a bag entry and records
 * where to report clicks. BackColorCheck switches the background between the selected and
 * unselected looks by unique number, and OnClick sends the bag to the receiver by method name.
 * Each frame the row turns its collider off when it lies outside a band around the centre of the
 * clipping panel two levels up.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RevivalItemBar : MonoBehaviour
{
    [SerializeField]
    private UILabel ItemNameLabel;
    [SerializeField]
    private UILabel ItemNumLabel;
    [SerializeField]
    private UISprite ItemTexture;
    [SerializeField]
    private UISprite KeyTexture;
    [SerializeField]
    private UISlicedSprite Background;
    [SerializeField]
    private UISprite FrameTexture;

    private GameObject eventReceiver;
    private string callWhenSelected;
    private InventoryListResponsePacket.Bag bag;

    private readonly string NON_SELECT_SPRITE = "windowFrameBlack";
    private readonly string SELECT_SPRITE = "windowFrameWhite";
    private readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
    private readonly Color32 SELECT_COLOR = new Color32(84, 255, 00, 80);
    private readonly Color32 BLUE_COLOR = new Color32(00, 200, 255, 255);
    private readonly int WINDOW_HALF_SIZE = 200;
    private UIPanel m_panel;
    private Transform parent; //親オブジェクト

    private void Start()
    {
        parent = transform.parent;
        // Expects the row to sit under a container whose own parent holds the clipping UIPanel;
        // Update reads both every frame.
        m_panel = parent.parent.GetComponent<UIPanel>();
    }

    private void Update()
    {
        // インスタンス化した時上書きされるから毎回代入
        if (m_panel.clipRange.y - parent.localPosition.y > transform.localPosition.y + WINDOW_HALF_SIZE || m_panel.clipRange.y - parent.localPosition.y < transform.localPosition.y - WINDOW_HALF_SIZE)
        {
            // The panel's clip centre, shifted into the container's space, is compared with the
            // row's y plus or minus 200. With clip y 0 and container y -300 the centre is 300; a
            // row at y 50 gives 300 > 250 and is disabled, while a row at 150 stays enabled.
            GetComponent<Collider>().enabled = false;
        }
        else
        {
            GetComponent<Collider>().enabled = true;
        }
    }

    public void SetInfo(GameObject in_eventReceiver, string callName, InventoryListResponsePacket.Bag inBag)
    {
        eventReceiver = in_eventReceiver;
        callWhenSelected = callName;
        bag = inBag;

        //グローバル情報取得
        ItemElement ele = GlobalResources.instance.itemData.find(bag.itemNo);
        // The item number must exist in item data, since its Japanese name and icon path are read
        // without a null check.
        ItemNameLabel.text = ele.jpName;
        ItemNumLabel.text = bag.itemCount.ToString();
        AtlasResources.inst.SetItemSpriteAtlas(ItemTexture, ele.iconPath);
        FrameTexture.atlas = ItemTexture.atlas;
        // The key icon shows only for locked entries.
        KeyTexture.enabled = bag.locked;
    }

    public void BackColorCheck(long uniqueNo)
    {
        if (bag.itemUniqueNo == uniqueNo)
        {
            // The sprite name acts as the selected flag, so the sprite and colour are written only
            // when the state actually changes.
            if (Background.spriteName != SELECT_SPRITE)
            {
                Background.spriteName = SELECT_SPRITE;
                Background.color = SELECT_COLOR;
            }
        }
        else
        {
            if (Background.spriteName != NON_SELECT_SPRITE)
            {
                Background.spriteName = NON_SELECT_SPRITE;
                Background.color = NON_SELECT_COLOR;
            }
        }
    }

    /// <summary>
    /// With DontRequireReceiver, a receiver that lacks the named method is ignored instead of
    /// causing an error.
    /// </summary>
    private void OnClick()
    {
        //選択されたのでメッセージ送信
        eventReceiver.SendMessage(callWhenSelected, bag, SendMessageOptions.DontRequireReceiver);
    }
}
