/*
 * Shows one pet as a list row with its name, "Lv" level and rank stars. Awake collects every child
 * sprite under the rank grid and hides it. Setting PetData looks up master data by pet_no and
 * shows the first viewRank stars with the rank's icon. The level is written even when no master
 * data is found.
 */
using UnityEngine;
using System.Collections.Generic;

public class PetSimpleBar : MonoBehaviour {
	public static readonly string BAR_RES_PATH = "ui/PetWindow/PetSimpleBar";
	[SerializeField] UILabel		m_NameLabel;
	[SerializeField] UILabel		m_LvLabel;
	[SerializeField] UIGrid			m_RankRoot;
	private List<UISprite>			m_StarIconList;

	private PetData					m_PetData;

	public UILabel	LvLabel{
		get{
			return m_LvLabel;
		}
		set{
			m_LvLabel = value;
		}
	}

	// -------------------------
	// プロパティ
	// -------------------------
	/// <summary>
	/// PetDataをセットします。
	/// </summary>
	public PetData PetData {
		get {
			return m_PetData;
		}
		set {
			m_PetData = value;
			var pets = GlobalResources.instance.petsData.find(m_PetData.pet_no);

			if(null != pets) {
				m_NameLabel.text			= pets.pet_name;

				// The rank is split into an icon index and a star count within that icon's range,
				// using ItemData.LankDispMax. For example, if LankDispMax is 5 and the index is 1,
				// rank 7 shows 2 stars.
				int imageRank = ItemData.CalcRankIconIndex(pets.rank);
				int viewRank = pets.rank - ItemData.LankDispMax * imageRank;
				for(int i = 0; i < m_StarIconList.Count; i++) {
					if(i < viewRank) {
						m_StarIconList[i].gameObject.SetActive(true);
						m_StarIconList[i].spriteName = ItemData.LankIconName[imageRank];
					} else {
						m_StarIconList[i].gameObject.SetActive(false);
					}
				}
			}
			m_LvLabel.text = string.Format("Lv{0}", value.st_lv); 
		}
	}
	private void Awake()
	{
		m_StarIconList = new List<UISprite>();
		// Stars are taken from the grid's children in order, so the child order decides which
		// stars show first.
		for(int i = 0; i < m_RankRoot.transform.childCount; i++) {
			var starObj = m_RankRoot.transform.GetChild(i).gameObject;
			var star = starObj.GetComponent<UISprite>();
			m_StarIconList.Add(star);
			starObj.SetActive(false);
		}
	}
}
