/*
 * Wraps a bar's label text and color, background sprite and clickability in properties, and stores
 * a category number alongside them.
 */
using UnityEngine;

public class TutorialMovieBar : MonoBehaviour {

	[SerializeField] private UILabel Label;
	[SerializeField] private UISlicedSprite Background;
	
	/// <summary>
	/// Only stored here; changing it does not alter the label.
	/// </summary>
	private int category_no;


	public int CategoryNo
	{
		set { category_no = value; }
		get { return category_no; }
	}

	public string CategoryName
	{
		set { Label.text = value; }
		get { return Label.text; }
	}

	public Color UILableColor
	{
		set { Label.color = value; }
		get { return Label.color; }
	}

	public UISlicedSprite BackGround
	{
		set { Background = value; }
		get { return Background; }
	}

	public bool ColliderEnable
	{
		// Write-only: acts on the Collider attached to this same GameObject.
		set{ this.gameObject.GetComponent<Collider>().enabled = value; }
	}

}
