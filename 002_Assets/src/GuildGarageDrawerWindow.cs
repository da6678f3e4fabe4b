/*
 * Routes button clicks and input submissions from child UI elements to the guild garage drawer:
 * the category button changes category and re-sorts, the arrow buttons step the page by one, and
 * submitting Input calls the drawer's submit.
 */
using UnityEngine;
using System.Collections;

public class GuildGarageDrawerWindow : UiPanelControl
{
	GuildGarageDrawerExec	drawer	= null;

	void Start () {
		// Handlers need this assigned first, because drawer stays null until Start runs.
		drawer = GuildGarageManager.m_inst.garageDrawer;
	}

	public override void OnChildClick ( GameObject component ) {
		// The switch runs during StartCoroutine's first step, because nothing is yielded before
		// it.
		StartCoroutine(OnClickTask(component));
	}

	IEnumerator OnClickTask ( GameObject component ) {
		switch (component.name)
		{
			case "CategoryButton":
				drawer.CategoryChange();
				drawer.SortBar();
				break;
			case "LeftButton":
				drawer.PageUpdate(drawer.numPage - 1);
				break;
			case "RightButton":
				drawer.PageUpdate(drawer.numPage + 1);
				break;
			default:
				//何も実行しない
				break;
		}
		yield break;
	}

	public override void OnChildSubmit ( GameObject component ) {
		if (component.name == "Input")
		{
			drawer.SubmitTask();
		}

	}
}
