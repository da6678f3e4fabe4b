/*
 * Fills one login-reward row with a day label, the reward text and count, and a stamp icon, and
 * plays the stamp animation for it. StartLoginBonusAnimation shrinks the icon from five times its
 * base scale down to that base over 0.25 seconds. When the tween finishes, it calls
 * OnTweenScaleFinish by name. That shows the effect, plays the sound and arms a 0.75 second timer.
 * Update counts the timer down and then runs the caller's end callback. Awake must run first so
 * the base scale exists.
 */
using System;
using UnityEngine;

public class LoginRewardBar : MonoBehaviour
{
	[SerializeField]
	UILabel	daysLabel;
	[SerializeField]
	UILabel	rewardLabel;
	[SerializeField]
	UISprite icon;
	[SerializeField]
	TweenScale iconTweenScale;

	public UISprite Icon
	{
		get	{	return icon;	}
	}
	
	/// <summary>
	/// Captured in Awake; both ends of the stamp tween are derived from it.
	/// </summary>
	Vector3 m_baseIconScale;// 演出に利用する元スケール状態
	GameObject m_effectObject = null;		// 演出エフェクトを格納するオブジェクト

	private	System.Action m_animationEndProc;
	private	float		m_effectTime = 0.0f;

	/*
	 * 起動時の処理
	 */
	void Awake()
	{
		// アイコン状態の保存
		if (icon != null)
		{
			m_baseIconScale = icon.transform.localScale;
			
		}
		else
		{
			m_baseIconScale = Vector3.one;
		}

		m_effectTime = 0;
	}

	/*
	 * 更新処理
	 */
	void Update()
	{
		if (m_effectTime > 0f) {
			m_effectTime -= Time.deltaTime;
			if (m_effectTime <= 0f) {
				// Clamping to zero stops the countdown, so the callback runs once per timer.
				m_effectTime = 0f;
				
				// 押したボタンの終了処理
				if (m_animationEndProc != null) {
					m_animationEndProc();
				}
			}
		}
	}

	public void SetInfo( int day, string reward, int rewardNum, bool clear )
	{
		// The table key is offset by two, so day 0 reads "LoginBonusUI2".
		daysLabel.text = StringTable.StringTableGetValue("LoginBonusUI" + (day+2));
		rewardLabel.text = reward + " ×" + rewardNum;
		icon.enabled = clear;

		// Unclaimed rows are greyed out.
		if(clear != true)
		{
			daysLabel.color = Color.gray;
			rewardLabel.color = Color.gray;
		}
	}


	public void StartLoginBonusAnimation(System.Action animationEndProc) {
		if (icon != null && iconTweenScale != null) {
			// 演出エフェクト作成
			m_effectObject = EffectManager.GetLoginBonusStampEffectObject();
			if (m_effectObject != null) {
				m_effectObject.SetActive(false);
				m_effectObject.transform.parent = this.transform;
				m_effectObject.transform.localScale = Vector3.one;
				m_effectObject.transform.localPosition = icon.transform.localPosition;
				
				// Only the root and its direct children are moved to the UI layer.
				m_effectObject.layer = AvabelLayerMask.inst.UI;
				for (int i = 0; i < m_effectObject.transform.childCount; ++i) {
					m_effectObject.transform.GetChild(i).gameObject.layer = AvabelLayerMask.inst.UI;
				}
			}
			
			// アイコン演出
			icon.gameObject.SetActive(true);
			var start = m_baseIconScale * 5.0f;
			var end = m_baseIconScale;
			var animationCurve = iconTweenScale.animationCurve;
			
			icon.transform.localScale = start;
			TweenScale.Begin( iconTweenScale.gameObject, 0.25f, end );
			iconTweenScale.eventReceiver = this.gameObject;
			// This string must match the private method's name or the finish step never runs.
			iconTweenScale.callWhenFinished = "OnTweenScaleFinish";
			iconTweenScale.animationCurve = animationCurve;
			
			m_animationEndProc = animationEndProc;
			
		} else if (animationEndProc != null) {
			animationEndProc();
		}
	}
	
	/// Tween Scale の演出が終わった時に実行されます。
	private void OnTweenScaleFinish()
	{
		// ログボ押した時のエフェクトを表示
		if (m_effectObject != null) {
			m_effectObject.SetActive(true);
		}
		UISoundManager.PlaySound(UISoundManager.SoundType.LoginBonus);
		
		// 残り終了時間
		m_effectTime = 0.75f;
	}

}
