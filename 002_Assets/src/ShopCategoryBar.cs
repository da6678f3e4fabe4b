/*
 * A single row in the shop category list that shows a category's name and icon and switches
 * between a selected look and a default look. Mane must be set before Category, because setting
 * Mane fills the cloth-name table from the manager's text dictionary, and setting Category builds
 * the label text from that table and from the manager's texts. The name is composed from the
 * category's main kind and sub kind, and the icon frame is blue for magic and skill kinds and
 * white otherwise. SetIconPath loads the icon sprite and makes the frame share its atlas.
 */
using UnityEngine;

public class ShopCategoryBar : MonoBehaviour {

	private ShopWindowManager m_Mane;
	private ShopWindowManager.ShopCategoryInfo m_ShopCategoryInfo;

	[SerializeField]
	private GameObject m_Back;
	[SerializeField]
	private GameObject m_NameLabelObj;
	private ItemElementBase.NewItemSubKind	m_Category;
	private UILabel m_NameLabel;
	private UISlicedSprite m_Sprite;
	[SerializeField]
	private GameObject m_Icon;
	private UISprite m_IconSprite;
	[SerializeField]
	private UISprite m_IconWaku;

	/// <summary>
	/// Default armor and skill sub kinds index this array at subKind minus 1, so those sub kinds
	/// must have values 1 to 5. For example, a value of 1 reads entry 0. SetText replaces the
	/// literals, so the order must follow the sub kind values.
	/// </summary>
	private string	[]  CLOTH_NAME =
		{
			"頭",		//ClothKind.HEAD
			"上半身",	//ClothKind.UPPER
			"下半身",	//ClothKind.LOWER
			"装飾品",	//ClothKind.ACCESSORY
            "宝石",		//ClothKind.JEWELS
		}
		;

	private readonly string WAKU_WHITE  = "waku";
	private readonly string WAKU_BLUE   = "waku_blue";

	private readonly string SELECT_SPRITE_NAME  = "windowFrameWhite";
	private readonly string DEFAULT_SPRITE_NAME = "windowFrameBlack";

	/// <summary>
	/// Green at an alpha of 80 out of 255, drawn over the white frame sprite when the row is
	/// selected.
	/// </summary>
	private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);
	private readonly Color DEFAULT_COLOR  = Color.white;

	void Awake()
	{
		// Caches components used by the Category setter and by Select and NonSelect, so those must
		// not be called before Awake runs.
		m_NameLabel = m_NameLabelObj.GetComponent<UILabel>();
		m_Sprite = m_Back.GetComponent<UISlicedSprite>();
		m_IconSprite = m_Icon.GetComponent<UISprite>();
	}
	
	public ShopWindowManager.ShopCategoryInfo Category
	{
		get
		{
			return m_ShopCategoryInfo;
		}
		set
		{
			// The setter rebuilds the label at once, which reads m_Mane, so Mane must already be
			// assigned.
			m_ShopCategoryInfo = value;
			SetBarInfo(m_ShopCategoryInfo);
		}
	}

	public UILabel NameLabel
	{
		get
		{
			return m_NameLabel;
		}
	}

	public ShopWindowManager Mane
	{
		get
		{
			return m_Mane;
		}
		set
		{
			m_Mane = value;
			SetText();
		}
	}
	
	private void SetText()
	{
		// Each bar has its own array, which is refilled every time Mane is set. Entry 4 comes from
		// the same string-table key as the CLOTH_JEWELS label.
		CLOTH_NAME[ 0 ] = m_Mane.m_TextDict[ 5 ];
		CLOTH_NAME[ 1 ] = m_Mane.m_TextDict[ 6 ];
		CLOTH_NAME[ 2 ] = m_Mane.m_TextDict[ 7 ];
		CLOTH_NAME[ 3 ] = m_Mane.m_TextDict[ 8 ];
        CLOTH_NAME[ 4 ] = StringTable.GetStringTable(StringTable.TableData.MARKET_CATEGORY_cat6);
    }

	void Start()
	{
	}

	void Update()
	{
	}

	public void Select()
	{
		// Select and NonSelect change only the background sprite and colour. The select window
		// calls them to move the highlight between bars.
		m_Sprite.spriteName = SELECT_SPRITE_NAME;
		m_Sprite.color = SELECT_COLOR;
	}

	public void NonSelect()
	{
		m_Sprite.spriteName = DEFAULT_SPRITE_NAME;
		m_Sprite.color = DEFAULT_COLOR;
	}

	/// <summary>
	/// Builds the label text from mainKind, and from subKind where it applies. For example, SKILL
	/// with ORGAN gives text 27, a line break, and string-table entry cat20, with a blue frame.
	/// </summary>
	private void SetBarInfo( ShopWindowManager.ShopCategoryInfo info )
	{
		string categoryName = string.Empty;

		if( info.mainKind == ItemElementBase.NewItemKind.WEAPON )
		{
			// Weapon : [%finishEquip%ステータス]込みの武器
			categoryName = GlobalResources.instance.weaponCategoryData.find( (int)info.subKind ).weaponCategoryName;
			m_IconWaku.spriteName = WAKU_WHITE;
		}
		else if( info.mainKind == ItemElementBase.NewItemKind.ARMOR )
		{
			// Cloth : [%startEquip%ステータス]込みの防具
			switch( info.subKind)
			{
            case ItemElementBase.NewItemSubKind.CLOTH_JEWELS:
                categoryName = StringTable.GetStringTable(StringTable.TableData.MARKET_CATEGORY_cat6);
                break;
            case ItemElementBase.NewItemSubKind.CLOTH_SPECIAL:
                categoryName = StringTable.GetStringTable(StringTable.TableData.MARKET_CATEGORY_cat17);
                break;
			case ItemElementBase.NewItemSubKind.ORGAN:
                categoryName = StringTable.GetStringTable(StringTable.TableData.MARKET_CATEGORY_cat20);
                break;
			case ItemElementBase.NewItemSubKind.MANIA:
                categoryName = StringTable.GetStringTable(StringTable.TableData.MARKET_CATEGORY_cat21);
                break;
			case ItemElementBase.NewItemSubKind.EXTRA:
                categoryName = StringTable.GetStringTable(StringTable.TableData.MARKET_CATEGORY_cat22);
                break;
            case ItemElementBase.NewItemSubKind.CLOTH_EVENT:
                categoryName = StringTable.GetStringTable(StringTable.TableData.MARKET_CATEGORY_cat35);
                break;
            default:
                // For example, a sub kind whose value is 3 reads CLOTH_NAME[2], which SetText
                // filled from text 7.
                categoryName = CLOTH_NAME[ (int)info.subKind - 1 ];
				break;
            }
			m_IconWaku.spriteName = WAKU_WHITE;
		}
		else if( info.mainKind == ItemElementBase.NewItemKind.MAGIC )
		{
			// Magic : [%marmot_skill%スキル]武器
			categoryName = m_Mane.m_TextDict[26] + "\n"
                + GlobalResources.instance.weaponCategoryData.find((int)info.subKind).weaponCategoryName;
			m_IconWaku.spriteName = WAKU_BLUE;
		}
		else if( info.mainKind == ItemElementBase.NewItemKind.SKILL )
		{
			// Skill : [%marmot_skill%スキル]防具
			switch( info.subKind)
			{
            case ItemElementBase.NewItemSubKind.CLOTH_SPECIAL:
                    categoryName = m_Mane.m_TextDict[27] + "\n"
                        + StringTable.GetStringTable(StringTable.TableData.MARKET_CATEGORY_cat17);
				break;
			case ItemElementBase.NewItemSubKind.ORGAN:
                    categoryName = m_Mane.m_TextDict[27] + "\n"
                        + StringTable.GetStringTable(StringTable.TableData.MARKET_CATEGORY_cat20);
				break;
			case ItemElementBase.NewItemSubKind.MANIA:
                    categoryName = m_Mane.m_TextDict[27] + "\n"
                        + StringTable.GetStringTable(StringTable.TableData.MARKET_CATEGORY_cat21);
				break;
			case ItemElementBase.NewItemSubKind.EXTRA:
                    categoryName = m_Mane.m_TextDict[27] + "\n"
                        + StringTable.GetStringTable(StringTable.TableData.MARKET_CATEGORY_cat22);
				break;
            case ItemElementBase.NewItemSubKind.CLOTH_EVENT:
                    categoryName = m_Mane.m_TextDict[27] + "\n"
                        + StringTable.GetStringTable(StringTable.TableData.MARKET_CATEGORY_cat35);
				break;
            default:
                // Same as the default armor case but with text 27 on the first line, so sub kind
                // values must also be 1 to 5 here.
                categoryName = m_Mane.m_TextDict[27] + "\n" + CLOTH_NAME[(int)info.subKind - 1];
				break;
			}
			m_IconWaku.spriteName = WAKU_BLUE;
		}
		else
		{
			// Other : アイテム
			categoryName = m_Mane.m_TextDict[24];
			m_IconWaku.spriteName = WAKU_WHITE;
		}

		m_NameLabel.text = categoryName;
	}

	public void SetIconPath( string iconPath )
	{
		AtlasResources.inst.SetItemSpriteAtlas( m_IconSprite, iconPath );
		// The frame's sprite name (waku or waku_blue) is then resolved in whichever atlas the icon
		// was given.
		m_IconWaku.atlas = m_IconSprite.atlas;
	}
}
