/*
 * Displays the name-change history in a scrolling list. Create instantiates the window prefab and
 * starts a coroutine that sets the labels and sorts the entries by timestamp. The coroutine shows
 * the oldest entry's old name as the base name and adds one bar per entry, one per frame. The back
 * key and child clicks deactivate the window, and NameChangeHistory waits for that before
 * destroying it.
 */
using System;
using System.Collections;
using Avabel;
using UnityEngine;
using UGUI;

public class NameChangeHistoryWindow : UiPanelControl
{
	[ SerializeField ]
	private UILabel _titleLabel;

	[ SerializeField ]
	private UILabel _baseNameLabel;

	[ SerializeField ]
	private UILabel _backButtonLabel;

	[ SerializeField ]
	private ScrollBarPanel_lambda _scrollBarPanel;

	[ SerializeField ]
	private GameObject _barPrefab;

	[ SerializeField ]
	private GameObject _backButton;
	
	protected virtual UILabel titleLabel { get{ return this._titleLabel; } }
	protected virtual UILabel baseNameLabel { get{ return this._baseNameLabel; } }
	protected virtual UILabel backButtonLabel { get{ return this._backButtonLabel; } }
	protected virtual ScrollBarPanel_lambda scrollBarPanel { get{ return this._scrollBarPanel; } }
	protected virtual GameObject barPrefab { get{ return this._barPrefab; } }
	protected virtual GameObject backButton { get{ return this._backButton; } }

	public static NameChangeHistoryWindow Create( ChangeNameGetHistoryResponse response )
	{
		var ui = UIUtil.CreateUi( "ui/NameChangeHistory/NameChangeHistoryWindow" );
		var comp = ui.GetComponent<NameChangeHistoryWindow>();
		comp.Initialize( response );
		return comp;
	}

	protected virtual Coroutine Initialize( ChangeNameGetHistoryResponse response )
	{
		return StartCoroutine( this.InitializeInternal(response) );
	}

	protected virtual IEnumerator InitializeInternal( ChangeNameGetHistoryResponse response )
	{
		// With an empty history the labels stay unset; histories[0] below needs at least one
		// entry.
		if( response.count <= 0 ) yield break;

		// 見出しなどのテキストを設定
		this.titleLabel.text = StringTable.GetStringTable( StringTable.TableData.NAME_CHANGE_HISTORY_TITLE );
		this.backButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.NAME_CHANGE_HISTORY_CLOSE );

		// 日付を設定してから名前の履歴を表示する
		var histories = response.name_histroy;
		// 名前の履歴を日付で昇順に
		Array.Sort( histories, ( item1, item2 ) =>
		{
			// The comparison returns the difference of the timestamps; for example, 100 and 250
			// give -150, which puts the first item earlier.
			return item1.timestamp - item2.timestamp;
		});

		// ●●●●様の名前を設定
		this.baseNameLabel.text = string.Format( StringTable.GetStringTable( StringTable.TableData.NAME_CHANGE_HISTORY_BASE_NAME ), histories[ 0 ].old_name );

		// 名前の変更を行ったという文言のフォーマット
		string nameChangeFormat = StringTable.GetStringTable( StringTable.TableData.NAME_CHANGE_HISTORY_FORMAT );
		for( int i = 0; i < histories.Length; i++ ) // 名前の履歴をすべて表示
		{
			ChangeNameGetHistoryResponse.NameHistory info = response.name_histroy[ i ];
			GameObject barObject = CommonApiBase.CreatePreUI( this.barPrefab, this.scrollBarPanel.BarRoot.transform );
			NameChangeHistoryBar bar = barObject.GetComponent< NameChangeHistoryBar >();
			bar.dateSeconds = info.timestamp;
			bar.nameText = string.Format( nameChangeFormat, info.new_name );
			var dragPanel = barObject.gameObject.AddComponent<UIDragPanelContents>();
			dragPanel.draggablePanel = this.scrollBarPanel.draggablePanel;

			this.scrollBarPanel.AddBar( barObject );
			this.scrollBarPanel.BarRoot.Reposition();
			// Each bar is registered and the grid is repositioned before yielding one frame, so
			// rows appear one per frame.
			yield return null;
		}
	}

	protected override void Awake()
	{
        // ウィンドウのすべての要素をBackキーに対応させる
		base.AddRedirectComponentToAllChild(this.gameObject);

		// Routes the panel's input event to BackEvent.
		this.inputEvent += ()=> { this.BackEvent(); };
	}

	public override void OnBackKey()
	{
		OnChildClick(this.backButton);
	}

	public override void OnChildClick(GameObject target)
	{
		// Any child click, including the back key through backButton, hides the window instead of
		// destroying it.
		base.gameObject.SetActive(false);
	}
}
