/*
 * Shows one row of the object control menu, with a skill name, an icon and a price or stock text
 * built from menu data. Create instantiates the row prefab under the UI root, and Start takes the
 * panel range through the base class. A caller fills the row with one of the two SetParameter
 * overloads and toggles the background as selection moves. The chosen element stays in Data.
 */
using UnityEngine;

/// <summary>
/// WvWObjectMenuInfoGetを受け取り、バーの情報を更新するクラス
/// </summary>
public class WvWObjectConsoleBar : ScrollBarBase
{
	/// <summary>
	/// 入手する事が出来る物が変わる場合はここも変更する事
	/// </summary>
	[SerializeField] protected UISprite m_IconSprite;
	[SerializeField] protected UISprite m_IconWaku;
	[SerializeField] protected UILabel m_PriceLabel;
	[SerializeField] protected UISprite m_BackSprite;

	/// <summary>
	/// 効果内容
	/// </summary>
	private WvWControlObjectMenuElement m_Data;
	public WvWControlObjectMenuElement Data
	{
		get { return m_Data; }
		set { m_Data = value; }
	}

	public UILabel PriceLabel
	{
		get { return m_PriceLabel; }
		set { m_PriceLabel = value; }
	}

	/// <summary>
	/// リソースパスを取得する。
	/// </summary>
	public static string ResPath
	{
		get
		{
			return "ui/WvW/WvWObjectConsoleBar";
		}
	}

	/// <summary>
	/// コンストラクタ
	/// 実体化はされますが、画面には表示されません。
	/// Createを通してしか生成しないようお願いします。
	/// </summary>
	public WvWObjectConsoleBar()
	{
	}

	/// <summary>
	/// WvWObjectConsoleBarクラスのActiveObjectを生成する
	/// </summary>
	/// <returns>生成したActiveObject</returns>
	public static WvWObjectConsoleBar Create()
	{
		// Instantiates the prefab at ResPath below the UI root and returns its WvWObjectConsoleBar
		// component.
		return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, ResPath, true).GetComponent<WvWObjectConsoleBar>();
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
		GetPanelRange();
	}

	public void ChangeSelectColor()
	{
		// Background sprite and tint come from constants in the base class, and ChangeNormalColor
		// restores the unselected pair.
		m_BackSprite.spriteName = SELECT_SPRITE;
		m_BackSprite.color = SELECT_COLOR;
	}

	public void ChangeNormalColor()
	{
		m_BackSprite.spriteName = NON_SELECT_SPRITE;
		m_BackSprite.color = NON_SELECT_COLOR;
	}

	/// <summary>
	/// 各種数値の設定
	/// </summary>
	/// <param name="data">コントロールデータ</param>
	/// <param name="objectMenuInfo">WvWObjectMenuInfoGetを受け取ったクラス</param>
	public void SetParameter(WvWControlObjectMenuElement data, WvWObjectMenuInfoGetResponsePacket objectMenuInfo, int cristal)
	{
		m_Data = data;
		// Cleared first so that a null element, a null objectMenuInfo or a menu type with no case
		// leaves the price empty instead of stale text from an earlier row.
		m_PriceLabel.text = string.Empty;

		if (data != null)
		{
			m_NameLabel.text = data.skill_name;

			AtlasResources.inst.SetSkillSpriteAtlas(m_IconSprite, data.icon_name);

			if (objectMenuInfo != null)
			{
				switch ((WvWControlObjectMenuElement.CONTROL_MENU_TYPE)data.type)
				{
					case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.LIVES_RECOVERY:
						m_PriceLabel.text = objectMenuInfo.info.hp + "/" + objectMenuInfo.info.mhp;
						break;
					case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.INCREASE_MAX:
						m_PriceLabel.text = objectMenuInfo.info.add_mhp + "/" + cristal + "C";
						break;
					case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.PASORD_SMON:
						// Crystals still needed before the charge completes. For example,
						// charge_interval 100 with cristal 30 gives 70, formatted through the
						// string table, while cristal 120 gives -20 and an empty label.
						int charge_complete_crystel = data.charge_interval - cristal;
						if (charge_complete_crystel > 0)
						{
							m_PriceLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.WVW_OBJECT_MENU_PRICE), charge_complete_crystel);
						}
						else
						{
							m_PriceLabel.text = string.Empty;
						}
						break;
					case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.DOPING_LV1:
						// Each DOPING and APRAIL_DEFENCE level pairs that level's stock from
						// objectMenuInfo with the element's own cost, written as stock/cost
						// followed by C.
						m_PriceLabel.text = objectMenuInfo.info.lv1_summon_crystal_stock + "/" + data.summon_need_cost + "C";
						break;

					case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.DOPING_LV2:
						m_PriceLabel.text = objectMenuInfo.info.lv2_summon_crystal_stock + "/" + data.summon_need_cost + "C";
						break;

					case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.DOPING_LV3:
						m_PriceLabel.text = objectMenuInfo.info.lv3_summon_crystal_stock + "/" + data.summon_need_cost + "C";
						break;

					case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.APRAIL_DEFENCE_LV1:
						m_PriceLabel.text = objectMenuInfo.info.lv1_add_defmdef_stock + "/" + data.add_defmdef_need_cost + "C";
						break;

					case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.APRAIL_DEFENCE_LV2:
						m_PriceLabel.text = objectMenuInfo.info.lv2_add_defmdef_stock + "/" + data.add_defmdef_need_cost + "C";
						break;

					case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.APRAIL_DEFENCE_LV3:
						m_PriceLabel.text = objectMenuInfo.info.lv3_add_defmdef_stock + "/" + data.add_defmdef_need_cost + "C";
						break;
				}
			}
		}
	}

	/// <summary>
	/// 各種数値の設定
	/// </summary>
	public void SetParameter(WvWControlObjectMenuElement data, int possessionCrystal)
	{

		// Unlike the other overload, data is read here without a null check, so callers must pass
		// a non-null element.
		m_NameLabel.text = data.skill_name;

		AtlasResources.inst.SetSkillSpriteAtlas(m_IconSprite, data.icon_name);

		// NGUI color tags mark the held count red when it is below the cost. For example, cost 50
		// with 30 held gives "[FF0000]30[-]/50C", where [-] ends the color.
		string color = (data.summon_need_cost > possessionCrystal) ? "[FF0000]" : "[FFFFFF]";
		m_PriceLabel.text = color + possessionCrystal + "[-]/" + data.summon_need_cost + "C";

		m_Data = data;

	}
}
