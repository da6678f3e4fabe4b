/*
 * Reads voice entries from a binary master-data stream and looks them up by id, by feature and sex
 * type, or by feature, sex type and path. SearchPlayElement takes the entries for one feature and
 * sex type from GlobalResources' voiceSettingsData, keeps those of one voice type, and picks one
 * at random weighted by each entry's probability.
 */
using System;
using UnityEngine;

public class VoiceData : MasterData<VoiceElement>
{
	/// <summary>
	/// Reads element_count records back to back, each as id, voice type, path, probability, feature
	/// type, sex type and resident flag; this order must match the stream layout.
	/// </summary>
	protected override void Create (FileDataInputStream dis, short version, int element_count)
	{
		elements = new VoiceElement[element_count];

		for (int i = 0; i < elements.Length; i++) {
			VoiceElement element = new VoiceElement ();
			element.voiceId = dis.readInt ();
			element.voiceType = dis.readUtf8Len1 ();
			element.path = dis.readUtf8Len1 ();
			element.probability = dis.readInt ();
			element.featureType = dis.readByte ();
			element.sexType = dis.readByte ();
			element.resident = dis.readBool ();

			elements [i] = element;
		}
	}

	public virtual VoiceElement Find (int voideId)
	{
		// Returns the first entry with that id, or null when none matches.
		return Array.Find (elements, item => item.voiceId == voideId);
	}

	public virtual VoiceElement[] Find (byte featureType, byte sexType)
	{
		// Array.FindAll gives an empty array, not null, when nothing matches.
		return Array.FindAll (elements, item => item.featureType == featureType && item.sexType == sexType);
	}

	public virtual VoiceElement Find (byte featureType, byte sexType, string path)
	{
		return Array.Find (elements, item => item.featureType == featureType && item.sexType == sexType && item.path == path);
	}

	/// <summary>
	/// 再生する VoiceElement を検索して取得する
	/// </summary>
	/// <param name="featureType">取得対象の featureType</param>
	/// <param name="sexType">取得対象の sexType</param>
	/// <param name="type">検索する voiceType</param>
	/// <returns>再生する VoiceElement</returns>
	public virtual VoiceElement SearchPlayElement (byte featureType, byte sexType, string type)
	{
		// element を取得
		VoiceElement[] elements = GlobalResources.instance.voiceSettingsData.Find (featureType, sexType);
		if (elements == null) {
			return null;
		}

		VoiceElement[] selectedElements = Array.FindAll (elements, item => item.voiceType == type);
		// A single match is returned without rolling, even if its probability is zero.
		if (selectedElements.Length == 1) {
			return selectedElements [0];
		} else {
			// 確率取得
			int probabilitySum = 0;
			foreach (VoiceElement element in selectedElements) {
				probabilitySum += element.probability;
			}

			// 引数の type に対する element をランダムに取得し返す
			int roulette = UnityEngine.Random.Range (0, probabilitySum + 1);
			int wheel = 0;
			foreach (VoiceElement element in selectedElements) {
				wheel += element.probability;
				if (roulette <= wheel) {
					return element;
				}
			}
		}

		// 該当する element がない場合は null を戻す
		return null;
	}
}
