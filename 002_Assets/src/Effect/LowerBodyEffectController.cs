using UnityEngine;

namespace Effect
{
	/// <summary>
	/// 足元のエフェクト（水面の波紋、着水・着地のしぶき）
	/// </summary>
	public class LowerBodyEffectController
	{
		// しぶきの表示時間
		private const float SPLASH_TIME = 1.0f;

		private bool m_IsEnable = false;
		private bool m_IsOwnPC = false;

		private GameObject m_Ripple = null;
		private bool m_IsGrounded = true;

		/// <summary>
		/// 設定
		/// </summary>
		/// <param name="isEnable">エフェクトを出すか（NPCは出さない）</param>
		/// <param name="isOwnPC">自キャラか（しぶきは自キャラのみ）</param>
		public void Setting(bool isEnable, bool isOwnPC)
		{
			this.m_IsEnable = isEnable;
			this.m_IsOwnPC = isOwnPC;
		}

		public void Update(FieldPlayerController owner, float groundPosY)
		{
			if (!this.m_IsEnable || !owner)
			{
				return;
			}

			Vector3 waterPos = owner.transform.position;
			bool isInWater = owner.GetWaterHeight(ref waterPos);
			bool isGrounded = !owner.isJumping && owner.transform.position.y <= groundPosY + 0.01f;

			// 水面にいる間は波紋を出す
			if (isInWater)
			{
				if (!this.m_Ripple)
				{
					this.m_Ripple = EffectManager.GetWaterRippleObject();
				}
				if (this.m_Ripple)
				{
					this.m_Ripple.transform.position = waterPos;
				}
			}
			else
			{
				this.DestroyRipple();
			}

			// 着水・着地の瞬間にしぶきを出す
			if (this.m_IsOwnPC && isGrounded && !this.m_IsGrounded)
			{
				GameObject splash = isInWater ? EffectManager.GetWaterSplashObject() : EffectManager.GetGroundSplashObject();
				if (splash)
				{
					splash.transform.position = isInWater ? waterPos : owner.transform.position;
					Object.Destroy(splash, SPLASH_TIME);
				}
			}

			this.m_IsGrounded = isGrounded;
		}

		public void Dispose()
		{
			this.DestroyRipple();
		}

		private void DestroyRipple()
		{
			if (this.m_Ripple)
			{
				Object.Destroy(this.m_Ripple);
			}
			this.m_Ripple = null;
		}
	}
}
