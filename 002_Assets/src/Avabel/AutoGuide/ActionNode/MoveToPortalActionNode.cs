/*
 * On start, looks up the portal by TargetPortalId and moves to its destination field. The target
 * point is the destination entrance's position when the portal names a spawn number, otherwise the
 * portal's to_position.
 */
namespace Avabel.AutoGuide.ActionNode
{
    using UnityEngine;

    public class MoveToPortalActionNode : MoveBaseActionNode
    {
	    public int TargetPortalId;
        public MoveToPortalActionNode()
        {
        }

        public override void OnStart()
        {
            base.OnStart();
		    FieldPortalElement target = GlobalResources.instance.fieldPortalData.FindFromPortalId(TargetPortalId);
	        SetTarget(target);
        }

        public void SetTarget(FieldPortalElement target)
        {
            Vector3 position = target.to_position;
	        // A negative spawn number means no entrance; other values are narrowed to a byte for
	        // the entrance lookup.
	        if (target.to_spwan_no >= 0)
	        {
		        FieldEntranceElement toEntrance = GlobalResources.instance.fieldEntranceData.find(target.to_field_no, (byte)target.to_spwan_no);
		        position = new Vector3(toEntrance.position_x, toEntrance.position_y, toEntrance.position_z);
	        }

	        SetTargetPosition(target.to_field_no, position);
            
        }
    }
}
