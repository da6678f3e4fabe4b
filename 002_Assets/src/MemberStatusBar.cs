/*
 * Shows one party member's name and scales the HP and SP bar sprites on X to that member's rates.
 * SetInfo stores the info and sets the name; BarUpdate swaps the info and rescales at once; Update
 * rescales every frame while the name label has text.
 */
using UnityEngine;

public class MemberStatusBar : MonoBehaviour {

	// 要素
	[SerializeField] private UILabel
		m_PlayerName;

	[SerializeField] private UISprite
		m_HpBarBody, m_SpBarBody;

	// 各進捗バーの初期サイズ
	private float
		baseHpBarWidth = 160f, baseSpBarWidth =160f,
		hpBarWidth = 160f , spBarWidth = 160f;
	private PartyMemberInfo	myInfo;

	private bool visible;
	public bool Visible
	{
		get
		{
			return this.visible;
		}
		set
		{
			this.visible = value;
			// Setting Visible also activates or deactivates this object and its children.
			CommonUtilBase.SetActiveRecursively(gameObject, visible);
		}
	}

	// 初回情報の設定
	public void SetInfo(PartyMemberInfo in_info)
	{
		myInfo = in_info;
		m_PlayerName.text = myInfo.name;
	}

	// アップデートの設定
	public void BarUpdate(PartyMemberInfo in_info)
	{
		myInfo = in_info;
		BarCalc();
	}

	private void Update()
	{
		// Non-empty name text serves as the sign that SetInfo has run.
		if (m_PlayerName.text != string.Empty)
		{
			BarCalc();
		}

	}

	// 各ゲージの比率と長さの自動計算
	private void BarCalc()
	{
		float hpRate = myInfo.hpRate;
		float spRate = myInfo.mpRate;

		// A rate of 0.5 gives 160 × 0.5 = 80; any rate of 1.0 or more sets the width to
		// baseHpBarWidth.
		if (hpRate < 1.0f)
		{
			Vector3 vec = m_HpBarBody.transform.localScale;
			vec.x = hpBarWidth * hpRate;
			m_HpBarBody.transform.localScale = vec;

		}
		else
		{
			Vector3 vec = m_HpBarBody.transform.localScale;
			vec.x = baseHpBarWidth;
			m_HpBarBody.transform.localScale = vec;
		}

		if (spRate < 1.0f)
		{
			Vector3 vec = m_SpBarBody.transform.localScale;
			vec.x = spBarWidth * spRate;
			m_SpBarBody.transform.localScale = vec;
		}
		else
		{
			Vector3 vec = m_SpBarBody.transform.localScale;
			vec.x = baseSpBarWidth;
			m_SpBarBody.transform.localScale = vec;
		}
	}
}
