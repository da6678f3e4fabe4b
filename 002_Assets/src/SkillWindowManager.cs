/*
 * Keeps the player's learned skills for the skill window, including skills granted by slots and by
 * reincarnation bonus, and answers tree and prerequisite queries against the global skill data.
 * Awake registers the static instance, hides the main UI and opens the skill menu; the menu's
 * close callback restores the main UI and destroys this object. LearnSkillUpdate refills the
 * learned-skill and quest-clear lists and picks a refresh skill whose charge time Update counts
 * down each frame. Query methods read whatever the last LearnSkillUpdate stored.
 */
using UnityEngine;
using System;
using System.Collections;
using Avabel;
using System.Collections.Generic;
public class SkillWindowManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake and cleared in OnDestroy; the shortcut menu reaches GetSkillTreeNodeSkill
    /// through it.
    /// </summary>
    public static SkillWindowManager m_inst;
    /// <summary>
    /// Server-learned entries come first, followed by slot and reincarnation-bonus entries whose
    /// enable is null. That null excludes them from refresh tracking.
    /// </summary>
    private List<LerningSkillLoadResponsePacket.LerningSkillInfo> m_LearnSkills = new List<LerningSkillLoadResponsePacket.LerningSkillInfo>();
    private int[] m_LearnSkillsFromSlot = null;
    private int[] m_LearnSkillsFromReinBonus = null;

    /// <summary>
    /// A copy of one list entry. m_RefreshSkillIndex holds its position, and Update writes both to
    /// keep them in step.
    /// </summary>
    private LerningSkillLoadResponsePacket.LerningSkillInfo? m_RefreshSkill = null;
    private int m_RefreshSkillIndex;
    /// <summary>
    /// Set once an enabled refresh skill's countdown reaches zero, which stops Update.
    /// LearnSkillUpdate clears it again at its end.
    /// </summary>
    private bool m_IsRefreshSkillUpdate;
    private int m_RefreshSkillRestTimeMax;
    private int m_RefreshSkillChargeTimeMax;
    private int m_NumJobNo;

    public LerningSkillLoadResponsePacket.LerningSkillInfo[] LearnSkills
    {
        // Returns a new array, so callers cannot change the stored list through it.
        get { return m_LearnSkills.ToArray(); }
    }

	public int[] LearnSkillsFromSlot
	{
		get { return m_LearnSkillsFromSlot; }
	}
	
	public int[] LearnSkillsFromReinBonus
	{
		get { return m_LearnSkillsFromReinBonus; }
	}

    public LerningSkillLoadResponsePacket.LerningSkillInfo? RefreshSkill
    {
        get { return m_RefreshSkill; }
    }

    public bool IsRefreshSkillUpdate
    {
        get { return m_IsRefreshSkillUpdate; }
    }

    public int NumJobNo
    {
        get { return m_NumJobNo; }
        set { m_NumJobNo = value; }
    }

    public List<QuestClearInfo> QuestClearList { 
		get; 
		set; 
	}

    void Awake()
    {   
        m_inst = this;
        UIManager.MainUIVisible = false;
        // Each value is parsed from the first string of its constant entry; a non-numeric value
        // makes int.Parse throw.
        m_RefreshSkillRestTimeMax = int.Parse(GlobalResources.instance.constData.Find(GameConstants.REFRESH_SKILL_REST_TIME_MAX).value[0]);
        m_RefreshSkillChargeTimeMax = int.Parse(GlobalResources.instance.constData.Find(GameConstants.REFRESH_SKILL_CHARGE_TIME_MAX).value[0]);
		QuestClearList = new List<QuestClearInfo>();
		SkillMenuWindow.Create((GameConstants.WindowResult arg1) => {

			UIManager.MainUIVisible  = true;
			Destroy(this.gameObject);
		});
    }

    void Update()
    {
        if ((RefreshSkill == null) || IsRefreshSkillUpdate)
        {
            return;
        }

        // The entry is a struct, so this is a copy; that is why changes are written back to both
        // the list and m_RefreshSkill. Example: 2.0 s left with a 0.5 s frame leaves 1.5 s.
        LerningSkillLoadResponsePacket.LerningSkillInfo skillInfo = m_RefreshSkill.Value;
        if (skillInfo.charged_time.TotalSeconds <= 0)
        {
            return;
        }

        TimeSpan chargedTime = skillInfo.charged_time - TimeSpan.FromSeconds(UnityEngine.Time.deltaTime);
        // On crossing zero, an enabled skill only raises the stop flag. Otherwise zero is stored,
        // and from the next frame the check above returns early.
        if (chargedTime < TimeSpan.FromMilliseconds(0))
        {
            chargedTime = TimeSpan.FromMilliseconds(0);
            if (skillInfo.enable == true)
            {
                m_IsRefreshSkillUpdate = true;
                return;
            }
        }
        skillInfo.charged_time = chargedTime;
        m_LearnSkills[m_RefreshSkillIndex] = skillInfo;
        m_RefreshSkill = skillInfo;
    }

    public IEnumerator LearnSkillUpdate()
    {
        // Tracking is reset first, so a skill from an earlier load cannot stay selected.
        m_RefreshSkill = null;
        m_RefreshSkillIndex = -1;
        m_LearnSkills.Clear();

        yield return CommonApi.LerningSkillLoadListStart(
            (LerningSkillLoadResponsePacket.LerningSkillInfo[] skillitem_noS, int[] slot_skillitem_noS, int[] reincarnation_bonus_skillitem_noS) =>
            {
                m_LearnSkills.AddRange(skillitem_noS);
                m_LearnSkillsFromSlot = slot_skillitem_noS;
                m_LearnSkillsFromReinBonus = reincarnation_bonus_skillitem_noS;
            }
        , true, true);

		if (m_LearnSkillsFromSlot != null && m_LearnSkillsFromSlot.Length > 0) {

			var offset = m_LearnSkills.Count;
			
			var Sarraies = new LerningSkillLoadResponsePacket.LerningSkillInfo[m_LearnSkillsFromSlot.Length];
			for (int i = 0; i < Sarraies.Length; i++)
			{
				// Other fields keep their default values.
				Sarraies[i].skillitem_no = m_LearnSkillsFromSlot[i];
				Sarraies[i].enable = null;
			}

			// 配列の連結
			m_LearnSkills.AddRange(Sarraies);
		} 

		if (m_LearnSkillsFromReinBonus != null && m_LearnSkillsFromReinBonus.Length > 0) {
			var Sarraies = new LerningSkillLoadResponsePacket.LerningSkillInfo[m_LearnSkillsFromReinBonus.Length];
			for (int i = 0; i < Sarraies.Length; i++)
			{
				Sarraies[i].skillitem_no = m_LearnSkillsFromReinBonus[i];
				Sarraies[i].enable = null;
			}
			
			// 配列の連結
			m_LearnSkills.AddRange(Sarraies);
		} 

        {
            for (int i = 0; i < m_LearnSkills.Count; i++)
            {
                LerningSkillLoadResponsePacket.LerningSkillInfo skillInfo = m_LearnSkills[i];
                if (!skillInfo.enable.HasValue) 
				{
					continue;
				}

                if (m_LearnSkills[i].enable.Value == false)
                {
                    // Converts a disabled skill's server time with rate = charge max / rest max,
                    // as charge max minus seconds times rate, floored at 0. Example: charge max 60
                    // and rest max 120 give rate 0.5, so 40 s from the server becomes 60 − 20 = 40
                    // s.
                    float rate = m_RefreshSkillChargeTimeMax / (float)m_RefreshSkillRestTimeMax;
                    var chargedTime = m_RefreshSkillChargeTimeMax - m_LearnSkills[i].charged_time.TotalSeconds * rate;
                    if (chargedTime < 0)
                    {
                        chargedTime = 0;
                    }
                    skillInfo.charged_time = TimeSpan.FromSeconds(chargedTime);
                    m_LearnSkills[i] = skillInfo;
                }
                // Every entry that has an enable value overwrites these, so the last such entry
                // becomes the refresh skill.
                m_RefreshSkill = m_LearnSkills[i];
                m_RefreshSkillIndex = i;
            }
        }

		QuestClearList.Clear ();
		// クエストクリアリスト取得
		yield return CommonApi.QuestClearListStart((res) => {
			QuestClearList.AddRange (res.infoS);
		});

        // Cleared only after all requests finish, so Update resumes on the fresh data.
        m_IsRefreshSkillUpdate = false;
    }

    public bool GetIsLearn(int in_skillItemNo)
    {
        // Skills triggered by charm, job change or reincarnation always count as learned.
        // Otherwise the result is true when some learned entry shares the node according to
        // CompareSkill_Node and has at least the asked level. Example: a learned level 3 satisfies
        // a level 2 requirement.
        SkillItemData skillData = GlobalResources.instance.skillItemData;

        SkillItemElement cpItem = skillData.find(in_skillItemNo);
        if (cpItem.trigger == (int)SkillManageData.ADD_DATA_TRIGGER.SKILL_CHARM ||
            cpItem.trigger == (int)SkillManageData.ADD_DATA_TRIGGER.JOB_CHANGE ||
            cpItem.trigger == (int)SkillManageData.ADD_DATA_TRIGGER.REINCARNATION)
        {
            return true;
        }

        foreach (var learnSkill in m_LearnSkills)
        {
            int skillItemNo = learnSkill.skillitem_no;

            SkillItemElement Item = skillData.find(skillItemNo);
            if (cpItem != null)
            {
                bool is_Compare = skillData.CompareSkill_Node(cpItem.skill_item_no, Item.skill_item_no);
                if (is_Compare && Item.skill_level >= cpItem.skill_level)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public bool IsPreconditionSkill(int[] in_skills)
    {
        // The array lists prerequisites up to its first value ≤ 0, and a leading ≤ 0 means none,
        // giving true. Otherwise every listed skill must be learned, and the first unlearned one
        // ends the scan with false. Example: [12, 0] checks only 12.
        bool ret = false;
        if (in_skills[0] <= 0)
        {
            return true;
        }

        for (int i = 0; i < in_skills.Length; i++)
        {
            if(in_skills[i] <= 0)
            {
                break;
            }

            ret = GetIsLearn(in_skills[i]);

            if (!ret)
            {
                break;
            }
        }

        return ret;
    }

    public SkillItemElement GetPreconditionSkill(int[] in_skills)
    {
        // Same scan as IsPreconditionSkill, but returns the data of the first unlearned
        // prerequisite. It returns null when there are none or all are learned.
        SkillItemElement ret = null;
        if (in_skills[0] <= 0)
        {
            return ret;
        }

        for (int i = 0; i < in_skills.Length; i++)
        {
            if (in_skills[i] <= 0)
            {
                break;
            }

            if (GetIsLearn(in_skills[i]) == false)
            {
                ret = GlobalResources.instance.skillItemData.find(in_skills[i]);
                return ret;
            }
        }

        return ret;
    }

    public SkillItemElement GetLernMaxLevelSkill(SkillItemElement base_skillEle)
    {
        // Walks m_LearnSkills in order, keeping the last learned tree member whose level exceeds
        // the base's. Falls back to the base skill when there is none.
        List<SkillItemElement> skillList = GetSkillTreeNodeSkill(base_skillEle.skill_item_no);
        if (skillList == null)
        {
            return null;
        }

        SkillItemElement ret_item = base_skillEle;

        foreach (var learnSkill in m_LearnSkills)
        {
            int skillItemNo = learnSkill.skillitem_no;

            foreach (SkillItemElement skillEle in skillList)
            {
                if( (skillItemNo == skillEle.skill_item_no) &&
                    (skillEle.skill_level > base_skillEle.skill_level) )
                {
                    ret_item = skillEle;
                }
            }

        }

        return ret_item;
    }


    public List<SkillItemElement> FindNextLevelSkill(int skillItemNo)
    {
        // Returns every tree member one level higher whose first prerequisite is this skill and
        // whose minimum reincarnation count the player meets. Branching trees can yield several;
        // none gives null rather than an empty list.
        SkillItemElement skillEle = GlobalResources.instance.skillItemData.find(skillItemNo);
        if(skillEle == null)
        {
            return null;
        }

        SkillItemElement baseEle = GlobalResources.instance.skillItemData.GetLevelOneSkill(skillItemNo);
        if(baseEle == null)
        {
            return null;
        }

        List<SkillItemElement> skillList = GetSkillTreeNodeSkill(baseEle.skill_item_no);
        if (skillList == null)
        {
            return null;
        }

        // 次のレベルスキルを探す
        List<SkillItemElement> list = new List<SkillItemElement>();
        foreach (SkillItemElement item in skillList)
        {
            if (item.skill_level == skillEle.skill_level + 1 &&
                item.precondition_skill_item_no[0] == skillEle.skill_item_no &&
                PlayerController.inst.playerStatus.reincarnationCount >= item.limit_reincarnation_count_min
                )
            {
                list.Add(item);
            }
        }
        
        if (list.Count <= 0)
        {
            return null;
        }
        return list;
    }

	//ターゲットレベルのレベルアップスキルを検索
	public List<SkillItemElement> FindTargetLevelSkill(int skillItemNo, int in_lv)
	{
		// Collects every member of the skill's tree at level in_lv, across all branches, and
		// returns null when none match.
		SkillItemElement baseEle = GlobalResources.instance.skillItemData.GetLevelOneSkill(skillItemNo);
		if(baseEle == null)
		{
			return null;
		}
		
		List<SkillItemElement> skillList = GetSkillTreeNodeSkill(baseEle.skill_item_no);

        // ターゲットレベルのスキルを探す
        List<SkillItemElement> list = new List<SkillItemElement>();
        foreach (SkillItemElement item in skillList)
        {
            if (item.skill_level == in_lv )
            {
                list.Add(item);
            }
        }
        
        if (list.Count <= 0)
        {
            return null;
        }
        return list;
	}

    /*
     * 実際に「スキルツリー」と呼ばれるもの
     */
    public List<SkillItemElement> GetSkillTreeNodeSkill(int skillItemNo)
    {
        // Walks consecutive skill numbers from the given skill. A level-1 number ends the tree. A
        // skill whose first prerequisite is the previous number is added, as is a branch sibling
        // sharing an entry's prerequisite and level; anything else stops the walk. Example: 100
        // (lv1), 101 (lv2, pre 100), 102 (lv2, pre 100), 103 (lv1) gives [100, 101, 102].
        SkillItemElement skillEle = GlobalResources.instance.skillItemData.find(skillItemNo);
        if (skillEle == null)
        {
            return null;
        }

        SkillItemData skillData = GlobalResources.instance.skillItemData;
        List<SkillItemElement> list = new List<SkillItemElement>();

		int skill_item_no = skillEle.skill_item_no;
		list.Add(skillData.find(skill_item_no));
		
		foreach(var item in skillData.values) {
			// スキルの並びは数字昇順なのでこれで判定できる
			if(skill_item_no + 1 != item.skill_item_no) {
				continue;
			}
			
			// レベル１はスキップ。ここ以前は合致するので終了
			if(item.skill_level == 1) {
				break;
			}
			
			// リストに合致するならば次へ
			else if(item.precondition_skill_item_no[0] == skill_item_no) {
				list.Add(item);
			}
			
			// 違うスキルなので終了
			else {
				var new_part = false;
				foreach (var skill_data in list) {
					if(skill_data.precondition_skill_item_no[0] == item.precondition_skill_item_no[0] && skill_data.skill_level == item.skill_level) {
						list.Add(item);
						new_part = true;
						break;
					}
				}
				
				if(!new_part) {
					break;
				}
			}
			// Advances only after a skill is accepted, so the next match must be the following
			// number.
			skill_item_no++;
		}

        return list;
    }

    public bool IsSkillFromSlot(int _skillItemNo)
    {
		// A linear search over the slot-granted numbers from the last update.
		if (m_LearnSkillsFromSlot == null || m_LearnSkillsFromSlot.Length <= 0) {
			return false;
		}

		for (int i = 0; i < m_LearnSkillsFromSlot.Length; i++) {
			if (m_LearnSkillsFromSlot[i] == _skillItemNo) {
				return true;
			}
		}

		return false;
    }

	//クエストクリア確認
	public bool IsClearQuest(int quest_no) {
		// Empty until the first LearnSkillUpdate has completed.
		foreach (var clear_quest in QuestClearList) {
			if (quest_no == clear_quest.quest_id) {
				return true;
			}
		}
		return false;
	}

    void OnDestroy()
    {
        // Cleared so callers stop reaching a destroyed window.
        m_inst = null;
    }
}
