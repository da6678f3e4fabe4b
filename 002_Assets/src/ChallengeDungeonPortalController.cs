/*
 * A challenge dungeon portal that shows its destination floor's level overhead and, once a
 * countdown is given, the time before it vanishes. Setting ToFloorId drives the rest: it looks up
 * the destination floor, sets Level and VanishTime from the current floor's data, and tints the
 * name by how many exits lead to lower-level floors. The Level and VanishTime setters rebuild the
 * label through SetText. SetPortalDisable picks its effect from the dungeon's data and falls back
 * to PortalManager's default names.
 */
using UnityEngine;

public class ChallengeDungeonPortalController : PortalController
{
	/// <summary>
	/// Indexed by diffLevelCount, the number of exits from the current floor whose level is below
	/// this portal's destination level.
	/// </summary>
	public static readonly Color[] DIFF_RANK_CODE = {
		new Color(0.18f, 0.8f, 1f),
		new Color(1f, 1f, 0f),
		new Color(1f, 0.5f, 0.5f)
	};

	int m_Level = 0;
	/// <summary>
	/// Turns true on the first VanishTime assignment and is never reset, so from then on SetText
	/// includes the countdown.
	/// </summary>
	bool m_IsCount = false;
	float m_VanishTime = 0;
	
	public bool IsCount { get { return m_IsCount; } }

	// 遊ぶ人のレベル
	public int Level
	{
		get { return m_Level; }
		set
		{
			m_Level = value;
			SetText();
		}
	}

	public float VanishTime
	{
		get { return m_VanishTime; }
		set
		{
			m_IsCount = true;
			m_VanishTime = value;
			// A destination enabled after the floor's limit gives a negative value, e.g. a limit
			// of 300 and enable_sec of 360 give -60, stored as 0.
			if(m_VanishTime < 0) { m_VanishTime = 0; }
			SetText();
		}
	}

	public Color ColorCode {
		set {
			if (overheadPanel)
			{ overheadPanel.nameColor = value; }
		}
	}
	

	public override int ToFloorId
	{
		get
		{
			return toFloorId;
		}
		set
		{
			toFloorId = value;
			// Without an active dungeon controller only the id is stored, with no label or color
			// change.
			if (CDgnController.m_inst == null)
			{
				return;
			}
			

			if(toFloorId == 999)
			{
				SetText(StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_LAST_FLOOR));
				return;
			}

			var destFloorElement = GlobalResources.instance.challeDungeonFloorData.Find(CDgnController.m_inst.DungeonId, toFloorId);
			if (destFloorElement != null)
			{
				Level = destFloorElement.level;
			}
			else
			{
				//toFloorIdが未定なため、レベル表示を無しにする
				toFloorId = 0;
			}

			// If toFloorId was reset to 0 above, the loop below finds no match, so no countdown is
			// set.
			var nowFloorElement = CDgnController.m_inst.NowFloorElement;

			if (nowFloorElement != null)
			{
				byte diffLevelCount = 0;
				foreach (ChallengeDungeonFloorElement.DestFloor destfloor in nowFloorElement.dest_floors)
				{
					// The countdown is the floor limit minus the exit's enable time, e.g. 600 -
					// 120 = 480.
					if ( destfloor.floor_id != 0 && destfloor.floor_id == toFloorId)
					{
						VanishTime = nowFloorElement.limit_time - destfloor.enable_sec;
					}
					if (destfloor.floor_id > 0)
					{
						ChallengeDungeonFloorElement floorElement = GlobalResources.instance.challeDungeonFloorData.Find(CDgnController.m_inst.DungeonId, destfloor.floor_id);
						// The strict comparison keeps exits of equal level, including this
						// destination itself, out of the count.
						if (destFloorElement != null && floorElement != null && destFloorElement.level > floorElement.level)
						{
							diffLevelCount++;
						}
					}
				}


				// テクスチャカラーを設定
				ColorCode = DIFF_RANK_CODE[diffLevelCount];
			}
		}
	}
	
	public void SetText()
	{
        // On fixed-camera maps the label is hidden whatever the level or countdown.
        if(CDgnController.m_inst != null && GlobalResources.instance.fixedCameraSettingsData.IsFixedCameraMap(CDgnController.m_inst.NowFloorElement.field_no))
        {
            SetText(string.Empty);
        }
        else if (m_IsCount)
		{
			// A level of 0 or less means none is known, so only the countdown is shown.
			if(m_Level <= 0)
			{
				SetText(StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_PORTAL_VANISH_TIME)
						+ DungeonControllerSuperClass.GetCountTimeMinutesText2((int)m_VanishTime));
			}
			else
			{
				SetText(StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_PORTAL_LEVEL)
						+ m_Level + "\n" + StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_PORTAL_VANISH_TIME)
						+ DungeonControllerSuperClass.GetCountTimeMinutesText2((int)m_VanishTime));
			}
		}
		else
		{
			if(m_Level <= 0)
			{
				SetText(string.Empty);
			}
			else
			{
				SetText(StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_PORTAL_LEVEL) + m_Level);
			}
		}
	}

	void Awake()
	{
		SetText();
	}

	protected override void Update()
	{
		// A destination of 0 or less leaves the base portal behavior idle.
		if (toFloorId <= 0)
		{
			return;
		}

		base.Update();
	}

    /// <summary>
    /// ポータルを無効に
    /// </summary>
    public override void SetPortalDisable(bool disable)
    {
		string path = string.Empty;

		var dungeonController = CDgnController.m_inst;
		if (dungeonController != null)
		{
			var currentChallengeDungeonElement = dungeonController.challenge_dungeon_element;
			if (currentChallengeDungeonElement != null)
			{
				string effectNo = disable ? currentChallengeDungeonElement.portal_effect_not_release : currentChallengeDungeonElement.portal_effect_release;
				if (!string.IsNullOrEmpty(effectNo))
				{
					var effectEle = GlobalResources.instance.effectData.find(effectNo);
					if (effectEle != null)
					{
						path = EffectManager.GetSystemEffectPath(effectEle);
					}
				}
			}
		}

		// An empty path covers a missing controller, missing dungeon data, an empty effect number
		// or an unknown effect.
		if (string.IsNullOrEmpty(path))
		{
			string effectName = disable ? PortalManager.NOT_RELESE_PORTAL_EFF_NAME : PortalManager.RELESE_PORTAL_EFF_NAME;
			SetPortalEffect(effectName);
		}
		else
		{
			SetPortalEffectToPath(path);
		}
	}
}
