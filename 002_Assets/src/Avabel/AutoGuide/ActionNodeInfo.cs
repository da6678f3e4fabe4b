using System.Collections.Generic;
using UnityEngine;

namespace Avabel.AutoGuide
{
public class ActionNodeInfo
    {
        public int Id;
        public Vector2 Position;
        public string NodeType;
        public  Dictionary<string, object> Parameter; // 키-값 쌍으로 이루어진 Dictionary 형식의 파라미터
    }
}
