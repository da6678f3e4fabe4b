/*
 * Builds a detail window that lists every player of a match in a red column and a blue column.
 * PvResultPlayerBar is one row: it shows a player's name, level and record, and turns its collider
 * off when scrolled out of view. PvResultDetail.Create makes the window, stores the close callback
 * and calls SetResult, which sets the team banners and totals and then raises isInited. Start
 * waits for that flag. It then fetches the room's player details, adds one bar per player to its
 * team's column, and rebuilds focus so the bars are included. The back button and the back key
 * both report Close to the callback and then destroy the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PvResultPlayerBar : MonoBehaviour
{
    // 名前
    [SerializeField]
    private UILabel nameLabel;
    // レベル
    [SerializeField]
    private UILabel levelLabel;
    // 討伐数
    [SerializeField]
    private UILabel recordLabel;
    // MVP功労賞
    [SerializeField]
    private UISprite killMark;
    // Lv
    [SerializeField]
    private UILabel levelTitleLabel;

    // 背景
    [SerializeField]
    private UISprite back;

    // ぱねる
    private UIPanel m_panel;
    /// <summary>
    /// Half-height, in the parent column's local units, of the band around the clip centre where a
    /// bar stays clickable.
    /// </summary>
    private float windowSize = (160.0f);

    private void Start()
    {
        // Assumes the clipping panel is two levels up: bar, then team column, then panel.
        this.m_panel = this.transform.parent.parent.GetComponent<UIPanel>();
    }


    private void Update()
    {
        // Clip-centre y minus the column's y gives the clip centre in the column's space, and the
        // collider is on only within ±160 of the bar's y. Example: with clip y 0 and column y 0, a
        // bar at -120 is enabled (0 ≤ 40 and 0 ≥ -280), but a bar at -200 is disabled (0 ≤ -40
        // fails).
        if (this.m_panel.clipRange.y - this.transform.parent.localPosition.y <= this.transform.localPosition.y + windowSize &&
            this.m_panel.clipRange.y - this.transform.parent.localPosition.y >= this.transform.localPosition.y - windowSize)
        {
            this.GetComponent<Collider>().enabled = true;
        }
        else
        {
            this.GetComponent<Collider>().enabled = false;
        }
    }

    // 情報設定
    public void SetInfo(PvpRoomPalyerInfo info,FieldVsRule in_rule)
    {
        this.nameLabel.text = info.name;
        this.levelLabel.text = info.base_lv.ToString();
        // Record column by rule: KILLCOUNT_SELECT shows points, subjugation and ranking rules show
        // score/deaths, and all others show kills/deaths.
        if(in_rule == FieldVsRule.KILLCOUNT_SELECT)
        {
            this.recordLabel.text = info.score + "P";
        }
        else if(in_rule.IsSubjugation() || in_rule == FieldVsRule.RANKING)
        {
            this.recordLabel.text = info.score + "/" + info.all_dead_count.ToString();
        }
        else
        {
            this.recordLabel.text = info.all_kill_count + "/" + info.all_dead_count.ToString();
        }
        //MVP功労賞
        bool isMvpFlag = in_rule == FieldVsRule.CAPSULE ? info.score > 0 : false;
        // The mark shows only under the capsule rule and only for a positive score; it is hidden
        // for every other rule.
        killMark.enabled = isMvpFlag;
    }

    // リーグチーム用の情報設定
    public void SetLeagueTeamInfo(PvpRoomPalyerInfo info,FieldVsRule in_rule)
    {
        // リーグチームの戦績の時は枠と要素を大きくする
        this.back.transform.localScale = new Vector3(450, 60, 1);
        // Widens the row background and moves the record label right; the level text is emptied
        // and the Lv title hidden, because these rows show no level.
        this.recordLabel.transform.localPosition = new Vector3(100f, 0, -1);

        this.nameLabel.text = info.name;
        this.levelLabel.text = "";
        this.recordLabel.text = info.all_kill_count + "/" + info.all_dead_count.ToString();

        // 功労賞
        this.killMark.enabled = false;
        // Lv
        this.levelTitleLabel.enabled = false;

    }

    /// <summary>
    /// Same enlarged layout as SetLeagueTeamInfo, but the record column shows rank_point formatted
    /// through the PVP_RANK_POINT string.
    /// </summary>
    public void SetLeagueTeamInfoForInspector(PvpRoomPalyerInfo info, FieldVsRule in_rule,Int32 rank_point)
    {
        // リーグチームの戦績の時は枠と要素を大きくする
        this.back.transform.localScale = new Vector3(450, 60, 1);
        this.recordLabel.transform.localPosition = new Vector3(100f, 0, -1);

        this.nameLabel.text = info.name;
        this.levelLabel.text = "";
        this.recordLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.PVP_RANK_POINT), rank_point);

        // 功労賞
        this.killMark.enabled = false;
        // Lv
        this.levelTitleLabel.enabled = false;

    }
}

public class PvResultDetail : UiPanelControl
{
    /// <summary>
    /// Red (0) and Blue (1) index the serialized per-team arrays and teamInfoS; Max is the team
    /// count.
    /// </summary>
    private enum TeamType
    {
        Red, Blue,
        Max
    }
    // Inspector制御
    [SerializeField] private UISprite[] ResultSprite;
    [SerializeField] private UILabel[] KillCountLabel;
    [SerializeField] private Transform[] BarParent;

    /// <summary>
    /// Bars already placed in each column; a list's count gives the row slot of the next bar.
    /// </summary>
    List<GameObject> redBarList;
    List<GameObject> blueBarList;

    GameObject barPrefab;

    /// <summary>
    /// Vertical distance between rows in a column.
    /// </summary>
    private float barSpace = 60;

    [SerializeField] private UILabel[] WordingLabels;
    private PvpRoomDetailInfo myRoomDetailInfo;

    /// <summary>
    /// Set only at the end of SetResult; Start polls it so that myRoomDetailInfo and the rule are
    /// in place before bars are built.
    /// </summary>
    private bool isInited = false;

    private System.Action<GameConstants.WindowResult> m_Result;

    // フォーカス
    UIFocusableComponent m_FocusCom = null;

    public PvResultDetail()
    {
    }

    // ダイアログを作成する
    public static PvResultDetail Create(System.Action<GameConstants.WindowResult> result, PvpRoomDetailInfo roomDetail)
    {
        GameObject obj    = CommonApiBase.CreateUi("UI Root (2D)", "ui/PvController/PvResultDetailWindow");
        PvResultDetail ret = obj.GetComponent<PvResultDetail>();

        ret.m_Result = result;

        // Because Start waits on isInited, bars are built after this call whether or not Start has
        // begun by now.
        ret.SetResult(roomDetail);
        return ret;
    }

    // Awake
    protected override void Awake()
    {
        base.Awake();

        redBarList   = new List<GameObject>();
        blueBarList = new List<GameObject>();
        // If this prefab fails to load, CreateBar returns null and no player rows appear.
        barPrefab    = (GameObject)Resources.Load("ui/PvController/ResultPlayerBar");

        WordingLabels[0].text = StringTable.GetStringTable(StringTable.TableData.PVP_RESULT09); // レベル
        WordingLabels[1].text = StringTable.GetStringTable(StringTable.TableData.PVP_RESULT06); // 名前
        WordingLabels[2].text = StringTable.GetStringTable(StringTable.TableData.PVP_RESULT07); // リザルト
        WordingLabels[3].text = StringTable.GetStringTable(StringTable.TableData.PVP_RESULT10); // ポイント
        WordingLabels[4].text = StringTable.GetStringTable(StringTable.TableData.PVP_RESULT10); // ポイント
        WordingLabels[5].text = StringTable.GetStringTable(StringTable.TableData.PVP_RESULT08); // 戦績

        // At this point the bar lists are empty, so focus covers only the back button; Start
        // resets the parts once the bars exist.
        SetFocus();
    }

    // Use this for initialization
    IEnumerator Start()
    {
        // Checks the flag once per frame until SetResult has run.
        while (true)
        {
            if (isInited)
            {
                break;
            }
            yield return null;
        }

        CommonUtilBase.CreateConnectDialog();
        PvpRoomPalyerInfo[] playerInfos = null;
        yield return CommonApi.PvpGetRoomPlayerDetailStart(
            (PvpRoomPalyerInfo[] infos) =>
            {
                playerInfos = infos;
            });

        if (playerInfos != null)
        {
            foreach (PvpRoomPalyerInfo value in playerInfos)
            {
                // A player whose team_type equals that of teamInfoS[0] goes in the red column;
                // every other player, including one with an unknown type, goes in blue.
                TeamType team = value.team_type == myRoomDetailInfo.teamInfoS[(int)TeamType.Red].team_type ? TeamType.Red : TeamType.Blue;
                CreateExec(value, team);
            }
        }
        CommonUtilBase.DeleteConnectDialog();
        // Rebuilds focus in the order red bars, blue bars, back button, which is the order
        // GetFocusObjList uses.
        m_FocusCom.SetParts(GetFocusObjList(), true);
        yield break;
    }

    private void CreateExec(PvpRoomPalyerInfo in_info, TeamType in_team)
    {
        GameObject obj = CreateBar(in_info, in_team);
        if (obj != null)
        {
            int posNum;
            if (in_team == TeamType.Red)
            {
                posNum = redBarList.Count;
            }
            else
            {
                posNum = blueBarList.Count;
            }

            // The nth bar of a column sits at y = -n × 60; for example, the third red bar (count
            // 2) is placed at -120.
            obj.transform.localPosition = new Vector3(0, posNum * -barSpace, 0);

            if (in_team == TeamType.Red)
            {
                redBarList.Add(obj);
            }
            else
            {
                blueBarList.Add(obj);
            }
        }
    }

    private GameObject CreateBar(PvpRoomPalyerInfo in_info, TeamType in_team)
    {
        if (barPrefab != null)
        {
            GameObject barObj = CommonApiBase.CreatePreUI(barPrefab, BarParent[(int)in_team]);
            if (barObj != null)
            {
                // Lets drags that start on a bar scroll that team's draggable panel, which is
                // expected on the column's parent.
                UIDragPanelContents dragdrop = barObj.AddComponent<UIDragPanelContents>();
                dragdrop.draggablePanel = BarParent[(int)in_team].parent.GetComponent<UIDraggablePanel>();

                // The bar script is read from the same object the drag component was added to, so
                // the bar prefab must carry PvResultPlayerBar.
                PvResultPlayerBar resultBar = dragdrop.GetComponent<PvResultPlayerBar>();
                resultBar.SetInfo(in_info, myRoomDetailInfo.rule);
                return barObj;
            }
        }

        return null;
    }

    public void SetResult(PvpRoomDetailInfo in_info)
    {
        // winTeamIndex 0 marks red as the winner and 1 marks blue; any other value shows a draw on
        // both sides.
        this.myRoomDetailInfo = in_info;

        //両チームの勝敗表示
        if (this.myRoomDetailInfo.winTeamIndex == 0)
        {
            //赤チーム表示
            ResultSprite[(int)TeamType.Red].spriteName = "pvp_f_win";
            //青チーム表示
            ResultSprite[(int)TeamType.Blue].spriteName = "pvp_f_lose";
        }
        else if (this.myRoomDetailInfo.winTeamIndex == 1)
        {
            //赤チーム表示
            ResultSprite[(int)TeamType.Red].spriteName = "pvp_f_lose";
            //青チーム表示
            ResultSprite[(int)TeamType.Blue].spriteName = "pvp_f_win";
        }
        else
        {
            //赤チーム表示
            ResultSprite[(int)TeamType.Red].spriteName = "pvp_f_draw";
            //青チーム表示
            ResultSprite[(int)TeamType.Blue].spriteName = "pvp_f_draw";
        }

        //サイズをもとに戻しておく
        ResultSprite[(int)TeamType.Red].MakePixelPerfect();
        // Resizes both banners to the native size of the sprite just chosen.
        ResultSprite[(int)TeamType.Blue].MakePixelPerfect();

        // Team totals show score under subjugation, ranking and KILLCOUNT_SELECT rules, and kill
        // counts otherwise; teamInfoS[0] feeds red and teamInfoS[1] feeds blue.
        if (this.myRoomDetailInfo.rule.IsSubjugation() || this.myRoomDetailInfo.rule == FieldVsRule.RANKING || this.myRoomDetailInfo.rule == FieldVsRule.KILLCOUNT_SELECT)
        {
            // 赤チーム表示
            KillCountLabel[(int)TeamType.Red].text = this.myRoomDetailInfo.teamInfoS[0].score.ToString();
            // 青チーム表示
            KillCountLabel[(int)TeamType.Blue].text = this.myRoomDetailInfo.teamInfoS[1].score.ToString();
        }
        else
        {
            //赤チーム表示
            KillCountLabel[(int)TeamType.Red].text = this.myRoomDetailInfo.teamInfoS[0].all_kill_count.ToString();
            //青チーム表示
            KillCountLabel[(int)TeamType.Blue].text = this.myRoomDetailInfo.teamInfoS[1].all_kill_count.ToString();
        }

        if (this.myRoomDetailInfo.rule == FieldVsRule.KILLCOUNT_SELECT)
        {
            // Under KILLCOUNT_SELECT both point column headers are replaced with "P".
            this.WordingLabels[3].text = WordingLabels[4].text = "P";
        }

        isInited = true;
    }

    // 子供がクリックされた時
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "BackButton":
                {
                    // The callback is optional; the window is destroyed either way.
                    if (m_Result != null)
                    {
                        m_Result(GameConstants.WindowResult.Close);
                    }
                    GameObject.DestroyImmediate(this.gameObject);
                }
                break;
        }
    }

    // リターン
    public override void OnBackKey()
    {
        if (m_Result != null)
        {
            m_Result(GameConstants.WindowResult.Close);
        }
        DestroyImmediate(this.gameObject);
    }

    // Focus設定
    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
    }


    // フォーカス対象のオブジェクトリストを取得
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> ret = new List<GameObject>();
        foreach (GameObject obj in redBarList)
        {
            ret.Add(obj);
        }
        foreach (GameObject obj in blueBarList)
        {
            ret.Add(obj);
        }
        // The back button is added last, after all bars.
        ret.Add(transform.Find("BackButton").gameObject);

        return ret;
    }
}
