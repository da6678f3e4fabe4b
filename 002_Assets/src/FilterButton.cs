/*
 * Holds a filter on/off flag, true at start, and shows the sprite only while it is set.
 */
using UnityEngine;

public class FilterButton : MonoBehaviour
{
	[SerializeField]
	private UISprite m_onOffSprite;

	[SerializeField]
	private UILabel m_filterLabel;

	private bool m_filterFlg = true;

	public bool FilterFlg
	{
		get
		{
			return this.m_filterFlg;
		}
		set
		{
			this.m_filterFlg = value;
		}
	}

	public string LabelText
	{
		set
		{
			this.m_filterLabel.text = value;
		}
	}

	private void Update()
	{
		// Re-applied every frame, so a FilterFlg write shows by the next Update.
		this.m_onOffSprite.gameObject.SetActive(this.m_filterFlg);
	}
}
