/*
 * Builds the list of incoming trades for the trade menu and routes a tap on a trade to the
 * matching next step. InfoUpdate is a coroutine that runs several trade list queries in turn:
 * trades sent to the player, responses to those trades, and the player's own requests together
 * with their current server state. It then merges the results into receiveTradeInfos and
 * RequestTradeInfos and creates a bar for each of the first three trades. Selecting a bar reads
 * its state and index back and either opens a follow-up window or downloads the trade's contents.
 * The follow-up windows hide the parent menu while they are open and refresh the list after an OK
 * result. The download paths destroy the parent menu when they finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class TradeReceiveStateWindow : MonoBehaviour
{
    /// <summary>
    /// Progress of an incoming trade as shown on a bar. GetReceiveState chooses the value and
    /// SelectExecCoroutine switches on it.
    /// </summary>
    public enum ReceiveState
    {
        Step1 = 0,
        Step2,
        Step3,
        Interruption,
        Complete,
    }
    /// <summary>
    /// Set to the same string table entry in Awake and again at the start of each InfoUpdate.
    /// </summary>
    [SerializeField] private UILabel TitleLabel = null;
    [SerializeField] private UIGrid Grid = null;
    [SerializeField] private TradeMenuWindow TradeMenu = null;

    /// <summary>
    /// Bars created by the last InfoUpdate, in the same order as the first entries of
    /// receiveTradeInfos. Each bar's index points into that list.
    /// </summary>
    private List<TradeStateBar> barList = null;
    private GameObject barPrefab = null;
    /// <summary>
    /// Trades shown in the list, sorted by create_date in ascending order. SelectExecCoroutine
    /// indexes into this list with a bar's index, so the order must not change between building the
    /// bars and the next refresh.
    /// </summary>
    private List<TradeListResponse.TradeDisplayInfo> receiveTradeInfos = new List<TradeListResponse.TradeDisplayInfo>();
    /// <summary>
    /// Related trades, filled by InfoUpdate's queries. Each one is keyed by the display_no of the
    /// trade it belongs with: the trade it answers, its own number, or the exchange number.
    /// </summary>
    private CompactDictionary<long, TradeListResponse.TradeDisplayInfo> RequestTradeInfos = null;
    /// <summary>
    /// Matches the name of SelectExec and is handed to every bar together with this GameObject.
    /// </summary>
    private readonly string SELECT_METHOD_NAME = "SelectExec";
    /// <summary>
    /// The menu object this window sits under. It is hidden while sub-windows are open and
    /// destroyed once a download finishes. It must carry a TradeMenuWindow component.
    /// </summary>
    private GameObject parent = null;

    /// <summary>
    /// Set when a bar is selected and cleared in Awake and OnEnable. Re-enabling the parent menu
    /// therefore clears it again.
    /// </summary>
    private bool m_isTradeBarUpdating = false;

    /// <summary>
    /// トレードバー更新中
    /// </summary>
    public bool IsTradeBarUpdating
    {
        get
        {
            return m_isTradeBarUpdating;
        }
    }

    /// <summary>
    /// Needs a parent transform, because parent is taken from it here. The bar prefab is loaded
    /// once and reused by every refresh.
    /// </summary>
    private void Awake()
    {
        barList = new List<TradeStateBar>();
        barPrefab = (GameObject)Resources.Load("ui/TradeWindow/TradeStateBar");
        parent = transform.parent.gameObject;
        RequestTradeInfos = new CompactDictionary<long, TradeListResponse.TradeDisplayInfo>();
        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CommonText112);
        m_isTradeBarUpdating = false;
    }

    protected void OnEnable()
    {
        m_isTradeBarUpdating = false;
    }

    /// <summary>
    /// Shows a connect dialog while it runs and removes it at the end. Each step waits for the
    /// previous server call, because later filters read the lists that earlier callbacks fill.
    /// </summary>
    public IEnumerator InfoUpdate()
    {
        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CommonText112);

        CommonUtilBase.CreateConnectDialog();
        // Old bars and cached data are cleared first, so a refresh never mixes results from the
        // previous run.
        DeleteBar();
        RequestTradeInfos.Clear();
        receiveTradeInfos.Clear();

        yield return CommonApi.TradeListStart((TradeListResponse.TradeDisplayInfo[] infos, bool exist) =>
        {
            receiveTradeInfos.AddRange(infos);
        },
        TradeListRequest.ListType.FOR_ME, null);

        // Every received trade puts its display_no into the response query. Trades that already
        // have an exchange number are dropped from the visible list here.
        List<long> ids = new List<long>();
        for (int i = 0; i < receiveTradeInfos.Count; i++)
        {
            if (receiveTradeInfos[i].exchange_display_no > 0)
            {
                ids.Add(receiveTradeInfos[i].display_no);
                receiveTradeInfos.RemoveAt(i);
                // The index steps back after a removal so the element that shifted into slot i is
                // still checked.
                i--;
            }
            else
            {
                ids.Add(receiveTradeInfos[i].display_no);
            }
        }

        if (ids.Count > 0)
        {
            // Responses to the received trades are stored under the number of the trade they
            // answer. Entries with request_display_no 0 are skipped.
            yield return CommonApi.TradeListStart((TradeListResponse.TradeDisplayInfo[] t, bool exist) =>
            {
                foreach (var info in t)
                {
                    if (info.request_display_no != 0)
                    {
                        RequestTradeInfos.Add(info.request_display_no, info);
                    }
                }
            },
            TradeListRequest.ListType.RESPONS_OF,
            ids.ToArray());
        }

        ids.Clear();
        List<TradeListResponse.TradeDisplayInfo> req_array = new List<TradeListResponse.TradeDisplayInfo>();
        // Collects the player's own requests whose target is not among the received trades, plus
        // the numbers of those targets.
        yield return GetRequestCompleteInfos((TradeListResponse.TradeDisplayInfo[] req_infos, long[] id_infos) =>
        {
            req_array.AddRange(req_infos);
            ids.AddRange(id_infos);
        },
        receiveTradeInfos.ToArray());

        if (ids.Count > 0)
        {
            yield return CommonApi.TradeListStart((TradeListResponse.TradeDisplayInfo[] t, bool exist) =>
            {
                // For each target trade: if it is finished or refused and not yet cached, it is
                // cached under its own number. Otherwise, if it has a new exchange number, it is
                // cached under that number. Otherwise the player's request that points at it is
                // removed from req_array and will not be shown.
                foreach (var info in t)
                {
                    if (!RequestTradeInfos.ContainsKey(info.display_no))
                    {
                        if (info.finished || info.refused)
                        {
                            RequestTradeInfos.Add(info.display_no, info);
                            continue;
                        }
                    }

                    if (!RequestTradeInfos.ContainsKey(info.exchange_display_no) && info.exchange_display_no != 0)
                    {
                        RequestTradeInfos.Add(info.exchange_display_no, info);
                    }
                    else
                    {
                        int ret = req_array.FindIndex((dst) =>
                        {
                            return dst.request_display_no == info.display_no;
                        });
                        // FindIndex returns -1 when nothing matches. In that case nothing is
                        // removed.
                        if (ret >= 0 && ret < req_array.Count)
                        {
                            req_array.RemoveAt(ret);
                        }
                    }
                }
            },
            TradeListRequest.ListType.ID,
            ids.ToArray());
        }

        // Own requests that remain are merged in before sorting, so the bars show the oldest
        // trades first.
        receiveTradeInfos.AddRange(req_array);
        receiveTradeInfos.Sort((TradeListResponse.TradeDisplayInfo a1, TradeListResponse.TradeDisplayInfo a2) =>
        {
            return a1.create_date.CompareTo(a2.create_date);
        });

        // At most three bars are built. With five trades, max is 3 and only the three oldest
        // appear.
        int max = Mathf.Min(3, receiveTradeInfos.Count);
        for (int i = 0; i < max; i++)
        {
            GameObject bar = CommonApiBase.CreatePreUI(barPrefab, Grid.transform);
            if (bar != null)
            {
                string name = string.Empty;
                int player_no = 0;
                // The trading partner is found this way. If the trade answers nothing, the partner
                // is its owner. If it answers a cached trade and its own number is not cached, the
                // partner is the owner of that cached trade. Otherwise the partner is the owner of
                // the entry cached under its own number.
                if (receiveTradeInfos[i].request_display_no <= 0)
                {
                    player_no = receiveTradeInfos[i].owner_player_no;
                }
                else
                {
                    if (RequestTradeInfos.ContainsKey(receiveTradeInfos[i].request_display_no) && !RequestTradeInfos.ContainsKey(receiveTradeInfos[i].display_no))
                    {
                        player_no = RequestTradeInfos[receiveTradeInfos[i].request_display_no].owner_player_no;
                    }
                    else
                    {
                        player_no = RequestTradeInfos[receiveTradeInfos[i].display_no].owner_player_no;
                    }
                }

                // The profile is only fetched for a positive player number. Otherwise the bar gets
                // an empty name.
                if (player_no > 0)
                {
                    yield return CommonApi.GetCharacterProfileStart((GetCharacterProfileRespons.CharacterProfileInfo prof) =>
                    {
                        name = prof.character_name;
                    },
                    player_no);
                }

                TradeStateBar stateBar = bar.GetComponent<TradeStateBar>();
                ReceiveState state = GetReceiveState(receiveTradeInfos[i]);
                // The loop index i is stored on the bar and later returned by GetState to find the
                // trade in receiveTradeInfos.
                stateBar.SetInfo(gameObject, SELECT_METHOD_NAME, state, name, player_no, i);
                barList.Add(stateBar);
            }
        }

        // Reposition runs after all bars exist so the grid lays out only the new set.
        Grid.Reposition();
        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// DestroyImmediate removes the old bars at once, so the grid no longer holds them when the new
    /// bars are added in the same frame.
    /// </summary>
    private void DeleteBar()
    {
        if (barList != null)
        {
            for (int i = 0; i < barList.Count; i++)
            {
                DestroyImmediate(barList[i].gameObject);
            }
            barList.Clear();
        }
    }

    /// <summary>
    /// Fetches the player's own trades and keeps those that point at another trade that is not
    /// already in in_receiveInfos. It then passes the kept trades and the numbers they point at to
    /// the callback. Trades with a zero request or display number are ignored.
    /// </summary>
    private IEnumerator GetRequestCompleteInfos(System.Action<TradeListResponse.TradeDisplayInfo[], long[]> req_infos, TradeListResponse.TradeDisplayInfo[] in_receiveInfos)
    {
        List<TradeListResponse.TradeDisplayInfo> req_list = new List<TradeListResponse.TradeDisplayInfo>();
        List<long> ids = new List<long>();

        // Starts as an empty array, so the loop does nothing if the callback never assigns it.
        TradeListResponse.TradeDisplayInfo[] trades = new TradeListResponse.TradeDisplayInfo[0];
        yield return CommonApi.TradeListStart((TradeListResponse.TradeDisplayInfo[] t, bool in_exist) =>
        {
            trades = t;
        },
        TradeListRequest.ListType.OWN, null);

        foreach (var info in trades)
        {
            if (info.request_display_no == 0 || info.display_no == 0)
            {
                continue;
            }

            if (System.Array.FindIndex<TradeListResponse.TradeDisplayInfo>(in_receiveInfos, (item) =>
            {
                return item.display_no == info.request_display_no;
            }) >= 0)
            {
                continue;
            }

            req_list.Add(info);
            ids.Add(info.request_display_no);
        }

        req_infos.Invoke(req_list.ToArray(), ids.ToArray());
    }

    /// <summary>
    /// Checks in priority order. A finished or refused trade is an Interruption. So is a trade
    /// whose cached request was refused, or was finished without an exchange number. A trade that
    /// has an exchange number is Complete. A trade with a response cached under its own number is
    /// Step3. Anything else is Step1. Example: if the request is finished and exchange_display_no
    /// is 7, the result is Complete, not Interruption.
    /// </summary>
    private ReceiveState GetReceiveState(TradeListResponse.TradeDisplayInfo info)
    {
        TradeListResponse.TradeDisplayInfo? req_info = null;
        if (RequestTradeInfos.ContainsKey(info.request_display_no))
        {
            req_info = RequestTradeInfos[info.request_display_no];
        }

        if (info.finished || info.refused || (req_info != null && ((req_info.Value.finished && info.exchange_display_no == 0) || req_info.Value.refused)))
        {
            return ReceiveState.Interruption;
        }
        else if (info.exchange_display_no != 0)
        {
            return ReceiveState.Complete;
        }
        else if (RequestTradeInfos.ContainsKey(info.display_no))
        {
            return ReceiveState.Step3;
        }

        return ReceiveState.Step1;
    }

    /// <summary>
    /// Its name matches SELECT_METHOD_NAME, which every bar receives along with this GameObject.
    /// </summary>
    private void SelectExec(TradeStateBar bar)
    {
        CommonUtilBase.StartCoroutine(SelectExecCoroutine(bar));
    }

    private IEnumerator SelectExecCoroutine(TradeStateBar bar)
    {
        // Selection is ignored while the menu reports that a button is being pushed.
        if (parent.GetComponent<TradeMenuWindow>().IsPushButton)
        {
            yield break;
        }

        m_isTradeBarUpdating = true;
        ReceiveState state = ReceiveState.Step1;
        int index = 0;
        string name = string.Empty;
        int playerNo = 0;

        bar.GetState((ReceiveState s, int i, string n, int no) =>
        {
            state = s;
            index = i;
            name = n;
            playerNo = no;
        });

        // Every bar is given the selected index so it can update its background color.
        foreach (var b in barList)
        {
            b.BackColorCheck(index);
        }

        TradeListResponse.TradeDisplayInfo tradeInfo = receiveTradeInfos[index];
        // Step1 through Step3 hide the menu behind a follow-up window. On OK the menu is shown
        // again and the list is rebuilt; on cancel it is only shown again. Interruption and
        // Complete build an item summary and start a download.
        switch (state)
        {
            case ReceiveState.Step1:
                {
                    // 次のウィンドウのために修正せずに渡す（リクエストの情報がある）
                    parent.SetActive(false);
                    // A reply window that returns OK leads on to the preparation window. Any other
                    // result shows the menu again and refreshes the list.
                    TradeReplyWindow.Create((GameConstants.WindowResult res) =>
                    {
                        if (res == GameConstants.WindowResult.OK)
                        {
                            TradePreparationWindow.Create((GameConstants.WindowResult p_res) =>
                            {
                                if (p_res == GameConstants.WindowResult.OK)
                                {
                                    parent.SetActive(true);
                                    StartCoroutine(InfoUpdate());
                                }
                                else
                                {
                                    parent.SetActive(true);
                                }
                            },
                            tradeInfo,
                            name,
                            playerNo);
                        }
                        else
                        {
                            parent.SetActive(true);
                            StartCoroutine(InfoUpdate());
                        }
                    },
                    tradeInfo,
                    name,
                    playerNo);
                    break;
                }

            case ReceiveState.Step2:
                {
                    parent.SetActive(false);
                    TradePreparationWindow.Create((GameConstants.WindowResult p_res) =>
                    {
                        if (p_res == GameConstants.WindowResult.OK)
                        {
                            parent.SetActive(true);
                            StartCoroutine(InfoUpdate());
                        }
                        else
                        {
                            parent.SetActive(true);
                        }
                    },
                    tradeInfo,
                    name,
                    playerNo);
                    break;
                }

            case ReceiveState.Step3:
                {
                    TradeListResponse.TradeDisplayInfo info = new TradeListResponse.TradeDisplayInfo();

                    // The readiness window gets both the selected trade and its cached response.
                    // If no response is cached, the trade itself is passed twice.
                    if (RequestTradeInfos.ContainsKey(tradeInfo.display_no))
                    {
                        info = RequestTradeInfos[tradeInfo.display_no];
                    }
                    else
                    {
                        info = receiveTradeInfos[index];
                    }

                    parent.SetActive(false);
                    TradeReadinessWindow.Create((GameConstants.WindowResult res) =>
                    {
                        if (res == GameConstants.WindowResult.OK)
                        {
                            parent.SetActive(true);
                            StartCoroutine(InfoUpdate());
                        }
                        else
                        {
                            parent.SetActive(true);
                        }
                    },
                    tradeInfo,
                    info,
                    name,
                    playerNo);
                    break;
                }

            case ReceiveState.Interruption:
                {
                    TradeListResponse.TradeDisplayInfo reqInfo;
                    // The contents come from the entry cached under the trade's own number if
                    // there is one, otherwise from the trade itself.
                    if (RequestTradeInfos.ContainsKey(tradeInfo.display_no))
                    {
                        reqInfo = RequestTradeInfos[tradeInfo.display_no];
                    }
                    else
                    {
                        reqInfo = tradeInfo;
                    }

                    string text = string.Empty;
                    int premium_count = 0;

                    // Builds one line per known item, formatted as name, weapon type, " x ",
                    // amount. Items missing from itemData add no line and are not counted toward
                    // premium.
                    for (int i = 0; i < reqInfo.itemS.Length; i++)
                    {
                        var ele = GlobalResources.instance.itemData.find(reqInfo.itemS[i].item_no);
                        if (ele != null)
                        {
                            string type = string.Empty;
                            yield return CommonUtil.GetWeaponType(
                                (string arg) =>
                                {
                                    type = arg;
                                },
                                reqInfo.itemS[i].item_uid,
                                ele.isWeapon);

                            text += ele.jpName + type + " x " + reqInfo.itemS[i].item_amount + "\n";

                            // The flag array may be shorter than the item list. The length check
                            // skips the missing flags instead of reading past the end.
                            if (reqInfo.used_premium_flgS.Length > i && reqInfo.used_premium_flgS[i])
                            {
                                premium_count++;
                            }
                        }
                    }

                    // Premium uses are listed as a single ticket line, for example three flagged
                    // items give a count of 3. The line is added only when the ticket item number
                    // is set and found.
                    if (premium_count > 0)
                    {
                        if (StreetStallManager.inst.PremiumTicketItemNo != null)
                        {
                            var ele = GlobalResources.instance.itemData.find(StreetStallManager.inst.PremiumTicketItemNo.Value);
                            if (ele != null)
                            {
                                text += ele.jpName + " x " + premium_count + "\n";
                            }
                        }
                    }

                    if (reqInfo.money > 0)
                    {
                        text += CommonUtil.GetTextOfMoneyAmount(reqInfo.money) + "G";
                    }
                    StartCoroutine(InterruptionExec(reqInfo, false, string.Empty, text));
                    break;
                }

            case ReceiveState.Complete:
                {
                    TradeListResponse.TradeDisplayInfo info;
                    // If the entry under the exchange number belongs to the local player and an
                    // entry is also cached under this trade's own number, that entry is listed.
                    // Otherwise the entry under the exchange number is listed, and failing that,
                    // the trade itself.
                    if(RequestTradeInfos.ContainsKey(tradeInfo.exchange_display_no) && RequestTradeInfos[tradeInfo.exchange_display_no].owner_player_no == PlayerController.inst.fieldPlayer.playerNo && RequestTradeInfos.ContainsKey(tradeInfo.display_no))
                    {
                        info = RequestTradeInfos[tradeInfo.display_no];
                    }
                    else if (RequestTradeInfos.ContainsKey(tradeInfo.exchange_display_no))
                    {
                        info = RequestTradeInfos[tradeInfo.exchange_display_no];
                    }
                    else
                    {
                        info = tradeInfo;
                    }

                    string text = string.Empty;

                    foreach (var i in info.itemS)
                    {
                        var ele = GlobalResources.instance.itemData.find(i.item_no);
                        if (ele != null)
                        {
                            string type = string.Empty;
                            yield return CommonUtil.GetWeaponType(
                                (string arg) =>
                                {
                                    type = arg;
                                },
                                i.item_uid,
                                ele.isWeapon);

                            text += ele.jpName + type + " x " + i.item_amount + "\n";
                        }
                    }
                    if (info.money > 0)
                    {
                        // Money is shown after the commission is taken off. For example, money
                        // 1000 with commission 50 shows 950G.
                        text += CommonUtil.GetTextOfMoneyAmount(info.money - info.commission_amount) + "G";
                    }
                    // The download is keyed by the selected trade's numbers, while the text shows
                    // the contents chosen above.
                    StartCoroutine(CompleteExec(tradeInfo, false, string.Empty, text));
                    break;
                }
        }
    }

    /// <summary>
    /// Downloads the interrupted trade's contents. On success a result window opens, and closing it
    /// destroys the menu. On a first-try Busy, DataNotFound or ItemFull error it calls itself once
    /// more with to_garage true and a different message. Errors on that second try show an OK
    /// window instead, which also destroys the menu.
    /// </summary>
    private IEnumerator InterruptionExec(TradeListResponse.TradeDisplayInfo info, bool to_garage, string mess_text, string item_text)
    {
        CommonUtilBase.CreateConnectDialog();
        yield return CommonApi.TradeDownloaddStart((ServerApiResult s_res) =>
        {
            if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
            {
                CommonUtilBase.DeleteConnectDialog();
                parent.SetActive(false);
                TradeResultWindow.Create((GameConstants.WindowResult res2) =>
                {
                    if (!to_garage)
                    {
                        // Shortcut and quest item updates only follow a download that did not go
                        // to the garage.
                        CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.AllItemShortCutUpdate());
                        for (int i = 0; i < info.itemS.Length; i++)
                        {
                            // Each item with a positive item number is reported to quest progress
                            // with its amount.
                            if (info.itemS[i].item_no > 0)
                            {
                                SceneManager.questProgressManager.SetTargetItemInfo(info.itemS[i].item_no, info.itemS[i].item_amount);
                            }
                        }
                    }
                    Destroy(parent);
                },
                StringTable.GetStringTable(StringTable.TableData.CommonText117),
                StringTable.GetStringTable(StringTable.TableData.CommonText120),
                mess_text,
                item_text
                );
            }
            else
            {
                if (!to_garage && (s_res == ServerApiResult.ErrorBusy || s_res == ServerApiResult.ErrorDataNotFound || s_res == ServerApiResult.ErrorItemFull))
                {
                    // Because the retry passes to_garage true, this branch cannot run again on
                    // that call, so there is at most one retry.
                    StartCoroutine(InterruptionExec(info, true, StringTable.GetStringTable(StringTable.TableData.CommonText121), item_text));
                }
                else
                {
                    // A Busy error on the garage retry gets its own message. Every other failure
                    // shows the generic text, or the transit text for ErrorNeedTransit.
                    if (to_garage && s_res == ServerApiResult.ErrorBusy)
                    {
                        CommonUtilBase.DeleteConnectDialog();
                        parent.SetActive(false);
                        OkWindowExec.Create((bool res2) =>
                        {
                            Destroy(parent);
                        },
                        StringTable.GetStringTable(StringTable.TableData.CommonText124),
                        StringTable.GetStringTable(StringTable.TableData.CommonText122)
                        );
                    }
                    else
                    {
                        CommonUtilBase.DeleteConnectDialog();
                        parent.SetActive(false);
                        OkWindowExec.Create((bool res2) =>
                        {
                            Destroy(parent);
                        },
                        StringTable.GetStringTable(StringTable.TableData.CommonText124),
                        s_res == ServerApiResult.ErrorNeedTransit ? StringTable.GetStringTable(StringTable.TableData.CommonText127) : StringTable.GetStringTable(StringTable.TableData.CommonText125)
                        );
                    }
                }
            }
        },
        info.display_no,
        info.exchange_display_no,
        to_garage
        );
    }

    /// <summary>
    /// Follows the same download, retry and error flow as InterruptionExec, but with the completion
    /// texts. On success it asks quest progress to refresh its targets instead of setting them per
    /// item.
    /// </summary>
    private IEnumerator CompleteExec(TradeListResponse.TradeDisplayInfo info, bool to_garage, string mess_text, string item_text)
    {
        CommonUtilBase.CreateConnectDialog();
        yield return CommonApi.TradeDownloaddStart((ServerApiResult s_res) =>
        {
            if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
            {
                CommonUtilBase.DeleteConnectDialog();
                parent.SetActive(false);
                TradeResultWindow.Create((GameConstants.WindowResult res2) =>
                {
                    if (!to_garage)
                    {
                        CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.AllItemShortCutUpdate());
                        CommonUtilBase.StartCoroutine(SceneManager.questProgressManager.UpdateTargetInfo());
                    }
                    Destroy(parent);
                },
                StringTable.GetStringTable(StringTable.TableData.CommonText113),
                StringTable.GetStringTable(StringTable.TableData.CommonText118),
                mess_text,
                item_text
                );
            }
            else
            {
                if (!to_garage && (s_res == ServerApiResult.ErrorBusy || s_res == ServerApiResult.ErrorDataNotFound || s_res == ServerApiResult.ErrorItemFull))
                {
                    // The single retry sends the items to the garage and shows a message saying so
                    // in the result window.
                    StartCoroutine(CompleteExec(info, true, StringTable.GetStringTable(StringTable.TableData.CommonText114), item_text));
                }
                else
                {
                    if (to_garage && s_res == ServerApiResult.ErrorBusy)
                    {
                        CommonUtilBase.DeleteConnectDialog();
                        parent.SetActive(false);
                        OkWindowExec.Create((bool res2) =>
                        {
                            Destroy(parent);
                        },
                        StringTable.GetStringTable(StringTable.TableData.CommonText115),
                        StringTable.GetStringTable(StringTable.TableData.CommonText122)
                        );
                    }
                    else
                    {
                        CommonUtilBase.DeleteConnectDialog();
                        parent.SetActive(false);
                        OkWindowExec.Create((bool res2) =>
                        {
                            Destroy(parent);
                        },
                        StringTable.GetStringTable(StringTable.TableData.CommonText115),
                        s_res == ServerApiResult.ErrorNeedTransit ? StringTable.GetStringTable(StringTable.TableData.CommonText127) : StringTable.GetStringTable(StringTable.TableData.CommonText123)
                        );
                    }
                }
            }
        },
        info.display_no,
        info.exchange_display_no,
        to_garage
        );
    }

    /// <summary>
    /// 現在選択可能なフォーカスオブジェクトを返す(子のフォーカスオブジェクトも含む場合はここでreturnしないでフォーカスオブジェクト設定したGameObjectのListに積む)
    /// </summary>
    /// <returns>フォーカスオブジェクト配列</returns>
    public List<GameObject> GetFocusObjList()
    {
        // Builds a new list on each call, containing the bar objects in creation order. It is
        // empty until InfoUpdate has created bars.
        List<GameObject> list = new List<GameObject>();

        foreach (var i in barList)
        {
            list.Add(i.gameObject);
        }

        return list;
    }
}
