using UnityEngine;

/// <summary>
/// アバター装備選択用バー
/// </summary>
public class AvatarChangeBar : MonoBehaviour {
	[SerializeField]
	private UISlicedSprite	m_Icon;
	[SerializeField]
	private UILabel			m_Label;
	[SerializeField]
	private UILabel			m_EMark;
	[SerializeField]
	private BoxCollider		m_Col;
	[SerializeField]
	private UISprite		m_BackSprite;
	[SerializeField]
	private UISprite		m_Waku;			//表示非表示を知りたいので
	[SerializeField]
	private UILabel			m_RegisterMark;
	[SerializeField]
	private UILabel			centerLabel;	//真ん中に持ってきたいラベルが出てきたりするときに

	private bool			m_IsEquip;		//装備状態を取得したい
	private ItemElement		m_Item;			//情報持たせておけば楽ちんー
	private long			m_UID;			//プレミアムユニット用に追加？

	void Awake() {
		m_Icon.spriteName = "skill";
		m_Label.text = StringTable.GetStringTable((StringTable.TableData)2268);
		m_EMark.enabled = false;
		centerLabel.enabled = false;
		if (m_RegisterMark != null) {
			m_RegisterMark.enabled = false;
		}
	}

	/// <summary>
	///	取得をしたい
	/// </summary>
	public UILabel Label {
		get { return m_Label; }
		set { m_Label = value;}
	}

	/// <summary>
	/// Gets the icon.
	/// </summary>
	/// <value>The icon.</value>
	public UISlicedSprite Icon {
		get { return m_Icon; }
		set { m_Icon = value;}
	}

	/// <summary>
	/// Emarkを取得したい
	/// </summary>
	/// <value>The e mark.</value>
	public UILabel EMark{
		get { return m_EMark; }
	}

	/// <summary>
	/// Gets or sets the item.
	/// 取得登録したいなぁって
	/// </summary>
	/// <value>The item.</value>
	public ItemElement Item {
		get { return m_Item; }
		set { m_Item = value;}
	}

	/// <summary>
	/// Gets or sets the UI.
	/// プレミアムユニット用に追加したいんだ・・・
	/// </summary>
	/// <value>The UI.</value>
	public long UID {
		get { return m_UID; }
		set { m_UID = value;}
	}


	/// <summary>
	/// Gets a value indicating whether this <see cref="AvatarChangeBar"/> is equip.
	/// 装備状態を知りたい
	/// </summary>
	public bool IsEquip{
		get { return m_IsEquip; }
	}

	/// <summary>
	/// Gets the rmark.
	/// </summary>
	/// <value>The rmark.</value>
	public UILabel Rmark { get { return m_RegisterMark; } }



	/// <summary>
	/// 装備できるか系の色変えたり
	/// </summary>
	/// <param name="isEquip">If set to <c>true</c> is equip.</param>
	public void ChnageEquipMode(bool isEquip){
		m_IsEquip = isEquip;
		if (isEquip) {
			//見た目をもどして
			m_BackSprite.color = Color.white;
			m_Label.color = Color.white;
			m_Icon.color = Color.white;
			m_Waku.color = Color.white;
		} else {
			//見た目をグレーに
			m_BackSprite.color = Color.gray;
			m_Label.color = Color.gray;
			m_Icon.color = Color.gray;
			m_Waku.color = Color.gray;
		}
	}

    /// <summary>
    /// 登録マークの表示
    /// </summary>
    /// <param name="in_enable"></param>
    /// <param name="in_right"></param>
    /// <param name="in_color"></param>
    /// <param name="in_effectColor"></param>
    public void SetRegisterMark( bool in_enable , bool in_right , Color in_color , Color in_effectColor )
    {
        if( m_RegisterMark == null )
        {
            return;
        }

        m_RegisterMark.enabled = in_enable;
        if( in_enable == false )
        {
            return;
        }

        if( in_right )
        {
            m_RegisterMark.text = StringTable.GetStringTable( (StringTable.TableData)300 );
        }
        else
        {
            m_RegisterMark.text = StringTable.GetStringTable( (StringTable.TableData)301 );
        }

        m_RegisterMark.color = in_color;
        m_RegisterMark.effectColor = in_effectColor;
    }

	public void NotExist(string str){
		centerLabel.enabled = true;
		centerLabel.text = str;


		m_Icon.enabled = false;
		m_Label.enabled = false;
		m_EMark.enabled = false;
		m_Col.enabled = false;
		m_Waku.enabled = false;
		if (m_RegisterMark != null) {
			m_RegisterMark.enabled = false;
		}

	}

}
