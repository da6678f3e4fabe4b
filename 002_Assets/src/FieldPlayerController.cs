using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using UnityEngine;
using Avabel;
using Effect;
using UGUI.DungeonController;

/// <summary>
/// Collider を付与したCharacter に付けるスクリプト
/// </summary>
/// <remarks>
/// 会話判定がCollider付きOPCにRayCastなので
/// MobManagerに登録されるモブにもColliderが必要。
/// </remarks>
public class FieldPlayerController : MonoBehaviour
{
	/// <summary>
	/// ワールドオブジェクト属性データ
	/// </summary>
	private WvWObjectElement wvwObjectInfo;
	public WvWObjectElement WvWObjectInfo
	{
		get { return wvwObjectInfo; }
		set { wvwObjectInfo = value; }
	}

	protected NetManager netManager;
	protected FieldPlayerManager fldPlManager;
	protected EffectManager effManager;

	protected static Vector3 LightDirection;
	protected static readonly string LightObjectName = "main light";
	public SeatNo seatId;

	public FieldPlayer fieldPlayer;

	/// <summary>
	/// 予約されたスキルの情報
	/// </summary>
	public struct ReserveSkillInfo
	{
		// 予約時におけるキャラ座標
		public Vector3 position;
		// 予約時における指定場所
		public Vector3 target;
		// スキルID
		public int skillID;
		// 入力タイプ
		public FieldPlayerController.ActionInputType actionType;
		// 発動内容を調整する情報
		public SkillAdjustStatus? skill_adjust;
		// 指定場所が選択されているか
		public bool tgtPosSelected;
		public Vector3 CameraDirection;

		public ReserveSkillInfo(Vector3 in_position, Vector3 in_target, int in_skillID, FieldPlayerController.ActionInputType in_actionType, SkillAdjustStatus? skill_adjust, bool tgtPosSelected)
		{
			this.position = in_position;
			this.target = in_target;
			this.skillID = in_skillID;
			this.actionType = in_actionType;
			this.skill_adjust = skill_adjust;
			this.tgtPosSelected = tgtPosSelected;
			this.CameraDirection = Vector3.zero;
		}
        
		public ReserveSkillInfo(Vector3 in_position, Vector3 in_target, int in_skillID, FieldPlayerController.ActionInputType in_actionType, SkillAdjustStatus? skill_adjust, bool tgtPosSelected ,Vector3 Direction)
		{
			this.position = in_position;
			this.target = in_target;
			this.skillID = in_skillID;
			this.actionType = in_actionType;
			this.skill_adjust = skill_adjust;
			this.tgtPosSelected = tgtPosSelected;
			this.CameraDirection = Direction;
		}
	}
	/// <summary>
	/// 予約されたスキルの配列を取得します
	/// 引数で指定したスキルを取得した後に
	/// 予約されたスキルの配列から取得したスキルを削除します
	/// </summary>
	/// <param name="in_actionType">取得するスキルのActionInputType</param>
	/// <returns>指定したActionInputTypeの配列</returns>
	private ReserveSkillInfo? GetReserveSkillInfo(ActionInputType in_actionType)
	{
		foreach (ReserveSkillInfo tmp in reserveSkills)
		{
			if (in_actionType == tmp.actionType)
			{
				reserveSkills.Remove(tmp);
				return tmp;
			}
		}

		return null;
	}

	/// <summary>
	/// 予約されたスキル情報を格納する配列
	/// </summary>
	public List<ReserveSkillInfo> reserveSkills = new List<ReserveSkillInfo>();

	/// <summary>
	/// 戦場プレイヤーデータ
	/// </summary>
	WvWData wvwPlayerData;
	public WvWData WvWPlayerData{ get { return wvwPlayerData; } }

	public void SetWvWPlayerData(int rank_id)
	{
		wvwPlayerData = WvWData.Create(
			rank_id,
			(int)this.fieldPlayer.teamType,
			null);
	}

	/// <summary>
	/// 戦場プレイヤーデータ
	/// </summary>
	public class WvWData
	{
		private int rank_id;
		private WvWPrepareWindow.eGroupKind wvwTeamType;

		private WvWData()
		{
		}

		public int RankId { get { return rank_id; } }
		public WvWPrepareWindow.eGroupKind WvWTeamType { get { return wvwTeamType; } }

		public static WvWData Create(int rank_id, int wvwTeamType, WvWData defaultData = null)
		{
			if (Enum.IsDefined(typeof(WvWPrepareWindow.eGroupKind), wvwTeamType))
			{
				return Create(rank_id, (WvWPrepareWindow.eGroupKind)wvwTeamType, defaultData);
			}
			return defaultData;
		}

		public static WvWData Create(int rank_id, WvWPrepareWindow.eGroupKind wvwTeamType, WvWData defaultData = null)
		{
			if (!GlobalResources.instance.wvwRankData.IsExist(rank_id))
			{
				return defaultData;
			}
			return new WvWData(){ rank_id = rank_id, wvwTeamType = wvwTeamType };
		}
	}

	/// <summary>
	/// 自分用OPCコンテナ
	/// </summary>
	public class PlayerConstantData
	{
		/// <summary>
		/// 歩き移動速度
		/// </summary>
		public float walkSpeed = 2f;

		/// <summary>
		/// 走り移動速度
		/// </summary>
		public float runSpeed = 4.9f;
	}
	public PlayerConstantData ConstantData = new PlayerConstantData();

	public bool isMob = false;
	public bool isOPC = false;
	protected bool isObjNPC = false;

	public bool IsMob { get { return isMob; } }
	public bool IsOPC { get { return isOPC; } }
	public bool IsObjNpc { get { return isObjNPC; } }

	private bool b_is_own_pc = false;
	public bool isOwnPC
	{
		get{ return b_is_own_pc; }
		protected set{ b_is_own_pc = value; }
	}
	private bool? isWvWObject = null;
	public bool IsWvWObject
	{
		get
		{
			if(isWvWObject != null)
			{
				return isWvWObject.Value;
			}
			if(this.monster == null
			|| this.fieldPlayer == null
			){
				isWvWObject = false;
			}else{
				isWvWObject =
				(this.fieldPlayer.teamType != GameConstants.TeamType.Empty
					&& GlobalResources.instance.wvwObjectData.IsWvWMobObject(this.monster.monster_no - (int)this.fieldPlayer.teamType))
				  || GlobalResources.instance.wvwObjectData.IsWvWMobObject(this.monster.monster_no);
			}
			return isWvWObject.Value;
		}
	}

	public FixedAvatarType fixedAvatarType{ get; set; }
	public enum FixedAvatarType
	{
		None,    //固定でない
		Player,  //プレイヤー
		Monster, //モンスター
	}
	public bool isFixedAvatarPlayer { get{ return (fixedAvatarType == FixedAvatarType.Player); } }
	public bool isFixedAvatarMonster{ get{ return (fixedAvatarType == FixedAvatarType.Monster); } }

	private static int st_calc_ground = 0;
	private static int max_anim_count = 0;
	private static int? playerLayer = null;

	private bool b_is_last_ground = false;
	/// <summary>
	/// 地面座標計算する。
	/// </summary>
	public bool isCalcGround
	{
		get
		{
			// 呼ばれる度に false と true を交互に返す。
			if(isOwnPC
			|| isJumping
			|| PvController.isEnable
			){
				return true;
			}
			b_is_last_ground = b_is_last_ground?false:true;
			return b_is_last_ground;
		}
		private set
		{
			b_is_last_ground = value;
		}
	}

	public bool isEnableMoveTo{
		get{
			return 	isOwnPC ||
					PvController.isEnable ||
					SceneManager.isDualFloorField ||
					blowedEnable ||
					SceneManager.hasMoveFloor;
		}
	}

	/// <summary>
	/// キャラクター操作コンポーネント
	/// </summary>
	public CharacterController charCtrl;

	/// <summary>
	/// キャラクター動作アニメーションコンポーネント
	/// </summary>
	public Animation charAnim;
	public bool charAnimEnable {
		get{ return (charAnim) ? charAnim.enabled : false; }
		protected set{ if(charAnim) charAnim.enabled = value; }
	}

	/// <summary>
	/// マスターアニメーションコンポーネント
	/// </summary>
	public Animation masterAnim;

	Transform[] allTransforms;

	/// <summary>
	/// マスターボーンのトランスフォーム
	/// </summary>
	public Transform masterBone;

	/// <summary>
	/// 実際の見た目のルートボーンのトランスフォーム
	/// </summary>
	protected Transform viewModelTrans;
	/// <summary>
	/// 実際の見た目のルートボーンのレンダラー
	/// </summary>
	Renderer viewModelRenderer;
	/// <summary>
	/// 影オブジェクト
	/// </summary>
	protected GameObject shadowObj;
	public GameObject ShadowObj{
		get{ return shadowObj; }
	}

	public UnityEngine.AI.NavMeshObstacle navMeshObstacle { get; private set; }

	protected void SetViewModelRenderer(Renderer renderer)
	{
		viewModelRenderer = renderer;
	}

	protected Transform[] all_transform
	{
		set { allTransforms = value; }
	}

	/// <summary>
	/// 右手武器のボーンのトランスフォーム
	/// </summary>
	Transform rightWeaponTrans;
	/// <summary>
	/// 左手武器のボーンのトランスフォーム
	/// </summary>
	Transform leftWeaponTrans;

	public Transform right_weapon_transform { get { return rightWeaponTrans; } }
	public Transform left_weapon_transform { get { return leftWeaponTrans; } }

	/// <summary>
	/// モデルが描画されているか
	/// </summary>
	public bool IsModelRender
	{
		get
		{
			if (viewModelRenderer != null)
			{
				return viewModelRenderer.enabled;
			}
			return false;
		}
	}

    public OverheadPanel.OverheadPanelFPC overheadPanel;                      // オーバーヘッドのパネル情報

	private GameObject objectCollision;

	LowerBodyEffectController lowerBodyEffect;

	/// <summary>
	/// 状態異常管理クラス
	/// </summary>
	protected Condition.FieldPlayerConditionManager m_condition_manager;

	public float aliveTime = 30f;
	protected float deadAnimTime = 5f;
	private float fadeOutTime = 1f;

	/// <summary>
	/// 不完全バフ計算情報構造体
	/// </summary>
	public struct IncompleteBufInfo
	{
		public float	speed_restTime;
		public float	speed_val;
		public float	attackSpeed_restTime;
		public float	attackSpeed_val;
		public float	coolSpeed_restTime;
		public float	coolSpeed_val;
		public float	castSpeed_restTime;
		public float	castSpeed_val;
		public float	chargeSpeed_restTime;
		public float	chargeSpeed_val;
		public float	rangeRate_restTime;
		public float	rangeRate_val;
		public float	collisionRate_restTime;
		public float	collisionRate_val;
		public float	weaponRate_restTime;
		public float	weaponRate_val;
		public float	armorRate_restTime;
		public float	armorRate_val;
		public float	hide_restTime;
		public float	hide_walkRate;
		public float	scale_restTime;
		public float	scale_val;
	}
	private IncompleteBufInfo buf;

	/// <summary>
	/// 不完全パッシブスキル計算情報
	/// </summary>
	public struct IncompletePassibInfo
	{
		public float chargeSpeed;
		public float moveSpeed;
	}
	private IncompletePassibInfo passib;

	/// <summary>
	/// サーバー送信ステータス一時格納用
	/// </summary>
	public struct IncompleteStatusInfo
	{
		public bool?	hidding;
		public float?	attackSpeed;
		public float?	coolSpeed;
		public float?	castSpeed;
		public float?	chargeSpeed;
		public float?	rangeRate;
		public float?	collisionRate;
		public float?   moveSpeed;
		public float?	avatarScale;
	} 
	private IncompleteStatusInfo serverStatus; 

	/// <summary>
	/// ステータス情報構造体
	/// </summary>
	public struct StatusInfo
	{
		public bool  hidding;
		public float attackSpeed;
		public float coolSpeed;
		public float castSpeed;
		public float chargeSpeed;
		public float rangeRate;
		public float collisionRate;
		public float moveSpeed;
		public float rolling_coolTimeAdd;
		public float rolling_invincibleTimeAdd;
		public bool superarmor_enable;
		public int sp_costAdd;
		public float sp_costAdd_rate;
		public float avatar_scaleAdd;
		public float vip_chara_scale_add;
	}
	private StatusInfo finalStatus;

	public float Buf_speed_val
	{
		get
		{
			return buf.speed_val;
		}
	}

	public void InitBufInfo()
	{
		buf = default(IncompleteBufInfo);
	}
	public void SetBuf_HideRestTimeWalkRate(float _time_sec, float _speed){
		this.SetHideTime(_speed, _time_sec);
	}
	private void set_buf_chargeSpeed_time(float _t)
	{
		buf.chargeSpeed_restTime = _t;
	}
	private void set_buf_hide_time(float _t)
	{
		buf.hide_restTime = _t;
	}
	private void set_buf_rangeRate_time(float _t)
	{
		buf.rangeRate_restTime = _t;
	}
	private void set_buf_collisionRate_time(float _t)
	{
		buf.collisionRate_restTime = _t;
	}
	private void set_buf_weaponRate_time(float _t)
	{
		buf.weaponRate_restTime = _t;
	}
	private void set_buf_armorRate_time(float _t)
	{
		buf.armorRate_restTime = _t;
	}


	public void CopyBufInfo(out IncompleteBufInfo _bufInfo)
	{
		_bufInfo.speed_restTime = buf.speed_restTime;
		_bufInfo.speed_val = buf.speed_val;
		_bufInfo.attackSpeed_restTime = buf.attackSpeed_restTime;
		_bufInfo.attackSpeed_val = buf.attackSpeed_val;
		_bufInfo.coolSpeed_restTime = buf.coolSpeed_restTime;
		_bufInfo.coolSpeed_val = buf.coolSpeed_val;
		_bufInfo.castSpeed_restTime = buf.castSpeed_restTime;
		_bufInfo.castSpeed_val = buf.castSpeed_val;
		_bufInfo.chargeSpeed_restTime = buf.chargeSpeed_restTime;
		_bufInfo.chargeSpeed_val = buf.chargeSpeed_val;
		_bufInfo.rangeRate_restTime = buf.rangeRate_restTime;
		_bufInfo.rangeRate_val = buf.rangeRate_val;
		_bufInfo.collisionRate_restTime = buf.collisionRate_restTime;
		_bufInfo.collisionRate_val = buf.collisionRate_val;
		_bufInfo.weaponRate_restTime = buf.weaponRate_restTime;
		_bufInfo.weaponRate_val = buf.weaponRate_val;
		_bufInfo.armorRate_restTime = buf.armorRate_restTime;
		_bufInfo.armorRate_val = buf.armorRate_val;
		_bufInfo.hide_restTime = buf.hide_restTime;
		_bufInfo.hide_walkRate = buf.hide_walkRate;
		_bufInfo.scale_restTime = buf.scale_restTime;
		_bufInfo.scale_val = buf.scale_val;
	}
	public void SetPassib_moveSpeed(float _v){
		this.passib.moveSpeed = _v;
	}
	public void SetPassib_chargeSpeed(float _v){
		this.passib.chargeSpeed = _v;
	}
	public void CopyPassibInfo(out IncompletePassibInfo _pi){
		_pi.moveSpeed = this.passib.moveSpeed;
		_pi.chargeSpeed = this.passib.chargeSpeed;
	}
	public void InitPassibInfo(){
		this.passib = default(IncompletePassibInfo);
	}

	public void InitServerStatus(){
		this.serverStatus = default(IncompleteStatusInfo);
	}
	public void CopyServerStatus(out IncompleteStatusInfo _si){
		_si.hidding = this.serverStatus.hidding;
		_si.attackSpeed = this.serverStatus.attackSpeed;
		_si.coolSpeed = this.serverStatus.coolSpeed;
		_si.castSpeed = this.serverStatus.castSpeed;
		_si.chargeSpeed = this.serverStatus.chargeSpeed;
		_si.rangeRate = this.serverStatus.rangeRate;
		_si.collisionRate = this.serverStatus.collisionRate;
		_si.moveSpeed = this.serverStatus.moveSpeed;
		_si.avatarScale = this.serverStatus.avatarScale;
	}
	public void SetServerStatus_hidding(bool _b){
		this.serverStatus.hidding = _b;
	}
	public virtual void SetServerStatus_attackSpeed(float _v){
		this.serverStatus.attackSpeed = _v;
	}
	public virtual void SetServerStatus_coolSpeed(float _v){
		this.serverStatus.coolSpeed = _v;
	}
	public virtual void SetServerStatus_castSpeed(float _v){
		this.serverStatus.castSpeed = _v;
	}
	public virtual void SetServerStatus_chargeSpeed(float _v){
		this.serverStatus.chargeSpeed = _v;
	}
	public virtual void SetServerStatus_rangeRate(float _v){
		this.serverStatus.rangeRate = _v;
	}
	public virtual void SetServerStatus_collisionRate(float _v){
		this.serverStatus.collisionRate = _v;
	}
	public virtual void SetServerStatus_moveSpeed(float _v){
		this.serverStatus.moveSpeed = _v;
	}
	public virtual void SetServerStatus_avatarScale(float _v){
		this.serverStatus.avatarScale = _v;
	}

	public void InitFinalStatus()
	{
		finalStatus = default(StatusInfo);
	}
	public float finalStatusMoveSpeed{ get{ return finalStatus.moveSpeed; } }
	public void SetFinalStatus_SuperArmorEnable(bool _b)
	{
		finalStatus.superarmor_enable = _b;
	}
	public void SetFinalStatus_SpCostAdd(int _ca)
	{
		finalStatus.sp_costAdd = _ca;
	}
	public void SetFinalStatus_SpCostAddRate(float _car)
	{
		finalStatus.sp_costAdd_rate = _car;
	}
	public void SetFinalStatus_RollingInvincibleTimeAdd(float _rta)
	{
		finalStatus.rolling_invincibleTimeAdd = _rta;
	}
	public void SetFinalStatus_RollingCoolTimeAdd(float _rcta)
	{
		finalStatus.rolling_coolTimeAdd = _rcta;
	}
	public void SetFinalStatus_AvatarScaleAdd(float _rcta)
	{
		finalStatus.avatar_scaleAdd = _rcta;
	}
	public void SetFinalStatus_vipCharaScaleAdd(float _rcta)
	{
		finalStatus.vip_chara_scale_add = _rcta;
	}
	private void set_finalStatus_attackSpeed(float _as)
	{
		finalStatus.attackSpeed = _as;
	}
	private void set_finalStatus_castSpeed(float _cts)
	{
		finalStatus.castSpeed = _cts;
	}
	private void set_finalStatus_chargeSpeed(float _cgs)
	{
		finalStatus.chargeSpeed = _cgs;
	}
	private void set_finalStatus_collisionRate(float _clr)
	{
		finalStatus.collisionRate = _clr;
	}

	private void set_finalStatus_coolSpeed(float _cos)
	{
		finalStatus.coolSpeed = _cos;
	}
	private void set_finalStatus_hidding(bool _hid)
	{
		finalStatus.hidding = _hid;
	}
	private void set_finalStatus_rangeRate(float _rar)
	{
		finalStatus.rangeRate = _rar;
	}
	private void set_finalStatus_moveSpeed(float _mvs)
	{
		finalStatus.moveSpeed = _mvs;
	}

	public void CopyFinalStatus(out StatusInfo _finalStatus)
	{
		_finalStatus.hidding = finalStatus.hidding;
		_finalStatus.attackSpeed = finalStatus.attackSpeed;
		_finalStatus.coolSpeed = finalStatus.coolSpeed;
		_finalStatus.castSpeed = finalStatus.castSpeed;
		_finalStatus.chargeSpeed = finalStatus.chargeSpeed;
		_finalStatus.rangeRate = finalStatus.rangeRate;
		_finalStatus.collisionRate = finalStatus.collisionRate;
		_finalStatus.moveSpeed = finalStatus.moveSpeed;
		_finalStatus.rolling_coolTimeAdd = finalStatus.rolling_coolTimeAdd;
		_finalStatus.rolling_invincibleTimeAdd = finalStatus.rolling_invincibleTimeAdd;
		_finalStatus.superarmor_enable = finalStatus.superarmor_enable;
		_finalStatus.sp_costAdd = finalStatus.sp_costAdd;
		_finalStatus.sp_costAdd_rate = finalStatus.sp_costAdd_rate;
		_finalStatus.avatar_scaleAdd = finalStatus.avatar_scaleAdd;
		_finalStatus.vip_chara_scale_add = finalStatus.vip_chara_scale_add;
	}

	[HideInInspector]
	public float attackSpeed { get { return 1f + finalStatus.attackSpeed; } }

	[HideInInspector]
	public float coolSpeed { get { return 1f + finalStatus.coolSpeed; } }

	[HideInInspector]
	public float castSpeed { get { return 1f + finalStatus.castSpeed; } }

	[HideInInspector]
	public float chargeSpeed { get { return 1f + finalStatus.chargeSpeed; } }

	[HideInInspector]
	public float rangeRate { get { return 1f + finalStatus.rangeRate; } }

	[HideInInspector]
	public float collisionRate { get { return 1f + finalStatus.collisionRate; } }

	public bool isHiding { get { return finalStatus.hidding; } }


	private bool isPartyMember = false;
	private bool isPartyMemberPrevFrame = false;
	public bool IsPartyMember { get { return isPartyMember; } }

	/// <summary>
	/// スキルコントローラーに対して攻撃速度・詠唱速度・移動速度の処理を委譲する。
	/// </summary>
	/// <param name="_atkSpeed">ATK speed.</param>
	/// <param name="_castSpeed">Cast speed.</param>
	/// <param name="_momvSpeed">Momv speed.</param>
	public void SkillControllerParamAT(Action<float> _atkSpeed, Action<float> _castSpeed, Action<float> _momvSpeed){
		this.skillContoroler.ParamAT(_atkSpeed, _castSpeed, _momvSpeed);
	}

	/// <summary>
	/// 死亡しているかどうか
	/// </summary>
	public bool IsDead { get { return isDead; } }

	/// <summary>
	/// 走る速度(Runボタンで走れる)
	/// </summary>
	private float _runSpeed = 4.5f;
	public float runSpeed
	{
		get
		{
			return this._runSpeed;
		}
		private set
		{
			this._runSpeed = value;
		}
	}
	public void SetRunSpeed(float _v)
	{
		this.runSpeed = _v;
	}

	public float autoApproachSpeed
	{
		get
		{
			return 12f;
		}
	}

	/// <summary>
	/// 重力
	/// </summary>
	public float gravity = 21f;
	/// <summary>
	/// ジャンプ速度
	/// </summary>
	public readonly float jumpSpeed = 9.5f;

	/// <summary>
	/// ローリングの移動速度
	/// </summary>
	public readonly float stepSpeed = 6.5f;

	/// <summary>
	/// ローリングのジャンプ速度
	/// </summary>
	public readonly float stepJumpSpeed = 0.02f;

	/// <summary>
	/// ローリングの継続時間
	/// </summary>
	public readonly float stepTime = 0.58f;
	/// <summary>
	/// ローリングクールタイム
	/// </summary>
	public readonly float stepCoolTimeBase = 1f;

	/// <summary>
	/// ノックバックの最大速度
	/// </summary>
	public float blowedMaxVelocitySpeed = 15f;

	/// <summary>
	/// ノックバック減速度
	/// </summary>
	float blowedBreakAccel;
	/// <summary>
	/// ノックバック減速開始時間
	/// </summary>
	private float blowedBreakTime = 0.5f;
	/// <summary>
	/// ノックバック減速開始距離
	/// </summary>
	private float blowedBreakDist = 2f;

	/// <summary>
	/// 移動方向
	/// </summary>
	public Vector3 moveDirection;
	/// <summary>
	/// 地形との判定時に計算に含める閾値
	/// </summary>
	protected float groundNearThreshold = 0.2f;
	/// <summary>
	/// 強制移動
	/// </summary>
	private Vector3 forceVelocity;
	/// <summary>
	/// 移動が妨げられている時間
	/// </summary>
	public float moveCancelTime;

	/// <summary>
	/// 地形との判定の結果(到着地点との誤差が0.2以内ならtrue)
	/// </summary>
	protected bool isGroundedNear;
	/// <summary>
	/// isGroundedNearの判定を強制するフラグ
	/// </summary>
	private bool forceGround;

	/// <summary>
	/// 地面座標
	/// </summary>
	private Vector3 groundPos;

	protected void setGroundPos(ref Vector3 _ground_pos)
	{
		groundPos = _ground_pos;
	}
	protected void setGroundPosY(float _y)
	{
		groundPos.y = _y;
	}
	protected void getGroundPos(out Vector3 _gndPos)
	{
		_gndPos = groundPos;
	}
	public float groundPosY { get { return groundPos.y; } }

	/// <summary>
	/// 移動床
	/// </summary>
	protected MoveFloor moveFloor { get; set; }

	/// <summary>
	/// EndSkill時の急降下防止の為Y座標固定のフラグ
	/// </summary>
	protected bool isFullStopGravity;
	/// <summary>
	/// ジャンプ回数 (0:地上)
	/// </summary>
	public int jumpCount;

	/// <summary>
	/// 搭乗中フラグ
	/// </summary>
	protected bool jol;
	public bool IsBoarding
	{
		get { return jol; }
		set { jol = value; }
	}

	/// <summary>
	/// 移動予約座標
	/// </summary>
	private Vector3 moveToPos;
	/// <summary>
	/// 移動後の角度
	/// </summary>
	protected Vector3 moveEndRot;
	/// <summary>
	/// 予約座標移動路にて移動完了判定
	/// </summary>
	private bool moveToPosFinished = true;

	/// <summary>
	/// 座標移動用矯正判定
	/// </summary>
	public float landingWaitTime = 0.2f;
	[SerializeField]
	private float jumpRevisionBorderTime = 0.1f;
	[SerializeField]
	private float jumpRevisionValue = -5f;
	private const float	MOVE_CON_INTERVAL_TIME = 1.0f;

	/// <summary>
	/// ジャンプ開始座標
	/// </summary>
	private Vector3 jumpFromPos;
	private float jumpDirectionX;
	private float jumpDirectionZ;
	/// <summary>
	/// ローリング開始座標
	/// </summary>
	private Vector3 rollingFromPos;
	private Vector3 rollingRotation;

	private Vector3 adjustMoveTargetPos;
	private Vector3 adjustMoveStartPos;

	private int emotionID;

	private int m_emotion_effect_random_value = 0;
	protected int emotion_effect_random_value
	{
		get { return m_emotion_effect_random_value; }
		set { m_emotion_effect_random_value = value; }
	}

	// ジャンプアニメ時間
	protected float jumpUpAnimTime = 0f;

	/// <summary>
	/// ジャンプ開始時間
	/// </summary>
	protected float jumpStartTime = 0f;
	/// <summary>
	/// ジャンプ開始高さ
	/// </summary>
	protected float jumpStartHeight = 0f;
	/// <summary>
	/// 着地開始時間
	/// </summary>
	protected float landingStartTime = 0f;
	/// <summary>
	/// 着地待機中
	/// </summary>
	protected bool isLandingWaiting = false;

	/// <summary>
	/// ジャンプで上がっているか
	/// </summary>
	private bool isJumpRise = false;
	/// <summary>
	/// ジャンプ上昇最大フレーム
	/// </summary>
	private bool onJumpRiseMaxFrame = false;
	private Vector3 oldPosision;
	private bool jumpRevisionFlag;
	private float jumpRevisionMatchTime;

	/// <summary>
	/// 当たり判定管理クラス
	/// </summary>
	public AttackCollisionManager attackCollisionManager;

	public float colisionRadius = 0.5f;
	public float colisionHeight = 1f;

	/// <summary>
	/// 受けダメージ時の当たり判定(全身を包むような大きな球) XZは半径, Yは高さの半分
	/// </summary>
	public float hitRadius = 0.8f;
	public float hitHeight = 1f;

	/// <summary>
	/// モブが攻撃を受ける時の当たり判定
	/// </summary>
	protected Cylinder[] damage_area_dataS = new Cylinder[]{ new Cylinder(Vector3.zero, 0f, 0f, 0) };
	private bool damage_area_updated = true;

	public int stHpRate = 100;

	/// <summary>
	/// 旋回アニメーションを持つか
	/// </summary>
	bool hasTurnAnim = false;
	const string ANIM_NAME_TURN_L = "turn_l";
	const string ANIM_NAME_TURN_R = "turn_r";

	GameObject[] debugWorkHitTgtObj;

	/// <summary>
	/// Shakeパラメーター
	/// </summary>
	float shakeVerticalAmp;
	float shakeHorizontalAmp;
	float shakeEndTime;
	float shakeVerticalDir;
	float shakeHorizontalDir;
	float shakeVerticalVal;
	float shakeHorizontalVal;
	bool isShaking = false;
	bool enableFrameEndPos = false;
	Vector3 frameEndPos;

	/// <summary>
	/// モンスターデータクラス
	/// </summary>
	public Monster monster;

	/// <summary>
	/// モンスターオブジェクト
	/// </summary>
	public GameObject mobObject;

	private bool ignore_range_disp;

	/// <summary>
	/// 範囲表示を無視するならtrue
	/// </summary>
	public bool IgnoreRangeDisp
	{
		set{ this.ignore_range_disp = value; }
		get{ return this.ignore_range_disp; }
	}

	/// <summary>
	/// 被ダメージ判定 複数の半径、高さと、それに伴う座標
	/// </summary>
	public Cylinder[] damage_areaS{
		get{
			if(this.damage_area_updated){
				this.damage_area_updated = false;
				if(this.IsMob){
					for(int i = 0; i < damage_area_dataS.Length; i++){
						var damage_area			= this.monster.damage_area[i];
						if(damage_area == null || damage_area.damage_radius == 0.0f){
							continue;
						}

						var bone = this.getBone(damage_area.bone_name);
						if(bone == null){
							this.damage_area_dataS[i] = new Cylinder( this.transform.position, this.hitRadius, this.hitHeight, i );
						}else{
							var quat		= new Matrix4x4();
							quat.SetTRS(Vector3.zero, bone.rotation, new Vector3(1.0f, 1.0f, 1.0f));
							var relPos		= new Vector3(damage_area.position_x, damage_area.position_y, damage_area.position_z);
							var pos			= bone.position + quat.MultiplyVector(relPos);

							float radius	= damage_area.damage_radius;
							this.damage_area_dataS[i]	= new Cylinder( pos, radius, radius, i );
						}
					}
				}else{
					// プレイヤはbone指定がない
					var pos = this.transform.position;
					pos.y += 1.1f;
					this.damage_area_dataS[0] = new Cylinder(
						pos,
						this.hitRadius,
						this.hitHeight,
						0
					);
				}
			}
			return this.damage_area_dataS;
		}
	}

	/// <summary>
	/// アバター画像データ
	/// </summary>
	protected AvatarDisplay ava;
	public AvatarDisplay GetAvatar
	{
		get { return this.ava; }
	}

	/// <summary>
	/// 自分用アバターオブジェクト
	/// </summary>
	GameObject m_avatar;
	public GameObject avatar{
		protected get{ return this.m_avatar; }
		set{ this.m_avatar = value; }
	}

	public int? stBaseLevel;

	/// <summary>
	/// アバターの性別(-1 => 無し)
	/// </summary>
	int? tempAvatarSexNo
	{
		get;
		set;
	}

	/// <summary>
	/// 装備武器カテゴリ
	/// </summary>
	internal byte equip_weapon_category = 255;
	internal byte left_weapon_type = 0;
	internal byte dual_weapon_type = 0;

	protected internal byte rightAvatarWeaponType=0;
	protected internal byte leftAvatarWeaponType=0;
	protected internal byte dualAvatarWeaponType=0;

	/// <summary>
	/// 職業レベル番号
	/// </summary>
	public int jobLevel;	

	/// <summary>
	/// 職業番号
	/// </summary>
	public int jobNo;
	
	/// <summary>
	/// 管理者の表示を変更するために使用
	/// </summary>
	int eventstaff_type = 0;

	/// <summary>
	/// 外見用の汎用数字
	/// </summary>
	int generalValue = 0;

	public int EventstaffType { get { return eventstaff_type; } set { eventstaff_type = value;} }

	/// <summary>
	/// モブビジュアライズ用汎用数値格納
	/// </summary>
	public int GeneralValue { get { return generalValue; } set { generalValue = value;} }

	/// <summary>
	/// アバターの拡大度
	/// </summary>
	public float ScaleAdd {
		get{
			return  this.finalStatus.avatar_scaleAdd
				  + this.finalStatus.vip_chara_scale_add
				  ;
		}
		set{
			if(this.m_avatar == null){
				return;
			}
			var _adj_sca_val = Mathf.Clamp(value, ScaleAddLowerLimit, ScaleAddUpperLimit);
			this.SetFinalStatus_AvatarScaleAdd(_adj_sca_val);

			var _adj_scale = 1f
						   + this.finalStatus.avatar_scaleAdd
						   + this.finalStatus.vip_chara_scale_add
						   ;
			this.m_avatar.transform.localScale = new Vector3(_adj_scale, _adj_scale, _adj_scale);
		}
	}
	private static float? scaleAddUpperLimit;
	private static float ScaleAddUpperLimit{
		get{
			if(FieldPlayerController.scaleAddUpperLimit == null){
				var temp		= GlobalResources.instance.constData.Find("AvatarScaleUpperLimit");
				FieldPlayerController.scaleAddUpperLimit  = (temp == null) ? 0f : float.Parse( temp.value[0], CultureInfo.InvariantCulture ) / 100f;
			}
			return FieldPlayerController.scaleAddUpperLimit.Value;
		}
	}

	private static float? scaleAddLowerLimit;
	private static float ScaleAddLowerLimit{
		get{
			if(FieldPlayerController.scaleAddLowerLimit == null){
				var temp		= GlobalResources.instance.constData.Find("AvatarScaleLowerLimit");
				FieldPlayerController.scaleAddLowerLimit  = (temp == null) ? 0f : float.Parse( temp.value[0], CultureInfo.InvariantCulture ) / 100f;
			}
			return FieldPlayerController.scaleAddLowerLimit.Value;
		}
	}

	int reincarnationCount = 0;
	/// <summary>
	/// 輪廻転生回数
	/// </summary>
	public virtual int ReincarnationCount
	{
		get
		{
			return reincarnationCount;
		}
		set
		{
			reincarnationCount = value;
		}
	}


	public bool isInHpBarViewDist { get; private set; }
	private float hpBarShowEndTime { get; set; }
	public bool isInBarShowTime { get { return hpBarShowEndTime > Time.unscaledTime; } }
	public void SetHpBarShowStartTime()
	{
		hpBarShowEndTime = Time.unscaledTime + 5f;
	}

	public virtual void IsInHpBarViewDist(bool isIn)
	{
		this.isInHpBarViewDist = isIn;
	}

	/// <summary>
	/// パネル更新
	/// 引数に従った更新
	/// </summary>
	/// <param name="nameUpdate"></param>
	/// <param name="iconUpdate"></param>
	public void LifeBarUpdate(bool nameUpdate, bool iconUpdate)
	{
		if (nameUpdate)
		{
			overheadPanel.InitLifebar();
		}
		if (iconUpdate)
		{
			overheadPanel.InitIcon();
		}
		if (!nameUpdate && !iconUpdate)
		{
			overheadPanel.UpdateDisplay();
		}
	}


	/// <summary>
	/// ギルド名
	/// </summary>
	public string guildName = string.Empty;
	public Coroutine GuildInfoUpdate()
	{
		return StartCoroutine(UpdateGuildInfo());
	}

	/// <summary>
	/// ギルド情報更新
	/// </summary>
	/// <returns>The guild info.</returns>
	protected virtual IEnumerator UpdateGuildInfo(){
		yield return CommonApi.GetCharacterProfileStart((prof)=>{
			if(this.fieldPlayer == null){
				return;
			}
			this.guildName	= prof.guild_name;

			this.fieldPlayer.guildNo = prof.guild_no;
			this.fieldPlayer.alliNo = prof.alli_no;
		}, this.fieldPlayer.playerNo);

		this.LifeBarUpdate(true, true);
		this.UpdateGraphicsQualityByOptionSetting();
	}


	//状態異常時にキャラクターの動作を制限
	public bool IsCondtion()
	{
		return m_condition_manager.IsAnyCondition();
	}
	//アクションごとの制限フラグ確認
	public bool IsRestrictActionCondition(Condition.ConditionRestrictType type)
	{
		return m_condition_manager.IsRestrictAction(type);
	}


	public bool IsRestrictSkill(int skillItemNo)
	{
		return m_condition_manager.IsRestrictSkill(skillItemNo);
	}

	/// <summary>
	/// スキル消費計算
	/// </summary>
	/// <returns>スキル消費値</returns>
	/// <param name="_sp">スキル消費値計算前</param>
	public int CalcSkillCost(int _sp){
		if(_sp > 0)
		{
			_sp += (int)(_sp * this.finalStatus.sp_costAdd_rate) + this.finalStatus.sp_costAdd;
			_sp = Mathf.Clamp(_sp, 1, _sp);
		}
		return _sp;
	}

	/// <summary>
	/// 属性判定のために必要な情報
	/// </summary>
	public byte AttackElementNo
	{
		get
		{
			if(isOwnPC){
				PlayerController pc = this as PlayerController;
				if(pc != null){
					return pc.playerStatus.atkElementNo;
				}
			}else if(IsOPC){
				return 0;
			}else if (IsMob && this.monster != null) {
				return System.Convert.ToByte(this.monster.atk_element_no);
			}
			return 0;
		}
	}

	/// <summary>
	/// 能力タイプ
	/// </summary>
	public virtual byte featureType
	{
		get {
			PlayerController pc = this as PlayerController;
			if(pc){
				return pc.playerStatus.featureNo;
			}
			return 0;
		}
	}

	/// <summary>
	/// ジャンプ状態を取得します。
	/// </summary>
	public SkillInstance.ActionState actionState{
		get{ return this.isJumping ? SkillInstance.ActionState.JUMPING : SkillInstance.ActionState.NORMAL; }
	}

	/// <summary>
	/// エモーション中エフェクト
	/// </summary>
	protected virtual EffectController m_emotion_effect { get; set; }

	/// <summary>
	/// ジャンプ中かどうか
	/// </summary>
	public bool isJumping
	{
		get { return this.jumpCount > 0; }
	}

	/// <summary>
	/// 重力停止中かどうか
	/// </summary>
	public bool FullStopGravity
	{
		get
		{
			return isFullStopGravity;
		}
		set
		{
			isFullStopGravity = value;
		}
	}

	/// <summary>
	/// 防御力アップ(SuperArmor系)中かどうか
	/// </summary>
	public bool IsSuperArmor
	{
		get { return this.finalStatus.superarmor_enable; }
	}

	/// <summary>
	/// ローリング中かどうか
	/// </summary>
	public bool IsStepping
	{
		get { return this.isStepping; }
	}

	/// <summary>
	/// 武器をしまっているかどうか
	/// </summary>
	public bool IsSheathe()
	{
		return this.isSheathe;
	}

	/// <summary>
	/// エモーション中か確認
	/// </summary>
	/// <returns></returns>
	public bool getIsEmotioning()
	{
		return this.isEmotioning;
	}

	/// <summary>
	/// アクション中かどうか確認
	/// </summary>
	/// <returns>true:アクション中, false:アクション中ではない</returns>
	public bool isAnyAction()
	{
		return skillContoroler.isAttacking() || isStepping || isLandingWaiting || isUsingItem || isEmotioning;
	}

	/// <summary>
	/// アクション中かどうか確認(エモーションを除く)
	/// </summary>
	/// <returns>true:アクション中, false:アクション中ではない</returns>
	public bool isAnyActionNotEmotion()
	{
		return skillContoroler.isAttacking() || isStepping || isLandingWaiting || isUsingItem;
	}

	/// <summary>
	/// 無敵の残り時間
	/// </summary>
	private float invincible_resttime = 0f;
	public bool invincible { get { return this.invincible_resttime != 0f; } }

	/// <summary>
	/// 無敵の開始
	/// </summary>
	/// <param name="x">持続秒数</param>
	public void StartInvincible(float x)
	{
		this.invincible_resttime = x;
	}

	/// <summary>
	/// ノックバック中かどうか
	/// </summary>
	public bool blowedEnable { get { return 0f < blowedRestTime; } }

	/// <summary>
	/// ノックバック残り時間
	/// </summary>
	private float blowedRestTime = 0f;

	/// <summary>
	/// ノックバック時の初速
	/// </summary>
	private Vector3 blowedVel;

	public void StartBlowed(Vector3 dir, float dist)
	{
		if(this.isJumping){
			dir.y = 0f;
		}
		var accDist = Math.Min(dist, blowedBreakDist);
		var nonAccDist = dist - accDist;

		// 等速直線運動の時間
		var nonAccTime = nonAccDist / blowedMaxVelocitySpeed;

		// 減速区間の時間
		// 加速度 * accTime^2 / 2 = accDist より
		// accTime = sqrt(2 * accDist / 加速度)
		blowedRestTime = nonAccTime + (float)Math.Sqrt(2*accDist/blowedBreakAccel);
		blowedVel = dir * blowedMaxVelocitySpeed;
	}

	/// <summary>
	/// 最後に再生したヒットエフェクトのオブジェクト
	/// </summary>
	protected GameObject playingHitEffObj;
	public GameObject PlayingHitEffObj { get{ return playingHitEffObj; } set { playingHitEffObj = value; } }

	/// <summary>
	/// 受ダメージモーションの残り時間
	/// </summary>
	private float hitMotionRestTime = 0;

	/// <summary>
	/// ダメージ, ヒール受け時の処理
	/// </summary>
	public virtual void StartHitMotion()
	{
		if (!isAnyActionNotEmotion() && !this.isDead)
		{
			// モブでアニメーションしない場合は再生しない
			if( this.isMob && this.monster != null && this.monster.hit_motion_enabled == 0){ return; }
			if (!this.IsSuperArmor)
			{
				if (isEmotioning)
				{
					this.EmotionInit();
				}

				// 納刀状態を解除
				this.SheatheCancel();

				//被ダメージ時のモーション再生
				var ele = this.GetSysMotion(FieldPlayerController.ActionAnimationType.Damage);
				var clip = this.charAnim.GetClip(ele != null ? ele.motion_name : null);
				if (clip != null)
				{
					this.hitMotionRestTime = clip.length;
					this.InitWeaponTrans();
					AnimPlayWrapper(ele);
				}
			}
		}
	}

	/// <summary>
	/// ヒットエフェクト開始時間
	/// </summary>
	public const float HitEffectStartTime = 0.15f;
	/// <summary>
	/// ヒットエフェクト表示時間
	/// </summary>
	public const float HitEffectDispTime = 0.01f;
	/// <summary>
	/// ヒットエフェクト終了時間
	/// </summary>
	public const float HitEffectEndTime = 0.15f;

	/// <summary>
	/// ダメージを受けた時の呼び出し
	/// </summary>
	public void DamageHitEffect()
	{
		// 画質設定.ダメージエフェクト表示
		if(SceneManager.inst.graphicConfig.dispDamageEffect)
		{
			if(!this.IsHitEffectAnim) {
				StartCoroutine(StartHitEffect());
			}
		}
	}

	/// <summary>
	/// ヒットエフェクトアニメーション中かどうか
	/// </summary>
	public bool IsHitEffectAnim{ get; set; }
	public static readonly Color HitEffectColor	= new Color( 1.0f, 0.235f, 0.235f, 1.0f );
	private IEnumerator StartHitEffect()
	{
		if( !viewModelRenderer){ yield break; }

		this.IsHitEffectAnim			= true;

		var start_time					= HitEffectStartTime;
		var disp_time					= HitEffectDispTime;
		var end_time					= HitEffectEndTime;

		this.HitEffectCurrentTime = start_time;
		var tmpColor				= Color.white;
		// to red
		while(true) {
			HitEffectCurrentTime -= Time.deltaTime;
			if(HitEffectCurrentTime < 0) {
				HitEffectCurrentTime = 0;
			}
			tmpColor = Color.Lerp(HitEffectColor, AvabelShaders.defaultDamageEffectColor, HitEffectCurrentTime/start_time);
			SetDamageEffectColor(ref tmpColor);
			if(HitEffectCurrentTime <= 0) {
				break;
			}

			yield return null;
		}

		// hold red
		yield return new WaitForSeconds(disp_time);

		this.HitEffectCurrentTime = end_time;
		// to white
		while(true) {
			HitEffectCurrentTime -= Time.deltaTime;
			if(HitEffectCurrentTime < 0) {
				HitEffectCurrentTime = 0;
			}
			tmpColor = Color.Lerp(AvabelShaders.defaultDamageEffectColor, HitEffectColor, HitEffectCurrentTime/end_time);
			SetDamageEffectColor(ref tmpColor);
			if(HitEffectCurrentTime <= 0) {
				break;
			}

			yield return null;
		}

		this.IsHitEffectAnim = false;
	}

	/// <summary>
	/// 赤くする処理
	/// </summary>
	/// <returns>The color.</returns>
	protected void SetDamageEffectColor(ref Color col)
	{
		if(!this.viewModelRenderer){
			return;
		}
		if( this.viewModelRenderer.materials == null ){
			return;
		}
		for (int i = 0; i < this.viewModelRenderer.materials.Length; i++)
		{
			this.viewModelRenderer.materials[i].SetColor(AvabelShaders.damageEffectColorId, col);
		}
	}

	/// <summary>
	/// ペットコントローラー
	/// </summary>
	private PetController m_PetCtrl = null;
	public PetController PetCtrl
	{
		get { return this.m_PetCtrl; }
		protected set { this.m_PetCtrl = value; }
	}

	/// <summary>
	/// 連れているペットのNo
	/// </summary>
	private int m_TakePetNo = 0;
	public int TakePetNo
	{
		get { return this.m_TakePetNo; }
		set
		{
			this.m_TakePetNo = value;
			this.UpdatePetInfo(value != 0 ? GlobalResources.instance.petsData.find( value ) : null);
		}
	}

	public void UpdatePetInfo()
	{
		this.UpdatePetInfo(this.TakePetNo != 0 ? GlobalResources.instance.petsData.find(this.TakePetNo) : null);
	}
	private void UpdatePetInfo(PetsElement element)
	{
		var quality = SceneManager.inst.graphicConfig.GetPetQuality(this);

		// 連れているペットのNoが無いか
		// ペットモデルの非表示品質設定なら破棄する
		if(quality == Config.GraphicConfig.QualityType.None
		|| element == null
		){
			if(this.PetCtrl){
				this.PetCtrl.Delete();
			}
			return;
		}

		if(this.PetCtrl){
			// そのペットのNoで品質が違うか
			if(this.PetCtrl.ModelQuality != quality
			|| element != this.PetCtrl.Element
			){
				this.PetCtrl.Init(this, element, quality);
			}
		}else{
			this.PetCtrl = PetController.Create(this, element, quality);
		}
	}


	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Init()
	{
		//----------------------------------
		// 自分の影を生成
		if(this.shadowObj == null)
		{
			if(!this.isObjNPC){
				this.shadowObj = EffectManager.SetShadowObject(this.gameObject);
			}
		}
	}


	/// <summary>
	/// 自分の影種別を変更
	/// </summary>
	/// <returns>The shadow object.</returns>
	public void ChangeShadowObject()
	{
		if(this.shadowObj != null){
			Destroy(this.shadowObj);
		}
		this.shadowObj = EffectManager.SetShadowObject(this.gameObject);
	}

	public virtual void SetWalkBaseSpeed(float value)
	{
		this.ConstantData.walkSpeed = value;
	}
	public virtual void SetRunBaseSpeed(float value)
	{
		this.ConstantData.runSpeed = value;
	}

	protected GlobalResources gr = GlobalResources.instance;
	
	protected virtual void Awake()
	{
		if (deathEffect == null)
		{
			deathEffect = Resources.Load<GameObject>("effect/efc_death_01/Prefabs/pe_death02");
		}
		if (deathEffectBoss == null)
		{
			deathEffectBoss = Resources.Load<GameObject>("effect/efc_death_01/Prefabs/pe_death01");
		}

		equip_weapon_category = rightAvatarWeaponType = GlobalResources.instance.weaponCategoryData.elements[0].weaponCategoryNo;

		blowedBreakAccel = 2f * blowedBreakDist / (blowedBreakTime * blowedBreakTime);

		attackCollisionManager = new AttackCollisionManager();
		m_condition_manager = new Condition.FieldPlayerConditionManager(this);

		skillContoroler = new SkillControler(this);
		isRendering = true;
		this.siegeObjectID = 0;
		this.userRaidUID = 0;
		this.userRaidRewardAutoDelete = false;

		// 初期化
		MoveFloor floor;
		if(SceneManager.hasMoveFloor){
			floor = new MoveFloorEnable( this.transform );
		}else{
			floor = new MoveFloorDisable();
		}
		this.moveFloor				= floor;
	}

	/// <summary>
	/// 開始処理
	/// 抽象クラスからコールされる。
	/// </summary>
	protected virtual void Start()
	{
		if( this.isCancelStart == false ){
			StartSequential_FPC();
		}
	}

	/// <summary>
	/// 開始処理
	/// 直接の継承先からコールされる。
	/// </summary>
	protected void StartSequential_FPC()
	{
		if( this.isCancelStart ){
			return;
		}

		if (SceneManager.inst != null) {
			netManager = SceneManager.netManager;
			fldPlManager = SceneManager.fieldPlayerManager;
			effManager = SceneManager.effectManager;
		}
		else {
			netManager = CommonUtilBase.FindUnityComponent<NetManager>();
			fldPlManager = CommonUtilBase.FindUnityComponent<FieldPlayerManager>();
			effManager = CommonUtilBase.FindUnityComponent<EffectManager>();
		}

		if(this.charCtrl == null){
			this.charCtrl = this.gameObject.GetComponent<CharacterController>();
		}

		this.IsHitEffectAnim = false;
		lowerBodyEffect = new LowerBodyEffectController();

		lowerBodyEffect.Setting(isObjNPC == false, isOwnPC);
		var fp = fieldPlayer;
		if(fp.playerType == GameConstants.PlayerType.FIXED){
			return;
		}
		if (!this.isObjNPC){
			this.shadowObj = EffectManager.SetShadowObject(this.gameObject);
		}
		if(!isOwnPC){
			this.isCalcGround = (st_calc_ground & 1) == 0;
			st_calc_ground++;
		}

		var _hide = this.serverStatus.hidding;
		set_finalStatus_hidding((_hide != null) ? _hide.Value : (this.buf.hide_restTime > 0f) ? true : false);
		if(this.isHiding){
			this.ChangeModelRendererForHide(true);
		}
	}

	/// <summary>
	/// 歩き速度
	/// </summary>
	public float walkSpeed = 2f;

	/// <summary>
	/// 死亡しているかどうか
	/// </summary>
	public bool isDead = false;

	/// <summary>
	/// HitStop中かどうか
	/// </summary>
	protected bool isHitStoping = false;
	protected float hitStopEndTime = 0f;

	static GameObject deathEffect;
	static GameObject deathEffectBoss;

	/// <summary>
	/// 入力の優先順
	/// </summary>
	readonly ActionInputType[] stateOrder = 
	{
		ActionInputType.AdjustMove,
		ActionInputType.CastSpell,
		ActionInputType.InvokeSkill
	};

	int GetStateOrder(ActionInputType inType)
	{
		for (int i = 0; i < stateOrder.Length; ++i)
		{
			if (stateOrder[i] == inType)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// 入力キュー(最大10件)
	/// </summary>
	int inputTypeQueueCnt;
	readonly ActionInputType[] inputTypeQueue = new ActionInputType[10];

	/// <summary>
	/// 移動入力一覧
	/// </summary>
	public enum ActionInputType
	{
		NoInput,
		JumpFrom,
		Rolling,
		CastSpell,
		AdjustMove,
		InvokeSkill,
		EmotionStart,
		EmotionEnd,
	}

	/// <summary>
	/// 移動後の最高高さ
	/// </summary>
	const float maxHeightPosY = 2000f;

	public const float TIME_TIMEOUT_AUTOAPPROCH = 1f;
	bool b_is_cancel_start = false;
	protected bool isCancelStart{
		get{ return this.b_is_cancel_start; }
		set{ this.b_is_cancel_start = value; }
	}

	/// <summary>
	/// アニメーションの種類
	/// </summary>
	public enum ActionAnimationType
	{
		None,
		Standby,
		Walk,
		Run,
		JumpBegin,
		Jumping,
		JumpEnd,
		Step,
		Dead,
		DeadDown,
		Damage,
		Blowed,
	}


	/// <summary>
	/// 発動中のスキルかどうか
	/// </summary>
	/// <returns>発動中ならtrue</returns>
	public virtual bool IsAppersSkill()
	{
		return skillContoroler.CheckSkillState(SkillState.Appears);
	}

	/// <summary>
	/// スキルテーブルから、使用スキルを取る
	/// </summary>
	/// <returns>スキルテーブル</returns>
	public virtual SkillElement UsingSkillElement()
	{
		return skillContoroler.UsingSkillElement;
	}

	/// <summary>
	/// スキルコントローラー
	/// </summary>
	protected SkillControler skillContoroler;

	/// <summary>
	/// ローリング開始時間
	/// </summary>
	protected float stepStartTime ;

	/// <summary>
	/// ローリング再使用開始時間
	/// </summary>
	protected float stepCoolStartTime = 0f;

	/// <summary>
	/// ローリング状態かどうか
	/// </summary>
	protected bool isStepping = false;
	public float stepCoolTime { get { return this.stepCoolTimeBase + this.finalStatus.rolling_coolTimeAdd; }  }
	protected float currentStepTime;

	/// <summary>
	/// エモーション中かどうか
	/// </summary>
	protected bool isEmotioning = false;
	/// <summary>
	/// エモーション終了中かどうか
	/// </summary>
	protected bool isEmotionEnding = false;
	/// <summary>
	/// エモーションを中断可能ならtrue
	/// </summary>
	protected bool isEmotionBreakUsable = false;
	/// <summary>
	/// 使用中エモーションObject格納
	/// </summary>
	protected EmotionElement emotionEle;
	/// <summary>
	/// 右手武器 格納用
	/// </summary>
	private GameObject weaponObj;
	/// <summary>
	/// 右手武器モデルのレンダラー
	/// </summary>
	private Renderer weaponObjRenderer;
	/// <summary>
	/// 左手武器 格納用
	/// </summary>
	private GameObject leftWeaponObj;
	/// <summary>
	/// 左手武器モデルのレンダラー
	/// </summary>
	private Renderer leftWeaponObjRenderer;
	/// <summary>
	/// エモーション終了時間
	/// </summary>
	private float emotionEndTime;
	/// <summary>
	/// ミミックエモーションの終了処理が呼ばれたか
	/// </summary>
	private bool m_isMimesisEndCall = false;

	/// <summary>
	/// 武器をしまっているかどうか
	/// </summary>
	protected bool isSheathe = false;
	/// <summary>
	/// 武器をしまうカウントが始まっているかどうか
	/// </summary>
	protected bool isSheatheCount = false;
	/// <summary>
	/// 武器をしまうモーションを再生中かどうか
	/// </summary>
	protected bool isSheathMotion = false;
	/// <summary>
	/// 右武器が非表示になっているかどうか
	/// </summary>
	protected bool isRightWeaponsheathe = false;
	/// <summary>
	/// 左武器が非表示になっているかどうか
	/// </summary>
	protected bool isLeftWeaponsheathe = false;
	/// <summary>
	/// 武器をしもう為のカウントタイム
	/// </summary>
	protected const float sheatheMaxTime = 3f;
	/// <summary>
	/// 武器をしまうカウント開始時間
	/// </summary>
	protected float sheatheCountStartTime;
	/// <summary>
	/// 武器をしまうモーション開始時間
	/// </summary>
	protected float sheatheStartTime;
	/// <summary>
	/// 右武器をしまうタイミング
	/// </summary>
	protected float sheatheRightWeaponHideTime = 0.4f;
	/// <summary>
	/// 左武器をしまうタイミング
	/// </summary>
	protected float sheatheLeftWeaponHideTime = 0.4f;
	/// <summary>
	/// 武器をしまうモーションの再生時間
	/// </summary>
	protected float sheatheMotionLength = 0.8f;

	bool correctFlag = false;
	public bool isUsingItem = false;
	public bool isRendering;
	public int siegeObjectID;
	public int userRaidUID;
	public bool userRaidRewardAutoDelete;

	/// <summary>
	/// 隠れ状態でモデル表示を変更しているか
	/// </summary>
	private bool isChangedModelDisplayForHide;

	private float HitEffectCurrentTime;

	/// <summary>
	/// 使用中の長時間スキル
	/// </summary>
	public FieldPlayerControllerInfo.LongTimeSkillInfo[] usingLongTimeSkillS = new FieldPlayerControllerInfo.LongTimeSkillInfo[0];

	/// <summary>
	/// 共通更新処理
	/// </summary>
	protected virtual void updateCommonTask()
	{
		if (!this.isDead){

			skillContoroler.Update();

			if (skillContoroler.isAttacking())
			{
				if (isJumping && charCtrl.isGrounded && moveDirection.y <= 0)
				{
					if (skillContoroler.UsingSkillElement.skill_type == 2)
					{
						jumpCount = 0;
					}
					else
					{
						skillContoroler.StopSkill();
					}
				}
			}
			else if (isStepping)
			{
				if (Time.time > stepStartTime + currentStepTime)
				{
					isStepping = false;
					stepCoolStartTime = stepStartTime + currentStepTime;
				}
			}
			else if (isEmotioning && emotionEle != null)
			{
				if (emotionEle.loopFlag && !isEmotionBreakUsable && Time.time > emotionEndTime)
				{
					if (isMob)
					{
						OnMimesisEmotioning();
					}
					else
					{
						byte wtype = emotionEle.weapon_category == 0 ? rightAvatarWeaponType : (byte)255;
						byte dwtype = emotionEle.weapon_category == 0 ? dualAvatarWeaponType : (byte)0;
						InitWeaponTrans();
						AnimCrossFadeWrapper(gr.sysMotionData.findElem((byte)ava.sex_no, wtype, dwtype, emotionEle.motion_type2));
						isEmotionBreakUsable = true;
					}
				}
				if (isEmotionEnding && Time.time > emotionEndTime - emotionEle.break_time)
				{
					isEmotionBreakUsable = true;
				}
				if (isEmotionEnding && Time.time > emotionEndTime)
				{
					if (!isMob || (isMob && !charAnim.isPlaying))
					{
						EmotionInit();
					}
				}
			}
			else if (isSheathMotion || (isSheathe && (!isRightWeaponsheathe || !isLeftWeaponsheathe)))
			{
				if (!isRightWeaponsheathe && Time.time > sheatheStartTime + sheatheRightWeaponHideTime)
				{
					SheatheWeapon(true);
				}
				if (!isLeftWeaponsheathe && Time.time > sheatheStartTime + sheatheLeftWeaponHideTime)
				{
					SheatheWeapon(false);
				}
				if (!isSheathe && Time.time > sheatheStartTime + sheatheMotionLength)
				{
					isSheathe = true;
					isSheathMotion = false;
					AnimCrossFadeWrapper(GetSysMotion(ActionAnimationType.Standby));
				}
			}
			else if (isLandingWaiting)
			{
				if (Time.time > landingStartTime + landingWaitTime)
				{
					isLandingWaiting = false;
				}
			}
			else if (isJumping)
			{
				var isGround = charCtrl.isGrounded || isGroundedNear;
				if (isGround && moveDirection.y <= 0 && !isJumpRise)
				{
					jumpCount = 0;
					AnimPlayWrapper(GetSysMotion(ActionAnimationType.JumpEnd));
					landingStartTime = Time.time;
					isLandingWaiting = true;
					moveDirection = Vector3.zero;
					jumpRevisionFlag = false;
				}
				else
				{
					if (Time.time > jumpStartTime + jumpUpAnimTime)
					{
						AnimCrossFadeWrapper(GetSysMotion(ActionAnimationType.Jumping), 0.3f);
					}

					// ジャンプ上昇中でないなら
					if (!isJumpRise)
					{
						// 座標が変わらない場合は引っ掛かりとみなして下へ補正する
						if(oldPosision == transform.position)
						{
							if(jumpRevisionFlag || jumpRevisionMatchTime >= jumpRevisionBorderTime)
							{
								transform.AddLocalPosY(jumpRevisionValue * Time.deltaTime);
								jumpRevisionFlag = true;
							}
						}
						else
						{
							jumpRevisionFlag = false;
						}
					}
				}
			}

			if (isHiding || isChangedModelDisplayForHide)
			{
				StartCoroutine(HideExec());
			}


			if (isSheatheCount && isEmotioning)
			{
				SheatheCountCancel();
			}
			else if (isSheatheCount && !isEmotioning && Time.time > sheatheCountStartTime + sheatheMaxTime)
			{
				SheatheMotionPlay();
			}
		}

		if (SceneManager.currentField != null && !isHitStoping)
		{
			//スキル使う時に重力をかけないようにする
			if (skillContoroler.isAttacking() && skillContoroler.UsingSkillElement.skill_type == 2)
			{

			}
			//ブレーキがかかってない場合は重力算出
			else if (!isFullStopGravity && !IsBoarding)
			{
				if (isJumping && isJumpRise && Time.deltaTime > 0)
				{
					// ジャンプ開始からの経過時間
					float t_time = Time.time - jumpStartTime;
					// 上昇に必要な時間
					float t_jumpTime = jumpSpeed / gravity;

					float position_y = 0;
					if (t_time < t_jumpTime)
					{
						position_y = jumpSpeed * t_time - gravity * t_time * t_time / 2;
					}
					else
					{
						position_y = jumpSpeed * jumpSpeed / 2 / gravity;
						isJumpRise = false;
						onJumpRiseMaxFrame = true;
					}
					float d = jumpStartHeight + position_y - transform.position.y;
					moveDirection.y = d / Time.deltaTime;
				}
				else
				{
					moveDirection.y -= gravity * Time.deltaTime;
					if (this.isGroundedNear)
					{
						forceGround = true;
					}
				}
			}
			//ブレーキがかかっている場合は常時Y軸の速度を０にする
			else
			{
				isJumpRise = false;
				this.moveDirection = Vector3.zero;
			}

			if (isRendering || (fieldPlayer.playerType != GameConstants.PlayerType.FIXED) || moveDirection.y != 0
#if DEVELOPMENT_BUILD || UNITY_EDITOR
				 || DebugConfig.inst.forceUpdateMove == true
#endif
			)
			{
				//ワープの最大値
				if (Mathf.Abs(transform.position.y) < maxHeightPosY)
				{
					//今いる座標と移動する座標の保持
					var startPosition = transform.position;
					var moveAmount = (moveDirection + forceVelocity) * Time.deltaTime;
					//他のプレイヤー・モブとの当たり判定や押し出し処理
					bool moveCanceled = false;
					if (!blowedEnable && isRendering && fieldPlayer.teamType != GameConstants.TeamType.Empty && this.isCalcGround)
					{
						moveCanceled = AdjustVelocity(ref moveAmount);
					}

					//強制移動があった場合は移動中扱い
					if (forceVelocity != Vector3.zero)
					{
						moveToPosFinished = false;
					}
					forceVelocity = Vector3.zero;

					if (forceGround)
					{
						moveAmount.y -= groundNearThreshold;
					}

					//1フレーム分の加算
					if (isEnableMoveTo)
					{
						moveCanceled |= (charCtrl.Move(moveAmount) & CollisionFlags.Sides) > 0; // 壁との当たり判定を取った
					}
					else
					{
						this.transform.position += moveAmount;
					}

					if (moveCanceled && !isAnyAction())
					{
						moveCancelTime += Time.deltaTime;
					}
					else
					{
						moveCancelTime = 0f;
					}

					// 地形の高さをチェック
					float raisedHeight = 1000f;
					float? groundHeight = CommonUtilBase.GetGroundHeight(this.transform.position, raisedHeight);
					Vector3 gndPos = this.transform.position;
					setGroundPos(ref gndPos);

					if (groundHeight.HasValue)
					{
						this.setGroundPosY(groundHeight.Value);
					}

					if (!groundHeight.HasValue)
					{
						// 接地面が作成されていない
						CommonUtilBase.GetNearGroundPosition(ref startPosition);
						setGroundPos(ref startPosition);
						this.transform.position = startPosition;
					}
					 else if(this.transform.position.y < this.groundPos.y)
					{
						this.transform.position = this.groundPos;
					}

					UpdateShadowPosition(this.groundPos.y);
					this.lowerBodyEffect.Update(this, this.groundPos.y);
				}
			}
			// シーン移動直後(接地判定ができる前)の重力適用をしないために必要
			forceGround = false;

			if (onJumpRiseMaxFrame)
			{
				moveDirection.y = 0f;
				onJumpRiseMaxFrame = false;
			}
		}

		this.attackCollisionManager.Update();

		// ヒットストップ終了
		if( this.isHitStoping && Time.time >= this.hitStopEndTime ){
			var max = 0;
			foreach(AnimationState anim in this.charAnim){
				anim.speed = 1f;
				max++;
			}
			this.isHitStoping = false;
			if( FieldPlayerController.max_anim_count < max || FieldPlayerController.max_anim_count < this.charAnim.GetClipCount() ){
				FieldPlayerController.max_anim_count = (this.charAnim.GetClipCount() < max ? max : this.charAnim.GetClipCount());
			}
		}

		// 無敵時間
		if(this.invincible){
			// 0以下にならない
			this.invincible_resttime = Math.Max(0f, (this.invincible_resttime - Time.deltaTime));
		}

		// ノックバックの処理
		if( this.blowedEnable && !this.isHitStoping ){
			if(blowedRestTime > blowedBreakTime){
				// 等速区間
				forceVelocity += blowedVel;
			}else{
				// 減速
				forceVelocity += blowedVel.normalized * ( blowedRestTime * blowedBreakAccel );
			}

			// 0以下にならない
			blowedRestTime = Math.Max(0f, (blowedRestTime - Time.deltaTime));
		}

		// ダメージ受け時のモーション
		if( hitMotionRestTime > 0f){
			hitMotionRestTime = Math.Max(0f, (hitMotionRestTime - Time.deltaTime));
		}

		//--- 状態異常確認
		this.m_condition_manager.UpdateCondition( Time.deltaTime );

		//-------------------------------------
		//バフ

		if(buf.speed_restTime > 0f){
			SetSpeedBuf(buf.speed_val, Math.Max(0f, (buf.speed_restTime - Time.deltaTime))); // 0以下にならない
		}
		if(buf.attackSpeed_restTime > 0f){
			SetAttackSpeedBuf(buf.attackSpeed_val, Math.Max(0f, (buf.attackSpeed_restTime - Time.deltaTime))); // 0以下にならない
		}
		if(buf.coolSpeed_restTime > 0f){
			SetCoolSpeedBuf(buf.coolSpeed_val, Math.Max(0f, (buf.coolSpeed_restTime - Time.deltaTime))); // 0以下にならない
		}
		if(buf.castSpeed_restTime > 0f){
			SetCastSpeedBuf(buf.castSpeed_val, Math.Max(0f, (buf.castSpeed_restTime - Time.deltaTime))); // 0以下にならない
		}
		if(buf.scale_restTime > 0f){
			SetScalseBuf(buf.scale_val, Math.Max(0f, (buf.scale_restTime - Time.deltaTime))); // 0以下にならない
		}
		if(buf.chargeSpeed_restTime > 0f){
			this.set_buf_chargeSpeed_time( Math.Max(0f, (buf.chargeSpeed_restTime - Time.deltaTime) ));
		}
		if(buf.hide_restTime > 0f){
			this.set_buf_hide_time( Math.Max(0f, (buf.hide_restTime - Time.deltaTime) ));
		}
		if(buf.rangeRate_restTime > 0f){
			this.set_buf_rangeRate_time( Math.Max(0f, (buf.rangeRate_restTime - Time.deltaTime) ));
		}
		if(buf.collisionRate_restTime > 0f){
			this.set_buf_collisionRate_time( Math.Max(0f, (buf.collisionRate_restTime - Time.deltaTime) ));
		}
		if(buf.weaponRate_restTime > 0f){
			this.set_buf_weaponRate_time( Math.Max(0f, (buf.weaponRate_restTime - Time.deltaTime) ));
		}
		if(buf.armorRate_restTime > 0f){
			this.set_buf_armorRate_time( Math.Max(0f, (buf.armorRate_restTime - Time.deltaTime) ));
		}


		// バフ情報とステータスの融合
		{
			// ファイナルステータス設定
			var a = this.serverStatus.attackSpeed;
			this.set_finalStatus_attackSpeed(
				(a != null)
				? a.Value
				: (this.buf.attackSpeed_restTime > 0f)
				? this.buf.attackSpeed_val
				: 0f
			);

			// ファイナルステータス設定
			var ctsClock = this.serverStatus.castSpeed;
			this.set_finalStatus_castSpeed(
				(ctsClock != null)
				? ctsClock.Value
				: (this.buf.castSpeed_restTime > 0f)
				? this.buf.castSpeed_val
				: 0f
			);
			// ファイナルステータス設定
			var chrgSpd = this.serverStatus.chargeSpeed;
			this.set_finalStatus_chargeSpeed(
				(chrgSpd != null)
				? chrgSpd.Value
				: this.passib.chargeSpeed 
				  + ((this.buf.chargeSpeed_restTime > 0f) ? this.buf.chargeSpeed_val : 0f)
			);

			// ファイナルステータス設定
			var clr = this.serverStatus.collisionRate;
			this.set_finalStatus_collisionRate(
				(clr != null)
				? clr.Value
				: (this.buf.collisionRate_restTime > 0f)
				? this.buf.collisionRate_val
				: 0f
			);

			// ファイナルステータス設定
			var clSpd = this.serverStatus.coolSpeed;
			this.set_finalStatus_coolSpeed(
				(clSpd != null)
				? clSpd.Value
				: (this.buf.coolSpeed_restTime > 0f)
				? this.buf.coolSpeed_val
				: 0f
			);

			// ファイナルステータス設定
			var hdd = this.serverStatus.hidding;
			this.set_finalStatus_hidding(
				(hdd != null)
				? hdd.Value
				: (this.buf.hide_restTime > 0f) ? true : false
			);

			// ファイナルステータス設定
			var rngRt = this.serverStatus.rangeRate;
			this.set_finalStatus_rangeRate(
				(rngRt != null)
				? rngRt.Value
				: (this.buf.rangeRate_restTime > 0f)
				? this.buf.rangeRate_val
				: 0f
			);

			// ファイナルステータス設定
			var mvSpd = this.serverStatus.moveSpeed;
			this.set_finalStatus_moveSpeed(
				(mvSpd != null)
				? mvSpd.Value
				: this.passib.moveSpeed
				  + ((this.buf.speed_restTime > 0f) ? this.buf.speed_val : 0f)
				  + ((this.buf.hide_restTime  > 0f) ? this.buf.hide_walkRate : 0f)
			);

			var _ava_scal = this.serverStatus.avatarScale;
			if(_ava_scal != null){
				this.ScaleAdd = this.serverStatus.avatarScale.Value;
			}else if(!NetManager.inst.isLoginWorking){
				this.ScaleAdd = (this.buf.scale_restTime > 0f) ? this.buf.scale_val : 0f;
			}
		}

		walkSpeed = this.ConstantData.walkSpeed * (1+this.finalStatus.moveSpeed);
		this.SetRunSpeed(this.ConstantData.runSpeed * (1+this.finalStatus.moveSpeed));

		this.damage_area_updated = true;

		if(oldPosision == transform.position)
		{
			jumpRevisionMatchTime += Time.deltaTime;
		}
		else
		{
			oldPosision = transform.position;
			jumpRevisionMatchTime = 0f;
		}
	}

	/// <summary>
	/// 影座標更新
	/// </summary>
	protected void UpdateShadowPosition(float inY)
	{
		if (this.shadowObj != null  && this.shadowObj.activeSelf && this.isRendering)
		{
			Vector3 pos = transform.position;
			if (viewModelTrans != null)
			{
				pos = viewModelTrans.position;
			}
			if(inY < pos.y){
				pos.y = inY;
			}
			this.shadowObj.transform.position = pos;
		}
	}

	/// <summary>
	/// アニメーションを入れるか決める
	/// 条件によってon
	/// </summary>
	protected virtual void UpdateAnimationEnable()
	{
		bool isEnable = this.m_condition_manager.IsAnimationEnable();

		if (this.charAnimEnable != isEnable)
		{
			this.charAnimEnable = isEnable;
		}
	}

	/// <summary>
	/// 水面の高さ判定
	/// </summary>
	/// <param name="outPos">out 水面の高さ</param>
	/// <returns>水上ならTrue</returns>
	public bool GetWaterHeight(ref Vector3 outPos)
	{
		bool result = false;
		if (SceneManager.hasWater && this.isRendering)
		{
			Vector3 pos;
			float raisedHeight;
			if(this.viewModelTrans != null)
			{
				pos = this.viewModelTrans.transform.position;
				raisedHeight = fieldPlayer.tall + 0.1f;
				pos.y += raisedHeight / 2;
			}
			else
			{
				pos = this.transform.position;
				raisedHeight = fieldPlayer.tall + 0.1f;
				pos.y += this.fieldPlayer.tall;
			}
			RaycastHit hit;
			result = Physics.Raycast(pos, new Vector3(0,-1,0), out hit, raisedHeight, (1 << AvabelLayerMask.inst.WATER));
			pos.y = hit.point.y + 0.1f;
			outPos = pos;
		}
		return result;
	}



	/// <summary>
	/// 振動させる
	/// </summary>
	/// <param name="time">time秒後に終了</param>
	/// <param name="vamp">垂直移動の振幅</param>
	/// <param name="vinterval">垂直移動の周期</param>
	/// <param name="hamp">水平移動の振幅</param>
	/// <param name="hinterval">水平移動の周期</param>
	/// <returns></returns>
	public void SetShake(float time, float vamp, float vinterval, float hamp, float hinterval)
	{
		this.shakeEndTime			= Time.fixedTime + time;
		this.shakeVerticalAmp		= vamp;
		this.shakeHorizontalAmp		= hamp;
		this.shakeVerticalVal		= 0.0f;
		this.shakeHorizontalVal		= 0.0f;
		this.shakeVerticalDir 		= vamp / (vinterval / Time.fixedDeltaTime);
		this.shakeHorizontalDir		= hamp / (hinterval / Time.fixedDeltaTime);
		this.isShaking				= true;
	}

	/// <summary>
	/// 状態異常設定
	/// </summary>
	public virtual void SetCondition(CharConditionPacket packet)
	{
		this.m_condition_manager.SetCondition(packet.info, this, this.overheadPanel);
	}

	/// <summary>
	/// バフ設定
	/// </summary>
	public virtual void SetBuf(CharBufPacket packet)
	{
		SetSpeedBuf(buf.speed_val, buf.speed_restTime);
		SetAttackSpeedBuf(buf.attackSpeed_val, buf.attackSpeed_restTime);
		SetCastSpeedBuf(buf.castSpeed_val, buf.castSpeed_restTime);
		SetSpeedBuf(packet.info.speed_val, packet.info.speed_restTime);
		SetAttackSpeedBuf(packet.info.attackSpeed_val, packet.info.attackSpeed_restTime);
		SetCastSpeedBuf(packet.info.castSpeed_val, packet.info.castSpeed_restTime);
		SetCoolSpeedBuf(packet.info.coolSpeed_val, packet.info.coolSpeed_restTime);
		SetHideTime(packet.info.hide_walkRate, packet.info.hide_restTime);
		set_charge_speed_buf(packet.info.chargeSpeed_val, packet.info.chargeSpeed_restTime);
		set_range_rate_buf(packet.info.rangeRate_val, packet.info.rangeRate_restTime);
		set_collision_rate_buf(packet.info.collisionRate_val, packet.info.collisionRate_restTime);
		set_weapon_rate_buf(packet.info.weaponRate_val, packet.info.weaponRate_restTime);
		set_armor_rate_buf(packet.info.armorRate_val, packet.info.armorRate_restTime);
		this.m_condition_manager.SetBuf(buf, this, this.overheadPanel);
	}

	/// <summary>
	/// バフ設定(最小情報)
	/// </summary>
	public virtual void SetBuf(CharBufMinimumPacket packet)
	{
		SetSpeedBuf(buf.speed_val, buf.speed_restTime);
		SetAttackSpeedBuf(buf.attackSpeed_val, buf.attackSpeed_restTime);
		SetCastSpeedBuf(buf.castSpeed_val, buf.castSpeed_restTime);
		SetSpeedBuf(packet.info.speed_val, packet.info.speed_restTime);
		SetAttackSpeedBuf(packet.info.attackSpeed_val, packet.info.attackSpeed_restTime);
		SetCastSpeedBuf(packet.info.castSpeed_val, packet.info.castSpeed_restTime);
		SetHideTime(packet.info.hide_walkRate, packet.info.hide_restTime);
		set_weapon_rate_buf(packet.info.weaponRate_val, packet.info.weaponRate_restTime);
		set_armor_rate_buf(packet.info.armorRate_val, packet.info.armorRate_restTime);
		this.m_condition_manager.SetBuf(buf, this, this.overheadPanel);
	}

	public void SetSpeedBuf(float val, float time)
	{
		buf.speed_val = val;
		buf.speed_restTime = time;
	}
	public void SetAttackSpeedBuf(float val, float time)
	{
		buf.attackSpeed_val = val;
		buf.attackSpeed_restTime = time;
	}
	public void SetCastSpeedBuf(float val, float time)
	{
		buf.castSpeed_val = val;
		buf.castSpeed_restTime = time;
	}
	public void SetCoolSpeedBuf(float val, float time)
	{
		buf.coolSpeed_val = val;
		buf.coolSpeed_restTime = time;
	}
	public void SetHideTime(float walkRate, float time)
	{
		buf.hide_restTime = time;
		buf.hide_walkRate = walkRate;
	}
	private void set_charge_speed_buf(float _v, float _t)
	{
		buf.chargeSpeed_val = _v;
		buf.chargeSpeed_restTime = _t;
	}
	private void set_range_rate_buf(float _v, float _t)
	{
		buf.rangeRate_val = _v;
		buf.rangeRate_restTime = _t;
	}
	private void set_collision_rate_buf(float _v, float _t)
	{
		buf.collisionRate_val = _v;
		buf.collisionRate_restTime = _t;
	}
	private void set_weapon_rate_buf(float _v, float _t)
	{
		buf.weaponRate_val = _v;
		buf.weaponRate_restTime = _t;
	}
	private void set_armor_rate_buf(float _v, float _t)
	{
		buf.armorRate_val = _v;
		buf.armorRate_restTime = _t;
	}
	public void SetScalseBuf(float val, float time)
	{
		buf.scale_val = val;
		buf.scale_restTime = time;
	}

	/// <summary>
	/// デバッグ用当たり判定表示の破棄
	/// </summary>
	public void Release()
	{
		if (debugWorkHitTgtObj != null)
		{
			for (int i = 0; i < debugWorkHitTgtObj.Length; i++)
			{
				if (debugWorkHitTgtObj[i] != null)
				{
					debugWorkHitTgtObj[i].transform.parent = null;
					Destroy(debugWorkHitTgtObj[i]);
					debugWorkHitTgtObj[i] = null;
				}
			}
			debugWorkHitTgtObj = null;
		}
	}

	/// <summary>
	/// 入力をキューに追加(満杯なら最古を捨てる)
	/// </summary>
	private void EnqueueInputType(ActionInputType inType)
	{
		if (inputTypeQueueCnt < inputTypeQueue.Length)
		{
			inputTypeQueue[inputTypeQueueCnt] = inType;
			inputTypeQueueCnt++;
		}
		else
		{
			Array.Copy(inputTypeQueue, 1, inputTypeQueue, 0, inputTypeQueue.Length - 1);
			inputTypeQueue[inputTypeQueueCnt - 1] = inType;
		}
	}

	/// <summary>
	/// 入力をキューから取り出す
	/// </summary>
	private ActionInputType DequeueInputType()
	{
		ActionInputType result = ActionInputType.NoInput;
		if (inputTypeQueueCnt > 0)
		{
			result = inputTypeQueue[0];
			Array.Copy(inputTypeQueue, 1, inputTypeQueue, 0, inputTypeQueue.Length - 1);
			inputTypeQueueCnt--;
		}
		return result;
	}

	/// <summary>
	/// 先頭の入力を参照
	/// </summary>
	private ActionInputType PeekInputType()
	{
		return inputTypeQueueCnt > 0 ? inputTypeQueue[0] : ActionInputType.NoInput;
	}

	private void FixedUpdate()
	{
		if(this.isShaking){
			this.shakeVerticalVal			+= this.shakeVerticalDir;
			if(this.shakeVerticalVal >= this.shakeVerticalAmp){
				this.shakeVerticalDir		= -this.shakeVerticalDir;
			}else if(this.shakeVerticalVal <= -this.shakeVerticalAmp){
				this.shakeVerticalDir		= -this.shakeVerticalDir;
			}

			this.shakeHorizontalVal			+= this.shakeHorizontalDir;
			if(this.shakeHorizontalVal >= this.shakeHorizontalAmp){
				this.shakeHorizontalDir		= -this.shakeHorizontalDir;
			}else if(this.shakeHorizontalVal <= -this.shakeHorizontalAmp){
				this.shakeHorizontalDir		= -this.shakeHorizontalDir;
			}

			if(Time.fixedTime >= this.shakeEndTime){
				this.isShaking				= false;
				this.shakeVerticalVal		= 0.0f;
				this.shakeHorizontalVal		= 0.0f;
			}
		}
	}

	private void Update()
	{
		this.moveFloor.Update();

		if(this.isMob && this.monster == null){ return; }

		if(this.enableFrameEndPos && this.viewModelTrans != null){
			this.viewModelTrans.localPosition	= this.frameEndPos;
		}

		// -------------------- 地形との判定 BEGIN
		this.isGroundedNear = false;
		if(	this.groundPos.x == this.transform.position.x &&
			this.groundPos.z == this.transform.position.z
		)
		{
			if(Mathf.Abs(this.transform.position.y - this.groundPos.y) <= this.groundNearThreshold)
			{
				this.isGroundedNear = true;
			}
		}
		else
		{
			this.isGroundedNear = CommonUtilBase.IsGrounded(this.transform.position, this.groundNearThreshold);
		}
		// -------------------- 地形との判定 END

		if (!this.isDead)
		{
			bool isJumpable = !this.isAnyAction() && (!this.isEmotioning || this.isEmotionBreakUsable);
			bool isGrounded = !this.isJumping && (this.charCtrl.isGrounded || this.isGroundedNear);

			bool hasAnimEnded = this.skillContoroler.CheckSkillState(SkillState.DelayAfterCast);

			var inputType = this.PeekInputType();

			if(isJumpable && isGrounded && inputType == ActionInputType.JumpFrom)
			{
				//プレイヤーの現在座標を、ジャンプする前に保存した座標に置き換える
				if( !this.isMob ){
					// charCtrl.Move() の引数は移動方向ではなく目標地点-現在地だった
					this.charCtrl.Move(this.jumpFromPos - this.transform.position);
				}
				DequeueInputType();
				float speed = runSpeed;
				StartJump(new Vector3(this.jumpDirectionX, 0, this.jumpDirectionZ) * (1.0f / speed));
				if (!this.isMob)
				{
					SheatheCountCancel();
				}
				// ジャンプ前にエモーション解除
				if (isEmotioning)
				{
					EmotionInit();
				}
			}
			else
			{
				// ローリングはスキル使用していない or アニメーション終了フラグが立っている時のみ
				if( (isJumpable || hasAnimEnded) && inputType == ActionInputType.Rolling ){
					if ( !this.isMob ){
						this.SheatheCancel();
					}

					//スキル中であればスキルを強制的に終了させる
					if (skillContoroler.isAttacking())
					{
						if (isJumping)
						{
							if (charCtrl.isGrounded || isGroundedNear)
							{
								if (moveDirection.y <= 0) {
									jumpCount = 0;
								}
							}
						}
						skillContoroler.StopSkill();
					}
					//プレイヤーの現在座標を、ローリングする前に保存した座標に置き換える
					if( !this.isMob ){
						// charCtrl.Move() の引数は移動方向ではなく目標地点-現在地だった
						charCtrl.Move(rollingFromPos - transform.position);
					}
					DequeueInputType();
					StartRolling(Quaternion.Euler(rollingRotation));
					// ローリング前にエモーション解除
					if (isEmotioning)
					{
						EmotionInit();
					}
				}
				else if( inputType == ActionInputType.AdjustMove ){
					if( isJumpable || hasAnimEnded || (fieldPlayer.playerType == GameConstants.PlayerType.FIXED && !this.correctFlag) || this.IsMob ){
						if ( !this.isMob ){
							this.SheatheCancel();
						}
						DequeueInputType();

						// 移動スキルの再生フラグを探す
						var reserve = this.GetReserveSkillInfo(ActionInputType.AdjustMove);
						if( reserve != null ){
							// charCtrl.Move() の引数は移動方向ではなく目標地点-現在地だった
							if( !this.isMob ){
								charCtrl.Move(reserve.Value.position - transform.position);
							}
							// 再生フラグがあったらそれを再生
							SkillElement element = gr.skillData.find(reserve.Value.skillID);
							if (element != null)
							{
								skillContoroler.StartSkillState(element, SkillState.AutoApproach, reserve.Value.target, null, reserve.Value.tgtPosSelected, reserve.Value.CameraDirection);
							}
						}
					}
				}
				else if( inputType == ActionInputType.CastSpell ){
					if( isJumpable || (fieldPlayer.playerType == GameConstants.PlayerType.FIXED && !this.correctFlag) || this.IsMob ){
						if ( !this.isMob ){
							this.SheatheCancel();
						}
						DequeueInputType();

						// 魔法詠唱スキルの再生フラグを探す
						var reserve = this.GetReserveSkillInfo(ActionInputType.CastSpell);
						if( reserve != null ){
							// charCtrl.Move() の引数は移動方向ではなく目標地点-現在地だった
							if( !this.isMob ){
								charCtrl.Move(reserve.Value.position - transform.position);
							}
							transform.LookAt(new Vector3(reserve.Value.target.x, this.transform.position.y, reserve.Value.target.z));
							// 再生フラグがあったらそれを再生

							SkillElement element = gr.skillData.find(reserve.Value.skillID);
							if (element != null)
							{
								skillContoroler.StartSkillState(element, SkillState.Casting, reserve.Value.target, default(SkillAdjustStatus?), reserve.Value.tgtPosSelected, reserve.Value.CameraDirection);
							}
						}
					}
				}
				else if( inputType == ActionInputType.InvokeSkill ){
					if( isJumpable || hasAnimEnded || (fieldPlayer.playerType == GameConstants.PlayerType.FIXED && !this.correctFlag) || this.IsMob ){
						if ( !this.isMob ){
							this.SheatheCancel();
						}
						DequeueInputType();

						// 発動スキルの再生フラグを探す
						var reserve = this.GetReserveSkillInfo(ActionInputType.InvokeSkill);
						if( reserve != null ){
							// charCtrl.Move() の引数は移動方向ではなく目標地点-現在地だった
							if( !this.isMob ){
								charCtrl.Move(reserve.Value.position - transform.position);
							}
							transform.LookAt(new Vector3(reserve.Value.target.x, this.transform.position.y, reserve.Value.target.z));
							// 再生フラグがあったらそれを再生
							SkillElement element = gr.skillData.find(reserve.Value.skillID);
							if (element != null)
							{
								skillContoroler.StartSkillState(element, SkillState.Appears, reserve.Value.target, reserve.Value.skill_adjust, reserve.Value.tgtPosSelected,reserve.Value.CameraDirection);
							}
						}
					}
				}
				else if( inputType == ActionInputType.EmotionStart ){
					DequeueInputType();
					this.emotionEle = GlobalResources.instance.emotionData.find(emotionID, this.isOPC);
					this.StartEmotion(this.emotionEle);
					if ( !this.isMob && !this.isFixedAvatarMonster ){
						this.SheatheCountCancel();
					}
				}
				else if( this.isEmotioning && inputType == ActionInputType.EmotionEnd )
				{
					DequeueInputType();
					this.EndEmotion();
				}
                else if ( isJumpable && isGrounded && !this.moveToPosFinished && !this.blowedEnable && (this.hitMotionRestTime == 0f || !this.isMob) )
                {
                    // 移動中処理
                    DoMobWalking();
                    if (!this.isMob && !this.isFixedAvatarMonster)
                    {
                        // 予約座標へ移動
                        if ( this.transform.position != this.moveToPos )
                        {
                            this.SheatheCountCancel();
                        }
                    }
                }
                else if (this.isEmotioning && !this.moveToPosFinished && !this.blowedEnable && (this.hitMotionRestTime == 0f || !this.isMob))
                {
                    // エモ移動中処理
                    this.SetMoveImmediate(this.moveToPos, this.moveEndRot);
                }
                else if ( this.isSheathMotion )
                {

                }
				else if ( isJumpable && isGrounded )
				{
					// 待ち受け処理
					DoMobIdling();

					if (!this.isMob && !this.isFixedAvatarMonster && !this.isSheathe && !this.isSheatheCount && !this.isHiding && charAnimEnable)
					{
						// 武器をしまうカウント開始
						SetSheatheCount(Time.time);
					}
				}
			}
		}

		this.updateCommonTask();

		if(this.skillContoroler.isAttacking()){
			// スキル中は移動予約座標を現在地にする
			moveToPos = transform.position;
		}

		// 死亡時フェード演出
		if (this.isDead && Time.time > remTime - fadeOutTime)
		{
			float f = (remTime - Time.time) / fadeOutTime;
			this.fieldPlayer.SetAlpha(f);
		}

		if(this.isShaking){
			if(this.viewModelTrans != null){
				this.frameEndPos			= this.viewModelTrans.localPosition;
				this.viewModelTrans.localPosition += Camera.main.transform.up.normalized * this.shakeVerticalVal;
				this.viewModelTrans.localPosition += Camera.main.transform.right.normalized * this.shakeHorizontalVal;
			}else{
				this.isShaking				= false;
			}
		}

		this.enableFrameEndPos		= this.isShaking;

		// ワールド外に移動していたら退場する
		if (this.transform.position.y < -1000f)
		{
			remTime = 0f;
		}

		if( this.isOPC ){
			// パーティ判定更新
			this.isPartyMember = PartyManager.inst.IsPartyMember(this.fieldPlayer.playerNo);
			if(this.isPartyMember != this.isPartyMemberPrevFrame){
				this.UpdateGraphicsQualityByOptionSetting();
			}
			this.isPartyMemberPrevFrame = this.isPartyMember;
		}

		this.UpdateSetAvatarTask();
		this.moveFloor.LateUpdate();
		this.UpdateAnimationEnable();
	}

	//----------------------------------------------------------
	// "自分" 固有の機能
	//----------------------------------------------------------
	public float getJumpStartTime(){
		return this.jumpStartTime;
	}
	public float getJumpStartHeight(){
		return this.jumpStartHeight;
	}

	bool isInitializedPos = false;

	float remTime = 0f;

	//----------------------------------------------------------
	// "自分と他プレイヤー" の機能の機能共通部分
	//----------------------------------------------------------

	/// <summary>
	/// 移動先を予約する(初回は即時移動)
	/// </summary>
	public void SetMoveTo(Vector3 mpos, Vector3 mrot)
	{
		if (!this.isInitializedPos)
		{
			this.SetMoveImmediate(mpos, mrot);
		}
		else
		{
			this.moveToPosFinished = false;
			this.moveToPos = mpos;
			this.moveEndRot = mrot;
		}
	}

	/// <summary>
	/// 即時移動
	/// </summary>
	public void SetMoveImmediate(Vector3 mpos, Vector3 mrot)
	{
		CommonUtilBase.AdjustHeight(ref mpos, GameConstants.GROUND_ADJUST_Y);
		this.transform.position = mpos;
		this.transform.rotation = Quaternion.Euler(mrot);
		this.moveToPosFinished = true;
		this.isInitializedPos = true;
	}

	/// <summary>
	/// 即時移動(終点角度も設定)
	/// </summary>
	public virtual void SetPositionImmediate(Vector3 mpos, Vector3 mrot)
	{
		this.SetMoveImmediate(mpos, mrot);
		this.moveEndRot = mrot;
	}

	/// <summary>
	/// 発動スキルを予約する
	/// </summary>
	/// <param name="position"></param>
	/// <param name="target"></param>
	/// <param name="skillID"></param>
	/// <param name="skill_adjust"></param>
	/// <param name="tgtPosSelected"></param>
	/// <param name="CameraDirection"></param>
	public void SetInvokeSkill(Vector3 position, Vector3 target, int skillID, SkillAdjustStatus? skill_adjust, bool tgtPosSelected, Vector3 CameraDirection)
	{
		this.EnqueueInputType(ActionInputType.InvokeSkill);
		reserveSkills.Add(new ReserveSkillInfo(position, target, skillID, ActionInputType.InvokeSkill, skill_adjust,tgtPosSelected,CameraDirection));
	}

	/// <summary>
	/// 詠唱スキルを予約する
	/// </summary>
	/// <param name="position"></param>
	/// <param name="target"></param>
	/// <param name="skillID"></param>
	public void SetCastSpell(Vector3 position, Vector3 target, int skillID, bool tgtPosSelected)
	{
		this.EnqueueInputType(ActionInputType.CastSpell);
		reserveSkills.Add(new ReserveSkillInfo(position, target, skillID, ActionInputType.CastSpell, default(SkillAdjustStatus?), tgtPosSelected));
	}

	/// <summary>
	/// 移動スキルを予約する
	/// </summary>
	/// <param name="position"></param>
	/// <param name="target"></param>
	/// <param name="skillID"></param>
	public void SetAdjustMove(Vector3 position, Vector3 target, int skillID, bool tgtPosSelected)
	{
		this.adjustMoveStartPos = position;
		this.adjustMoveTargetPos = target;
		this.EnqueueInputType(ActionInputType.AdjustMove);
		reserveSkills.Add(new ReserveSkillInfo(position, target, skillID, ActionInputType.AdjustMove, default(SkillAdjustStatus?), tgtPosSelected));
	}

	/// <summary>
	/// エモーション開始を予約する
	/// </summary>
	public virtual void SetEmotionStartFrom(int emotionNo, int emotion_effect_random_value)
	{
		if (this.isAnyAction())
		{
			return;
		}
		this.emotionID = emotionNo;
		this.m_emotion_effect_random_value = emotion_effect_random_value;
		this.EnqueueInputType(ActionInputType.EmotionStart);
	}

	/// <summary>
	/// エモーション終了を予約する
	/// </summary>
	public virtual void SetEmotionEndFrom()
	{
		this.EnqueueInputType(ActionInputType.EmotionEnd);
	}

	/// <summary>
	/// 長時間スキル情報の設定
	/// </summary>
	public void SetLogTimeSkill(LongTimeSkillInfoPacket paket)
	{
		var dataS = paket.dataS;
		foreach (var info in dataS)
		{
			bool isUsing = false;
			for (int i = 0; i < usingLongTimeSkillS.Length; i++)
			{
				if (info.skillElemId == usingLongTimeSkillS[i].skillElemId)
				{
					isUsing = true;
					break;
				}
			}
			if (!isUsing)
			{
				SkillElement element = gr.skillData.find(info.skillElemId);
				float endTime = info.endTime;
				if (endTime < Time.time)
				{
					CommonApi.GenerateSkillAttackCollisions(this, element, endTime - element.cool_time, null, true, info.pos, 1f, default(SkillAdjustStatus?), default(Vector3?));
				}
			}
		}
		usingLongTimeSkillS = dataS;
	}

	public void ResetAliveTime(){
		if(!this.isDead){
			remTime = Time.time + aliveTime;
		}
	}

	/// <summary>
	/// 生存時間内ならtrue
	/// </summary>
	public bool IsAlive(){
		return (remTime > Time.time);
	}

	//ジャンプ
	/// <summary>
	/// ジャンプ開始座標と方向を記録してジャンプを予約
	/// </summary>
	/// <param name="position"></param>
	/// <param name="inDirX"></param>
	/// <param name="inDirZ"></param>
	public void SetJumpFrom(Vector3 position, float inDirX, float inDirZ)
	{
		//ジャンプ開始座標、及び向きを記録
		this.jumpFromPos = position;
		jumpDirectionX = inDirX;
		jumpDirectionZ = inDirZ;
		this.EnqueueInputType(ActionInputType.JumpFrom);
	}
	/// <summary>
	/// ローリング開始座標と向きを記録してローリングを予約
	/// </summary>
	/// <param name="position"></param>
	/// <param name="rotation"></param>
	public void SetRollingFrom(Vector3 position, Vector3 rotation)
	{
		//ローリング開始座標、及び向きを記録
		rollingFromPos = position;
		rollingRotation = rotation;
		EnqueueInputType(ActionInputType.Rolling);
	}


	public virtual void Kill()
	{
		this.isDead = true;
		this.remTime = Time.time + this.deadAnimTime + this.fadeOutTime;

		InitWeaponTrans();
		AnimCrossFadeWrapper(GetSysMotion(ActionAnimationType.Dead), 0.3f);
		AnimCrossFadeQueuedWrapper(GetSysMotion(ActionAnimationType.DeadDown), 0.3f);

		if(this.isMob){
			if (this.monster.scale == 1)
			{
				GameObject deathEffectObj = Instantiate(deathEffectBoss, transform.position, transform.rotation);
				Destroy(deathEffectObj, 1.0f);
			}
			else
			{
				GameObject deathEffectObj = Instantiate(deathEffect, transform.position, transform.rotation);
				Destroy(deathEffectObj, 1.0f);
			}
		}

		if (this.objectCollision){
			Destroy(this.objectCollision);
		}
		if(this.navMeshObstacle != null){
			GameObject.Destroy(this.navMeshObstacle);
		}
		this.moveDirection = Vector3.zero;
	}

	/// <summary>
	/// キルモーションをスキップ
	/// </summary>
	/// <returns></returns>
	public void KillException()
	{

		this.isDead = true;
		this.remTime = Time.time + this.fadeOutTime;

		if (this.objectCollision){
			Destroy(this.objectCollision);
		}
		if(this.navMeshObstacle != null){
			GameObject.Destroy(this.navMeshObstacle);
		}
		this.moveDirection = Vector3.zero;
	}

	public void live(){
		this.isDead = false;
		this.fieldPlayer.SetAlpha(1.0f);

		this.ResetAliveTime();
	}

    //ボーンの位置情報を取得
	public Transform getBone(string bone_name)
	{
		if(allTransforms == null){
			// データ未ロードならnull
			return null;
		}

		Transform ret = null;
		foreach(Transform trans in allTransforms)
		{
			if (trans != null && trans.name == bone_name)
			{
				ret = trans;
				break;
			}
		}
		return ret;
	}

	public void OccurEffect(EffectController effObj)
	{
		if(effObj != null){
			effObj.transform.position = transform.position;
			Vector3 effEuler = effObj.transform.rotation.eulerAngles;
			Vector3 charEuler = transform.rotation.eulerAngles;
			effObj.transform.rotation = Quaternion.Euler(effEuler + charEuler);
			effManager.AddEffect(effObj);
		}
	}

	/// <summary>
	/// ヒットストップ
	/// </summary>
	/// <param name="time"></param>
	public void OccurHitStop(float time)
	{
		isHitStoping = true;
		hitStopEndTime = Time.time + time;
		// アニメーション止める
		foreach(AnimationState anim in this.charAnim){
			anim.speed = 0f;
		}
	}

    //スキルを無理やり中断
    public void StopSkill()
    {
        inputTypeQueueCnt = 0;
        reserveSkills.Clear();
        if (skillContoroler.isAttacking())
        {
	        this.skillContoroler.StopSkill();
        }
        if (isStepping)
        {
            isStepping = false;
            stepCoolStartTime = stepStartTime + currentStepTime;
        }
        jumpCount = 0;
        this.moveDirection = Vector3.zero;
        attackCollisionManager.Dispose();
    }

	protected virtual void OnDestroy()
	{
		if(this.PetCtrl){
			this.PetCtrl.Delete();
		}

		skillContoroler.OnDestroy();
		attackCollisionManager.Dispose();

        if ( this.fieldPlayer ){
            this.fieldPlayer.TerminateMaterialController();
        }

		UnloadAvatarAsset();

		Destroy(this.m_avatar);
		this.m_avatar = null;

		this.moveFloor.OnDestroy();

		if( this.lowerBodyEffect != null ){
			this.lowerBodyEffect.Dispose();
			this.lowerBodyEffect = null;
		}
	}

	void UnloadAvatarAsset()
	{
		if(!this.m_avatar || !this.viewModelRenderer)
		{
			return;
		}
		// 仮アバター、高品質以外、モブはインスタンス化したマテリアルのみ破棄する

		if ( this.tempAvatarSexNo != null
			|| Config.GraphicConfig.QualityType.High != this.currentGraphicQuality
			|| this.isMob ){

			var viewRenderers = this.m_avatar.GetComponentsInChildren<Renderer>(true);
			for ( int i = 0; i < viewRenderers.Length; i++ )
			{
				AvatarUtil.DestroyInstancedMaterials( viewRenderers[i] );
			}
		}
		else
		{
			AvatarUtil.UnloadAvatar( this.m_avatar );
		}
	}

    /// <summary>
    /// アニメーション再生(PetController)
    /// </summary>
    public void AnimPlayWrapper(string motionName)
    {
        charAnim.Play(motionName);
    }

	/// <summary>
	/// アニメーション再生
	/// </summary>
	/// <param name="ele"></param>
	public void AnimPlayWrapper(SysmotionElement ele)
    {
		if(ele == null){
			return;
		}
        if (this.charAnim.GetClip(ele.motion_name) == null)
        {

            ele.GetAnimationClip(delegate(AnimationClip animation_clip)
            {
				if(!this){
					return;
				}
				if(!this.charAnim){ 
					return;
				}
				if(!animation_clip){ 
					return;
				}

               charAnim.AddClip(animation_clip, animation_clip.name);
               charAnim.Play(ele.motion_name);
               if (isOwnPC && !string.IsNullOrEmpty(ele.voiceType) && fixedAvatarType == FixedAvatarType.None) {
                   StartCoroutine(PlayMotionVoice(ele));
               }
            });
        }
        else
        {
            charAnim.Play(ele.motion_name);
	        if (isOwnPC && !string.IsNullOrEmpty(ele.voiceType) && fixedAvatarType == FixedAvatarType.None) {
		        StartCoroutine(PlayMotionVoice(ele));
	        }
        }
    }

	/// <summary>
	/// アニメーションクロスフェード(PetController)
	/// </summary>
	/// <param name="motionName"></param>
	public void AnimCrossFadeWrapper(string motionName, float? fadeTime = null)
	{
		if (this.charAnim.GetClip(motionName) == null)
		{
			if(this.ava == null){ return; }

			SysmotionElement ele = null;
			if (isSheathe)
			{
				ele = gr.sysMotionData.findElem((byte)ava.sex_no, 255, 0, motionName);
			}
			else
			{
				ele = gr.sysMotionData.findElem((byte)ava.sex_no, equip_weapon_category, dual_weapon_type, motionName.Substring(3));
			}

			if(ele == null){
				return;
			}

			ele.GetAnimationClip(delegate(AnimationClip animation_clip)
			{
				if(!this){
					return;
				}
				if(!this.charAnim){ 
					return;
				}
				if(!animation_clip){ 
					return;
				}

				charAnim.AddClip(animation_clip, animation_clip.name);
				if (fadeTime == null)
				{
					this.charAnim.CrossFade(motionName);
				}
				else
				{
					this.charAnim.CrossFade(motionName, fadeTime.Value);
				}
			});
		}
		else if (fadeTime == null)
		{
			this.charAnim.CrossFade(motionName);
		}
		else
		{
			this.charAnim.CrossFade(motionName, fadeTime.Value);
		}
	}

	/// <summary>
	/// アニメーションクロスフェード
	/// </summary>
	/// <param name="ele"></param>
	public void AnimCrossFadeWrapper(SysmotionElement ele, float? fadeTime = null)
	{
		if(ele == null){
			return;
		}
		if (charAnim.GetClip(ele.motion_name) == null)
		{
			ele.GetAnimationClip(delegate(AnimationClip animation_clip)
			{
				if(!this){ 
					return;
				}
				charAnim.AddClip(animation_clip, animation_clip.name);
				if (fadeTime == null)
				{
					this.charAnim.CrossFade(ele.motion_name);
				}
				else
				{
					this.charAnim.CrossFade(ele.motion_name, fadeTime.Value);
				}
                if (isOwnPC && !string.IsNullOrEmpty(ele.voiceType) && fixedAvatarType == FixedAvatarType.None) {
                    StartCoroutine(PlayMotionVoice(ele));
                }
			});
		}
		else
		{
			if (fadeTime == null)
			{
				this.charAnim.CrossFade(ele.motion_name);
			}
			else
			{
				this.charAnim.CrossFade(ele.motion_name, fadeTime.Value);
			}
			if (isOwnPC && !string.IsNullOrEmpty(ele.voiceType) && fixedAvatarType == FixedAvatarType.None) {
				StartCoroutine(PlayMotionVoice(ele));
			}
		}
	}

	protected void AnimCrossFadeQueuedWrapper(SysmotionElement ele, float? fadeTime = null)
	{
		if(ele == null){
			return;
		}
		if (this.charAnim.GetClip(ele.motion_name) == null)
		{
			ele.GetAnimationClip(delegate(AnimationClip animation_clip)
			{
				if(!this) return;
				this.charAnim.AddClip(animation_clip, animation_clip.name);
				if (fadeTime == null)
				{
					this.charAnim.CrossFadeQueued(ele.motion_name);
				}
				else
				{
					this.charAnim.CrossFadeQueued(ele.motion_name, fadeTime.Value);
				}
                if (isOwnPC && !string.IsNullOrEmpty(ele.voiceType) && fixedAvatarType == FixedAvatarType.None) {
                    StartCoroutine(PlayMotionVoice(ele));
                }
			});
		}
		else
		{
			if (fadeTime == null)
			{
				this.charAnim.CrossFadeQueued(ele.motion_name);
			}
			else
			{
				this.charAnim.CrossFadeQueued(ele.motion_name, fadeTime.Value);
			}
            if (isOwnPC && !string.IsNullOrEmpty(ele.voiceType) && fixedAvatarType == FixedAvatarType.None) {
                StartCoroutine(PlayMotionVoice(ele));
            }
		}
	}

    /// <summary>
    /// モーションボイス再生
    /// </summary>
    /// <param name="ele"></param>
    /// <returns></returns>
    private IEnumerator PlayMotionVoice(SysmotionElement ele)
    {
        var clip = charAnim.GetClip(ele.motion_name);
        if (clip == null || clip.wrapMode == WrapMode.Loop)
        {
            yield break;
        }

        FeaturesElement baseFeature = GlobalResources.instance.featuresData.GetBaseJob(fieldPlayer.FieldPlayerCtrl.featureType);
        yield return CommonUtilBase.StartCoroutine(VoiceSoundManager.instance.DownloadVoiceWithPlay(
                                                        (byte)baseFeature.id,
                                                        (byte)fieldPlayer.FieldPlayerCtrl.GetAvatar.sex_no,
                                                        ele.voiceType,
                                                        this.fieldPlayer.playerNo,
                                                        this.transform.position,
                                                        ele.voiceStartTime));
    }

    //----------------------------------------------------------
    // "自分と他プレイヤー" の機能の機能共通部分
    //----------------------------------------------------------

    private static string GetMobAnimationName(ActionAnimationType type)
    {
        switch (type)
        {
            default:
			case ActionAnimationType.None:
				return string.Empty;

            case ActionAnimationType.Standby:
                return "standby";

            case ActionAnimationType.Walk:
            case ActionAnimationType.Run:
                return "move";

            case ActionAnimationType.JumpBegin:
                return "jumpa";
            case ActionAnimationType.Jumping:
                return "jumpb";
            case ActionAnimationType.JumpEnd:
                return "jumpc";

            case ActionAnimationType.Step:
                return "stepf";

            case ActionAnimationType.Dead:
            case ActionAnimationType.DeadDown:
                return "dead";

            case ActionAnimationType.Damage:
            case ActionAnimationType.Blowed:
				return "damage";
        }
    }

    protected static SysmotionElement[] _mobSysMotionDic;
    protected static SysmotionElement[] mobSysMotionDic
    {
        get
        {
            if (_mobSysMotionDic == null)
            {
                CreateSysMotionDic();
            }

            return _mobSysMotionDic;
        }
    }

    private static void CreateSysMotionDic()
    {
        int typeCnt = Enum.GetNames(typeof(ActionAnimationType)).Length;
        _mobSysMotionDic = new SysmotionElement[typeCnt];
        for (int i = 0; i < typeCnt; i++)
        {
            ActionAnimationType type = (ActionAnimationType)i;
            SysmotionElement newEle = new SysmotionElement();
            newEle.motion_name = GetMobAnimationName(type);
            _mobSysMotionDic[(int)type] = newEle;
        }
    }

    public SysmotionElement GetSysMotion(ActionAnimationType atype)
    {
        if (isMob || isFixedAvatarMonster)
        {
            return mobSysMotionDic[(int)atype];
        }
        else
        {
            byte wtype = rightAvatarWeaponType;
            byte dwtype = dualAvatarWeaponType;
			if(this.ava == null){
				return null;
			}
			switch (atype)
            {
                case ActionAnimationType.None:
                    return null;

                case ActionAnimationType.Standby:
                    if (isSheathe)
                    {
                        return gr.sysMotionData.findElem((byte)ava.sex_no, 255, 0, "cm_standby");
                    }
                    return gr.sysMotionData.findElem((byte)ava.sex_no, wtype, dwtype, "standby");

                case ActionAnimationType.Walk:
                    if (isSheathe)
                    {
                        return gr.sysMotionData.findElem((byte)ava.sex_no, 255, 0, "cm_walk");
                    }
                    return gr.sysMotionData.findElem((byte)ava.sex_no, wtype, dwtype, "walk");

                case ActionAnimationType.Run:
                    if (isSheathe)
                    {
                        return gr.sysMotionData.findElem((byte)ava.sex_no, 255, 0, "cm_run");
                    }
                    return gr.sysMotionData.findElem((byte)ava.sex_no, wtype, dwtype, "run");

                case ActionAnimationType.JumpBegin:
                    //--------------------
                    if (isSheathe)
                    {
                        return gr.sysMotionData.findElem((byte)ava.sex_no, 255, 0, "cm_jumpa");
                    }
                    return gr.sysMotionData.findElem((byte)ava.sex_no, wtype, dwtype, "jumpa");

                case ActionAnimationType.Jumping:
                    //--------------------
                    if (isSheathe)
                    {
                        return gr.sysMotionData.findElem((byte)ava.sex_no, 255, 0, "cm_jumpb");
                    }
                    return gr.sysMotionData.findElem((byte)ava.sex_no, wtype, dwtype, "jumpb");

                case ActionAnimationType.JumpEnd:
                    //--------------------
                    if (isSheathe)
                    {
                        return gr.sysMotionData.findElem((byte)ava.sex_no, 255, 0, "cm_jumpc");
                    }
                    return gr.sysMotionData.findElem((byte)ava.sex_no, wtype, dwtype, "jumpc");

                case ActionAnimationType.Step:
                    //--------------------
                    return gr.sysMotionData.findElem((byte)ava.sex_no, wtype, dwtype, "stepf");

                case ActionAnimationType.Dead:
                    //--------------------
                    return gr.sysMotionData.findElem((byte)ava.sex_no, wtype, dwtype, "dead");

                case ActionAnimationType.DeadDown:
                    //--------------------
                    return gr.sysMotionData.findElem((byte)ava.sex_no, wtype, dwtype, "deaddown");

                case ActionAnimationType.Damage:
                    //--------------------
                    return gr.sysMotionData.findElem((byte)ava.sex_no, wtype, dwtype, "knockback");

                case ActionAnimationType.Blowed:
                    //--------------------
                    return gr.sysMotionData.findElem((byte)ava.sex_no, wtype, dwtype, "knockback");

                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// 再生するアニメーションの名前を取得
    /// </summary>
    /// <param name="atype"></param>
    /// <returns>AnimationClip.nameでそのまま再生できる名前</returns>
    public string GetAnimationName(ActionAnimationType atype)
    {
		SysmotionElement ele = this.GetSysMotion(atype);
		if(ele != null){
			return ele.motion_name;
		}
        return string.Empty;
    }


    //----------------------------------------------------------
    // "自分と他プレイヤー" の機能の機能共通部分
    //----------------------------------------------------------
    //指定したスクリーン座標が、このキャラの当たり判定にヒットしているかをチェックする

    public bool IsHitScreenPosition(Vector2 scPos, out float scDist, float limDist, float adjustRadius)
    {
        scDist = float.MaxValue;
        bool result = false;
		if (fldPlManager == null)
		{
			return false;
		}

		GameObject obj = this.gameObject;
		GameObject myPlayerObj = fldPlManager.GetMyPlayer();
		if(myPlayerObj != null){
			var dirObj = (myPlayerObj.transform.position - obj.transform.position);
			float dirLenSq = dirObj.sqrMagnitude;
			if(dirLenSq > limDist * limDist){
				return false;
			}
		}
		foreach (Cylinder cy in damage_areaS)
		{
			Vector3 wldPos = cy.Center;

			Vector3 cc = Camera.main.WorldToScreenPoint(wldPos);

			if(cc.z > 0 && 0 <= cc.x && cc.x < Screen.width && 0 <= cc.y && cc.y < Screen.height) {
				wldPos += Camera.main.transform.right.normalized * (cy.Radius + adjustRadius);
				Vector3 sc1 = Camera.main.WorldToScreenPoint(wldPos);
				if( (scPos - (Vector2)cc).sqrMagnitude < (((Vector2)sc1) - (Vector2)cc).sqrMagnitude && cc.z < scDist) {
					result = true;
					scDist = cc.z;
				}
			}
		}
		return result;
	}


    /// <summary>
    /// モンスター取得
    /// </summary>
    /// <returns>管理モンスター</returns>
    public Monster GetMonster()
    {
        return monster;
    }

    /// <summary>
    /// モブクラスの初期化処理
    /// </summary>
    /// <param name="response"></param>
    public virtual bool InitMob(MobInfoResponsePacket response, Monster inMonster, MobManager mobMane)
    {
		if(inMonster == null){
			return false;
		}
        isMob = true;
        this.gameObject.layer = AvabelLayerMask.inst.ENEMY;

        monster = inMonster;

        SetRunSpeed(monster.status_mspd);
        walkSpeed = monster.status_mspd;
        ConstantData.runSpeed = ConstantData.walkSpeed = monster.status_mspd;

        // モブオブジェクトを取得
        UnityEngine.Object resouce = mobMane.loadResouce(monster.msh_name);
        if (!resouce)
        {
            return false;
        }
        mobObject = (GameObject)Instantiate(resouce);
        mobObject.transform.parent = this.gameObject.transform;
        mobObject.transform.localPosition = Vector3.zero;
        mobObject.transform.localRotation = Quaternion.identity;

        this.avatar = mobObject;
        // モデルの子アニメーションを取得
        this.charAnim = mobObject.GetComponentInChildren<Animation>();
        // モデルの子トランスフォームを取得
        this.allTransforms = mobObject.GetComponentsInChildren<Transform>();
        // モデルのルートボーンを取得
        this.viewModelTrans = this.getBone("Hips");
        // モデルのレンダラーを取得
        this.viewModelRenderer = mobObject.GetComponentInChildren<SkinnedMeshRenderer>();

        // 不自然に座標が移動することへの対策
        // Cull Based On Clip Bounds 無効にしたらかなり良くなった
        var rootAnim = this.viewModelTrans.parent.GetComponent<Animation>();
        if(rootAnim != null){
            rootAnim.cullingType = AnimationCullingType.AlwaysAnimate;
            rootAnim.enabled = false;
            rootAnim.enabled = true;
        }

		// master探す
        this.masterBone = this.findMasterBone();
		// master無ければ作る
        if(this.masterBone == null){
            GameObject masterAnimObj = new GameObject("masterAnim");
            masterAnimObj.transform.parent = this.transform;
            masterAnim = masterAnimObj.AddComponent<Animation>();

            GameObject masterObj = new GameObject("master");
            masterObj.transform.parent = masterAnimObj.transform;
            masterBone = masterObj.transform;
        }

        if(this.fieldPlayer == null){
			this.fieldPlayer = this.GetComponent<FieldPlayer>();
		}

        this.fieldPlayer.playerName = inMonster.monster_jname;
        this.fieldPlayer.Init(GameConstants.PlayerType.Mob,GameConstants.TeamType.Empty);

        this.fieldPlayer.tall		= monster.tall;



		foreach(AnimationState anim in charAnim){
			if(anim.clip.name == ANIM_NAME_TURN_L ){
				hasTurnAnim		= true;
				break;
			}
		}

        // 取得したモデルに対して死亡アニメの時間を取得
        foreach (AnimationState anim in charAnim)
        {
            if (anim.clip.name == GetAnimationName(ActionAnimationType.Dead))
            {
                deadAnimTime = anim.length;
                break;
            }
        }

        var cylinder_cnt = 0;
		for(int i = 0; i < monster.damage_area.Length; i++){
			var damage_area = monster.damage_area[i];
			if(damage_area == null || damage_area.damage_radius == 0.0f){
				break;
			}

			cylinder_cnt++;
		}
		this.damage_area_dataS = new Cylinder[cylinder_cnt];
		this.damage_area_updated = true;

        //描画
        if (this.viewModelRenderer)
        {
			if (this.charAnim) {
				this.charAnim.Sample();
			}
            this.navMeshObstacle = Avabel.AutoGuide.AutoGuideUtils.SetPlayerObstacle(this);
        }

        if(inMonster.model_scale != 0.0f){
            this.transform.localScale = new Vector3( inMonster.model_scale, inMonster.model_scale, inMonster.model_scale);
        }

        if(inMonster.collision_id > 0)
        {
            var d = GlobalResources.instance.objectCollisionData.Find(inMonster.collision_id);
            if(d != null)
            {
                if(d.friend_collision || response.teamType != PlayerController.inst.fieldPlayer.teamType || response.teamType == null)
                {
                    GameObject obj = Instantiate(Resources.Load<GameObject>("collisions/pipe_colision/pipe_colision"));
                    obj.transform.localScale = new Vector3(d.shape.x, d.shape.y, d.shape.x);
                    obj.transform.SetParent(this.viewModelTrans, false);
                }
            }
            
        }
        AttachLightDirection(LightDirection);

		CommonUtilBase.RenderChange(this.gameObject, SceneManager.mobManager.Visible);
	    this.isRendering = SceneManager.mobManager.Visible;

	    return true;
    }

	public void ShowDebugHitSphere(bool visible) {
		if(debugWorkHitTgtObj == null && visible && isMob) {
			var attackTest = GameObject.Find("GameSystem/AttackTest").GetComponent<AttackTest>();
			GameObject blueSphere = attackTest.prefabBlueSphere;
			if(blueSphere != null) {
				// 生成する
				debugWorkHitTgtObj = new GameObject[monster.damage_area.Length];
				for(int i = 0; i < monster.damage_area.Length; i++) {
					var damage_area = monster.damage_area[i];
					if(damage_area.damage_radius == 0f) {
						debugWorkHitTgtObj[i] = null;
						continue;
					}
					var bone = getBone(damage_area.bone_name);

					debugWorkHitTgtObj[i] = Instantiate(blueSphere);
					debugWorkHitTgtObj[i].transform.parent = bone;
					debugWorkHitTgtObj[i].transform.localPosition = new Vector3(
						damage_area.position_x,
						damage_area.position_y,
						damage_area.position_z);
					debugWorkHitTgtObj[i].transform.localScale *= damage_area.damage_radius * 2;
					var mesh = debugWorkHitTgtObj[i].GetComponent<MeshRenderer>();
					mesh.enabled = visible;
				}
			}
		}

		if(debugWorkHitTgtObj != null) {
			// すでに生成している
			for(int i = 0; i < debugWorkHitTgtObj.Length; i++) {
				if(debugWorkHitTgtObj[i] != null) {
					var mesh = debugWorkHitTgtObj[i].GetComponent<MeshRenderer>();
					mesh.enabled = visible;
				}
			}
		}
	}

	/// <summary>
	/// 自分用初期化
	/// </summary>
	public void InitPC()
	{
		seatId = SeatNo.None;
		isOPC = false;
		isMob = false;
		this.m_condition_manager.StartNormal(this.overheadPanel);

		this.passib = default (IncompletePassibInfo);
		this.buf = default (IncompleteBufInfo);
		this.serverStatus = default(IncompleteStatusInfo);
		finalStatus = default(StatusInfo);

		aliveTime = 30f;
		isDead = false;
		isHitStoping = false;
		hitStopEndTime = Time.time;
		moveDirection = Vector3.zero;
		moveCancelTime = 0f;
		jumpCount = 0;
		isLandingWaiting = false;
		isInitializedPos = false;
		remTime = Time.time + aliveTime;
		inputTypeQueueCnt = 0;

		forceVelocity = Vector3.zero;
		moveToPosFinished = true;

		isEmotioning = false;
		isEmotionEnding = false;
		emotionEle = null;

		foreach(AnimationState anim in charAnim){
			anim.speed = 1f;
		}

		SheatheCancel();

		if(weaponObjRenderer != null && !weaponObjRenderer.enabled){
			weaponObjRenderer.enabled = true;
		}

		weaponObj = null;
		weaponObjRenderer = null;

		if(leftWeaponObjRenderer != null && !leftWeaponObjRenderer.enabled){
			leftWeaponObjRenderer.enabled = true;
		}

		leftWeaponObj = null;
		leftWeaponObjRenderer = null;

		if (attackCollisionManager != null) {
			attackCollisionManager.Dispose();
		}
	}

	//自分以外のプレイヤー用初期化
	private static int updateSetAvatarCount = 0;
	private static int updateSetAvatarMax = 1;

	public bool InitOPC(AvatarDisplay inAva, GameConstants.PlayerType plType, int plNo, string plName, int guildNo, int alliNo)
	{
		if(!playerLayer.HasValue)
		{
			playerLayer = AvabelLayerMask.inst.PLAYER;
		}
		this.gameObject.layer = playerLayer.Value;

		isOPC = true;

		SetRunBaseSpeed(GlobalResources.instance.fixedCameraSettingsData.GetPlayerRunSpeed(NetManager.inst.channelFieldNo));

		fieldPlayer = gameObject.GetComponent<FieldPlayer>();
		fieldPlayer.enabled = true;
		fieldPlayer.Init(plType , GameConstants.TeamType.Pc);
		fieldPlayer.playerNo = plNo;
		fieldPlayer.playerName = plName;
        fieldPlayer.guildNo = guildNo;
        fieldPlayer.alliNo = alliNo;

		this.isPartyMemberPrevFrame = this.isPartyMember = PartyManager.inst.IsPartyMember(this.fieldPlayer.playerNo);

		var _qt = SceneManager.inst.graphicConfig.GetAvatarQuality(this);

		if( PvController.m_inst != null && PvController.m_inst.isMonsterAvatarRules ){
			this.tempAvatarSexNo = -1;
			this.SetAvatar(avatargen.GetTempAvatarModel(this.tempAvatarSexNo.Value), this.ava);
		}else{
			this.tempAvatarSexNo = (inAva != null ? inAva.sex_no : -1);
			this.SetAvatar(avatargen.GetTempAvatarModel(this.tempAvatarSexNo.Value), this.ava);
		}

		if(inAva != null){
			ReserveSetAvatarTask(inAva, inAva.GetWeaponCategory(), _qt);
		}

		
		// ダメージ判定データ
		this.damage_area_dataS = new Cylinder[1];

		if( !this.isEmotioning && this.emotionEle != null && this.emotionEle.loopFlag )
		{
			byte wtype = emotionEle.weapon_category == 0 ? rightAvatarWeaponType : (byte)255;
			byte dwtype = emotionEle.weapon_category == 0 ? dualAvatarWeaponType : (byte)0;
			var anime_motion_name = gr.sysMotionData.findElem((byte)ava.sex_no, wtype, dwtype, emotionEle.motion_type2);
			AnimPlayWrapper(anime_motion_name);
			this.isEmotioning = true;
			WeaponDispChange(false);
		}

		if (!this.isObjNPC){
			this.shadowObj = EffectManager.SetShadowObject(this.gameObject);
		}
		this.isCalcGround = (st_calc_ground & 1) == 0;
		st_calc_ground++;
		var _hide = this.serverStatus.hidding;
		set_finalStatus_hidding((_hide != null) ? _hide.Value : (this.buf.hide_restTime > 0f) ? true : false);
		if(this.isHiding){
			this.ChangeModelRendererForHide(true);
		}
		return true;
	}

	/// <summary>
	/// セットアバタータスク用情報群
	/// </summary>
	class AvatarInfo
	{
		public AvatarDisplay avaDisp;
		public byte weaponCate;
		public Config.GraphicConfig.QualityType gQuality;

		public AvatarInfo(AvatarDisplay ava, byte wepCate, Config.GraphicConfig.QualityType gQuality)
		{
			avaDisp = ava;
			weaponCate = wepCate;
			this.gQuality = gQuality;
		}
	}

	AvatarInfo reserveAvatarInfo
	{
		get;
		set;
	}
	AvatarInfo generatingAvatarInfo
	{
		get;
		set;
	}

	Config.GraphicConfig.QualityType currentGraphicQuality
	{
		get;
		set;
	}

	//	現在使用中の描画品質
	public Config.GraphicConfig.QualityType UsingGraphicsQuality {
		get{
			if(this.generatingAvatarInfo != null){
				return this.generatingAvatarInfo.gQuality ;
			}

			if(this.reserveAvatarInfo != null){
				return this.reserveAvatarInfo.gQuality;
			}

			return this.currentGraphicQuality;
		}
	}
	// 使用中のAvatar(ダウンロード待ちの)
	AvatarDisplay UsingAvatarDisplay {
		get{
			if(this.generatingAvatarInfo != null){
				return this.generatingAvatarInfo.avaDisp ;
			}

			if(this.reserveAvatarInfo != null){
				return this.reserveAvatarInfo.avaDisp;
			}

			return this.ava;
		}
	}

    protected void UpdateSetAvatarTask()
    {
        if(this.reserveAvatarInfo != null && this.generatingAvatarInfo == null && updateSetAvatarCount < updateSetAvatarMax && !HairSalonManager.Instance && this.isRendering)
        {
            CommonUtilBase.StartCoroutine(SetAvatarTask(this.reserveAvatarInfo));
            this.reserveAvatarInfo = null;
        }
    }

	private IEnumerator SetAvatarTask(AvatarInfo avatarInfo)
	{
		this.generatingAvatarInfo = avatarInfo;
		updateSetAvatarCount++;

		// 固定アバターを使用しているか
		if(PvController.m_inst != null && PvController.m_inst.IsUseFixedAvatar(this.fieldPlayer.teamType)){
			yield return PvController.m_inst.LoadFixedAvatar( this );
		}else{
			yield return AvatarUtil.SetAvatarTask(this, avatarInfo.avaDisp, avatarInfo.weaponCate, 255, avatarInfo.gQuality);
		}

		updateSetAvatarCount--;

		this.generatingAvatarInfo = null;
		if (avatarInfo.gQuality != Config.GraphicConfig.QualityType.Low)
		{
			this.tempAvatarSexNo = null;
		}
	}

	public void ReserveSetAvatarTask(AvatarDisplay inAva, byte inWepCate, Config.GraphicConfig.QualityType gQuality)
	{
		if(this.m_avatar){
			var _tas = this.tempAvatarSexNo;
			if(_tas == -1 && _tas != null){
				if(!PvController.m_inst || !PvController.m_inst.isMonsterAvatarRules){
					// tempAvatarで自動生成したアバターを性別に合わせて差し替える
					this.SetAvatar(avatargen.GetTempAvatarModel(inAva.sex_no), this.ava);
					this.tempAvatarSexNo = inAva.sex_no;
				}
			}
		}
		this.reserveAvatarInfo = new AvatarInfo(inAva, inWepCate, gQuality);
	}

	/// <summary>
	/// ダウンロード待ちAVA情報があったらそれと入れ替えて、
	/// 待ちAVA情報を上書きする。
	/// </summary>
	public void OverWriteReserveAvatarTask(AvatarDisplay inAva, byte inWepCate, Config.GraphicConfig.QualityType gQuality)
	{
		AvatarDisplay ava = null;
		if(this.generatingAvatarInfo != null){
			ava = this.generatingAvatarInfo.avaDisp ;
		}else if(this.reserveAvatarInfo != null){
			ava = this.reserveAvatarInfo.avaDisp;
		}
		// ダウンロード待ちになっているAVAの外見情報を引き継ぐ
		if(ava != null){
			inAva.sex_no	= ava.sex_no;
			inAva.faceId	= ava.faceId;
			inAva.hairId	= ava.hairId;
			inAva.bodyColorId	= ava.bodyColorId;
			inAva.hairColorId	= ava.hairColorId;
			inAva.SetFromIds();
		}
		this.reserveAvatarInfo = new AvatarInfo(inAva, inWepCate, gQuality);
	}

	public void UpdateGraphicsQualityByOptionSetting()
	{
		var quality = SceneManager.inst.graphicConfig.GetAvatarQuality(this);
		this.UpdateGraphicsQuality(quality);
		this.UpdatePetInfo();
	}

	/// <summary>
	/// アバター描写品質の変更
	/// </summary>
	/// <param name="gQuality"></param>
	private void UpdateGraphicsQuality(Config.GraphicConfig.QualityType gQuality)
	{
		bool isRelaod = false;
		if(this.reserveAvatarInfo != null){
			if(this.reserveAvatarInfo.gQuality != gQuality){
				isRelaod = true;
			}
		}else if(this.generatingAvatarInfo != null){
			if(this.generatingAvatarInfo.gQuality != gQuality){
				isRelaod = true;
			}
		}else{
			if(this.currentGraphicQuality != gQuality){
				isRelaod = true;
			}
		}
		if(isRelaod)
		{
			this.ReserveSetAvatarTask(this.UsingAvatarDisplay, this.equip_weapon_category, gQuality);
		}
	}

    public void SetAvatar(GameObject new_avatar, AvatarDisplay new_avatar_info)
	{
		this.SetAvatar(new_avatar, new_avatar_info, this.currentGraphicQuality);
	}

	public void SetAvatar(GameObject new_avatar, AvatarDisplay new_avatar_info, Config.GraphicConfig.QualityType gQuality)
	{
        if (this.m_avatar != null)
        {
			if (isEmotioning)
			{
				EndEmotion();
			}

			this.SheatheCancel();

			this.UnloadAvatarAsset();

			this.m_avatar.transform.parent = null;
			GameObject.Destroy(this.m_avatar);
            this.m_avatar = null;

			this.weaponObj = null;
			this.leftWeaponObj = null;
		}

        this.ava = (new_avatar_info == null) ? (new AvatarDisplay()) : (new_avatar_info);
        this.m_avatar = new_avatar;

        this.m_avatar.transform.parent = this.transform;
		this.m_avatar.transform.localPosition = Vector3.zero;
		this.m_avatar.transform.localRotation = Quaternion.identity;

		var _scAdd = 1f + this.ScaleAdd;
		this.m_avatar.transform.localScale = new Vector3(_scAdd, _scAdd, _scAdd);

		this.charAnim = this.m_avatar.GetComponentInChildren<Animation>();
		if(isOwnPC)
		{
			charAnim.cullingType = AnimationCullingType.AlwaysAnimate;
		}
		this.allTransforms = this.m_avatar.GetComponentsInChildren<Transform>();
		this.viewModelTrans = this.getBone("Hips");
		this.rightWeaponTrans = this.getBone("RightWeapon");
		this.leftWeaponTrans = this.getBone("LeftWeapon");
		this.viewModelRenderer = this.viewModelTrans.GetComponent<Renderer>();

        this.masterBone = this.findMasterBone();
        if (this.masterBone == null)
        {
            GameObject masterAnimObj = new GameObject("masterAnim");
            masterAnimObj.transform.parent = this.transform;
            masterAnim = masterAnimObj.AddComponent<Animation>();

            GameObject masterObj = new GameObject("master");
            masterObj.transform.parent = masterAnimObj.transform;
            masterBone = masterObj.transform;
        }

        var gr = GlobalResources.instance;


        var sd = gr.sysMotionData;
        var ani = this.m_avatar.GetComponent<Animation>();

        
		var selSkill = CommonUtil.GetCheckEquipType(this.rightAvatarWeaponType, (SkillItemElement.DualWeaponType)this.dualAvatarWeaponType);
        for (int i = 0; i < sd.element_count; ++i)
        {
            SysmotionElement el = sd.elements[i];
            if (this.ava.sex_no == el.sex_no)
            {
                if (el.weapon_category != 255 && el.weapon_category == selSkill)
                {
                    AnimationClip anim = el.animClip;
                    if(anim != null)
                    {
                        ani.AddClip(anim, anim.name);

                        if (el.motion_type == "jumpa")
                        {
                            jumpUpAnimTime = anim.length;
                        }
                    }
                }
                else if (el.weapon_category == 255)
                {
                    AnimationClip anim = el.animClip;
                    if (anim != null)
                    {
                        ani.AddClip(anim, anim.name);

                        if (el.motion_type == "jumpa")
                        {
                            jumpUpAnimTime = anim.length;
                        }
                    }
                }
            }
        }

		// アバター再設定後の再生
		if (this.isDead)
		{
			var _ele = this.gr.sysMotionData.findElem((byte)ava.sex_no, equip_weapon_category, dual_weapon_type, "deaddown");
			var fmn = _ele.motion_name;
			if(this.charAnim[fmn] != null){
				AnimPlayWrapper(_ele);
			}
		}
		else if(emotionEle != null && emotionEle.loopFlag)
		{
			byte wtype = emotionEle.weapon_category == 0 ? rightAvatarWeaponType : (byte)255;
			byte dwtype = emotionEle.weapon_category == 0 ? dualAvatarWeaponType : (byte)0;
			AnimPlayWrapper(gr.sysMotionData.findElem((byte)ava.sex_no, wtype, dwtype, emotionEle.motion_type2));
			isEmotioning = true;
			WeaponDispChange(false);
		}
		else
		{
			var ele = this.gr.sysMotionData.findElem((byte)ava.sex_no, rightAvatarWeaponType, dualAvatarWeaponType, "standby");
			if (ele != null && ele.motion_name != null && this.charAnim[ele.motion_name] != null)
			{
				InitWeaponTrans();
				AnimPlayWrapper(ele);
			}
		}
		this.SheatheCancel();


		if (this.isHiding)
		{
			this.ChangeModelRendererForHide(true);
		}

		this.currentGraphicQuality = gQuality;

        AttachLightDirection(LightDirection);
		if(this.isOPC){
			var tv = SceneManager.opcManager.Visible;
			CommonUtilBase.RenderChange(this.gameObject, tv);
			this.isRendering = tv;
			if(this.PetCtrl){
				this.PetCtrl.IsVisible = tv;
			}
		}
	}

	public void SetLightDirection()
    {
        GameObject light = GameObject.Find(LightObjectName);
        if (light)
        {
            // ライトの角度をラジアンで保持
            Vector3 lightRotation = light.transform.localRotation.eulerAngles * Mathf.Deg2Rad;
            LightDirection = lightRotation;
        }
        else
        {
            LightDirection = Vector3.zero;
        }
        AttachLightDirection(LightDirection);
    }

    protected void AttachLightDirection(Vector3 direction)
    {
        Vector4 lightDirection = new Vector4(direction.x, direction.y, direction.z);

		if(!this.viewModelRenderer){
			return;
		}

		var renderer = this.viewModelRenderer.gameObject.GetComponentsInChildren<Renderer>();
		foreach (var attachRenderer in renderer)
		{
			foreach (var material in attachRenderer.materials)
			{
				material.SetVector(AvabelShaders.lightDirectionId, lightDirection);
			}
		}
    }

    public void AttachLightDirection()
    {
        AttachLightDirection(LightDirection);
    }

	/// <summary>
	/// 他キャラと重ならないようにブロックする
	/// </summary>
	protected virtual bool AdjustVelocity(ref Vector3 vel)
	{
		return IsMob ? AdjustVelocity_Mob(ref vel) : AdjustVelocity_PC(ref vel);
	}

	/// <summary>
	/// 当たり判定の境界を計算する
	/// </summary>
	public Bounds CalculateHitBounds()
	{
		float rate = IsMob ? 0.6666667f : 0.4f;
		Cylinder[] cylinders = damage_areaS;
		Vector3 bmin = new Vector3(float.MaxValue, 0, float.MaxValue);
		Vector3 bmax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		foreach(Cylinder cy in cylinders){
			var local = cy.Center - transform.position;
			float r = cy.Radius * rate;
			Vector3 d = new Vector3(r, cy.HalfHeight, r);
			Vector3 m = local - d;
			bmin.x = Mathf.Min(bmin.x, m.x);
			bmin.y = Mathf.Min(bmin.y, m.y);
			bmin.z = Mathf.Min(bmin.z, m.z);
			var p = local + d;
			bmax.x = Mathf.Max(bmax.x, p.x);
			bmax.y = Mathf.Max(bmax.y, p.y);
			bmax.z = Mathf.Max(bmax.z, p.z);
		}
		return new Bounds((bmin + bmax) * 0.5f, bmax - bmin);
	}

	/// <summary>
	/// 対象キャラとの当たり判定。当たっていれば進行方向の速度を止める
	/// </summary>
	protected bool HitCheck(FieldPlayerController tgtObj, Vector3 next_pos, float cylinderHeight, ref Vector3 vel) {
		Capsule capsule = null;
		Sphere3 sphere3 = null;
		foreach (Cylinder cy in tgtObj.damage_areaS)
		{
			var hit = tgtObj.IsMob ?
				cy.isHit(0.6666667f, next_pos, colisionRadius, cylinderHeight) :
				cy.isHit(0.4f, next_pos, colisionRadius, cylinderHeight)
			;
			if( !hit && this.skillContoroler.isAttacking() && tgtObj.monster != null && tgtObj.monster.not_slip_through_by_skill ){
				var pos = this.transform.position;
				pos.y += this.viewModelTrans.position.y - this.transform.position.y;
				capsule = capsule == null ? new Capsule(pos, vel, this.colisionHeight) : capsule.Reset(pos, vel, this.colisionHeight);
				sphere3 = sphere3 == null ? new Sphere3(cy.Center, cy.Radius) : sphere3.Reset(cy.Center, cy.Radius);
				hit = capsule.Hit(sphere3);
			}
			if(hit){
				var dir = cy.Center - transform.position;
				dir.y = vel.y;
				if(Vector3.Dot(dir, vel) >= 0.0f){
					vel.x = 0.0f;
					vel.z = 0.0f;
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// モブの他キャラとの重なり防止
	/// </summary>
	protected bool AdjustVelocity_Mob(ref Vector3 vel)
	{
		// モブ相手
		if(this.isStepping|| (this.skillContoroler.isAttacking() && this.skillContoroler.UsingSkillElement.ignore_user_collision) ){
			return false;
		}
		var pos = this.transform.position + vel;
		pos.y += this.viewModelTrans.position.y - this.transform.position.y;
		float h = this.colisionHeight * 3f;

		// 自分のプレイヤーと当たり判定チェック -------------------------
		PlayerController tgtObj = PlayerController.inst;
		if(tgtObj != null && tgtObj.fieldPlayer != null){

			if(tgtObj.fieldPlayer.SeatId == this.fieldPlayer.SeatId 
			|| tgtObj.fieldPlayer.teamType == GameConstants.TeamType.Empty
			){
				// 自分
			}else{
				return this.HitCheck(tgtObj, pos, h, ref vel);
			}
		}
		return false;
	}

	/// <summary>
	/// OPC相手
	/// </summary>
	protected virtual bool AdjustVelocity_PC(ref Vector3 vel)
	{
		var isWVWServer = GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo);
		var pos = this.transform.position + vel;
		pos.y += this.viewModelTrans.position.y - this.transform.position.y;
		float h = this.colisionHeight * 3f;

		// 技を使用していた場合他人の干渉をブロックしない
		var isNotInfluenced = this.isStepping || (this.skillContoroler.isAttacking() && this.skillContoroler.UsingSkillElement.ignore_user_collision);

		// OPC用判定
		if(SceneManager.opcManager != null && !isNotInfluenced && !isWVWServer && TowerAttackController.m_inst == null){
			foreach(FieldPlayerController j in SceneManager.opcManager){
				if(j.isRendering == false 
					|| j.fieldPlayer.teamType == this.fieldPlayer.teamType 	// 自分と同じなら
					|| j.fieldPlayer.teamType == GameConstants.TeamType.Empty  	// チームタイプがNoTEAMなら
					|| j.IsDead									// 死亡中は除外
				){
					continue;
				}
				if(this.HitCheck(j, pos, h, ref vel))
				{
					return true;
				}
			}
		}

		// MOB用判定
		if(SceneManager.mobManager != null){
			foreach(FieldPlayerController j in SceneManager.mobManager){
				if(isNotInfluenced){
					if(j.monster == null
					|| (j.monster != null && !j.monster.not_slip_through_by_skill)
					){
						continue;
					}
				}
				if(j.isRendering == false 
						|| j.fieldPlayer.teamType == this.fieldPlayer.teamType 		// 自分と同じなら
						|| j.fieldPlayer.teamType == GameConstants.TeamType.Empty  	// チームタイプがNoTEAMなら
						|| j.IsDead									// 死亡中は除外
				){
					continue;
				}
				if(this.HitCheck(j, pos, h, ref vel))
				{
					return true;
				}
			}
		}
		return false;
	}

	//----------------------------------------------------------
	// モンスター固有の機能
	//----------------------------------------------------------

	/// <summary>
	/// ジャンプ時の挙動を実行する（共通処理）
	/// </summary>
	/// <param name="inputDirection"></param>
	public virtual void StartJump(Vector3 inputDirection)
	{
		bool run = inputDirection.magnitude > 0.5;
		float speed = run ? runSpeed : walkSpeed;
		jumpCount = isJumping ? (jumpCount + 1) : 1;
		moveDirection = (inputDirection * speed) + (moveFloor.moveDelta / Time.deltaTime); //移動床の移動量
		isJumpRise = true;
		//----------------------
		InitWeaponTrans();
		AnimPlayWrapper(GetSysMotion(ActionAnimationType.JumpBegin));
		jumpStartHeight = transform.position.y;
		jumpStartTime = Time.time - Time.deltaTime;
		jumpRevisionFlag = false;
	}

	/// <summary>
	/// 待ち受け挙動
	/// </summary>
	public virtual void DoIdling()
	{
		moveDirection = Vector3.zero;

		if (this.blowedEnable)
		{
			InitWeaponTrans();
			AnimPlayWrapper(GetSysMotion(ActionAnimationType.Blowed));
		}
		else if (this.hitMotionRestTime <= 0)
		{
			AnimCrossFadeWrapper(GetSysMotion(ActionAnimationType.Standby), 0.2f);
		}
	}

	/// <summary>
	/// モブの待ち受け挙動
	/// </summary>
	public virtual void DoMobIdling()
	{
		if ( this.blowedEnable ){
			InitWeaponTrans();
			AnimPlayWrapper(GetSysMotion(ActionAnimationType.Blowed));
		}else if ( this.hitMotionRestTime <= 0f )
		{
			transform.rotation = Quaternion.Euler(this.moveEndRot);

			InitWeaponTrans();
			AnimCrossFadeWrapper(GetSysMotion(ActionAnimationType.Standby), 0.2f);
		}
		moveDirection = Vector3.zero;
	}

	/// <summary>
	/// 歩いている時の挙動を実行する（共通処理）
	/// </summary>
	/// <param name="inputDirection"></param>
	public virtual void DoWalking(Vector3 inputDirection)
	{
		InitWeaponTrans();
		AnimCrossFadeWrapper(GetSysMotion(ActionAnimationType.Run), 0.2f);
		moveDirection = inputDirection * runSpeed;
		transform.LookAt(transform.position + moveDirection);
	}

	/// <summary>
	/// 予約座標への移動時処理
	/// </summary>
	public virtual void DoMobWalking()
	{
		Vector3 nowToTo = moveToPos - this.transform.position;
		Vector2 xzDelta = new Vector2(nowToTo.x, nowToTo.z);
		if (xzDelta.sqrMagnitude < 0.0625f) // 0.25 * 0.25 = 0.0625
		{
			this.moveToPosFinished = true;
			if (this.moveFloor.onMoveFloor)
			{
				moveToPos = this.transform.position;
			}
			else
			{
				//誤差の修正
				charCtrl.Move(nowToTo);
			}
			moveDirection = Vector3.zero;
		}
		else
		{
			moveDirection = (moveToPos - transform.position).normalized * runSpeed;

			Vector3 nextPos = transform.position + moveDirection;
			// 目標座標へ移動しながら向きも目標を向ける
			Vector3 fixYNext = nextPos;
			fixYNext.y = transform.position.y;
			transform.LookAt(fixYNext);

			AnimCrossFadeWrapper(GetSysMotion(ActionAnimationType.Run), 0.2f);

			InitWeaponTrans();
		}

		// 固定プレイヤーは離れすぎたらワープ
		if(fieldPlayer.playerType == GameConstants.PlayerType.FIXED)
        {
            TransformWarp(this.moveToPos);
        }
    }

	/// <summary>
	/// ローリング用 ( プレイヤー, モブ兼用 )
	/// </summary>
	/// <param name="inputDirection"></param>
	public void StartRolling(Vector3 inputDirection)
	{
		if (inputDirection.magnitude > 0.1){
			StartRolling(Quaternion.LookRotation(inputDirection));
		}else{
			StartRolling(transform.rotation);
		}
	}
	/// <summary>
	/// ローリング用
	/// </summary>
	/// <param name="rotation">ローリングしたい角度</param>
	public virtual void StartRolling(Quaternion rotation)
	{
		transform.rotation = rotation;
		moveDirection = transform.rotation * Vector3.forward;
		var speed = stepSpeed;
		moveDirection.y += stepJumpSpeed;
		isStepping = true;
		this.stepStartTime = Time.time;
		this.currentStepTime = stepTime;
		InitWeaponTrans();
		AnimPlayWrapper(GetSysMotion(ActionAnimationType.Step));

		moveDirection *= speed;
		invincible_resttime = stepTime + 0.1f + this.finalStatus.rolling_invincibleTimeAdd;
	}

	/// <summary>
	/// エモーション開始時の挙動を開始
	/// </summary>
	/// <param name="in_emotionEle"></param>
	public virtual void StartEmotion(EmotionElement in_emotionEle)
	{
		if (isEmotioning && charAnim.IsPlaying(GetAnimationName(ActionAnimationType.Standby)))
		{
			isEmotioning = false;
		}

		if (isEmotioning || in_emotionEle == null)
		{
			return;
		}

		moveDirection = Vector3.zero;

		if (!in_emotionEle.weapon_Disp || !isSheathe)
		{
			WeaponDispChange(false);
		}
		charAnim.Stop();
		this.InitWeaponTrans();
		byte wtype = in_emotionEle.weapon_category == 0 ? rightAvatarWeaponType : (byte)255;
		byte dwtype = in_emotionEle.weapon_category == 0 ? dualAvatarWeaponType : (byte)0;
		var emoAnimName = gr.sysMotionData.findElem((byte)ava.sex_no, wtype, dwtype, in_emotionEle.motion_type1);
		var motion_name = emoAnimName != null ? emoAnimName.motion_name : null;
		float aliveTime = in_emotionEle.motion1_playTime;
		AnimPlayWrapper(emoAnimName);
		foreach(AnimationState anim in charAnim){
			if(anim.name == motion_name){
				aliveTime = anim.length;
			}
		}

		emotionEndTime = Time.time + aliveTime;

		if (!in_emotionEle.loopFlag)
		{
			isEmotionEnding = true;
			AnimCrossFadeQueuedWrapper(GetSysMotion(ActionAnimationType.Standby));
		}
		this.emotionEle = in_emotionEle;
		if( this.emotionEle.action_tag_name != string.Empty )
		{
			var obj = SceneManager.objectManager.GetNearPosObject( this.transform.position, 2.0f, this.emotionEle.action_tag_name );
			if( obj != null ){
				var type = ObjectManager.GetObjType(this.emotionEle.action_tag_name);
				switch(type){
					case ObjectManager.ObjType.Chair:
						this.SetMoveImmediate(
							ObjectManager.GetSitInChairPos( obj.transform ),
							obj.transform.rotation.eulerAngles );
						break;
				}
			}
		}
		var effect_data = emotionEle.GetRandomStartEffect(this.m_emotion_effect_random_value);
		// エモーション中エフェクト生成
		if(effect_data != null){
			EffectManager.StartEffect(
				delegate(EffectController result) {
					if (result == null || this == null) { return; }
					result.transform.parent = this.transform;
					result.transform.localPosition = Vector3.zero;
					result.transform.localRotation = new Quaternion();
					if(in_emotionEle.loopFlag){
						result.autoDestroy = false;
					}
					this.m_emotion_effect = result;
				},
				effect_data.effect_id,
				effect_data.play_time, 0.0f);
		}

		isEmotioning = true;
	}

	/// <summary>
	/// エモーション状態を初期化する
	/// </summary>
	public void EmotionInit()
	{
		if (this.emotionEle != null)
		{
			if (!emotionEle.weapon_Disp || !isSheathe)
			{
				if (IsModelRender)
				{
					WeaponDispChange(true);
				}
			}
		}
		this.emotionEle = null;
		isEmotioning = false;
		isEmotionEnding = false;
		isEmotionBreakUsable = false;
		this.EmotionEffectInit();
	}

	/// <summary>
	/// エモーション中エフェクトを削除する
	/// </summary>
	public void EmotionEffectInit()
	{
		if(this.m_emotion_effect != null)
		{
			EffectManager.inst.RemoveEffect(this.m_emotion_effect);
		}
	}

	public void EndEmotion()
	{
		EmotionEffectInit();

		if (!isEmotioning || this.emotionEle == null)
		{
			return;
		}

		if (this.emotionEle.loopFlag && !isEmotionEnding)
		{
			if (this.isMob) {
				OnEndMimesisEmotion();
			}
			else {
				byte wtype = this.emotionEle.weapon_category == 0 ? this.rightAvatarWeaponType : (byte)255;
				byte dwtype = this.emotionEle.weapon_category == 0 ? this.dualAvatarWeaponType : (byte)0;

				float aliveTime = this.emotionEle.motion3_playTime;
				var emoAnimName = gr.sysMotionData.findElem((byte)this.ava.sex_no, wtype, dwtype, this.emotionEle.motion_type3);
				if(emoAnimName != null){
					var motion_name = emoAnimName.motion_name != null ? emoAnimName.motion_name : null;
					foreach(AnimationState anim in charAnim){
						if(anim.name == motion_name){
							aliveTime = anim.length;
						}
					}

					AnimPlayWrapper(emoAnimName);
				}

				isEmotionEnding = true;
				emotionEndTime = Time.time + aliveTime;
				AnimCrossFadeQueuedWrapper(GetSysMotion(ActionAnimationType.Standby));
			}
		} else if (!this.emotionEle.loopFlag) {
			AnimCrossFadeWrapper(GetSysMotion(ActionAnimationType.Standby));
			this.EmotionInit();
		}
	}

	/// <summary>
	/// エモーション中の挙動を実行する（共通処理）
	/// </summary>
	public void EmotionIdling()
	{
		ResetAliveTime();
	}


	/// <summary>
	/// マスターボーンのトランスフォームをボーンの情報から取得する
	/// </summary>
	/// <returns></returns>
	private Transform findMasterBone()
	{
        var allTransforms = this.GetComponentsInChildren<Transform>();
        Transform trans = null;
        foreach (Transform t in allTransforms)
        {
            if (t.name == "master") {
                trans = t;
                break;
            }
        }
		return trans;
	}

	/// <summary>
	/// マスターアニメーション初期化処理
	/// </summary>
	public void RemoveAllMasterAnimClip()
	{
        if (masterAnim != null)
        {
            List<string> del_list = new List<string>();
            foreach (AnimationState state in masterAnim)
            {
                del_list.Add(state.clip.name);
            }

            foreach (string del_name in del_list)
            {
                masterAnim.RemoveClip(del_name);
            }
		}
	}


	//モーション設定
	public void SetStandbyAnimation()
	{
        InitWeaponTrans();
        AnimPlayWrapper(GetSysMotion(ActionAnimationType.Standby));
	}

	/// <summary>
	/// 離れすぎていたらワープ(強制移行)させる処理
	/// </summary>
	/// <param name="in_pos"></param>
	private void TransformWarp(Vector3 in_pos)
	{
        var dist = in_pos - transform.position;
        if (dist.magnitude > 8f)
        {
            //ワールド座標の座標を操作対象の座標に設定
            transform.position = in_pos;
        }
	}

	/// <summary>
	/// 武器表示モデルのMeshRendererを有効/無効設定
	/// </summary>
	/// <param name="enable">設定値(有効/無効)</param>
	public bool WeaponDispChange(bool enable)
	{
		if ( weaponObj == null || (this.dual_weapon_type != 0 && leftWeaponObj == null) ){
			FindWeaponObject();
		}
		if ( weaponObj != null ){
			SetObjDisp(weaponObj, enable);
			if ( leftWeaponObj != null ){
				SetObjDisp(leftWeaponObj, enable);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// 武器に付けた武器残像表示の有効/無効設定
	/// </summary>
	/// <param name="enable">設定値(有効/無効)</param>
	private void WeaponTrailDispChange(bool enable)
	{
		if ( weaponObj == null || (this.dual_weapon_type != 0 && leftWeaponObj == null) ){
			FindWeaponObject();
		}
		if ( weaponObj != null ) {
			MeleeWeaponTrail mesh = weaponObj.GetComponentInChildren<MeleeWeaponTrail>();
			if(mesh)
			{
				mesh.Use = enable;
			}
			if (leftWeaponObj != null)
			{
				mesh = leftWeaponObj.GetComponentInChildren<MeleeWeaponTrail>();
				if (mesh != null)
				{
					mesh.Use = enable;
				}
			}
		}
	}

	private void SetObjDisp(GameObject obj, bool enable)
	{
		if (obj != null)
		{
			obj.GetComponent<Renderer>().enabled = enable;
            //子Objectの表示/非表示設定
            foreach (Transform childTrans in obj.transform)
            {
                //childに対して処理を再帰的に行う
                CommonUtilBase.SetActiveRecursively( childTrans.gameObject, enable);
            }
        }
	}

	protected void FindWeaponObject()
	{
		if (rightWeaponTrans == null)
		{
			rightWeaponTrans = getBone("RightWeapon");
		}

        //武器の取得
        if (weaponObj == null && rightWeaponTrans != null && rightWeaponTrans.childCount >= 1)
        {
            weaponObj = rightWeaponTrans.GetChild(0).gameObject;
            weaponObjRenderer = weaponObj.GetComponent<Renderer>();
        }


		if (leftWeaponTrans == null)
		{
			leftWeaponTrans = getBone("LeftWeapon");
		}

		if (leftWeaponObj == null && leftWeaponTrans != null && leftWeaponTrans.childCount >= 1)
		{
			leftWeaponObj = leftWeaponTrans.GetChild(0).gameObject;
			this.leftWeaponObjRenderer = leftWeaponObj.GetComponent<Renderer>();
        }
	}

	private IEnumerator HideExec()
	{
		if(this.fieldPlayer.playerType == GameConstants.PlayerType.Mob){
			if(SceneManager.mobManager == null || !SceneManager.mobManager.IsMobHideOnOff){
				yield break;
			}
		}
		if (this.isRendering && this.isHiding && !this.isChangedModelDisplayForHide)
		{
			this.isChangedModelDisplayForHide = true;
			if(GameSystemBase.isOldVerServer)
			{
				yield return new WaitForSeconds(0.8f);
			}
			this.ChangeModelRendererForHide(true);
		}
		else if (this.isRendering && !this.isHiding){
			if( this.viewModelRenderer == null || !this.viewModelRenderer.enabled ){
				if (this.isChangedModelDisplayForHide){
					this.ChangeModelRendererForHide(false);
					yield break;
				}
			}
		}
		else if (!this.isRendering && !this.isHiding && isChangedModelDisplayForHide)
		{
			this.isChangedModelDisplayForHide = false;

			this.WeaponTrailDispChange(true);
		}
	}

	//フィールドのモデル消す処理
	private void ChangeModelRendererForHide(bool isHiding)
	{
		CommonUtilBase.RenderChange( this.gameObject, !isHiding );
		this.WeaponTrailDispChange(!isHiding);
		if (this.m_PetCtrl != null)
		{
			this.m_PetCtrl.IsVisible = !isHiding;
		}

		this.isChangedModelDisplayForHide = isHiding;
	}

    public void InitWeaponTrans()
    {
        if (rightWeaponTrans != null)
        {
            rightWeaponTrans.localRotation = Quaternion.identity;
            rightWeaponTrans.localScale = new Vector3(1,1,1);
        }

        if (leftWeaponTrans != null)
        {
            leftWeaponTrans.localRotation = Quaternion.identity;
            leftWeaponTrans.localScale = new Vector3(1, 1, 1);
        }
    }

	/// <summary>
	/// 武器をしまうモーションを再生する
	/// </summary>
	protected void SheatheMotionPlay()
	{
		// 現在の武器状態を読み取り、武器を収めるアニメーションを判定
		isSheatheCount = false;
		isSheathMotion = true;
		this.sheatheStartTime = Time.time;

		var ele = this.gr.sysMotionData.findElem((byte)ava.sex_no, rightAvatarWeaponType, dualAvatarWeaponType, "close");
		this.AnimCrossFadeWrapper(ele);
		var mn = ele != null ? ele.motion_name : null;
		var closeClip = this.charAnim.GetClip(mn);
		if (closeClip != null)
		{
			this.sheatheMotionLength = closeClip.length;
		}

		// 武器を隠すタイミングは、武器の組み合わせで判定(武器データより)
		var gr = GlobalResources.instance;
		var sheathData = gr.sheatheSettingsData.Find(rightAvatarWeaponType, leftAvatarWeaponType, dualAvatarWeaponType);
		if (sheathData == null)
		{
			return;
		}
		var sheathDatalist = sheathData.sheath_datas;
		sheatheRightWeaponHideTime = sheathDatalist[0].set_start_time;
		sheatheLeftWeaponHideTime = sheathDatalist[1].set_start_time;
		// 左手武器の設定が無い場合はisLeftWeaponSheatheを自動でtrueにする
		if (sheathDatalist[1].storage_name == string.Empty || sheatheLeftWeaponHideTime <= 0)
		{
			isLeftWeaponsheathe = true;
		}
	}

	protected void SetSheatheCount (float startTime)
	{
		isSheatheCount = true;
		sheatheCountStartTime = startTime;
    }

	/// <summary>
	/// 納刀をキャンセルして武器を手に戻す
	/// </summary>
	protected void SheatheCancel()
	{
		if(!this.isHiding){
		FindWeaponObject();
		if (isRightWeaponsheathe && weaponObj != null && rightWeaponTrans != null)
		{
			Transform weaponObjTransform = weaponObj.transform;
			weaponObjTransform.parent = rightWeaponTrans;
			weaponObjTransform.localPosition = Vector3.zero;
			weaponObjTransform.localRotation = Quaternion.identity;
			isRightWeaponsheathe = false;
			weaponObjTransform.transform.localScale = Vector3.one;
		}
		if (isLeftWeaponsheathe && leftWeaponObj != null && leftWeaponTrans != null)
		{
			Transform leftWeaponObjTransform = leftWeaponObj.transform;
			leftWeaponObjTransform.parent = leftWeaponTrans;
			leftWeaponObjTransform.localPosition = Vector3.zero;
			leftWeaponObjTransform.localRotation = Quaternion.identity;
			isLeftWeaponsheathe = false;
				leftWeaponObjTransform.transform.localScale	= new Vector3(-1.0f, 1.0f, 1.0f);
			}
		}
		isSheathe = false;
		isSheatheCount = false;
		isSheathMotion = false;
	}

	/// <summary>
	/// カウント中に別の処理が実行された場合
	/// </summary>
	protected void SheatheCountCancel()
	{
		isSheatheCount = false;
		if (isSheathMotion && (isRightWeaponsheathe || isLeftWeaponsheathe))
		{
			isSheathe = true;
			isSheathMotion = false;
			AnimCrossFadeWrapper(GetSysMotion(ActionAnimationType.Standby));
		}
		else if (isSheathMotion)
		{
			SheatheCancel();
		}
	}

	/// <summary>
	/// 武器を収める為に武器の移動を行う
	/// </summary>
	protected void SheatheWeapon(bool isRight)
	{
		if(this.allTransforms == null){
			this.allTransforms = this.m_avatar.GetComponentsInChildren<Transform>();
		}
		FindWeaponObject();
		//武器をしまう
		if (weaponObj != null && isRight)
		{
			// 武器を収めるボーンの位置、角度を探す
			var gr = GlobalResources.instance;

			var sheathData = gr.sheatheSettingsData.Find(rightAvatarWeaponType, leftAvatarWeaponType, dualAvatarWeaponType);
			var sheathDatalist = new SheatheSettingsElement.SheatheData();
			if(sheathData != null){
				sheathDatalist	= sheathData.sheath_datas[0];
			}
			var setData = sheathDatalist;
			if (setData.storage_name != string.Empty)
			{
				var sheathBone = getBone(setData.storage_name);
				if (sheathBone != null)
				{
					Transform weaponObjTransform = weaponObj.transform;
					weaponObjTransform.parent = sheathBone;
					weaponObjTransform.localPosition = setData.set_position;
					weaponObjTransform.localRotation = Quaternion.Euler(setData.set_rotation);
					isRightWeaponsheathe = true;
					weaponObjTransform.transform.localScale = Vector3.one;
				}
			}
		}
		else if (isRight)
		{
			isRightWeaponsheathe = true;
		}

		if (leftWeaponObj != null && !isRight)
		{
			// 武器を収めるボーンの位置、角度を探す
			var gr = GlobalResources.instance;

			var sheathData = gr.sheatheSettingsData.Find(rightAvatarWeaponType, leftAvatarWeaponType, dualAvatarWeaponType);

			var sheathDatalist = new SheatheSettingsElement.SheatheData();
			if(sheathData != null){
				sheathDatalist	= sheathData.sheath_datas[1];
			}
			var setData = sheathDatalist;
			if (setData.storage_name != string.Empty)
			{
				var sheathBone = getBone(setData.storage_name);
				if (sheathBone != null)
				{
					var leftWeaponObjTransform = leftWeaponObj.transform;
					leftWeaponObjTransform.parent = sheathBone;
					leftWeaponObjTransform.localPosition = setData.set_position;
					leftWeaponObjTransform.localRotation = Quaternion.Euler(setData.set_rotation);
					isLeftWeaponsheathe = true;
					leftWeaponObjTransform.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
				}
			}
		}
		else if (!isRight)
		{
			isLeftWeaponsheathe = true;
		}
	}
    /// <summary>
    /// 一般アイコン作成
    /// </summary>
    public void CreateGeneralIcon (UIAtlas atlas, string name, Vector2 scale)
    {
		overheadPanel.iconCtrl.CreateGeneralIcon(name);
    }
    /// <summary>
    /// 一般アイコン削除
    /// </summary>
    public void DeleteGeneralIcon ()
    {
		overheadPanel.iconCtrl.DeleteGeneralIcon();
    }

    /// <summary>
    /// モブのエモーションがオン・オフされる場合の処理
    /// </summary>
    /// <param name="emotionNo"></param>
    public void SetMobEmotion(int emotionNo)
    {
        if (emotionNo > 0)
        {
            StartMimesisEmotion(emotionNo);
        }
        else if (isEmotioning)
        {
            EndMimesisEmotion();
        }
    }


    /// <summary>
    /// ミミックエモーションのエモーション情報を生成する
    /// </summary>
    private EmotionElement GetMimesisEmotionElement(int emotionNo)
    {
        EmotionElement newEle = new EmotionElement();
        switch (emotionNo)
        {
            case 1:
                newEle.motion_type1 = "mimicry1";
                newEle.motion_type2 = "mimicry2";
                newEle.motion_type3 = "mimicry3";
                newEle.loopFlag = true;
                newEle.emotion_no = emotionNo;
                break;
            default:
                return null;
        }
        return newEle;
    }

    /// <summary>
    /// モブのエモーションオブジェクトを生成し、モーション開始する
    /// </summary>
    private void StartMimesisEmotion(int emotionNo)
    {
        // アクション中かつエモーション中なら何もしない
        if (isAnyAction()
            && isEmotioning)
        {
            return;
        }

        emotionID = emotionNo;
        emotionEle = GetMimesisEmotionElement(emotionNo);
        isEmotionEnding = false;

        if (m_isMimesisEndCall)
        {
            AnimPlayWrapper(emotionEle.motion_type1);
        } else
        {
            AnimPlayWrapper(emotionEle.motion_type2);
        }

        isEmotioning = true;  //エモーション中かどうかのフラグ
    }

    /// <summary>
    /// モブのエモーションを終了する
    /// </summary>
    private void EndMimesisEmotion()
    {
        EndEmotion();
    }

    /// <summary>
    /// 使用中エモーションのモーション終了処理。終了モーションを再生し終了フラグを立てる。
    /// </summary>
    private void OnEndMimesisEmotion()
    {
        if (this.emotionEle != null)
        {
            float aliveTime = emotionEle.motion3_playTime;

            foreach (AnimationState anim in charAnim)
            {
                if (anim.name == emotionEle.motion_type3)
                {
                    aliveTime = anim.length;
                }
            }

            isEmotionEnding = true;
            m_isMimesisEndCall = true;
            AnimPlayWrapper(emotionEle.motion_type3);
            emotionEndTime = Time.time + aliveTime;
        }
    }

    private void OnMimesisEmotioning()
    {
        if (!charAnim.isPlaying)
        {
            AnimCrossFadeWrapper(emotionEle.motion_type2);
            isEmotionBreakUsable = true;
        }
    }


    /// <summary>
    /// Rendererが保持しているすべてのマテリアルのレンダーキューを変更する
    /// </summary>
    /// <param name="renderer"></param>
    /// <param name="queue"></param>
    private void batchRenderQueue(Renderer renderer, int queue)
    {
        foreach (Material mat in renderer.sharedMaterials)        //レンダラーに含まれる全てのマテリアルに対して処理
        {
            if (mat == null)
            {
                continue;
            }
            mat.renderQueue = queue;
        }
    }

    /// <summary>
    /// 対象キャラのレンダーキュー変更(3D描画順序)
    /// </summary>
    /// <param name="queue"></param>
    public void SetRenderQueue(int queue)
    {
		if(this.viewModelRenderer != null) { 
			batchRenderQueue(this.viewModelRenderer, queue);
		}
		if(this.weaponObjRenderer != null) { 
			batchRenderQueue(this.weaponObjRenderer, queue);
		}
        if (this.leftWeaponObjRenderer != null) {
			batchRenderQueue(this.leftWeaponObjRenderer, queue);
        }
    }

    /// <summary>
    /// 対象キャラのレンダーキュー初期化(-1)
    /// </summary>
    public void ResetRenderQueue()
	{
		SetRenderQueue(-1);
	}

    public bool autoEnabled { get; protected set; }

    public void ShowAutoIcon(bool enable)
    {
        autoEnabled = enable;
    }
}
