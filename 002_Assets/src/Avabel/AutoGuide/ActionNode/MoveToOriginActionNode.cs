/*
 * On start, moves the owner back to the AutoOriginPosition global parameter, which must hold a
 * Vector3 for the cast to succeed.
 */
namespace Avabel.AutoGuide.ActionNode
{
    using UnityEngine;

    public class MoveToOriginActionNode : MoveBaseActionNode
    {

        public MoveToOriginActionNode()
        {
            
        }

        public override void OnStart()
        {
            base.OnStart();
            Vector3 OriginPoint = (Vector3)GlobalParameter.Get(ParameterType.AutoOriginPosition);
            SetTargetPosition(OriginPoint);
        }
    }
}
