/*
 * Keeps a list of attack collision groups, updates each one per frame with this manager passed in
 * so a group can raise hits through invokeHitEvent, and drops groups once they report IsDestroyed.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 当たり判定管理クラス
/// 同じIDを持つ当たり判定グループを一つに管理する。
/// </summary>
public class AttackCollisionManager
{
    public List<AttackCollisionGroupInstance> atkColGroupList;

    public AttackCollisionManager()
    {
        atkColGroupList = new List<AttackCollisionGroupInstance>();
    }

    public void AddAttackCollisionGroup(AttackCollisionGroupInstance atkColGroupInst)
    {
        atkColGroupList.Add(atkColGroupInst);
    }

    public event System.Action< FieldPlayerController> onHitEvent;//!< 誰かがボールと当たった時に処理が走る

    public void Update()
    {
        // The loop runs backward so that removing the current group does not shift the groups not
        // yet visited.
        for (int i = atkColGroupList.Count - 1; i >= 0; i--)
        {
            AttackCollisionGroupInstance inst = atkColGroupList[i];

            inst.Update(this);

			if (inst.IsDestroyed) {
				atkColGroupList.Remove(inst);
			}
		}
   
    }
    //ボールと誰かがぶつかった処理(ボールごとの挙動に合わせてこっちで呼び出す)
    public void invokeHitEvent(FieldPlayerController tgt)
    {
        // The event is null while nothing has subscribed, so the check keeps the call from
        // throwing.
        if (null != onHitEvent)
        {
            this.onHitEvent(tgt);
        }
    } 

	public void Dispose()
	{
		// The groups are disposed first and the list is cleared afterwards, so the list is not
		// changed while foreach is still running over it.
		foreach(AttackCollisionGroupInstance inst in atkColGroupList) {
			inst.Dispose();
		}
		atkColGroupList.Clear ();
	}
}
