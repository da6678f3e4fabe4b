/*
 * Opens the party UI. On Awake it registers itself as the static instance, hides the main UI and
 * creates either the menu window, when PartyManager has no leader info, or the party info window.
 * Each teardown method restores the main UI and destroys its window and this manager; OnDestroy
 * clears the static instance.
 */
using UnityEngine;

public class PartyWindowManager : MonoBehaviour 
{
	private PartyManager partyManager;

	[HideInInspector]
	public PartyMenuWindow PartyMenu;
	[HideInInspector]
	public PartyInfoWindow PartyInfo;

	public static PartyWindowManager m_inst;

	public static GameObject Create()
	{
		// Only the prefab is instantiated here; Awake then picks which window to open.
		return Instantiate((GameObject)Resources.Load("ui/PartyWindow/PartyWindowManager"));
	}

	void Awake()
	{
		m_inst = this;
		UIManager.MainUIVisible = false;

		partyManager = PartyManager.inst;
		if (!partyManager.leaderInfo.HasValue)
		{
			PartyMenu = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/PartyMenuWindow").GetComponent<PartyMenuWindow>();
		}
		else
		{
			PartyInfo = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/PartyInfoWindow").GetComponent<PartyInfoWindow>();
		}
	}

	public void PartyMenuAllDelete()
	{
		// Each teardown turns the main UI back on before destroying anything, reversing what Awake
		// did.
		UIManager.MainUIVisible = true;

		if (PartyMenu != null)
		{
			DestroyImmediate(PartyMenu.gameObject);
		}
		DestroyImmediate(gameObject);
	}

	public void PartyInfoAllDelete()
	{
		UIManager.MainUIVisible = true;

		if (PartyInfo != null)
		{
			DestroyImmediate(PartyInfo.gameObject);
		}
		DestroyImmediate(gameObject);
	}


	void OnDestroy()
	{
		// Clearing the static instance means calls made through m_inst after teardown hit null
		// instead of a destroyed object.
		m_inst = null;

		partyManager = null;
		PartyMenu = null;
		PartyInfo = null;
	}
}
