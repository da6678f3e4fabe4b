/*
 * Looks up the resource path of a hair or face part by its ID in the GlobalResources part lists.
 */
using UnityEngine;

/// <summary>
/// AvatarDisplayのStaticな関数を集めたクラス
/// </summary>
public class AvatarDisplayUtil
{
	public static string GetHairModelPath(int hairtypeNo) {
		// The ID must exist in the list; Find returns the default value when nothing matches.
		return GlobalResources.instance.charaHairTypeList.Find((CharactorPartsInfo obj)=>obj.id==hairtypeNo).resourcePath;
	}
	
	public static string GetFaceModelPath(int facetypeNo) {
		return GlobalResources.instance.charaFaceTypeList.Find((CharactorPartsInfo obj)=>obj.id==facetypeNo).resourcePath;
	}
}
