using UnityEngine;

/// <summary>
/// 同盟ギルドのバー
/// </summary>
public class SiegeAllianceGuildBar : MonoBehaviour {

	[SerializeField] private UILabel m_NameLabel;
	[SerializeField] private UILabel m_MemberNumLabel;
	[SerializeField] private UISprite m_BackSprite;

	private readonly Color NormalColor = new Color32(255, 255, 255, 255);
	private readonly Color SelectColor = new Color32(128, 128, 128, 255);

	/// <summary>ギルド番号（0以下はギルドでないバー）</summary>
	public int GuildNo { get; set; }

	/// <summary>会員数の表示</summary>
	public string MemberNum {
		get { return m_MemberNumLabel.text; }
		set { m_MemberNumLabel.text = value; }
	}

	/// <summary>
	/// ギルドの情報を表示する
	/// </summary>
	public void SetInfo(AllianceData data) {
		GuildNo = data.guild_no;
		m_NameLabel.text = data.guild_name;
		MemberNum = data.alliance_cnt.ToString();
	}

	/// <summary>
	/// 案内の文言だけを表示する
	/// </summary>
	public void SetInfo(string text) {
		GuildNo = 0;
		m_NameLabel.text = text;
		MemberNum = string.Empty;
	}

	/// <summary>
	/// 名前の寄せと位置
	/// </summary>
	public void SetPivotAndPos(UIWidget.Pivot pivot, Vector3 pos) {
		m_NameLabel.pivot = pivot;
		m_NameLabel.transform.localPosition = pos;
	}

	/// <summary>
	/// 選択状態で背景の色を変える
	/// </summary>
	public void ChangeColor(bool isSelect) {
		m_BackSprite.color = isSelect ? SelectColor : NormalColor;
	}

	/// <summary>
	/// 選択中のギルドでなければ選択を解除する
	/// </summary>
	public void BackColorCheck(int selectGuildNo) {
		ChangeColor(GuildNo == selectGuildNo);
	}
}
