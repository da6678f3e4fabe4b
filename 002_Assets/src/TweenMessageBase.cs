using UnityEngine;
using System.Collections;

/// <summary>
/// TweenMessage系クラスの元クラス
/// </summary>
public class TweenMessageBase : MonoBehaviour
{
	/// <summary>ボタン</summary>
	[SerializeField] UnityEngine.UI.Button backGroundButton = null;

	float fadeTime;
	float dispTime;

	/// <summary>
	/// 初期化
	/// </summary>
	protected virtual void Awake()
	{
		backGroundButton.onClick.AddListener(OnClick);
	}

	/// <summary>
	/// フェード時間と表示時間をセットする
	/// </summary>
	protected void SetTimes( float _fadeTime , float _dispTime )
	{
		fadeTime = _fadeTime;
		dispTime = _dispTime;
	}

	/// <summary>
	/// 表示エフェクト開始
	/// </summary>
	protected void Display()
	{
		StartCoroutine(DisplayTask());
	}

	/// <summary>
	/// 表示→表示終了するまで待機→消去
	/// </summary>
	IEnumerator DisplayTask()
	{
		// 表示
		yield return UGUI.UIUtil.Display(gameObject, fadeTime);
		// 表示時間終了まで待つ
		yield return new WaitForSeconds(dispTime);
		// 消去
		yield return UGUI.UIUtil.Hide(
			() =>
			{
				Destroy(gameObject);
			},
			gameObject, fadeTime);
	}

	/// <summary>
	/// ボタンを押した時の実行メソッド
	/// </summary>
	void OnClick()
	{
		StartCoroutine(OnClickTask());
	}

	/// <summary>
	/// ボタンを押した時の実行メソッド
	/// </summary>
	protected virtual IEnumerator OnClickTask()
	{
		yield break;
	}
}
