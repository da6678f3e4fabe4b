using UnityEngine;

/// <summary>
/// 職業ごとの端末ショートカットマスタデータ
/// </summary>
public class FeaturesDefaultShortcutElement  : IShortcutElement
{
	private	FeaturesDefaultShortcutElement() { }

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="index">ショートカットの並び順</param>
	/// <param name="kind">ショートカットの種別</param>
	/// <param name="id">ID</param>
	public FeaturesDefaultShortcutElement(byte index, byte kind, int id)
	{
		this.index	= index;
		this.kind	= kind;
		this.id		= id;
	}
	
	/// <summary>
	/// ショートカットの並び順
	/// </summary>
	public byte index { get ; private set ; }
	/// <summary>
	/// ショートカットの種別
	/// </summary>
	public byte kind { get ; private set ; }
	/// <summary>
	/// ショートカットのID
	/// </summary>
	public int id { get ; private set ; }
}
