/*
 * Controls a placed weapon as a field character: yaw goes straight to its own transform and pitch
 * to a barrel bone, with no animation. InitMob looks up the barrel, seat and muzzle bones.
 * Boarding loads the weapon's speed and limit data by ID, starts a countdown panel and marks the
 * weapon boarded. After that SetRotate turns the weapon within those limits, and incoming
 * placement calls are ignored. Deplaning resets the rotation state and removes the panel. The
 * countdown drops by unscaled time on each common update.
 */
using UnityEngine;

namespace InstallationWeapon
{
	//定置兵器を扱うContrrollerクラス
	//アニメーションは行わず、直接移動。
	//継承元　FieldPlayerController
	public class InstallationWeaponController : FieldPlayerController
	{
		#region Weaponシステム固有の情報
		//砲台のBoneとして使うTransform(仰角)
		private Transform _gunBarrelTrans;
		//兵器に乗った人間が接地する場所
		private Transform _seatTrans;
		//弾を発射するポジション(Effectとか付くかも)
		private Transform _muzzleTrans;

		//回転後位置
		private Vector3 turningRot;
		//仰角回転後位置
		private Vector3 gunBarrelRot;

		//Y軸の回転後位置
		private float turningRotY;
		//乗っているとき
		bool isBoarding;

		/// <summary>
		/// The countdown panel is created by Boarding and destroyed by Deplaning or OnDestroy. The
		/// remaining seconds are shown on it each update.
		/// </summary>
		UGUI.DungeonController.CountPanel timeCount;
		float remainTimeSec;

		#endregion

		Renderer gunBarrelRenderer;
		Shader[] gunbarrelDefShader;

		#region プロパティ
		public Transform gunBarrelTrans{get{return _gunBarrelTrans;}protected set{_gunBarrelTrans = value;}}
		public Transform seatTrans{get{return _seatTrans;}protected set{_seatTrans = value;}}
		public Transform muzzleTrans{get{return _muzzleTrans;}protected set{_muzzleTrans = value;}}
		#endregion

		/// <summary>
		/// Barrel pitch combined with body yaw: pitch 10 and yaw 90 give (10, 90, 0).
		/// </summary>
		public Vector3 rotate { get{ return new Vector3(gunBarrelRot.x, moveEndRot.y, 0f); } }
		public WvWWeaponElement weaponInfo {get; protected set;}

		protected override void Awake()
		{
			base.Awake();
			turningRot = Vector3.zero;
			gunBarrelRot = Vector3.zero;
			deadAnimTime = 0f;
		}

		#region 初期化・更新
		/// <summary>
		/// 初期化
		/// </summary>
		public override bool InitMob(MobInfoResponsePacket response, Monster inMonster, MobManager mobMane)
		{
			bool res = base.InitMob(response, inMonster, mobMane);
			if (!res)
			{
				return false;
			}
			gunBarrelTrans = getBone("Gunbarrel");
			seatTrans = getBone("Sheet");
			muzzleTrans = getBone("Muzzle");
			return true;
		}

		/// <summary>
		/// 位置指定一発！
		/// </summary>
		/// <param name="mpos">Position.</param>
		/// <param name="mrot">Euler.</param>
		public override void SetPositionImmediate(Vector3 mpos, Vector3 mrot)
		{
			// While boarded, placement calls return early and cannot overwrite the rotation set by
			// SetRotate.
			if (isBoarding)
			{
				return;
			}

			this.moveEndRot.y = mrot.y;
			this.transform.localRotation = Quaternion.Euler(moveEndRot);
			this.gunBarrelRot.x = mrot.x;
			// The barrel bone may be missing, so its rotation is only applied when it was found.
			// The body rotation and position are still set.
			if(_gunBarrelTrans != null)
			{
				_gunBarrelTrans.localRotation = Quaternion.Euler(gunBarrelRot);
			}
			this.transform.position = mpos;
			this.turningRot = mrot;
		}
		#endregion	

		#region 操作メソッド
		//兵器の回転
		public void SetRotate(Vector2 inputVec)
		{
			// Compares squares to pick the stronger axis, so each call changes only yaw or only
			// pitch, and a tie goes to pitch. For (0.3, -0.8), 0.09 < 0.64 picks pitch with isPlus
			// false.
			if(inputVec.x*inputVec.x > inputVec.y*inputVec.y)
			{
				AddRotate(inputVec.x > 0f);
			}
			else
			{
				AddGunBarrelRotate(inputVec.y > 0f);
			}
		}

		void AddGunBarrelRotate(bool isPlus)
		{
			// Positive input lowers the x angle. The step is speed times frame time, clamped to
			// the weapon's pitch range.
			gunBarrelRot.x += (isPlus ? -1 : 1) * (weaponInfo.rotateXSpeed * Time.deltaTime);
			gunBarrelRot.x = Mathf.Clamp(gunBarrelRot.x, weaponInfo.rotateXLowerLimit, weaponInfo.rotateXUpperLimit);
			_gunBarrelTrans.localRotation = Quaternion.Euler(gunBarrelRot);
		}

		void AddRotate(bool isPlus)
		{
			// The yaw offset is clamped on its own and then added to the object's base rotation.
			// With base 90 and limits -45..45, yaw stays between 45 and 135.
			turningRotY += (isPlus ? 1 : -1) * (weaponInfo.rotateYSpeed * Time.deltaTime);
			turningRotY = Mathf.Clamp(turningRotY, weaponInfo.rotateYLowerLimit, weaponInfo.rotateYUpperLimit);
			moveEndRot.y = (WvWObjectInfo.rot + turningRotY);
			transform.localRotation = Quaternion.Euler(moveEndRot);
		}
		#endregion

		public void Boarding(int uniqueID, int lifeTime)
		{
			weaponInfo = GlobalResources.instance.wvwWeaponData.FindUniqueID(uniqueID);
			// An unknown ID returns before any state changes, so the weapon stays unboarded.
			if(weaponInfo == null)
			{
				return;
			}
			
			//のこり時間表示
			timeCount = UGUI.UIUtil.CreateUI<UGUI.DungeonController.CountPanel>("UGUI/DungeonController/CountPanel", null);
			UIManager.inst.mainUI.RegistEventIcon(UGUI.EventIconGridType.Room, timeCount.gameObject);
			
			remainTimeSec = lifeTime;
			TimeCountPanelUpdate();

			isBoarding = true;
			moveEndRot.y = WvWObjectInfo.rot;
			this.transform.localRotation = Quaternion.Euler(moveEndRot);
			overheadPanel.UpdateDisplay();
		}

		public void Deplaning()
		{
			isBoarding = false;
			turningRotY = 0f;
			gunBarrelRot = Vector3.zero;
			
			if(timeCount != null)
			{
				GameObject.Destroy(timeCount.gameObject);
			}
			overheadPanel.UpdateDisplay();
		}

		public override void IsInHpBarViewDist(bool isIn)
		{
			// The HP bar is always hidden while the weapon is boarded.
			base.IsInHpBarViewDist(isBoarding ? false : isIn);
		}
		
		protected override void OnDestroy()
		{
			base.OnDestroy();
			if(timeCount != null)
			{
				GameObject.Destroy(timeCount.gameObject);
			}
			
			UIManager.mainMenuActive = true;
			
			fieldPlayer.UpdateAlphaTask = (float alpha, Shader shader) => {};
		}
		
		protected override void updateCommonTask ()
		{
			base.updateCommonTask ();
			
			remainTimeSec -= Time.unscaledDeltaTime;
			TimeCountPanelUpdate();
		}
		
		private void TimeCountPanelUpdate()
		{
			if(timeCount)
			{
				// Remaining seconds are cut to a whole number before formatting.
				timeCount.countLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText((int)remainTimeSec).ToString();
			}
		}
	}
}
