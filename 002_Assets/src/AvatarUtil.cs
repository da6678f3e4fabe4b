/*
 * Builds the 3D avatar model for field players and attaches it. The SetAvatarTask overloads take
 * equipment from server packets, player info or an AvatarDisplay, and all of them end in the
 * five-argument coroutine. That coroutine loads a generated model, or a temporary low-load model
 * when quality is not High, writes weapon category and dual-type state onto the
 * FieldPlayerController and passes the model to SetAvatar. Companion coroutines apply a fixed
 * avatar set, a monster mesh, or a job's default look and skills. Static helpers parent weapons,
 * accessories and effects to bone arrays, create or release material instances and map weapons to
 * default item numbers; PurchaseObject separately wraps a purchase's type, signature and parsed
 * JSON receipt.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using FF3;


public class AvatarUtil : AvatarUtilBase {

    /// <summary>
    /// Unity appends this suffix to the names of materials it clones per renderer;
    /// DestroyInstancedMaterials uses it to destroy only those copies and leave shared asset
    /// materials alone.
    /// </summary>
    private static readonly string instanceMatFooter = " (Instance)";

	/// <summary>
	/// Names of direct weapon children that RotateChildEffectObject turns 180 degrees after
	/// mirroring: efc_180 and efc_180_z turn about the forward axis, efc_180_y about the up axis.
	/// </summary>
	private const string rotateEffectName = "efc_180";
	private const string rotateEffectName_Y = "efc_180_y";
	private const string rotateEffectName_Z = "efc_180_z";

	#region プレイヤー

	/// <summary>
	/// Not an iterator itself, so every lookup below runs at call time and the inner enumerator is
	/// returned. Each slot prefers the avatar (appearance) entry and falls back to the real
	/// equipped entry: avatar index 3 or equip 0 for the right weapon, 4 or 1 for the left, 2 or 2
	/// for tops, 0 or 3 for bottoms, 1 or 4 for head. Accessories 5 to 8 come only from the avatar
	/// list. Example: avatarItemList[3]=0 and inEquipItemList[0]=5001 make wepUNo 5001, which the
	/// bag then turns into an item number.
	/// </summary>
	public static IEnumerator SetAvatarTask(FieldPlayerController targetPlayer, EquipListResponsePacket eqInfo, InventoryListResponsePacket.Bag[] Bag )
	{
		long wepUNo=0;
		int right_wep_no=0;
		wepUNo = 0;
		if( eqInfo.avatarItemList[3] != 0 ) {
			wepUNo = eqInfo.avatarItemList[3];
		} else if( eqInfo.inEquipItemList[0] != 0 ) {
			wepUNo = eqInfo.inEquipItemList[0];
		}
		// right_wep_in_no and left_wep_in_no always come from the real equipped slots, never the
		// avatar override, and later drive weapon category and dual type while the model shows the
		// avatar weapons.
		int right_wep_in_no = GetItemNo( eqInfo.inEquipItemList[0],Bag);
		right_wep_no = GetItemNo( wepUNo,Bag);
		int left_wep_no=0;
		wepUNo = 0;
		if( eqInfo.avatarItemList[4] != 0 ) {
			wepUNo = eqInfo.avatarItemList[4];
		} else if( eqInfo.inEquipItemList[1] != 0 ) {
			wepUNo = eqInfo.inEquipItemList[1];
		}
		int left_wep_in_no = GetItemNo( eqInfo.inEquipItemList[1],Bag);
		left_wep_no = GetItemNo( wepUNo,Bag);

		int topsNo=0;

		wepUNo = 0;
		if( eqInfo.avatarItemList[2] != 0 ) {
			wepUNo = eqInfo.avatarItemList[2];
		} else if( eqInfo.inEquipItemList[2] != 0 ) {
			wepUNo = eqInfo.inEquipItemList[2];
		}
		topsNo = GetItemNo( wepUNo,Bag);

		int bottomsNo = 0;
		wepUNo = 0;
		if( eqInfo.avatarItemList[0] != 0 ) {
			wepUNo = eqInfo.avatarItemList[0];
		} else if( eqInfo.inEquipItemList[3] != 0 ) {
			wepUNo = eqInfo.inEquipItemList[3];
		}
		bottomsNo = GetItemNo( wepUNo,Bag);


		int headNo = 0;
		wepUNo = 0;
		if( eqInfo.avatarItemList[1] != 0 ) {
			wepUNo = eqInfo.avatarItemList[1];
		} else if( eqInfo.inEquipItemList[4] != 0 ) {
			wepUNo = eqInfo.inEquipItemList[4];
		}
		headNo = GetItemNo( wepUNo,Bag);


		int acce1 = 0;
		if( eqInfo.avatarItemList[5] != 0 ) {
			acce1 = GetItemNo( eqInfo.avatarItemList[5],Bag);
		}
		int acce2 = 0;
		if (eqInfo.avatarItemList[6] != 0) {
			acce2 = GetItemNo( eqInfo.avatarItemList[6],Bag);
		}
		int acce3 = 0;
		if (eqInfo.avatarItemList[7] != 0) {
			acce3 = GetItemNo( eqInfo.avatarItemList[7],Bag);
		}
		int acce4 = 0;
		if( eqInfo.avatarItemList[8] != 0 ) {
			acce4 = GetItemNo( eqInfo.avatarItemList[8],Bag);
		}

		return SetAvatarTask(targetPlayer, topsNo, bottomsNo, headNo, right_wep_no, left_wep_no, acce1, acce2, acce3, acce4, right_wep_in_no, left_wep_in_no,targetPlayer.UsingGraphicsQuality );
	}

	/// <summary>
	/// Linear scan of the bag. A UID of 0, or a UID with no matching entry, yields 0, which the
	/// callers treat as an empty slot; on duplicate UIDs the first entry wins.
	/// </summary>
	static int GetItemNo( long itemUID, InventoryListResponsePacket.Bag[] bag ) {
		if( itemUID==0) {
			return 0;
		}
		foreach( InventoryListResponsePacket.Bag bg in bag ) {
			if( bg.itemUniqueNo == itemUID ) {
				return bg.itemNo;
			}
		}
		return 0;
	}

	/// <summary>
	/// Writes the ids into the player's existing AvatarDisplay in place rather than building a new
	/// one. Weapon category and dual type are derived from equipRightId/equipLeftId, the real
	/// equipment, not from the avatar weapon ids.
	/// </summary>
	public static IEnumerator SetAvatarTask(FieldPlayerController targetPlayer, int equipHead, int equipTops, int equipBottoms, int equipWeaponR, int equipWeaponL, int equipAcce1, int equipAcce2, int equipAcce3, int equipAcce4, int equipRightId, int equipLeftId, Config.GraphicConfig.QualityType gQuality, bool isPrevModel = false)
	{
		AvatarDisplay ava = targetPlayer.GetAvatar;
		ava.SetEquipItemIds(equipHead, equipTops, equipBottoms, equipWeaponR, equipWeaponL, equipAcce1, equipAcce2, equipAcce3, equipAcce4);

		ava.isPrevModel = isPrevModel;

		if( targetPlayer != null ) {
			targetPlayer.left_weapon_type = ItemUtil.GetLeftWeaponCategory(equipLeftId);
		}
		
		// 装備武器情報設定.
		return SetAvatarTask(targetPlayer, ava, ItemUtil.GetWeaponCategory(equipRightId), ItemUtil.GetDualType(equipRightId, equipLeftId), gQuality);
	}
	
	/// <summary>
	/// Builds a fresh AvatarDisplay from PlayerInfo. The left weapon type prefers the avatar left
	/// weapon and falls back to EquipWeapon2, while category and dual type use
	/// EquipWeapon1/EquipWeapon2 only.
	/// </summary>
	public static IEnumerator SetAvatarTask(FieldPlayerController targetPlayer, PlayerInfo info, Config.GraphicConfig.QualityType gQuality)
	{
		int leftWeaponId = (info.avatarLeftweapon_no != 0) ? info.avatarLeftweapon_no : info.EquipWeapon2;
		
		if (targetPlayer != null) {
			targetPlayer.left_weapon_type = ItemUtil.GetLeftWeaponCategory(leftWeaponId);
		}
		
		AvatarDisplay ava = new AvatarDisplay(info);

		return SetAvatarTask(targetPlayer, ava, ItemUtil.GetWeaponCategory(info.EquipWeapon1), ItemUtil.GetDualType(info.EquipWeapon1, info.EquipWeapon2), gQuality );
	}

	/// <summary>
	/// Uses the display's own right and left weapon ids for category, left type and dual type
	/// alike.
	/// </summary>
	public static IEnumerator SetAvatarTask(FieldPlayerController targetPlayer, AvatarDisplay avaDisp, Config.GraphicConfig.QualityType gQuality)
	{
		if (targetPlayer != null) {
			targetPlayer.left_weapon_type = ItemUtil.GetLeftWeaponCategory(avaDisp.leftWeaponId);
		}
		
		return SetAvatarTask(targetPlayer, avaDisp, ItemUtil.GetWeaponCategory(avaDisp.rightWeaponId), ItemUtil.GetDualType(avaDisp.rightWeaponId, avaDisp.leftWeaponId), gQuality);
	}
	
	/// <summary>
	/// Core coroutine that every other SetAvatarTask overload returns into. The model is either
	/// taken at once from avatargen's low-load set or awaited from AvatarGenerateStart through the
	/// callback, so the player can be destroyed or deactivated during the yield and is checked
	/// again afterwards.
	/// </summary>
	public static IEnumerator SetAvatarTask(FieldPlayerController targetPlayer, AvatarDisplay ava, byte equip_weapon_category, byte dual_weapon_type, Config.GraphicConfig.QualityType gQuality)
	{
		GameObject model = null;

		//QAのEventスタッフはOPCではないのでそこを除外する
		bool isEventStaff = !(targetPlayer.EventstaffType == GameConstants.PlayerEventStaffType.NONE);
		// Other-player characters load at LOW priority unless they are event staff; everything
		// else loads at NORMAL.
		AssetBundleManager.LOAD_PRIORITY loadPriorityType = ((targetPlayer.isOPC && !isEventStaff) ? AssetBundleManager.LOAD_PRIORITY.LOW : AssetBundleManager.LOAD_PRIORITY.NORMAL);
		// Event staff always get the full generated model, whatever the quality setting.
		if (gQuality != Config.GraphicConfig.QualityType.High && !isEventStaff)
		{
			// パフォーマンスモードの低負荷モデルをセット.
			model = avatargen.GetTempAvatarModel(ava.sex_no);
		}
		else
		{
			// 生成したオブジェクトを取得.
			yield return avatargen.AvatarGenerateStart((a, b) => model = a, ava, targetPlayer.gameObject, loadPriorityType);
		}
		
		// プレイヤーが削除されていたら、生成したオブジェクトを解放.
		if (targetPlayer == null || targetPlayer.gameObject.activeInHierarchy == false)
		{
			// UnloadAvatar, which destroys meshes and instanced materials as assets, runs only
			// when gQuality is High; in every case the model object itself is destroyed.
			if (gQuality == Config.GraphicConfig.QualityType.High)
			{
				UnloadAvatar(model);
			}
			Destroy(model);
		}
		else
		{
			// プレイヤーが生成されていたらステータス更新.
			if( model == null ) {
				// Generation can deliver null, so the low-load model is used instead and SetAvatar
				// always receives a model.
				model = avatargen.GetTempAvatarModel(ava.sex_no);
			}

			// 装備武器情報設定.
			targetPlayer.equip_weapon_category = equip_weapon_category;
			// A dual type of 255 makes the code recompute dual and left types from the display's
			// weapons, for non-own players only; the own player keeps its current values. Any
			// other value is stored as given.
			if (dual_weapon_type == 255)
			{
				if (targetPlayer.isOwnPC == false)
				{
					targetPlayer.dual_weapon_type = ItemUtil.GetDualType(ava.rightWeaponId, ava.leftWeaponId);
					targetPlayer.left_weapon_type = ItemUtil.GetLeftWeaponCategory(ava.leftWeaponId);
				}
			}
			else
			{
				targetPlayer.dual_weapon_type = dual_weapon_type;
			}
			// These avatar* fields always follow the displayed weapons, while
			// equip_weapon_category follows the category passed in from real equipment.
			targetPlayer.rightAvatarWeaponType = ItemUtil.GetWeaponCategory(ava.rightWeaponId);
			targetPlayer.leftAvatarWeaponType = ItemUtil.GetLeftWeaponCategory(ava.leftWeaponId);
			targetPlayer.dualAvatarWeaponType = ItemUtil.GetDualType(ava.rightWeaponId, ava.leftWeaponId);

			// Runs after dual_weapon_type is set, so SetDefaultSkill sees the updated dual type
			// alongside the passed category.
			if (targetPlayer.isOwnPC)
			{
				// 装備武器のみ武器カテゴリを使用.
				((PlayerController)targetPlayer).SetDefaultSkill(equip_weapon_category, targetPlayer.dual_weapon_type, targetPlayer.left_weapon_type);
			}

			targetPlayer.SetAvatar(model, ava, gQuality);
			// Resetting to None marks a normal avatar; the fixed and monster tasks set their own
			// type only after this coroutine finishes.
			targetPlayer.fixedAvatarType = FieldPlayerController.FixedAvatarType.None;
		}
	}

	/**
	 * 固定アバター外装をセット.
	**/
	public static IEnumerator SetFixedAvatarTask(AvatarsElement element, FieldPlayerController targetPlayer)
	{
		// For the own player, a clone of the current display is kept in tempAvatarDisplay before
		// the fixed avatar replaces it.
		if (targetPlayer.isOwnPC)
		{
			((PlayerController)targetPlayer).tempAvatarDisplay = (AvatarDisplay)targetPlayer.GetAvatar.Clone();
		}

		// A clone is passed so the master element's display is not the object handed to the
		// player.
		yield return SetAvatarTask(targetPlayer, (AvatarDisplay)element.avatarDisplay.Clone(), targetPlayer.UsingGraphicsQuality); 

		// Must follow the yield, because SetAvatarTask ends by setting fixedAvatarType to None;
		// the bool check skips players destroyed during loading.
		if (targetPlayer)
		{
			targetPlayer.fixedAvatarType = FieldPlayerController.FixedAvatarType.Player;
		}
	}

	/**
	 * 固定アバターをモンスターにセット.
	 **/
	public static IEnumerator SetMonsterAvatarTask(FieldPlayerController targetPlayer, Monster monsterElement)
	{
		if (targetPlayer.isOwnPC)
		{
			((PlayerController)targetPlayer).tempAvatarDisplay = (AvatarDisplay)targetPlayer.GetAvatar.Clone();
		}

		GameObject model = null;
		//QAのEventスタッフはOPCではないのでそこを除外する
		bool isEventStaff = !(targetPlayer.EventstaffType == GameConstants.PlayerEventStaffType.NONE);
		AssetBundleManager.LOAD_PRIORITY loadPriorityType = ((targetPlayer.isOPC && !isEventStaff) ? AssetBundleManager.LOAD_PRIORITY.LOW : AssetBundleManager.LOAD_PRIORITY.NORMAL);
		bool isLow = (targetPlayer.UsingGraphicsQuality != Config.GraphicConfig.QualityType.High);

		// 生成したオブジェクトを取得.
		GameObject prefab = null;
		// The path repeats the mesh name as folder and file: a msh_name of "x" gives
		// RESOURCE_PATH_MOB + "x" + RESOURCE_PATH_SLASH + "x".
		string mobResPath = GameConstants.RESOURCE_PATH_MOB + monsterElement.msh_name + GameConstants.RESOURCE_PATH_SLASH + monsterElement.msh_name;
		string err = null;
		yield return AssetBundleManager.LoadResourceStart ((a, b) => {
			err = a;
			prefab = (GameObject)b;
		},
		                                                   mobResPath, AssetBundleManager.UnloadTiming.SceneLoad, loadPriorityType);
		// When the load returns no prefab, the coroutine stops without changing the player; err is
		// captured but not read.
		if (!prefab)
		{
			yield break;
		}
		// The instance is created before the player check so it can be destroyed if the player is
		// gone.
		model = Instantiate(prefab);
		
		if (targetPlayer == null || targetPlayer.gameObject.activeInHierarchy == false)
		{
			Destroy(model);
		}
		else
		{
			// If instantiation produced nothing, the player is removed from OPCManager and the
			// task ends.
			if (!model)
			{
				OPCManager.inst.Remove(targetPlayer);
				yield break;
			}

			// 装備武器情報設定.
			targetPlayer.equip_weapon_category = 1;
			targetPlayer.dual_weapon_type = 0;

			targetPlayer.SetAvatar(model, null);
			targetPlayer.fixedAvatarType = FieldPlayerController.FixedAvatarType.Monster;
		}
	}
	
	/// <summary>
	/// アバターリソースの解放処理.
	/// </summary>
	public static void UnloadAvatar(GameObject target)
	{
		// Unity's bool conversion is false both for null and for destroyed objects.
		if (target == false)
		{
			return;
		}
		
		// The true argument includes inactive children, so hidden parts are released as well.
		Renderer[] renders = target.GetComponentsInChildren<Renderer>(true);
		foreach (var render in renders)
		{
			SkinnedMeshRenderer s = render as SkinnedMeshRenderer;
			if (s)
			{
				// Destroys the shared mesh as an asset, then clears the reference so the renderer
				// no longer points at it.
				DestroyAsset(s.sharedMesh);
				s.sharedMesh = null;
			}

			DestroyInstancedMaterials(render);
		}
	}

	public static void DestroyInstancedMaterials(Renderer render)
	{
		// Reads sharedMaterials rather than materials, which avoids creating new instances just to
		// inspect them.
		Material[] instancedMaterials = render.sharedMaterials;
		if (instancedMaterials != null)
		{
			for (int i = 0; i < instancedMaterials.Length; i++)
			{
				Material mat = instancedMaterials[i];
				// Null entries and materials without the instance suffix are skipped, so shared
				// asset materials survive.
				if (!mat || mat.name.EndsWith(instanceMatFooter) == false)
				{
					continue;
				}
				// Texture and shader are cleared before the material is destroyed.
				mat.mainTexture = null;
				mat.shader = null;
				DestroyAsset(mat);
				instancedMaterials[i] = null;
			}
		}
	}

	private static void DestroyAsset(Object obj)
	{
		// The true flag allows destroying assets, and the destruction happens immediately rather
		// than at frame end.
		DestroyImmediate(obj, true);
	}
	#endregion

	/// <summary>
	/// Fills in the sex's default face and hair with colour ids 0, then passes through the overload
	/// chain: ids to colours, job defaults and skills, then model generation.
	/// </summary>
	public static IEnumerator SetVariousTask(FieldPlayerController targetPlayer, int jobNo, int sexNo = 0)
	{
		int faceId = AvatarUtil.GetDefaultFaceId(sexNo);
		int hairId = AvatarUtil.GetDefaultHairId(sexNo);
		int bodyColorId = 0;
		int hairColor = 0;
		return SetVariousTask(targetPlayer, jobNo, sexNo, faceId, hairId, bodyColorId, hairColor);
	}

	private static IEnumerator SetVariousTask(FieldPlayerController targetPlayer, int jobNo, int sexNo, int face_id, int hair_id, int bodyColor_id, int hairColor_id)
	{
		GlobalResources gr = GlobalResources.instance;
		int part_face	= gr.charaFaceTypeList.FindIndex((CharactorPartsInfo obj) => obj.id == face_id);
		int part_hair = gr.charaHairTypeList.FindIndex((CharactorPartsInfo obj) => obj.id == hair_id);
		int		the_skin_color = gr.charaSkinColorList.FindIndex((CharactorColorInfo obj) => obj.id == bodyColor_id);
		// FindIndex returns -1 for an unknown id, and the ternary then falls back to entry 0: a
		// colour id missing from the list gets the first listed colour.
		Color	col_skin    = gr.charaSkinColorList[the_skin_color >= 0 ? the_skin_color : 0].color;
		int		the_hair_color = gr.charaHairColorList.FindIndex((CharactorColorInfo obj) => obj.id == hairColor_id);
		Color	col_hair    = gr.charaHairColorList[the_hair_color >= 0 ? the_hair_color : 0].color;

		return SetVariousTask(targetPlayer, jobNo, sexNo, face_id, hair_id, col_skin, col_hair);
	}

	private static IEnumerator SetVariousTask(FieldPlayerController targetPlayer, int jobNo, int sexNo, int face_id, int hair_id, Color bodyColor, Color hairColor)
	{
		FeaturesElement featuresElement = GlobalResources.instance.featuresData.FindByJobID(jobNo);
		// sexNo 0 selects m_avatar_set_no; any other value selects f_avatar_set_no.
		int default_avatar_set_no = sexNo == 0 ? featuresElement.m_avatar_set_no : featuresElement.f_avatar_set_no;
		AvatarsElement avatarsElement = GlobalResources.instance.avatarsData.Find(default_avatar_set_no);
		// Cloned before face, hair and colours are overwritten, so the master avatar set is not
		// changed.
		AvatarDisplay ava = (AvatarDisplay)avatarsElement.avatarDisplay.Clone();
		ava.faceId = face_id;
		ava.hairId = hair_id;
		ava.bodyColor = bodyColor;
		ava.hairColor = hairColor;

		SkillTreeNodeList nodeList = GlobalResources.instance.skillTreeNodeList;
		// Collects the skill item number of every skill-tree node for this job, in list order.
		int[] skillButtonNums = nodeList.FindAll(item => item.jobNo == jobNo).ConvertAll(item => item.skillItem.skill_item_no).ToArray();

		return SetVariousTask(targetPlayer, featuresElement.defAttackSkillNo, skillButtonNums, featuresElement.weaponCategory, ava);
	}

	/// <summary>
	/// Always generates the full model, whatever the graphics quality, and applies it straight
	/// after the yield.
	/// </summary>
	private static IEnumerator SetVariousTask(FieldPlayerController targetPlayer, int defAttackSkillNo, int[] skillButtonNums, byte equip_weapon_category, AvatarDisplay ava)
	{
		GameObject model = null;
		// Other-player characters load at LOW priority; there is no event-staff exception here.
		var loadPriorityType = (targetPlayer.isOPC) ? AssetBundleManager.LOAD_PRIORITY.LOW : AssetBundleManager.LOAD_PRIORITY.NORMAL;
		yield return avatargen.AvatarGenerateStart((obj, aa) => model = obj, ava, targetPlayer.gameObject, loadPriorityType);
				
		// 装備武器情報設定.
		targetPlayer.equip_weapon_category = equip_weapon_category;

		targetPlayer.SetAvatar(model, ava);
		// Only the own player receives the job's default attack skill and skill buttons, after the
		// model is set.
		if (targetPlayer.isOwnPC)
		{
			((PlayerController)targetPlayer).SetSkillItem(defAttackSkillNo, skillButtonNums);
		}
	}

	#region アバター操作

	/// <summary>
	/// 武器のセット.
	/// </summary>
	public static void SetWeapon(Transform[] all_bones, GameObject weaponObj, int parentBoneIdx, bool isReversal = false)
	{
		if (weaponObj == null)
		{
			return;
		}

		Transform weaponObjTransform = weaponObj.transform;
		// parentBoneIdx must be a valid index into all_bones; the weapon is snapped to the bone's
		// origin and orientation.
		weaponObjTransform.parent = all_bones[parentBoneIdx];
		weaponObjTransform.localPosition = Vector3.zero;
		weaponObjTransform.localRotation = Quaternion.identity;

		if (isReversal)
		{
			// weaponObjを左右反転.
			weaponObjTransform.localScale = new Vector3(-1, 1, 1);
			RotateChildEffectObject(weaponObj);
		}
		else
		{
			weaponObjTransform.localScale = Vector3.one;
		}

		// Only direct children named "efc" or starting with "efc_" are registered with
		// ZeroScaleAction; deeper descendants are not scanned.
		ZeroScaleAction zeroScaleAction = weaponObj.AddComponent<ZeroScaleAction>();
		
		for (int childIndex = 0; childIndex < weaponObjTransform.childCount; ++childIndex)
		{
			// 名前で始まるモデルの子オブジェクトにスクリプトを追加.
			Transform childTransform = weaponObjTransform.GetChild(childIndex);
			if (childTransform.name.StartsWith( "efc_" ) || childTransform.name == "efc")
			{
				zeroScaleAction.AddTargetObject(childTransform.gameObject);
			}
		}
	}
	
	/// <summary>
	/// 左武器のセット.
	/// </summary>
	public static void SetLeftWeapon(Transform[] all_bones, GameObject weaponObj, int weaponBoneIdx, int shieldBoneIdx, int leftWepNo)
	{
		if (weaponObj == null)
		{
			return;
		}
		
		int boneIdx = weaponBoneIdx;
		
		// 盾の場合はセットする場所が違うので、武器の情報を取得してセットするIDを決める.
		ItemElement item = GlobalResources.instance.itemData.find(leftWepNo);
		// An item whose sub-kind is 52 is parented to shieldBoneIdx; any other item, or one
		// missing from item data, uses weaponBoneIdx. Left items are always mirrored.
		if (item != null && item.itemsubKind == 52)
		{
			boneIdx = shieldBoneIdx;
		}

		SetWeapon(all_bones, weaponObj, boneIdx, true);
	}

	private static void RotateChildEffectObject(GameObject obj)
	{
		for (int childIndex = 0; childIndex < obj.transform.childCount; ++childIndex)
		{
			var child = obj.transform.GetChild(childIndex);
			if (child.name == rotateEffectName || child.name == rotateEffectName_Z)
			{
				child.transform.Rotate(Vector3.forward, 180);
			}
			else if (child.name == rotateEffectName_Y)
			{
				child.transform.Rotate(Vector3.up, 180);
			}
		}
	}

	/// <summary>
	/// アクセサリーのセット.
	/// </summary>
	public static void SetAcce(Transform[] all_bones, CompactDictionary<string, int> boneNameDic, GameObject acceObj, int defaultBoneIdx)
	{
		if (acceObj == null)
		{
			return;
		}

		Transform acceObjTransform = acceObj.transform;

		// 子オブジェクト名のボーンを取得.
		bool find = false;
		int idx = 0;
		// The first direct child whose name is a key in boneNameDic picks the bone. Example:
		// children "mesh" and "Head" with Head mapped to 12 parent the accessory to all_bones[12].
		// Unlike SetWeapon, the scale is left unchanged.
		if (acceObjTransform.childCount != 0)
		{
			for (int childIndex = 0; childIndex < acceObjTransform.childCount; ++childIndex)
			{
				var bone = acceObjTransform.GetChild(childIndex);
				if (boneNameDic.TryGetValue(bone.name, out idx))
				{
					find = true;
					break;
				}
			}
		}

		// 見つからなかった場合はデフォルトボーンを取得.
		if (!find)
		{
			idx = defaultBoneIdx;
		}

		acceObjTransform.parent = all_bones[idx];
		acceObjTransform.localPosition = Vector3.zero;
		acceObjTransform.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// エフェクトを各ボーンにペアレントする.
	/// </summary>
	public static void SetModelEffectToBone(Transform[] all_bones, CompactDictionary<string, int> allBonesIndexDic, GameObject partsObject, string effectBaseObjectName)
	{
		if (partsObject == null)
		{
			return;
		}
		// Transform.Find looks up a child by name or path under partsObject; if it is absent,
		// nothing happens.
		Transform modelEffectTransform = partsObject.transform.Find(effectBaseObjectName);
		if (modelEffectTransform == null)
		{
			return;
		}

		// 取得した情報から、対応するエフェクトの親となるオブジェクトをインスタンス.
		GameObject instanceEffectObject = Instantiate(modelEffectTransform.gameObject);
		
		// エフェクトのペアレント
		SetEffectToBone(all_bones, allBonesIndexDic, instanceEffectObject);

		Destroy(instanceEffectObject);
	}

	/// <summary>
	/// アクセサリーエフェクトのセット.
	/// </summary>
	public static void SetAcceEffectToBone(Transform[] all_bones, CompactDictionary<string, int> allBonesIndexDic, GameObject partsObject, string effectBaseObjectName)
	{
		if (partsObject == null)
		{
			return;
		}
		Transform modelEffectTransform = partsObject.transform.Find(effectBaseObjectName);
		if (modelEffectTransform == null)
		{
			return;
		}
		
		// エフェクトのペアレント
		SetEffectToBone(all_bones, allBonesIndexDic, modelEffectTransform.gameObject);
	}
	
	/// <summary>
	/// エフェクトのセット.
	/// </summary>
	protected static void SetEffectToBone(Transform[] all_bones, CompactDictionary<string, int> allBonesIndexDic, GameObject effectObj)
	{
		Transform effectTransform = effectObj.transform;
		for (int childIndex = 0; childIndex < effectTransform.childCount; ++childIndex)
		{
			// 子オブジェクトの名前に対応するペアレント先を取得.
			Transform bone = effectTransform.GetChild(childIndex);
			int	parentBoneIndex = 0;
			// Each direct child names a bone; children whose names are not in the dictionary stay
			// where they are.
			if( allBonesIndexDic.TryGetValue( bone.name, out parentBoneIndex ) ) {
				Transform parentBone = all_bones[parentBoneIndex];
				
				// ペアレント先のTransformのTransformにセットする
				while (bone.childCount > 0)
				{
					Transform effectChildTransform = bone.GetChild(0);
					effectChildTransform.SetParent(parentBone, false);
				}
			} else {
				// ペアレント先が見つからなかった
			}
		}
	}

	#endregion

	/// <summary>
	/// マテリアルのインスタンスを作成する.
	/// </summary>
	public static Material CreateNewMaterial(Material sourceMat, bool isPreview)
	{
		// Always returns a new material that the caller owns. In preview mode the shader is
		// replaced with avatargen's preview variant, if one exists.
		Material mInst = new Material(sourceMat);

		if (isPreview)
		{
			Shader s = avatargen.shaders.GetPreviewShader(sourceMat.shader.name);
			if (s)
			{
				mInst.shader = s;
			}
		}

		return mInst;
	}

	/// <summary>
	/// 指定したオブジェクトに通常シェーダー使用.
	/// 滑らかモードの場合はcreateNewMaterial()でシェーダーのみ差し替えているため不要.
	/// </summary>
	public static void SetNewShader(GameObject[] objects)
	{
		for (int i = 0; i < objects.Length; ++i)
		{
			GameObject obj = objects[i];
			if(obj == null){
				continue;
			}

			MeshRenderer meshRenderer = obj.GetComponent<MeshRenderer>();
			if(meshRenderer == null){
				continue;
			}

		}
	}

	public static void SetPreviewShader(GameObject[] objects)
	{
		for (int i = 0; i < objects.Length; ++i)
		{
			GameObject obj = objects[i];
			if(obj == null){
				continue;
			}
			
			MeshRenderer[] meshRenderers = obj.GetComponentsInChildren<MeshRenderer>();
			for (int j = 0; j < meshRenderers.Length; ++j)
			{
				// Accessing materials makes per-renderer copies in Unity; a shader is replaced
				// only where a preview variant is found. Inactive children are not included.
				foreach (var mat in meshRenderers[j].materials)
				{
					Shader s = avatargen.shaders.GetPreviewShader(mat.shader.name);
					if (s)
					{
						mat.shader = s;
					}
				}
			}
		}
	}

	public static AvatarDisplay CreateDefaultAvatar(int sexNo)
	{
		// Takes the sex-specific default face, hair, tops, bottoms and right weapon; the other
		// slots receive the literal values shown.
		return new AvatarDisplay(sexNo, GetDefaultFaceId(sexNo), GetDefaultHairId(sexNo), 0, GetDefaultTopsId_org(sexNo), GetDefaultBottomsId_org(sexNo), 0, 1,
			GetDefaultRightWeaponId_org(), 0, 0, 0, 0, 0);
	}

	/// <summary>
	/// アバターをランダムな初期アバターに設定する.
	/// </summary>
	private static AvatarDisplay GetDefaultAvatar(AvatarDisplay ava)
	{
		// Only sex_no is copied from the input; clothing and face are fixed, and weapons are
		// reduced to the default of their kind.
		AvatarDisplay avaOut = new AvatarDisplay();
		avaOut.sex_no = ava.sex_no;

		avaOut.topsId = 3020011;	// 白シャツ.
		avaOut.bottomsId = 3030011;	// ブラウンパンツ.
		avaOut.headId = 0;			// 帽子なし.
		avaOut.hairColorId = 1;	// 黒髪.

#region 両手と片手の外装は削除、剣と盾の外装は片手に統一
		avaOut.rightWeaponId = GetDefaultWeaponItemNo(ava.rightWeaponId);
		avaOut.leftWeaponId = GetDefaultWeaponItemNo(ava.leftWeaponId);
#endregion 両手と片手の外装は削除、剣と盾の外装は片手に統一

		if (avaOut.sex_no == 0)
		{
			avaOut.hairId = 1;		// 短髪.
			avaOut.faceId = 1;		// 顔固定.
		}
		else
		{
			avaOut.hairId = 64;		// 短髪.
			avaOut.faceId = 64;		// 顔固定.
		}

		// Called after every id is assigned so the display can derive its remaining state from
		// them.
		avaOut.SetFromIds();

		return avaOut;
	}

	/// <summary>
	/// アイテム番号から初期のアイテム番号を返却.
	/// </summary>
	/// <param name="itemNo">アイテム番号.</param>
	private static int GetDefaultWeaponItemNo(int itemNo)
	{
		// 0 stays 0. Weapon-category items map by sub-kind to ItemUtil's default constants, for
		// example a katana to WEAPON_NO_DEFAULT_KATANA. Armor-category items map only shields; any
		// unmatched kind returns 0. The weapon check comes first, so an item flagged as both
		// follows the weapon switch.
		if (itemNo == 0)
		{
			return 0;
		}

		int result = 0;
		ItemElement element = GlobalResources.instance.itemData.find(itemNo);
		if (element.isWeaponCategory)
		{
			switch ((ItemElementBase.NewItemSubKind)element.itemsubKind)
			{
				case ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_SWORD:
					result = ItemUtil.WEAPON_NO_DEFAULT_SWORD;
					break;
				case ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_TACHI:
					result = ItemUtil.WEAPON_NO_DEFAULT_TACHI;
					break;
				case ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_SPEAR:
					result = ItemUtil.WEAPON_NO_DEFAULT_SPEAR;
					break;
				case ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_KATANA:
					result = ItemUtil.WEAPON_NO_DEFAULT_KATANA;
					break;
				case ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_STAFF:
					result = ItemUtil.WEAPON_NO_DEFAULT_STAFF;
					break;
				case ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_AXE:
					result = ItemUtil.WEAPON_NO_DEFAULT_AXE;
					break;
				case ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_MACE:
					result = ItemUtil.WEAPON_NO_DEFAULT_MACE;
					break;
				case ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_OFUDA:
					result = ItemUtil.WEAPON_NO_DEFAULT_OFUDA;
					break;
				case ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_ONMYO:
					result = ItemUtil.WEAPON_NO_DEFAULT_ONMYO;
					break;
				case ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_OFUDA_2:
					result = ItemUtil.WEAPON_NO_DEFAULT_OFUDA_2;
					break;
				case ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_ONMYO_2:
					result = ItemUtil.WEAPON_NO_DEFAULT_ONMYO_2;
					break;
				case ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_STAFF_2:
					result = ItemUtil.WEAPON_NO_DEFAULT_STAFF_2;
					break;
				case ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_SHIELD:
					result = ItemUtil.WEAPON_NO_DEFAULT_SHIELD;
					break;
				case ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_HELMET:
					result = ItemUtil.WEAPON_NO_DEFAULT_HELMET;
					break;
				case ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_ARMOR:
					result = ItemUtil.WEAPON_NO_DEFAULT_ARMOR;
					break;
			}
		}
		else if (element.isArmorCategory)
		{
			switch ((ItemElementBase.NewItemSubKind)element.itemsubKind)
			{
				case ItemElementBase.NewItemSubKind.NEW_ITEM_SUB_KIND_SHIELD:
					result = ItemUtil.WEAPON_NO_DEFAULT_SHIELD;
					break;
			}
		}
		else
		{
			// その他のアイテムは初期化しない ← 装備中の武器はすべて両手剣になる原因だった モデルに存在しない武器のためエラー.
		}

		return result;
	}

}


public class PurchaseObject
{
	/// <summary>
	/// The default constructor leaves ReceiptData null, so productId needs the three-argument
	/// constructor or a set ReceiptData.
	/// </summary>
	public PurchaseObject()
	{
		this.itemType = null;
		this.signature = null;
		this.jsonPurchaseInfo = null;
		this.ReceiptData = null;
	}

	public PurchaseObject(string _itemType, string _signature, string _jsonPurchaseInfo)
	{
		this.itemType = _itemType;
		this.signature = _signature;
		this.jsonPurchaseInfo = _jsonPurchaseInfo;
		// The JSON is parsed once here; later changes to jsonPurchaseInfo do not reparse
		// ReceiptData.
		this.ReceiptData = new JSONObject(jsonPurchaseInfo);
	}

	public string itemType
	{
		get;
		set;
	}
	
	public string signature
	{
		get;
		set;
	}
	
	public string jsonPurchaseInfo
	{
		get;
		set;
	}
	
	public JSONObject ReceiptData
	{
		get;
		set;
	}

	public string productId
	{
		get
		{
			// Returns the string value of the receipt's "productId" field.
			return this.ReceiptData.GetField("productId").str;
		}
	}

	/// <summary>
	/// Joins the three string properties into one log line; ReceiptData is not included.
	/// </summary>
	public override string ToString()
	{
		// a pretty format for easier reading in the log window
		return "PurchaseObject (" + "itemType=" + this.itemType + " signature=" + this.signature + " jsonPurchaseInfo=" + this.jsonPurchaseInfo + ")";
	}
}
