/*
 * Fills one warehouse item row from an optional inventory bag entry and shades it by state. Awake
 * finds the children by fixed names and blanks the labels. Assigning Item calls SetItemInfo, which
 * looks up master data by itemNo. It then sets the icon, frame, name, count and, for weapons and
 * armor, the effect text. It darkens the bar and clears the deposit flag for items marked not
 * depositable or locked. Setting IsEquip shows the equipped mark and darkens the bar. The
 * unique-info methods replace the name, effect and element icon with packet data. Clear returns
 * the row to its empty, normal-colored state.
 */
using UnityEngine;

/// <summary>
/// 倉庫画面用アイテムバー
/// </summary>
public class WarehouseItemBar : MonoBehaviour
{
	/// <summary>
	/// DARK_RED colors the equipped mark on a darkened bar, and NORMAL_RED colors it on a normal
	/// bar.
	/// </summary>
	private readonly Color32 DARK_RED = new Color32(128, 0, 0, 255);
	private readonly Color32 NORMAL_RED = new Color32(255, 80, 80, 255);
	private const string FILL_SLOT_ICON = "Jewel_yellow";
	private const string EMPTY_SLOT_ICON = "Jewel_space";

	[SerializeField]
	private UILabel m_SlashLabel = null;          // スラッシュ専用ラベル

	[SerializeField]
	private UISprite m_IconWaku = null;          // アイコンワク専用スプライト

	[SerializeField]
	private UISlicedSprite		m_KeySprite = null;			// 鍵スプライト
	[SerializeField]
	private UIGrid				m_RankRoot = null;      // ランク表示用グリッド
	[SerializeField]
	private GameObject			m_EffectInputLabel = null;	// アイテムの効果用ラベル
	[SerializeField]
	private UISprite			m_ElementIcon = null;       // 属性アイコン

	public GameObject m_NameInput = null;	// アイテムの名前用ラベル
	public GameObject m_CountInput = null;	// アイテムの数用ラベル

	/// <summary>
	/// Frame sprite names: the blue frame is used for avatar weapons and armor, the white frame for
	/// every other kind.
	/// </summary>
	private readonly string WAKU_WHITE = "waku";
	private readonly string WAKU_BLUE = "waku_blue";

	/// <summary>
	/// Null means the row is empty; the Item setter routes every assignment through SetItemInfo.
	/// </summary>
	private InventoryListResponsePacket.Bag? m_Item = null; // アイテム情報

	private GameObject	m_IconImage = null;		// アイコン画像格納用
	private GameObject	m_Back = null;			// バー背景画像
	private GameObject  m_EMark = default;			// 装備中マーク
	private bool m_isEquip = false;
	/// <summary>
	/// Starts true. SetItemInfo sets it to false for a non-depositable or locked item, and Clear or
	/// Awake set it back. Setting IsDeposit directly does not change any colors.
	/// </summary>
	private bool m_isDeposit = true;    // 預けれるかどうか

	private UILabel		m_NameLabel = null;		// アイテムのラベル格納用
	private UILabel		m_CountLabel = null;		// アイテムの数格納用
	private UILabel		m_EffectLabel = null;	// 武器のステ格納用
	private UISprite	m_IconSprite;			// アイコンのスプライト

	/// <summary>
	/// Setting true shows the mark and darkens the bar. Setting false only hides the mark, so the
	/// colors stay dark until ChangeNormalBar or Clear runs.
	/// </summary>
	public bool IsEquip
	{
		get { return m_isEquip; }
		set
		{
			m_isEquip = value;
			IsEMark();
		}
	}

	public bool IsDeposit
	{
		get { return m_isDeposit; }
		set { m_isDeposit = value; }
	}

	public InventoryListResponsePacket.Bag? Item { get { return m_Item; } set { SetItemInfo(value); } }

	protected ItemBarCommonParts CommonParts;

	void Awake()
	{
		// Direct children named Back, Image and EMark must exist; otherwise Find returns null and
		// .gameObject throws.
		m_Back = base.transform.Find("Back").gameObject;
		m_IconSprite = transform.Find("Image").GetComponent<UISprite>();
		m_EffectLabel = m_EffectInputLabel.GetComponent<UILabel>();
		m_NameLabel = m_NameInput.GetComponent<UILabel>();
		m_CountLabel = m_CountInput.GetComponent<UILabel>();
		m_EMark = transform.Find("EMark").gameObject;

		// 初期化
		m_NameLabel.text = string.Empty;
		m_CountLabel.text = string.Empty;
		m_EffectLabel.text = string.Empty;

		// "skill" is the sprite an empty row shows; Clear restores the same one.
		m_IconSprite.spriteName = "skill";
		m_isEquip = false;
		m_isDeposit = true;
		CommonUtilBase.SetActiveRecursively(m_EMark, false);

		m_Item = null;

		CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);

		// 初期化時無効化
		m_ElementIcon.enabled = false;
	}
	/// <summary>
	/// SetItemInfo only ever darkens the bar and clears m_isDeposit, and never restores them. A
	/// reused row that held a locked item stays dark for the next item unless Clear or
	/// ChangeNormalBar runs first.
	/// </summary>
	public void SetItemInfo(InventoryListResponsePacket.Bag? in_Item)
	{
		m_Item = in_Item;

		// 属性アイコン無効化
		m_ElementIcon.enabled = false;

		// For a null item the row is cleared and the method returns before any master-data lookup.
		if (m_Item == null)
		{
			Clear();
			return;
		}

		ItemElement item_info = GlobalResources.instance.itemData.find(m_Item.Value.itemNo);

		// アイテムバー情報
		CommonParts.SetInfoEx(in_Item.Value);

		// Only weapons and armor write effect text here. For other kinds, this method leaves the
		// effect label as it was.
		switch (item_info.itemKind)
		{
			case (byte)ItemElementBase.NewItemKind.WEAPON:
				SetWeaponInfo();
				break;
			case (byte)ItemElementBase.NewItemKind.ARMOR:
				SetClothingInfo();
				break;
		}

		// アイテムアイコンの設定
		AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, item_info.iconPath);
		m_IconWaku.atlas = m_IconSprite.atlas;
		// For example, AVATAR_ARMOR gets "waku_blue", while WEAPON gets "waku".
		if (item_info.itemKind == (byte)ItemElementBase.NewItemKind.AVATAR_WEAPON || item_info.itemKind == (byte)ItemElementBase.NewItemKind.AVATAR_ARMOR)
			m_IconWaku.spriteName = WAKU_BLUE;
		else
			m_IconWaku.spriteName = WAKU_WHITE;

		m_NameLabel.text = item_info.jpName;
		m_CountLabel.text = m_Item.Value.itemCount.ToString();
		// 預けれないアイテムならバーの色を変える
		if (item_info.isDeposit == 0)
		{
			ChangeDarkBar();
			m_isDeposit = false;
		}
		if (m_Item != null)
		{
			// 鍵のかかっているアイテムなら
			if (m_Item.Value.locked)
			{
				// A locked item both shows the key and counts as not depositable, even if master
				// data allows deposit.
				m_KeySprite.enabled = true;
				ChangeDarkBar();
				m_isDeposit = false;
			}
			else
			{
				m_KeySprite.enabled = false;
			}
		}
	}

	/// <summary>
	/// 持っているアイテム情報を返す
	/// </summary>
	/// <returns></returns>
	public InventoryListResponsePacket.Bag? GetItem()
	{
		return m_Item;
	}

	/// <summary>
	/// 武器のステがあるならここでセットします
	/// </summary>
	private void SetWeaponInfo()
	{
		string param = string.Empty;

		// 専用アイテムでは無いならマスターデータを参照し設定
		if (m_Item.Value.itemUniqueNo == 0)
		{
			// Only items whose itemUniqueNo is 0 get stat text from master data. For unique items
			// the label becomes empty here, and SetWeaponUniqueInfo writes their stats.
			ItemElement item_info = GlobalResources.instance.itemData.find(m_Item.Value.itemNo);

			param += CommonUtil.GetWeaponParamText(null, item_info, null);
		}

		m_EffectLabel.text = param;
	}

	/// <summary>
	/// 防具のステがあるならここでセットします
	/// </summary>
	private void SetClothingInfo()
	{
		string param = string.Empty;

		// 専用アイテムでは無いならマスターデータを参照し設定
		if (m_Item.Value.itemUniqueNo == 0)
		{
			ItemElement item_info = GlobalResources.instance.itemData.find(m_Item.Value.itemNo);

			param += CommonUtil.GetClothParamText(null, item_info);
		}

		m_EffectLabel.text = param;
	}

	/// <summary>
	/// 装備中なら装備中表示
	/// またバー背景を白から灰色に変更
	/// </summary>
	public void IsEMark()
	{
		// 装備中なら表示
		if (m_isEquip)
		{
			m_EMark.SetActive(true);
			ChangeDarkBar();
		}
		// 装備中じゃないなら非表示
		else
		{
			m_EMark.SetActive(false);
		}
	}

	/// <summary>
	/// Each time the row is enabled, the equipped mark and key sprite are synced again with the
	/// stored flags. IsEMark may darken the bar here.
	/// </summary>
	void OnEnable()
	{
		IsEMark();
		if(m_Item != null)
		{
			// 鍵のかかっているアイテムなら
			if (m_Item.Value.locked)
			{
				m_KeySprite.enabled = true;
			}
			else
			{
				m_KeySprite.enabled = false;
			}
		}
	}

	public void SetWeaponUniqueInfo(ItemInfoWeaponResponsePacket packet)
	{
		// m_Item.Value throws InvalidOperationException when no item is set. The callback
		// overwrites the name and effect text, and shows the element icon only when its path is
		// not empty.
		CommonUtil.GetWeaponUniqueInfo(m_Item.Value, packet, (info) => {
			m_NameInput.GetComponent<UILabel>().text = info.name;
			m_EffectLabel.text = info.param;

			if (info.ElementIconPath != string.Empty)
			{
				m_ElementIcon.enabled = true;
				m_ElementIcon.spriteName = info.ElementIconPath;
			}
			else
				m_ElementIcon.enabled = false;

			CommonParts.SetSlotIcon(info);
		}, true);
	}

	public void SetClothingUniqueInfo(ItemInfoClothingResponsePacket packet)
	{
		CommonUtil.GetClothUniqueInfo(m_Item.Value, packet, (info) => {
			m_NameInput.GetComponent<UILabel>().text = info.name;
			m_EffectLabel.text = info.param;

			if (info.ElementIconPath != string.Empty)
			{
				m_ElementIcon.enabled = true;
				m_ElementIcon.spriteName = info.ElementIconPath;
			}
			else
				m_ElementIcon.enabled = false;

			CommonParts.SetSlotIcon(info);
		}, true);
	}

	/// <summary>
	/// 名前のみ、ラベルにセット
	/// </summary>
	/// <param name="text"></param>
	public void SetNonName(string text)
	{
		// A name-only row hides the count label and the key, and leaves the other fields as they
		// are.
		CommonUtilBase.SetActiveRecursively(m_CountLabel.gameObject, false);
		m_KeySprite.enabled = false;

		m_NameLabel.text = text;
	}

	/// <summary>
	/// バーの色を暗くする
	/// </summary>
	void ChangeDarkBar()
	{
		// 背景
		m_Back.GetComponent<UISprite>().color = Color.black;
		// 名前ラベル
		m_NameLabel.color = Color.gray;
		// 数ラベル
		m_CountLabel.color = Color.gray;
		// 効果ラベル
		m_EffectLabel.color = Color.gray;
		// アイコン
		m_IconSprite.color = Color.gray;
		// アイコンワク
		m_IconWaku.color = Color.gray;
		// 装着中ラベル
		m_EMark.GetComponent<UILabel>().color = DARK_RED;
		// ランク
		RankIconsColorChange(Color.gray);
		// 鍵
		m_KeySprite.color = Color.gray;
	}

	/// <summary>
	/// バーの色をもとに戻す
	/// </summary>
	public void ChangeNormalBar()
	{
		// 背景
		m_Back.GetComponent<UISprite>().color = Color.white;
		// 名前ラベル
		m_NameLabel.color = Color.white;
		// 数ラベル
		m_CountLabel.color = Color.white;
		// 効果ラベル
		m_EffectLabel.color = Color.white;
		// アイコン
		m_IconSprite.color = Color.white;
		// アイコンワク
		m_IconWaku.color = Color.white;
		// 装着中ラベル
		m_EMark.GetComponent<UILabel>().color = NORMAL_RED;
		// ランク
		RankIconsColorChange(Color.white);
		// 鍵
		m_KeySprite.color = Color.white;
	}

	/// <summary>
	/// ランク表示の色を変更する
	/// </summary>
	void RankIconsColorChange(Color32 color)
	{
		// Rank icon coloring goes through CommonParts, the same object that SetInfoEx and Reset
		// use.
		CommonParts.ChangeColor(color);
	}

	/// <summary>
	/// リセット
	/// </summary>
	public void Clear()
	{
		// Colors are restored first. The atlas goes back to item_atlas1 because SetItemInfo may
		// have switched it to another atlas.
		ChangeNormalBar();

		// 初期化
		m_NameLabel.text = string.Empty;
		m_CountLabel.text = string.Empty;
		m_EffectLabel.text = string.Empty;
		m_IconSprite.atlas = AtlasResources.inst.item_atlas1;
		m_IconSprite.spriteName = "skill";
		m_isEquip = false;
		m_isDeposit = true;
		m_EMark.SetActive(false);
		m_Item = null;
		CommonParts.Reset();
	}
}
