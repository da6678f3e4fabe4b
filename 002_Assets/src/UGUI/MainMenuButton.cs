/*
 * Drives one main-menu button. At Awake it fills its label from a string table keyed by its menu
 * kind, and each time it is enabled it recomputes whether it can be used. That recompute runs only
 * for Menu-type buttons that have a check delegate assigned, so a delegate assigned after enabling
 * has no effect until CheckEnable is called again. Setting buttonEnable tints the button, and
 * setting buttonSelected shows or hides a separate highlight image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
public class MainMenuButton : ButtonControlBase<MainMenuButton> , ILoadImage
{
	public enum Type
	{
		Menu = 0,
		Category = 1,
	};

	//ボタンの種類 Menu , Catrgory
	[SerializeField]
	private Type _type = Type.Menu;
	public Type type{ 
		get { return _type; }
	}

	//メニュー画面の種類
	[SerializeField]
	private MainMenuExec.UIManagerKind	_menuType;
	public MainMenuExec.UIManagerKind menuType
	{
		get { return _menuType; }
	}

	//使用する画像の名前
	[SerializeField]
	private string						_texName;
	public string imageName
	{
		get { return _texName; }
	}

	[SerializeField]
	private AtlasImage					_atlasImage;
	public AtlasImage atlasImage
	{
		get{ return _atlasImage; }
	}

	/// <summary>
	/// Asked whether the given menu kind is usable right now; while it is null, CheckEnable leaves
	/// buttonEnable unchanged.
	/// </summary>
	public System.Func< MainMenuExec.UIManagerKind, bool> menuEnableCheckFunc{
		get;
		set;
	}

	// ボタンの名前
	[SerializeField]
	private Text						_nameText;
	private Text nameText
	{
		get{ return _nameText; }
	}

	// ボタン選択時の表示画像
	[SerializeField]
	private Image						_selectImage;
	private Image selectImage
	{
		get{ return _selectImage; }
	}

	// ボタンが選択されているかどうか
	private bool _buttonSelected = false;
	// チュートリアル中にメニューを使用可能にするかどうか
	private bool _tutorialMenuEnable = true;
	// ボタンが有効かどうか
	private bool _buttonEnable = true;

	//チュートリアル中にメニューを使用可能にするかどうか
	public bool tutorialMenuEnable
	{
		get{ return _tutorialMenuEnable; }
		set{ _tutorialMenuEnable = value; }
	}

	// ボタンが有効かどうか
	public bool buttonEnable
	{
		get{ return _buttonEnable; }
	    // Repaints on every set, even when the value is unchanged; button.targetGraphic has no
	    // null check here, unlike nameText.
	    set{
	    	_buttonEnable = value;
	    	
	    	// 有効無効描画更新
	    	button.targetGraphic.color = ( value ) ? Color.white : Color.gray;
			
			if( nameText != null )
			{
				nameText.SetAlpha( ( value ) ? 1f : 0.5f );
			}
		}
	}

	// ボタンが選択されているかどうか
	public bool buttonSelected
	{
		get{ return _buttonSelected;}
		set{
			_buttonSelected = value;
			
			// Without an assigned selectImage, only the flag changes.
			if( selectImage != null )
			{
				selectImage.gameObject.SetActive( value );
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();
		
		//	ボタンの名前設定
		if( nameText != null )
		{
			// Kinds not handled by GetButtonName give an empty string, which still goes through
			// GetModifiedMessage.
			nameText.text = UIUtil.GetModifiedMessage( GetButtonName( menuType ) );
		}
	}

	void OnEnable()
	{
		//	有効無効
		CheckEnable();
	}


	/// <summary>
	/// Six kinds map to string table entries; any other kind returns string.Empty.
	/// </summary>
	private string GetButtonName( MainMenuExec.UIManagerKind type )
	{
		switch( type )
		{
			case MainMenuExec.UIManagerKind.SHOP_MAIL_BOX:				return StringTable.GetStringTable( StringTable.TableData.ST_MAIN_MENU_1 );
			case MainMenuExec.UIManagerKind.WEB_SHOP:					return StringTable.GetStringTable( StringTable.TableData.ST_MENU_2 );
			case MainMenuExec.UIManagerKind.ITEM_BAG:					return StringTable.GetStringTable( StringTable.TableData.ST_MENU_3 );

			case MainMenuExec.UIManagerKind.PARTY:						return StringTable.GetStringTable( StringTable.TableData.ST_CATEGORY_1 );
			case MainMenuExec.UIManagerKind.PARTY_ACCEPT:				return StringTable.GetStringTable( StringTable.TableData.ST_CATEGORY_2 );
			case MainMenuExec.UIManagerKind.PARTY_JOIN:					return StringTable.GetStringTable( StringTable.TableData.ST_CATEGORY_3 );
			
			default:													return string.Empty;
		}
	}
	
	//	有効かどうかチェック
	public void CheckEnable()
	{
		// Category buttons are skipped, so they keep whatever buttonEnable was last set to, which
		// is true at start.
		if( type == Type.Menu )
		{
			if( menuEnableCheckFunc != null )
			{
				// With tutorialMenuEnable false the button is disabled, and && short-circuits, so
				// the delegate is not called.
				buttonEnable = tutorialMenuEnable && menuEnableCheckFunc( menuType );
			}
		}
	}
}
}
