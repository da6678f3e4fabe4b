/*
 * Keeps one character's emotion shortcut slots in memory and persists each slot in PlayerPrefs
 * under keys built from the character number, a fixed prefix and the slot index. LoadData rebuilds
 * every slot from those keys. A stored emotion number that resolves to an emotion element becomes
 * an EmotionShortcutData; anything else becomes an empty ShortcutData. ShortcutSave updates a slot
 * and its PlayerPrefs keys together, and ShortcutReset clears a slot through it.
 */
using UnityEngine;

public class EmotionShortcut
{
	//ショートカットのデータ
	public ShortcutData[] shortcutData;

	//初期化
	public EmotionShortcut()
	{
		// Slots start as null until LoadData or ShortcutSet fills them.
		shortcutData = new ShortcutData[ShortCutManager.SHORTCUT_MAX_COUNT];
	}

	/// <summary>
	/// ショートカットのデータを保存
	/// </summary>
	public void ShortcutSet(int index,ShortcutData data)
	{
		// Only updates memory; an index outside 0 to SHORTCUT_MAX_COUNT-1 throws
		// IndexOutOfRangeException.
		shortcutData[index] = data;
	}

	/// <summary>
	/// Dataの初期化
	/// </summary>
	public void DataReset()
	{
		for (int i = 0; i < ShortCutManager.SHORTCUT_MAX_COUNT; i++)
		{
			shortcutData[i] = null;
		}
	}

	/// <summary>
	/// 保存されたデータの読み込み
	/// </summary>
	/// <param name="charaNo"></param>
	public void LoadData(int charaNo)
	{
		EmotionElement emotionEle = null;
		int emoNo = 0;
		for (int i = 0; i < ShortCutManager.SHORTCUT_MAX_COUNT; i++)
		{
			// For character 3, slot 1, this reads key "3EmoShortKind1"; a missing key yields 0.
			ShortcutKind kind = (ShortcutKind)(byte)PlayerPrefs.GetInt(charaNo + "EmoShortKind" + i);
			string value = PlayerPrefs.GetString(charaNo + "EmoShortCut" + i);

			switch (kind) {
				case ShortcutKind.Emotion:
					// An unparsable value falls back to emotion number 0, which is then looked up
					// like any other.
					if (!int.TryParse(value, out emoNo))
					{
						emoNo = 0;
					}
					emotionEle = GlobalResources.instance.emotionData.find(emoNo, false);
					if (emotionEle != null)//emoNoで見つかった→データが有効
					{
						EmotionShortcutData emotionShortcutData = new EmotionShortcutData(emotionEle);
						ShortcutSet(i, emotionShortcutData);
					}
					else//emoNoから見つからなかった→無効
					{
						//下の保存処理を呼び出して無効のデータの保存を行う
						ShortcutSet(i, new ShortcutData());
						// Rewrites the stored kind as Non with an empty value, so the unresolved
						// number is not looked up again on the next load.
						ShortcutReset(i, charaNo);
					}

					break;
				default:
					ShortcutSet(i, new ShortcutData());
					
					break;
			}
		}
	}

	/// <summary>
	/// 指定したエモートが登録されているか？
	/// </summary>
	/// <returns><c>true</c> if is short cut the specified in_emotion; otherwise, <c>false</c>.</returns>
	/// <param name="in_emotion">In emotion.</param>
	public bool IsShortCut(EmotionElement in_emotion)
	{
		if (in_emotion == null)
		{
			return false;
		}

		for (int i = 0; i < shortcutData.Length; i++)
		{
			// Null and plain ShortcutData slots fail this test and are skipped.
			if (!(shortcutData[i] is EmotionShortcutData))
			{
				continue;
			}

			EmotionShortcutData temp = (EmotionShortcutData)shortcutData[i];

			if (temp.emotionEle != null && temp.emotionEle.emotion_no == in_emotion.emotion_no)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// ショートカットデータの保存
	/// </summary>
	public void ShortcutSave<T>(T data, ShortcutKind kind, int in_shortCutIndex, string value, int charaNo) where T : ShortcutData
	{
		ShortcutSet(in_shortCutIndex, data);
		PlayerPrefs.SetInt(charaNo + "EmoShortKind" + in_shortCutIndex, (int)kind);
		PlayerPrefs.SetString(charaNo + "EmoShortCut" + in_shortCutIndex, value);
	}

	/// <summary>
	/// ショートカットのデータ削除
	/// </summary>
	public void ShortcutReset(int in_shortCutIndex, int charaNo)
	{
		ShortcutData data = new ShortcutData();
		ShortcutSave(data, ShortcutKind.Non, in_shortCutIndex, string.Empty, charaNo);
	}
}
