/*
 * Finds routes between fields through the portal graph and picks nearest NPCs for the guide line.
 * FindPath seeds a cost table from the start position and the start field's portals, including the
 * live portals of the loaded scene. CalculateFieldPathCost then relaxes the table recursively,
 * keeping for each field the cheapest total walking distance and the portal that entered it.
 * Following those portals backward from the target field rebuilds the route. GetNearestNPCByShopNo
 * and isWalkableDistance read the current scene's managers, so they need a loaded field and
 * player.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class GuidelineUtils
{
	/// <summary>
	/// A route step: the portal id, the field it stands in and its position. The last entry of a
	/// path holds the target instead.
	/// </summary>
	public class TargetFieldPosition
	{
		public int TargetPortalId;
		public int TargetFieldNo;
		public Vector3? TargetPosition;
	};

	/// <summary>
	/// Cheapest known cost to reach a field and the portal used to enter it; a null portal marks
	/// the start field.
	/// </summary>
	private class LinkedPortalCost
	{
		public float TotalCost;
		public FieldPortalElement LinkedPortal;
	};

	// ダイクストラ法を用いて次にケツの地点まで計算する
	static void CalculateFieldPathCost(ref Dictionary<int, LinkedPortalCost> costMap,
	                                   FieldPortalElement enteredPortal, 
	                                   TargetFieldPosition target)
	{
		// Expands from the field a portal leads into. Each outgoing portal costs the distance from
		// the arrival point to that portal. A portal into the target field, when the target
		// position is known, also adds the distance from that portal's arrival point to the
		// target. Only strictly cheaper entries are stored and expanded. Because the start field
		// costs 0, routes never go back through it. costMap must already hold an entry for the
		// entered field.
		int fieldNo = enteredPortal.to_field_no;
	
		// The target field is never expanded, so routes do not pass through it.
		if (fieldNo == target.TargetFieldNo)
		{// 遊びのため到達しているのと同じフィールドF1 ->F2で計算するとF2 ->F2に計算してしまう
			return;
		}
		
		Vector3 portalPos = enteredPortal.to_position;
		// A non-negative spawn number replaces the arrival point with that entrance's coordinates,
		// if the entrance is found.
		if (enteredPortal.to_spwan_no >= 0)
		{
			FieldEntranceElement spwanEle = GlobalResources.instance.fieldEntranceData.find(enteredPortal.to_field_no,
			                                                                                (byte)enteredPortal.to_spwan_no);
			if (spwanEle != null)
			{
				portalPos = new Vector3(spwanEle.position_x, spwanEle.position_y, spwanEle.position_z);
			}
		}

		float currentCost = costMap[fieldNo].TotalCost;
		
		List<FieldPortalElement> linkList = GlobalResources.instance.fieldPortalData.FindFieldIDList(fieldNo);
		
		for (int i = 0; i < linkList.Count; i++)
		{
			FieldPortalElement newEleemnt = linkList[i];
			int linkedFieldNo = newEleemnt.to_field_no;
			float nextLinkFieldCost = float.MaxValue;

			if (costMap.ContainsKey(linkedFieldNo))
			{// 他に経路が見つかっている場合
				nextLinkFieldCost = costMap[linkedFieldNo].TotalCost;
			}
			
			float newCost = currentCost + (newEleemnt.position - portalPos).magnitude;

			if (target.TargetFieldNo == linkedFieldNo &&
			    target.TargetPosition.HasValue)
			{// 目的地のフィールドに到達した場合は目的地までの距離も計算に入れる
                Vector3 targetPos = newEleemnt.to_position;
				if (newEleemnt.to_spwan_no >= 0)
				{
				    FieldEntranceElement spwanEle = GlobalResources.instance.fieldEntranceData.find(newEleemnt.to_field_no,
					    																                 (byte)newEleemnt.to_spwan_no);
					if (spwanEle != null)
					{
						targetPos = new Vector3(spwanEle.position_x, spwanEle.position_y, spwanEle.position_z);
					}
				}
				newCost += (target.TargetPosition.Value - targetPos).magnitude;
			}

			if (newCost < nextLinkFieldCost)
			{
				costMap[linkedFieldNo] = new LinkedPortalCost
				{
					TotalCost = newCost,
					LinkedPortal = linkList[i],
				};
				CalculateFieldPathCost(ref costMap, linkList[i], target);
			}
		}
	}

	/// <summary>
	/// Cost-only overload: with a null list no route is built. It returns the target field's
	/// accumulated cost, or -1 if the field is unreachable.
	/// </summary>
	public static float FindPath(int fromFieldNo, 
	                             Vector3 fromPosition,
	                             int toFieldNo,
	                             Vector3? toPosition)
	{
		List<TargetFieldPosition> path = null;
		return FindPath(fromFieldNo, fromPosition, toFieldNo, toPosition, ref path);
	}

	public static float FindPath(int fromFieldNo,
	                             Vector3 fromPosition,
	                             int toFieldNo,
	                             Vector3? toPosition,
	                             ref List<TargetFieldPosition> pathList)
	{
		TargetFieldPosition targetPos = new TargetFieldPosition{TargetFieldNo = toFieldNo, TargetPosition = toPosition};
	
		// ダイクストラ法を使って到達する経路を割り出す
		Dictionary<int, LinkedPortalCost> costMap = new Dictionary<int, LinkedPortalCost>();
		// The start field costs 0 with no portal; that null portal ends route reconstruction.
		// Since added costs are never negative, this entry is never replaced, and equal from and
		// to fields return 0.
		costMap[fromFieldNo] = new LinkedPortalCost(){LinkedPortal = null, TotalCost = 0.0f};
		
		// 現在のフィールドと繋がっているPortalからポータルのコストを作成
		List<FieldPortalElement> linkList = GlobalResources.instance.fieldPortalData.FindFieldIDList(fromFieldNo);

		for (int i = 0; i < linkList.Count; i++)
		{
			float directCost = (linkList[i].position - fromPosition).magnitude;
			if (linkList[i].to_field_no == toFieldNo && toPosition.HasValue)
			{// 目的地のフィールドに到達した場合は目的地までの距離も計算に入れる
				Vector3 arrivePos = linkList[i].to_position;
				if (linkList[i].to_spwan_no >= 0)
				{
					FieldEntranceElement spwanEle = GlobalResources.instance.fieldEntranceData.find(linkList[i].to_field_no,
					                                                                                (byte)linkList[i].to_spwan_no);
					if (spwanEle != null)
					{
						arrivePos = new Vector3(spwanEle.position_x, spwanEle.position_y, spwanEle.position_z);
					}
				}
				directCost += (toPosition.Value - arrivePos).magnitude;
			}
			// The comparison uses <=, so on equal cost the earlier entry is kept.
			if (costMap.ContainsKey(linkList[i].to_field_no) &&
			    costMap[linkList[i].to_field_no].TotalCost <= directCost)
			{// 他に安い経路が見つかっている場合
				continue;
			}
			costMap[linkList[i].to_field_no] = new LinkedPortalCost
			{
				TotalCost = directCost,
				LinkedPortal = linkList[i],
			};
			
			CalculateFieldPathCost(ref costMap, linkList[i], targetPos);
		}

		// Live portals of the loaded scene are added only for fields not already in the table.
		// Their arrival point is sendPosition or the origin, and spawn number -1 keeps
		// CalculateFieldPathCost from looking up an entrance.
		if (SceneManager.currentField != null &&
		    fromFieldNo == SceneManager.currentField.field_no)
		{// 現在位置からの移動の場合はポータルが登録されていないので独自で経路を作る
			for (int i = 0; i < SceneManager.portalManager.Portal.Count; ++i)
			{
				PortalController portal = SceneManager.portalManager.Portal[i];
				if (!portal)
				{
					continue;
				}
				
				int challengeFieldNo = portal.toFieldNo;
				
				if (costMap.ContainsKey(challengeFieldNo))
				{// 他に経路が見つかっている場合
					continue;
				}

				FieldPortalElement newPortal = new FieldPortalElement
				{
					portal_id = portal.portal_id,
					field_no = fromFieldNo,
					position = portal.transform.position,
					to_field_no = portal.toFieldNo,
					to_position = portal.sendPosition.HasValue ? portal.sendPosition.Value : Vector3.zero,
					to_spwan_no = -1,
				};

				costMap[challengeFieldNo] = new LinkedPortalCost
				{
					TotalCost = (newPortal.position - fromPosition).magnitude,
					LinkedPortal = newPortal,
				};
				// 入ったポータルが目的のフィールドかだけを調べる
				CalculateFieldPathCost(ref costMap, newPortal, targetPos);
			}
		}
		
		if (costMap.ContainsKey(toFieldNo))
		{
			LinkedPortalCost outData = costMap[toFieldNo];

			if (pathList != null)
			{
				// Walks back from the target: each step inserts the entering portal at the front,
				// then moves to the field that portal stands in. For start A and target C via B
				// the list becomes [portal in A, portal in B], and then the target is appended.
				while (outData.LinkedPortal != null)
				{
					pathList.Insert(0, new TargetFieldPosition
					                {
						TargetPortalId = outData.LinkedPortal.portal_id,
						TargetFieldNo = outData.LinkedPortal.field_no,
						TargetPosition = outData.LinkedPortal.position,
					});
                    
                    // フィールドにポータルがあるはずなのでそれが入る場合はループを抜ける
                    if (outData.LinkedPortal.field_no == fromFieldNo)
                    {
                        break;
                    }
                    
					// A break in the chain returns -1 and leaves any steps already inserted in the
					// caller's list.
					if (!costMap.ContainsKey(outData.LinkedPortal.field_no))
					{
						return -1.0f;
					}

					outData = costMap[outData.LinkedPortal.field_no];
				}
				pathList.Add(targetPos);
			}
			
			return outData.TotalCost;
		}
		
		return -1.0f;
	}

    /// <summary>
    /// True when the field is the current one or any portal in the loaded scene leads straight into
    /// it. Requires SceneManager.currentField to be set.
    /// </summary>
    public static bool isWalkableDistance(int fieldNo)
    {
        bool isWalk = false;
        
        if (fieldNo == SceneManager.currentField.field_no)
        {
            isWalk = true;
        }
        else
        {
            foreach (PortalController portal in SceneManager.portalManager.Portal)
            {
                if (portal.toFieldNo == fieldNo)
                {
                    isWalk = true;
                    break;
                }
            }
        }

        return isWalk;
    }

	public static NPCElement GetNearestNPCByShopNo(int shopNo, NPCType npcType, bool currentFieldOnly = false)
	{
		NPCElement element = null;
		float nearestDistance = float.MaxValue;
		
		// First pass: NPCs present in the scene, matched by type and shop number, ranked by
		// straight-line distance to the player. On equal distance the later NPC wins.
		foreach (NPCController npc in SceneManager.npcManager)
		{
			if (npc.NpcElement.npcType == (int)npcType &&
			    Array.IndexOf(npc.NpcElement.shopNos, shopNo) >= 0)
			{
				Vector3 distance = npc.transform.position - PlayerController.inst.transform.position;
				float magnitude = distance.magnitude;

				if (nearestDistance < magnitude)
				{
					continue;
				}
				nearestDistance = magnitude;
				element = npc.NpcElement;
			}
		}

		// Second pass, run only when no scene NPC matched: data entries are ranked by FindPath
		// route cost, and unreachable ones (-1) are skipped. On ties the earlier entry is kept.
		if (element == null &&
		    !currentFieldOnly)
		{// 現在のマップから目的を探し出せなかった場合は別のフィールドも調べる
			List<NPCElement> npcList = GlobalResources.instance.npcData.find(shopNo, npcType);
			
			foreach (NPCElement npc in npcList)
			{
				float distance = FindPath(SceneManager.currentField.field_no, PlayerController.inst.transform.position, npc.fieldNo, npc.position);
				
				if (distance >= 0.0f && nearestDistance > distance)
				{
					nearestDistance = distance;
					element = npc;
				}
			}
		}

		return element;
	}
}
