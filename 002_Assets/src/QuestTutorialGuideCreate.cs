/*
 * Decides whether a quest is a tutorial quest, and builds a quest tap guide by passing fixed
 * delays to the inherited CreateTapGuide. The tutorial quest IDs are read from const data once and
 * cached in a static list shared by all calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestTutorialGuideCreate : TutorialGuideCreate
{
    public const string TutorialQuestIdConstKey = "Guide.Quest.ID";
    /// <summary>
    /// Null until the first IsMatchTutorialQuest call fills it; later calls reuse it.
    /// </summary>
    static private List<int> tutorialQuestIds;

    protected QuestTutorialGuideCreate()
    {
    }

    public static bool IsMatchTutorialQuest(QuestElement questElement)
    {
        if (tutorialQuestIds == null)
        {
            // 初回のみここに来る
            List<ConstElement> listConstElement = GlobalResources.instance.constData.FindList(TutorialQuestIdConstKey);
            tutorialQuestIds = new List<int>(listConstElement.Count);
            foreach (ConstElement constElement in listConstElement)
            {
                // Only the first value of each entry counts; values "101", "" and "x" yield just
                // 101.
                string idString = constElement.value[0];
                if (string.IsNullOrEmpty(idString))
                {
                    continue;
                }
                int id;
                if (int.TryParse(idString, out id))
                {
                    tutorialQuestIds.Add(id);
                }
            }
        }
        return tutorialQuestIds.Exists((id) => { return id == questElement.quest_id; });
    }
    

    public static GameObject CreateQuestTapGuide(Vector3 position, GameObject parent)
    {
        Vector3 guidePosition = position;
        float delayTimeHand = 1f;
        float delayTimeMarker = 0.8f;
        GameObject parentGo = parent;
        return CreateTapGuide(guidePosition, delayTimeHand, delayTimeMarker, 0.0f, null, parentGo);
    }
}
