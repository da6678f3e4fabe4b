/*
 * Spawns one timed attack hit volume for a skill, moves it each frame, and reports which players
 * it touches. Create resolves the display and hit effects and turns the element's offsets into
 * absolute Time.time windows, scaled by currentSpeed and the owner's rate values. It then spawns
 * the display effect, sets the starting pose through InitPos and queues the sound. The caller then
 * runs Update once per frame: it moves the volume by move_type, keeps the effect and the optional
 * debug drawer in step, and turns existJudge on and off. Between updates, GetHitList tests
 * candidates with checkHitTest only while existJudge is set. Dispose runs once the lifetime ends
 * and is guarded by isDestroyed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 当たり判定の発生管理
/// </summary>
public class AttackCollisionInstance
{
	AttackCollisionGroupElement atkColGroup;
	public AttackCollisionElement atkCol;

	EffectElement dispEff;
	public EffectElement hitEff;

	GameConstants.TeamType owner_teamType;
	SeatNo owner_seatId;
    FieldPlayer owner_opt;

	FieldPlayer targetPlayer;//移動の基準になるプレイヤー

	public Vector3 position;
	public Vector3 angles;
	Vector3 moveDirection;
	/// <summary>
	/// startTime and each window bound below are absolute Time.time seconds; existEndTime is the
	/// later of the display end and the judge end, so the instance lives until both windows have
	/// closed.
	/// </summary>
	float startTime;
	float existEndTime;
	float dispStartTime;
	float dispEndTime;
	float judgeStartTime;
	float judgeEndTime;

	/// <summary>
	/// Set only while Time.time is inside the judge window; GetHitList returns an empty list
	/// whenever it is false.
	/// </summary>
	bool existJudge;
	EffectController effObj;

	/// <summary>
	/// Read only to skip the end-of-life check on the first Update, so every instance gets at least
	/// one full pass of movement and judge handling.
	/// </summary>
	int updatedCount;

    /// <summary>
    /// Multiplies atkCol.shape_radius for sphere and capsule tests and for the damage-rate divisor
    /// in GetHitList.
    /// </summary>
    float adjustColShape;
    /// <summary>
    /// Stretches the display and judge durations only; start offsets are divided by currentSpeed
    /// but not scaled by this.
    /// </summary>
    float adjustSkillTime;
    /// <summary>
    /// マルチプレイ用の処理時間調整
    /// </summary>
    float currentSpeed;
    public bool IsDestroyed { get { return this.isDestroyed; } }
    /// <summary>
    /// 判定サイズの補正値取得用のゲッター
    /// </summary>
    public float AdjustColShape { get { return this.adjustColShape; } }

	/// <summary>
	/// Makes Dispose run its cleanup at most once; callers can check IsDestroyed after Update.
	/// </summary>
	bool isDestroyed;
	GameObject hitObj;

	public AttackCollisionInstance()
	{
	}

    /// <summary>
    /// The ref arguments are only read, never written back. Effect lookups are written into colEle
    /// itself, so every later instance built from the same element reuses them.
    /// </summary>
    public static AttackCollisionInstance Create(
		AttackCollisionGroupElement grpEle
	,	AttackCollisionElement colEle
	,	float invokeStartTime
	,	ref GameConstants.TeamType owner_teamType
	,	ref SeatNo owner_seatId
	,	FieldPlayer owner_opt
	,	FieldPlayer tgtPl
	,	ref Vector3 tgtPos
	,	ref bool isPosTgt
    ,   ref Vector3 startOwnPos
    ,   ref Vector3 startOwnAngles
    ,   ref Vector3 startTgtPos
    ,   ref float currentSpeed
    ,   ref SkillAdjustStatus? skill_adjust
    ,   ref Vector3 startDirection
    )
	{
		AttackCollisionInstance inst = new AttackCollisionInstance();
		inst.atkColGroup = grpEle;
		inst.atkCol = colEle;
        inst.currentSpeed = currentSpeed; //キャッシュ

		if (!string.IsNullOrEmpty(colEle.display_effect_id) && colEle.dispEffectElement == null) {
			colEle.dispEffectElement = GlobalResources.instance.effectData.find(colEle.display_effect_id);
		}
		inst.dispEff = colEle.dispEffectElement;

		if (!string.IsNullOrEmpty(colEle.damage_effect_id) && colEle.hitEffectElement == null) {
			colEle.hitEffectElement = GlobalResources.instance.effectData.find(colEle.damage_effect_id);
		}
		inst.hitEff = colEle.hitEffectElement;

		inst.owner_teamType = owner_teamType;
		inst.owner_seatId = owner_seatId;
        inst.owner_opt = owner_opt;
		inst.targetPlayer = tgtPl;
        // The owner's collisionRate and rangeRate become the base values, with 1.0 when there is
        // no owner; skill_adjust then adds to them, e.g. collisionRate 1.0 plus 0.2 gives a radius
        // scale of 1.2.
        if (owner_opt != null)
        {
            inst.adjustColShape = owner_opt.FieldPlayerCtrl.collisionRate;
        }
        else
        {
            inst.adjustColShape = 1.0f;
        }
        if (owner_opt != null)
        {
            inst.adjustSkillTime = owner_opt.FieldPlayerCtrl.rangeRate;
        }
        else
        {
            inst.adjustSkillTime = 1.0f;
        }
        if (skill_adjust != null)
        {
            inst.adjustColShape += skill_adjust.Value.collisionRate;
            inst.adjustSkillTime += skill_adjust.Value.rangeRate;
        }

		inst.startTime = invokeStartTime;
		// Example: startTime 10, judgement_start_time 0.5, judgement_exist_time 1, currentSpeed 2
		// and adjustSkillTime 1.2 give judgeStartTime 10.25 and judgeEndTime 10.25 + 0.5 * 1.2 =
		// 10.85.
		inst.dispStartTime = inst.startTime + colEle.display_effect_start_time / currentSpeed;
		inst.dispEndTime = inst.dispStartTime + (colEle.display_effect_exist_time / currentSpeed * inst.adjustSkillTime);
		inst.judgeStartTime = inst.startTime + colEle.judgement_start_time / currentSpeed;
		inst.judgeEndTime = inst.judgeStartTime + (colEle.judgement_exist_time / currentSpeed * inst.adjustSkillTime);

		inst.existEndTime = Mathf.Max(inst.dispEndTime, inst.judgeEndTime);

        // With no owner, the local player's controller picks the effect quality level.
        global::Config.GraphicConfig.QualityType effQualityType = SceneManager.inst.graphicConfig.GetEffectQualityType(owner_opt ? owner_opt.FieldPlayerCtrl : PlayerController.inst);

		Vector3 effPos = Vector3.zero;
		Quaternion effQ = Quaternion.identity;

        float effDurationTime = colEle.display_effect_exist_time - colEle.display_effect_start_time;
        // The delay equals display_effect_start_time / currentSpeed, so the effect object waits as
        // long as dispStartTime does.
        float effDelayTime = inst.dispStartTime - inst.startTime;

        inst.effObj = EffectManager.GetEffectObject(inst.dispEff, ref effPos, ref effQ, effDurationTime, effDelayTime, currentSpeed, null, effQualityType);

		// With dead_end_effect set, the effect is bound to the owner's controller through
		// SetTargetController.
		if (inst.effObj != null && inst.atkCol.dead_end_effect && owner_opt != null) {
			inst.effObj.SetTargetController(owner_opt.FieldPlayerCtrl);
		}

		// The camera attachment is added only when the owner is the local player and the display
		// effect has a camera look type other than POSITION_TYPE_NONE.
		if (owner_opt && owner_opt.FieldPlayerCtrl == PlayerController.inst) {
			if (inst.dispEff != null && PlayerController.inst) {
				if (inst.dispEff.camera_look_type != EffectElement.POSITION_TYPE_NONE && inst.effObj != null) {
					CameraEffectAttach attach = inst.effObj.gameObject.AddComponent<CameraEffectAttach>();
					float zoomMin = GlobalResources.instance.constData.GetValue<float>("EffectCameraAttach_ZoomMin");
					float zoomMax = GlobalResources.instance.constData.GetValue<float>("EffectCameraAttach_ZoomMax");
					// The starting distance is half the span between the two configured zoom
					// limits; the limits themselves become the min and max.
					attach.fixedDistance = (zoomMax - zoomMin) / 2;
					attach.fixedDistanceMin = zoomMin;
					attach.fixedDistanceMax = zoomMax;
					attach.fixedRotateXMin = GlobalResources.instance.constData.GetValue<float>("EffectCameraAttach_DipMin");
					attach.fixedRotateXMax = GlobalResources.instance.constData.GetValue<float>("EffectCameraAttach_DipMax");
					// The look target is a child of the effect, so it follows the effect, offset
					// by GetLooksPosition from the effect's origin.
					GameObject look = new GameObject("LooksObject");
                    look.transform.SetParent(inst.effObj.transform , false);
					look.transform.position += inst.dispEff.GetLooksPosition();
					attach.target = look.transform;
				}
			}
	 	}
			
        // 開始位置の調整
        inst.InitPos(ref isPosTgt, ref tgtPos, ref startOwnPos, ref startOwnAngles, ref startTgtPos, ref startDirection);

		// Runs after InitPos so that inst.position already holds the starting position; the sound
		// delay is scaled by currentSpeed like the other timings, and the last argument is true
		// when the owner sits in the local player's seat.
		if (colEle.display_sound_id != null && colEle.display_sound_id != string.Empty) {
			SceneManager.soundManager.AddSound(colEle.display_sound_id, inst.position, colEle.display_sound_start_time / currentSpeed, (int)PlayerController.inst.seatId == (int)owner_seatId);
		}

		return inst;
	}
		
    /// <summary>
    /// Builds the start pose from a base point, a base angle and the group's local offset. The
    /// result goes into position, angles and moveDirection, and the effect object is moved to
    /// match.
    /// </summary>
    void InitPos(ref bool isPosTarget, ref Vector3 tgtLandPos, ref Vector3 startOwnPos, ref Vector3 startOwnAngles, ref Vector3 startTgtPos, ref Vector3 startDirection)
	{
		Vector3 basePos;
        
		// The target base uses the random landing point when isPosTarget is set, and the target's
		// start position otherwise; TARGET_CREATEPOS always uses the start position, and any other
		// base type uses the owner's start position.
		if (atkColGroup.base_position == AttackCollisionGroupElement.BASE_POSITION_TARGET)
		{
			if (isPosTarget) {	// in:CmdSkillExecuteでランダム決定された場, rand_target_position取得
				basePos = tgtLandPos;
			} else {	// in:CmdSkillExecuteで指示された場, 
				basePos = startTgtPos;
			}
		}
		else if (atkColGroup.base_position == AttackCollisionGroupElement.BASE_POSITION_TARGET_CREATEPOS)
		{
			basePos = startTgtPos;
		}
		else
		{
            basePos = startOwnPos;
		}
		
        Vector3 angle = atkColGroup.IsSpecifiedDirectionByUser ? startDirection : startOwnAngles;
        // The facing is replaced with the direction from the owner's start position to tgtLandPos,
        // but only when isPosTarget is set and the group aims at the target or the element occurs
        // on landing.
        if (atkColGroup.direction_type != AttackCollisionGroupElement.DIRECTION_TYPE_NONE
            && (
                (atkColGroup.direction_type == AttackCollisionGroupElement.DIRECTION_TYPE_TARGET && isPosTarget)
                ||
                (atkCol.occur_type == AttackCollisionElement.OCCUR_TYPE_LAND && isPosTarget)
                )
            )
        {
            angle = Quaternion.LookRotation(tgtLandPos - startOwnPos).eulerAngles;
        }

        if (!atkColGroup.IsSpecifiedDirectionByUser)
        {
            if (
                (atkColGroup.position_type == AttackCollisionGroupElement.POSITION_TYPE_COORDINATES && atkColGroup.position_z >= 0)
                || (atkColGroup.position_type == AttackCollisionGroupElement.POSITION_TYPE_VECTOR_LENGTH && (Mathf.Abs(atkColGroup.position_x) <= 90.0f || Mathf.Abs(atkColGroup.position_y) <= 90.0f))
                )
            {

                // Vector3.Angle yields degrees between the owner's forward vector and the
                // direction to the target; above 90 the target is behind the owner, so the facing
                // falls back to the owner's own angles.
                float cosTgt = Vector3.Angle(Quaternion.Euler(startOwnAngles) * Vector3.forward, (tgtLandPos - startOwnPos).normalized);
                if (Mathf.Abs(cosTgt) > 90.0f)
                {
                    angle = startOwnAngles;
                }
            }
        }
        

		// The final angles add the group's local rotation, but the position offset below is
		// rotated by the base angle alone.
		angles = atkColGroup.getAngle () + angle;

		Vector3 pos = atkColGroup.getPosition ();
		Matrix4x4 m = Matrix4x4.identity;
		m.SetTRS (Vector3.zero, Quaternion.Euler (angle), new Vector3 (1, 1, 1));
		pos = m.MultiplyVector (pos);
		
		position = basePos + pos;

		// A FIELD base discards the base point and the rotated offset: the group coordinates are
		// used as a world position, and the group angle alone as the rotation.
		if (atkColGroup.base_position == AttackCollisionGroupElement.BASE_POSITION_FIELD)
		{
			position.Set (atkColGroup.position_x, atkColGroup.position_y, atkColGroup.position_z);
			angles = atkColGroup.getAngle ();
		}


        // Straight movement later adds this vector times deltaTime times currentSpeed, so
        // move_speed is in units per second at speed 1.
        moveDirection = CommonUtilBase.EulerAnglesToDirection(angles) * atkColGroup.move_speed;
	
		if (effObj != null)
		{
			effObj.transform.rotation = Quaternion.Euler (angles);
			effObj.transform.position = position;
		}
	}

	/// <summary>
	/// The drawer starts inactive; Update keeps it on position and shows it only while the judge
	/// window is open.
	/// </summary>
	public void CreateVisualizationHitTest(AttackTest attackTest)
	{
        if (attackTest != null)
        {
            hitObj = attackTest.createHitAreaDrawer(atkCol, adjustColShape);
            CommonUtilBase.SetActiveRecursively(hitObj, false);
            Vector3 wAngle = atkCol.getAngle() + position;
            hitObj.transform.localRotation = Quaternion.Euler(wAngle);
            hitObj.transform.rotation = Quaternion.Euler(angles);
            hitObj.transform.position += position;
        }
	}

    /// <summary>
    /// Must be called once per frame. After Dispose it returns at once, and once the instance has
    /// been disposed it is not updated again through this path.
    /// </summary>
    public void Update()
    {
        bool skillComplete = false;
        // Only OCCUR_TYPE_NORMAL volumes end early, when the owner reports that its skill is no
        // longer appearing.
        if(atkCol.occur_type == AttackCollisionElement.OCCUR_TYPE_NORMAL)
        {
            if(owner_opt != null)
            {
                skillComplete = !owner_opt.IsAppersSkill();
            }
        }

        if(updatedCount > 0)
		{
            if (Time.time > this.existEndTime || skillComplete)
            {
                this.Dispose();
                return;
			}
		}

		updatedCount++;

		bool isPositionSettingByObjects = false;//ボーンや他プレイヤーからの位置設定 処理を行っている場合はtrue

        switch (atkColGroup.move_type)
        {
            case AttackCollisionGroupElement.MOVEMENT_TYPE_STOP:
                break;
            case AttackCollisionGroupElement.MOVEMENT_TYPE_STRAIGHT:
                this.position += this.moveDirection * Time.deltaTime * this.currentSpeed;
                break;
            // Homing re-aims at the target's center every frame at move_speed; when the target is
            // null, the last moveDirection is kept and the volume carries straight on.
            case AttackCollisionGroupElement.MOVEMENT_TYPE_TARGET_HOMING:
                if (this.targetPlayer != null)
                {
                    this.moveDirection = this.targetPlayer.GetCenter() - this.position;
                    this.moveDirection.Normalize();
                    this.moveDirection *= atkColGroup.move_speed;

                    var addRot = Quaternion.LookRotation(this.moveDirection);
                    this.angles = addRot.eulerAngles + atkColGroup.getAngle();
                    isPositionSettingByObjects = true;
                }
                this.position += this.moveDirection * Time.deltaTime * this.currentSpeed;
                break;
            // Owner and bone homing set the position outright each frame, placing the group offset
            // in the owner's or the bone's rotation frame, so move_speed is not used.
            case AttackCollisionGroupElement.MOVEMENT_TYPE_OWN_HOMING:
                if (this.owner_opt != null)
                {
                    this.angles = owner_opt.transform.rotation.eulerAngles + atkColGroup.getAngle();
                    isPositionSettingByObjects = true;

                    Vector3 pos = atkColGroup.getPosition();
                    Matrix4x4 m = Matrix4x4.identity;
                    m.SetTRS(Vector3.zero, owner_opt.transform.rotation, new Vector3(1, 1, 1));
                    this.position = owner_opt.transform.position + m.MultiplyVector(pos);
                }
                break;
            case AttackCollisionGroupElement.MOVEMENT_TYPE_BONE_HOMING:
                if (this.owner_opt != null)
                {
                    var boneTrans = owner_opt.FieldPlayerCtrl.getBone(atkColGroup.move_type_opt);
                    this.angles = boneTrans.eulerAngles + atkColGroup.getAngle();
                    isPositionSettingByObjects = true;

                    Vector3 pos = atkColGroup.getPosition();
                    Matrix4x4 m = Matrix4x4.identity;
                    m.SetTRS(Vector3.zero, boneTrans.rotation, new Vector3(1, 1, 1));
                    this.position = boneTrans.position + m.MultiplyVector(pos);
                }
                break;
            default:
                break;
        }
        
        //収束エフェクト管理
		if (effObj != null) {

			// Show is called on every frame from dispStartTime on, not only the first one.
			if (Time.time >= this.dispStartTime) {
				effObj.Show ();
			}
				
			if (Time.time < this.dispEndTime) {
				effObj.transform.position = position;
				if (isPositionSettingByObjects)
				{
					effObj.transform.rotation = Quaternion.Euler(angles);
				}
			}
			else {
				// The child named Sound is unparented before the effect is destroyed, so it
				// survives and is not destroyed along with the effect's children.
				Transform sndObj = effObj.transform.Find ("Sound");
				if (sndObj != null) {
					sndObj.parent = null;
				}
				GameObject.Destroy (effObj.gameObject);

				effObj = null;
			}
		}

		if (hitObj != null)
		{
			hitObj.transform.position = position;
			if (isPositionSettingByObjects)
			{
				hitObj.transform.rotation = Quaternion.Euler(angles);
			}
		}
			
        //判定有効化
		if (judgeStartTime <= Time.time && Time.time < judgeEndTime) {
			// Entering the window activates the debug drawer; leaving it destroys the drawer, so
			// after the judge window closes the drawer is not shown again.
			if (!existJudge) {
				existJudge = true;
				if (hitObj != null) {
					CommonUtilBase.SetActiveRecursively (hitObj, true);
				}
			}
		}
		else {
			if (existJudge) {
				existJudge = false;
				if (hitObj != null) {
					GameObject.Destroy (hitObj);
					hitObj = null;
				}
			}
		}
	}

	/// <summary>
	/// Candidates come from GetTargets, filtered by the element's hit_target and the owner's team
	/// and seat; null entries and dead HP, TP, TOWER or GODHEAL players are skipped.
	/// </summary>
	public List<AttackHitResult> GetHitList(FieldPlayerManager fldPlManager)
	{
		List<AttackHitResult> hitList = new List<AttackHitResult>();

		if (existJudge) {
			List<FieldPlayerController> tgtPllist = fldPlManager.GetTargets(atkCol.hit_target, owner_teamType, owner_seatId);
			foreach (FieldPlayerController tgt in tgtPllist) {
				if (tgt == null) continue;

				FieldPlayer tgtPl = tgt.fieldPlayer;

				if ((tgtPl.playerType == GameConstants.PlayerType.HP || tgtPl.playerType == GameConstants.PlayerType.TP || tgtPl.playerType == GameConstants.PlayerType.TOWER || tgtPl.playerType == GameConstants.PlayerType.GODHEAL)&& tgt.IsDead) continue;

				// 特殊ダメージタイプ 9=敵ジェネレータへの2倍ダメージ
				if (TowerAttackController.m_inst != null && tgtPl.playerType == GameConstants.PlayerType.HP && tgtPl.teamType == owner_teamType && atkCol.damage_special_type == 9) {
					continue;
				}

				Vector3 hpPos;
				int partsID;
				// damageRate is the distance from the volume's position to the hit part, divided
				// by the scaled radius and capped at 1; e.g. radius 2 at scale 1.5 gives 3, so a
				// distance of 1.5 yields 0.5 and a distance of 4 yields 1.
				if (checkHitTest(tgt, out hpPos, out partsID)) {
					hitList.Add(new AttackHitResult(tgtPl.FieldPlayerCtrl, 
                        hpPos,
                        System.Math.Min(1.0f, Vector3.Distance(position, hpPos) / (atkCol.shape_radius  *  adjustColShape)), partsID));
				}
				
			}
		}

		return hitList;
	}

	//当たり判定テスト
	public bool checkHitTest(FieldPlayerController player)
	{
		Vector3 hitPos = Vector3.zero;
		int partsID = 0;
		return checkHitTest(player,out hitPos, out partsID);
	}
	/// <summary>
	/// Tests every damage sphere of the player and keeps the one with the smallest distance,
	/// returning its center and PartsID. Because equal distances do not skip, the later index wins
	/// a tie; with no hit the result is false and partsID stays -1.
	/// </summary>
	public bool checkHitTest(FieldPlayerController player,out Vector3 hitPos, out int partsID)
	{
		hitPos = Vector3.zero;
		partsID = -1;

        int hitPartsIndex = -1;
        float distMax = 10000.0f;
        float dist = 0.0f;
		switch (atkCol.shape_type) {
        //球による判定
		case AttackCollisionElement.SHAPE_TYPE_SPHERE:
			float radiusSp = atkCol.shape_radius * adjustColShape;
			for(int i=0; i<player.damage_areaS.Length; i++) {
				if (CommonUtilBase.HitTestSphereSphere(ref position, ref radiusSp, ref player.damage_areaS[i].Center, ref player.damage_areaS[i].Radius, ref dist)) {
					if (distMax < dist) continue;
					distMax = dist;
					hitPartsIndex = i;
				}
			}
			if (hitPartsIndex >= 0)
            {
                // 球判定で相手から最も近い位置にあるダメージ判定用の球の当たり判定を返す
                hitPos = player.damage_areaS[hitPartsIndex].Center;
                partsID = player.damage_areaS[hitPartsIndex].PartsID;
                return true;
            }
			break;
        //カプセルによる判定
		case AttackCollisionElement.SHAPE_TYPE_CYLINDER:
			Vector3 startPos, endPos;
			float radiusCap;
			// The capsule axis is local +Z turned by angles and runs shape_length from position;
			// only the radius is scaled by adjustColShape.
			Vector3 dirVectorCap = new Vector3(0, 0, 1);
            Matrix4x4 mc = Matrix4x4.identity;
            mc.SetTRS(Vector3.zero, Quaternion.Euler(angles), new Vector3(1, 1, 1));
            dirVectorCap = mc.MultiplyVector(dirVectorCap);
            dirVectorCap.Normalize();
            startPos = position;
            endPos = position + dirVectorCap * atkCol.shape_length;
            radiusCap = atkCol.shape_radius * adjustColShape;
			for(int i=0; i<player.damage_areaS.Length; i++) {
				if (CommonUtilBase.HitTestCapsuleSphere(ref player.damage_areaS[i].Center, ref player.damage_areaS[i].Radius, ref startPos, ref endPos, ref radiusCap)) {
					// Capsule and cone rank their hits by squared distance from the start point or
					// apex to the sphere center, which orders them the same way as plain distance.
					dist = (startPos - player.damage_areaS[i].Center).sqrMagnitude;
					if (distMax < dist) continue;
					distMax = dist;
					hitPartsIndex = i;
				}
			}
			if (hitPartsIndex >= 0)
            {
                // カプセル判定で相手から最も近い位置にあるダメージ判定用の球の当たり判定を返す
                hitPos = player.damage_areaS[hitPartsIndex].Center;
                partsID = player.damage_areaS[hitPartsIndex].PartsID;
                return true;
            }
			break;
		case AttackCollisionElement.SHAPE_TYPE_CONE:
			// The cone's apex is position and its axis is local +Z turned by angles; its half
			// angle is converted to radians, and adjustColShape is not applied to either angle or
			// length.
			Vector3 dirVectorCn = new Vector3(0, 0, 1);
			Vector3 posCn;
			Vector3 dirCn;
			float fangle, fleng;
            Matrix4x4 mn = Matrix4x4.identity;
            mn.SetTRS(Vector3.zero, Quaternion.Euler(angles), new Vector3(1, 1, 1));
            dirVectorCn = mn.MultiplyVector(dirVectorCn);
            dirVectorCn.Normalize();
            posCn = position;
            dirCn = dirVectorCn;
            fangle = atkCol.shape_center_angle * Mathf.Deg2Rad; // 中心軸からの半角度数 
            fleng = atkCol.shape_length;
			for(int i=0; i<player.damage_areaS.Length; i++) {
				if (CommonUtilBase.HitTestConeSphere(ref player.damage_areaS[i].Center, ref player.damage_areaS[i].Radius, ref posCn, ref dirCn, ref fangle, ref fleng, ref hitPos)) {
                    dist = (posCn - player.damage_areaS[i].Center).sqrMagnitude;
					if (distMax < dist) continue;
					distMax = dist;
					hitPartsIndex = i;
				}
			}
			if (hitPartsIndex >= 0)
            {
				// 円錐判定で相手から最も近い位置にあるダメージ判定用の球の当たり判定を返す
				hitPos = player.damage_areaS[hitPartsIndex].Center;
				partsID = player.damage_areaS[hitPartsIndex].PartsID;
				return true;
			}
			break;
		}
		return false;
	}

	/// <summary>
	/// Unparents the Sound child before destroying the effect, as Update does; the drawer is
	/// destroyed too, and repeated calls do nothing.
	/// </summary>
	public void Dispose()
	{
		if (!isDestroyed) {
			// 残存エフェクトの掃除

			if (effObj != null) {
				Transform sndObj = effObj.transform.Find ("Sound");
				if (sndObj != null) {
					sndObj.parent = null;
				}
				GameObject.Destroy (effObj.gameObject);
			}

			if (hitObj != null) {
				GameObject.Destroy (hitObj);
			}

			isDestroyed = true;
		}
	}

	/// <summary>
	/// One hit from GetHitList: the player, the center of the damage sphere that was hit, a damage
	/// rate from 0 to 1, and that sphere's PartsID.
	/// </summary>
	public struct AttackHitResult
	{
		public FieldPlayerController player;
		public Vector3 hitPos;
		public float damageRate;
		public int partsID;

		public AttackHitResult(FieldPlayerController player, Vector3 hitPos, float damageRate, int partsID)
		{
			this.player = player;
			this.hitPos = hitPos;
			this.damageRate = damageRate;
			this.partsID = partsID;
		}
	}
}
