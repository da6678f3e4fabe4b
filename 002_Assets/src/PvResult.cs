/*
 * Shows the local player's own match outcome and the points they earned. Awake sets the fixed
 * wording and puts cursor focus on the Exit and Detail buttons. SetInfo is a coroutine the caller
 * must run. It sets the win, lose or draw banner, then fetches the room's player details and picks
 * the entry for the local player. It then writes the points that GetScore works out. The Detail
 * button hides this window while a PvResultDetail window is open, and shows it again when that
 * window reports back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PvResult : UiPanelControl
{
    [SerializeField] private UISprite resultSprite;
    [SerializeField] private UILabel resultTextLabel;
    [SerializeField] private UILabel getPointLabel;
    [SerializeField] private UISprite getPointFrameSprite;
    [SerializeField] private UILabel getPointTitleLabel;
    private PvpRoomDetailInfo myRoomDetailInfo;
    [SerializeField] private UILabel[] WordingLabels;

    public PvResult()
    {
    }
    // Awake
    protected override void Awake()
    {
        base.Awake();

        this.WordingLabels[0].text = StringTable.GetStringTable(StringTable.TableData.PVP_RESULT); // 試合結果
        this.WordingLabels[1].text = StringTable.GetStringTable(StringTable.TableData.PVP_RESULT03); // キル数
        this.WordingLabels[2].text = StringTable.GetStringTable(StringTable.TableData.PVP_RESULT04); // デスカウント数
        this.WordingLabels[3].text = StringTable.GetStringTable(StringTable.TableData.PVP_RESULT05); // ポイント数

        SetFocus();
    }

    // 情報を設定する
    public IEnumerator SetInfo(PvpRoomDetailInfo in_info, int myTeamIndex)
    {
        // The connect dialog opened here is closed on both exits below: when no player entry
        // matches, and after the score is written.
        CommonUtilBase.CreateConnectDialog();

        this.myRoomDetailInfo = in_info;

        // Team index 0 picks one team name and any other index picks the other.
        string teamName = myTeamIndex == 0 ? StringTable.GetStringTable(StringTable.TableData.PVP_RESULT01) : StringTable.GetStringTable( StringTable.TableData.PVP_RESULT02 );
        int result = 0;
        // Outcome code: 0 when the winning index equals ours, 1 when the winner is the other valid
        // team (0 or 1), and 2 for anything else, such as a negative index, which is shown as a
        // draw. GetScore doubles points only for code 0.
        if (this.myRoomDetailInfo.winTeamIndex == myTeamIndex)
        {
            this.resultSprite.spriteName = "pvp_f_win";
            this.resultTextLabel.text    = teamName + StringTable.GetStringTable(StringTable.TableData.PVP_RESULT14);
            result = 0;
        }
        else if (this.myRoomDetailInfo.winTeamIndex >= 0 && this.myRoomDetailInfo.winTeamIndex <= 1)
        {
            this.resultSprite.spriteName = "pvp_f_lose";
            this.resultTextLabel.text    = teamName + StringTable.GetStringTable(StringTable.TableData.PVP_RESULT15);
            result = 1;
        }
        else
        {
            this.resultSprite.spriteName = "pvp_f_draw";
            this.resultTextLabel.text    = StringTable.GetStringTable(StringTable.TableData.PVP_RESULT16);
            result = 2;
        }

        // Only the point widgets are hidden for non-ranking rules; the score is still worked out
        // and written to the hidden label below.
        if (!this.myRoomDetailInfo.rule.IsRankingRule())
        {
            this.getPointLabel.gameObject.SetActive(false);
            this.getPointFrameSprite.gameObject.SetActive(false);
            this.getPointTitleLabel.gameObject.SetActive(false);
        }

        // Resizes the sprite to the native size of the newly chosen sprite name.
        this.resultSprite.MakePixelPerfect();

        // Nullable so that, once the request finishes, a missing entry for the local player can be
        // told apart from a found one.
        PvpRoomPalyerInfo? myInfo = null;
        // Waits for the request coroutine; the callback keeps the first entry whose character_no
        // equals the local field player's number.
        yield return CommonApi.PvpGetRoomPlayerDetailStart(
            (PvpRoomPalyerInfo[] infos) =>
            {
                foreach (PvpRoomPalyerInfo info in infos)
                {
                    if (info.character_no == PlayerController.inst.fieldPlayer.playerNo)
                    {
                        myInfo = info;
                        break;
                    }
                }
            });
        // If nothing matched, or the callback never ran, the point label keeps its previous text.
        if (myInfo == null)
        {
            CommonUtilBase.DeleteConnectDialog();
            yield break;
        }

        //スコア計算の取得
        int score = GetScore((PvpRoomPalyerInfo)myInfo, result);
        //スコアの表示
        this.getPointLabel.text = score + "P";

        CommonUtilBase.DeleteConnectDialog();
    }

    private int GetScore(PvpRoomPalyerInfo info, int result)
    {
        // A non-negative rankingScore from the server is used as it is; only a negative value
        // makes the points be computed locally from kills and score.
        int ret = 0;

        if (info.rankingScore >= 0)
        {
            ret = info.rankingScore;
        }
        else if (this.myRoomDetailInfo.rule.IsSubjugation() || this.myRoomDetailInfo.rule == FieldVsRule.KILLCOUNT_SELECT)
        {
            // Base bonus by tens of kills: 0–9 kills give 0, 10–19 give 30, 20–29 give 40, and 30
            // or more give 50.
            int base_point = info.all_kill_count / 10;
            base_point = base_point == 0 ? 0 : base_point == 1 ? 30 : base_point == 2 ? 40 : 50;
            int kill_point = info.all_kill_count * 10;
            // Takes score minus kills as the rest of the score. Example: 12 kills and score 52
            // give base 30, kill points 120 and time points 4, so 154 points, or 308 on a win.
            int time_point = (info.score - info.all_kill_count) / 10;

            int point = base_point + kill_point + time_point;
            ret = result == 0 ? point * 2 : point;
        }
        else
        {
            int base_point = info.all_kill_count / 10;
            base_point = base_point == 0 ? 0 : base_point == 1 ? 30 : base_point == 2 ? 40 : 50;

            int point = 0;
            if (this.myRoomDetailInfo.rule == FieldVsRule.CAPSULE)
            {
                // Capsule rule: kills beyond score are worth 10 each and score is worth 20 each.
                // For example, 5 kills and score 2 give 30 + 40 = 70 points, or 140 on a win.
                point = (info.all_kill_count - info.score) * 10 + info.score * 20;
            }
            else if (this.myRoomDetailInfo.rule == FieldVsRule.RANKING)
            {
                // Ranking rule: 10 per kill plus 40 per score unit; other rules count kills only.
                point = info.all_kill_count * 10 + info.score * 40;
            }
            else
            {
                point = info.all_kill_count * 10;
            }

            // A win (code 0) doubles the base bonus plus the rule points; a loss or a draw does
            // not.
            ret = result == 0 ? (base_point + point) * 2 : (base_point + point);
        }

        return ret;
    }

    // ウィンドウのON/OFF
    public void WindowOnOff(bool in_switchFlag)
    {
        this.gameObject.SetActive(in_switchFlag);
    }

    // 子供がクリックされた時
    public override void OnChildClick(GameObject component)
    {
        // OnClickTask yields nothing before finishing, so the coroutine does all its work inside
        // this call.
        StartCoroutine(this.OnClickTask(component));
    }

    private IEnumerator OnClickTask(GameObject component)
    {
        switch (component.name)
        {
            case "ExitButton":
                {
                    GameObject.DestroyImmediate(this.gameObject);
                }
                break;
            case "DetailButton":
                {
                    // This window stays hidden while the detail window is open; the callback shows
                    // it again whatever result value it gets.
                    this.WindowOnOff(false);

                    PvResultDetail.Create(
                        (GameConstants.WindowResult arg1) =>
                        {
                            this.WindowOnOff(true);
                        },
                        this.myRoomDetailInfo);
                }
                break;
        }
        yield break;
    }

    // リターン
    public override void OnBackKey()
    {
        DestroyImmediate(this.gameObject);
    }

    // Focus設定
    private void SetFocus()
    {
        List<GameObject> partsList = new List<GameObject>();
        // transform.Find needs direct children with exactly these names; a missing child throws
        // here when its gameObject is read.
        partsList.Add(transform.Find("ExitButton").gameObject);
        partsList.Add(transform.Find("DetailButton").gameObject);

        UIFocusableComponent.CreateAndSetFocus(partsList.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
    }
}
