/*
 * Shows the confirmation step of pet synthesis and then runs the synthesis. Create instantiates
 * the prefab and calls Init. Awake fills the fixed labels, creates the material uid list and sets
 * up focus, and Init then adds the base pet, cost and material lines. The synthesis button runs a
 * coroutine that calls the mix API with the base pet uid and the collected material uids, re-lists
 * pets to find the updated base pet, and opens the result window. The caller's m_Result fires with
 * OK only when that result window closes; cancel and the back key report Undefined at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ペット合成確認ウィンドウ.
/// </summary>
public class PetSynthesisConfirmWindow : UiPanelControl
{
    //=========================================================================
    // 定数、static、ネストクラスの宣言
    //=========================================================================


    //=========================================================================
    // Inspectorで設定する宣言
    //=========================================================================
    // ラベル (Start で設定するもの)
    // タイトル
    [SerializeField] private UILabel m_TitleLabel;
    // 合成
    [SerializeField] private UILabel m_SynthesisButtonLabel;
    // やめる
    [SerializeField] private UILabel m_CancelButtonLabel;
    // 合成素材として基本情報を使用します。
    [SerializeField] private UILabel m_BaseTextLabel;
    // 合成素材となるモンスターを選んでください。
    [SerializeField] private UILabel m_MaterialPetTextLabel;
    // 費 用
    [SerializeField] private UILabel m_CostTextLabel;
    // 費用の値
    [SerializeField] private UILabel m_CostLabel;
    // 合成を実行しますか？
    [SerializeField] private UILabel m_TextLabel;

    // 合成元ペットのバー
    [SerializeField] private SynthesisPetBar m_BasePetBar;
    // 合成に使用するペットの説明
    [SerializeField] private ItemDescPanel m_MaterialPetDescPanel;


    //=========================================================================
    // メンバ変数の宣言
    //=========================================================================
    // ベース
    private PetData m_BasePetData;
    // 素材
    private List<long> m_MatPetUidList;
    // フォーカコンポーネント
    private UIFocusableComponent m_FocusCom;


    //=========================================================================
    // デリゲートの宣言
    //=========================================================================
    // 結果
    private System.Action<GameConstants.WindowResult> m_Result;


    //=========================================================================
    // public、protected、private の宣言
    //=========================================================================
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public PetSynthesisConfirmWindow() 
       : base()
    {
        
    }

    /// <summary>
    /// ペット合成確認ウィンドウを作成して返す
    /// </summary>
    /// <returns></returns>
    public static PetSynthesisConfirmWindow Create(System.Action<GameConstants.WindowResult> result, PetData data, List<PetData> list, int exp, string cost)
    {
        // Builds the window from the prefab under the 2D UI root and returns it; Init needs the
        // component that the prefab carries.
        var obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/PetWindow/PetSynthesisConfirmWindow");
        var win = obj.GetComponent<PetSynthesisConfirmWindow>();
        // Init adds to m_MatPetUidList, which only Awake creates, so Awake must already have run
        // on the new object when this line executes.
        win.Init(result, data,list, exp, cost);
        return win;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Init(System.Action<GameConstants.WindowResult> result, PetData data, List<PetData> list, int exp, string cost)
    {
        m_Result = result;
        m_BasePetData = data;
        m_BasePetBar.PetData = data;
        // The base bar works out the level that the given experience would reach after synthesis.
        m_BasePetBar.CalculateSynthesisLv(exp);
        m_CostLabel.text = cost;
        foreach(var petData in list)
        {
            // A material whose pet_no is not found in petsData is skipped completely, so it is
            // neither listed nor sent to the server. For example, with three materials and one
            // unknown pet_no, two lines are shown and two uids are sent.
            PetsElement petsElement = GlobalResources.instance.petsData.find(petData.pet_no);

            if(petsElement != null)
            {
                // Lines are appended to the panel's existing text, so a second Init call would
                // repeat every line.
                m_MaterialPetDescPanel.DescText += petsElement.pet_name + " Lv" + petData.st_lv + "\n";
                m_MatPetUidList.Add(petData.pet_uid);
            }
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        
        // 初期化
        m_MatPetUidList = new List<long>();

        // These labels use no Init data, so they are filled here from the string table.
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_SYNTHESIS_TITLE);
        m_SynthesisButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_SYNTHESIS_BUTTON);
        m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_QUIT);
        m_BaseTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_SYNTHESIS_BASE);
        m_MaterialPetTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_SYNTHESIS_MATERIAL);
        m_CostTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_SYNTHESIS_COST);
        m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_SYNTHESIS_CONFIRMATION_TEXT);

        // Focus is built during Awake, so the description panel gives its focus objects before
        // Init has written the material text.
        SetFocus();
    }

    /// <summary>
    /// 子要素クリック時のデリゲートメソッド
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        // Each click runs as a coroutine so the window can wait on server calls across frames.
        StartCoroutine(OnClickTask(component));
    }

    IEnumerator OnClickTask(GameObject component)
    {
        switch (component.name)
        {
            case "SynthesisButton":
            {
                // お待ち下さい。
                CommonUtilBase.CreateConnectDialog();
                // Int32.MaxValue is a marker meaning no reply arrived; if the callback never sets
                // apiRes, the generic mix error branch runs.
                ServerApiResult apiRes = (ServerApiResult)Int32.MaxValue;
                bool isGreatSuccess = false;

                yield return CommonApi.PetMixStart(
                    (ServerApiResult arg1, bool critical_suc) =>
                    {
                        apiRes = arg1;
                        isGreatSuccess = critical_suc;
                    },
                    m_BasePetData.pet_uid,
                    m_MatPetUidList.ToArray()
                );

                if (apiRes == ServerApiResult.PET_MIX_SUCCEEDED)
                {
                    // If the new listing has no entry with the base pet's uid, the result window
                    // is given the old base data as the after-state.
                    PetData after_pet = m_BasePetData;

                    yield return CommonApi.PetListingStart(
                        (PetData[] arg1) =>
                        {
                            foreach (PetData e in arg1)
                            {
                                if (m_BasePetData.pet_uid == e.pet_uid)
                                {
                                    after_pet = e;
                                    break;
                                }
                            }
                        }
                    );

                    // お待ち下さい。
                    CommonUtilBase.DeleteConnectDialog();

                    // The result window's callback, not this coroutine, reports OK to the caller
                    // and destroys this window. That is why this window is only hidden below and
                    // not destroyed here.
                    PetSynthesisResultWindow.Create(
                            (GameConstants.WindowResult res) =>
                            {
                                m_Result(GameConstants.WindowResult.OK);
                                UnityEngine.Object.Destroy(this.gameObject);
                            },
                            m_BasePetData,
                            after_pet,
                            isGreatSuccess);

                    // 大成功あったら大成功の演出を出す
                    if (isGreatSuccess)
                    {
                        // A critical success plays the excellent effect, and any other success
                        // plays the normal one.
                        EffectManager.inst.StartExcellentSuccessEffect();
                    }
                    else
                    {
                        EffectManager.inst.StartSuccessEffect();
                    }

                    UISoundManager.PlaySound(UISoundManager.SoundType.BuildUp);

                    //成功したら非表示にして後は閉じるだけの作業とする
                    this.gameObject.SetActive(false);

                }
                else if (apiRes == ServerApiResult.PET_MIX_LONG_TIME)
                {
                    // A long-running mix shows an info dialog only; m_Result is not called and the
                    // window stays open, so the player can retry or cancel.
                    OkWindowExec.Create(
                        (bool res) =>
                        {
                        },
                        StringTable.GetStringTable(StringTable.TableData.COMMON_TEXT_INFO),
                        StringTable.GetStringTable(StringTable.TableData.PET_SYNTHESIS_LONGTIME));
                }
                else
                {
                    // Any other result, including no reply at all, shows the mix error dialog and
                    // leaves the window open.
                    OkWindowExec.Create(
                        (bool res) =>
                        {
                        },
                        StringTable.GetStringTable(StringTable.TableData.COMMON_TEXT_INFO),
                        StringTable.GetStringTable(StringTable.TableData.PET_SYNTHESIS_MIX_ERROR));
                }
                // お待ち下さい。
                CommonUtilBase.DeleteConnectDialog();

                // The coroutine ends here on every synthesis branch, after the wait dialog has
                // been removed.
                yield break;
            }
            case "CancelButton":
            {
                // Cancel reports Undefined to the caller and then destroys the window, so m_Result
                // must be set by Init before the player can click.
                m_Result(GameConstants.WindowResult.Undefined);
                UnityEngine.Object.Destroy(this.gameObject);

                break;
            }
            default:
            {
                yield break;
            }
        }
    }

    /// <summary>
    /// バックキーボタンが押された時の処理
    /// </summary>
    public override void OnBackKey()
    {
        // While an overlay panel exists, such as the info dialogs above, the back key is ignored
        // so it does not close this window underneath the overlay.
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }

        m_Result(GameConstants.WindowResult.Undefined);
        UnityEngine.Object.Destroy(this.gameObject);
    }

    /// <summary>
    /// フォーカスを設定する
    /// </summary>
    private void SetFocus()
    {
        // The focus order is the description items first, then the synthesis button, then the
        // cancel button.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
            GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.Default,
            gameObject);

        // The cancel key only moves focus to the cancel button and does not close the window; the
        // player must still confirm.
        m_FocusCom.onCancelKeyAction = () => { m_FocusCom.SelectObject(m_CancelButtonLabel.transform.parent.gameObject, false); };
    }

    /// <summary>
    /// フォーカス項目のリスト取得
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> focusObjList = new List<GameObject>();

        // 説明文
        {
            // The panel's own focusable objects come first, so keyboard or pad navigation starts
            // in the description.
            focusObjList.AddRange(m_MaterialPetDescPanel.GetFocusObjList());
        }

        focusObjList.Add(m_SynthesisButtonLabel.transform.parent.gameObject);
        focusObjList.Add(m_CancelButtonLabel.transform.parent.gameObject);

        return focusObjList;
    }
}
