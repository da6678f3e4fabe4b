/*
 * Sets up the bar's rank icon and item icon on Awake, with the element icon hidden.
 */
using UnityEngine;

public class EquipEvolutionDispBar : ItemBarBase
{
	protected override void Awake()
	{
		CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
		m_ElementIcon.enabled = false;
		itemIcon = ItemIcon.Create(m_ItemIconRoot.transform);
	}

	protected override void Update()
	{
	}

	protected override void Start()
	{
	}
}
