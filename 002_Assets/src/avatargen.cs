using System;
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
#if UNITY_5_3_OR_NEWER
using UnityEngine.SceneManagement;
#endif

public class avatargen
{
	private static readonly string m_effectBaseObjectName = "efc";// effectsSocket
	private static readonly string m_boneTreeName = "Hips";
	private static readonly string m_baseGOTemplate = "avatar/base/cm_0001_base";
	private static AvabelShaders m_shaders = new AvabelShaders();

	private static int m_countGenerated = 0;

	public static AvabelShaders shaders
	{
		get
		{
			return m_shaders;
		}
	}
	public static int countGenerated
	{
		get
		{
			return m_countGenerated;
		}
	}

	private static GameObject _workingSpace;
	protected static GameObject workingSpace
	{
		get
		{
			if (_workingSpace == null)
			{
				_workingSpace = new GameObject("AvatarMergeWorkspace");
				GameObject.DontDestroyOnLoad(_workingSpace);
				_workingSpace.SetActive(false);
			}

			return _workingSpace;
		}
	}
	public const int EmptyAvatarSexNo = -1;
	private static readonly string maleTempAvatarPath = "avatar/m/m_cm_0006/m_m1_0006_ctb";
	private static readonly string femaleTempAvatarPath = "avatar/f/f_cm_0006/f_m1_0006_ctb";
	private static Regex matchiSkinPattern = new Regex(".*_skin(_.)*(_low)*$");
	private static GameObject maleTempAvatarMaster { get; set; }
	private static GameObject femaleTempAvatarMaster { get; set; }
	private static GameObject basePrefab { get; set; }

	public static void ResetGeneratedCount()
	{
		m_countGenerated = 0;
	}

	public static void AddGeneratedCount()
	{
		m_countGenerated++;
	}

	public static GameObject GetNullAvatarModel()
	{
		return GameObject.Instantiate(basePrefab);
	}

	static avatargen()
	{
		CommonUtilBase.StartCoroutine(shaders.LoadShader());
		basePrefab = Resources.Load<GameObject>(m_baseGOTemplate);
	}

	/* 仮アバターの作成 */
	public static IEnumerator PrepareLODObjectTask()
	{
		yield return AssetBundleManager.LoadResourceStart((name, obj) =>
		{
			if(string.IsNullOrEmpty(name) == false || obj == false)
			{
				obj = basePrefab;
			}

			maleTempAvatarMaster = UnityEngine.GameObject.Instantiate(obj) as GameObject;
			maleTempAvatarMaster.SetActive(false);
			UnityEngine.GameObject.DontDestroyOnLoad(maleTempAvatarMaster);
		}
		,
			maleTempAvatarPath);
		yield return AssetBundleManager.LoadResourceStart((name, obj) =>
		{
			if (string.IsNullOrEmpty(name) == false || obj == false)
			{
				obj = basePrefab;
			}

			femaleTempAvatarMaster = UnityEngine.GameObject.Instantiate(obj) as GameObject;
			femaleTempAvatarMaster.SetActive(false);
			UnityEngine.GameObject.DontDestroyOnLoad(femaleTempAvatarMaster);
		}
		,
			femaleTempAvatarPath);
	}

	public static GameObject GetTempAvatarModel(int sexNo)
	{
		GameObject tempAvatarObj = null;
		if (sexNo == 1)
		{
			tempAvatarObj = GameObject.Instantiate(femaleTempAvatarMaster);
		}
		else
		{
			tempAvatarObj = GameObject.Instantiate(maleTempAvatarMaster);
		}

		tempAvatarObj.SetActive(true);
		return tempAvatarObj;
	}

	public static Coroutine AvatarGenerateStart(System.Action<GameObject, AvatarDisplay> act, AvatarDisplay ava, GameObject ownerPlayer, AssetBundleManager.LOAD_PRIORITY loadPriority = AssetBundleManager.LOAD_PRIORITY.NORMAL)
	{
		return CommonUtilBase.StartCoroutine(AvatarGenerateTask(act, ava.Clone() as AvatarDisplay, ownerPlayer, loadPriority));
	}
	static IEnumerator AvatarGenerateTask(System.Action<GameObject, AvatarDisplay> act, AvatarDisplay ava, GameObject ownerPlayer, AssetBundleManager.LOAD_PRIORITY loadPriority)
	{
		AddGeneratedCount();
		string error_text = null;

		UnityEngine.Object tops_obj = null;
		UnityEngine.Object bottoms_obj = null;
		UnityEngine.Object body_obj = null;
		UnityEngine.Object hair_obj = null;
		UnityEngine.Object face_obj = null;
		UnityEngine.Object rightObj = null;
		UnityEngine.Object leftObj = null;
		UnityEngine.Object acc1Obj = null;
		UnityEngine.Object acc2Obj = null;
		UnityEngine.Object acc3Obj = null;
		UnityEngine.Object acc4Obj = null;

		int clothesType = 0;
		bool isHairWigDisp = true;

		// ます服モデル
		{
			long topsId = (ava.topsId > 0) ? ava.topsId : AvatarUtilBase.GetDefaultTopsId(ava.sex_no);
			ItemElement item = GlobalResources.instance.itemData.find((int)topsId);
			string path = (item != null) ? item.GetModelPath(ava.sex_no) : string.Empty;
			UnityEngine.Object prefab = null;
			if (!string.IsNullOrEmpty(path))
			{
				isHairWigDisp = isHairWigDisp && (item != null ? item.isHairWigDisp : true);
				if (item != null)
				{
					switch ((ItemElementBase.NewItemSubKind)item.itemsubKind)
					{
					case ItemElementBase.NewItemSubKind.WORN_ITEM_N://着ぐるみ
					case ItemElementBase.NewItemSubKind.ROBE://ロープ
						{
							clothesType = 1;
							break;
						}
					case ItemElementBase.NewItemSubKind.WORN_ITEM_C://着ぐるみ全部隠さず　ロリ用
						{
							clothesType = 2;
							break;
						}
					case ItemElementBase.NewItemSubKind.WORN_ITEM_B://着ぐるみ全部隠す
						{
							clothesType = 3;
							break;
						}
					default:
						{
							clothesType = 0;
							break;
						}
					}
				}
				yield return AssetBundleManager.LoadResourceStart((loadedError_text, loadedPerfab) =>
				{
					error_text = loadedError_text;
					prefab = loadedPerfab;
				}
				,
					path,
					AssetBundleManager.UnloadTiming.FewSecondsLater,
					loadPriority);
			}
			tops_obj = prefab;

			if (!ownerPlayer)
			{
				act(null,
					ava);
				yield break;
			}
		}
		/* ついでに 下半身モデル */
		{
			long bottomsId = (ava.bottomsId > 0) ? ava.bottomsId : AvatarUtilBase.GetDefaultBottomsId(ava.sex_no);
			ItemElement item = GlobalResources.instance.itemData.find((int)bottomsId);
			string path = (item != null) ? item.GetModelPath(ava.sex_no) : string.Empty;
			UnityEngine.Object prefab = null;
			{
				isHairWigDisp = isHairWigDisp && (item != null ? item.isHairWigDisp : true);
				if (!string.IsNullOrEmpty(path)
					&& clothesType != 1
					&& clothesType != 3
					&& string.IsNullOrEmpty(error_text)
					)
				{
					yield return AssetBundleManager.LoadResourceStart((loadedError_text, loadedPerfab) =>
					{
						error_text = loadedError_text;
						prefab = loadedPerfab;
					}
					,
						path,
						AssetBundleManager.UnloadTiming.FewSecondsLater,
						loadPriority);
				}
			}
			bottoms_obj = prefab;

			if (!ownerPlayer)
			{
				act(null,
					ava);
				yield break;
			}
		}
		/* 顔や体の素体 */
		{
			bool isFaceDisp = true;
			ItemElement clothesItem = null;
			int faceId = 0;
			if (clothesType == 0 || clothesType == 3)
			{
				faceId = ava.headId > 0 ? ava.headId : AvatarUtilBase.GetDefaultFaceId(ava.sex_no);
				clothesItem = GlobalResources.instance.itemData.find(faceId);
			}
			else
			{
				faceId = ava.topsId > 0 ? ava.topsId : (int)AvatarUtilBase.GetDefaultTopsId(ava.sex_no);
				clothesItem = GlobalResources.instance.itemData.find(faceId);
			}
			if (clothesItem != null)
			{
				isHairWigDisp = isHairWigDisp && clothesItem.isHairWigDisp;
			}
			isHairWigDisp = isHairWigDisp && (clothesItem != null ? clothesItem.isHairWigDisp : true);
			isFaceDisp = (clothesItem != null ? clothesItem.isFaceDisp : true);

			if (isFaceDisp && string.IsNullOrEmpty(error_text))
			{
				int BaseID = GlobalResources.instance.charaFaceTypeList.FindIndex(item => item.id == ava.faceId);
				string path = BaseID >= 0 ? GlobalResources.instance.charaFaceTypeList[BaseID].resourcePath : string.Empty;

				if(string.IsNullOrEmpty(path) == false)
				{
					yield return AssetBundleManager.LoadResourceStart((loadedError_text, loadedPerfab) =>
					{
						error_text = loadedError_text;
						body_obj = loadedPerfab;
					}
					,
						path,
						AssetBundleManager.UnloadTiming.FewSecondsLater,
						loadPriority);
				}
			}

			if (!ownerPlayer)
			{
				act(null,
					ava);
				yield break;
			}
		}
		/* 頭部分 */
		if (ava.headId != 0
			&& string.IsNullOrEmpty(error_text))
		{
			int headId = ava.headId;
			ItemElement item = GlobalResources.instance.itemData.find(ava.headId);
			isHairWigDisp = isHairWigDisp && (item != null ? item.isHairWigDisp : true);
			string path = item.GetModelPath(ava.sex_no);
			UnityEngine.Object prefab = null;
			{
				if (!string.IsNullOrEmpty(path)
					&& clothesType != 1 && clothesType != 2
					)
				{
					yield return AssetBundleManager.LoadResourceStart((loadedError_text, loadedPerfab) =>
					{
						error_text = loadedError_text;
						prefab = loadedPerfab;
					}
					,
						path,
						AssetBundleManager.UnloadTiming.FewSecondsLater,
						loadPriority);
				}
			}
			face_obj = prefab;
			if (!ownerPlayer)
			{
				act(null,
					ava);
				yield break;
			}
		}
		/* 装備 */
		bool isHairDisp = false;
		List<int> modelGroupIdSet = new List<int>();
		{	//アクセサリー[1]
			{
				if (ava.acce1Id != 0
					&& string.IsNullOrEmpty(error_text)
					&& !IsDuplicateModelGroupId(ava.acce1Id, modelGroupIdSet))
				{
					int acceId = ava.acce1Id;
					ItemElement item = GlobalResources.instance.itemData.find(ava.acce1Id);
					string path = item.GetModelPath(ava.sex_no);
					UnityEngine.Object prefab = null;
					{
						if (!string.IsNullOrEmpty(path))
						{
							yield return AssetBundleManager.LoadResourceStart((loadedError_text, loadedPerfab) =>
							{
								error_text = loadedError_text;
								prefab = loadedPerfab;
							}
							,
								path,
								AssetBundleManager.UnloadTiming.FewSecondsLater,
								loadPriority);
						}
					}
					acc1Obj = prefab;
					if (prefab)
					{
						isHairDisp = isHairDisp || item.isHairDisp == 0;
						isHairWigDisp = isHairWigDisp && (item != null ? item.isHairWigDisp : true);
					}
				}

				if (!ownerPlayer)
				{
					if (act != null) { act(null, ava); }
					yield break;
				}
			}
			{	//アクセサリー[2]
				{
					if (ava.acce2Id != 0
						&& string.IsNullOrEmpty(error_text)
						&& !IsDuplicateModelGroupId(ava.acce2Id, modelGroupIdSet))
					{
						ItemElement item = GlobalResources.instance.itemData.find(ava.acce2Id);
						string path = item.GetModelPath(ava.sex_no);
						UnityEngine.Object prefab = null;
						{
							if (!string.IsNullOrEmpty(path))
							{
								yield return AssetBundleManager.LoadResourceStart((loadedError_text, loadedPerfab) =>
								{
									error_text = loadedError_text;
									prefab = loadedPerfab;
								}
								,
									path,
									AssetBundleManager.UnloadTiming.FewSecondsLater,
									loadPriority);
							}
						}
						acc2Obj = prefab;
						if (prefab)
						{
							isHairDisp = isHairDisp || item.isHairDisp == 0;
							isHairWigDisp = isHairWigDisp && (item != null ? item.isHairWigDisp : true);
						}
					}

					if (!ownerPlayer)
					{
						if (act != null) { act(null, ava); }
						yield break;
					}
				}
			}
			{	//アクセサリー[3]
				{
					if (ava.acce3Id != 0
						&& string.IsNullOrEmpty(error_text)
						&& !IsDuplicateModelGroupId(ava.acce3Id, modelGroupIdSet))
					{
						ItemElement item = GlobalResources.instance.itemData.find(ava.acce3Id);
						string path = item.GetModelPath(ava.sex_no);
						UnityEngine.Object prefab = null;
						{
							if (!string.IsNullOrEmpty(path))
							{
								yield return AssetBundleManager.LoadResourceStart((loadedError_text, loadedPerfab) =>
								{
									error_text = loadedError_text;
									prefab = loadedPerfab;
								}
								,
									path,
									AssetBundleManager.UnloadTiming.FewSecondsLater,
									loadPriority);
							}
						}
						acc3Obj = prefab;
						if (prefab)
						{
							isHairDisp = isHairDisp || item.isHairDisp == 0;
							isHairWigDisp = isHairWigDisp && (item != null ? item.isHairWigDisp : true);
						}
					}

					if (!ownerPlayer)
					{
						if (act != null) { act(null, ava); }
						yield break;
					}
				}
			}
			{	//アクセサリー[4]
				{
					if (ava.acce4Id != 0
						&& string.IsNullOrEmpty(error_text)
						&& !IsDuplicateModelGroupId(ava.acce4Id, modelGroupIdSet))
					{
						ItemElement item = GlobalResources.instance.itemData.find(ava.acce4Id);
						string path = item.GetModelPath(ava.sex_no);
						UnityEngine.Object prefab = null;
						{
							if (!string.IsNullOrEmpty(path))
							{
								yield return AssetBundleManager.LoadResourceStart((loadedError_text, loadedPerfab) =>
								{
									error_text = loadedError_text;
									prefab = loadedPerfab;
								}
								,
									path,
									AssetBundleManager.UnloadTiming.FewSecondsLater,
									loadPriority);
							}
						}
						acc4Obj = prefab;
						if (prefab)
						{
							isHairDisp = isHairDisp || item.isHairDisp == 0;
							isHairWigDisp = isHairWigDisp && (item != null ? item.isHairWigDisp : true);
						}
					}

					if (!ownerPlayer)
					{
						if (act != null) { act(null, ava); }
						yield break;
					}
				}
			}
		}

		/* 髪型 */
		if (!isHairDisp)
		{
			int hair_op = 1;
			ItemElement hairItem = GlobalResources.instance.itemData.find(clothesType == 0 || clothesType == 3 ? ava.headId : ava.topsId);
			hair_op = hairItem != null ? hairItem.isHairDisp : 0;
			isHairWigDisp = isHairWigDisp && (hairItem != null ? hairItem.isHairWigDisp : true);
			if ((face_obj == null && (clothesType == 0 || clothesType == 3)) || hair_op == 1)
			{
				int hairID = ava.hairId > 0 ? ava.hairId : AvatarUtilBase.GetDefaultHairId(ava.sex_no);
				int hairIndex = GlobalResources.instance.charaHairTypeList.FindIndex(item => item.id == hairID);
				string path = hairIndex >= 0 ? GlobalResources.instance.charaHairTypeList[hairIndex].resourcePath : string.Empty;
				if (!string.IsNullOrEmpty(path) && string.IsNullOrEmpty(error_text))
				{
					yield return AssetBundleManager.LoadResourceStart((loadedError_text, loadedPerfab) =>
					{
						error_text = loadedError_text;
						hair_obj = loadedPerfab;
					}
					,
						path,
						AssetBundleManager.UnloadTiming.FewSecondsLater,
						loadPriority);
				}
			}
		}
		if (!ownerPlayer)
		{
			if (act != null) { act(null, ava); }
			yield break;
		}

		{ //右の持ち物
			if (ava.rightWeaponId != 0 && string.IsNullOrEmpty(error_text))
			{
				ItemElement item = GlobalResources.instance.itemData.find(ava.rightWeaponId);
				string path = item.GetModelPath(ava.sex_no);
				UnityEngine.Object prefab = null;

				if (!string.IsNullOrEmpty(path))
				{
					yield return AssetBundleManager.LoadResourceStart((loadedError_text, loadedPerfab) =>
					{
						error_text = loadedError_text;
						prefab = loadedPerfab;
					}
					,
						path,
						AssetBundleManager.UnloadTiming.FewSecondsLater,
						loadPriority);
				}
				rightObj = prefab;
			}
			if (!ownerPlayer)
			{
				if (act != null) { act(null, ava); }
				yield break;
			}
		}
		{ //左の持ち物
			if (ava.leftWeaponId != 0 && string.IsNullOrEmpty(error_text))
			{
				string path = string.Empty;
				UnityEngine.Object prefab = null;

				bool dualEquip = false;
				ItemElement lItem = GlobalResources.instance.itemData.find(ava.leftWeaponId);
				ItemElement rItem = GlobalResources.instance.itemData.find(ava.rightWeaponId);
				if (lItem != null && rItem != null)
				{
					dualEquip = rItem.dualEquip && lItem.dualEquip;
					dualEquip = dualEquip || (lItem.isShield && rItem.dualEquip);
				}
				if (dualEquip)
				{
					path = lItem.GetModelPath(ava.sex_no);
					if (!string.IsNullOrEmpty(path))
					{
						yield return AssetBundleManager.LoadResourceStart((loadedError_text, loadedPerfab) =>
						{
							error_text = loadedError_text;
							prefab = loadedPerfab;
						}
						,
							path,
							AssetBundleManager.UnloadTiming.FewSecondsLater,
							loadPriority);
					}
				}
				leftObj = prefab;
			}

			if (!ownerPlayer)
			{
				if (act != null) { act(null, ava); }
				yield break;
			}
		}

		//モデル取得中にエラーになったら、もう処理はしない(無いのに合成開始しちゃう)
		if (loadPriority == AssetBundleManager.LOAD_PRIORITY.LOW
			&& !string.IsNullOrEmpty(error_text))
		{
			if (act != null) { act(null, ava); }
			yield break;
		}

		yield return CommonUtilBase.StartCoroutine(AvatarMerge(act,
			ava, bottoms_obj as GameObject, tops_obj as GameObject, face_obj as GameObject, hair_obj as GameObject,
			body_obj as GameObject,
			rightObj as GameObject, leftObj as GameObject,
			acc1Obj as GameObject, acc2Obj as GameObject, acc3Obj as GameObject, acc4Obj as GameObject,
			isHairWigDisp));
	}

	private static bool IsDuplicateModelGroupId(int itemId, List<int> modelGroupIdList)
	{
		var item = GlobalResources.instance.itemData.find(itemId);
		if(item == null)
		{
			return true;
		}

		if(item.modelGroupID != 0 && modelGroupIdList.Contains(item.modelGroupID))
		{
			return true;
		}

		modelGroupIdList.Add(item.modelGroupID);
		return false;
	}

	protected static CompactDictionary<string, int> boneNameDic { get; set; }
	protected static int rightWeaponBoneIndex { get; set; }
	protected static int leftWeaponBoneIndex { get; set; }
	protected static int leftForeArmBoneIndex {get; set;}
	protected static int HipsBoneIndex { get; set; }
	protected static int HeadBoneIndex { get; set; }
	protected static void SetupBoneCache(Transform[] baseGOBones)
	{
		boneNameDic = new CompactDictionary<string, int>();
		for (int i = 0; i < baseGOBones.Length; ++i)
		{
			boneNameDic.Add(baseGOBones[i].name, i);
		}

		rightWeaponBoneIndex = boneNameDic["RightWeapon"];
		leftWeaponBoneIndex = boneNameDic["LeftWeapon"];
		leftForeArmBoneIndex = boneNameDic["LeftForeArm"];
		HipsBoneIndex = boneNameDic["Hips"];
		HeadBoneIndex = boneNameDic["Head"];
	}
	public static IEnumerator AvatarMerge(
		System.Action<GameObject, AvatarDisplay> dest,
		AvatarDisplay ava,
		GameObject parts_a,
		GameObject parts_b,
		GameObject parts_c,
		GameObject parts_d,
		GameObject parts_e,
		GameObject parts_r,
		GameObject parts_l,
		GameObject parts_ac1,
		GameObject parts_ac2,
		GameObject parts_ac3,
		GameObject parts_ac4,
		bool isHairWigDisp)
	{
		GameObject baseGO = null;
		List<GameObject> allGO = new List<GameObject>();

		GameObject rightObj = null;
		GameObject leftObj = null;

		GameObject acc1Obj = null;
		GameObject acc2Obj = null;
		GameObject acc3Obj = null;
		GameObject acc4Obj = null;

		//***着る前にオブジェクトをつくるものはつくる (今は一部のみ
		baseGO = InstantiateInWorkspace(basePrefab);
		yield return null;
		if (parts_a) { allGO.Add(parts_a); }
		if (parts_b) { allGO.Add(parts_b); }
		if (parts_c) { allGO.Add(parts_c); }
		if (parts_d) { allGO.Add(parts_d); }
		if (parts_e) { allGO.Add(parts_e); }

		if (parts_r) { rightObj = InstantiateInWorkspace(parts_r); }
		if (parts_l) { leftObj = InstantiateInWorkspace(parts_l); }

		//***着る前にオブジェクトをつくるものはつくる
		yield return null;

		if (parts_ac1)
		{
			if (matchiSkinPattern.IsMatch(parts_ac1.name))
			{
				allGO.Add(parts_ac1);
			}
			else
			{
				acc1Obj = InstantiateInWorkspace(parts_ac1);
			}
		}
		if (parts_ac2)
		{
			if (matchiSkinPattern.IsMatch(parts_ac2.name))
			{
				allGO.Add(parts_ac2);
			}
			else
			{
				acc2Obj = InstantiateInWorkspace(parts_ac2);
			}
		}
		if (parts_ac3)
		{
			if (matchiSkinPattern.IsMatch(parts_ac3.name))
			{
				allGO.Add(parts_ac3);
			}
			else
			{
				acc3Obj = InstantiateInWorkspace(parts_ac3);
			}
		}
		if (parts_ac4)
		{
			if (matchiSkinPattern.IsMatch(parts_ac4.name))
			{
				allGO.Add(parts_ac4);
			}
			else
			{
				acc4Obj = InstantiateInWorkspace(parts_ac4);
			}
		}

		//***着る前にオブジェクトをつくるものはつくる
		yield return null;

		List<SkinnedMeshRenderer> sourceSmr = new List<SkinnedMeshRenderer>();
		for (var i = 0; i < allGO.Count; i++)
		{
			var go = allGO[i];
			if (go == null) { continue; }

			var partsSmr = go.GetComponentsInChildren<SkinnedMeshRenderer>(true);
			foreach (SkinnedMeshRenderer smr in partsSmr)
			{
				if (smr.sharedMesh == null) { continue; }
				if (!isHairWigDisp
					&& smr.name == "hairdel"
					)
				{
					continue;
				}
				sourceSmr.Add(smr);
			}
		}

		if (sourceSmr.Count == 0)
		{
			baseGO.transform.parent = null;
			dest.Invoke(baseGO,
				ava);
			yield break;
		}

		Transform[] baseGOBones = baseGO.transform.Find(m_boneTreeName).GetComponentsInChildren<Transform>(true);
		if (boneNameDic == null)
		{
			SetupBoneCache(baseGOBones);
			yield return null;
		}

		List<CombineInstance> combineInstances = new List<CombineInstance>(sourceSmr.Count);
		List<Material> materials = new List<Material>(sourceSmr.Count);
		List<Transform> combinedBones = new List<Transform>();

		for (int i = 0; i < sourceSmr.Count; i++)
		{
			SkinnedMeshRenderer sourceSMR = sourceSmr[i];
			int bpCount = sourceSMR.sharedMesh.bindposes.Length;
			for (int b = 0; b < bpCount; b++)
			{
				int boneIndex = 0;
				string boneName = b < sourceSMR.bones.Length ? sourceSMR.bones[b].name : "DummyBoneName";
				boneNameDic.TryGetValue(boneName, out boneIndex);
				combinedBones.Add(baseGOBones[boneIndex]);
			}

			CombineInstance ci = new CombineInstance();
			ci.mesh = sourceSMR.sharedMesh;
			ci.subMeshIndex = 0;
			combineInstances.Add(ci);
		}
		yield return null;

		Color32 white = new Color32(255, 255, 255, 255);
		for (int j = 0; j < combineInstances.Count; j++)
		{
			Mesh mesh = combineInstances[j].mesh;
			if (mesh.colors32.Length == 0)
			{
				Color32[] colors = new Color32[mesh.vertexCount];
				for (int k = 0; k < colors.Length; ++k)
				{
					colors[k] = white;
				}
				mesh.colors32 = colors;
			}
		}

		SkinnedMeshRenderer dummySMR = baseGO.GetComponentInChildren<SkinnedMeshRenderer>(true);
		dummySMR.sharedMesh = new Mesh();
		yield return null;
		dummySMR.sharedMesh.CombineMeshes(combineInstances.ToArray(), false, false);
		yield return null;

		Mesh comb_mesh = dummySMR.sharedMesh;
		Color32[] comb_colors = comb_mesh.colors32;
		Color32 body_color = ava.bodyColor;
		Color32 hair_color = ava.hairColor;
		for (int m = 0; m < comb_colors.Length; ++m)
		{
			if ((comb_colors[m].r - comb_colors[m].b - comb_colors[m].g) >= 128)
			{
				comb_colors[m] = body_color;
			}
			else if ((comb_colors[m].b - comb_colors[m].r - comb_colors[m].g) >= 128)
			{
				comb_colors[m] = hair_color;
			}
			else
			{
				comb_colors[m] = white;
			}
		}
		comb_mesh.colors32 = comb_colors;
		yield return null;

		for (int n = 0; n < sourceSmr.Count; n++)
		{
			SkinnedMeshRenderer sourceSMR = sourceSmr[n];
			for (int m = 0; m < 1; m++)
			{
				materials.Add(AvatarUtil.CreateNewMaterial(sourceSMR.sharedMaterials[m], ava.isPrevModel));
			}
		}
		yield return null;

		dummySMR.materials = materials.ToArray();
		dummySMR.bones = combinedBones.ToArray();

		dummySMR.gameObject.layer = AvabelLayerMask.inst.RECEIVE_LIGHT;
		dummySMR.useLightProbes = true;

		GameObject[] etcObjS = {
							rightObj,
							leftObj,
							acc1Obj,
							acc2Obj,
							acc3Obj,
							acc4Obj
						};

		//飛ばす必要のある効果的なものが中にいっぱいある可能性あり
		for (int i = 0; i < etcObjS.Length; i++)
		{
			AvatarUtil.SetAcceEffectToBone(baseGOBones, boneNameDic, etcObjS[i], m_effectBaseObjectName);
		}
		for (int m = 0; m < allGO.Count; ++m)
		{
			AvatarUtil.SetModelEffectToBone(baseGOBones, boneNameDic, allGO[m], m_effectBaseObjectName);
			allGO[m] = null;
		}
		//飛ばす必要のある効果的なものが中にいっぱいある可能性あり
		yield return null;
		AvatarUtil.SetWeapon(baseGOBones, rightObj, rightWeaponBoneIndex, false);
		AvatarUtil.SetLeftWeapon(baseGOBones, leftObj, leftWeaponBoneIndex, leftForeArmBoneIndex, ava.leftWeaponId);
		yield return null;
		AvatarUtil.SetAcce(baseGOBones, boneNameDic, acc1Obj, HipsBoneIndex);
		AvatarUtil.SetAcce(baseGOBones, boneNameDic, acc2Obj, HeadBoneIndex);
		AvatarUtil.SetAcce(baseGOBones, boneNameDic, acc3Obj, HipsBoneIndex);
		AvatarUtil.SetAcce(baseGOBones, boneNameDic, acc4Obj, HeadBoneIndex);

		yield return null;


		if (ava.isPrevModel)
		{
			AvatarUtil.SetPreviewShader(etcObjS);
		}
		else
		{
			AvatarUtil.SetNewShader(etcObjS);
		}

		yield return null;

		baseGO.transform.parent = null;
		dest.Invoke(baseGO, ava);
	}

	protected static GameObject InstantiateInWorkspace(GameObject prefab)
	{
		var instantiated = GameObject.Instantiate(prefab);
		instantiated.transform.SetParent(workingSpace.transform, false);

		return instantiated;
	}
}
