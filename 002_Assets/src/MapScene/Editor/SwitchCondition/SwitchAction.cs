using UnityEngine;

public abstract class ISwitchAction : MonoBehaviour
{
	private int m_id = 0;
	public virtual int id { protected get { return m_id; } set { m_id = value; } }

	public virtual bool IsPlaying()
	{
		return gameObject != null;
	}

	public virtual void ClearAction()
	{
	}

	protected virtual void OnDestroy(){
		SceneManager.switchConditionManager.ActionFinishCallback(m_id);
	}
}
