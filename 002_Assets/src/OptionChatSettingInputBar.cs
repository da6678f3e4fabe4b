/*
 * Shows one editable row of fixed chat text with a numbered label, an optional stamp image and a
 * frame that changes look when selected. SetInfo fills the row from a FixedMessagePair, and
 * OnSubmit takes the user's edits. Both run the text through the word filter and the
 * invalid-character replacement, then cut it to maxString characters before storing it in
 * templateString. Setting stampElement starts an asynchronous sprite load that OnStampImageLoaded
 * completes. Data reads the current text and stamp id back out.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

using UGUI;

/// <summary>
/// 戦闘前オートチャット設定窓の入力文言情報クラス
/// </summary>
public class OptionChatSettingInputBar : MonoBehaviour
{
    #region Variable.
    /// <summary>
    /// Character cap for the text. Awake copies it into templateLabel.maxLineCount, and the length
    /// checks compare against that value. For example, with 20, a filtered 25-character string is
    /// cut to its first 20 characters.
    /// </summary>
    [SerializeField]
    private int maxString;
    [SerializeField]
    private UILabel countLabel;
    [SerializeField]
    private UILabel templateLabel;
    [SerializeField]
    private UISprite backSprite;
    [SerializeField]
    private UIInput input;
    [SerializeField]
    private UITexture stampTexture;
	[SerializeField]
    private GameObject _stampButton;

    //枠幅変更色
    private readonly string OriginalSpriteName = "windowFrameBlack";
    private readonly Color OriginalColor = new Color32( 255, 255, 255, 255 );
    private readonly string SelectSpriteName = "windowFrameWhite";
    private readonly Color SelectColor = new Color32( 84, 255, 0, 80 );

    private StampElement _stampElement;
    #endregion
	
	#region Accessor.
	public GameObject stampButton { get { return this._stampButton; } }
	
    public string CountLabel
    {
        get { return countLabel.text; }
        set { countLabel.text = value; }
    }
    public string Label
    {
        get { return templateLabel.text; }
        set { templateLabel.text = value; }
    }
    public string templateString { get; set; }

    public StampElement stampElement {
    	get { return this._stampElement; }
    	set {
	    	// Assigning the same element does nothing, so no second load request is made. On a
	    	// change, the old image is hidden and its pending request is cancelled, so a late
	    	// callback cannot show the old stamp. Only then is the new image requested.
	    	if( this._stampElement != value ) {
	    		if( stampTexture ) {
		            stampTexture.gameObject.SetActive( false );
		            stampTexture.mainTexture = null;
		        }
		        if( _stampElement != null ) {
		            UGUI.SpriteAtlasManager.instance.CancelRequestSprite( this.OnStampImageLoaded, UGUI.SpriteAtlasManager.AtlasType.Stamp, _stampElement.imageName );
		        }
		        _stampElement = value;
	            if( _stampElement != null ) {
	                UGUI.SpriteAtlasManager.instance.RequestSprite( this.OnStampImageLoaded, UGUI.SpriteAtlasManager.AtlasType.Stamp, _stampElement.imageName );
	            }
	    	}
    	}
    }

    public FixedMessagePair Data {
    	// A row without a stamp reports stamp id 0.
    	get { return new FixedMessagePair( this.templateString, ( this.stampElement != null ) ? this.stampElement.id : 0 ); }
    }
    #endregion

    #region Function.
    #region Monobehaviour func.
    /// <summary>
    /// Monobehaviour : Awake Event
    /// </summary>
    private void Awake()
    {
        // The length checks read maxLineCount, so this must run before SetInfo or OnSubmit for the
        // cap to match maxString.
        this.templateLabel.maxLineCount = this.maxString;
        this.templateString = string.Empty;
    }
    #endregion
    #endregion


    #region MyFunction
	public void SetInfo( int index, FixedMessagePair data ) {
		this.countLabel.text = index.ToString();
		this.SetFixedString( data.message );
		// Assigning through the property cancels any previous image request and starts the load
		// for the found stamp.
		this.stampElement = GlobalResources.instance.stampData.Find( data.stampId );
	}
	
	private void SetFixedString( string fixedString ) {
		// Filtering runs before the length check, so the cap applies to the replaced text, not the
		// raw input.
		fixedString = CommonUtilBase.ReplaceInvalidChars( GlobalResources.instance.wordNGChatData.changeString( fixedString ) );
        if( this.templateLabel.maxLineCount < fixedString.Length ) {
            fixedString = fixedString.Substring( 0, this.maxString );
        }
        this.templateString = fixedString;
        this.templateLabel.text = fixedString;
        // Both defaultText and text are set so the input field shows the stored string.
        this.input.defaultText = fixedString;
        this.input.text = fixedString;
	}
	
    /// <summary>
    /// 色替え処理、一緒に枠の処理もする.
    /// </summary>
    /// <param name="isSelect"></param>
    public void ChangeColor( bool isSelect )
    {
        if( isSelect ) {
            this.backSprite.spriteName = this.SelectSpriteName;
            this.backSprite.color = this.SelectColor;
        }
        else {
            this.backSprite.spriteName = this.OriginalSpriteName;
            this.backSprite.color = this.OriginalColor;
        }
    }
	
    /// <summary>
    /// このInput(UIInput)の編集が終わった時に呼ばれます。
    /// </summary>
    void OnSubmit()
    {
        // Text longer than the input's maxChars is not stored, and templateString keeps its
        // previous value.
        if( this.input.text.Length <= this.input.maxChars ) {
			string setText = CommonUtilBase.ReplaceInvalidChars( GlobalResources.instance.wordNGChatData.changeString( this.input.text ) );
			if( this.templateLabel.maxLineCount < setText.Length ) {
				setText = setText.Substring( 0, this.maxString );
			}
			this.templateString = setText;
			this.templateLabel.text = setText;
			this.input.defaultText = setText;
        	this.input.text = setText;
        }
    }

    /// <summary>
    /// PreProcessが呼ばれた時に行われる処理
    /// </summary>
    void PreProcess()
    {
        // Resets the input to the last stored text, dropping any edit that was not submitted.
        this.input.defaultText = this.templateString;
        this.input.text = this.templateString;
    }

    private void OnStampImageLoaded( Sprite sprite ) {
        // A destroyed component compares false in Unity, so a load that finishes after
        // destruction, or a missing sprite, changes nothing.
        if( this && sprite ) {
            this.stampTexture.mainTexture = sprite.texture;
            this.stampTexture.uvRect = sprite.GetNGUITextureUVRect();
            this.stampTexture.gameObject.SetActive( true );
        }
    }

    void OnDestroy() {
        // Going through the setter cancels any image request still pending for this row.
        this.stampElement = null;
    }
    #endregion
}
