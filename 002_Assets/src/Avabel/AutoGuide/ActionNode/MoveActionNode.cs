/*
 * Moves toward a configurable field and optional position, re-targeting during updates only when
 * those values differ from the current target.
 */
namespace Avabel.AutoGuide.ActionNode
{
    using UnityEngine;

    public class MoveActionNode : MoveBaseActionNode
    {
        public int? TargetFieldNo;
        public Vector3? TargetPosition;
        
        public override void OnUpdate()
        {
            // With no explicit field and no current field, the target is left as it was, but the
            // base update still runs.
            if (TargetFieldNo.HasValue ||SceneManager.currentField != null)
            {
                // Without an explicit field number, the current field is used.
                int fieldNo = TargetFieldNo.HasValue
                    ? TargetFieldNo.Value : SceneManager.currentField.field_no;
                if(currentTargetFieldNo != fieldNo 
                    || currentTargetPosition != TargetPosition)
                {
                    SetTargetPosition(fieldNo, TargetPosition);
                }
            }
            
            base.OnUpdate();
        }
    }
}
