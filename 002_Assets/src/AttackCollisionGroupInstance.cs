/*
 * Runs the timed attack colliders of one skill use. Each group element spawns one
 * AttackCollisionInstance once the elapsed time passes its start time divided by the speed. Each
 * Update call then polls that instance for hits and applies hit effects, sounds, hit stop and
 * network damage messages. A hit history keyed by target limits repeat damage to a multistage
 * count and interval. Objects come from Create and are driven by repeated Update calls, and Update
 * schedules Dispose for its next call once no collider remains or a vanishing attack has hit.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttackCollisionGroupInstance
{
	public int	trap_uid = 0;
	private NetManager netManager = null;
	private FieldPlayerManager fldPlManager = null;
	private EffectManager effManager = null;

	/// <summary>
	/// atkColGroups and atkCols are read in parallel with the same index, so atkCols needs at least
	/// as many entries as there are groups.
	/// </summary>
	private AttackCollisionGroupElement[] atkColGroups = null;
	private AttackCollisionElement[] atkCols = null;
	private bool isAfterVanish = false;
	private int multiDmgCount = 0;
	/// <summary>
	/// Stored already divided by speed: an interval of 1.0 at speed 2 becomes 0.5 seconds.
	/// </summary>
	private float multiDmgInterval = 0;
	/// <summary>
	/// Each unit gives 0.1 seconds of hit stop on the target, so a value of 3 gives 0.3 seconds.
	/// </summary>
	private byte byHitStopValue = 0;

	private GameConstants.TeamType owner_teamType = GameConstants.TeamType.Empty;
	private SeatNo owner_seatId = SeatNo.None;
	private FieldPlayer owner_opt = null;
	private FieldPlayer targetPlayer = null;
	private Vector3 targetLandPos = new Vector3(0.0f, 0.0f, 0.0f);
	private bool isPosTarget = false;

	private AttackCollisionInstance[] atkColInsts = null;
	/// <summary>
	/// A flag stays true after its slot is nulled, which tells a finished collider apart from one
	/// not yet spawned.
	/// </summary>
	private bool[] isInvokedAtkCols = null;

	private Vector3 startOwnerPos;
	private Vector3 startOwnerAngles;
	private Vector3 startTargetPlPos;
	private Vector3 startTargetPlAngles;
	private Vector3 startDirection;

	private float startTime = 0.0f;
	/// <summary>
	/// Once set, the matching start pose is never captured again, so every later collider shares
	/// the same origin.
	/// </summary>
	private bool initedOwnerPos = false;
	private bool initedTargetPos = false;

	/// <summary>
	/// Set during Update and acted on at the start of the next Update, so Dispose always runs
	/// before any further collider work.
	/// </summary>
	private bool reserverDestroy = false;
	private bool isDestroyed = false;

	public AttackTest attackTest = null;

	public struct HitInfo
	{
		public FieldPlayerController player;
		public int hitCount;
		public float hitLastTime;
	}
	/// <summary>
	/// The maximum world distance from the local player at which a hit effect is made for a target
	/// that is not the own PC.
	/// </summary>
	private readonly float hitEffCreateDis = 20.0f;

	/// <summary>
	/// One entry per target, shared by all colliders in the group, so hits from any collider count
	/// toward the same multistage limit.
	/// </summary>
	public List<HitInfo> hitHistry = new List<HitInfo>();


	private SkillElement skill;
	private float currentSpeed;
	private SkillAdjustStatus? skill_adjust;

	// コンストラクタ代わり
	private AttackCollisionGroupInstance()
	{
	}

	public bool IsDestroyed
	{
		get { return isDestroyed; }
	}

	///<summary>
	///インスタンス生成
	///</summary>
	public static AttackCollisionGroupInstance Create(int trap_uid, SkillElement skill, AttackCollisionGroupElement[] grpEles, AttackCollisionElement[] colEles, float invokeStartTime,
													  GameConstants.TeamType owner_teamType,
													  SeatNo owner_seatId, FieldPlayer owner_opt,
													  FieldPlayer tgtPl, Vector3 tgtPos, bool isPosTgt,
													  NetManager nmane, FieldPlayerManager fmane, EffectManager emane, 
													  float currentSpeed, Vector3? startOwnerPos, Vector3? startOwnerAngles, SkillAdjustStatus? skill_adjust, Vector3? Direction)
	{
		// Both arrays must be non-empty, because element 0 of each is read without a check.
		AttackCollisionGroupInstance newObj = new AttackCollisionGroupInstance();
		newObj.trap_uid = trap_uid;
		
		newObj.atkColGroups = grpEles;
		newObj.atkCols = colEles;
		
		newObj.owner_teamType = owner_teamType;
		newObj.owner_seatId = owner_seatId;
		newObj.owner_opt = owner_opt;
		newObj.targetPlayer = tgtPl;
		newObj.targetLandPos = tgtPos;
		newObj.isPosTarget = isPosTgt;
		newObj.startTime = invokeStartTime;

		
		newObj.netManager = nmane;
		newObj.fldPlManager = fmane;
		newObj.effManager = emane;

		
		int grpCnt = grpEles.Length;
		newObj.atkColInsts = new AttackCollisionInstance[grpCnt];
		newObj.isInvokedAtkCols = new bool[grpCnt];

		newObj.isAfterVanish = false;
		// When set, the whole group ends after its first registered hit.
		if(colEles[0].hit_target_vanish == 1)
			newObj.isAfterVanish = true;
		
		newObj.multiDmgCount = colEles[0].multistage_damage_count;
		newObj.multiDmgInterval = colEles[0].multistage_damage_interval/currentSpeed;
		newObj.byHitStopValue = grpEles[0].hit_stop_enable;

		newObj.skill = skill;
		newObj.currentSpeed = currentSpeed;
		newObj.skill_adjust = skill_adjust;

		// A pose passed in by the caller is used unless the group's base position below overwrites
		// it.
		if(startOwnerPos != null) {
			newObj.initedOwnerPos = true;
			newObj.startOwnerPos = startOwnerPos.Value;
			newObj.startOwnerAngles = startOwnerAngles==null ? Vector3.zero : startOwnerAngles.Value;
		}

		newObj.startDirection = Direction==null ? Vector3.zero : Direction.Value;

		if(grpEles.Length > 0) {
			// With an owner, the owner's current pose is frozen now, at creation, instead of at
			// the first collider spawn.
			if(grpEles[0].base_position == AttackCollisionGroupElement.BASE_POSITION_OWN_CREATEPOS) {//発動者位置
				newObj.initedOwnerPos = true;

				if(owner_opt != null) {//トラップ クライアント側
					newObj.startOwnerPos = owner_opt.transform.position;
					newObj.startOwnerAngles = owner_opt.transform.rotation.eulerAngles;
				}
				else
					newObj.startOwnerPos = tgtPos;//トラップ サーバー側
			}
			else if(grpEles[0].base_position == AttackCollisionGroupElement.BASE_POSITION_TARGET_CREATEPOS) {//ターゲット位置
				newObj.initedOwnerPos = true;
				newObj.startOwnerPos = tgtPos;
			}
		}

		return newObj;
	}

	/// <summary>
	/// Captures any start pose not fixed in Create, at the moment the first collider spawns; a
	/// missing owner or target falls back to targetLandPos.
	/// </summary>
	private void InitStartPos()
	{
		if(initedOwnerPos == false) {
			if(owner_opt != null) {
				startOwnerPos = owner_opt.transform.position;
				startOwnerAngles = owner_opt.transform.rotation.eulerAngles;
			}
			else {
				startOwnerPos = targetLandPos;
			}
			initedOwnerPos = true;
		}
		
		if(initedTargetPos == false) {
			if(targetPlayer != null) {
				startTargetPlPos = targetPlayer.transform.position;
				startTargetPlAngles = targetPlayer.transform.rotation.eulerAngles;
			}
			else {
				startTargetPlPos = targetLandPos;
			}
			initedTargetPos = true;
		}
	}

	///<summary>
	///更新
	///</summary>
	public void Update(AttackCollisionManager coliMane)
	{
		// Dispose empties atkColInsts, so the loop below does nothing and the object stays inert
		// from then on.
		if(reserverDestroy) {
			reserverDestroy = false;
			Dispose();
		}

		bool isExsitInstance = false;	// インスタンスが存在するか

		for(int i=0; i < atkColInsts.Length; i++) {
			if(isInvokedAtkCols[i] == false) {
				// For example, a hit_start_time of 0.6 at speed 1.5 spawns the collider 0.4
				// seconds after startTime.
				if(Time.time - startTime >= (atkColGroups[i].hit_start_time / currentSpeed)) {

					InitStartPos();

					// The scheduled time, not Time.time, is passed as the start time, and the
					// start poses are passed by ref.
					AttackCollisionInstance newAtkColl = AttackCollisionInstance.Create(
						atkColGroups[i], atkCols[i], startTime+(atkColGroups[i].hit_start_time/currentSpeed),
						ref owner_teamType,
						ref owner_seatId, owner_opt,
						targetPlayer,
						ref targetLandPos, ref isPosTarget,
						ref startOwnerPos, ref startOwnerAngles,
						ref startTargetPlPos,
						ref currentSpeed, ref skill_adjust, ref startDirection);
					atkColInsts[i] = newAtkColl;
					if(attackTest != null) newAtkColl.CreateVisualizationHitTest(attackTest);

					isInvokedAtkCols[i] = true;
				}
			}

			if(atkColInsts[i] != null) {
				AttackCollisionInstance atkInst = atkColInsts[i];
				atkInst.Update();
				
				// The slot is cleared but its invoked flag stays true, so it counts as finished.
				if(atkInst.IsDestroyed) {
					atkColInsts[i] = null;
					continue;
				}

				// While the owner is dead, or dodging with invalid_hit_on_dodge set, hits are
				// ignored for this call but the collider keeps running.
				if(owner_opt)
				{
					bool del_check = false;
					del_check |= owner_opt.FieldPlayerCtrl.IsDead;
					del_check |= owner_opt.FieldPlayerCtrl.IsStepping && atkInst.atkCol.invalid_hit_on_dodge;

					if( del_check )
						continue;
				}

				List<AttackCollisionInstance.AttackHitResult> hitList4Dmg = atkInst.GetHitList(this.fldPlManager);
				// Moves the local player's hit to the front. For example, with own_idx 2 the
				// insert pushes the old entry to index 3, which is then removed.
				int own_idx = hitList4Dmg.FindIndex(hitObj => hitObj.player.isOwnPC);
				if(own_idx > 0)
				{
					hitList4Dmg.Insert(0, hitList4Dmg[own_idx]);
					hitList4Dmg.RemoveAt(own_idx+1);
				}

				// A camera-man client drops its own hit, which at this point is always at index 0.
				if(own_idx > -1 && PlayerController.inst.is_camera_man)
					hitList4Dmg.RemoveAt(0);

				for(int j = 0; j < hitList4Dmg.Count; j++) 
				{
					float damageRate = hitList4Dmg[j].damageRate;

					FieldPlayerController hitTgt = hitList4Dmg[j].player;

					int hitIndex = hitHistry.FindIndex(obj => obj.player == hitTgt);					
					HitInfo history = hitIndex>=0 ? hitHistry[hitIndex] : new HitInfo();
					
					bool isCheckElementalEff = false;
					if(atkInst.atkCol.damage_special_type == 0) isCheckElementalEff = true;

					// The first hit always passes; later hits need a count below multiDmgCount and
					// a full interval since the last one. With count 3 and interval 0.5, hits land
					// at t, t+0.5 and t+1.0.
					if(history.hitCount == 0 || (history.hitCount < multiDmgCount && Time.time - history.hitLastTime >= multiDmgInterval)) {
						
						// Invincible targets are skipped without updating their history, so they
						// can still be hit later.
						if(hitTgt.invincible) continue;
						
						Config.GraphicConfig.QualityType qt = Config.GraphicConfig.QualityType.None;
						if (owner_opt != null)
						{
							qt = SceneManager.inst.graphicConfig.GetEffectQualityType(owner_opt.FieldPlayerCtrl);
						}
						// ダメージエフェクトを発生させる
						if(owner_opt != null && isCheckElementalEff && atkInst.atkCol.damage_element == -1)
						{
							// The owner's attack element, reduced to level 1, picks a "HIT_"
							// effect name; any other element falls back to the collider's own hit
							// effect.
							ElementType ele = CommonUtil.GetElementLevel1((ElementType)owner_opt.FieldPlayerCtrl.AttackElementNo);
							string filename = "HIT_";
							bool is_normal_hit = false;
							switch(ele)
							{
							case ElementType.Fire1: filename += "FIRE"; break;
							case ElementType.Water1: filename += "WATER"; break;
							case ElementType.Wind1: filename += "WIND"; break;
							case ElementType.Earth1: filename += "EARTH"; break;
							case ElementType.Light1: filename += "HOLY"; break;
							case ElementType.Dark1: filename += "DARK"; break;
							default: is_normal_hit = true; break;
							}

							if(is_normal_hit == false) {
								if(IsHitEffectCreate(hitTgt, hitList4Dmg[j].hitPos, true) == true)
									hitTgt.PlayingHitEffObj = effManager.MakeEffect(filename, hitList4Dmg[j].hitPos, hitTgt.transform.rotation, atkInst.atkCol.damage_effect_exist_time, atkInst.atkCol.damage_effect_start_time, 1, null, qt);
							}
							else {
								if(IsHitEffectCreate(hitTgt, hitList4Dmg[j].hitPos, false) == true)
									hitTgt.PlayingHitEffObj = effManager.MakeEffect(atkInst.hitEff, hitList4Dmg[j].hitPos, hitTgt.transform.rotation, atkInst.atkCol.damage_effect_exist_time, atkInst.atkCol.damage_effect_start_time, 1, null, qt);
							}
						}
						else {
							if(IsHitEffectCreate(hitTgt, hitList4Dmg[j].hitPos, false) == true)
								hitTgt.PlayingHitEffObj = effManager.MakeEffect(atkInst.hitEff, hitList4Dmg[j].hitPos, hitTgt.transform.rotation, atkInst.atkCol.damage_effect_exist_time, atkInst.atkCol.damage_effect_start_time, 1, null, qt);
						}
						
						if(atkInst.atkCol.damage_sound_id != null && atkInst.atkCol.damage_sound_id != string.Empty) {
							// && binds tighter than ||, so the sound flag is true when the local
							// seat owns a networked attack, or whenever the target is an NPC.
							bool syr = netManager!=null && !SceneManager.invalidGamePlay && owner_seatId == PlayerController.inst.fieldPlayer.SeatId || (null != hitTgt.fieldPlayer && hitTgt.fieldPlayer.playerType == GameConstants.PlayerType.Npc);
							GameObject obj = SceneManager.soundManager.AddSound(atkInst.atkCol.damage_sound_id, hitList4Dmg[j].hitPos, atkInst.atkCol.damage_sound_start_time, syr);
							if(obj != null) obj.name = "hitSound";
						}

						// damage_special_type 0 also gates hit stop, hit motion, camera shake and
						// counter reservation.
						if(isCheckElementalEff) {
							if(byHitStopValue > 0)
								hitTgt.OccurHitStop(0.1f*byHitStopValue);

							// The hit motion and damage effect play only when the coefficient for
							// the target's kind, player or mob, is positive.
							float damage_coefficient = hitTgt.isMob == false ? atkInst.atkCol.damage_player_coefficient : atkInst.atkCol.damage_monster_coefficient;
							if(damage_coefficient > 0) {
								hitTgt.StartHitMotion();
								hitTgt.DamageHitEffect();
							}
						}

						// Three cases follow: the local seat owns the attack and sends SendAttack;
						// the target is an NPC and the local player is not boarding, so
						// SendDefense runs; or the local seat owns the attacker or the target, so
						// a third-party packet is sent.
						if(netManager != null && !SceneManager.invalidGamePlay) {
							FieldPlayer hitFieldPl = hitTgt.fieldPlayer;
							SeatNo mySeatId = PlayerController.inst.fieldPlayer.SeatId;
							if(owner_seatId == mySeatId) {
								if(CanSendAttackRequest(hitFieldPl)) {
									// atkCols is indexed by the group index i, not by j.
									netManager.SendAttack(skill.skill_no, atkCols[i].hit_area_no, hitFieldPl.SeatId, damageRate, 
									                      atkInst.position, atkInst.angles, hitList4Dmg[j].partsID);
																
									CommonApi.DoHitEvent(skill, atkCols[i], hitTgt, targetLandPos);
								}

								if(isCheckElementalEff)
								{
									PlayerCamera.inst.CallShake(0.0f, 0.2f, 0.5f, 0.04f, 1.5f, 0.05f, true, false);
									hitFieldPl.SetShake(0.2f, 0.05f, 0.04f, 0.2f, 0.05f);
								}
							}
							else if(hitFieldPl.playerType == GameConstants.PlayerType.Npc && !PlayerController.inst.IsBoarding) {
								bool isCounterNow = false;
								if(isCheckElementalEff) {
									//カウンタースキル用の登録
									isCounterNow = PlayerController.inst.CheckAndReserveCounterSkill(atkInst.atkCol.hit_attribute_type);
								}
								// A reserved counter skill replaces the defense message for this
								// hit.
								if(isCounterNow == false) {
									netManager.SendDefense(skill.skill_no, atkCols[i].hit_area_no, owner_seatId, damageRate,
									                       atkInst.position, atkInst.angles);
									if(isCheckElementalEff)
										PlayerCamera.inst.CallShake(0.0f, 0.2f, 0.5f, 0.04f, 1.5f, 0.05f, true, false);
								}
							}
							else if((owner_opt != null && owner_opt.ownerSeatId == PlayerController.inst.fieldPlayer.SeatId) ||
							        hitFieldPl.ownerSeatId == PlayerController.inst.fieldPlayer.SeatId) {
								// 第３者が他のNPCにダメージを与えることを通知
								if(hitFieldPl.playerType != GameConstants.PlayerType.Guest || hitFieldPl.ownerSeatId == PlayerController.inst.fieldPlayer.SeatId)
									netManager.SendPacket(new ThirdAttackRequestPacket(skill.skill_no, atkCols[i].hit_area_no, owner_seatId, hitTgt.fieldPlayer.SeatId, damageRate, 
									                                                   atkInst.position, atkInst.angles), true);
								if(isCheckElementalEff)
									hitFieldPl.SetShake(0.2f, 0.05f, 0.04f, 0.2f, 0.05f);
							}
						}
						
						// History is recorded even when no network message was sent, so the limits
						// apply on every client.
						history.player = hitTgt;
						history.hitCount++;
						history.hitLastTime = Time.time;

						if(hitIndex >= 0)
							hitHistry[hitIndex] = history;
						else hitHistry.Add(history);

						// Only colliders aimed at enemies and not of the land occur type raise the
						// manager's hit event.
						if(atkInst.atkCol.hit_target == AttackCollisionElement.HIT_TARGET_ENEMY && atkInst.atkCol.occur_type != AttackCollisionElement.OCCUR_TYPE_LAND)
							coliMane.invokeHitEvent(hitTgt);
						
						// 当たったら消滅する場合は即ループを抜ける
						if(isAfterVanish)
							break;
					}
				}
			}

			// A vanishing attack with any recorded hit stops the loop at once, so later groups are
			// neither spawned nor updated.
			if(hitHistry.Count > 0 && isAfterVanish) {
				reserverDestroy = true;
				break;
			}

			// The group stays alive while any slot is either not yet spawned or still running.
			if(!(isInvokedAtkCols[i] && atkColInsts[i] == null))
				isExsitInstance = true;
		}

		if(!isExsitInstance) reserverDestroy = true;
	}

	/// <summary>
	/// Non-guest targets always pass; a guest passes only when the map state flag or the guest's
	/// own force flag is set.
	/// </summary>
	private bool CanSendAttackRequest( FieldPlayer hitFieldPl )
	{
		if(hitFieldPl.playerType != GameConstants.PlayerType.Guest)
			return true;
		
		if( netManager.mapSpcState.force_send_self_collision == true )
			return true;

		if( hitFieldPl.force_send_collision == true )
			return true;

		return false;
	}

	///<summary>
	///破棄
	///</summary>
	public void Dispose()
	{
		// Calling Dispose again does nothing, because isDestroyed guards it.
		if(!isDestroyed) {
			for(int i=0; i < atkColInsts.Length; i++) {
				if(atkColInsts[i] != null)
					atkColInsts[i].Dispose();
			}
			atkColInsts = new AttackCollisionInstance[0];
			isDestroyed = true;
		}
	}

	///<summary>
	/// ダメージエフェクト生成できるかを返す
	///</summary>
	private bool IsHitEffectCreate(FieldPlayerController hit_tgt, Vector3 hit_pos, bool is_ele_eff)
	{
		// A plain hit effect is suppressed while the target already has one playing; an elemental
		// effect skips that check.
		if(is_ele_eff == false) {
			if(hit_tgt == null || (hit_tgt != null && hit_tgt.PlayingHitEffObj != null))
				return false;
		}

		if(is_ele_eff == true && hit_tgt == null)
			return false;

		// The own PC always gets the effect; other targets need the hit point within
		// hitEffCreateDis (20) of the local player.
		if(hit_tgt.isOwnPC == true)
			return true;
		
		Vector3 plpos = PlayerController.inst.transform.position;
		if(Vector3.Distance(plpos, hit_pos) <= this.hitEffCreateDis)
			return true;

		return false;
	}
}
