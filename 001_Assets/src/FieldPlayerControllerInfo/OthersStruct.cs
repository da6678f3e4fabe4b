/*
 * Plain data record: a skill element id, float end time and Vector3 position.
 */
using UnityEngine;

namespace FieldPlayerControllerInfo
{
    public struct LongTimeSkillInfo
    {
        public int skillElemId;
        public float endTime;
        public Vector3 pos;
    }
}
