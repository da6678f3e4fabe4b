/*
 * Fills one weapon, armor or item row for display: the name, an icon with its frame, a count, a
 * parameter text block and an element icon, plus rank and slot icons handled by the shared parts
 * object. Each setter first calls Reset, which blanks all of these, and then fills what its source
 * provides. The sources are a master-data element, an inventory bag entry, per-item unique info
 * fetched through CommonUtil (a callback or coroutine path), a description record, or shop coin
 * and gacha ticket entries. The ParamText and ElementIconPath setters also switch their display
 * objects on or off.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

namespace UGUI {

	/// <summary>
	/// 武器防具アイテムのパラメーターを表示する共通のクラス
	/// </summary>
	public class DispItemBarBase : MonoBehaviour
	{
		// アイテムの枠のタイプによって指定できるSprite名を変更
		// 通常枠
		private const string	NML_ITEM_WAKU = "waku";
		// 青枠
		private const string	BLUE_ITEM_WAKU = "waku_blue";

		// 属性石がついているスロットに表示するSprite名
		private const string	FILL_SLOT_ICON = "Jewel_yellow";
		// 属性石がついていないスロットに表示するSprite名
		private const string	EMPTY_SLOT_ICON = "Jewel_space";



		// 武器の名前(Prefabにて設定しておく)
		[SerializeField]
		protected Text				m_NameText;

		// 武器の持ち物アイテム数
		[SerializeField]
		private Text				m_ItemCountText;

		// 武器の属性石用アイコンのジェネレータRootのTransform
		[SerializeField]
		private GridLayoutGroup		m_RankRoot;

		// パラメータの表示部分のレイアウトオブジェクト
		[SerializeField]
		private GameObject			m_ParamLayoutObj;

		// ユニークで変動するパラメーターの文字表示用Text
		[SerializeField]
		private Text				m_ParamText;

		// 武器屬性石等のスラッシュ
		[SerializeField]
		private Text				m_SlashText;

		// 属性アイコン
		[SerializeField]
		private AtlasImage m_ElementIcon;

		[SerializeField]
		private ItemIcon	m_ItemIcon;

		// 共有項目
		private ItemBarCommonParts commonParts;

		// 名前表示用Text
		public Text NameText
		{
			set{
				m_NameText = value;
			}
			get {
				return m_NameText;
			}
		}

		// アイテムのアイコン
		public AtlasImage	IconSprite
		{
			set
			{
				m_ItemIcon.itemSprite = value;
			}
			get
			{
				return m_ItemIcon.itemSprite;
			}
		}

		// アイテムの枠のIcon
		public AtlasImage	IconWaku
		{
			set
			{
				m_ItemIcon.frameSprite = value;
			}
			get
			{
				return m_ItemIcon.frameSprite;
			}
		}

		// アイテムの数
		public Text ItemCountText
		{
			set{
				m_ItemCountText = value;
			}
			get {
				return m_ItemCountText;
			}
		}

		// ユニークで変動するパラメーターの文字表示用Text
		public string ParamText
		{
			set
			{
				m_ParamText.text = value;
				// An empty or null value hides the whole parameter layout rather than showing a
				// blank box.
				if(string.IsNullOrEmpty(m_ParamText.text)){
					m_ParamLayoutObj.SetActive(false);
				}else{
					m_ParamLayoutObj.SetActive(true);
					// 最後の改行文字削除
					if( m_ParamText.text.EndsWith("\n") )
					{
						m_ParamText.text = m_ParamText.text.Remove(m_ParamText.text.Length - 1);
					}
				}
			}
			get
			{
				return m_ParamText.text;
			}
		}

		public GridLayoutGroup RankIconRoot {
			set {
				m_RankRoot = value;
			}
			get {
				return m_RankRoot;
			}
		}

		public AtlasImage ElementIcon
		{
			set{ m_ElementIcon = value; }
			get{ return m_ElementIcon; }
		}

		public string ElementIconPath
		{
			set
			{
				// The icon is shown only when a name is given and the atlas lookup reports
				// success; a failed lookup hides the icon rather than leaving a stale sprite
				// visible.
				if(!string.IsNullOrEmpty(value) && AtlasResources.inst.SetMainSpriteAtlas(m_ElementIcon, value)){
					m_ElementIcon.gameObject.SetActive(true);
				} else {
					m_ElementIcon.gameObject.SetActive(false);
				}
			}

			get{ return m_ElementIcon.spriteName; }
		}

		private void Awake()
		{
			// Rank icons are set up from the serialized grid root and slash text, and the element
			// icon starts hidden until a path is assigned.
			commonParts.GetRankIcon (m_RankRoot, m_SlashText);
			if(m_ElementIcon) {
				m_ElementIcon.gameObject.SetActive(false);
			}
		}

		public void ItemNone()
		{
			Reset();
			m_NameText.text = StringTable.GetStringTable( StringTable.TableData.GACHA_REWARD_ITEM_NONE );
		}

		/// <summary>
		/// 武器情報をセット(武器名、パラメーターの内容は下のゲームマスタから取得)
		/// </summary>
		/// <param name="item">武器情報</param>
		public void SetItemInfo(InventoryListResponsePacket.Bag item)
		{
			// The element from master data is looked up by item number; the unique, per-instance
			// values come later from the SetWeaponUniInfo or SetClothUniInfo calls.
			ItemElement	element = GlobalResources.instance.itemData.find (item.itemNo);

			SetItemInfo (element, item, false);

			// This must follow the inner SetItemInfo, which clears the count as its last step; in
			// the reverse order the count would be blanked.
			m_ItemCountText.text = item.itemCount.ToString();
		}

		/// <summary>
		/// 武器情報をセット(ゲームマスタから)
		/// </summary>
		/// <param name="ele">ゲームマスタの項目</param>
		public void SetItemInfo(ItemElement ele, InventoryListResponsePacket.Bag? item = null, bool enable_pet_special = false)
		{
			Reset();

			m_ItemIcon.SetItemInfo(ele);
			m_NameText.text = ele.jpName;
			if (item != null) {
				// With an inventory entry, the shared parts are filled from that instance;
				// otherwise from master data, where the pet flag applies.
				commonParts.SetInfoEx (item.Value);
			} else {
				commonParts.SetInfo (ele, enable_pet_special);
			}

			string textBuf = string.Empty;
			if (ele.isWeapon) {
				textBuf = CommonUtil.GetWeaponParamText (null, ele, null);
			} else if (ele.isArmor) {
				// Accessories get no parameter text even though they count as armor.
				textBuf = ele.isAccessory ? string.Empty : CommonUtil.GetClothParamText (null, ele);
			}

			ParamText = textBuf;
			m_ItemCountText.text = string.Empty;
		}

		public virtual void SetWeaponUniInfo(InventoryListResponsePacket.Bag item, ItemInfoWeaponResponsePacket wepPacket)
		{
			// The passed-in response packet is used directly; the callback fills the name, params,
			// element icon and slot icons together.
			CommonUtil.GetWeaponUniqueInfo(item, wepPacket,
				(param) => {
					SetUniqueInfo( param.name, param.param, param.ElementIconPath );
					commonParts.SetSlotIcon( param );
				}, true);
		}

		public IEnumerator SetWeaponUniInfo(InventoryListResponsePacket.Bag item)
		{
			// The coroutine form yields until CommonUtil has produced the unique info, then the
			// same callback fills the row.
			yield return CommonUtil.GetWeaponUniqueInfo(item,
				(param) => {
					SetUniqueInfo( param.name, param.param, param.ElementIconPath );
					commonParts.SetSlotIcon( param );
				} );
		}

		public virtual void SetClothUniInfo(InventoryListResponsePacket.Bag item, ItemInfoClothingResponsePacket clothPacket)
		{
			CommonUtil.GetClothUniqueInfo(item, clothPacket,
				(param) => {
					SetUniqueInfo( param.name, param.param, param.ElementIconPath );
					commonParts.SetSlotIcon( param );
				}, true);
		}

		public IEnumerator SetClothUniInfo(InventoryListResponsePacket.Bag item)
		{
			yield return CommonUtil.GetClothUniqueInfo(item,
				(param) => {
					SetUniqueInfo( param.name, param.param, param.ElementIconPath );
					commonParts.SetSlotIcon( param );
				});
		}

		private void SetUniqueInfo( string itemName, string paramText, string iconPath )
		{
			m_NameText.text = itemName;
			ParamText = paramText;
			ElementIconPath = iconPath;
		}

		public void SetItemDescInfo(ItemDescription.ItemDescInfo info, ItemElement ele)
		{
			m_NameText.text = info.name;
			if (ele != null && ele.isAccessory) {
				// Accessory parameters are blanked here as well, matching SetItemInfo; this writes
				// into the passed info object, so the caller's copy is changed too.
				info.param = string.Empty;
			}
			ParamText = info.param;
			if (ele == null) {
				// A null element means no item icon, but the name, params and description are
				// still shown.
				m_ItemIcon.SetIconEnable(false);
			} else {
				m_ItemIcon.SetIconEnable(true);
				m_ItemIcon.SetItemInfo (ele);
			}
			commonParts.SetDescription (info);
			ElementIconPath = info.attIconName;
		}

		private void Reset()
		{
			// Going through ParamText also hides the parameter layout, since the value is empty.
			ParamText = string.Empty;
			m_NameText.text = string.Empty;
			m_ItemCountText.text = string.Empty;
			commonParts.Reset ();
			m_ItemIcon.SetNonItemIcon();
			if(m_ElementIcon) {
				m_ElementIcon.gameObject.SetActive(false);
			}
		}

		public void SetShopCoinInfo(int num)
		{
			Reset();
			m_NameText.text = StringTable.GetStringTable( StringTable.TableData.GACHA_US_GACHASITE_JEWEL );
			m_ItemCountText.text = num.ToString();
			m_ItemIcon.SetMagicStone();
		}

		// SHopのチケット情報をセットする
		public void SetGachaTicketInfo(int num)
		{
			Reset();
			m_NameText.text = StringTable.GetStringTable( StringTable.TableData.GACHA_US_GACHASITE_TICKET );
			m_ItemCountText.text = num.ToString();

			m_ItemIcon.SetGachaTicket();
		}

		public void SetItemIcon( ItemElement item )
		{
			m_ItemIcon.SetItemInfo(item);
		}

		public void SetItemIconEnable( bool isEnable )
		{
			m_ItemIcon.SetIconEnable(isEnable);
		}

		public void SetItemIconPath( string path )
		{
			m_ItemIcon.SetIcon( path );
		}

		/// <summary>
		/// Indexed directly by number: index 0 maps to an empty name and 1 to 8 to the sprite names
		/// below.
		/// </summary>
		public static string[] RaceIconPash = {
															string.Empty,
															"tribe_type1",
															"tribe_type2",
															"tribe_type3",
															"tribe_type4",
															"tribe_type5",
															"tribe_type6",
															"tribe_type7",
															"tribe_type8",
														};

	}
}
