/*
 * Shows small sprite icons above a character's name and guild name, such as element, race,
 * ranking, siege fort, team and status-effect icons. Each icon is cloned from one shared hidden
 * template, parented under one of four serialized anchor transforms, and tracked in a list with an
 * IconType flag so it can later be cleared or shown by type. The public *Update methods clear
 * their own icon type and then add the icon again from current game state. Ranking and siege icons
 * read static tables filled by the static UpdatePvPData and UpdateSiegeFortInfo coroutines. When
 * those tables are still null, the icon is added by a coroutine that waits until the data is
 * present or this component or the player is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UGUI;
using UGUI.DungeonController;

namespace OverheadPanel
{
    public class OverheadIconCtrl : MonoBehaviour
    {
        #region 内部クラス

        /// <summary>
        /// Pairs a created icon image with the flag it was added under, so ClearIcon, ExistIcon and
        /// SetAllEnable can pick icons by category.
        /// </summary>
        public struct LifeBarIcon//アタッチマネージャーに登録されたアイコン
        {
            public readonly AtlasImage image;
            public readonly IconType type;

            public LifeBarIcon(AtlasImage image, IconType type)
            {
                this.image = image;
                this.type = type;
            }
        }

        #endregion

        #region アイコン配置用ヘルパー
        /// <summary>
        /// Selects one of the four serialized anchors in GetAnchor; the new icon is parented under
        /// that anchor.
        /// </summary>
        public enum IconPositionType
        {
            NameLeft, //キャラ名の左側
            NameRight,//キャラ名の右側
            GuildNameLeft,//ギルド名の左側
            GuildNameRight, //ギルド名の右側
        }

        /// <summary>
        /// Each value is a single bit, so callers can OR several types together and every icon
        /// check tests overlap with a bitwise AND.
        /// </summary>
        [Flags]
        public enum IconType
        {
            PROPERTY = 1 << 0, //属性
            ORDER = 1 << 1, //順位
            TOWER = 1 << 2,//タワー
            WVW = 1 << 3,//WvW(倒した数)
            EV201509 = 1 << 4, //2015/11 イベント用報酬市場
            REINCARNATION = 1 << 5, //転生済み
            TEAMDEATHMATCH = 1 << 6, //チーデス
            NICO_EVENT = 1 << 7, //ニコニココラボ
            STATUS_EFFECT = 1 << 8, //状態異常
            PVP_LEADER = 1 << 9,
        }

        #endregion

        /// <summary>
        /// These four anchors are assigned in the inspector; an unassigned one makes GetAnchor
        /// return null for that position.
        /// </summary>
        [SerializeField]
        private RectTransform _nameLeftAnchor;
        [SerializeField]
        private RectTransform _nameRightAnchor;
        [SerializeField]
        private RectTransform _guildLeftAnchor;
        [SerializeField]
        private RectTransform _guildRightAnchor;

        /// <summary>
        /// Kept in the order icons were added; removal in ClearIcon destroys the GameObject and
        /// drops the entry in the same pass.
        /// </summary>
        private List<LifeBarIcon> iconList = new List<LifeBarIcon>();

        public bool initialized = false;//NPC側から初期化した際にtrueにする。

        /// <summary>
        /// Keyed by tournament number; each list element is one ranked party's members, and its
        /// list index is the raw ranking position (0 = first).
        /// </summary>
        private static CompactDictionary<int, List<OfficialPvPteamMemberData[]>> m_PvPDataList = null;
        /// <summary>
        /// Keyed by tournament number; each list holds up to eight numbers in ranking order, and
        /// AddPvPRankingIcon compares them against a player's guildNo.
        /// </summary>
        private static CompactDictionary<int, List<int>> m_GvGDataList;

        /// <summary>
        /// Only the PvP dictionary is checked, but UpdatePvPData assigns both dictionaries one
        /// after the other with no yield between them, so both are set together.
        /// </summary>
        public static bool isPvPDataLoaded { get { return m_PvPDataList != null; } }

        private static SiegeFortSimpleInfo[] m_FortInfoArray;

        public static bool isSiegeFortInfoLoaded { get { return m_FortInfoArray != null; } }

        /// <summary>
        /// Shared by every instance and created lazily by the first AddIcon call; it is kept across
        /// scene loads and stays inactive.
        /// </summary>
        private static AtlasImage originSprite;//スプライトのコピー元

        private static Action<SiegeFortSimpleInfo[]> imf;

        private RectTransform nameLeftAnchor { get { return _nameLeftAnchor; } }
        private RectTransform nameRightAnchor { get { return _nameRightAnchor; } }
        private RectTransform guildLeftAnchor { get { return _guildLeftAnchor; } }
        private RectTransform guildRightAnchor { get { return _guildRightAnchor; } }

        /// <summary>
        /// Any value outside the four handled cases returns null.
        /// </summary>
        private RectTransform GetAnchor(IconPositionType posType)
        {
            switch (posType)
            {
                case IconPositionType.NameLeft: return nameLeftAnchor;
                case IconPositionType.NameRight: return nameRightAnchor;
                case IconPositionType.GuildNameLeft: return guildLeftAnchor;
                case IconPositionType.GuildNameRight: return guildRightAnchor;
            }

            return null;
        }

        /// <summary>
        /// The template is cloned with Instantiate, so each icon gets its size and raycast setting
        /// from it. The clone also copies the template's inactive state, so it stays hidden until
        /// something activates it, such as SetAllEnable.
        /// </summary>
        public void AddIcon(IconPositionType iconPosType, string spriteName, IconType iconType)
        {
            if (originSprite == null)
            {
                //元のアイコン生成
                var go = new GameObject("OverheadIcon", typeof(RectTransform));
                originSprite = go.AddComponent<AtlasImage>();
                originSprite.rectTransform.sizeDelta = new Vector2(30f, 30f);
                originSprite.raycastTarget = false;
                GameObject.DontDestroyOnLoad(originSprite.gameObject);
                originSprite.gameObject.SetActive(false);
            }
            // With a null anchor the clone is created without a parent.
            AtlasImage img = GameObject.Instantiate(originSprite, GetAnchor(iconPosType));
            AtlasResources.inst.SetMainSpriteAtlas(img, spriteName);
            iconList.Add(new LifeBarIcon(img, iconType));//追加された順番にロードする
        }

        /// <summary>すべてのアイコンを削除する</summary>
        public void ClearIcon()
        {
            for (int i = 0; i < iconList.Count; i++)
                Destroy(iconList[i].image.gameObject);
            iconList.Clear();
        }

        /// <summary>
        /// 配置済みのアイコンを削除する
        /// </summary>
        /// <param name="iconType">アイコンタイプを指定して、該当のタイプのみ削除する</param>
        public void ClearIcon(IconType iconType, string name = null)
        {
            // An icon matches when its type shares any bit with iconType and, if a name is given,
            // its sprite name equals it. A null name removes every icon of the matching types.
            iconList.RemoveAll(iconInfo =>
            {
                if ((iconInfo.type & iconType) != 0)
                {
                    if (name == null || iconInfo.image.spriteName == name)
                    {
                        Destroy(iconInfo.image.gameObject);
                        return true;
                    }
                }
                return false;
            });
        }

        /// <summary>
        /// IconTypeのアイコンを作成済みかどうか
        /// </summary>
        public bool ExistIcon(IconType iconType)
        {
            // True if any icon shares at least one flag bit with iconType.
            return iconList.Exists(iconInfo => { return (iconInfo.type & iconType) != 0; });
        }

        /// <summary>
        /// The delegate is called once per icon with that icon's type, so icons of the same type
        /// always end up with the same visibility.
        /// </summary>
        public void SetAllEnable(Func<IconType, bool> settingFunc)
        {
            for (int i = 0; i < iconList.Count; i++)
            {
                var iconInfo = iconList[i];
                iconInfo.image.gameObject.SetActive(settingFunc.Invoke(iconInfo.type));
            }
        }

        //属性
        public bool AddElementIcon(FieldPlayerController playerCtrl)
        {
            // Skipped once an NPC has set initialized, and also when the element maps to the same
            // sprite as Unattributed1.
            if (initialized) return false;
            var spriteName = CommonUtil.GetElementIconName((ElementType)playerCtrl.monster.def_element_no);
            if (spriteName == CommonUtil.GetElementIconName(ElementType.Unattributed1)) return false;
            AddIcon(IconPositionType.NameLeft, spriteName, IconType.PROPERTY);
            return true;
        }

        //職
        public bool AddTypeIcon(FieldPlayerController playerCtrl)
        {
            if (initialized) return false;
            // The race value indexes RaceIconPash, so values at or past its length, or an empty
            // entry, add nothing.
            if (playerCtrl.monster.race >= DispItemBarBase.RaceIconPash.Length) return false;
            var spriteName = DispItemBarBase.RaceIconPash[playerCtrl.monster.race];
            if (string.IsNullOrEmpty(spriteName)) return false;
            // Uses the same PROPERTY flag as the element icon, so ClearIcon(IconType.PROPERTY)
            // removes both.
            AddIcon(IconPositionType.NameLeft, spriteName, IconType.PROPERTY);
            return true;
        }

        public void PvPRankingIconUpdate(FieldPlayerController parentCtrl)
        {
            // Old ranking icons are removed at once, before the data check, so a player with no
            // current ranking loses the icon.
            ClearIcon(IconType.ORDER);
            if (isPvPDataLoaded)
            {
                AddPvPRankingIcon(parentCtrl);
            }
            else
            {
                CommonUtilBase.StartCoroutine(AddPvPRankingIconTask(parentCtrl));
            }
        }

        /// <summary>
        /// The coroutine runs on CommonUtilBase rather than on this component, so it also ends when
        /// this object or the player is destroyed; Unity's overloaded null comparison detects that.
        /// </summary>
        private IEnumerator AddPvPRankingIconTask(FieldPlayerController parentCtrl)
        {
            yield return new WaitUntil(() => this == null || parentCtrl == null || isPvPDataLoaded);

            if (this != null && parentCtrl != null)
            {
                AddPvPRankingIcon(parentCtrl);
            }
        }

        /// <summary>
        /// For each tournament it finds the player's raw ranking index, converts it with ConvRank,
        /// and adds an order icon when the result is between 0 and 3.
        /// </summary>
        private void AddPvPRankingIcon(FieldPlayerController parentCtrl)
        {
            var charaNo = parentCtrl.fieldPlayer.playerNo;
            var guildNo = parentCtrl.fieldPlayer.guildNo;

            CompactDictionary<OfficialPvElement, int> pvpResult = new CompactDictionary<OfficialPvElement, int>();

            foreach (var kv in m_PvPDataList.GetEnumerable())
            {
                int find = -1;
                var list = kv.Value;
                int index = 0;

                // The break only leaves the member loop, and the scan goes on through later
                // parties, so find ends as the index of the last party that contains the
                // character.
                foreach (var data in list)
                {
                    foreach (var member in data)
                    {
                        if (member.char_no == charaNo)
                        {
                            find = index;
                            break;
                        }
                    }

                    index++;
                }

                // The returned entry is used without a null check, so every key in the ranking
                // tables has to exist in officialPvData.
                var element = GlobalResources.instance.officialPvData.find(kv.Key);
                find = this.ConvRank(find, element.IsTournament);
                if (find >= 0)
                {
                    AddOrderIcon(element.tournament_type, find);
                }
            }

            // For guild tournaments the match is the position of the player's guildNo in the
            // stored list.
            foreach (var kv in m_GvGDataList.GetEnumerable())
            {
                int find = -1;
                var list = kv.Value;
                int index = 0;

                foreach (var data in list)
                {
                    if (guildNo == data)
                    {
                        find = index;
                        break;
                    }

                    index++;
                }

                var element = GlobalResources.instance.officialPvData.find(kv.Key);
                find = this.ConvRank(find, element.IsTournament);
                if (find >= 0)
                {
                    pvpResult.Add(element, find);
                    AddOrderIcon(element.tournament_type, find);
                }
            }
        }

        /// <summary>
        /// For a tournament, raw index 0 becomes 0, 1 becomes 1, 2–3 become 2 and 4–7 become 3,
        /// because each index is compared against 2^i. For example, index 5 fails against 1, 2 and
        /// 4 but is below 8, so it returns 3. Index 8 or more returns -1. For a non-tournament, 0–3
        /// pass unchanged and 4 or more return -1.
        /// </summary>
        private int ConvRank(int rank, bool isTournament)
        {
            if (rank < 0) return -1;

            if (isTournament)
            {
                if (rank >= 8) return -1;
                for (int i = 0; i < 4; i++)
                {
                    if (rank < Math.Pow(2, i))
                    {
                        return i;
                    }
                }
            }
            else
            {
                if (rank >= 4) return -1;
            }

            return rank;
        }

        /// <summary>
        /// The sprite name is a prefix chosen by tournament type plus the one-based rank, so rank 0
        /// with LARGE gives "order_b_1". Team types go left of the guild name and individual types
        /// go left of the character name.
        /// </summary>
        private bool AddOrderIcon(OfficialPvElement.TournamentType orderIconType, int rank)
        {
            if (rank < 0 || rank > 3) return false;

            //スプライト名
            var spriteName = string.Empty;
            //アイコン位置
            IconPositionType iconPos;

            switch (orderIconType)
            {
                case OfficialPvElement.TournamentType.LARGE:
                    spriteName += "order_b_";
                    iconPos = IconPositionType.GuildNameLeft;
                    break;
                case OfficialPvElement.TournamentType.SMALL:
                    spriteName += "order_c_";
                    iconPos = IconPositionType.GuildNameLeft;
                    break;
                case OfficialPvElement.TournamentType.INDIVIDUAL_LARGE:
                    spriteName += "order_a_";
                    iconPos = IconPositionType.NameLeft;
                    break;
                case OfficialPvElement.TournamentType.INDIVIDUAL_SMALL:
                    spriteName += "order_d_";
                    iconPos = IconPositionType.NameLeft;
                    break;
                default:
                    return false;
            }

            spriteName += (rank + 1).ToString();
            AddIcon(iconPos, spriteName, IconType.ORDER);

            return true;
        }

        /// <summary> 防衛施設アイコン </summary>
        public void SiegeIconUpdate(FieldPlayerController parentCtrl)
        {
            // Only an OPC that has already been initialized is skipped; any other player goes on
            // to the fort lookup.
            if (parentCtrl.IsOPC && initialized)
            {
                return;
            }
            if (isSiegeFortInfoLoaded)
            {
                AddSiegeIcon(parentCtrl);
            }
            else
            {
                CommonUtilBase.StartCoroutine(AddSiegeIconTask(parentCtrl));
            }

        }

        private IEnumerator AddSiegeIconTask(FieldPlayerController parentCtrl)
        {
            yield return new WaitUntil(() => this == null || parentCtrl == null || isSiegeFortInfoLoaded);

            if (this != null && parentCtrl != null)
            {
                AddSiegeIcon(parentCtrl);
            }
        }

        /// <summary>
        /// The previous tower icon is cleared here rather than in SiegeIconUpdate, so while the
        /// data is still loading the old icon stays visible.
        /// </summary>
        private void AddSiegeIcon(FieldPlayerController parentCtrl)
        {
            ClearIcon(IconType.TOWER);

            int alliNo = parentCtrl.fieldPlayer.alliNo;
            // Players with no alliance number (zero or less) get no tower icon.
            if (alliNo <= 0)
                return;

            // Only the first fort owned by the player's alliance gets an icon.
            foreach (var data in m_FortInfoArray)
            {
                if (data.owner_allience_no == alliNo)
                {
                    AddSiegeIcon(data.fort_no);
                    break;
                }
            }
        }

        private bool AddSiegeIcon(int siegeFortsID)
        {
            //テーブルのどこ引いても取ってこれるので、誰かが占領している場所なら大監獄とか調べなくても付けちゃおう。
            var siegeFortsData = GlobalResources.instance.siegeFortsData.Find(siegeFortsID);
            // If the fort number is missing from siegeFortsData, nothing is added and false is
            // returned.
            if (siegeFortsData == null)
                return false;

            //所持ギルドなのでギルド名が出てる方に表記する
            AddIcon(IconPositionType.GuildNameRight, siegeFortsData.owner_icon_path, IconType.TOWER);
            return true;
        }

        //チームデスマッチ
        public void TeamDeathMatchIconUpdate(FieldPlayerController parentCtrl)
        {
            // The icon is cleared before the rule checks, so leaving a team-rule room removes the
            // flag.
            ClearIcon(IconType.TEAMDEATHMATCH);

            //チームデスマッチルールかどうか
            if (SceneManager.roomDetailInfo == null)
            {
                return;
            }
            var roomDetailInfo = SceneManager.roomDetailInfo.Value;
            switch (roomDetailInfo.roomMode)
            {
                case PvpRoomMode.Pvp:
                case PvpRoomMode.Officialpvp:
                    break;
                default:
                    return;
            }
            switch (roomDetailInfo.rule)
            {
                case FieldVsRule.TeamDecathlon:
                case FieldVsRule.TeamDeathmatch:
                    break;
                default:
                    return;
            }

            // GetTeamIndex needs the dungeon controller, so without one the icon is added later by
            // the waiting coroutine.
            if (GameSystem.inst.dungeonController != null)
            {
                AddTeamDeathMatchIcon(parentCtrl);
            }
            else
            {
                CommonUtilBase.StartCoroutine(AddTeamDeathMatchIconTask(parentCtrl));
            }
        }

        private IEnumerator AddTeamDeathMatchIconTask(FieldPlayerController parentCtrl)
        {
            // Waiting also stops on logout, so the coroutine cannot wait forever. The icon is
            // added only if the dungeon controller actually appeared.
            yield return new WaitUntil(() => this == null || parentCtrl == null || GameSystem.inst.dungeonController != null || !NetManager.inst.isLogin);

            if (this != null && parentCtrl != null && GameSystem.inst.dungeonController != null)
            {
                // The icon is cleared again because another update may have added a flag while
                // this coroutine was waiting.
                ClearIcon(IconType.TEAMDEATHMATCH);
                AddTeamDeathMatchIcon(parentCtrl);
            }
        }

        private bool AddTeamDeathMatchIcon(FieldPlayerController playerCtrl)
        {
            if (GameSystem.inst.dungeonController == null) return false;
            if (playerCtrl.fieldPlayer.teamType == GameConstants.TeamType.Empty) return false;
            // Team index 0, 1 and 2 map to the red, blue and green flags; any other index adds
            // nothing and returns false.
            switch (GameSystem.inst.dungeonController.GetTeamIndex(playerCtrl.fieldPlayer.teamType))
            {
                case 0:
                    AddIcon(IconPositionType.NameLeft, "wvw_flag_red", IconType.TEAMDEATHMATCH);
                    break;
                case 1:
                    AddIcon(IconPositionType.NameLeft, "wvw_flag_blue", IconType.TEAMDEATHMATCH);
                    break;
                case 2:
                    AddIcon(IconPositionType.NameLeft, "wvw_flag_green", IconType.TEAMDEATHMATCH);
                    break;
                default:
                    return false;
            }
            return true;
        }

        public void WvWForceIconUpdate(FieldPlayerController parentCtrl)
        {
            ClearIcon(IconType.WVW);
            // The force icon is shown only on a WvW server group and only when ASF mode is off;
            // otherwise the clear above leaves no WvW icon.
            if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo) && !PlannerSetting.instance.isWvWASFMode)
            {
                AddWvWForceIcon(parentCtrl);
            }
        }

        private bool AddWvWForceIcon(FieldPlayerController playerCtrl)
        {
            string spriteName;
            // The local player's rank comes from its own status. Other players use their WvW data
            // when it is present and rank 0 otherwise.
            if (playerCtrl.isOwnPC)
            {
                spriteName = WvWForceInfoControler.GetForceIconName((int)playerCtrl.fieldPlayer.teamType, PlayerController.inst.playerStatus.WvWRankId);
            }
            else if (playerCtrl.WvWPlayerData != null)
            {
                spriteName = WvWForceInfoControler.GetForceIconName((int)playerCtrl.fieldPlayer.teamType, playerCtrl.WvWPlayerData.RankId);
            }
            else
            {
                spriteName = WvWForceInfoControler.GetForceIconName((int)playerCtrl.fieldPlayer.teamType, 0);
            }

            // An empty sprite name from GetForceIconName adds nothing.
            if (string.IsNullOrEmpty(spriteName)) return false;

            AddIcon(IconPositionType.NameLeft, spriteName, IconType.WVW);
            return true;
        }

        public void Ev201509RewardIconUpdate(FieldPlayerController parentCtrl)
        {
            // The same rule as SiegeIconUpdate applies: only an initialized OPC is skipped.
            if (parentCtrl.IsOPC && initialized)
            {
                return;
            }
            // The old event icon is cleared only after the server reply arrives, and not at all if
            // this object or the player was destroyed meanwhile.
            CommonUtilBase.StartCoroutine(UpdateEv201509RewardIcon((icon_no) =>
            {
                if (this == null || parentCtrl == null)
                {
                    return;
                }
                ClearIcon(IconType.EV201509);
                AddEv201509RewardIcon(icon_no);
            }, parentCtrl));
        }

        private IEnumerator UpdateEv201509RewardIcon(Action<int> action, FieldPlayerController parentCtrl)
        {
            // icon_no stays 0 if the response callback never assigns it, and 0 fails the range
            // check in AddEv201509RewardIcon, so no icon is added.
            var icon_no = 0;
            yield return CommonApi.Event201509GetRewardIconStart(
                new Action<Event201509GetRewardIconResponse>((obj) => { icon_no = obj.icon_no; }),
                parentCtrl.fieldPlayer.playerNo
            );

            action(icon_no);
        }

        /// <summary>
        /// Values 1, 2 and 3 map to different crown sprites, all placed left of the name. Anything
        /// outside 1–3 returns false, after the caller has already cleared the previous icon.
        /// </summary>
        private bool AddEv201509RewardIcon(int icon_no)
        {
            if (icon_no < 1 || icon_no > 3)
            {
                return false;
            }

            string spriteName = string.Empty;
            IconPositionType pos;
            switch (icon_no)
            {
                case 1:
                    spriteName = "pvp_crown3";
                    pos = IconPositionType.NameLeft;
                    break;
                case 2:
                    spriteName = "pvp_crown1";
                    pos = IconPositionType.NameLeft;
                    break;
                case 3:
                    spriteName = "pvp_crown2";
                    pos = IconPositionType.NameLeft;
                    break;
                default:
                    return false;
            }
            AddIcon(pos, spriteName, IconType.EV201509);

            return true;
        }

        public void UpdateNicoEventIcon(FieldPlayerController parentCtrl)
        {
            ClearIcon(IconType.NICO_EVENT);
            AddNicoEventIcon(parentCtrl);
        }

        private void AddNicoEventIcon(FieldPlayerController parentCtrl)
        {
            // Nothing is added when the event menu manager is absent or has no team info for the
            // player's team.
            if (NicoEventMenuManager.m_instance == null)
            {
                return;
            }
            var teamInfo = NicoEventMenuManager.m_instance.GetTeamInfo(parentCtrl.fieldPlayer.teamType);
            if (teamInfo == null)
            {
                return;
            }
            AddIcon(IconPositionType.NameLeft, teamInfo.Value.PlayerIconPath, IconType.NICO_EVENT);
        }

        public void PvpLeaderIconUpdate(FieldPlayerController parentCtrl)
        {
            ClearIcon(IconType.PVP_LEADER);

            // PvController.m_inst is tested with Unity's implicit bool, so a destroyed controller
            // counts as absent.
            if (PvController.m_inst && PvController.m_inst.IsTeamLeader(
                    parentCtrl.fieldPlayer.playerNo,
                    parentCtrl.fieldPlayer.teamType)
                ) {
                AddIcon(IconPositionType.NameLeft, "CrownIcon", IconType.PVP_LEADER);
            }
        }

        /// <summary>
        /// The condition name is used directly as the sprite name. Calling this twice with the same
        /// name creates two icons.
        /// </summary>
        public void StatusEffectCreate(string conditionName)
        {
            if (string.IsNullOrEmpty(conditionName))
            {
                return;
            }

            AddIcon(IconPositionType.NameRight, conditionName, IconType.STATUS_EFFECT);
        }

        public void StatusEffectDelete(string conditionName)
        {
            if (string.IsNullOrEmpty(conditionName))
            {
                return;
            }
            // Matching is by sprite name, so every icon created for this condition is removed,
            // including duplicates.
            ClearIcon(IconType.STATUS_EFFECT, conditionName);
        }

        public void CreateGeneralIcon(string name)
        {
        }

        public void DeleteGeneralIcon()
        {
            
        }

        #region Update pvp data
        /// <summary>
        /// Ranking data is collected into local dictionaries and published to the static fields
        /// only at the end, so readers never see a half-filled table. Tournament types other than
        /// the four handled ones are skipped.
        /// </summary>
        public static IEnumerator UpdatePvPData()
        {
            var pvpDatas = GlobalResources.instance.officialPvData.GetTournamentIconPeriod(SceneManager.serverTimeManager.SeverTime);

            CompactDictionary<int, List<OfficialPvPteamMemberData[]>> pvpDataList = new CompactDictionary<int, List<OfficialPvPteamMemberData[]>>();
            CompactDictionary<int, List<int>> gvgDataList = new CompactDictionary<int, List<int>>();

            foreach (var pvpData in pvpDatas)
            {
                //部門の種類で取ってくるランキングを切り替える
                PvpTotalRankingCorse corse;
                switch (pvpData.tournament_type)
                {
                    case OfficialPvElement.TournamentType.INDIVIDUAL_LARGE:
                    case OfficialPvElement.TournamentType.INDIVIDUAL_SMALL:
                        corse = PvpTotalRankingCorse.OPvPFinal;
                        break;
                    case OfficialPvElement.TournamentType.LARGE:
                    case OfficialPvElement.TournamentType.SMALL:
                        corse = PvpTotalRankingCorse.OGvGFinal;
                        break;
                    default:
                        continue;
                }

                //特定の大会から8位までの情報引っ張る
                PvpTotalRanking[] rankingDatas = new PvpTotalRanking[0];
                // The array starts empty, so if the callback never fires the tournament is still
                // recorded with an empty list.
                yield return CommonApi.PvpGetTotalRankingStart(
                    new Action<PvpTotalRanking[]>(dst => { rankingDatas = dst; }),
                    corse,
                    pvpData.tournament_no);

                if (corse == PvpTotalRankingCorse.OPvPFinal)
                {
                    var mem = new List<OfficialPvPteamMemberData[]>();
                    //個人戦はパーティー情報が必要なので、キャラが何位かを調べた後パーティー情報を引く
                    for (int index = 0; index < rankingDatas.Length; index++)
                    {
                        // At most the first eight ranking entries are used, the range that
                        // ConvRank can turn into an icon rank.
                        if (index >= 8) break;
                        var rankingData = rankingDatas[index];
                        
                        // One member request is made per ranked entry, in ranking order. A party's
                        // list index therefore matches its ranking position only if every request
                        // calls back.
                        yield return CommonApi.OPvPGetMemberinfo(new Action<OfficialPvPteamMemberData[]>(
                            dst => { mem.Add(dst); }),
                            pvpData.tournament_no,
                            rankingData.character_no);
                    }

                    pvpDataList.Add(pvpData.tournament_no, mem);
                }
                else
                {
                    var guild = new List<int>();

                    //ギルド戦はキャラの順位だけ分かればギルドも判定できる。

                    for (int index = 0; index < rankingDatas.Length; index++)
                    {
                        if (index >= 8) break;
                        var rankingData = rankingDatas[index];
                        // The ranking's character_no values are stored as they are, and these are
                        // the numbers compared with guildNo.
                        guild.Add(rankingData.character_no);
                    }

                    gvgDataList.Add(pvpData.tournament_no, guild);
                }
            }

            m_PvPDataList = pvpDataList;
            m_GvGDataList = gvgDataList;
        }
        #endregion
        #region Update siege fort info

        /// <summary>
        /// The fort array is set only when the listing callback runs; from then on
        /// isSiegeFortInfoLoaded is true, and any waiting AddSiegeIconTask coroutines go ahead.
        /// </summary>
        public static Coroutine UpdateSiegeFortInfo()
        {
            return CommonApi.FortInfoListingStart(
                new System.Action<SiegeFortSimpleInfo[]>(arg1 =>
                {
                    m_FortInfoArray = arg1;
                })
            );
        }

        #endregion
    }
}
