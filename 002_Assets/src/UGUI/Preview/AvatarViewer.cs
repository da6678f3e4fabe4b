/*
 * Drives a character preview inside a preview space. It builds an AvatarDisplay from the base
 * avatar, swaps to a default avatar of the other sex when the gear does not fit, and applies the
 * requested equipment under the composite-armor and duplicate-accessory rules. The result goes to
 * an AvatarPreviewPlayer, which is created on demand under the space's model root. Separately,
 * StartEmotion arms a delay, and Update then steps a start, play and end motion sequence, each
 * phase firing only after its wall-clock deadline passes and the model has loaded.
 */
using System;
using UnityEngine;

namespace UGUI.Preview
{
	public class AvatarViewer : BaseViewer
	{
		/// <summary>
		/// Filled lazily from GlobalResources by the gender and composite-armor helpers, which each
		/// check it before use.
		/// </summary>
		private ItemData itemData = null;

		public enum EmotionState
		{
			NoneState,
			StartState,
			PlayState,
			EndState,
		}

		/// <summary>
		/// Current phase of the emotion sequence. NoneState while isEmotioning is still true means
		/// the sequence is waiting out its last deadline before resetting.
		/// </summary>
		private EmotionState m_EmotionMode = EmotionState.NoneState;

		private EmotionElement emotionEle = null;
		/// <summary>
		/// Deadline of the current phase, compared against DateTime.Now on each Update.
		/// </summary>
		private System.DateTime emotionEndTime;
		private int emotionId;
		private bool isEmotioning = false;
		/// <summary>
		/// Key looked up in constData in Awake; the value scales how long the second motion is
		/// held.
		/// </summary>
		private readonly string CONST_EMO_ENDTIME = "EmotionEndTime";
		/// <summary>
		/// Multiplier on the second motion's length, kept at 2.0 when the constant lookup falls
		/// back. For example, a 1.5 s clip with 2.0 keeps the play phase for 3 s.
		/// </summary>
		private float emotionLatency = 2.0f;

		protected override string spacePath { get { return "UGUI/Preview/AvatarViewer"; } }

		/// <summary>ここで扱うPreviewPlayer</summary>
		public virtual AvatarPreviewPlayer PreviewPlayer { get; protected set; }

		/// <summary>プレビューのキャラクターの終了時間のセッター</summary>
		public DateTime EmotionEndTime
		{
			set
			{
				emotionEndTime = value;
			}
		}

		/// <summary>モデルのロードが完了しているフラグ</summary>
		public bool ModelLoadEnd
		{
			get
			{
				// With no preview player this reports true; otherwise it is the inverse of the
				// player's loading flag.
				return PreviewPlayer ? !PreviewPlayer.isLoading : true;
			}
		}

		/// <summary>親ビュワーのアバター</summary>
		public AvatarDisplay BaseAvatar { get; set; }

		protected void Awake()
		{
			emotionLatency = GlobalResources.instance.constData.GetValue<float>( CONST_EMO_ENDTIME, emotionLatency );
			// Without a PlayerController the base avatar stays null, and equipment previews then
			// start from an empty AvatarDisplay.
			BaseAvatar = PlayerController.inst ? PlayerController.inst.GetAvatar :null;
		}

		private void Update()
		{
			// Phase changes are held back until the model has loaded, even though the wall-clock
			// deadlines keep running.
			if ( isEmotioning && ModelLoadEnd )
			{
				EmotionUpdate();
			}
		}

		protected override void OnDestroy()
		{
			DestroyModel();
			base.OnDestroy();
		}

		protected override void Reset()
		{
			base.Reset();
			// The model is turned 180° about Y so that its forward (+Z) faces the orthographic
			// camera placed at negative Z.
			previewSetting.enableLight = false;
			previewSetting.enableZoom = true;
			previewSetting.enableMove = true;
			previewSetting.enableRotate = true;
			previewSetting.orthographic = true;
			previewSetting.defaultCameraPos = new Vector3( 0, 1.3f, -3.0f );
			previewSetting.defaultCameraAngle = new Vector3( 0, 0, 0 );
			previewSetting.defaultModelAngle = new Vector3( 0, 180.0f, 0 );
			previewSetting.defaultZoomValue = 1.5f;
			previewSetting.cameraZoomInMax = 0.43f;
			previewSetting.cameraZoomOutMax = 2.8f;
			previewSetting.cameraMoveUpMax = 1;
			previewSetting.cameraMoveDownMax = -1;
		}


		private void EmotionUpdate()
		{
			// Start plays motion_type1 for its length; Play cross-fades to motion_type2 and holds
			// it for length times emotionLatency; End plays motion_type3 and queues Standby. None
			// then waits for the last deadline and calls EmotionInit. A missing motion element in
			// any phase jumps straight to None with effects reset.
			switch (m_EmotionMode)
			{
			case EmotionState.NoneState:
				{
					// Final wait: once the last motion's time is up, the player's emotion is reset
					// and Update stops calling in.
					if ( isEmotioning && emotionEndTime < System.DateTime.Now )
					{
						PreviewPlayer.EmotionInit();
						isEmotioning = false;
					}
				}
				break;

			case EmotionState.StartState:
				{
					if ( emotionEndTime < System.DateTime.Now )
					{
						byte weaponCategory = 0;
						byte dual_type = 0;
						string motionName = null;
						float animLength = 0f;

						// If the emotion entry is not found, weaponCategory and dual_type stay 0
						// for the motion lookup.
						emotionEle = GlobalResources.instance.emotionData.findShop( emotionId, true );

						// The phase advances before the lookup, so a failed motion lookup below
						// can still overwrite it with NoneState.
						m_EmotionMode = EmotionState.PlayState;
						PreviewPlayer.SetupEmotionEffectRandomValue();
						PreviewPlayer.StartEmotion(emotionEle);

						if ( emotionEle != null )
						{
							// A weapon_category of 0 means the motion is chosen for the avatar's
							// equipped weapon; any other value looks it up with category 255 and
							// no dual type.
							weaponCategory = emotionEle.weapon_category == 0 ? PreviewPlayer.equip_weapon_category : (byte)255;
							dual_type = emotionEle.weapon_category == 0 ? PreviewPlayer.dual_weapon_type : (byte)0;
						}

						SysmotionElement sysMotionElem = GlobalResources.instance.sysMotionData.findElem( (byte)PreviewPlayer.GetAvatar.sex_no, weaponCategory, dual_type, emotionEle.motion_type1 );

						if ( sysMotionElem == null )
						{
							m_EmotionMode = EmotionState.NoneState;
							PreviewPlayer.EmotionEffectInit();
							break;
						}

						motionName = sysMotionElem.motion_name != null ? sysMotionElem.motion_name : null;
						// The length starts from the table's play time. A matching AnimationState
						// on charAnim overrides it, and if the length is still 0 the clip's own
						// length is used in the callback. For example, play time 0 with no
						// matching state and a 2.5 s clip sets the deadline to now + 2.5 s.
						animLength = emotionEle.motion1_playTime;

						foreach ( AnimationState State in PreviewPlayer.charAnim )
						{
							if ( State.name == motionName )
							{
								animLength = State.length;
							}
						}

						// emotionEndTime is updated only inside this callback.
						sysMotionElem.GetAnimationClip( animation_clip => {
							if ( animLength == 0.0f )
							{
								animLength = animation_clip.length;
							}

							emotionEndTime = System.DateTime.Now.AddSeconds( animLength );
						} );
					}
				}
				break;
			case EmotionState.PlayState:
				{
					if (emotionEndTime < System.DateTime.Now)
					{
						byte weaponCategory = 0;
						byte dual_type = 0;
						string motionName = null;
						float animLength = 0f;

						emotionEle = GlobalResources.instance.emotionData.findShop( emotionId, true );

						// Set before the checks, so a missing second motion or element can drop
						// the sequence to NoneState instead.
						m_EmotionMode = EmotionState.EndState;

						if ( emotionEle != null )
						{
							weaponCategory = emotionEle.weapon_category == 0 ? PreviewPlayer.equip_weapon_category : (byte)255;
							dual_type = emotionEle.weapon_category == 0 ? PreviewPlayer.dual_weapon_type : (byte)0;
							// An empty second motion ends the sequence after the first motion; the
							// third motion is skipped.
							if ( emotionEle.motion_type2 == string.Empty )
							{
								m_EmotionMode = EmotionState.NoneState;
								PreviewPlayer.EmotionEffectInit();
								break;
							}
						}

						SysmotionElement sysMotionElem = GlobalResources.instance.sysMotionData.findElem( (byte)PreviewPlayer.GetAvatar.sex_no, weaponCategory, dual_type, emotionEle.motion_type2 );

						if ( sysMotionElem == null )
						{
							m_EmotionMode = EmotionState.NoneState;
							PreviewPlayer.EmotionEffectInit();
							break;
						}

						motionName = sysMotionElem.motion_name != null ? sysMotionElem.motion_name : null;
						// Unlike the other phases there is no table play time here, so the length
						// comes only from a matching AnimationState or the clip.
						animLength = 0;

						foreach ( AnimationState State in PreviewPlayer.charAnim )
						{
							if ( State.name == motionName )
							{
								animLength = State.length;
							}
						}

						sysMotionElem.GetAnimationClip( animation_clip => {
							if ( animLength == 0.0f )
							{
								animLength = animation_clip.length;
							}

							// For example, a 1.2 s motion with emotionLatency 2.0 keeps this phase
							// for 2.4 s.
							emotionEndTime = System.DateTime.Now.AddSeconds( animLength * emotionLatency );

							PreviewPlayer.InitWeaponTrans();
							// Weapon transforms are reset first, then the same motion_type2
							// element is looked up again by the same key and cross-faded to.
							PreviewPlayer.AnimCrossFadeWrapper( GlobalResources.instance.sysMotionData.findElem( (byte)PreviewPlayer.GetAvatar.sex_no, weaponCategory, dual_type, emotionEle.motion_type2 ) );
						} );
					}
				}
				break;

			case EmotionState.EndState:
				{
					if (emotionEndTime < System.DateTime.Now)
					{
						byte weaponCategory = 0;
						byte dual_type = 0;
						string motionName = null;
						float animLength = 0f;

						emotionEle = GlobalResources.instance.emotionData.findShop( emotionId, true );

						// The sequence is marked finished and its effects cleared before the third
						// motion starts; NoneState later calls EmotionInit once this motion's time
						// is up.
						m_EmotionMode = EmotionState.NoneState;
						PreviewPlayer.EmotionEffectInit();

						if ( emotionEle != null )
						{
							weaponCategory = emotionEle.weapon_category == 0 ? PreviewPlayer.equip_weapon_category : (byte)255;
							dual_type = emotionEle.weapon_category == 0 ? PreviewPlayer.dual_weapon_type : (byte)0;
						}

						SysmotionElement sysMotionElem = GlobalResources.instance.sysMotionData.findElem( (byte)PreviewPlayer.GetAvatar.sex_no, weaponCategory, dual_type, emotionEle.motion_type3 );

						if ( sysMotionElem == null )
						{
							m_EmotionMode = EmotionState.NoneState;
							PreviewPlayer.EmotionEffectInit();
							break;
						}

						motionName = sysMotionElem.motion_name != null ? sysMotionElem.motion_name : null;
						animLength = emotionEle.motion3_playTime;

						foreach ( AnimationState State in PreviewPlayer.charAnim )
						{
							if ( State.name == motionName )
							{
								animLength = State.length;
							}
						}

						sysMotionElem.GetAnimationClip( animation_clip => {
							if ( animLength == 0.0f )
							{
								animLength = animation_clip.length;
							}

							// The third motion plays at once, and Standby is queued to follow when
							// it ends.
							PreviewPlayer.AnimPlayWrapper( sysMotionElem );

							emotionEndTime = System.DateTime.Now.AddSeconds( animLength );
							PreviewPlayer.charAnim.CrossFadeQueued( PreviewPlayer.GetAnimationName( FieldPlayerController.ActionAnimationType.Standby ) );
						} );
					}
				}
				break;
			}
		}

		#region Preview
		private void PreviewStartSetup()
		{
			// Every PreviewStart overload runs this before DisplayStart, which needs PreviewPlayer
			// to exist.
			space.ResetPreviewSpace();
			CheckPreviewObj();
		}

		/// <summary>プレビュー開始</summary>
		public void PreviewStart()
		{
			PreviewStartSetup();
			// BaseAvatar may be null when no PlayerController existed at Awake.
			PreviewPlayer.DisplayStart(BaseAvatar, space.previewCamera);
		}

		/// <summary>プレビュー開始</summary>
		public void PreviewStart(AvatarDisplay _avatar)
		{
			PreviewStartSetup();
			PreviewPlayer.DisplayStart(_avatar, space.previewCamera);
		}

		/// <summary>プレビュー開始（装備切り替え用、右手以外）</summary>
		public void PreviewStart(int _equipItemId, EquipSite _eqSite)
		{
			PreviewStartSetup();

			AvatarDisplay avatarDisplay = CreateEquipChangeAvatar(_equipItemId, _eqSite);
			PreviewPlayer.DisplayStart(avatarDisplay, space.previewCamera);
		}

		/// <summary>プレビュー開始（装備切り替え用、右手以外）</summary>
		public void PreviewStart(int _equipItemIdRightHand, int _equipItemIdLeftHand, int _equipItemIdHead, int _equipItemIdTops, int _equipItemIdBottoms, int _equipItemIdAcce1, int _equipItemIdAcce2, int _equipItemIdAcce3, int _equipItemIdAcce4)
		{
			PreviewStartSetup();

			// Each id of 0 leaves that slot as it was copied from the base avatar.
			AvatarDisplay avatarDisplay = UpdatePreviewAvatarDisplay(_equipItemIdRightHand, _equipItemIdLeftHand, _equipItemIdHead, _equipItemIdTops, _equipItemIdBottoms, _equipItemIdAcce1, _equipItemIdAcce2, _equipItemIdAcce3, _equipItemIdAcce4);
			PreviewPlayer.DisplayStart(avatarDisplay, space.previewCamera);
		}

		/// <summary>プレビュー開始、装備の種類で選別する</summary>
		public void PreviewStart(ItemElement _item_info)
		{
			// Items that are not equipment are ignored.
			if (isEnableItemKind(_item_info))
			{
				EquipSite eqSite = GetEquipSite(_item_info);

				if(eqSite == EquipSite.Accessory1 ||
					eqSite == EquipSite.Accessory2 ||
					eqSite == EquipSite.Accessory3 ||
					eqSite == EquipSite.Accessory4 )
				{
					// An accessory-slot item flagged as armor is not previewed.
					if(_item_info.isArmor)
					{
						return;
					}
				}

				PreviewStart(_item_info.itemNo, eqSite);
			}
		}

		/// <summary>プレビュー終了</summary>
		public void PreviewEnd()
		{
			DestroyModel();
		}

		/// <summary>ここで使用するプレビューのオブジェクトを取得</summary>
		protected virtual void CheckPreviewObj()
		{
			GameObject model = null;
			// An existing player is reused; a new one is made only after DestroyModel has dropped
			// the last one.
			if (!PreviewPlayer)
			{
				model = new GameObject("PreviewModel");
				PreviewPlayer = model.AddComponent<AvatarPreviewPlayer>();

				// Passing false keeps the model at its local pose under modelRoot instead of
				// preserving its world position.
				model.transform.SetParent(space.modelRoot, false);

				previewModelObj = model;
			}
		}

		/// <summary>
		/// Every accessory whose model group matches an earlier filled slot is cleared, and so is
		/// every slot whose id itemData cannot find. For example, Accessory1 and Accessory3 both in
		/// group 5 leaves Accessory1 and sets Accessory3 to 0.
		/// </summary>
		private void CheckOverlapAccessoryModelGroupId(ref AvatarDisplay avatarDisplay)
		{
			ItemData item_data = GlobalResources.instance.itemData;
			EquipSite[] handle_sites = new EquipSite[]{
				EquipSite.Accessory1,
				EquipSite.Accessory2,
				EquipSite.Accessory3,
				EquipSite.Accessory4
			};
			ItemElement[] item_element = new ItemElement[4];

			item_element[0] = item_data.find (avatarDisplay.acce1Id);
			item_element[1] = item_data.find (avatarDisplay.acce2Id);
			item_element[2] = item_data.find (avatarDisplay.acce3Id);
			item_element[3] = item_data.find (avatarDisplay.acce4Id);

			for (int i = 0; i < item_element.Length; i++)
			{
				if (item_element[i] == null)
				{
					continue;
				}

				for (int j = i + 1; j < item_element.Length; j++)
				{
					if (item_element[j] == null)
					{
						continue;
					}

					if (item_element[i].modelGroupID == item_element[j].modelGroupID)
					{
						// Clearing the later entry means it is skipped both as a later i and as a
						// later j.
						item_element[j] = null;
					}
				}
			}

			for (int i = 0; i < handle_sites.Length && i < item_element.Length; i++)
			{
				if (item_element[i] == null)
				{
					avatarDisplay.SetEquipItemId (0, handle_sites[i]);
				}
			}
		}

		private AvatarDisplay CreateEquipChangeAvatar(int _equipItemId, EquipSite _eqSite)
		{
			AvatarDisplay avatarDisplay = new AvatarDisplay();
			if (BaseAvatar != null)
			{
				avatarDisplay.set(BaseAvatar);
			}

			// If the item does not fit the base avatar's sex, a default avatar of the other sex
			// (0↔1) replaces the copy entirely. Any other sex_no value keeps the copy.
			if (!isEnableGender(_equipItemId, avatarDisplay.sex_no))
			{
				if (avatarDisplay.sex_no == 0)
				{
					avatarDisplay = CreateDefaultAvatar(1);
				}
				else if (avatarDisplay.sex_no == 1)
				{
					avatarDisplay = CreateDefaultAvatar(0);
				}
			}

			// Clears the slots a composite item covers, then strips any composite already in Tops
			// that the new item's part belongs to.
			SetupCompositeArmor(_equipItemId, ref avatarDisplay);
			RemoveCheckCompositeArmor(_equipItemId, ref avatarDisplay);

			if (_eqSite == EquipSite.LeftHand) // 左手を装備するときは右手の両手持ち武器チェックを行う
			{
				ItemElement it = GlobalResources.instance.itemData.find(avatarDisplay.rightWeaponId);
				if (it != null && ItemData.IsTwoHanded(it))
				{
					// A two-handed right weapon cannot coexist with a left-hand item, so the right
					// hand reverts to the default weapon.
					avatarDisplay.SetEquipItemId(GameConstants.DEFAULT_RIGHT_WEAPON_NO, EquipSite.RightHand);
				}
			}

			avatarDisplay.SetEquipItemId(_equipItemId, _eqSite);

			// Runs last so it sees the final accessory slots.
			CheckOverlapAccessoryModelGroupId (ref avatarDisplay);

			return avatarDisplay;
		}

		/// <summary>提示用のアバター情報を更新（右手以外）</summary>
		private AvatarDisplay UpdatePreviewAvatarDisplay(int _equipItemIdRightHand, int _equipItemIdLeftHand, int _equipItemIdHead, int _equipItemIdTops, int _equipItemIdBottoms, int _equipItemIdAcce1, int _equipItemIdAcce2, int _equipItemIdAcce3, int _equipItemIdAcce4)
		{
			AvatarDisplay avatarDisplay = new AvatarDisplay();
			if (BaseAvatar != null)
			{
				avatarDisplay.set(BaseAvatar);
			}

			bool isCreateDefaultAvatar = false;

			// Any one of the nine ids failing the gender check swaps the whole avatar; ids that
			// itemData cannot find count as fitting.
			isCreateDefaultAvatar = (
				!isEnableGender(_equipItemIdRightHand, avatarDisplay.sex_no) ||
				!isEnableGender(_equipItemIdLeftHand, avatarDisplay.sex_no) ||
				!isEnableGender(_equipItemIdHead, avatarDisplay.sex_no) ||
				!isEnableGender(_equipItemIdTops, avatarDisplay.sex_no) ||
				!isEnableGender(_equipItemIdBottoms, avatarDisplay.sex_no) ||
				!isEnableGender(_equipItemIdAcce1, avatarDisplay.sex_no) ||
				!isEnableGender(_equipItemIdAcce2, avatarDisplay.sex_no) ||
				!isEnableGender(_equipItemIdAcce3, avatarDisplay.sex_no) ||
				!isEnableGender(_equipItemIdAcce4, avatarDisplay.sex_no)
			);

			if (isCreateDefaultAvatar) {
				// #0 / 通常武器, #1 / 通常盾
				// #2 / 通常防具頭, #3 / 通常防具上半身, #4 / 通常防具下半身
				// #5 / アクセサリ枠1, #6 / アクセサリ枠2, #8 / アクセサリ枠3, #9 / アクセサリ枠4

				if (avatarDisplay.sex_no == 0)
				{
					avatarDisplay = CreateDefaultAvatar(1);
				}
				else if (avatarDisplay.sex_no == 1)
				{
					avatarDisplay = CreateDefaultAvatar(0);
				}
			}

			// Every slot id of 0 below means keep that slot unchanged.
			if(_equipItemIdRightHand != 0)
			{
				avatarDisplay.SetEquipItemId(_equipItemIdRightHand, EquipSite.RightHand);
			}

			if(_equipItemIdLeftHand != 0)
			{
				// 左手を装備するときは右手の両手持ち武器チェックを行う
				ItemElement it = GlobalResources.instance.itemData.find(avatarDisplay.rightWeaponId);
				if (it != null && ItemData.IsTwoHanded(it))
				{
					avatarDisplay.SetEquipItemId(GameConstants.DEFAULT_RIGHT_WEAPON_NO, EquipSite.RightHand);
				}

				avatarDisplay.SetEquipItemId(_equipItemIdLeftHand, EquipSite.LeftHand);
			}

			// 頭・上半身・下半身の指定はあるが、複合防具はすべて覚えていないので、頭>上半身の優先度でセットする
			// また、複合防具を指定しても、args引数が頭・上半身・下半身がNULLでない限り、複合をクリアしない
			if(_equipItemIdHead != 0)
			{
				avatarDisplay.SetEquipItemId(_equipItemIdHead, EquipSite.Head);
			}

			if(_equipItemIdTops != 0)
			{
				avatarDisplay.SetEquipItemId(_equipItemIdTops, EquipSite.Tops);
			}

			if(_equipItemIdBottoms != 0)
			{
				avatarDisplay.SetEquipItemId(_equipItemIdBottoms, EquipSite.Bottoms);
			}

			if(_equipItemIdAcce1 != 0)
			{
				avatarDisplay.SetEquipItemId(_equipItemIdAcce1, EquipSite.Accessory1);
			}

			if(_equipItemIdAcce2 != 0)
			{
				avatarDisplay.SetEquipItemId(_equipItemIdAcce2, EquipSite.Accessory2);
			}

			if(_equipItemIdAcce3 != 0)
			{
				avatarDisplay.SetEquipItemId(_equipItemIdAcce3, EquipSite.Accessory3);
			}

			if(_equipItemIdAcce4 != 0)
			{
				avatarDisplay.SetEquipItemId(_equipItemIdAcce4, EquipSite.Accessory4);
			}

			// 複合防具は上書きも含めて最後に判定する
			if(_equipItemIdHead != 0 && SetupCompositeArmor(_equipItemIdHead, ref avatarDisplay))
			{
				// 複合防具に上書きしない
			}
			else if(_equipItemIdTops != 0 && SetupCompositeArmor(_equipItemIdTops, ref avatarDisplay))
			{
				// 複合防具に上書きしない
			}

			// 新しく頭を装備したとき：複合が被るから、頭・上半身の指定がないと外直前の複合を解除しない
			// 新しく上を装備したとき：複合が被るから、頭・上半身の指定がないと外直前の複合を解除しない
			// 新しく下を装備したとき：複合が被るから、上下いずれかの指定がないと外直前の複合を解除しない
			if(_equipItemIdHead != 0)
			{
				// Each given part is checked against whatever composite Tops now holds, which may
				// already be the newly set tops item.
				RemoveCheckCompositeArmor(_equipItemIdHead, ref avatarDisplay);
			}

			if(_equipItemIdTops != 0)
			{
				RemoveCheckCompositeArmor(_equipItemIdTops, ref avatarDisplay);
			}

			if(_equipItemIdBottoms != 0)
			{
				RemoveCheckCompositeArmor(_equipItemIdBottoms, ref avatarDisplay);
			}

			// Runs after all slot changes so duplicates introduced by any step are removed.
			CheckOverlapAccessoryModelGroupId (ref avatarDisplay);

			return avatarDisplay;
		}

		private AvatarDisplay CreateDefaultAvatar(int _sex_no)
		{
			return AvatarUtil.CreateDefaultAvatar(_sex_no);
		}

		/// <summary>モデル破棄</summary>
		private void DestroyModel()
		{
			if (!PreviewPlayer)
			{
				return;
			}

			// The root is hidden and the player asked to destroy itself. Clearing the reference
			// makes the next CheckPreviewObj build a fresh player.
			space.modelRoot.gameObject.SetActive(false);
			PreviewPlayer.DestroyRequest();
			PreviewPlayer = null;
		}

		/// <summary>装備の種類で選別する</summary>
		private bool isEnableItemKind(ItemElement _item_info)
		{
			return _item_info.isEquipItem;
		}

		/// <summary>装備（モデル）の装備場所取得</summary>
		private EquipSite GetEquipSite(ItemElement _item_info)
		{
			// Every composite armor maps to Tops, the slot RemoveCheckCompositeArmor reads a
			// composite from. Accessories always map to Accessory1.
			EquipSite eqSite = EquipSite.RightHand;	// 初期は’右手’

			if(_item_info.isWeaponCategory)	// 武器カテゴリ
			{
				eqSite = EquipSite.RightHand;
			}
			else if(_item_info.isArmorCategory)	// 防具カテゴリ
			{
				if(_item_info.isHead)
				{
					eqSite = EquipSite.Head;
				}
				else if(_item_info.isTop)
				{
					eqSite = EquipSite.Tops;
				}
				else if(_item_info.isBottom)
				{
					eqSite = EquipSite.Bottoms;
				}
				else if(_item_info.isAccessory)
				{
					eqSite = EquipSite.Accessory1;
				}
				else if(_item_info.isShield)
				{
					eqSite = EquipSite.LeftHand;
				}
				else if(_item_info.isCompositeHTU)	// 複合：頭+上半身+下半身
				{
					eqSite = EquipSite.Tops;
				}
				else if(_item_info.isCompositeHT)	// 複合：頭+上半身
				{
					eqSite = EquipSite.Tops;
				}
				else if(_item_info.isCompositeTU)	// 複合：上半身+下半身
				{
					eqSite = EquipSite.Tops;
				}
				else if(_item_info.isCompositeALL)	// 複合：全身
				{
					eqSite = EquipSite.Tops;
				}
			}

			return eqSite;
		}
		#endregion

		#region 性別接尾辞取得

		/// <summary>性別で選別する。</summary>
		/// <param name="_equipItemId">装備アイテムid。0はダミーなのでゼロ指定にする</param>
		/// <param name="_sex_no">装備に使用するアバターの性別。</param>
		private bool isEnableGender(int _equipItemId, int _sex_no)
		{
			if (itemData == null) {
				itemData = GlobalResources.instance.itemData;
			}

			if (itemData != null) {
				ItemElement item = itemData.find (_equipItemId);
				// Unisex always passes; otherwise gender minus one must equal sex_no. For example,
				// gender 1 fits sex_no 0 and gender 2 fits sex_no 1. A missing itemData or item
				// counts as fitting.
				if (item != null && item.gender != (int)ItemGenderFlag.Unisex && (item.gender - 1) != _sex_no) {
					return false;
				}
			}

			return true;
		}

		/// <summary>複合タイプの防具の場合、AvatarDisplayに複合防具を反映させる。</summary>
		/// <param name="_equipItemId">防具アイテムID</param>
		/// <param name="_disp">目的のアバターデータ</param>
		/// <returns>複合の場合はtrue、単品の場合はfalse</returns>
		private bool SetupCompositeArmor(int _equipItemId, ref AvatarDisplay _disp)
		{
			bool isComposite = false;

			if (itemData == null) {
				itemData = GlobalResources.instance.itemData;
			}

			if (itemData != null) {
				ItemElement item = itemData.find (_equipItemId);
				// Only the other covered slots are cleared; the composite itself is not placed
				// here. Any composite returns true, even one matching none of the four layouts.
				if (item != null && item.isCompositeArmor) {
					isComposite = true;
					if (item.isCompositeHTU) {
						_disp.SetEquipItemId (0, EquipSite.Head);
						_disp.SetEquipItemId (0, EquipSite.Bottoms);
					} else if (item.isCompositeHT) {
						_disp.SetEquipItemId (0, EquipSite.Head);
					} else if (item.isCompositeTU) {
						_disp.SetEquipItemId (0, EquipSite.Bottoms);
					} else if (item.isCompositeALL) {
						_disp.SetEquipItemId (0, EquipSite.Head);
						_disp.SetEquipItemId (0, EquipSite.Bottoms);
						_disp.SetEquipItemId (0, EquipSite.Accessory1);
						_disp.SetEquipItemId (0, EquipSite.Accessory2);
						_disp.SetEquipItemId (0, EquipSite.Accessory3);
						_disp.SetEquipItemId (0, EquipSite.Accessory4);
					}
				}
			}

			return isComposite;
		}

		/// <summary>
		/// 複合タイプの防具の場合、AvatarDisplayに複合防具の剥ぎを反映させる。
		/// 複合防具_構成Aを装備中に、構成部分Bを任意の防具に変える際は構成部分A,Bを剥ぐ。
		/// 複合防具_構成Bを装備中に、構成部分Aを任意の防具に変える際は構成部分A,Bを剥ぐ。
		/// 複合防具_構成Aを装備中に、構成部分Aを任意の防具に変える際は複合防具_構成Aを剥ぐ。
		/// </summary>
		/// <param name="_equipItemId">防具アイテムID</param>
		/// <param name="_disp">目的のアバターデータ</param>
		private void RemoveCheckCompositeArmor(int _equipItemId, ref AvatarDisplay _disp)
		{
			if (itemData == null) {
				itemData = GlobalResources.instance.itemData;
			}

			// Acts only when Tops holds a composite. Layouts are checked in the order HTU, HT, TU,
			// ALL. The first whose parts include the new item's part has all its slots stripped
			// and the item placed in its own slot, then returns. For example, a head+tops
			// composite with a new head clears Head and Tops and puts the item in Head, while a
			// new bottom leaves the composite untouched.
			if (itemData != null) {
				ItemElement currentTops = itemData.find (_disp.topsId);
				if (currentTops != null && currentTops.isCompositeArmor) {// 複合中に、構成部分Bを任意の防具に変える際
					ItemElement exchangeItem = itemData.find (_equipItemId);
					if (currentTops.isCompositeHTU) {
						if (exchangeItem.isHead || exchangeItem.isTop || exchangeItem.isBottom) {
							_disp.SetEquipItemId (0, EquipSite.Head);	// 頭部を剥ぐ
							_disp.SetEquipItemId (0, EquipSite.Tops);	// 上半身を剥ぐ
							_disp.SetEquipItemId (0, EquipSite.Bottoms);	// 下半身を剥ぐ

							// 部位別に装備
							if (exchangeItem.isHead) {
								_disp.SetEquipItemId (_equipItemId, EquipSite.Head);
							} else if (exchangeItem.isTop) {
								_disp.SetEquipItemId (_equipItemId, EquipSite.Tops);
							} else if (exchangeItem.isBottom) {
								_disp.SetEquipItemId (_equipItemId, EquipSite.Bottoms);
							}

							return;
						}
					}
					if (currentTops.isCompositeHT) {
						if (exchangeItem.isHead || exchangeItem.isTop) {
							_disp.SetEquipItemId (0, EquipSite.Head);	// 頭部を剥ぐ
							_disp.SetEquipItemId (0, EquipSite.Tops);	// 上半身を剥ぐ

							// 部位別に装備
							if (exchangeItem.isHead) {
								_disp.SetEquipItemId (_equipItemId, EquipSite.Head);
							} else if (exchangeItem.isTop) {
								_disp.SetEquipItemId (_equipItemId, EquipSite.Tops);
							}

							return;
						}
					}
					if (currentTops.isCompositeTU) {
						if (exchangeItem.isTop || exchangeItem.isBottom) {
							_disp.SetEquipItemId (0, EquipSite.Tops);	// 上半身を剥ぐ
							_disp.SetEquipItemId (0, EquipSite.Bottoms);	// 下半身を剥ぐ

							// 部位別に装備
							if (exchangeItem.isTop) {
								_disp.SetEquipItemId (_equipItemId, EquipSite.Tops);
							} else if (exchangeItem.isBottom) {
								_disp.SetEquipItemId (_equipItemId, EquipSite.Bottoms);
							}

							return;
						}
					}
					if (currentTops.isCompositeALL) {
						if (exchangeItem.isHead || exchangeItem.isTop || exchangeItem.isBottom || exchangeItem.isAccessory) {
							_disp.SetEquipItemId (0, EquipSite.Head);	// 頭部を剥ぐ
							_disp.SetEquipItemId (0, EquipSite.Tops);	// 上半身を剥ぐ
							_disp.SetEquipItemId (0, EquipSite.Bottoms);	// 下半身を剥ぐ
							_disp.SetEquipItemId (0, EquipSite.Accessory1);	// アクセサリ1を剥ぐ
							_disp.SetEquipItemId (0, EquipSite.Accessory2);	// アクセサリ2を剥ぐ
							_disp.SetEquipItemId (0, EquipSite.Accessory3);	// アクセサリ3を剥ぐ
							_disp.SetEquipItemId (0, EquipSite.Accessory4);	// アクセサリ4を剥ぐ

							// 部位別に装備
							if (exchangeItem.isHead) {
								_disp.SetEquipItemId (_equipItemId, EquipSite.Head);
							} else if (exchangeItem.isTop) {
								_disp.SetEquipItemId (_equipItemId, EquipSite.Tops);
							} else if (exchangeItem.isBottom) {
								_disp.SetEquipItemId (_equipItemId, EquipSite.Bottoms);
							} else if (exchangeItem.isAccessory) {
								_disp.SetEquipItemId (_equipItemId, EquipSite.Accessory1);
							}

							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// 感情のデータをセットアップ
		/// </summary>
		/// <param name="emotionNo">感情番号</param>
		/// <param name="startTime">開始時間(秒)</param>
		public void StartEmotion( int emotionNo, float startTime )
		{
			// Any running sequence is first returned to Standby. The first motion then starts on
			// the first Update at least startTime seconds later; for example, 0.5 means after half
			// a second.
			ResetEmotion();

			emotionId = emotionNo;
			m_EmotionMode = EmotionState.StartState;
			emotionEndTime = System.DateTime.Now.AddSeconds(startTime);
			isEmotioning = true;
		}

		/// <summary>感情のリセット</summary>
		public void ResetEmotion()
		{
			// Acts only while a sequence runs and an Animation exists. m_EmotionMode is left as it
			// is, but clearing isEmotioning stops Update from advancing it.
			if ( isEmotioning && PreviewPlayer.charAnim )
			{
				PreviewPlayer.charAnim.CrossFadeQueued( PreviewPlayer.GetAnimationName( FieldPlayerController.ActionAnimationType.Standby ) );
				PreviewPlayer.EmotionInit();
				isEmotioning = false;
			}
		}
		#endregion
	}
}
