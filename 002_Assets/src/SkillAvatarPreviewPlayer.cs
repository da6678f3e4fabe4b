/*
 * Drives an avatar preview that plays skills. Awake gives it its own CharacterController,
 * FieldPlayer and AudioListener, copying identity fields from the live player. On the frame an
 * attack ends, Update returns the avatar to standby and starts SheatheTask. StartSkill and
 * DisplayStart both clear the previous skill and stop any pending sheathe before doing their own
 * work.
 */
using System.Collections ;
using System.Collections.Generic ;
using UnityEngine ;



public class SkillAvatarPreviewPlayer : AvatarPreviewPlayer
{
	//--|Const|-------

	private const float PreviewDelayAfterCast	= 1.0f ;	//キャストが終了してからプレビューを戻すまで


	//--|Property|-------

	private AudioListener audioListener { get; set; }

	private Coroutine sheatheTask { get; set; }

	//攻撃中もしくは攻撃終了直後
	public bool isAttacking {
		// True while a skill runs and for one second after the attack-end frame; an attack ending
		// at t=10 keeps this true until t=11.
		get{	return 	skillContoroler.isAttacking() || 
						sheatheCountStartTime + PreviewDelayAfterCast > Time.time ;
		}
	}


	//--|Unity|-------

	protected override void Awake()
	{
		base.Awake();

		//Field設定
		effManager = SceneManager.effectManager;

		//PlayerControllerのフィールド設定
		charCtrl = gameObject.AddComponent<CharacterController>();
		charCtrl.height = 2.2f;
		charCtrl.radius = 0.5f;
		charCtrl.slopeLimit = 90f;
		charCtrl.stepOffset = 0.3f;
		// Putting the centre at half the height makes the capsule span from the feet (y 0) to the
		// top (y 2.2).
		charCtrl.center = new Vector3( 0f, 1.1f, 0f );

		//各フィールド設定
		fieldPlayer = gameObject.AddComponent<FieldPlayer>();
		fieldPlayer.Init( GameConstants.PlayerType.Pc, GameConstants.TeamType.LEGACY );
		fieldPlayer.playerNo = 0;
		fieldPlayer.playerName = PlayerController.inst.fieldPlayer.playerName;
		fieldPlayer.guildNo = PlayerController.inst.fieldPlayer.guildNo;
		fieldPlayer.alliNo = PlayerController.inst.fieldPlayer.alliNo;

		//SoundManagerでAudioListenerを使っているので
		audioListener = gameObject.AddComponent<AudioListener>();	//リスナーを追加
		// The sound manager's listener position now follows this preview object.
		SceneManager.soundManager.audioListenerTransform = transform;	//移す

		//サブルーチン
		Init();
	}
	protected override void Update()
	{
		//アバターが出来てからがUpdate開始
		if( avatar ) {
			// Read before skillContoroler.Update, so the end of an attack is caught on the same
			// frame it happens.
			bool lastFrameIsAttacking = skillContoroler.isAttacking();

			skillContoroler.Update();
			attackCollisionManager.Update();

			//攻撃終了フレーム
			if( ! skillContoroler.isAttacking() && lastFrameIsAttacking ) {
				AnimCrossFadeWrapper( GetSysMotion( ActionAnimationType.Standby ) );

				//永久に次のアニメなしだと止まってしまうので予備の遅延をかける
				sheatheCountStartTime = Time.time;
				sheatheTask = StartCoroutine( SheatheTask() );
			}
		}

		base.Update();
	}

	public override void DisplayStart( AvatarDisplay _avatar, Camera previewCamera ) {

		//前使用したスキルの情報を破棄
		skillContoroler.StopSkill();				//スキル系Stop
		attackCollisionManager.Dispose();

		//納刀中断
		if( sheatheTask != null ) StopCoroutine( sheatheTask );

		base.DisplayStart( _avatar, previewCamera );
	}
	public override void DestroyRequest()
	{
		//オーディオリスナー停止
		audioListener.enabled = false;

		base.DestroyRequest();
	}

	public void StartSkill( SkillItemElement tSkill, byte chainType ) {

		//前使用したスキルの情報を破棄
		skillContoroler.StopSkill();				//スキル系Stop
		attackCollisionManager.Dispose();

		//納刀中断
		if( sheatheTask != null ) StopCoroutine( sheatheTask );

		SheatheCancel();
		// Only the charge-0 normal skill id is looked up, matched to the weapon category and left
		// weapon type. If none is found, the previous skill is already stopped and nothing plays.
		SkillElement skillElement = GlobalResources.instance.skillData.find( tSkill.charge0_normal_skill_id, equip_weapon_category, left_weapon_type );
		if( skillElement == null ) {
			return;
		}
		skillContoroler.StartSkill( skillElement, chainType, null, transform.forward );
	}
	private IEnumerator SheatheTask()
	{
		// After a 3-second wait the sheathe motion starts. Each weapon is then hidden once its own
		// delay past sheatheStartTime has passed.
		yield return new WaitForSeconds( 3.0f );

		//納刀モーション開始
		SheatheMotionPlay();

		// Runs one frame at a time until both weapons and the body are sheathed.
		while( ! isRightWeaponsheathe || ! isLeftWeaponsheathe || ! isSheathe )
		{
			//時間が来た武器を納刀
			if( ! isRightWeaponsheathe && Time.time > sheatheStartTime + sheatheRightWeaponHideTime ) {
				SheatheWeapon( true );
			}
			if( ! isLeftWeaponsheathe && Time.time > sheatheStartTime + sheatheLeftWeaponHideTime ) {
				SheatheWeapon( false );
			}
			//体全体の納刀
			if( ! isSheathe && Time.time > sheatheStartTime + sheatheMotionLength ) {
				isSheathe = true;
				isSheathMotion = false;
				AnimCrossFadeWrapper( GetSysMotion( ActionAnimationType.Standby ) );
			}
			yield return null ;
		}
	}
}
