/*
 * Base component for switch actions: Do registers this action under its id with the switch
 * condition manager, and destroying it reports that id as finished.
 */
using UnityEngine;

public abstract class ISwitchAction : MonoBehaviour
{
	private int m_id = 0;
	/// <summary>
	/// Outside code can set the id, but only subclasses can read it.
	/// </summary>
	public virtual int id { protected get { return m_id; } set { m_id = value; } }

	public virtual bool IsPlaying()
	{
		return gameObject != null;
	}

	public virtual void ClearAction()
	{
	}

	// アクションの実行開始（消去対象のアクションを消して、管理に登録する）
	public virtual void Do()
	{
		SceneManager.switchConditionManager.ClearActionInActionStart(m_id);
		SceneManager.switchConditionManager.AddAction(m_id, this);
	}

	protected virtual void OnDestroy(){
		SceneManager.switchConditionManager.ActionFinishCallback(m_id);
	}
}
