/*
 * Holds the character creation choices for skin color, hair color, face type and hair type, with
 * the face and hair types split by sex. SetDatas must run first. It stores the color arrays as
 * they are and sorts each type id into a man or woman list by looking up its sex in the global
 * parts tables. The getters then index into those lists.
 */
using System.Collections.Generic;

/// <summary>
/// キャラクリエイトで選択できる要素の情報を管理するクラス
/// </summary>
public class CharacterCreateSelectionData
{
	public int[] skinColorList;				//選択可能なskin色
	public int[] hairColorList;				//選択可能な髪色

	public List<int> manFaceTypeList;		//Manとして選択可能なフェイスタイプ
	public List<int> womanFaceTypeList;		//Womanとして選択可能なフェイスタイプ
	public List<int> manHairTypeList;		//Manとして選択可能なヘアタイプ
	public List<int> womanHairTypeList;		//Womanとして選択可能なヘアタイプ
	
	/// <summary>
	/// Every call replaces all four type lists, so results from an earlier call are dropped.
	/// </summary>
	public void SetDatas(int[] faceTypes, int[] hairRGBs, int[] hairTypes, int[] skinRGBs)
	{
		//各リストの初期化
		manFaceTypeList 	= new List<int>();
		manHairTypeList 	= new List<int>();
		womanFaceTypeList 	= new List<int>();
		womanHairTypeList 	= new List<int>();
		
		//色データ関連はこっちで取得
		hairColorList 	= hairRGBs;
		skinColorList 	= skinRGBs;
		
		//タイプ別の処理はデータから取得
		DivideHairType(hairTypes);
		DivideFaceType(faceTypes);
	}
	
	//ヘアタイプを性別毎に分ける
	void DivideHairType(int[] hairTypes)
	{
		CharactorPartsData partsData = GlobalResources.instance.charaHairTypeList;
		for(int i = 0; i < hairTypes.Length; i++)
		{
			// FindIndex gives the first parts entry with this id. If no entry has the id, idx is
			// -1 and the type is left out of both lists.
			int idx = partsData.FindIndex((CharactorPartsInfo obj)=>{return obj.id == hairTypes[i];});
			if( idx >= 0 )
			{
				//0が男　0以外が女
				if( partsData[idx].sex == 0 )
				{
					manHairTypeList.Add(hairTypes[i]);
				}
				else
				{
					womanHairTypeList.Add(hairTypes[i]);
				}
				
				continue;
			}
		}
	}
	//フェイスタイプを性別毎に分ける
	void DivideFaceType(int[] faceTypes)
	{
		CharactorPartsData partsData = GlobalResources.instance.charaFaceTypeList;
		for(int i = 0; i < faceTypes.Length; i++)
		{
			// This is the same lookup against the face parts table. A face id missing from that
			// table is dropped.
			int idx = partsData.FindIndex((CharactorPartsInfo obj)=>{return obj.id == faceTypes[i];});
			if( idx >= 0 )
			{
				//0が男　0以外が女
				if( partsData[idx].sex == 0 )
				{
					manFaceTypeList.Add(faceTypes[i]);
				}
				else
				{
					womanFaceTypeList.Add(faceTypes[i]);
				}
				
				continue;
			}
		}
	}
	
	/// <summary>
	/// A sex of 0 selects the man list and any other value selects the woman list. The index must
	/// be within that list's range, and the lists exist only after SetDatas has run.
	/// </summary>
	public int GetFaceIdBySex(int sex, int index)
	{
		return (sex==0) ? manFaceTypeList[index] : womanFaceTypeList[index];
	}
	public int GetHairIdBySex(int sex, int index)
	{
		return (sex==0) ? manHairTypeList[index] : womanHairTypeList[index];
	}
}
