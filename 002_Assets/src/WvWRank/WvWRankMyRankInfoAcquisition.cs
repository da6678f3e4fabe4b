/*
 * Supplies the data side of the WvW rank-up window and a separate return-to-lobby dialog.
 * UIClient.Start wires things together: an OperationFactory fills an Operations object, a
 * UIFactory carries it plus the finish callback, and the director builds the window. Each
 * acquisition class starts a server call and stores the parsed response before invoking the
 * caller's callback. The rank-info and register calls also increment ConnectCounter before sending
 * and decrement it in the response callback, while the crystal call is delegated unchanged. Rank
 * list and rank info both come from WvWGetRankInfo. WvWReturnLobbyWindow stands alone: it loads
 * the player's money, finds the travel cost to the team lobby, and on Yes optionally counts down
 * before asking the server to move the player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WvWRank
{
    // 自分のランク情報
    public class MyRankInfo
    {
        // ランクID
        public int rank_id;
        // プレイヤー撃破数
        public int defeat_player_count;
        // オベリスク破壊数
        public int destroy_obelisk_count;
        // Core破壊数
        public int destroy_core_count;
        // 滞在時間
        public TimeSpan stay_time;

        public MyRankInfo()
        {
            
        }
    }

    //
    // ユーザ操作
    //
    public class UIClient
    {
        public UIClient()
        {
            
        }

        /// <summary>
        /// dst is invoked when the rank window's close button is pressed, after the window is asked
        /// to destroy itself.
        /// </summary>
        public void Start(Action dst)
        {
            // オペレーション生成
            var operations = new Operations();
            operations.CreateOperations(new OperationFactory());

            // UIの生成
            var factory = new UIFactory(dst);
            factory.operations = operations;

            // 入口ウィンドウは通信中のダイアログの表示は行わないので独自にカウントをリセットする
            ConnectCounter.GetInstance().ResetCount();

            // Creating the window immediately starts the rank-list and crystal fetches through the
            // builder.
            factory.CreateRankGetWindow();
        }
    }

    // UI生成クラス
    public class UIFactory
    {
        //オペレーション保持
        private Operations m_operations;
        //終了通知
        private Action m_finished;


        public UIFactory(Action finished)
        {
            m_finished = finished;
        }

        //
        // プロパティ
        //
        public Operations operations
        {
            get
            {
                return m_operations;
            }
            set
            {
                m_operations = value;
            }
        }

        public Action finished
        {
            get
            {
                return m_finished;
            }
            set
            {
                m_finished = value;
            }
        }

        //
        // UI作成メソッド
        //

        // 会場入口ウィンドウ作成
        public RankGetWindow CreateRankGetWindow()
        {
            // UIの生成
            RankGetWindowDirector director = new RankGetWindowDirector();
            // A new builder bound to this factory is made per call, so each window reads the
            // factory's current operations and finished callback.
            return director.Create(new RankGetWindowBuilder(this));
        }
    }

    // クリスタル入手オペレーション
    public class CrystalAcquisition : ICrystalAcquisition
    {
        /// <summary>
        /// Crystals are the money amount reported by MyRoom's possession-money acquisition, and
        /// both the value and the update are delegated to it.
        /// </summary>
        private MyRoom.IPossessionMoneyAcquisition m_money_acquisition = new MyRoom.PossessionMoneyAcquisition();

        public CrystalAcquisition()
        {
            
        }

        public int crystal
        {
            get
            {
                return m_money_acquisition.possession_money;
            }
        }

        public Coroutine UpdateStart(Action dst)
        {
            return m_money_acquisition.UpdateStart(dst);
        }
    }

    // 自分のランク情報入手オペレーション
    public class MyRankInfoAcquisition : IMyRankInfoAcquisition
    {
        /// <summary>
        /// Starts as an empty MyRankInfo with zero counts and a zero TimeSpan, so readers see zeros
        /// before the first response.
        /// </summary>
        private MyRankInfo m_my_rank_info = new MyRankInfo();

        public MyRankInfoAcquisition()
        {
            
        }

        public MyRankInfo my_rank_info
        {
            get
            {
                return m_my_rank_info;
            }
        }

        public Coroutine UpdateStart(Action dst)
        {
            // 接続カウンタに加算
            ConnectCounter.GetInstance().PlusCount();

            // Each response builds a new MyRankInfo rather than changing the old one, so a
            // reference taken earlier keeps the previous values.
            return CommonApi.WvWGetRankInfo((response) =>
            {
                // 接続カウンタを減らす
                ConnectCounter.GetInstance().MinusCount();
                
                // 現在のランク、各種ステータスをセット

                m_my_rank_info = new MyRankInfo();
                m_my_rank_info.rank_id = response.RankId;
                m_my_rank_info.defeat_player_count = response.DefeatPlayerCount;
                m_my_rank_info.destroy_obelisk_count = response.DestroyObeliskCount;
                m_my_rank_info.destroy_core_count = response.DestroyCoreCount;
                // PlayRankTime is split as seconds: 3725 gives sec 5, minute 2, hour 1. Hours are
                // not wrapped, so the TimeSpan can exceed a day.
                var sec = response.PlayRankTime % 60;
                var minute = (response.PlayRankTime / 60) % 60;
                var hour = (response.PlayRankTime / 60) / 60;
                m_my_rank_info.stay_time = new TimeSpan(hour, minute, sec);
                // The caller's callback runs only after every field is set.
                dst();
            });
        }
    }

    //オペレーションの生成用クラス
    public class OperationFactory : IOperationFactory
    {
        public OperationFactory()
        {
        }

        // ランクリスト入手オペレーションを生成する
        public IRankListAcquisition CreateRankListAcquisition()
        {
            return new RankListAcquisition();
        }

        // クリスタル入手オペレーションを生成する
        public ICrystalAcquisition CreateCrystalAcquisition()
        {
            return new CrystalAcquisition();
        }

        // 自分のランク情報入手オペレーションを生成する
        public IMyRankInfoAcquisition CreateMyRankInfoAcquisition()
        {
            return new MyRankInfoAcquisition();
        }

        // ランク登録オペレーションを生成する
        public IRankRegisterManager CreateRankRegisterManager()
        {
            return new RankRegisterManager();
        }
    }

    // ランクリスト入手オペレーション
    public class RankListAcquisition : IRankListAcquisition
    {
        /// <summary>
        /// Empty array so ranks is never null before the first response.
        /// </summary>
        private RankBar.BarMetaData[] m_ranks = new RankBar.BarMetaData[0];

        public RankListAcquisition()
        {
            
        }

        public RankBar.BarMetaData[] ranks
        {
            get
            {
                return m_ranks;
            }
        }

        public Coroutine UpdateStart(Action dst)
        {
            // 接続カウンタに加算
            ConnectCounter.GetInstance().PlusCount();

            return CommonApi.WvWGetRankInfo((response) =>
            {
                // 接続カウンタを減らす
                ConnectCounter.GetInstance().MinusCount();
                
                // ランクリスト作成・保存
                var next_rank_id = GlobalResources.instance.wvwRankData.GetNextRank(response.RankId);
                // GetNextRank gives the rank that follows the player's current one. The bar list
                // covers every element GetElementsExceptDetault returns, and a bar is marked next
                // only when its RankId equals that next id.
                var rank_list = GlobalResources.instance.wvwRankData.GetElementsExceptDetault();
                var length = rank_list.Length;
                // The array is replaced rather than filled in place, so the window sees the new
                // list only when it reads ranks again in the callback.
                m_ranks = new RankBar.BarMetaData[length];
                for (int i = 0; i < length; i++)
                {
                    WvWRankElement rank_element = rank_list[i];
                    m_ranks[i] = new RankBar.BarMetaData(rank_element.RankId, rank_element.RankId == next_rank_id);
                }
                dst();
            });
        }
    }

    // ランク登録マネージャ
    public class RankRegisterManager : IRankRegisterManager
    {
        // 登録するランク
        private int m_rank;

        public RankRegisterManager()
        {
            
        }

        /// <summary>
        /// Written by the window each time UpdateRankInfo runs, and 0 until then.
        /// </summary>
        public int rank
        {
            get
            {
                return m_rank;
            }
            set
            {
                m_rank = value;
            }
        }

        /// <summary>
        /// Sends whatever m_rank holds at call time and passes the server result straight to dst.
        /// </summary>
        public Coroutine RegisterRankStart(Action<ServerApiResult> dst)
        {
            // 接続カウンタに加算
            ConnectCounter.GetInstance().PlusCount();

            return CommonApi.WvWRegisterRank(result =>
            {
                // 接続カウンタを減らす
                ConnectCounter.GetInstance().MinusCount();
                
                dst(result);
            }, m_rank);
        }
    }
}

/// <summary>
/// ロビーに戻るウィンドウ
/// </summary>
public class WvWReturnLobbyWindow : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel = null;

    [SerializeField]
    private UILabel m_Msg1Label = null;

    [SerializeField]
    private UILabel m_Msg2Label = null;

    [SerializeField]
    private UILabel m_FrameLabel = null;

    [SerializeField]
    private UILabel m_YesButtonLabel = null;

    [SerializeField]
    private UILabel m_NoButtonLabel = null;

    [SerializeField]
    private BoxCollider m_Col = null;

    [SerializeField]
    private UISprite m_YesButtonSprite = null;

    [SerializeField]
    private BoxCollider m_YesButtonCol = null;

    /// <summary>
    /// Filled in Start from the character-status response and compared against m_Cost.
    /// </summary>
    private int m_MyCristal = 0;

    /// <summary>
    /// Set when a click task starts. Only names other than YesButton and NoButton reset it, since
    /// both of those delete the window.
    /// </summary>
    private bool m_IsClickDisable = false;

    /// <summary>移動にかかる金額</summary>
    private int m_Cost = 0;

    /// <summary>
    /// バックキー押下時はいいえ扱い
    /// </summary>
    private bool m_BackKeyEnable = false;

    /// <summary>
    /// 戻ります演出のインスタンス化
    /// </summary>
    public static WvWReturnLobbyWindow Create()
    {
        return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/WvW/WvWReturnLobbyWindow").GetComponent<WvWReturnLobbyWindow>();
    }

    /// <summary>
    /// Hides the main UI while the dialog is up, and Delete turns it back on.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        UIManager.MainUIVisible = false;

        UIManager.stickActive = true;

        {
            m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.WVW_RETURN_LOBBY_TITLE);

            m_Msg1Label.text = StringTable.GetStringTable(StringTable.TableData.WVW_RETURN_LOBBY_MSG1);
            m_Msg2Label.text = StringTable.GetStringTable(StringTable.TableData.WVW_RETURN_LOBBY_MSG2);
            m_FrameLabel.text = string.Empty;

            m_YesButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_YES);
            m_NoButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_NO);
        }

        var focusList = new List<GameObject>();
        // Focus targets are the parent objects of the Yes and No labels.
        focusList.Add(m_YesButtonLabel.transform.parent.gameObject);
        focusList.Add(m_NoButtonLabel.transform.parent.gameObject);
        UIFocusableComponent.CreateAndSetFocus(focusList.ToArray(), UIFocusableComponent.OperationMode.Cursor,
            gameObject);

        // The blocking collider is twice the UI root size in each direction. The window is then
        // placed at z of -600 scaled by its lossyScale.
        m_Col.size = new Vector3(GameSystemBase.UIRootWidth * 2, GameSystemBase.UIRootHeight * 2, 1);
        Vector3 wvwPos = this.gameObject.transform.position;
        wvwPos.z = -600 * this.gameObject.transform.lossyScale.z;
        this.gameObject.transform.position = wvwPos;
    }

    /// <summary>
    /// Restores the main UI, clears invalidGamePlay, then destroys the dialog, and every exit path
    /// goes through here.
    /// </summary>
    private void Delete()
    {
        UIManager.MainUIVisible = true;
        SceneManager.invalidGamePlay = false;
        Destroy(gameObject);
    }

    /// <summary>
    /// Runs as a coroutine, keeping the connect dialog up while the character status is fetched and
    /// then resolving the cost.
    /// </summary>
    private IEnumerator Start()
    {
        CommonUtilBase.CreateConnectDialog();

        ChrStatResponsePacket _chrResPacket = null;
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
            (obj) =>
            {
                _chrResPacket = obj;
            },
            new ChrStatRequestPacket());

        m_MyCristal = _chrResPacket.inHaveMoney;

        CommonUtilBase.DeleteConnectDialog();

        // The destination is the lobby field for the player's team. The first transport from the
        // current channel field to it sets m_Cost, and if none matches m_Cost stays 0.
        var so_lobbyFieldNo = GlobalResources.instance.wvwFieldData.GetLobbyRoomFieldNo((int)NetManager.inst.mainPlayer.teamType);
        var nowFieldNo = NetManager.inst.channelFieldNo;
        WvWTransportElement[] transports = GlobalResources.instance.wvwTransportData.find_list(nowFieldNo);
        foreach (WvWTransportElement element in transports)
        {
            if (element.trans_field != so_lobbyFieldNo)
            {
                continue;
            }
            m_Cost = element.cost;
            break;
        }
        m_Msg1Label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.WVW_RETURN_LOBBY_MSG1), m_Cost);
        // With cost 300 and 200 crystals, the Yes collider is disabled, the Yes sprite and label
        // are dimmed, and the balance is drawn in red via colour tags. A cost equal to the balance
        // is allowed.
        if (m_Cost > m_MyCristal)
        {
            m_FrameLabel.text = StringTable.GetStringTable(StringTable.TableData.GOLD_FRAME) + ": [FF0000]" + m_MyCristal + "[FFFFFF]C";
            m_YesButtonCol.enabled = false;
            m_YesButtonSprite.color = new Color32(0x79, 0x79, 0x79, 0xFF);
            m_YesButtonLabel.color = new Color32(0x79, 0x79, 0x79, 0xFF);
        }
        else
        {
            m_YesButtonCol.enabled = true;
            m_FrameLabel.text = StringTable.GetStringTable(StringTable.TableData.GOLD_FRAME) + ": " + m_MyCristal + "C";
            m_YesButtonSprite.color = Color.white;
            m_YesButtonLabel.color = Color.white;
        }

        // The back key is accepted only after the cost check, so it is ignored while the status
        // request is pending.
        m_BackKeyEnable = true;
    }

    /// <summary>
    /// Further clicks are dropped while a click task is running, and the task dispatches on
    /// component.name.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        if (false == m_IsClickDisable)
        {
            StartCoroutine(OnClickTask(component));
        }
    }

    private IEnumerator OnClickTask(GameObject component)
    {
        m_IsClickDisable = true;

        switch (component.name)
        {
            // ボタン
            case "NoButton":        // いいえ
                Delete();
                yield break;

            case "YesButton":       // はい
                {
                    // The back key is disabled and the window moved 5000 units along x during the
                    // countdown and server call, then put back before Delete.
                    m_BackKeyEnable = false;

                    Vector3 pos = this.gameObject.transform.localPosition;
                    Vector3 tmp_pos = pos;
                    tmp_pos.x += 5000f;
                    this.gameObject.transform.localPosition = tmp_pos;

                    bool isOk = true;

                    // コンストからカウント値を取得する
                    int seconds = 0;
                    // The countdown length comes from the first value of a const-table entry. A
                    // missing entry or a value of 0 or less skips the countdown.
                    ConstElement constElem = GlobalResources.instance.constData.Find(GameConstants.WVW_RETURN_LOBBY_TIME_COUNT);
                    if (constElem != null)
                    {
                        seconds = int.Parse(constElem.value[0]);
                    }

                    if (seconds > 0)
                    {
                        // カウントダウン
                        CountDownUI countUI = CountDownUI.Create(seconds, StringTable.GetStringTable(StringTable.TableData.WVW_RETURN_LOBBY_TITLE), String.Format(StringTable.GetStringTable(StringTable.TableData.WVW_RETURN_LOBBY_COUNT_MESSAGE), seconds), StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL), (arg1) =>
                        {
                            // キャンセルされていたら取り下げる
                            isOk = arg1;
                        });

                        // Waits until the countdown UI object is destroyed. Its callback sets
                        // isOk, with false meaning cancelled.
                        while (countUI)
                        {
                            yield return null;
                        }
                    }

                    if (isOk)
                    {
                        // res starts as ERROR, so it counts as failure if the callback never sets
                        // it.
                        ServerApiResult res = ServerApiResult.ERROR;
                        yield return CommonApi.WvWReturnLobbyStart(
                            // 結果ブロック
                            (arg1) =>
                                {
                                    res = arg1;
                                });

                        // The window is deleted after both success and failure, with the message
                        // box shown only on failure.
                        if (res != ServerApiResult.GAMEAPIRESULT_OK)
                        {
                            // 退避に失敗したので
                            yield return CommonApiBase.MessageBoxStart(StringTable.SystemUI1);
                            // 戻す必要はないです（失敗したらサーバが勝手に戻す）
                        }
                    }
                    m_BackKeyEnable = true;
                    this.gameObject.transform.localPosition = pos;
                    Delete();
                    yield break;
                }
        }

        // Reached only for other child names, and re-enables clicks.
        m_IsClickDisable = false;
    }

    /// <summary>
    /// バックキーはCancel扱い
    /// </summary>
    public override void OnBackKey()
    {
        // The back key is ignored before Start finishes and during the Yes flow.
        if (m_BackKeyEnable)
        {
            Delete();
        }
    }
}
