using UnityEngine;
public class CharacterSelectPlayer : FieldPlayerController
{
	protected override void Start()
	{
		Init();
		if ((bool)shadowObj)
		{
			// The bool cast uses Unity's object check, so a missing or destroyed shadow is
			// skipped.
			shadowObj.transform.localPosition = Vector3.zero;
		}
	}
	private void Update()
	{
	}
	private void FixedUpdate()
	{
	}
	public void ChangeSheatheState()
	{
		// Both hands are sheathed and the flags are set directly, then the standby motion plays.
		SheatheWeapon(isRight: true);
		SheatheWeapon(isRight: false);
		isSheathe = true;
		isSheathMotion = false;
		AnimPlayWrapper(GetSysMotion(FieldPlayerController.ActionAnimationType.Standby));
	}
}
