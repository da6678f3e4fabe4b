/*
 * Displays one row of an achievement category list. Setting CategoryName stores the name and shows
 * it on the label, and the two flags show or hide a label and a sprite. BackColorCheck gives the
 * row the white frame and green tint when the given name matches its category, and the black frame
 * and plain white otherwise.
 */
using UnityEngine;



public class AchievementCategoryBar : MonoBehaviour
{

	[SerializeField]
	UILabel m_CategoryNameLabel;

	[SerializeField]
	UILabel m_NewLabel;

	[SerializeField]
	UISprite m_PresentSprite;

	[SerializeField]
	UISlicedSprite m_Background;

	/// <summary>
	/// BackColorCheck compares against this field, which stays empty until CategoryName is set.
	/// </summary>
	string m_CategoryName = string.Empty;
	//プロパティ
	public string CategoryName
	{
		set
		{
			m_CategoryName = value;
			m_CategoryNameLabel.text = value;
		}
		get
		{
			return m_CategoryName;
		}
	}

	//プロパティ
	public bool NewFlag
	{
		set
		{
			m_NewLabel.enabled = value;
		}
		get
		{
			return m_NewLabel.enabled;
		}
	}

	//プロパティ
	public bool RewardFlag
	{
		set
		{
			m_PresentSprite.enabled = value;
		}
	}

	void Awake()
	{
		// The label text is loaded once here; NewFlag only toggles its visibility.
		m_NewLabel.text = StringTable.GetStringTable(StringTable.TableData.AchievementNew);
	}

	readonly string NON_SELECT_SPRITE = "windowFrameBlack";
	readonly string SELECT_SPRITE = "windowFrameWhite";

	readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
	readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);

	public void BackColorCheck(string category_name)
	{
		if (m_CategoryName == category_name)
		{
			// Writes only when the frame differs, so repeated calls with the same selection leave
			// the background unchanged.
			if (m_Background.spriteName != SELECT_SPRITE)
			{
				m_Background.spriteName = SELECT_SPRITE;
				m_Background.color = SELECT_COLOR;
			}

		}
		else
		{
			if (m_Background.spriteName != NON_SELECT_SPRITE)
			{
				m_Background.spriteName = NON_SELECT_SPRITE;
				m_Background.color = NON_SELECT_COLOR;
			}
		}
	}
}
