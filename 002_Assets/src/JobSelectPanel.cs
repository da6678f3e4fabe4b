/*
 * Keeps a pool of job bars under a grid and fills them from an array of job elements. Bars are
 * reused across calls, and surplus bars are hidden rather than destroyed. A click on any bar
 * forwards its element through onSelectJob, and SetSelect highlights the bar that holds a given
 * element. Awake must run first, since it creates the list and loads the bar prefab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


public class JobSelectPanel : MonoBehaviour
{
	#region define

	public class JobSelectEvent : UnityEvent<FeaturesElement>
	{ }

	#endregion


	#region serialize

	[SerializeField]
	UIDraggablePanel _dragPanel;

	[SerializeField]
	UIGrid _barRoot;

	#endregion


	#region field

	UIDraggablePanel dragPanel { get { return _dragPanel; } }

	UIGrid barRoot { get { return _barRoot; } }

	JobSelectPanel.JobSelectEvent _onSelectJob = new JobSelectPanel.JobSelectEvent();

	#endregion


	#region property

	public JobSelectPanel.JobSelectEvent onSelectJob
	{
		get { return _onSelectJob; }
	}

	List<JobSelectBar> barList
	{
		get;
		set;
	}

	public GameObject[] barGameObjects
	{
		get { return barList.ConvertAll( ( bar ) => { return bar.gameObject; } ).ToArray(); }
	}

	JobSelectBar barPrefab
	{
		get;
		set;
	}

	#endregion


	#region mono behaviour

	void Awake()
	{
		this.barList = new List<JobSelectBar>();
		this.barPrefab = Resources.Load<JobSelectBar>( "ui/JobChange/JobSelectBar" );
	}

	#endregion


	#region public method

	public void SetJobList( FeaturesElement[] elements )
	{
		// init
		int diff = elements.Length - barList.Count;

		// create
		if( diff > 0 ) 
		{
			for( int createIndex = 0; createIndex < diff; createIndex++ )
			{
				// create bar
				JobSelectBar bar = GameObject.Instantiate( this.barPrefab );
				bar.transform.SetParent( this.barRoot.transform, false );

				// add event listener
				bar.onClick.AddListener( this.OnSelectJob ); 

				// add bar list
				this.barList.Add( bar );
			}
		}
		// hide surplus
		else if( diff < 0 )
		{
			for( int deleteIndex = elements.Length; deleteIndex < this.barList.Count; deleteIndex++ )
			{
				// hide bar
				this.barList[deleteIndex].gameObject.SetActive( false );
			}
		}

		// set bar state
		for( int barIndex = 0; barIndex < elements.Length; barIndex++ )
		{
			// get bar compo
			JobSelectBar bar = this.barList[barIndex];

			// get element
			FeaturesElement element= elements[barIndex];

			// show bar
			bar.gameObject.SetActive( true );

			// set option
			bar.element = element;
			bar.isSelect = false;
		}

		// Asks the grid to lay out the visible bars again after their count or contents changed.
		this.barRoot.repositionNow = true;
	}

	#endregion


	#region event listener

	void OnSelectJob( FeaturesElement element )
	{
		this.onSelectJob.Invoke( element );
	}

	#endregion


	#region instance method

	public void SetSelect( FeaturesElement element )
	{
		for( int i = 0; i < this.barList.Count; i++ )
		{
			// Matches with ==, so only bars whose element is this one are highlighted and all
			// others are cleared.
			this.barList[i].isSelect = this.barList[i].element == element;
		}
	}
	#endregion
}
