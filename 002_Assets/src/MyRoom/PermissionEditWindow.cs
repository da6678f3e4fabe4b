/*
 * Drives a two-column editor in which characters move between a candidate list on the left and an
 * approved list on the right. The caller creates the window with Create, then supplies a
 * permission manager, an approved-list source, the maximum count and the back action.
 * SetApprovedListAcquisition starts loading and fills both lists when the load finishes. Bar
 * clicks go through a ListSelecter, and each accepted move rewrites both lists and pushes the
 * resulting character numbers into the permission manager. The decision button submits through the
 * permission manager, shows the outcome, then presses the back button, which runs the caller's
 * action and destroys the window.
 */
using System;
using System.Collections.Generic;

 using UnityEngine;

namespace MyRoom
{
  public class PermissionEditWindow : UiPanelControl
  {
    // パーミッションダイアログリソースパス
    private const string kPermissionDialogResourcePath = "ui/MyRoom/PermissionDialog1";


    [SerializeField] private UILabel m_left_title_label;
    [SerializeField] private UILabel m_sort_label;
    [SerializeField] private PullDownListButton m_sort_button;
    [SerializeField] private FilterSortBarList m_candidate_list;
    [SerializeField] private BarPageControl m_left_page_control;
    [SerializeField] private UITextButton m_decision_button;
    [SerializeField] private UITextButton  m_back_button;
    [SerializeField] private UILabel m_right_title_label;
    [SerializeField] private UILabel m_message_label;
    [SerializeField] private UILabel m_max_count_label;
    [SerializeField] private BarListManager m_approved_list;
    [SerializeField] private BarPageControl m_right_page_control;


    // UIフォーカス
    private UIFocusableComponent m_focus;

    // キャラクターリストの取得
    private IApprovedListAcquisition m_approved_list_acquisition;

    // 権限マネージャー
    private IPermissionManager m_permission_manager;

    // キャラクター選択者
    private ListSelecter<PermissionBar.BarMetaData> m_character_selecter;



    /***** パーミッション編集WIN生成 *****/
    public static PermissionEditWindow Create()
    {
      // Loads the prefab under the UI root and returns its PermissionEditWindow component; nothing
      // is configured yet, so the caller still has to call the Set methods.
      var permission_edit_window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/MyRoom/PermissionEditWindow").GetComponent<PermissionEditWindow>();

      return permission_edit_window;
    }


    /***** 起動 *****/
    protected override void Awake()
    {
      base.Awake();

      // ボタンにアクションコマンドをつける
      m_decision_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickDecisionButton;
      // The back button's command gets no action here; SetBackButtonCommand supplies it later, so
      // that setter has to be called before the back button or the back key is used.
      m_back_button.gameObject.AddComponent<ActionCommandComponent>();
      m_decision_button.SetPanelControl(this);
      m_back_button.SetPanelControl(this);

      // ラベルにstring exelの文字を入れる
      m_left_title_label.text = StringTable.GetStringTable(StringTable.TableData.MYROOM_PERMISSION_DIALOG_0);
      m_sort_label.text = StringTable.GetStringTable(StringTable.TableData.MYROOM_PERMISSION_DIALOG_1);
      m_decision_button.label_text = StringTable.GetStringTable(StringTable.TableData.MYROOM_PERMISSION_DIALOG_26);
      m_back_button.label_text = StringTable.GetStringTable(StringTable.TableData.COMMON_1);
      m_right_title_label.text = StringTable.GetStringTable(StringTable.TableData.MYROOM_PERMISSION_DIALOG_3);
      m_message_label.text = StringTable.GetStringTable(StringTable.TableData.MYROOM_PERMISSION_DIALOG_4);
      m_max_count_label.text = string.Empty; // 制限人数はデータ取得後

      // フォーカスイベント更新
      m_candidate_list.list_chagne_event = UpdateFocus;
      // Whenever either list's contents change, the focus set is rebuilt so the cursor covers the
      // bars currently shown.
      m_approved_list.list_chagne_event = UpdateFocus;

      // すべてのボタンにイベントを設定
      m_candidate_list.SetBarClickAction(ClickCandidateListBar);
      // Clicking a left bar tries to add that character to the approved side, and clicking a right
      // bar tries to remove it.
      m_approved_list.SetBarClickAction(ClickApprovedListBar);

      // キャラクター選択者生成
      m_character_selecter = new ListSelecter<PermissionBar.BarMetaData>();
    }


    /***** 権限マネージャー設定 *****/
    public void SetPermissionManager(IPermissionManager permission_manager)
    {
      // Has to be set before any bar or the decision button is clicked, because those handlers
      // call into it without a null check.
      this.m_permission_manager = permission_manager;
    }


    /***** 承認取得の設定 *****/
    public void SetApprovedListAcquisition(IApprovedListAcquisition approved_list_acquisition)
    {
      // Stores the source and starts its update at once; the callback below may run after the
      // window has been destroyed.
      this.m_approved_list_acquisition = approved_list_acquisition;

      // イベントに渡すゲームオブジェクト
      var game_object = this.gameObject;

      // 承認リスト取得
      m_approved_list_acquisition.UpdateStart(() =>
      {
        /*
         * 一時停止対策
         *
         * 承認リスト取得したけど、ゲームオブジェクトがもうnull
         * 一時停止したからだと判断
         * ただ帰るだけ
         */
        if (game_object == null)
        {
          // Unity's overloaded == reports a destroyed object as null, so a window closed before
          // the load finishes ignores the result.
          return;
        }

        // 候補者、承認されたキャラクターのデータを入れる
        this.m_candidate_list.meta_datas = m_approved_list_acquisition.candidates;
        // Both lists and the selector are seeded from the same candidate and approved arrays, so
        // later add and remove calls start from the loaded state.
        this.m_approved_list.meta_datas = m_approved_list_acquisition.approved_characters;

        // キャラクター選定者の設定
        this.m_character_selecter.SetListSelect(m_approved_list_acquisition.candidates, m_approved_list_acquisition.approved_characters);

        // フォーカスイベント更新
        UpdateFocus();
      });
    }


    /***** 承認の最大数の設定 *****/
    public void SetMaxCount(int max_count)
    {
      // Fills the table string's placeholder with max_count, so 10 shows as that text with 10 in
      // it, and gives the selector the same number as max_select_amount.
      this.m_max_count_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.MYROOM_PERMISSION_DIALOG_33), max_count);
      m_character_selecter.max_select_amount = max_count;
    }


    /***** 戻るボタンのコマンドの設定 *****/
    public void SetBackButtonCommand(Action dst)
    {
      // Replaces the back button's action: the caller's action runs first, then the window's
      // GameObject is destroyed, which Unity carries out at the end of the frame.
      this.m_back_button.GetComponent<ActionCommandComponent>().action = () =>
      {
        // DST
        dst();

        // 自分自身を破棄
        UnityEngine.Object.Destroy(this.gameObject);
      };
    }


    /***** 開始1フレーム目 *****/
    void Start()
    {
      // 並び替え初期化
      var sort_info = new FilterSortBarList.SortInfo[]
      {
        new FilterSortBarList.SortInfo(StringTable.GetStringTable(StringTable.TableData.COMMON_421), PermissionBar.NameAZSort),
        new FilterSortBarList.SortInfo(StringTable.GetStringTable(StringTable.TableData.COMMON_2485), PermissionBar.LevelAscendingSort),
        new FilterSortBarList.SortInfo(StringTable.GetStringTable(StringTable.TableData.COMMON_2486), PermissionBar.LevelDescendingSort),
        new FilterSortBarList.SortInfo(StringTable.GetStringTable(StringTable.TableData.COMMON_422), PermissionBar.JobSort)
      };
      // Sort options are registered in this order: name, level ascending, level descending, job.
      m_candidate_list.SortInit(sort_info);

      // フォーカスの設定
      UpdateFocus();
    }


    /***** フォーカスの更新 *****/
    private void UpdateFocus()
    {
      // The previous focus component is destroyed before a new one is made, so focus objects do
      // not pile up over repeated list changes.
      if (m_focus != null)
      {
        UnityEngine.Object.Destroy(m_focus.gameObject);
      }
      m_focus = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjects(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
    }


    /***** フォーカスオブジェクトの取得 *****/
    virtual protected GameObject[] GetFocusObjects()
    {
      // Focus targets are collected left column first (sort button, candidate bars, left paging),
      // then the decision button, then the right column (approved bars, right paging) and the back
      // button last.
      var list = new List<GameObject>(m_sort_button.GetFocusObjList().ToArray());
      list.AddRange(m_candidate_list.GetFocusObjects());
      list.AddRange(m_left_page_control.GetFocusObjList().ToArray());
      list.Add(m_decision_button.gameObject);
      list.AddRange(m_approved_list.GetFocusObjects());
      list.AddRange(m_right_page_control.GetFocusObjList().ToArray());
      list.Add(m_back_button.gameObject);

      return list.ToArray();
    }


    /***** UIの子が押されたイベント *****/
    public override void OnChildClick(GameObject component)
    {
      // ボタンアクションコマンド取得して実行
      ButtonCommandComponent action = component.GetComponent<ButtonCommandComponent>();
      // Only children carrying a ButtonCommandComponent react; other clicks are ignored.
      if (action != null)
      {
        action.Execute();
      }
    }


    /***** バックキーのイベント *****/
    public override void OnBackKey()
    {
      // The back key behaves like pressing the back button, including running the caller's action
      // and destroying the window.
      this.OnChildClick(this.m_back_button.gameObject);
    }


    /***** 候補者のバーが押されたイベント *****/
    private void ClickCandidateListBar(BarBase bar)
    {
      // The bar's metadata has to be a PermissionBar.BarMetaData; any other type throws
      // InvalidCastException.
      var meta_data = (PermissionBar.BarMetaData)bar.MetaData;

      m_character_selecter.AddSelect(meta_data, (result, list_datas, select_datas) =>
      {
        // On success the selector hands back the new candidate and approved arrays; both lists are
        // redrawn and the manager's two character-number arrays are replaced wholesale.
        if (result)
        {
          m_candidate_list.meta_datas = list_datas;
          m_approved_list.meta_datas = select_datas;

          m_permission_manager.not_approved_characters = ConvertMetaDatas(list_datas);
          m_permission_manager.approved_characters = ConvertMetaDatas(select_datas);
        }
        else
        {
          // When the selector refuses the addition, a one-button dialog with an empty headline
          // shows the table message, and closing it does nothing else.
          OKWindowWithMultiMessage.Create(()=>{}, string.Empty, StringTable.GetStringTable(StringTable.TableData.MYROOM_PERMISSION_DIALOG_34));
        }
      });
    }


    /***** 承認されたキャラクターのバーが押されたイベント *****/
    private void ClickApprovedListBar(BarBase bar)
    {
      var meta_data = (PermissionBar.BarMetaData)bar.MetaData;

      m_character_selecter.RemoveSelect(meta_data, (result, list_datas, select_datas) =>
      {
        // A refused removal leaves both lists and the manager unchanged and shows no message.
        if (result)
        {
          m_candidate_list.meta_datas = list_datas;
          m_approved_list.meta_datas = select_datas;

          m_permission_manager.not_approved_characters = ConvertMetaDatas(list_datas);
          m_permission_manager.approved_characters = ConvertMetaDatas(select_datas);
        }
      });
    }


    /***** 決定ボタンが押されたイベント *****/
    private void ClickDecisionButton()
    {
      // 一時停止対策
      var game_object = this.gameObject;

      // UI操作封印
      this.enabled = false;

      // 権限設定開始
      m_permission_manager.PermissionSettingStart(result =>
      {
        // The headline is fixed; the body keeps its default message unless the result is
        // PERMISSION_LIMIT_OVER, so every other result shows the default text.
        var headline_message = StringTable.GetStringTable(StringTable.TableData.MYROOM_PERMISSION_DIALOG_27);
        var main_message = StringTable.GetStringTable(StringTable.TableData.MYROOM_PERMISSION_DIALOG_29);

        // 制限人数オーバー
        if (result == ServerApiResult.PERMISSION_LIMIT_OVER)
        {
          main_message = StringTable.GetStringTable(StringTable.TableData.MYROOM_PERMISSION_DIALOG_28);
        }

        // OKWin生成
        OKWindowWithMultiMessage.Create(() =>
        {
          // 一時停止対策: 既に破棄されていたら何もしない
          if (game_object == null)
          {
            // If the window still exists, the code after this re-enables it, since it was disabled
            // before submitting, and then presses the back button so the caller's action runs and
            // the window closes.
            return;
          }

          // UI操作許可
          this.enabled = true;

          // 戻るボタンを押す
          this.OnChildClick(this.m_back_button.gameObject);
        },
        headline_message,
        main_message);
      });
    }


    /***** メタデータ配列からキャラクター番号配列に変換 *****/
    private int[] ConvertMetaDatas(PermissionBar.BarMetaData[] meta_datas)
    {
      // Maps each bar to its friend_info.inCharaNo in order, so bars numbered 5 and 9 give [5, 9];
      // an empty array gives an empty result and a null array throws.
      var length = meta_datas.Length;
      var convert_meta_datas = new int[length];

      for (var i = 0; i < length; ++i)
      {
        convert_meta_datas[i] = meta_datas[i].friend_info.inCharaNo;
      }

      return convert_meta_datas;
    }
  }
} // MyRoom
