namespace Avabel.AutoGuide.ActionNode
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class FindMonsterFieldActionNode : ConditionBaseActionNode, IDeliverablesAction<HashSet<int>>
    {
		/// <summary>
		/// Pre-registered monster number list.
		/// </summary>
        HashSet<int> registeredMonsterNoList;

        List<FieldMonster> savedFieldMonsterList;
        
		/// <summary>
		/// Next monster list index after work.
		/// </summary>
        public bool RotateIndex;
        int currentIndex;

        /// <summary>
        /// Pass the acquired target monster to the specified node.
        /// </summary>
        public IDeliverablesAction<FieldMonster>[] DeliverTargetNodes;

        public FindMonsterFieldActionNode()
            : base(findEnemyFieldCondition)
        {
        }

        /// <summary>
        /// Work continues as long as the target monster list exists.
        /// </summary>
        static bool findEnemyFieldCondition(IActionNode sender)
        {
            FindMonsterFieldActionNode node = (FindMonsterFieldActionNode)sender;
            return (node.FieldMonsterList != null);
        }
        

		/// <summary>
		/// Returns a list of known target monsters.
		/// </summary>
		/// <value>Valid if 1 or more, or null if no conditions are met.</value>
        public List<FieldMonster> FieldMonsterList
        {
            get
            {
                if (savedFieldMonsterList == null)
                {
                    refreshFieldMonsterList();
                }
                return savedFieldMonsterList;
            }
        }
        
        void refreshFieldMonsterList()
        {
            savedFieldMonsterList = null;
            if (SceneManager.currentField == null)
            {
                return;
            }
            if (registeredMonsterNoList == null)
            {
                return;
            }

            List<FieldMonster> workFieldMonsterList = new List<FieldMonster>();
            foreach (int monsterNo in registeredMonsterNoList)
            {
                FieldMonster find = GlobalResources.instance.fieldMonsterData.find(SceneManager.currentField.field_no, monsterNo);
                if (find == null) continue;
                workFieldMonsterList.Add(find);
            }

            if (workFieldMonsterList.Count > 0)
            {
                savedFieldMonsterList = workFieldMonsterList;
            }
        }

		/// <summary>
		/// Set the target monster list.
		/// </summary>
		/// <param name="list">Target monster list.</param>
        public void SetMonsterList(HashSet<int> list)
        {
            currentIndex = 0;
            savedFieldMonsterList = null;
            registeredMonsterNoList = list;
        }

		/// <summary>
		/// Returns the pre-set monster list.
		/// </summary>
		/// <returns>Pre-set monster list.</returns>
        public HashSet<int> GetMonsterList()
        {
            return registeredMonsterNoList;
        }
        
        public void SendParameter(HashSet<int> list)
        {
            SetMonsterList(list);
        }

        public HashSet<int> GetParameter()
        {
            return GetMonsterList();
        }
        
        public override void OnFinish()
        {
            if (DeliverTargetNodes != null && DeliverTargetNodes.Length > 0)
            {
                List<FieldMonster> listMonsters = FieldMonsterList;
                if (listMonsters != null)
                {
                    if (currentIndex >= listMonsters.Count)
                    {
                        currentIndex = 0;
                    }
                    FieldMonster currentMonster = listMonsters[currentIndex];
                    if (RotateIndex)
                    {
                        currentIndex = (currentIndex + 1)%listMonsters.Count;
                    }
                    foreach (var node in DeliverTargetNodes)
                    {
                        node.SendParameter(currentMonster);
                    }
                }
            }
        }

    }
}
