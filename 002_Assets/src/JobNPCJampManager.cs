/*
 * Offers a novice character, on entering one of three lobby fields, a prompt to jump to the
 * job-change NPC, then marks those NPCs with an effect after the jump. CheckJumpNPC reads a
 * per-character PlayerPrefs flag and level limits from constant data, shows a Yes/No dialog with a
 * checkbox while main UI and play are blocked, and on a yes sets the static jump flag and requests
 * a map change to coordinates parsed from constant data. JumpAfter then attaches the marker effect
 * to each job-change NPC, loading the effect when needed, and clears the flag; EffectLoad preloads
 * the same effect.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

/// <summary>
/// 見習い冒険者転職イベントNPC生成リストクラス
/// </summary>
public class JobNPCJampManager
{
	/// <summary>
	/// Shared static state: set only when the user accepts the jump, and cleared by JumpAfter or at
	/// the start of the next CheckJumpNPC.
	/// </summary>
	static bool m_isJump = false;

	private const int NORVICE_ID = 1;

	private const string JOB_NPC_JAMP_ENTRANCE_ONE = "JobNPCJampEntrance1";
	private const string JOB_NPC_JAMP_ENTRANCE_TWO = "JobNPCJampEntrance2";
	private const string JOB_NPC_JAMP_ENTRANCE_THREE = "JobNPCJampEntrance3";

	/// <summary>
	/// Not const because CheckJumpNPC overwrites them from constant data; the new values persist
	/// statically for later calls.
	/// </summary>
	private static int MIN_LV = 5;
	private static int MAX_LV = 10;
	
	private const string EFFECT_ID = "MARKER_W";	

	/// <summary>
	/// ジャンプしているか
	/// </summary>
	public static bool IsJump { get { return m_isJump; } }
	
	/// <summary>
	/// ジャンプ終了
	/// </summary>
	public static IEnumerator JumpAfter()
	{
		// Scans every active NPCController in the loaded scene.
		NPCController[] npcCtrls = (NPCController[])GameObject.FindObjectsOfType(typeof(NPCController));
		foreach(NPCController npc in npcCtrls)
		{
			if(npc.NpcElement.npcType == (byte)NPCType.JobChange)
			{
				EffectElement ele = GlobalResources.instance.effectData.find(EFFECT_ID);
				if(ele != null)
				{
					GameObject obj = EffectManager.inst.GetEffectObject(EffectManager.GetSystemEffectPath(ele));
					if(obj != null)
					{
						obj.transform.parent = npc.transform;
						obj.transform.localPosition = Vector3.zero;
						obj.transform.rotation = Quaternion.identity;
						CommonUtilBase.SetActiveRecursively(obj, true);
						npc.SetEffectObj(obj);
					}
					else
					{
						// When the effect is not loaded yet, the NPC is hidden while the prefab
						// loads, then shown again and the effect fetched a second time.
						npc.gameObject.SetActive(false);
						yield return EffectManager.inst.LoadResidentEffectPrehabStart(ele);
						npc.gameObject.SetActive(true);
						obj = EffectManager.inst.GetEffectObject(EffectManager.GetSystemEffectPath(ele));
						obj.transform.parent = npc.transform;
						obj.transform.localPosition = Vector3.zero;
						obj.transform.rotation = Quaternion.identity;
						CommonUtilBase.SetActiveRecursively(obj, true);
						npc.SetEffectObj(obj);
					}					
				}					
			}
		}
		// Cleared only after every job-change NPC has been handled.
		m_isJump = false;
		yield break;
	}

	public static IEnumerator EffectLoad()
	{
		EffectElement ele = GlobalResources.instance.effectData.find(EFFECT_ID);
		if(ele != null)
		{		
			yield return EffectManager.inst.LoadResidentEffectPrehabStart(ele);
		}
	}
	
	/// <summary>
	/// 条件付きでNPC生成
	/// </summary>
	public static IEnumerator CheckJumpNPC(int fieldNo, PlayerStatus ps)
	{
		// Per-character key; -1 means never stored, and any stored value ends the prompt for that
		// character at the next check.
		int flg = PlayerPrefs.GetInt("JobNPCJamp:" + ps.charaNo, -1);
		m_isJump = false;
		
		if(flg != -1)
		{
			yield break;
		}

		if (fieldNo == FieldSpecialInfo.SystemFieldLoby.fieldId || fieldNo == FieldSpecialInfo.SystemFieldLobyB.fieldId || fieldNo == FieldSpecialInfo.SystemFieldLobyC.fieldId)
		{
			ConstElement minLv_ele = GlobalResources.instance.constData.Find(GameConstants.NOVICE_CHANGE_JOB_MIN_LV);
			ConstElement maxLv_ele = GlobalResources.instance.constData.Find(GameConstants.NOVICE_CHANGE_JOB_MAX_LV);
			if(minLv_ele != null)
			{
				MIN_LV = int.Parse(minLv_ele.value[0]);
			}
			if(maxLv_ele != null)
			{
				MAX_LV = int.Parse(maxLv_ele.value[0]);
			}

			//見習いをスキップしている場合の処理
			if(MAX_LV < ps.level || ps.featureNo != JobNPCJampManager.NORVICE_ID)
			{
				PlayerPrefs.SetInt("JobNPCJamp:" + ps.charaNo, 1);
			}

			//条件を満たしている場合　どちらかでも満たされていないとここには入らない
			if (MIN_LV <= ps.level && ps.level <= MAX_LV && ps.featureNo == JobNPCJampManager.NORVICE_ID)
			{
				UIManager.MainUIVisible = false;
				SceneManager.invalidGamePlay = true;
				bool res = false;
				// arg1 is the yes/no answer and arg2 the checkbox; a checked box stores the flag
				// whichever button was pressed.
				YesNoWindowWithCheckBox ync = YesNoWindowWithCheckBox.Create((arg1, arg2) =>
					{
						res = arg1;
						if (arg2)
						{
							//ここにこないと消してくれない。
							PlayerPrefs.SetInt("JobNPCJamp:" + ps.charaNo, 1);
						}
					});
				ync.SetModal();
				ync.SetMsgLabel(StringTable.GetStringTable(StringTable.TableData.JOB_NPC_JAMP_MESSAGE),//ダイアログメッセージ
								StringTable.GetStringTable(StringTable.TableData.JOB_NPC_JAMP_BUTTON),//チェックの説明部分
								StringTable.GetStringTable(StringTable.TableData.JOB_NPC_JAMP_MESSAGE_BUTTON));//チェックボタン部分ラベル
				ync.SetButtonLabel(StringTable.GetStringTable(StringTable.TableData.YES_NO_WINDOW_YES_BUTTON), StringTable.GetStringTable(StringTable.TableData.YES_NO_WINDOW_NO_BUTTON));
				
				// Waits until the dialog object is destroyed.
				while (ync)
				{
					yield return null;
				}
				
				// Main UI and play are restored before acting on the answer.
				UIManager.MainUIVisible = true;
				SceneManager.invalidGamePlay = false;
				
				//OKが押された場合
				if (res)
				{
					m_isJump = true;
					Vector4 info = GetJumpInfo(fieldNo);

					// Requests a change to the same field with the four parsed values as
					// arguments.
					GameCommandApi.RequestCommand("mapchange", new object[] { fieldNo, info.x, info.y, info.z, info.w });
				} 
				else
				{
					m_isJump = false;
				}
			}
		}
	}

	/// <summary>
	/// Reads value[1] of the lobby's entrance entry as four comma-separated floats parsed with the
	/// invariant culture, e.g. "1.5,0,2,90" gives (1.5, 0, 2, 90); any other field number returns
	/// the zero vector.
	/// </summary>
	private static Vector4 GetJumpInfo(int fieldNo)
	{
		Vector4 vec = new Vector4();

		if (fieldNo == FieldSpecialInfo.SystemFieldLoby.fieldId)
		{
			string[] str = GlobalResources.instance.constData.Find(JobNPCJampManager.JOB_NPC_JAMP_ENTRANCE_ONE).value[1].Split(',');
			vec.x = float.Parse(str[0], CultureInfo.InvariantCulture);
			vec.y = float.Parse(str[1], CultureInfo.InvariantCulture);
			vec.z = float.Parse(str[2], CultureInfo.InvariantCulture);
			vec.w = float.Parse(str[3], CultureInfo.InvariantCulture);
		}
		else if (fieldNo == FieldSpecialInfo.SystemFieldLobyB.fieldId)
		{
			string[] str = GlobalResources.instance.constData.Find(JobNPCJampManager.JOB_NPC_JAMP_ENTRANCE_TWO).value[1].Split(',');
			vec.x = float.Parse(str[0], CultureInfo.InvariantCulture);
			vec.y = float.Parse(str[1], CultureInfo.InvariantCulture);
			vec.z = float.Parse(str[2], CultureInfo.InvariantCulture);
			vec.w = float.Parse(str[3], CultureInfo.InvariantCulture);
		}
		else if (fieldNo == FieldSpecialInfo.SystemFieldLobyC.fieldId)
		{
			string[] str = GlobalResources.instance.constData.Find(JobNPCJampManager.JOB_NPC_JAMP_ENTRANCE_THREE).value[1].Split(',');
			vec.x = float.Parse(str[0], CultureInfo.InvariantCulture);
			vec.y = float.Parse(str[1], CultureInfo.InvariantCulture);
			vec.z = float.Parse(str[2], CultureInfo.InvariantCulture);
			vec.w = float.Parse(str[3], CultureInfo.InvariantCulture);
		}

		return vec;
	}
}
