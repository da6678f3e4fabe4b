using UnityEngine;


/// <summary>
/// Alpha変更Tween.
/// </summary>
public class TweenAlphaAllWidgets : UITweener
{
	[SerializeField] float         m_to = 1f;       // 変更先のAlpha値.
	[SerializeField] float         m_from = 0f;     // 変更前Alpha値.
	UIWidget[]      m_widgets;                      // UIWidget.

	/// <summary>
	/// 変更前Alpha値のプロパティ
	/// </summary>
	public float from { set { m_from = value; } get { return m_from; } }

	/// <summary>
	/// 変更先Alpha値のプロパティ
	/// </summary>
	public float to { set { m_to = value; } get { return m_to; } }

	/// <summary>
	/// 開始時に呼ばれる
	/// </summary>
	private void Awake()
	{
		m_widgets = GetComponentsInChildren<UIWidget>();
	}


	/// <summary>
	/// アニメーション更新
	/// </summary>
	/// <param name="factor">補完係数0～1.</param>
	/// <param name="isFinished">アニメーションが終了したかどうかのフラグ.</param>
	protected override void OnUpdate(float factor, bool isFinished)
	{
		for( int i = m_widgets.Length - 1;i >= 0;i-- )
		{
			m_widgets[i].alpha = Mathf.Lerp( m_from, m_to, factor );
		}
	}
	
	public void UpdateWidgets()
	{
		m_widgets = GetComponentsInChildren<UIWidget>();
	}
}
