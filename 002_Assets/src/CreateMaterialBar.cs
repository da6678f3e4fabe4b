/*
 * Drives one row of a material selection list: it shows an item's name, effect text, icon, counts
 * and rank parts, highlights itself when selected and reports clicks. A caller picks one SetInfo
 * overload for the row's use; each overload stores the receiver object, the method name and the
 * row number. SetWeaponInfo and SetArmorInfo then fill the name and effect from weapon or cloth
 * details delivered through a callback. A negative row number marks a disabled row: SetInfo greys
 * it out, BackColorCheck leaves its colours alone and OnClick sends nothing. Otherwise a click
 * sends the row number to the stored receiver by method name.
 */
using UnityEngine;

/// <summary>
/// 素材生成小窓 武器素材選択で使用
/// </summary>
public class CreateMaterialBar : MonoBehaviour
{
	private const string NON_SELECT_SPRITE = "windowFrameBlack";
	private const string SELECT_SPRITE = "windowFrameWhite"; 

	public bool isChangeItemFlg{ get; set; }
	
	// パレット群
	private readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
	/// <summary>
	/// A green tint with partial alpha, applied together with the white frame sprite when the row
	/// is selected.
	/// </summary>
	private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);
	private readonly Color32 OFF_COLOR = new Color32(121, 121, 121, 255);

	[SerializeField]
	private UILabel NameLabel;
	[SerializeField]
	private UILabel EffectLabel;
	[SerializeField]
	private UISlicedSprite Background;

	[SerializeField]
	private UIGrid m_RankRoot;
	[SerializeField]
	private UILabel m_ItemCountLabel;
	[SerializeField]
	private UISprite ElementIcon;
	[SerializeField]
	private UILabel m_SlashLabel;
	[SerializeField]
	private UILabel m_haveItemCoutLabel;
	[SerializeField]
	private Transform itemIconRoot;


	private GameObject eventReceiver;
	private string callWhenSelected;
	/// <summary>
	/// Row number sent on click; a negative value disables the row.
	/// </summary>
	private int myNo;

	public int MyNo {
		get {
			return myNo;
		}
	}

	private UIPanel m_panel;
	private Transform parent;

	private float windowSize;

	private InventoryListResponsePacket.Bag bagItem;
	public InventoryListResponsePacket.Bag BagItem {
		get {
			return bagItem;
		}
	}

	protected ItemBarCommonParts CommonParts;
	private ItemIcon itemIcon;
	
	void Awake()
	{
		// Sets up the rank display under m_RankRoot before any SetInfo call writes into
		// CommonParts.
		CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
		// The item icon is created once here and refilled by every SetInfo overload.
		itemIcon = ItemIcon.Create(itemIconRoot);
	}
	
	void Start()
	{
		parent = transform.parent;
		// Expects the bar to sit two levels below a UIPanel, such as a grid under a scroll panel.
		m_panel = parent.parent.GetComponent<UIPanel>();
	}
	
	/// <summary>
	/// 背景色による選択情報変更
	/// </summary>
	/// <param name="in_no"></param>
	public void BackColorCheck(int in_no)
	{
		// Disabled rows keep the OFF_COLOR that SetInfo gave them.
		if ( this.myNo < 0 ) {
			return;
		}
		if (this.myNo == in_no) {
			// The sprite name serves as the current state, so repeated calls with the same index
			// change nothing. Example: with myNo 2, BackColorCheck(2) sets the white frame with
			// SELECT_COLOR, and a later BackColorCheck(0) sets the black frame with white.
			if ( Background.spriteName != SELECT_SPRITE ) {
				Background.spriteName = SELECT_SPRITE;
				Background.color = SELECT_COLOR;
			}
		} else {
			if ( Background.spriteName != NON_SELECT_SPRITE ) {
				Background.spriteName = NON_SELECT_SPRITE;
				Background.color = NON_SELECT_COLOR;
			}
		}
	}

	/// <summary>
	/// 各パラメタセット
	/// </summary>
	/// <param name="in_eventReceiver"></param>
	/// <param name="callName"></param>
	/// <param name="ele"></param>
	/// <param name="in_no"></param>
	/// <param name="item_num"></param>
	/// <param name="have_ItemNum"></param>
	/// <param name="in_windowSize"></param>
	/// <param name="isReleased"></param>
	public void SetInfo(GameObject in_eventReceiver, string callName, ItemElement ele, int in_no, int item_num, int? have_ItemNum, float in_windowSize, bool isReleased)
	{
		this.eventReceiver = in_eventReceiver;
		this.callWhenSelected = callName;
		if(isReleased)
		{
			// NGUI colour tags show the name in green and reset to white afterwards.
			this.NameLabel.text = "[00FF00]" + ele.jpName + "[FFFFFF]";
		}
		else
		{
			this.NameLabel.text = ele.jpName;
		}

		this.myNo = in_no;
		this.windowSize = in_windowSize;

		this.EffectLabel.text = string.Empty;
		// 所持数がなければ必要数を表示
		if ( have_ItemNum != null )
		{
			this.m_ItemCountLabel.enabled = false;
			this.m_haveItemCoutLabel.enabled = true;
			this.m_haveItemCoutLabel.text = have_ItemNum.ToString() + "/" + item_num.ToString();
		}
		else
		{
			this.m_ItemCountLabel.enabled = true;
			this.m_ItemCountLabel.text = item_num.ToString();
			this.m_haveItemCoutLabel.enabled = false;
		}
		// アイコンはいつものウインドウと同じ仕様だから無くてもいいや
		itemIcon.SetItemInfo(ele);
		// The element icon stays hidden here; only SetWeaponInfo and SetArmorInfo can turn it on.
		this.ElementIcon.enabled = false;

		if (this.myNo < 0)
		{
			this.Background.color = this.OFF_COLOR;
			this.NameLabel.color = this.OFF_COLOR;
			this.EffectLabel.color = this.OFF_COLOR;
			this.itemIcon.SetColor(OFF_COLOR);
		}
		CommonParts.SetInfo(ele, false);
	}
	/// <summary>
	/// 武器素材の前後素材表示
	/// 前後素材なのでランクのやつは多分出さない
	/// </summary>
	public void SetInfo(GameObject in_eventReceiver, string callName, string itemName, ItemElement ele, int in_no, float in_windowSize)
	{
		this.eventReceiver = in_eventReceiver;
		this.callWhenSelected = callName;
		// The name label is cleared and the given text goes into the effect label instead.
		this.NameLabel.text = string.Empty;
		this.myNo = in_no;
		this.windowSize = in_windowSize;
		this.EffectLabel.text = itemName;
		// 素材個数なんてないんだ！
		this.m_ItemCountLabel.text = string.Empty;
		this.ElementIcon.enabled = false;
		// アイコンはいつものウインドウと同じ仕様だから無くてもいいや
		itemIcon.SetItemInfo(ele);
    
		if (this.myNo < 0)
		{
			this.Background.color = this.OFF_COLOR;
			this.NameLabel.color = this.OFF_COLOR;
			this.EffectLabel.color = this.OFF_COLOR;
			this.itemIcon.SetColor(OFF_COLOR);
		}
		// Clears the rank parts instead of filling them from the item.
		CommonParts.Reset();
	}

	/// <summary>
	/// 装備素材情報セット
	/// </summary>
	/// <param name="in_eventReceiver"></param>
	/// <param name="callName"></param>
	/// <param name="ele"></param>
	/// <param name="in_no"></param>
	/// <param name="item_num"></param>
	/// <param name="in_windowSize"></param>
	public void SetInfo(GameObject in_eventReceiver, string callName, ItemElement ele, int in_no, int item_num, float in_windowSize, bool isReleased, InventoryListResponsePacket.Bag item)
	{
		this.eventReceiver = in_eventReceiver;
		this.callWhenSelected = callName;
		this.NameLabel.text = ele.jpName;
		this.myNo = in_no;
		this.windowSize = in_windowSize;
		this.EffectLabel.text = string.Empty;
		this.m_ItemCountLabel.text = string.Empty;
		this.ElementIcon.enabled = false;
		// アイコンはいつものウインドウと同じ仕様だから無くてもいいや
		itemIcon.SetItemInfo(ele);

		if (this.myNo < 0)
		{
			this.Background.color = this.OFF_COLOR;
			this.NameLabel.color = this.OFF_COLOR;
			this.EffectLabel.color = this.OFF_COLOR;
			this.itemIcon.SetColor(OFF_COLOR);
		}
		
		// Rank parts are filled from the inventory bag entry.
		CommonParts.SetInfoEx(item);
		// 素材は必要数を表示
        if (ele.itemKind != (uint)ItemElementBase.NewItemKind.WEAPON && ele.itemKind != (uint)ItemElementBase.NewItemKind.ARMOR)
        {
	        m_haveItemCoutLabel.text = item_num.ToString() + "/" + item.itemCount.ToString();
        }

		// Kept so that callers can read the selected inventory entry through BagItem.
		bagItem = item;
	}

	public void SetWeaponInfo(CreateMaterialSelectWindow.WeaponItemInfo info, ItemElement ele, int? possessionNum = null)
	{
		// The labels are written only inside the callback, once GetWeaponUniqueInfo delivers the
		// weapon details.
		CommonUtil.GetWeaponUniqueInfo(info.bag, info.effect, (CommonUtilBase.WeaponUniqueInfos obj) => {
			this.NameLabel.text = obj.name;
			this.EffectLabel.text = obj.param;

			// An empty icon path hides the element icon instead of showing a blank sprite.
			if (obj.ElementIconPath != string.Empty)
			{
				this.ElementIcon.enabled = true;
				this.ElementIcon.spriteName = obj.ElementIconPath;
			} else {
				this.ElementIcon.enabled = false;
			}
			if (possessionNum != null)
			{
				// Weapons count as single items, so the shown need is always 1, e.g. possessionNum
				// 0 gives "0/1".
				this.m_haveItemCoutLabel.text = possessionNum.ToString() + "/1";
			}

			CommonParts.SetInfoEx(obj);
		}, true);
	}

	/// <summary>
	/// 武器生成画面で作る武器の情報で表示するやつ
	/// </summary>
	/// <param name="ele"></param>
	/// <param name="item"></param>
	/// <param name="isFake"></param>
	public void SetWeaponInfo(CreateMaterialSelectWindow.WeaponItemInfo info, ItemElement ele, InventoryListResponsePacket.Bag item, bool isFake = false)
	{
		CommonUtil.GetWeaponUniqueInfo(item, info.effect, (CommonUtilBase.WeaponUniqueInfos obj) => {
			this.NameLabel.text = obj.name;
			// Cleared first so that the fake branch's += produces only the generated parameter
			// text.
			this.EffectLabel.text = string.Empty;

			if (isFake)
			{
				// For a fake item, the weapon type is looked up by the bag's uneven_reduce, and
				// the effect text is built from the recipe effect rather than from obj.param.
				WeaponTypeElement wepTypeEle = GlobalResources.instance.wepTypeData.find(item.uneven_reduce);
				EffectLabel.text += CommonUtil.GetWeaponParamText(info.effect, ele, wepTypeEle);
			}
			else
			{
				EffectLabel.text = obj.param;
			}

			if (obj.ElementIconPath != string.Empty)
			{
				this.ElementIcon.enabled = true;
				this.ElementIcon.spriteName = obj.ElementIconPath;
			} else {
				this.ElementIcon.enabled = false;
			}
			CommonParts.SetInfoEx(obj);
		}, true);
	}

	public void SetArmorInfo(CreateMaterialSelectWindow.ArmorItemInfo info, ItemElement ele, int? possessionNum = null)
	{
		// The same pattern as SetWeaponInfo, using cloth details; here the count text is written
		// after the rank parts.
		CommonUtil.GetClothUniqueInfo(info.bag, info.effect, (CommonUtilBase.ClothUniqueInfos obj) => {
			this.NameLabel.text = obj.name;
			this.EffectLabel.text = obj.param;

			if (obj.ElementIconPath != string.Empty)
			{
				this.ElementIcon.enabled = true;
				this.ElementIcon.spriteName = obj.ElementIconPath;
			} else {
				this.ElementIcon.enabled = false;
			}
			CommonParts.SetInfoEx(obj);
			if (possessionNum != null)
			{
				this.m_haveItemCoutLabel.text = possessionNum.ToString() + "/1";
			}
		}, true);
	}




	/// <summary>
	/// クリック時処理。押したバーのインデックスを送る
	/// </summary>
	void OnClick()
	{
		// 武器選択時 返送しない
		if (this.myNo < 0)
		{
			// Disabled rows never notify the receiver.
			return;
		}
		// Uses DontRequireReceiver, so a receiver without the named method does not raise an
		// error.
		this.eventReceiver.SendMessage(this.callWhenSelected, this.myNo, SendMessageOptions.DontRequireReceiver);
	}
}
