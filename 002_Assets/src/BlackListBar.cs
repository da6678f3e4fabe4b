/*
 * Represents one row in a blacklist list. It holds player data through plain properties and shows
 * either a bare message or a player's name, level, job and ID, moving the name label so the layout
 * suits each mode.
 */
using UnityEngine;


/// <summary>
/// ブラックリストバー
/// </summary>
public class BlackListBar : MonoBehaviour
{
	[SerializeField]
	private UILabel m_NameLabel;

	[SerializeField]
	private UILabel m_playerNoLabel;
	
	[SerializeField]
	private BoxCollider m_Col;	// 座標位置

	[SerializeField]
	private UIDragPanelContents m_PanelContents;	// 座標adjust
	
	[SerializeField]
	private UISlicedSprite m_BackSprite;	// 座標adjust
	
	
	/// <summary>
	/// PlayerNo is reset to 0 by SetNotPlayerInfo but not set by SetPlayerInfo, so callers must
	/// assign it through the property.
	/// </summary>
	private int	m_PlayerNo		= 0;	// PlayerNo
	private string m_PlayerName	= ""; 	// プレイヤー名
	private int m_Level			= 0;	// Lv
	private int m_JobNo			= 0;	// 転職No
	private GameObject	m_Parent;	// 親オブジェクト
	private BlackListSearchWindow.OPCInfo m_Player;
	
	
	
	/// <summary>
	/// プレイヤーNo
	/// </summary>
	public int PlayerNo
	{
		get
		{
			return this.m_PlayerNo;
		}
		set
		{
			m_PlayerNo	= value;
		}
	}
	
	
	/// <summary>
	/// プレイヤー名
	/// </summary>
	public string PlayerName
	{
		get
		{
			return this.m_PlayerName;
		}
		set
		{
			m_PlayerName	= value;
		}
	}
	
	
	/// <summary>
	/// Lv
	/// </summary>
	public int Level
	{
		get
		{
			return this.m_Level;
		}
		set
		{
			m_Level	= value;
		}
	}
	
	
	/// <summary>
	/// 転職No
	/// </summary>
	public int JobNo
	{
		get
		{
			return this.m_JobNo;
		}
		set
		{
			m_JobNo	= value;
		}
	}
	
	
	/// <summary>
	/// 名前ラベル
	/// </summary>
	public UILabel NameLabel
	{
		get
		{
			return this.m_NameLabel;
		}
		set
		{
			m_NameLabel		= value;
		}
	}


	/// <summary>
	/// 申請させた人
	/// </summary>
	public BlackListSearchWindow.OPCInfo Player
	{
		get
		{
			return this.m_Player;
		}
		set
		{
			m_Player		= value;
		}
	}

	/// <summary>
	/// Returns the back sprite's vertical localScale, which serves as the row height here.
	/// </summary>
	public	float BackSizeY
	{
		get
		{
			return m_BackSprite.transform.localScale.y;
		}
	}

	// Use this for initialization
	private	void Start ()
	{
		m_Parent	= gameObject.transform.parent.gameObject;
	}


	public	void SetNotPlayerInfo(string message)
	{
		// With no player-number line to show, the name label is centred vertically at 0.
		m_NameLabel.transform.SetLocalPosY(0f);

		m_NameLabel.text	= message;
		m_playerNoLabel.text	= string.Empty;
		m_PlayerNo			= 0;
	}


	public	void SetPlayerInfo(string name, int lv, string jobName, int id)
	{
		// Puts the name at the mirror of the player-number label's y, so the two lines sit
		// symmetrically around the centre.
		m_NameLabel.transform.SetLocalPosY(-m_playerNoLabel.transform.localPosition.y);

		m_NameLabel.text		= string.Format("{0} {1} {2}", name, lv, jobName);
		// No separator between prefix and number; the "#,0" format groups digits, for example id
		// 12345 gives the FRIEND_ID text followed by "12,345".
		m_playerNoLabel.text	= string.Format("{0}{1:#,0}", StringTable.GetStringTable(StringTable.TableData.FRIEND_ID), id);
	}
}
