/*
 * Tracks one timed status condition on a field player. EffectIconCondition can spawn an effect and
 * an overhead icon, counts its remaining time down on each update, and answers restriction queries
 * from its flags. EndCondition removes both visuals. StartCondition must run first, because it
 * sets the time, the flags and the icon name that EndCondition deletes. The same file holds
 * ScreenEffectPanel, a UI component that fades itself in and out with a tween and, over a set
 * duration, animates a hole texture's tiling and offset from a curve.
 */
using UnityEngine;
using Neptune.Field;

namespace Condition
{
    public class EffectIconCondition : ICondition
    {        
        public ConditionType conditionType
        {
            get;
            private set;
        }

        protected string m_icon_name;

        private float m_rest_time;

        private EffectController m_condition_effect;

        /// <summary>
        /// Kept only when an icon was created, so EndCondition deletes an icon only if
        /// StartCondition made one.
        /// </summary>
        private OverheadPanel.OverheadPanelFPC m_life_bar_panel;

		private ConditionRestrictType rectrictType;

        /// <summary>
        /// This shorter overload binds the effect to the target's own GameObject and lets the
        /// effect follow its rotation.
        /// </summary>
        public void StartCondition(float time, FieldPlayerController target_controller, string effect_id, string icon_name, ConditionType type, ConditionRestrictType is_not_action_condition, float effect_height = 0f)
        {
			StartCondition( time, target_controller, effect_id, icon_name, type, is_not_action_condition, target_controller.gameObject, effect_height, true );
        }

		public virtual void StartCondition( float time, FieldPlayerController target_controller, string effect_id, string icon_name, ConditionType type, ConditionRestrictType is_not_action_condition, GameObject bind_target, float effect_height, bool is_bind_rotation )
		{
			//エフェクトを生成
			if (!string.IsNullOrEmpty(effect_id))
			{
				// Skipped when effect_id is null or empty, which leaves m_condition_effect null so
				// EndCondition has nothing to remove.
				m_condition_effect = EffectManager.inst.MakeConditionEffect(
					effect_id,
					new Vector3(0, effect_height, 0),
					Quaternion.identity,
					time,
					0,
					1.0f,
					bind_target,
					target_controller);

				// 状態異常エフェクト専用の設定
				if ( m_condition_effect != null )
				{
					m_condition_effect.is_bind_rotation = is_bind_rotation;
				}
			}

			//アイコンを生成
			if (!string.IsNullOrEmpty(icon_name) && target_controller.overheadPanel)
			{
				target_controller.overheadPanel.iconCtrl.StatusEffectCreate(icon_name);
				m_life_bar_panel = target_controller.overheadPanel;
			}

			m_rest_time = time;
			conditionType = type;
			rectrictType = is_not_action_condition;
			m_icon_name = icon_name;
		}
		
		public virtual void UpdateCondition(float delta_time)
		{
			if( m_rest_time > 0 )
			{
				// Clamps at zero, so a large delta ends the condition without going negative. For
				// example, 0.3 left minus a 0.5 delta gives 0, and IsAnyCondition turns false.
				m_rest_time = Mathf.Max( 0, m_rest_time - delta_time );
			}
		}
		
		public virtual void UpdateRestTime( float restTime )
		{
			// Replaces the remaining time outright instead of adding to it. The manager calls this
			// when the same condition type is applied again.
			m_rest_time = restTime;
		}

		public virtual bool IsAnyCondition()
		{
			return m_rest_time > 0;
		}

		public bool IsRestrictAction( ConditionRestrictType type )
		{
			// Uses a bitwise AND, so any shared flag counts, but only while time remains. For
			// example, an entry set with Jump|Step|Dash|Move answers true for Move.
			return ( (rectrictType & type) > 0 ) && this.IsAnyCondition();
		}

		public virtual bool IsRestrictSkill( int skillItemNo )
		{
			return false;
		}

		public virtual bool IsAnimationEnable()
		{
			return true;
		}
		
		public virtual void EndCondition()
		{
			//エフェクトの削除
			if( m_condition_effect != null )
			{
				EffectManager.inst.RemoveEffect(m_condition_effect);
			}
			
			//アイコンの削除
			if( m_life_bar_panel != null )
			{
				m_life_bar_panel.iconCtrl.StatusEffectDelete(m_icon_name);
			}
		}

		public virtual Vector2 AdjustInput( Vector2 input )
		{
			// Zeroes the whole input vector while Move is restricted; otherwise passes it through
			// unchanged.
			return this.IsRestrictAction( ConditionRestrictType.Move ) ? Vector2.zero : input;
		}
    }

    public class ScreenEffectPanel : MonoBehaviour
    {
        [SerializeField]
        private UnityEngine.UI.Image _image;
        [SerializeField]
        private AnimationCurve _animationCurve;
        [SerializeField]
        private uTools.TweenAlpha _tween;
        [SerializeField]
        private float _aspectRatio = 1.0f;

        private int rectPropertyID;
        private Vector4 currentST = Vector4.zero;

        private float passTime;
        private float duration;

        private UnityEngine.UI.Image image
        {
            get
            {
                return _image;
            }
        }
        private AnimationCurve animationCurve
        {
            get
            {
                return _animationCurve;
            }
        }
        private uTools.TweenAlpha tween
        {
            get
            {
                return _tween;
            }
        }
        private float aspectRatio
        {
            get
            {
                return _aspectRatio;
            }
        }

        public virtual void StartCondition(float restTime)
        {
            passTime = 0;
            duration = restTime;

            tween.PlayForward();
        }

        public virtual void UpdateRestTime(float restTime)
        {
            // Restarts the curve when the new time is shorter than what has already played. For
            // example, passTime 4 with restTime 3 starts over from 0 and runs over 3 seconds.
            if(passTime > restTime)
            {
                passTime = 0;
            }

            duration = restTime;
        }

        public virtual void EndCondition()
        {
            // Destruction is delayed by the tween's duration so the reverse fade can finish first.
            GameObject.Destroy(this.gameObject, tween.duration);
            tween.PlayReverse();
        }

        #region unity events
        void Awake()
        { 
            rectPropertyID = Shader.PropertyToID("_HoleTex_ST");
            // Works on a copy of the material, so SetVector in Update changes only this panel.
            // OnDestroy destroys that copy.
            image.material = new Material(image.material);
        }
        void Update()
        {
            // Stops animating once the duration has passed, or when no positive duration is set,
            // which also keeps the division below from using zero.
            if(passTime > duration || duration <= 0)
            return;

            // Trace: with a curve value of 0.5 and an aspectRatio of 2, y is 0.5 and x is 1. The
            // offsets z and w become 0 and 0.25. Then x and y are inverted to tiling values of 1
            // and 2.
            float ratio = passTime / duration;
            currentST.y = animationCurve.Evaluate(ratio);
            currentST.x = currentST.y * aspectRatio;

            currentST.z = (1 - currentST.x) * 0.5f;
            currentST.w = (1 - currentST.y) * 0.5f;

            currentST.x = 1.0f / currentST.x;
            currentST.y = 1.0f / currentST.y;

            image.material.SetVector(rectPropertyID, currentST);

            // Unscaled time keeps the animation running at the same pace when the game's time
            // scale changes.
            passTime += Time.unscaledDeltaTime;
        }

        void OnDestroy()
        {
            Destroy(image.material);
            image.material = null;
        }
        #endregion
    }
}
