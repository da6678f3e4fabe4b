/*
 * Loads AI skill-set rows from a binary stream and turns requested set ids into effects.
 * create(InputStream) first clears old rows with dispose, then fills elements in file order.
 * GetEffectsByAISkillSetIds scans those rows to build a distinct skill id list and hands it to
 * SkillElement, which returns the effects.
 */
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class AISkillSetData : Avabel.ICreate
{
    public int element_count;
    public AISkillSetElement[] elements;

    public AISkillSetData()
    { 
        element_count = 0; 
        elements = null;
    }

    public bool Create(byte[] bytes){
        return create(bytes, bytes.Length);
    }

    public bool create(byte[] bytes,int size){
        ByteArrayInputStream bais = new ByteArrayInputStream(bytes, size);
        if( bais == null ) return false;
        bool ret = create(bais);
        bais = null;
        return ret;
    }

    public bool create(InputStream ist){
        dispose();
        FileDataInputStream fdis = new FileDataInputStream(ist);
        short version;
        fdis.readHeader(out version);

        // The row count sets both the array size and the loop; with a count of zero or less,
        // elements is left null and no rows are read.
        element_count = fdis.readInt();
        if (element_count > 0)
            elements = new AISkillSetElement[element_count];
        for (int i = 0; i < element_count; i++)
        {
            // Each row is reached by seeking to its index before reading, and the reads below must
            // follow the field order of the stored row.
            fdis.seekElementAt(i);
            AISkillSetElement elm = elements[i] = new AISkillSetElement();
            elm.ai_skill_set_id = fdis.readUtf8Len1();
            elm.skill_id = fdis.readUtf8Len1();
            elm.valid_hp_percent_upper = fdis.readFloat();
            elm.priority = fdis.readFloat();
            // Default値を20度とする
            elm.serch_angle = 20.0f;
            elm.serch_angle = fdis.readFloat();
            elm.valid_hp_percent_lower = fdis.readFloat();
            elm.serch_length_min = fdis.readFloat();
        }
        return true;
    }
    public void dispose()
    {
        if (elements != null)
        {
            for (int i = 0; i < element_count; i++)
            {
                if (elements[i] != null) elements[i] = null;
            }
            elements = null; 
            element_count = 0;
        }
    }
    public List<EffectElement> GetEffectsByAISkillSetIds(string[] aiSkillSetIds)
    {
        List<string> skill = new List<string>();

        // Each row whose set id appears in aiSkillSetIds adds its skill id once; for example rows
        // (A,s1), (B,s1), (C,s2) with ids {A,B} give the list [s1].
        foreach (AISkillSetElement aiSetEle in elements)
        {
            foreach (string aiSetId in aiSkillSetIds)
            {
                if (aiSetId == aiSetEle.ai_skill_set_id)
                {
                    if (skill.Contains(aiSetEle.skill_id) == false)
                    {
                        skill.Add(aiSetEle.skill_id);
                    }
                    break;
                }
            }
        }

        List<SkillElement> skillElements = SkillElement.GetSkillElementsAddDeriveSkills(skill);
        return SkillElement.GetEffectsBySkills(skillElements);
    }
}
