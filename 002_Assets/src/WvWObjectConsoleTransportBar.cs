/*
 * Shows one transport destination row. SetParameter stores a WvWTransportElement and names the row
 * from field data, and the select and normal methods swap the background sprite and tint.
 */
using UnityEngine;

/// <summary>
/// 転送先フィールドバークラス
/// </summary>
public class WvWObjectConsoleTransportBar : ScrollBarBase
{

	[SerializeField]
	protected UISprite m_BackSprite;

	/// <summary>
	/// 情報
	/// </summary>
	private WvWTransportElement m_TransportElem;
	public WvWTransportElement TransportElem
	{
		get
		{
			return m_TransportElem;
		}
	}

	/// <summary>
	/// リソースパスを取得する。
	/// </summary>
	public static string ResPath
	{
		get
		{
			return "ui/WvW/WvWObjectConsoleTransportBar";
		}
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
		GetPanelRange();
	}

	public void ChangeSelectColor()
	{
		m_BackSprite.spriteName = SELECT_SPRITE;
		m_BackSprite.color = SELECT_COLOR;
	}

	public void ChangeNormalColor()
	{
		m_BackSprite.spriteName = NON_SELECT_SPRITE;
		m_BackSprite.color = NON_SELECT_COLOR;
	}

	/// <summary>
	/// 数値の設定
	/// </summary>
	public void SetParameter(WvWTransportElement elem)
	{
		m_TransportElem = elem;

		// Looks up trans_field in the global field data. When no field matches, the name label
		// keeps its previous text. elem must be non-null.
		FieldElement data = GlobalResources.instance.fieldData.find(m_TransportElem.trans_field);
		if (data != null)
		{
			m_NameLabel.text = data.field_jname;
		}
	}


}
