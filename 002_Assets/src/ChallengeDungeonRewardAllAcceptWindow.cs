/*
 * Shows the outcome of claiming all challenge rewards at once: the caller's text, a success or
 * failure message, and an extra note when a pet was obtained. Create instantiates the prefab and
 * Init fills it in. Closing with OK or the back key reports BuyOk on success or Disp on failure,
 * then destroys the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeDungeonRewardAllAcceptWindow : UiPanelControl
{
    #region 変数
	[SerializeField]
	private UILabel	m_TitleLabel = null;
	[SerializeField]
	private UILabel	m_TextLabel = null;
	[SerializeField]
	private UILabel	m_AcceptTextLabel = null;
	[SerializeField]
	private UILabel	m_OKButtonLabel = null;

    private bool m_IsSuccess = false;
    private System.Action<GameConstants.WindowResult> m_Result;

    #endregion

    public static ChallengeDungeonRewardAllAcceptWindow Create(System.Action<GameConstants.WindowResult>in_result, string text, bool success,bool pet_get)
    {
        ChallengeDungeonRewardAllAcceptWindow window = CommonApiBase.CreateUi("UI Root (2D)", "ui/ChallengeDungeon/ChallengeDungeonRewardAllAcceptWindow").GetComponent<ChallengeDungeonRewardAllAcceptWindow>();
		window.Init(in_result, text, success,pet_get);

		return window;
    }

    /// <summary>
    /// Runs after Awake, so the message it writes replaces the default text that Awake puts in
    /// m_TextLabel. The pet note is appended only on success.
    /// </summary>
    private void Init(System.Action<GameConstants.WindowResult> in_result,  string text, bool success, bool pet_get)
	{
        m_Result = in_result;
        m_IsSuccess = success;
        m_AcceptTextLabel.text = text;

        if(m_IsSuccess)
        {
		    m_TextLabel.text = StringTable.GetStringTable( StringTable.TableData.WINDOW_CHALLENGE_REWARD_ALL_ACCEPT_TEXT_02 );
            if(pet_get)
            {
                m_TextLabel.text += "\n" + StringTable.GetStringTable( StringTable.TableData.WINDOW_CHALLENGE_REWARD_ALL_ACCEPT_TEXT_04 );
            }
        }
        else
        {
		    m_TextLabel.text = StringTable.GetStringTable( StringTable.TableData.WINDOW_CHALLENGE_REWARD_ALL_ACCEPT_TEXT_05 );
        }
	}
    protected override void Awake()
	{
		base.Awake();

		/* テキストの文字をセット */
		m_TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.WINDOW_CHALLENGE_REWARD_ALL_ACCEPT_TITLE );
		m_TextLabel.text = StringTable.GetStringTable( StringTable.TableData.WINDOW_CHALLENGE_REWARD_ALL_ACCEPT_TEXT_02 );
		m_OKButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.OTHER_OK );

		/* カーソル位置の処理 */
		SetFocus();
	}

	override public void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		// OKを押したら
		case "OkButton":
            // The result mirrors the success flag given to Create; the back key reports the same
            // value.
            if(m_IsSuccess)
            {
			    m_Result.Invoke(GameConstants.WindowResult.BuyOk);
            }
            else
            {
			    m_Result.Invoke(GameConstants.WindowResult.Disp);
            }
			Destroy(this.gameObject);
			break;

		default:
			break;
		}
	}

	override public void OnBackKey()
	{
        // Back is ignored while an overlay panel exists; otherwise it reports the same result as
        // the OK button.
        if (OverlayUiPanelControl.isExist)
		{
			return;
		}

		m_Result.Invoke(m_IsSuccess ? GameConstants.WindowResult.BuyOk : GameConstants.WindowResult.Disp);
        Destroy(this.gameObject);
    }

    
	private void SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
	}

	private List<GameObject> GetFocusObjList()
	{
		// Focus covers only the bar window and the OK button, which is found as the parent of its
		// label.
		List<GameObject> focusObjList = new List<GameObject>();
		focusObjList.Add(this.transform.Find("Disp/BarWindow").gameObject);
		focusObjList.Add(m_OKButtonLabel.transform.parent.gameObject);
		return focusObjList;
    }
}
