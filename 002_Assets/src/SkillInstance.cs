/*
 * SkillBoostStatus pairs boost info with its start time. SkillInstance builds a 4×3 table of
 * skills from a skill item, indexed by charge level and action state, plus three charge-step
 * times. It answers which charge level a hold time reaches, how long steps take, and whether its
 * cooldown has ended. Charge timing is divided by the main player's charge speed plus an optional
 * adjustment. SysmotionExtension gets a sysmotion element's animation clip, either from the
 * element's cache or by loading it from an asset bundle and caching it there.
 */
using UnityEngine;
using System.Collections;

/// <summary>技ブーストのセット管理クラス</summary>
public class SkillBoostStatus
{
	public SkillBoostInfo m_boostInfo;
	public float m_boostStartTime;
	
	public SkillBoostStatus(SkillBoostInfo boostInfo, float boostStartTime)
	{
		m_boostInfo = boostInfo;
		m_boostStartTime = boostStartTime;
	}
}

//============================================================================
//------------------------------------------------------------------------
// 技インスタンス
public class SkillInstance{

	public enum ActionState{
		NORMAL,
		JUMPING,
		RIDING
	}
	
	// テーブル
	public SkillItemElement skillitem;
	/// <summary>
	/// Rows are charge levels 0–3. Columns follow ActionState order: NORMAL, JUMPING, RIDING. Slots
	/// without a skill id stay null.
	/// </summary>
	SkillElement[,] skills; // [チャージレベル, アクション状態]
	/// <summary>
	/// chargeTimes[i] is the unscaled time to go from level i to level i+1.
	/// </summary>
	float[] chargeTimes;
	/// <summary>
	/// Highest row that has any non-empty skill id.
	/// </summary>
	public int maxChargeLv;
	int skillItemNo;
	/// <summary>初期状態(通常攻撃)</summary>
	public bool isLearned = true;

	//========================================================================
	//------------------------------------------------------------------------
	// コンストラクタ
	public SkillInstance(){}
	
	public SkillInstance(SkillItemElement p_skillItem)
	{
		Init(p_skillItem, 0, 0);
	}
	public SkillInstance(SkillItemElement p_skillItem, int right_weapon_type, int left_weapon_type)
	{
		Init(p_skillItem, right_weapon_type, left_weapon_type);
	}
	/// <summary>
	/// A single-skill instance fills only [0,0]. maxChargeLv is 0 and chargeTimes are zero, so
	/// GetChargeLv always returns 0 here. skillitem stays null.
	/// </summary>
	public SkillInstance(SkillElement ele)
	{
		skills = new SkillElement[4,3];
		skills[0,0] = ele;
		chargeTimes = new float[3];
		maxChargeLv = 0;
	}

	//========================================================================
	//------------------------------------------------------------------------
	//## memberfunctions
	//------------------------------------------------------------------------

	// 技初期化
	public void Init(SkillItemElement skillItem, int right_weapon_type, int left_weapon_type)
	{
		skillItemNo = skillItem.skill_item_no;
		
		string[,] skillIDs = new string[4,3]{
			{
				skillItem.charge0_normal_skill_id,
				skillItem.charge0_jumpping_skill_id,
				skillItem.charge0_riding_skill_id
			},
			{
				skillItem.charge1_normal_skill_id,
				skillItem.charge1_jumpping_skill_id,
				skillItem.charge1_riding_skill_id
			},
			{
				skillItem.charge2_normal_skill_id,
				skillItem.charge2_jumpping_skill_id,
				skillItem.charge2_riding_skill_id
			},
			{
				skillItem.charge3_normal_skill_id,
				skillItem.charge3_jumpping_skill_id,
				skillItem.charge3_riding_skill_id
			}
		};
		skills = new SkillElement[4,3];
		for(int i=0; i<skillIDs.GetLength(0); i++){
			for(int j=0; j<skillIDs.GetLength(1); j++){
				if(skillIDs[i,j]!=null && skillIDs[i,j].Length>0){
					// The lookup also takes both weapon types, so the same id can resolve to
					// different skills depending on the equipped weapons.
					skills[i,j] = GlobalResources.instance.skillData.find(skillIDs[i,j] , right_weapon_type , left_weapon_type );
					// Rows are scanned in ascending order, so the last assignment is the highest
					// filled row. For example, ids only in rows 0 and 2 give maxChargeLv 2, with
					// row 1 left null.
					maxChargeLv = i;
				}
			}
		}
		chargeTimes = new float[3];
		chargeTimes[0] = skillItem.charge1_charge_time;
		chargeTimes[1] = skillItem.charge2_charge_time;
		chargeTimes[2] = skillItem.charge3_charge_time;
		skillitem = skillItem;
	}

	//========================================================================
	//------------------------------------------------------------------------
	//## API

	//--------------------------------------------------
	// チャージレベル取得
	public int GetChargeLv(float time, SkillAdjustStatus? skill_adjust)
	{
		if(maxChargeLv <= 0){
			return 0; // 技はチャージできない
		}
		float sumTime = 0f;
        // Step times are divided by this value. For example, with a base speed of 1.5 and an
        // adjustment of 0.5, every step takes half its table time.
        float chargeSpeed = NetManager.inst.mainPlayer.FieldPlayerCtrl.chargeSpeed + (skill_adjust.HasValue ? skill_adjust.Value.chargeSpeed : 0f);
		// Thresholds accumulate step by step. Trace with chargeTimes {1,2,3}, speed 2 and
		// maxChargeLv 3: the thresholds are 0.5, 1.5 and 3.0. A time of 1.0 returns 1, and a time
		// of 3.0 or more returns 3.
		for(int i=0; i<maxChargeLv; i++){
			sumTime += (chargeTimes[i] / chargeSpeed);
			if(time < sumTime){
				return i;
			}
		}
		return maxChargeLv;
	}

	//--------------------------------------------------
	// チャージ時間取得
	public float GetChargeTime(int chargeLv, SkillAdjustStatus? skill_adjust)
	{
		// Valid chargeLv values are 0–2. The result is the scaled step time from chargeLv to
		// chargeLv+1.
		float mod = NetManager.inst.mainPlayer.FieldPlayerCtrl.chargeSpeed + (skill_adjust.HasValue ? skill_adjust.Value.chargeSpeed : 0f);
		return chargeTimes[chargeLv] / mod;
	}

	//--------------------------------------------------
	// 総チャージ時間取得
	public float GetSumChargeTime(int chargeLv)
	{
		// Unscaled and inclusive of chargeLv. With chargeTimes {1,2,3}, chargeLv 1 gives 3.
		float sumTime = 0f;
		for(int i=0; i<=chargeLv; i++){
			sumTime += chargeTimes[i];
		}
		return sumTime;
	}
	
	//--------------------------------------------------
	// 技取得
	public SkillElement GetSkill(int chargeLv, ActionState ActType)
	{
		// Returns null for slots the skill item left empty.
		return skills[chargeLv, (int)ActType];
	}
	
	//********************************************************************
	//------------------------------------------------------------------------
	//## Helper

	//========================================================================
	// 通常技取得
	public SkillElement normalSkill{get{return skills[0,0];}}
	//------------------------------------------------
	float coolStartTime; /// <summary>クール開始時刻</summary>
	float coolTime; /// <summary>クール時間</summary>
	/// <summary>残りクールタイム</summary>
	public float RemainCoolTime { get { return coolStartTime + coolTime - Time.time; } }
	/// <summary>クール開始時刻</summary>
	public float CoolStartTime { get { return coolStartTime; } }
	/// <summary>クール終了時刻</summary>
	public float CoolEndTime { get { return coolStartTime + coolTime; } }
	/// <summary>Low要求赤暗転演出を行うかどうか</summary>
	bool isInvalidInput;
	/// <summary>使用可能状態ならtrue</summary>
	public bool IsReadyInput { get { return !isInvalidInput && RemainCoolTime <= 0f; } }
	/// <summary>このスキルを発動した腕輪の武器種別No</summary>
	public int SkillItemNo { get { return skillItemNo; } }

	//========================================================================
	// クール時間開始
	public void StartCoolTimeCount(float val)
	{
		// The cooldown is measured from the current Time.time, and starting it clears the
		// invalid-input flag.
		coolStartTime = Time.time;
		coolTime = val;
		isInvalidInput = false;
	}
	//------------------------------------------------
}

public static class SysmotionExtension
{
	/// <summary>SysmotionElementのAnimationClip取得</summary>
	public static Coroutine GetAnimationClip(this SysmotionElement element, System.Action<AnimationClip> dst)
	{
		// A cached clip is passed to dst at once, with a null coroutine. Otherwise the clip is
		// loaded, stored on the element, and then passed to dst.
		if(element.animClip){
			dst(element.animClip);
			return null;
		}else{
			return AssetBundleManager.inst.StartCoroutine(LoadSysmotionTask((animation_clip)=>{
				element.animClip = animation_clip;
				dst(element.animClip);
			}, element.file_path));
		}
	}

	/// <summary>SysmotionElementのAnimationClip取得</summary>
	static IEnumerator LoadSysmotionTask(System.Action<AnimationClip> dst, string file_path)
	{
		string assetPathIntegrate = CommonUtilBase.GetMotionAssetBundlePath(file_path);
		Object loadObj = null;
		string err = null;
		// Waits for the bundle load, and the callback captures the error text and the loaded
		// object.
		yield return AssetBundleManager.inst.StartCoroutine(AssetBundleManager.inst.loadResourceTask((arg1, arg2)=>{
			err = arg1;
			loadObj = arg2;
		}, assetPathIntegrate, AssetBundleManager.UnloadTiming.FewSecondsLater));

		AnimationClip animation_clip = null;
		// A failed load passes null to dst. A loaded GameObject yields the Animation clip whose
		// name is taken from the file path.
		if(loadObj == null){
		}else if(loadObj is AnimationClip){
			animation_clip = loadObj as AnimationClip;
		}else if(loadObj is GameObject){
			animation_clip = (loadObj as GameObject).GetComponent<Animation>().GetClip(CommonUtilBase.GetAnimationClipNameByAssetPath(file_path));
		}
		// The resource is removed after the clip has been extracted, and dst runs on every path,
		// including failure.
		AssetBundleManager.inst.removeResource(assetPathIntegrate);
		dst(animation_clip);
	}
}
