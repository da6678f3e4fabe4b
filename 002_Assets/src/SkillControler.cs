/*
 * Runs one character's skill use as a state machine that advances each frame. A StartSkill or
 * StartSkillState call resets the working fields, adds adjust and buff bonuses to the attack and
 * cast rates, and picks a skill motion and its effect objects. Update then moves the state from
 * AutoApproach through Casting, Appears and DelayAfterCast back to SkillReady. Along the way it
 * steers toward a target, plays animations, sounds and voices, and sends adjust-move, cast and
 * invoke messages through NetManager. Motion-driven movement lives in shared fields:
 * StartMotionMove sets them, UpdateMotionMove advances them each frame, and StopMotionMove ends
 * them. Update does nothing until a start call has set UsingSkillElement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillControler {
	/// <summary>
	/// When SceneManager.inst exists, the three managers come from their static instances.
	/// Otherwise they are found through CommonUtilBase.FindUnityComponent.
	/// </summary>
	public SkillControler(FieldPlayerController playerController){
		if (SceneManager.inst != null) {
			netManager = NetManager.inst;
			fldPlManager = FieldPlayerManager.inst;
			effManager = EffectManager.inst;
		} else {
			netManager = CommonUtilBase.FindUnityComponent<NetManager>();
			fldPlManager = CommonUtilBase.FindUnityComponent<FieldPlayerManager>();
			effManager = CommonUtilBase.FindUnityComponent<EffectManager>();
		}

		this.playerController = playerController;
		// Every position read and every LookAt below goes through this cached transform, so
		// turning it turns the character itself.
		this.transform = playerController.transform;
	}

	/* 
	 * Parameter Setting
	 */
	private void setCurrentSpeed(float _atkSpd) {this.currentSpeed = _atkSpd; }
	/// <summary>
	/// Bonuses add to the base rate. With attackSpeed 1.0 and an adjust attackSpeed of 0.2, the
	/// rate becomes 1.2, which then scales the invoke and stiffen timers.
	/// </summary>
	private void addCurrentSpeed(float _atkSpd){ this.currentSpeed += _atkSpd; }
	private void setCastSpeed(float _cstSpd) {this.castSpeed = _cstSpd; }
	private void addCastSpeed(float _cstSpd) { this.castSpeed += _cstSpd; }
	private void setMotionMoveSpeed(float _momvSpd) {this.motionMoveSpeed = _momvSpd; }

	/// <summary>
	/// Hands the current rates to the caller through three callbacks. The values are the ones set
	/// by the last start call and the last StartMotionMove.
	/// </summary>
	public void ParamAT(Action<float> _atkSpeed, Action<float> _castSpeed, Action<float> _momvSpeed){
		_atkSpeed(currentSpeed);
		_castSpeed(castSpeed);
		_momvSpeed(motionMoveSpeed);
	}

	/* 
	 * Control
	 */
	public void SetUsingSkillItemNo(int skillItemNo){
		usingSkillItemNo = skillItemNo;
	}

	public bool CheckSkillState( SkillState state ) {
		return skillState == state;
	}

	/// <summary>
	/// Returns true in every state other than SkillReady, SkillForbid included.
	/// </summary>
	public bool isAttacking(){
		return(skillState != SkillState.SkillReady);
	}

	/// <summary>
	/// Only releases the effect objects; the skill state is left as it is.
	/// </summary>
	public void OnDestroy()
	{
		DestroyEffect();
	}

	/// <summary>
	/// Each effect is destroyed through its whole game object. The references themselves are not
	/// cleared here.
	/// </summary>
	private void DestroyEffect()
	{
		if(usedAdjustEffect != null)
			UnityEngine.Object.Destroy(usedAdjustEffect.gameObject);
		if(usedCastEffect != null)
			UnityEngine.Object.Destroy(usedCastEffect.gameObject);
		if(usedInvokeEffect != null)
			UnityEngine.Object.Destroy(usedInvokeEffect.gameObject);
	}

	/// <summary>
	/// Clearing UsingSkillElement and returning to SkillReady makes the next Update exit at its
	/// first check. Motion movement and effects are torn down in the same call.
	/// </summary>
	public void StopSkill() {
		UsingSkillElement = null;
		skillState = SkillState.SkillReady;
		StopMotionMove();
		DestroyEffect();
	}

	public bool StartSkillState( SkillElement tSkill,
	                            SkillState state,
	                            Vector3 pos,
	                            SkillAdjustStatus? skill_adjust,
	                            bool tgtPosSelected,
	                            Vector3 skillDirection
	 )
	{
		// Runs the common start with chain type 0, which clears targeting. The state passed in is
		// then forced and pinned in limitSkillState, so Update ends the skill as soon as
		// skillState moves elsewhere. The given position is restored as a valid approach target
		// with zero range. A selected position is kept only for BattleStandBy or Self player
		// types; for any other type tgtPosSelected stays false.
		if(!StartSkill(tSkill, 0, skill_adjust, skillDirection))
			return false;
		
		skillState = state;
		limitSkillState = state;
		validPosTarget = true;
		posTarget = pos;
		posTargetRange = 0.0f;
		this.skillDirection = skillDirection;
	
		if( tgtPosSelected ){
			if( playerController.fieldPlayer.playerType == GameConstants.PlayerType.BattleStandBy || playerController.fieldPlayer.playerType == GameConstants.PlayerType.Self ){
				this.tgtPosSelected = tgtPosSelected;
				selectedPosition = pos;
			}
		}
		return true;
	}
	/* 
	 * 突進技（サーバ側で，技実施後の移動場所が決定するため，制御位置の設定を行わないver）
	     */
	public bool StartSkillState( SkillElement tSkill,
	                            SkillState state,
	                            SkillAdjustStatus? skill_adjust,
	                            Vector3 skillDirection
	 )
	{
		// Pins the state like the overload above but sets no position. validPosTarget therefore
		// stays false from the chain type 0 path, and neither an approach target nor a selected
		// position is kept.
		if (!StartSkill (tSkill, 0, skill_adjust, skillDirection))
			return false;
		skillState = state;
		limitSkillState = state;
		return true;
	}

	public bool StartSkill( SkillElement tSkill,
	                       byte chainType,
	                       Vector3 targetPos,
	                       SkillAdjustStatus? skill_adjust,
	                       bool tgtPosSelected,
	                       Vector3 skillDirection
		){
		// After the common start, the state is forced to Casting whatever the chain type chose.
		// The target is recorded both as the selected position and as the approach target, and no
		// state is pinned.
		if(!StartSkill(tSkill, chainType, skill_adjust, skillDirection))
			return false;

		skillState = SkillState.Casting;
		this.tgtPosSelected = tgtPosSelected;
		selectedPosition = targetPos;
		validPosTarget = true;
		posTarget = targetPos;
		posTargetRange = 0.0f;
		return true;
	}

	public bool StartSkill( SkillElement tSkill,
	                       byte chainType,
	                       SkillAdjustStatus? skill_adjust,
	                       Vector3 skillDirection ) {
		// initializedState is set to a value that differs from the state set below. This makes the
		// first Update run the entry work for that state, even if the previous skill ended in the
		// same state.
		skillState = SkillState.AutoApproach;
		initializedState = (SkillState)(-1);
		limitSkillState = null;
		invokeTimeFromMotionTime = 0.0f;
		UsingSkillElement = tSkill;

		// The rates restart from the player's own attack and cast speeds on every start, so
		// bonuses from earlier skills do not pile up.
		setCurrentSpeed (playerController.attackSpeed);
		setCastSpeed (playerController.castSpeed);
		this.skillDirection = skillDirection;

		this.skill_adjust = skill_adjust;
		if(skill_adjust != null){
			addCurrentSpeed(skill_adjust.Value.attackSpeed);
			addCastSpeed (skill_adjust.Value.castSpeed);
		}
		
		List<BuffExElement> targetBuffExElement = null;
		// Only the own PC looks up boost buffs, for the item number last given to
		// SetUsingSkillItemNo. The callback fills the list before the loop reads it. Effect values
		// are percentages: an effect_value of 20 adds 0.2, so a cast speed of 1.0 becomes 1.2.
		if(playerController.isOwnPC && PlayerController.inst.CheckSkillBoostBuff(res => targetBuffExElement = res , usingSkillItemNo, BuffExElement.BuffExEffectType.SkillAttackSpeedUp, BuffExElement.BuffExEffectType.SkillCastingSpeedUp)){
			for(int i = 0; i < targetBuffExElement.Count; i++){
				switch(targetBuffExElement[i].effect_type){
				case (byte)BuffExElement.BuffExEffectType.SkillAttackSpeedUp:
					this.addCurrentSpeed(targetBuffExElement[i].effect_value * 0.01f);
					break;
				case (byte)BuffExElement.BuffExEffectType.SkillCastingSpeedUp:
					this.addCastSpeed(targetBuffExElement[i].effect_value * 0.01f);
					break;
				default:
					break;
				}
			}
		}

		// Chain types 1 and 2 both start in AutoApproach and keep targetPlayer. Type 1 also keeps
		// validPosTarget. Type 2 drops the approach target, and drops the selection flag unless
		// the skill uses coordinate selection. Any other value clears all targeting and recenters
		// selectedPosition on the character. It approaches first only for a PlayerController with
		// useAutoAdjust set; otherwise it goes straight to Casting.
		if( chainType == 1 ) {
			skillState = SkillState.AutoApproach;
		} else if (chainType == 2) {
			if( !UsingSkillElement.coordinate_selecting ) {
				tgtPosSelected = false;
			}
			skillState = SkillState.AutoApproach;
			validPosTarget = false;
		} else {
			if( (playerController is PlayerController) && (( playerController as PlayerController ).useAutoAdjust )){
				skillState = SkillState.AutoApproach;
			} else {
				skillState = SkillState.Casting;
			}
			tgtPosSelected = false;
			targetPlayer = null;
			validPosTarget = false;
			selectedPosition = transform.position;
		}

		// Movement is zeroed unless the character is mid-jump, so an airborne arc is not cut
		// short. Skill type 2 sets jumpCount to 1, and Appears resets it to 0 on landing.
		if(!playerController.isJumping)
			playerController.moveDirection = Vector3.zero;
		if(UsingSkillElement.skill_type == 2)
			playerController.jumpCount = 1;

		// Old effects are destroyed before PrepareSkillMotion fetches new ones. PrepareSkillMotion
		// reads the skillState chosen above. StopMotionMove then ends any motion move left over
		// from the previous skill.
		DestroyEffect();

		PrepareSkillMotion();
		
		StopMotionMove();

		return true;
	}

	/// <summary>
	/// Mobs and fixed-avatar monsters use the first motion entry. Other characters pick one by
	/// weapon category and dual-weapon type. The adjust effect is fetched only when starting in
	/// AutoApproach with a nonzero adjustment_target, and the cast effect only when the skill has a
	/// casting time. The invoke effect is fetched whenever a motion exists. Effects are only
	/// fetched here; Update shows them later through OccurEffect.
	/// </summary>
	private void PrepareSkillMotion() {
		var newUsingSkillElement = UsingSkillElement;
		if(playerController.IsMob || playerController.isFixedAvatarMonster) {
			usedSkillMotion = newUsingSkillElement.skill_motion_by_weapon [0];
		} else {
			usedSkillMotion = GetSkillMotion(newUsingSkillElement);
		}

		var effectQualityType = SceneManager.inst.graphicConfig.GetEffectQualityType(playerController);

		if(usedSkillMotion != null) {

			if(skillState == SkillState.AutoApproach && newUsingSkillElement.adjustment_target != 0) {
				usedAdjustEffect = EffectManager.GetEffectObject(
					usedSkillMotion.adjustment_effect_id,
					usedSkillMotion.adjustment_effect_display_time,
					usedSkillMotion.adjustment_effect_start_time,
					effectQualityType
				);
			}

			if(skillState == SkillState.AutoApproach || skillState == SkillState.Casting) {
				if(newUsingSkillElement.spellcasting_time > 0.0f) {
					usedCastEffect = EffectManager.GetEffectObject(
						usedSkillMotion.spellcasting_effect_id,
						usedSkillMotion.spellcasting_effect_display_time,
						usedSkillMotion.spellcasting_effect_start_time,
						effectQualityType
					);
				}
			}

			usedInvokeEffect = EffectManager.GetEffectObject(
				usedSkillMotion.invoke_effect_id,
				usedSkillMotion.invoke_effect_display_time,
				usedSkillMotion.invoke_effect_start_time,
				effectQualityType
			);

			// Player characters get the motion's clips added to their animation component here,
			// before any state tries to play them.
			if(!playerController.isMob && !playerController.isFixedAvatarMonster) {
				PlayerController.AddAnimationClip(usedSkillMotion, playerController.charAnim, playerController.isOwnPC);
			}

			// When invoke_time is 0 and the invoke clip exists, the clip's length becomes the
			// invoke duration. For example, a 1.5 s clip at currentSpeed 1.0 keeps Appears running
			// for just over 1.5 s.
			if(newUsingSkillElement.invoke_time == 0 && usedSkillMotion.invoke_motion != null 
				&& playerController.charAnim[usedSkillMotion.invoke_motion.mot_anim_name] != null) {
				invokeTimeFromMotionTime = playerController.charAnim.GetClip(usedSkillMotion.invoke_motion.mot_anim_name).length;
			}
		}
	}
	/// <summary>
	/// The loop lets a state that finishes this frame hand over to the next state within the same
	/// call. For example, a skill with spellcasting_time 0 goes from Casting to Appears in one
	/// Update. Any branch that must wait sets isPreventingRepetitionProcessing to end the loop.
	/// justChangedState compares the state with the one seen on the last pass, which gates each
	/// state's one-time entry work.
	/// </summary>
	public void Update(){

		bool isPreventingRepetitionProcessing = false;
		while(!isPreventingRepetitionProcessing){
			if(limitSkillState != null){
				if(skillState != limitSkillState){
					StopSkill ();
					return;
				}
			}
			if( UsingSkillElement == null || skillState == SkillState.SkillReady ) break;
			SkillElement tSkill = UsingSkillElement;
			var justChangedState = initializedState != skillState;
			initializedState = skillState;

			switch( skillState ) {
			case SkillState.AutoApproach: {
				if(justChangedState) {
					var playerCon = playerController as PlayerController;

					// A target is searched only for non-coordinate skills on a PlayerController
					// with useAutoAdjust set. In all other cases the target from the start call is
					// kept.
					if(!tSkill.coordinate_selecting && (playerCon != null) && playerCon.useAutoAdjust) {
						UpdateAdjustMoveTarget(playerCon);
					}

					// On entering with a valid target, this turns the camera, plays the adjust
					// motion, and stamps the start time used by the one-second cap below. For a
					// PlayerController it also reports both positions to the server.
					if(validPosTarget){
						if(validPosTarget && (playerCon != null)) {
							playerCon.playerCamera.setSkillMode(posTarget, transform.position);
						}
						if(usedSkillMotion != null && usedSkillMotion.adjustment_motion != null)
							PlayAnimation(playerController, usedSkillMotion.adjustment_motion.mot_anim_name, 1.0f);
						autoApprochStartTime = Time.time;
	
						if(playerCon != null) {
							netManager.SendAdjustMove(UsingSkillElement.skill_no,
							                          posTarget.x, posTarget.y, posTarget.z,
							                          transform.position.x, transform.position.y, transform.position.z,
							                          tgtPosSelected
							);
						}
					}
				}

				bool skip = false;

				if(validPosTarget) {
					// Type 1 walks toward the target at autoApproachSpeed, and the loop waits for
					// the next frame while walking. It stops within 1.0 plus the target range on
					// the horizontal plane, or once moveCancelTime reaches 0.2. With a range of
					// 0.5, it stops when the distance falls under 1.5. Type 2 only turns, and any
					// other type moves on at once.
					switch(tSkill.adjustment_type) {
					case 1:
					{	// 平行移動
						transform.LookAt(new Vector3(posTarget.x, transform.position.y, posTarget.z));
						float AV = playerController.autoApproachSpeed;
						if(usedSkillMotion != null && usedSkillMotion.adjustment_motion != null){
							// 遷移時間0.2秒でアニメーションを再生
							PlayAnimation(playerController, usedSkillMotion.adjustment_motion.mot_anim_name, 1.0f, 0.2f);
						}
						playerController.moveDirection = transform.rotation * Vector3.forward;
						playerController.moveDirection *= AV;

						if( playerController.moveCancelTime >= 0.2 || (transform.position - new Vector3(posTarget.x, transform.position.y, posTarget.z)).magnitude < 1.0f + posTargetRange ){
							playerController.moveDirection = Vector3.zero;
							skip = true;
						} else {
							isPreventingRepetitionProcessing = true;
						}
						break;
					}
					case 2:
					{	// 向き制御
						transform.LookAt(new Vector3(posTarget.x, transform.position.y, posTarget.z));
						skip = true;
						break;
					}
					default:
						skip = true;
						break;
					}

					// The approach ends one second after entry, whatever its type.
					if( Time.time - autoApprochStartTime > 1.0f ){
						skip = true;
					}
				} else {
					skip = true;
				}

				// Skipping switches to Casting within the same Update pass. Movement is zeroed
				// only when there was a target to walk toward.
				if( skip ) {
					skillState = SkillState.Casting;
					if( validPosTarget ){
						playerController.moveDirection = Vector3.zero;
					}
				}
				break;
			}
			case SkillState.Casting: {
				// On entry, this records the cast start, then plays the casting animation and
				// motion move at castSpeed. For the own PC it also plays the voice and sets the
				// camera effect rate. It shows the cast effect and plays the sound. The target
				// sent to the server is posTarget for coordinate skills with a valid target;
				// otherwise it is a point 3 units ahead.
				if(justChangedState) {
					castStartTime = Time.time;
					if(tSkill.spellcasting_time > 0.0f) {
						if(usedSkillMotion != null && usedSkillMotion.spellcasting_motion != null) {
							var spellingMName = usedSkillMotion.spellcasting_motion.mot_anim_name;
							PlayAnimation(playerController, spellingMName, castSpeed);
							StartMotionMove(usedSkillMotion.spellcasting_motion, castSpeed, spellingMName);

							var ele = usedSkillMotion.spellcasting_motion;
							if(playerController.isOwnPC) {
								if(ele.voiceType != null && ele.voiceType != "" && playerController.fixedAvatarType == FieldPlayerController.FixedAvatarType.None)
									CommonUtilBase.StartCoroutine(PlayMotionVoice(ele));
								PlayerCamera.inst.SetCameraEffectPlaybackRate(castSpeed);
							}
						}
						playerController.OccurEffect(usedCastEffect);
					}
					if(usedSkillMotion != null && !string.IsNullOrEmpty(usedSkillMotion.spellcasting_sound_id)){
						SceneManager.soundManager.AddSound(usedSkillMotion.spellcasting_sound_id, playerController.transform.position, usedSkillMotion.spellcasting_sound_start_time, playerController.isOwnPC);
					}

					if(playerController is PlayerController) {
						Vector3 tgtPos = (UsingSkillElement.coordinate_selecting && validPosTarget) ? posTarget : (transform.position + transform.rotation * (Vector3.forward  * 3.0f));
						netManager.SendCastSpell(UsingSkillElement.skill_no,
						                         tgtPos.x, tgtPos.y, tgtPos.z,
						                         transform.position.x, transform.position.y, transform.position.z,
						                         this.tgtPosSelected
						);
					}
				}

				UpdateMotionMove();

				// castSpeed scales elapsed time, so spellcasting_time 2.0 at castSpeed 1.25 ends
				// after 1.6 s. The own PC pays the skill cost at this moment, and the skill stops
				// instead of invoking if the cost cannot be paid. Other characters go on without a
				// cost check.
				if(castSpeed*(Time.time - castStartTime) >= tSkill.spellcasting_time) {
					if(playerController.isOwnPC) {
						if (( playerController as PlayerController ).HasSkillCost(tSkill)) {
							( playerController as PlayerController ).UseSkillCost(tSkill);
							skillState = SkillState.Appears;
						} else {
							StopSkill();
						}
					}
					else {
						skillState = SkillState.Appears;
					}
					
					StopMotionMove();

				} else {
					isPreventingRepetitionProcessing = true;
				}
				break;
			}
			case SkillState.Appears: {
				if(justChangedState) {
					// Coordinate skills face the selected point before invoking. invokeStartTime
					// must be set before the collisions are built, because its value is passed to
					// them.
					if(UsingSkillElement.coordinate_selecting && this.tgtPosSelected){
						transform.LookAt(new Vector3(selectedPosition.x, transform.position.y, selectedPosition.z));
					}
					
					invokeStartTime = Time.time;
					GenerateUsedSkillAttackCollisions();
					if(usedSkillMotion != null) {
						if(usedSkillMotion.invoke_motion != null) {
							var invokeMName = usedSkillMotion.invoke_motion.mot_anim_name;
							// A clip that is still playing is stopped first, so the invoke motion
							// restarts from its beginning.
							if(playerController.charAnim.IsPlaying(invokeMName)){
								playerController.charAnim.Stop(invokeMName);
							}
							PlayAnimation(playerController, invokeMName, currentSpeed);
							playerController.FullStopGravity = usedSkillMotion.invoke_motion.fullStopGravity;
							StartMotionMove(usedSkillMotion.invoke_motion, currentSpeed, invokeMName);

							var ele = usedSkillMotion.invoke_motion;
							if(playerController.isOwnPC) {
								if(ele.voiceType != null && ele.voiceType != "" && playerController.fixedAvatarType == FieldPlayerController.FixedAvatarType.None)
									CommonUtilBase.StartCoroutine(PlayMotionVoice(ele));
								PlayerCamera.inst.SetCameraEffectPlaybackRate(currentSpeed);
							}
						}
						playerController.OccurEffect(usedInvokeEffect);
						if(!string.IsNullOrEmpty(usedSkillMotion.invoke_sound_id)){
							SceneManager.soundManager.AddSound(usedSkillMotion.invoke_sound_id, playerController.transform.position, usedSkillMotion.invoke_sound_start_time, playerController.isOwnPC);
						}
					}

					// The own PC sends the selected point when one is set, otherwise a point one
					// unit ahead.
					if(playerController.isOwnPC) {
						Vector3 tgtPos = tgtPosSelected ? selectedPosition : (transform.position + transform.rotation * Vector3.forward);
						netManager.SendInvokeSkill(UsingSkillElement.skill_no,
						                           tgtPos.x, tgtPos.y, tgtPos.z,
						                           transform.position.x, transform.position.y, transform.position.z,
						                           this.tgtPosSelected,
						                           skillDirection);
					}
				}
				// For skill type 2, the invoke phase ends as soon as the character controller is
				// grounded, and the invoke timer is not checked.
				if(tSkill.skill_type == 2 && playerController.charCtrl.isGrounded){
					// get out skill end jump. the jump is that skill's motion.
					playerController.jumpCount = 0;
					skillState = SkillState.DelayAfterCast;
				} else {
					UpdateMotionMove();

					// The duration is invoke_time plus any clip length, scaled by currentSpeed.
					// invoke_time 1.0 at currentSpeed 2.0 ends after just over 0.5 s.
					if(currentSpeed*(Time.time - invokeStartTime) > tSkill.invoke_time + invokeTimeFromMotionTime) {
						skillState = SkillState.DelayAfterCast;
						StopMotionMove();
					} else {
						isPreventingRepetitionProcessing = true;
					}
				}
				break;
			}
			case SkillState.DelayAfterCast: {
				if(justChangedState) {
					stiffenStartTime = Time.time;
				}
				// Derivation types 1 and 2 skip the stiffen check on the entry frame, so they last
				// at least one more Update. Other types with stiffen_time 0 stop at once, because
				// 0 >= 0. Either way, the loop ends for this frame.
				if((tSkill.derivation_type == 2 && justChangedState) || (tSkill.derivation_type == 1 && justChangedState)) {
				} else {
					if(currentSpeed*(Time.time - stiffenStartTime) >= tSkill.stiffen_time) {
						StopSkill();
					}
				}
				isPreventingRepetitionProcessing = true;
				break;
			}
			default:
				// Any other state becomes SkillForbid. isAttacking then stays true, and later
				// Updates keep landing here until StopSkill or a new start.
				skillState = SkillState.SkillForbid;
				isPreventingRepetitionProcessing = true;
				break;
			}
		}
	}

	/// <summary>
	/// Adjustment type 0 gives no target. Otherwise the camera's target object is preferred: it is
	/// tested against the same range and cone, and its position and hit radius are used even if it
	/// fails. Without a camera target, the nearest eligible target from the field manager is
	/// searched. The search starts from the character's position offset by the camera's horizontal
	/// adjust vector.
	/// </summary>
	private void UpdateAdjustMoveTarget(PlayerController playerCon) {
		SkillElement tSkill = UsingSkillElement;
		validPosTarget = false;

		if(tSkill.adjustment_type == 0 ) {
			validPosTarget = false;
			posTarget = Vector3.zero;
		} else {
			Vector3 targetPos = Vector3.zero;
			float radius = 0.0f;

			Vector3 targetDirection = transform.position + (playerCon != null? playerCon.playerCamera.LookAtAdjustHorizontal : Vector3.zero);
			GameObject adjTgt = null;
			if((playerCon != null) && (playerCon.TargetCameraWork != null)) {
				adjTgt = playerCon.TargetCameraWork.targetObject;
			} else {
				adjTgt = CommonUtilBase.FindUnityComponent<TargetCameraWork>().targetObject;
			}

			if(adjTgt != null) {
				if(GetNearestAdjustMoveTarget(tSkill.adjustment_target, targetDirection, tSkill.adjustment_length, ref targetPos, ref radius, new []{adjTgt}) == null) {
					var adjCon = adjTgt.GetComponent<FieldPlayerController>();
					radius = adjCon.hitRadius;
					targetPos = adjCon.transform.position;
				}
			}

			if(adjTgt == null) {
				adjTgt = GetNearestAdjustMoveTarget(tSkill.adjustment_target, targetDirection, tSkill.adjustment_length, ref targetPos, ref radius, null);
			}

			if(adjTgt != null) {
				Vector3 relatePos = targetPos - transform.position;

				// The polar round trip shortens the distance by the target's radius, so the
				// character stops at its edge. At distance 5 with radius 1, the goal is 4 units
				// away; inside the radius, the goal is the character's own position.
				var cpairRelatePointList = AttackTest.cartesianCoord2polarCoord(relatePos.x, relatePos.y, relatePos.z);
				if(cpairRelatePointList.x > radius) {
					cpairRelatePointList.x -= radius;
				} else {
					cpairRelatePointList.x = 0;
				}
				var cartTargetPos = AttackTest.polarCoord2cartesianCoord(cpairRelatePointList.x, cpairRelatePointList.y, cpairRelatePointList.z);

				validPosTarget = true;
				posTarget = transform.position + cartTargetPos;

				targetPlayer = adjTgt.GetComponent<FieldPlayer>();
				posTargetRange = radius;
			} else {
				// 対象無しの場合、自分の向いてる方向に少し進む。
				if(tSkill.adjustment_type == 1) {
					validPosTarget = true;
					targetPlayer = null;
					posTarget = transform.position + (transform.rotation * Vector3.forward) * (tSkill.adjustment_length / 4.0f);
					posTargetRange = 0.0f;
				} else {
					validPosTarget = false;
					posTarget = Vector3.zero;
					targetPlayer = null;
					posTargetRange = 0.0f;
				}
			}
		}
	}

	private GameObject GetNearestAdjustMoveTarget(byte adjustTgt,
	                                             Vector3 position,
	                                             float radius,
	                                             ref Vector3 nearestPos,
	                                             ref float nearestDARadius,
	                                             params GameObject[] forceList) {
		GameObject retGO = null;
		// Every damage area of every living, non-hiding candidate is checked. It must sit within a
		// vertical band of 60 for skill type 3, otherwise 2, plus the area's radius. It must also
		// lie within radius horizontally and inside a 90-degree cone around the character's
		// forward direction, whose cosine bound is about 0.707. The search starts with a best
		// score of radius squared. Skill type 3 ranks areas by angle (1 - dot), others by
		// horizontal distance. When nothing qualifies, the result is null and the ref values are
		// left untouched.
		float nearestDistance = radius * radius;
		Vector3 targetDirection = playerController.transform.rotation * Vector3.forward;

		float HIT_RANGE_HALF_HEIGHT = UsingSkillElement.skill_type == 3 ? 60 : 2;

		float ANGLE = 90f;
		float COS_ANGLE = (float)Math.Cos((double)(ANGLE/2f * Mathf.Deg2Rad));

		List<GameObject> fromList = null;

		// A null forceList means all targets of the given kind from the field manager. Otherwise
		// only the listed objects are checked.
		if(forceList == null) {
			var targets = fldPlManager.GetTargets(playerController.fieldPlayer, adjustTgt);
			fromList = new List<GameObject>();
			foreach(var cont in targets) {
				fromList.Add(cont.gameObject);
			}
		} else {
			fromList = new List<GameObject>(forceList);
		}

		foreach(var item in fromList) {
			var con = item.GetComponentInChildren<FieldPlayerController>();
			if(con.IsDead || con.isHiding)
				continue;

			foreach(var item2 in con.damage_areaS) {
				if(Math.Abs(item2.Center.y - position.y) > HIT_RANGE_HALF_HEIGHT + item2.Radius)
					continue;

				Vector3 targetPos = item2.Center;
				Vector3 relatePos = targetPos - position;
				relatePos.y = 0;
				var relateLen = relatePos.magnitude;
				if(relateLen > radius)
					continue;

				var directionDot = Vector3.Dot(targetDirection, relatePos.normalized);
				if(directionDot < COS_ANGLE)
					continue;

				var calcDis = UsingSkillElement.skill_type == 3 ? 1.0f - directionDot : relateLen;
				if(calcDis < nearestDistance) {
					nearestDistance = calcDis;
					retGO = item;
					nearestPos = item2.Center;
					nearestDARadius = item2.Radius;
				}
			}
		}
		return retGO;
	}

	private SkillMotionElement GetSkillMotion(SkillElement se) {
		return se.get_skill_motion_by_weapon(playerController.equip_weapon_category, playerController.dual_weapon_type);
	}

	/// <summary>
	/// A coordinate skill with no selection aims at the approach target, or 3 units ahead when
	/// there is no target player. The point is then clamped to adjustment_length: a point 10 units
	/// away with length 6 moves to 6 units along the same line. A non-coordinate skill locks onto
	/// the target player's position when it has one and nothing is selected yet.
	/// </summary>
	private void GenerateUsedSkillAttackCollisions(){
		if(UsingSkillElement.coordinate_selecting) {
			if(tgtPosSelected == false) {
				if(targetPlayer != null)
					selectedPosition = posTarget;
				else
					selectedPosition = transform.position + (transform.rotation * Vector3.forward)*3.0f;
				tgtPosSelected = true;
			}

			float limitRange = UsingSkillElement.adjustment_length;
			if(limitRange < Vector3.Distance( transform.position, selectedPosition )){
				Vector3 tmp = selectedPosition - transform.position;
				tmp.Normalize();
				selectedPosition = (tmp) * limitRange + transform.position;
			}
		} else {
			if(tgtPosSelected == false && targetPlayer != null){
				tgtPosSelected = true;
				selectedPosition = targetPlayer.transform.position;
			}

		}

		CommonApi.GenerateSkillAttackCollisions( playerController, UsingSkillElement, invokeStartTime, targetPlayer, tgtPosSelected, selectedPosition, currentSpeed, skill_adjust, skillDirection);
	}

	/// <summary>
	/// Acts only while a motion move is running, so repeated calls do nothing. When the own PC's
	/// stick is pushed past 0.5 (sqrMagnitude 0.25), the character cross-fades to standby. Clearing
	/// FullStopGravity lets gravity act again.
	/// </summary>
	private void StopMotionMove() {
		if(isMotionMoving) {
			isMotionMoving = false;
			
			if(!playerController.isJumping)
				playerController.moveDirection = Vector3.zero;

			playerController.masterAnim.Stop();

			var analogInput = TouchButtonManager.GetAnalogData(0);
			if(playerController.isOwnPC && analogInput.sqrMagnitude > 0.25f) {
				playerController.charAnim.CrossFade(playerController.GetAnimationName(FieldPlayerController.ActionAnimationType.Standby), 0.35f);
			}
			playerController.masterAnim.enabled = false;
			playerController.FullStopGravity = false;
		}
	}

	private void StartMotionMove(MotionElement data, float speed, string anim_name) {
		// Only the yaw is kept, so motion segments and root motion move along the ground heading
		// the character had at the start.
		baseMotionMoveDirection = transform.rotation.eulerAngles;
		baseMotionMoveDirection.x = 0;
		baseMotionMoveDirection.z = 0;
		
		motionMoveUsingElementS = (data != null) ? data.mot_move.ToArray() : null;
		usedMotionMoveIndex = 0;
		motionMoveStartTime = Time.time;
		isMotionMovedOnce = false;
		isMotionMoving = true;

		previousMasterPosition = new Vector3(0f, 0f, 0f);
		previousAnimationMoveDirection = new Vector3(0f, 0f, 0f);
		var masterBone = playerController.masterBone;
		// The master bone restarts at the origin, so the first frame's root-motion delta is
		// measured from zero.
		masterBone.localPosition = new Vector3(0f, 0f, 0f);
		
		gravityDisable = false;
		fullgravityDisable = false;
		if (data != null) {
			gravityDisable = data.gravityDisable;
		}
		// FullStopGravity is read after Appears sets it from the invoke motion. During Casting it
		// keeps whatever value it already had.
		fullgravityDisable = playerController.FullStopGravity;
		
		setMotionMoveSpeed(speed);

		// The character's clip is copied into the master animation and played at the same speed,
		// so the master bone's offsets follow the visible motion.
		var clip = playerController.charAnim.GetClip(anim_name);
		if(null != clip){
			playerController.masterAnim.AddClip(clip, anim_name);
		}
		foreach (AnimationState state in playerController.masterAnim)
		{
			state.speed = speed;
		}
		
		if(null != clip){
			playerController.masterAnim.enabled = true;
			playerController.masterAnim.Play(anim_name);
		}
	}

	/// <summary>
	/// Builds moveDirection from three parts: the incoming value, any segment velocity, and
	/// root-motion velocity. A segment velocity replaces the incoming value. Root motion is
	/// normally added as its change since the last frame, so the carried-over value keeps it. With
	/// gravity disabled, the incoming value is subtracted instead. With no segment active,
	/// moveDirection then becomes exactly the root-motion velocity.
	/// </summary>
	private bool UpdateMotionMove() {
		if(!isMotionMoving)
			return false;
		var basedirection = playerController.moveDirection;
		var updated = false;
		Vector3 updatedDir = Vector3.zero;
		Vector3 preChangeDir = Vector3.zero;
		bool changedRetMoveDirection = false;
		if(motionMoveUsingElementS != null && motionMoveUsingElementS.Length > 0 && usedMotionMoveIndex < motionMoveUsingElementS.Length) {
			updated = UpdateMotionMove(motionMoveUsingElementS[usedMotionMoveIndex],(Time.time - motionMoveStartTime) * motionMoveSpeed, out changedRetMoveDirection, out preChangeDir);
		}
		if(changedRetMoveDirection) { 
			updatedDir = preChangeDir - basedirection;
		}

		Vector3 animMoveDirection = Vector3.zero;
		Vector3 anim = UpdateAnimationMove();
		if (gravityDisable || fullgravityDisable) {
			animMoveDirection = anim - basedirection;
		} else {
			animMoveDirection = anim - previousAnimationMoveDirection;
		}
		previousAnimationMoveDirection = anim;
		
		playerController.moveDirection = basedirection + updatedDir + animMoveDirection;

		return updated;
	}

	/// <summary>
	/// Before move_start_time, this returns true with no velocity. Inside the window, it returns
	/// forward rotated by the base yaw and the segment's angles, times move_speed. After the
	/// window, once it has moved at least one frame, it moves to the next segment and restarts the
	/// clock. With start 0.2 and move time 0.3, the segment pushes from 0.2 s to 0.5 s of scaled
	/// time.
	/// </summary>
	private bool UpdateMotionMove(MotionMoveElement mme, float currentTime, out bool changedRetMoveDirection, out Vector3 retMoveDirection) {
		changedRetMoveDirection = false;
		retMoveDirection = Vector3.zero;
		if(!isMotionMoving)
			return false;
		bool updated = false;

		if( currentTime >= mme.move_start_time ) {
			if(isMotionMovedOnce && currentTime >= mme.move_start_time + mme.move_move_time) {
				usedMotionMoveIndex ++;
				isMotionMovedOnce = false;
				motionMoveStartTime = Time.time;
				// After the last segment, the motion move stops. The direction StopMotionMove left
				// behind is reported, and the old value is put back so the caller can combine
				// them.
				if(usedMotionMoveIndex >= motionMoveUsingElementS.Length) {
					Vector3 backup = playerController.moveDirection;

					StopMotionMove();

					retMoveDirection = playerController.moveDirection;
					playerController.moveDirection = backup;
					changedRetMoveDirection = true;
				}
			} else {
				// モーションによるオブジェクトの移動を有効に設定
				Matrix4x4 rotateBase = Matrix4x4.identity;
				// The vertical angle tilts the pitch (Euler x), and the horizontal angle is added
				// to the base yaw (Euler y).
				Vector3 vertHorizontal = new Vector3(mme.move_vertical_angle, mme.move_horizontal_angle, 0.0f);
				rotateBase.SetTRS(Vector3.zero,
									Quaternion.Euler(baseMotionMoveDirection + vertHorizontal),
				                  new Vector3(1.0f, 1.0f, 1.0f));
				retMoveDirection = rotateBase.MultiplyVector(Vector3.forward);
				
				float speed = mme.move_speed;
				
				retMoveDirection = retMoveDirection * speed;
				changedRetMoveDirection = true;
				isMotionMovedOnce = true;
				updated = true;
			}
		} else {
			updated = true;
		}
		return updated;
	}

	private Vector3 UpdateAnimationMove() {
		Vector3 ret = Vector3.zero;

		if(!isMotionMoving)
			return ret;

		var masterBone = playerController.masterBone;
		// Dividing the bone's per-frame offset by deltaTime gives a velocity: a 0.05 move in a
		// 0.02 s frame is 2.5 units per second. It is then rotated by the base yaw into world
		// space.
		Vector3 diff = masterBone.localPosition - previousMasterPosition;
		diff /= Time.deltaTime;
		Matrix4x4 rotateBase = Matrix4x4.identity;
		rotateBase.SetTRS(Vector3.zero, 
		                  Quaternion.Euler(baseMotionMoveDirection),
		                  new Vector3(1.0f, 1.0f, 1.0f));
		ret = rotateBase.MultiplyVector(diff);

		previousMasterPosition = masterBone.localPosition;

		return ret;
	}

	private IEnumerator PlayMotionVoice(MotionElement ele) {
		// The voice is picked by the base job id of the character's feature type and by the
		// avatar's sex number. It plays at the character's current position.
		FeaturesElement baseFeature = GlobalResources.instance.featuresData.GetBaseJob(playerController.featureType);
		yield return CommonUtilBase.StartCoroutine(VoiceSoundManager.instance.DownloadVoiceWithPlay((byte)baseFeature.id, (byte)playerController.GetAvatar.sex_no,
		                                                                               ele.voiceType, playerController.fieldPlayer.playerNo, transform.position , ele.voiceStartTime));
	}

	/// <summary>
	/// Shows or hides the renderers of whichever of the three effects exist.
	/// </summary>
	public void SetEffectRender(bool flag){
		if(usedAdjustEffect != null){
			CommonUtilBase.RenderChange(usedAdjustEffect.gameObject, flag);
		}
		if(usedCastEffect != null){
			CommonUtilBase.RenderChange(usedCastEffect.gameObject, flag);
		}
		if(usedInvokeEffect != null){
			CommonUtilBase.RenderChange(usedInvokeEffect.gameObject, flag);
		}
	}

	/// <summary>
	/// Does nothing when the clip is missing. A fadeLength of 0 switches the animation at once.
	/// </summary>
	private void PlayAnimation(FieldPlayerController fldPlayer, string animName, float speed, float fadeLength = 0.0f) {
		if(fldPlayer.charAnim[animName] != null) {
			playerController.charAnim[animName].speed = speed;
			playerController.charAnim.CrossFade(animName, fadeLength);
		}
	}	

	// work
	private SkillState skillState = SkillState.SkillReady;
	/// <summary>
	/// Null while idle, and Update returns without doing anything.
	/// </summary>
	public SkillElement UsingSkillElement = null;

	 /// <summary>
	 /// Set only by StartSkillState. While it is non-null, Update ends the skill once skillState
	 /// differs from it.
	 /// </summary>
	 private SkillState? limitSkillState = null;

	// AutoApproach option
	private bool validPosTarget = false;
	/// <summary>
	/// posTarget is the approach goal, and posTargetRange extends the stop distance by the target's
	/// radius.
	/// </summary>
	private Vector3 posTarget = Vector3.zero;
	private FieldPlayer targetPlayer = null;
	private float posTargetRange = 0;

	/// <summary>
	/// This is the aim point given to the invoke message and the collisions.
	/// GenerateUsedSkillAttackCollisions may fill it in and clamp it.
	/// </summary>
	private Vector3 selectedPosition = Vector3.zero;
	private bool tgtPosSelected = false;

	/// <summary>
	/// Kept across skills and read only for the boost-buff lookup.
	/// </summary>
	private int usingSkillItemNo = 0;

	/// <summary>
	/// currentSpeed scales the invoke and stiffen timers and the invoke animation. castSpeed scales
	/// casting.
	/// </summary>
	private float currentSpeed = 1.0f;
	private float castSpeed = 1.0f;

	private EffectController usedAdjustEffect = null;
	protected EffectController usedCastEffect = null;
	protected EffectController usedInvokeEffect = null;
	
	protected static GlobalResources gr = GlobalResources.instance;

	protected NetManager	netManager	 = null;
	protected FieldPlayerManager fldPlManager = null;
	protected EffectManager effManager = null;

	protected FieldPlayerController playerController = null;
	private Transform transform = null;

	private AttackTest attackTest = null;

	/// <summary>
	/// Time.time at the entry to each state; each state's timer measures from its own stamp.
	/// </summary>
	protected float autoApprochStartTime = 0;
	protected float castStartTime = 0;
	protected float invokeStartTime = 0;
	protected float stiffenStartTime = 0;

	/// <summary>
	/// When this is null, no motion, effect or sound plays, but the state timers still run.
	/// </summary>
	public SkillMotionElement usedSkillMotion = null;

	private float motionMoveStartTime = 0;
	
	/// <summary>
	/// These segments are consumed in order through usedMotionMoveIndex. The motion move runs while
	/// isMotionMoving is true.
	/// </summary>
	private MotionMoveElement[] motionMoveUsingElementS = null;
	private Vector3 baseMotionMoveDirection = Vector3.zero;
	private int usedMotionMoveIndex = 0;
	private bool isMotionMovedOnce = false;
	private bool isMotionMoving = false;
	private float motionMoveSpeed = 0f;
	private Vector3 previousMasterPosition = Vector3.zero;
	private Vector3 previousAnimationMoveDirection = Vector3.zero;
	private bool gravityDisable = false;
	private bool fullgravityDisable = false;

	/// <summary>
	/// Reset to 0 on every start, and set from the invoke clip length only when invoke_time is 0.
	/// </summary>
	private float invokeTimeFromMotionTime = 0;

	/// <summary>
	/// The state seen on the previous pass of Update; comparing against it detects state entry.
	/// </summary>
	SkillState initializedState;

	/// <summary>
	/// Kept from the start call and passed to the attack collisions unchanged.
	/// </summary>
	SkillAdjustStatus? skill_adjust = null;
	Vector3 skillDirection = Vector3.zero;
}
