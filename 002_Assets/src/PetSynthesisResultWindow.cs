/*
 * Shows the outcome of a pet synthesis. Create instantiates the window prefab under the 2D UI root
 * and passes in the pets before and after synthesis. The success flag picks the title, and the
 * window has a single OK button. A coroutine fills the base bar first and the result bar second,
 * so the result bar can compare against the base pet. Either the OK button or the back key sends
 * YES to the caller's callback and destroys the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PetSynthesisResultWindow : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_OkButtonLabel;
    [SerializeField]
    private ResultPetBar m_BasePetBar;
    [SerializeField]
    private ResultPetBar m_ResultPetBar;
    [SerializeField]
    private UISprite m_LvUpIcon;

    /// <summary>
    /// Invoked with YES on close without a null check, so Create needs a non-null delegate.
    /// </summary>
    private System.Action<GameConstants.WindowResult> m_Result;
    private UIFocusableComponent m_FocusCom = null;

    public static PetSynthesisResultWindow Create(System.Action<GameConstants.WindowResult> result, PetData base_data, PetData after_data, bool is_gSuccess)
    {
        PetSynthesisResultWindow ret = CommonApi.CreateUi("UI Root (2D)", "ui/PetWindow/PetSynthesisResultWindow").GetComponent<PetSynthesisResultWindow>();
        ret.Init(result, base_data, after_data, is_gSuccess);
        return ret;
    }

    void Init(System.Action<GameConstants.WindowResult> result, PetData base_data, PetData after_data, bool is_gSuccess)
    {
        m_Result = result;
        // The coroutine runs on this component, so it stops if the window is destroyed before the
        // bars finish loading. The title, button text and focus below are set at once without
        // waiting for it.
        StartCoroutine(Init(base_data, after_data));

        if(is_gSuccess)
        {
            m_TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)4066);
        }
        else
        {
            m_TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)4065);
        }
        m_OkButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)11);
        SetFocus();
    }

    IEnumerator Init(PetData base_data, PetData after_data)
    {
        // Yielding the nested IEnumerator makes the result bar wait until the base bar's server
        // request has finished.
        yield return m_BasePetBar.SetBasePetData(base_data);
        yield return m_ResultPetBar.SetResultPetData(after_data, base_data);
    }

    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
        case "OkButton":
            // Only the object named OkButton reacts; clicks on other children fall through the
            // switch.
            m_Result(GameConstants.WindowResult.YES);
            Destroy(gameObject);
            break;
        }
    }

    public override void OnBackKey()
    {
        //他のパネルが出ているときには無反応
        if(OverlayUiPanelControl.isExist)
        {
            return;
        }
        m_Result(GameConstants.WindowResult.YES);
        Destroy(gameObject);

    }

    /// <summary>
    /// フォーカスをセットする
    /// </summary>
    void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
    }

    /// <summary>
    /// フォーカス対象リストを取得する
    /// </summary>
    /// <returns></returns>
    System.Collections.Generic.List<GameObject> GetFocusObjList()
    {
        System.Collections.Generic.List<GameObject> component_list = new System.Collections.Generic.List<GameObject>();

        // The only focus target is the OK label's parent object rather than the label itself.
        component_list.Add(m_OkButtonLabel.transform.parent.gameObject);
        return component_list;
    }

}
