/*
 * Clickable category entry that exposes its label text and color, background sprite, a category
 * number and a collider switch. When clicked, it sends the message named in callWhenSelected to
 * eventReceiver, passing itself as the argument.
 */
using UnityEngine;

/// <summary>
/// Category表示用テンプレート
/// </summary>
public class CategoryBar : MonoBehaviour
{
	// ラベル
	[SerializeField] private UILabel	Label;
	[SerializeField] private UISlicedSprite	Background;
	
	public GameObject eventReceiver;			// コールバック用のGameObject
	public string	callWhenSelected;			// コールバック用の名前

	// Focus時発生するTween
	private TweenColor tweenColor;

	private int category_no;

	public int CategoryNo
	{
		set{ category_no = value;}
		get{ return category_no;}
	}
	public string CategoryName
	{
		set{ Label.text = value; }
		get{ return Label.text; }
	}
	public Color UILableColor
	{
		set{ Label.color = value;}
		get{ return Label.color;}
	}
	
	public UISlicedSprite BackGround
	{
		get{ return Background;}
		set{ Background = value;}
	}
	
	public bool ColliderEnable
	{
		// Needs a Collider on this GameObject; turning it off stops the entry from receiving
		// clicks.
		set{gameObject.GetComponent<Collider>().enabled = value;}
	}

	
	// ボタンが押されたら、コールバックを呼ぶ
	private void OnClick()
	{
		if( eventReceiver != null && callWhenSelected != string.Empty)
		{
			// DontRequireReceiver means no error is raised when no component on the receiver has a
			// method with that name.
			eventReceiver.SendMessage(callWhenSelected, this, SendMessageOptions.DontRequireReceiver );
		}
	}
}
