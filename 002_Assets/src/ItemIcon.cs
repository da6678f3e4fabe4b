/*
 * Builds and updates an item icon made of three sprites: the item image, a frame, and a background
 * tinted for astra items. Callers create the prefab with Create, then fill it through SetItemInfo
 * or SetPetIcon, which first re-enable every sprite, load the image, and then choose the frame.
 * The frame always takes the image's atlas, so frame sprite names must exist in that atlas. The
 * astra tint is kept in astraColor so that SetDarkColor and SetNormalColor can dim it and restore
 * it later.
 */
using UnityEngine;

/// <summary>
/// アイテムアイコン用クラス
/// アイテム画像＋フレームを前提
/// 他にも色々付けるかもしれないので今の間に別クラスに
/// </summary>
public class ItemIcon : MonoBehaviour
{
    [SerializeField]
    UISprite _itemSprite;
    public GameObject itemSpriteObj { get { return _itemSprite.gameObject; } }
    public UISprite itemSprite { get { return _itemSprite; } set { _itemSprite = value; } }
    [SerializeField]
    UISprite _frameSprite;
    public UISprite frameSprite { get { return _frameSprite; } set { _frameSprite = value; } }

    //アストラ要素追加
    [SerializeField]
    private UISprite astraBGSprite;
    //施設内でスプライトを暗くして戻す際に使用
    Color astraColor = Color.white;

    public static ItemIcon Create(Transform parent)
    {
        var origin = (GameObject)Resources.Load("ui/Common/ItemIcon");
        var obj = Instantiate(origin);

        // Passing false keeps the prefab's local position, rotation and scale rather than its
        // world placement, so it fits the parent's UI space.
        obj.transform.SetParent(parent, false);
        return obj.GetComponent<ItemIcon>();
    }

	/// <summary>
	/// アイテム情報をもとにアイコンをセットする
	/// </summary>
	/// <param name="itemInfo"></param>
	public void SetItemInfo(ItemElement itemInfo)
	{
        // NormalState also switches on the astra background, so both branches below must set it
        // explicitly.
        NormalState();

        SetIcon(itemInfo.iconPath);

        //アストラのときは背景に色をつける
        if (itemInfo.isAstra)
        {
            astraBGSprite.enabled = true;
            SetAstraElementColor(itemInfo);
        }
        else
        {
            // Resetting to white means a later SetNormalColor restores a plain background instead
            // of a tint left over from an earlier astra item.
            astraColor = Color.white;
            astraBGSprite.enabled = false;
        }

        // フレーム
        SetFrame(itemInfo.isAvatar);
	}

    /// <summary>
    /// アイテム情報をもとにアイコンをセットする
    /// </summary>
    /// <param name="petInfo"></param>
	public void SetPetIcon(PetsElement petInfo)
    {
        NormalState();

        SetIcon(petInfo.icon_path);

        astraColor = Color.white;
        astraBGSprite.enabled = false;

        // フレーム
        SetFrame(false);
    }

    /// <summary>
    /// アイコンを設定する
    /// </summary>
    /// <param name="iconPath"></param>
	public void SetIcon(string iconPath)
	{
        AtlasResources.inst.SetItemSpriteAtlas(_itemSprite, iconPath);
		// Frame names such as "waku" and "waku_blue" are looked up in whichever atlas the item
		// image was loaded from.
		_frameSprite.atlas = _itemSprite.atlas;
	}

    /// <summary>
    /// アイコンを設定する
    /// </summary>
    /// <param name="atlas"></param>
    /// <param name="iconPath"></param>
    public void SetIcon(UIAtlas atlas, string iconPath)
    {
        _itemSprite.atlas = atlas;
        _itemSprite.spriteName = iconPath;
        _frameSprite.atlas = atlas;
    }

    public void SetNonAvatarIcon()
    {
        SetIcon("skill");
        SetFrame(true);
    }

    public void SetMagicStone()
    {
        SetIcon("magicstone");
        astraBGSprite.enabled = false;
    }

    public void SetGachaTicket()
    {
        SetIcon("gacha_ticket");
        astraBGSprite.enabled = false;
    }

    private void SetFrame(bool isAvatar)
    {
        if (isAvatar)
        {
            _frameSprite.spriteName = "waku_blue";
        }
        else
        {
            _frameSprite.spriteName = "waku";
        }
    }

    private void SetAstraElementColor(ItemElement itemInfo)
    {
        astraBGSprite.color = CommonUtil.GetAstraElementColor(itemInfo);

        astraColor = astraBGSprite.color;
    }

    public void SetIconEnable(bool isEnable)
    {
        gameObject.SetActive(isEnable);
    }

    /// <summary>
    /// アイテムがついていないときのスプライトに変更
    /// </summary>
    public void NonItemState()
    {
        // The placeholder image and plain frame are set even while hidden, so a later NormalState
        // shows a consistent empty icon.
        SetNonItemIcon();

        _itemSprite.enabled = false;
        _frameSprite.enabled = false;
        astraBGSprite.enabled = false;
    }

    public void SetNonItemIcon()
    {
        SetIcon("skill");

        _frameSprite.spriteName = "waku";
    }

    public void NormalState()
    {
        _itemSprite.enabled = true;
        _frameSprite.enabled = true;
        astraBGSprite.enabled = true;
    }

    public void SetColor(ref Color setColor)
    {
        itemSprite.color = setColor;
        frameSprite.color = setColor;
        // This turns the frame back on even if NonItemState had hidden it.
        frameSprite.enabled = true;
    }

    public void SetColor(Color setColor)
    {
        SetColor(ref setColor);
    }

    public void SetNormalColor()
    {
        SetColor(Color.white);

        astraBGSprite.color = astraColor;
    }

    public void SetDarkColor()
    {
        SetColor(Color.gray);

        //アストラを除く
        astraBGSprite.color = astraColor * 0.5f + Color.gray * 0.5f;
    }

}
