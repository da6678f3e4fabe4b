/*
 * Count spinner that adds jump-to-max and jump-to-min buttons to CountInput. After every click,
 * including clicks on unmatched names, it reruns ConfirmMax and ConfirmMin. Their overrides also
 * gray out and disable the max button at the maximum and the min button at the minimum.
 */
using UnityEngine;
using System.Collections.Generic;

public class CountInputAddMinMax : CountInput
{
	[SerializeField]
	private UISprite maxBtnSprite;
	[SerializeField]
	private UISprite minBtnSprite;
	[SerializeField]
	private BoxCollider maxBtnCol;
	[SerializeField]
	private BoxCollider minBtnCol;



	public override void OnChildClick( GameObject component )
	{
		switch( component.name ) {
		case "UpButton":	ClickUpButton();	break;
		case "MaxButton":	ClickMaxButton();	break;
		case "DownButton":	ClickDownButton();	break;
		case "MinButton":	ClickMinButton();	break;
		}

		// 最大最小の値をチェック
		ConfirmMax();
		ConfirmMin();
	}

	/// <summary>
	/// 最大値ボタンクリック時処理
	/// </summary>
	private void ClickMaxButton()
	{
		NowCnt = MaxCnt;
	}

	/// <summary>
	/// 最小値クリック時処理
	/// </summary>
	private void ClickMinButton()
	{
		NowCnt = MinCnt;
	}

	/// <summary>
	/// 値確認
	/// </summary>
	public void ConfirmInput()
	{
		// Public entry point for refreshing all four buttons after the range or value is changed
		// from outside.
		ConfirmMax();
		ConfirmMin();
	}

	/// <summary>
	/// 最大値確認
	/// </summary>
	protected override void ConfirmMax()
	{
		base.ConfirmMax();

		// Equality is enough here because the value is always kept within [min, max].
		if( this.NowCnt == this.MaxCnt ) {
			maxBtnSprite.color = Color.gray;
			maxBtnCol.enabled = false;
		}
		else {
			maxBtnSprite.color = Color.white;
			maxBtnCol.enabled = true;
		}
	}

	/// <summary>
	/// 最小値確認
	/// </summary>
	protected override void ConfirmMin()
	{
		base.ConfirmMin();

		if( this.NowCnt == this.MinCnt ) {
			minBtnSprite.color = Color.gray;
			minBtnCol.enabled = false;
		}
		else {
			minBtnSprite.color = Color.white;
			minBtnCol.enabled = true;
		}
	}

	/// <summary>
	/// フォーカスの入ったオブジェクトのリストを取得
	/// </summary>
	/// <returns>The focus object list.</returns>
	public override List<GameObject> GetFocusObjList()
	{
		List<GameObject> obj_list = base.GetFocusObjList();

		// Yields min, down, input, up, max.
		obj_list.Insert(0, minBtnCol.gameObject);
		obj_list.Add(maxBtnCol.gameObject);
		return obj_list;
	}
}
