/*
 * A list bar that shows its bound data as label text, reports selection through a sprite's active
 * state, and resizes its collider, background and selection sprite together.
 */
using UnityEngine;

public class StandardBar : BarBase 
{
	/// <summary>選択効果が表示可否を取得</summary>
	public override bool IsSelected
	{
		// Selection is stored only as the active flag of the effect sprite's GameObject.
		get { return m_SelectedEffect.gameObject.activeSelf; }
		set { m_SelectedEffect.gameObject.SetActive(value); }
	}

	/// <summary>
	/// バーと紐付いたデータを取得するプロパティ.
	/// </summary>
	/// <value>The data of the meta.</value>
	public override object MetaData { get { return base.MetaData; }
		set {
			base.MetaData = value;
			
			// Null data leaves the previous label text in place.
			if (value != null)
				{
					//ラベルはtoStringをする.
					m_Label.text = value.ToString();
				}
		} }

	/// <summary> コライダーと背景のサイズを変更 </summary>
	public override void SetSize(float width, float hight)
	{
		BoxCollider bc = GetComponent<BoxCollider>();
		if (bc != null) {
			// Depth comes from the collider's current world bounds; only width and height change.
			bc.size = new Vector3(width, hight, bc.bounds.size.z);
		}

		if (m_Background != null) {
			// Background and effect are sized through local scale, each keeping its own z.
			m_Background.transform.localScale = new Vector3(width, hight, m_Background.transform.localScale.z);
		}
		
		if (m_SelectedEffect != null) {
			m_SelectedEffect.transform.localScale = new Vector3(width, hight, m_SelectedEffect.transform.localScale.z);
		}
	}

	// 選択表示用画像	
	[SerializeField] protected UISprite m_SelectedEffect = null;
	[SerializeField] protected UISprite m_Icon = null;
	[SerializeField] protected UISprite m_Background = null;
	[SerializeField] protected UILabel m_Label = null;	
}
