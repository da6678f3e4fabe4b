using UnityEngine;

//ギルド対抗戦
public class GvgResultBar : MonoBehaviour
{
	private const string SELECT_SPRITE = "windowFrameWhite";

	#region inspector reference

	// 順位
	[SerializeField]
	private UILabel rankLabel;
	// ギルド名
	[SerializeField]
	private UILabel nameLabel;
	// スコア
	[SerializeField]
	private UILabel recordLabel;
	// ランキングポイント
	[SerializeField]
	private UILabel rankingPointLabel;
	// 背景スプライト
	[SerializeField]
	private UISlicedSprite back;

	#endregion

	#region member

	readonly private Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);

	#endregion

	#region public method

	/// <summary>
	/// 名前セット
	/// </summary>
	/// <param name="name"></param>
	public void SetName( string name )
	{
		nameLabel.text = name;
	}

	/// <summary>
	/// 背景スプライトを白色に設定
	/// </summary>
	public void SetSelectColor()
	{
		// 背景
		back.spriteName = SELECT_SPRITE;
		back.color = SELECT_COLOR;
	}

	/// <summary>
	/// 情報のセット
	/// </summary>
	/// <param name="info"></param>
	/// <param name="rank"></param>
	public void SetInfo(PvpRoomTeamInfo info , int rank)
	{
		rankLabel.text = rank.ToString();
		recordLabel.text = info.all_kill_count + "/" + info.all_dead_count;
	}

	/// <summary>
	/// バトルロイヤル用の情報のセット
	/// </summary>
	/// <param name="info"></param>
	/// <param name="rank"></param>
	public void SetBtlRoyalInfo(PvpRoomTeamInfo info, int rank)
	{
		rankLabel.text = rank.ToString();
		recordLabel.text = info.score + "P";
	}

	/// <summary>
	/// ギルド対抗戦ランキング用の情報のセット
	/// </summary>
	/// <param name="info">News information.</param>
	/// <param name="rank">Rank.</param>
	public void SetRankingGvGInfo( PvpRoomTeamInfo info, int rank )
	{
		rankLabel.text = rank.ToString();
		recordLabel.text = info.all_kill_count + "/" + info.all_dead_count;

		if( this.rankingPointLabel != null && 0 <= info.rankingScore )
		{
			this.rankingPointLabel.text = info.rankingScore + "P";
		}
	}
	
	/// <summary>
	/// PvバトルロイヤルウインドウのレイアウトIDセット
	/// </summary>
	public void SetPvBtlRoyalWindow()
	{
		// 背景
		this.back.transform.localScale = new Vector3( 450f , 60f , 1f );
		// 順位
		this.rankLabel.transform.localPosition = new Vector3( -205f , 0f , -1f );
		// 名前
		this.nameLabel.transform.localPosition = new Vector3( -130f , 0f , -1f );
	}
	#endregion
}
