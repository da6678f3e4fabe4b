/*
 * Displays one lineup row for an item or pet, with name, status and rarity labels, a rank shown as
 * star sprites, a new belt and an item icon. Awake gathers every child sprite under the rank grid
 * into the star list, hides them, and creates the item icon under its root. ShowStarIcon,
 * SetItemIcon and SetPetIcon all depend on that setup, so they must not run before Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class CopperCoinGashaLineupBar : MonoBehaviour
{
	public static readonly string BAR_RES_PATH = "ui/PetWindow/CopperCoinGashaWindow/CopperCoinGashaLineupBar";
	public static readonly string NORMAL_WAKU_ICON = "waku";
	public static readonly string AVATER_WAKU_ICON = "waku_blue";

	[SerializeField]
	private UISprite m_back_sprite;

	[SerializeField]
	private UILabel m_name_label;

	[SerializeField]
	private UILabel m_status_label1;

	[SerializeField]
	private UILabel m_status_label2;

	[SerializeField]
	private UILabel m_rarity_label;

	[SerializeField]
	private UIGrid m_rank_root;

	[SerializeField]
	private UISprite m_new_belt_sprite;

	[SerializeField]
	private GameObject m_ItemIconRoot;

	private List<UISprite> m_star_icon_list;

	private ItemElement m_element;

	private CopperCoinGashaWindow.LineupBarKind m_kind;

	private ItemIcon itemIcon;

	public UILabel name_label
	{
		get
		{
			return m_name_label;
		}
	}

	public UILabel status_label1
	{
		get
		{
			return m_status_label1;
		}
	}

	public UILabel status_label2
	{
		get
		{
			return m_status_label2;
		}
	}

	public UILabel rarity_label
	{
		get
		{
			return m_rarity_label;
		}
	}

	public List<UISprite> star_icon_list
	{
		get
		{
			return m_star_icon_list;
		}
	}

	public ItemElement element
	{
		get
		{
			return m_element;
		}

		set
		{
			// Only stores the element; labels and icon are not refreshed here, so callers set them
			// through the label getters and SetItemIcon.
			m_element = value;
		}
	}

	public CopperCoinGashaWindow.LineupBarKind kind
	{
		get
		{
			return m_kind;
		}

		set
		{
			m_kind = value;
		}
	}

	public bool is_new
	{
		set
		{
			// Write-only: it just shows or hides the belt object.
			m_new_belt_sprite.gameObject.SetActive(value);
		}
	}

	private void Awake()
	{
		m_star_icon_list = new List<UISprite>();
		// Star order follows the grid's child order, and the star count equals the child count.
		for (int child_count = 0; child_count < m_rank_root.transform.childCount; child_count++)
		{
			GameObject star_obj = m_rank_root.transform.GetChild(child_count).gameObject;
			m_star_icon_list.Add(star_obj.GetComponent<UISprite>());
			star_obj.SetActive(false);
		}

		itemIcon = ItemIcon.Create(m_ItemIconRoot.transform);
	}

	public void ChangeColor(bool is_select)
	{
		if (is_select)
		{
			m_back_sprite.spriteName = "windowFrameWhite";
			m_back_sprite.color = new Color32(84, 255, 0, 80);
		}
		else
		{
			m_back_sprite.spriteName = "windowFrameBlack";
			m_back_sprite.color = new Color32(255, 255, 255, 255);
		}
	}

	/// <summary>
	/// ランクアイコンの表示.
	/// </summary>
	public void ShowStarIcon(int rank)
	{
		int rankIndex = ItemData.CalcRankIconIndex(rank);
		// The rank is reduced to a count within its tier; for example, with LankDispMax 5 and
		// rankIndex 1, rank 7 lights two stars.
		int targetRank = rank - ItemData.LankDispMax * rankIndex;
		for (int i = 0; i < m_star_icon_list.Count; i++)
		{
			// スプライトでオブジェクトを管理しているのでGameObjectから制御している。
			if (rank != 0 && i < targetRank)
			{
				m_star_icon_list[i].gameObject.SetActive(true);
				// Every lit star uses the same sprite, chosen by the tier index.
				m_star_icon_list[i].spriteName = ItemData.LankIconName[rankIndex];
			}
			else {
				// ここで無効にしないと最初に装備すると右端だけ灰色になる.
				m_star_icon_list[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// アイテムアイコン設定.
	/// </summary>
	/// <param name="itemInfo">アイテム情報.</param>
	public void SetItemIcon(ItemElement itemInfo)
	{
		// Item and pet icons share the single icon from Awake, so the latest call decides what it
		// shows.
		itemIcon.SetItemInfo(itemInfo);
	}
	/// <summary>
	/// ペットアイコンの設定.
	/// </summary>
	/// <param name="petInfo">ペット情報.</param>
	public void SetPetIcon(PetsElement petInfo)
	{
		itemIcon.SetPetIcon(petInfo);
	}
}
