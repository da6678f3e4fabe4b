/*
 * Queues and plays tutorial movies when game events ("phenomena") meet the conditions in the
 * global tutorial movie table, and records each movie's progress per player in a file. GetInstance
 * creates a single scene-persistent component, and its Awake maps each phenomenon to a handler and
 * groups the table's movie ids by phenomenon. It then starts LoadSystemData, which loads or
 * creates the save file and requeues movies that were met but not played. HandleRequest sends an
 * event to its handler, which usually runs the Conditional coroutine and, on a match, marks the
 * movie met, saves the file and queues it in id order. Update starts CompulsionMoviePlay for the
 * head of the queue, one movie at a time; each movie is then marked played, saved and removed from
 * the queue.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System;

public class AppMovieSystem : MonoBehaviour
{
    [Serializable]
    public struct AppMovieData
    {
        /// <summary>
        /// Holds one entry per movie id. It stays null until LoadSystemData finishes, and
        /// Conditional returns early while it is null.
        /// </summary>
        public List<MovieInfo> movieInfo; // 現在経過中の情報
    }

    /// <summary>
    /// This is a struct, so changing an entry means copying it from the list, changing the copy and
    /// writing it back, as SetMeet and CompulsionMoviePlay do.
    /// </summary>
    public struct MovieInfo
    {
        public int id; // シナリオ番号
        public bool isMeet;   // 初回を見たか
        public bool isPlay;   // 一度でも見たか

        public MovieInfo(int id, bool isMeet, bool isPlay)
        {
            this.id = id;
            this.isMeet = isMeet;
            this.isPlay = isPlay;
        }
    }


    /// <summary>
    /// Set per player once the achievement fetch in LoadSystemData completes; for player number 123
    /// it is persistentDataPath + "/123_MovieListData.dat".
    /// </summary>
    string serializeDataPath;

    /// <summary>
    /// Set only by GetInstance.
    /// </summary>
    private static AppMovieSystem instance = null;

    private AppMovieData appMovieData;
    private const string FileName = "_MovieListData.dat";

    /// <summary>
    /// Stays false unless the constant "AppTutorialMovieSystemEnable" is 1; while it is false,
    /// HandleRequest and Update do nothing.
    /// </summary>
    private bool isAppSystemEnable;
    /// <summary>
    /// Keeps Update and NpcTalk from starting a second playback while one is running.
    /// </summary>
    private bool isMoviePlaying;

    /// <summary>
    /// 実行 キュー型
    /// </summary>
    private List<PlayList> MovieList = new List<PlayList>();
    /// <summary>
    /// 実行定義
    /// </summary>
    CompactDictionary<MovieSystem.Phenomenon, Command> execMovie = new CompactDictionary<MovieSystem.Phenomenon, Command>();

    /// <summary>
    /// 現象とIDリスト 高速参照用
    /// </summary>
    CompactDictionary<MovieSystem.Phenomenon, List<int>> phenomenonList = new CompactDictionary<MovieSystem.Phenomenon, List<int>>();

    /// <summary>
    /// キュー型 基底
    /// </summary>
    public class PlayList
    {
        public int id;
        /// <summary>
        /// A path starting with "local@" is opened through LoginWebShop after the prefix is
        /// removed; any other path goes to MovieWeb.
        /// </summary>
        public string path;

        public PlayList(int id, string path)
        {
            this.id = id;
            this.path = path;
        }
    }
    /// <summary>
    /// 実行定義
    /// </summary>
    delegate void Command(int number);

    /// <summary>
    /// AddComponent runs Awake straight away on the new active object, so the lookup tables are
    /// built before the instance is returned.
    /// </summary>
    public static AppMovieSystem GetInstance()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("AppMovieSystem");
            instance = go.AddComponent<AppMovieSystem>();
        }

        return instance;
    }

    public void Awake()
    {
        // Keeps the component alive across scene loads, so the queue and the loaded save data
        // persist between scenes.
        DontDestroyOnLoad(gameObject);

            #region - 現象処理 格納 -
        execMovie = new CompactDictionary<MovieSystem.Phenomenon, Command>();
        execMovie[MovieSystem.Phenomenon.None] = None;              // 現象：無し
        execMovie[MovieSystem.Phenomenon.Achievement] = Achievement;// 現象：称号
        execMovie[MovieSystem.Phenomenon.NpcTalk] = NpcTalk;        // 現象：NPC
        execMovie[MovieSystem.Phenomenon.Growth] = LevelUp;         // 現象：育成
        execMovie[MovieSystem.Phenomenon.QuestStart] = MapIn;       // 現象：フィールド突入
        // The handler names differ from the phenomena: Growth calls LevelUp, QuestStart calls
        // MapIn and QuestClear calls QuestTransfer.
        execMovie[MovieSystem.Phenomenon.QuestClear] = QuestTransfer;// 現象：クエスト終了後遷移画面
        execMovie[MovieSystem.Phenomenon.BagFull] = BagFull;        // 現象：バッグ誘発
        #endregion

        // Ids keep the table's order within each phenomenon; Conditional scans them in that order,
        // so the first movie that qualifies wins.
        AppTutorialMovieData mData = GlobalResources.instance.appTutorialMovieData;
        for (int i = 0; i < mData.element_count; i++)
        {
            if (phenomenonList.ContainsKey((MovieSystem.Phenomenon)mData.elements[i].phenomenon))
            {
                phenomenonList[(MovieSystem.Phenomenon)mData.elements[i].phenomenon].Add(mData.elements[i].id);
            }
            else
            {
                List<int> tList = new List<int>();
                tList.Add(mData.elements[i].id);
                phenomenonList.Add((MovieSystem.Phenomenon)mData.elements[i].phenomenon, tList);
            }
        }

        // Loading runs as a coroutine, so events handled before it finishes see a null movieInfo.
        StartCoroutine(LoadSystemData(mData));

        ConstElement element = GlobalResources.instance.constData.Find("AppTutorialMovieSystemEnable");
        if (element != null)
        {
            // int.Parse throws if the value is not numeric; if the constant is missing, the system
            // stays disabled.
            isAppSystemEnable = int.Parse(element.value[0]) == 1 ? true : false;
        }
    }

    /// <summary>
    /// データ読込
    /// </summary>
    IEnumerator LoadSystemData(AppTutorialMovieData data)
    {
        // Shows the connecting dialog while the achievement list request finishes, then removes it
        // before the save file is read.
        CommonUtilBase.CreateConnectDialog();
        int[] achieveList = null;
        yield return CommonApi.AchieveGetClearListStart((arg1) =>
        {
            achieveList = arg1;
        });
        CommonUtilBase.DeleteConnectDialog();

        serializeDataPath = Application.persistentDataPath + "/" + NetManager.inst.mainPlayer.playerNo + FileName;
        if (System.IO.File.Exists(serializeDataPath))
        {
            // Table ids missing from the saved file are appended with both flags false, so new
            // movies start out unseen.
            appMovieData = CommonUtilBase.Deserialize<AppMovieData>(serializeDataPath);
            for (int i = 0; i < data.element_count; i++)
            {
                if (!appMovieData.movieInfo.Any(arg => arg.id == data.elements[i].id))
                    appMovieData.movieInfo.Add(new MovieInfo(data.elements[i].id, false, false));
            }
            // Requeues movies that were met but never played, for example when the app closed
            // before playback; ids no longer in the table are skipped.
            for (int i = 0; i < appMovieData.movieInfo.Count; i++)
            {
                if (appMovieData.movieInfo[i].isPlay == false)
                {
                    if(appMovieData.movieInfo[i].isMeet)
                    {
                        AppTutorialMovieElement element = data.find(appMovieData.movieInfo[i].id);
                        if (element == null)
                        {
                            continue;
                        }


                        AddMovie(new PlayList(element.id, element.path));
                    }
                }
            }
        }
        else
        {
            // On the first run, creates an unseen entry for every table movie and writes the file
            // at once.
            appMovieData.movieInfo = new List<MovieInfo>();
            for (int i = 0; i < data.element_count; i++)
            {
                MovieInfo linkData;
                linkData.id = data.elements[i].id;
                linkData.isMeet = false;
                linkData.isPlay = false;

                appMovieData.movieInfo.Add(linkData);
            }
            CommonUtilBase.Seialize(serializeDataPath, appMovieData);
        }
    }

    /// <summary>
    /// 現象要求
    /// </summary>
    public void HandleRequest(MovieSystem.Phenomenon phenomenon, int number = 0)
    {
        // Drops the event when the system is disabled or no movie is registered for this
        // phenomenon.
        if (!isAppSystemEnable)
            return;
        if (!phenomenonList.ContainsKey(phenomenon))
            return;

        execMovie[phenomenon](number);
    }

    /// <summary>
    /// ID順で並び替えながら追加
    /// </summary>
    public void AddMovie(PlayList list)
    {
        // Keeps the queue in ascending id order, so the lowest id plays first; the same id can be
        // added twice.
        MovieList.Add(list);
        if (MovieList.Count > 1)
            MovieList.Sort(delegate (PlayList a, PlayList b) { return a.id - b.id; });
    }

    /// <summary>
    /// 条件チェック
    /// </summary>
    public IEnumerator Conditional(Action<bool, int> result, MovieSystem.Phenomenon phenomenon, int value)
    {
        // Returns without calling result while the save data is still loading, so the caller's
        // callback never runs.
        if (appMovieData.movieInfo == null)
            yield break;

        // Stays true only if every movie for this phenomenon is marked played; in that case the
        // result is (false, 0) and the conditions are not checked.
        bool isPlayed = true;
        for (int i = 0; i < phenomenonList[phenomenon].Count; i++)
        {
            AppTutorialMovieElement element = GlobalResources.instance.appTutorialMovieData.find(phenomenonList[phenomenon][i]);
            for (int j = 0; j < appMovieData.movieInfo.Count; j++)
            {
                if (appMovieData.movieInfo[j].id == element.id)
                {
                    if (appMovieData.movieInfo[j].isPlay == false)
                    {
                        isPlayed = false;
                    }
                }
            }
        }
        if (isPlayed)
        {
            result(false, 0);
            yield break;
        }

        int[] achieveList = null;
        bool isCheck = false;
        // Fetches the cleared achievements only for Achievement and QuestStart; for other
        // phenomena achieveList stays null and the notClear check is skipped.
        if (phenomenon == MovieSystem.Phenomenon.Achievement ||
            phenomenon == MovieSystem.Phenomenon.QuestStart)
        {
            isCheck = true;
            yield return CommonApi.AchieveGetClearListStart((arg1) =>
            {
                achieveList = arg1;
            });
        }

        bool notClear;
        // 解除条件
        bool[] lamp = new bool[3] { false, false, false };
        int lampCount = 0;
        int movieIndex = -1;

        List<string> expList;

        for (int i = 0; i < phenomenonList[phenomenon].Count; i++)
        {
            AppTutorialMovieElement element = GlobalResources.instance.appTutorialMovieData.find(phenomenonList[phenomenon][i]);

            // セット済みは無視
            if(isMeetMovie(element.id))
            {
                continue;
            }

            // notClear becomes true when the element's notClear achievement id is already cleared;
            // most conditions then stop counting.
            notClear = false;

            if (isCheck)
            {
                // 非クリアの場合無視
                if (element.notClear != 0)
                {
                    for (int j = 0; j < achieveList.Length; j++)
                    {
                        if (achieveList[j] == element.notClear)
                        {
                            notClear = true;
                            break;
                        }
                    }
                }
            }

            for (int j = 0; j < element.expression.Length; j++)
            {
                switch(element.expressionType[j])
                {
                    // なし
                    case (int)MovieSystem.Expression.None:
                        // Counts only when an earlier condition was already met. For example,
                        // [Select(match), None, None] fills lamps 0, 1 and 2, but a leading None
                        // fills nothing.
                        if (!notClear)
                        {
                            if (lampCount != 0)
                            {
                                lamp[lampCount] = true;
                                lampCount++;
                            }
                        }
                        break;

                    // ID指定
                    case (int)MovieSystem.Expression.Select:
                        if (!notClear)
                        {
                            // Met when the expression number equals the value passed in with the
                            // event.
                            if (element.expression[j] != string.Empty && int.Parse(element.expression[j]) == value)
                            {
                                lamp[lampCount] = true;
                                lampCount++;
                            }
                        }
                        break;

                    // 育成度指定
                    case (int)MovieSystem.Expression.GrethLevel:
                        if (!notClear)
                        {
                            // Met when the player's level is at least the number; "10" is met at
                            // level 12.
                            if (element.expression[j] != string.Empty && int.Parse(element.expression[j]) <= PlayerController.inst.playerStatus.level)
                            {
                                lamp[lampCount] = true;
                                lampCount++;
                            }
                        }
                        break;

                    // 育成者タイプ
                    case (int)MovieSystem.Expression.GrethType:
                        if (!notClear)
                        {
                            if (element.expression[j] != string.Empty)
                            {
                                // A pipe-separated list of feature numbers, where empty pieces are
                                // ignored; "1|3" is met when featureNo is 1 or 3.
                                expList = element.expression[j].Split('|').ToList();
                                if (expList.Any(arg => arg != string.Empty && int.Parse(arg) == PlayerController.inst.playerStatus.featureNo))
                                {
                                    lamp[lampCount] = true;
                                    lampCount++;
                                }
                            }
                        }
                        break;

                    // 育成条件指定
                    case (int)MovieSystem.Expression.GrethSelect:
                        if (!notClear)
                        {
                            if (element.expression[j] != string.Empty)
                            {
                                expList = element.expression[j].Split('|').ToList();
                                if(expList.Any(arg => arg != string.Empty && int.Parse(arg) == value))
                                {
                                    lamp[lampCount] = true;
                                    lampCount++;
                                    // This break only leaves the switch, the same as the break
                                    // after the block.
                                    break;
                                }
                            }
                        }
                        break;

                    // 未設定
                    case (int)MovieSystem.Expression.UnSet:
                        {
                            // Ignores notClear; met while PlayerPrefs has no key made of the
                            // player number plus "_NonUseChatPlayer".
                            if (!PlayerPrefs.HasKey(NetManager.inst.mainPlayer.playerNo + "_NonUseChatPlayer"))
                            {
                                lamp[lampCount] = true;
                                lampCount++;
                            }
                        }
                        break;

                    // 称号条件
                    case (int)MovieSystem.Expression.Achievement:
                        for (int k = 0; k < achieveList.Length; k++)
                        {
                            if (!notClear)
                            {
                                // Met when the expression's achievement id is among the cleared
                                // ones; the break stops the scan so the condition counts only
                                // once.
                                if (element.expression[j] != string.Empty && achieveList[k] == int.Parse(element.expression[j]))
                                {
                                    lamp[lampCount] = true;
                                    lampCount++;
                                    break;
                                }
                            }
                        }
                        break;

                    // 育成条件指定
                    case (int)MovieSystem.Expression.AreaSelect:
                        if (!notClear)
                        {
                            if (element.expression[j] != string.Empty)
                            {
                                expList = element.expression[j].Split('|').ToList();
                                // Same pipe-separated matching as GrethSelect: met when any listed
                                // number equals value.
                                if (expList.Any(arg => arg != string.Empty && int.Parse(arg) == value))
                                {
                                    lamp[lampCount] = true;
                                    lampCount++;
                                    break;
                                }
                            }
                        }
                        break;
                }
            }
            // The first element with three lamps gives its id and ends the scan; otherwise the
            // count is reset before the next element.
            if (lampCount == 3)
            {
                movieIndex = element.id;
                break;
            }
            lampCount = 0;
        }

        // The result is (true, id) when a movie qualified. It is (false, -1) when none qualified,
        // and (false, 0) if any lamp in the counted range is false.
        bool flg = true;

        if (movieIndex == -1)
        {
            flg = false;
        }
        else
        {
            // カウント分チェック
            for (int i = 0; i < lampCount; i++)
            {
                if (!lamp[i])
                {
                    flg = false;
                    movieIndex = 0;
                }
            }
        }
        result(flg, movieIndex);
    }
    /// <summary>
    /// Queues a movie only if it is not yet played and SetMeet found its id. Since SetMeet saves
    /// the met flag first, LoadSystemData can requeue the movie after a restart.
    /// </summary>
    private void AddMovieSetting(AppTutorialMovieElement element)
    {
        if (!isPlayMovie(element.id) && SetMeet(element.id) != -1)
        {
            AddMovie(new PlayList(element.id, element.path));
        }
    }

    /// <summary>
    /// Checks every frame. Nothing starts on iPhone, while gameplay is marked invalid, when the
    /// queue is empty or while a movie is playing.
    /// </summary>
    private void Update()
    {
        if (!isAppSystemEnable)
            return;

        if (Application.platform == RuntimePlatform.IPhonePlayer)
            return;

        if (SceneManager.invalidGamePlay == true)
            return;

        if (MovieList.Count == 0 || isMoviePlaying)
            return;

        StartCoroutine(CompulsionMoviePlay());
    }

    IEnumerator CompulsionMoviePlay()
    {
        // Set at once so that Update does not start another playback while this one is running.
        isMoviePlaying = true;
        AppTutorialMovieElement element = GlobalResources.instance.appTutorialMovieData.find(MovieList[0].id);
        // Marks the movie played without showing it when the player's level is at least
        // neglectLevel or the language is not Japanese; for example, neglectLevel 20 at level 25
        // skips it.
        if ((element.neglectLevel <= PlayerController.inst.playerStatus.level)
            || StringTable.languageType != LanguageType.Japanese)
        {
            for (int i = 0; i < appMovieData.movieInfo.Count; i++)
            {
                if (appMovieData.movieInfo[i].id == MovieList[0].id)
                {
                    MovieInfo linkData = appMovieData.movieInfo[i];
                    linkData.isPlay = true;
                    appMovieData.movieInfo[i] = linkData;
                    break;
                }
            }
            CommonUtilBase.Seialize(serializeDataPath, appMovieData);
            MovieList.RemoveAt(0);
            isMoviePlaying = false;
            yield break;
        }

        // 商店がまだ閉じていない場合は開くのを待つ
        while (SceneManager.inst.IsOpenACShop || NetManager.inst.isAcShopReading)
        {
            yield return null;
        }

        // Blocks gameplay, hides the main UI and stops the player's movement while the movie
        // window is open.
        SceneManager.invalidGamePlay = true;
        UIManager.MainUIVisible = false;
        PlayerController.inst.moveDirection = Vector3.zero;

        PaidShop.PaidShopWebViewWindow web = null;
        if (!MovieList[0].path.Contains("local@"))
        {
            web = PaidShop.PaidShopWebViewWindow.MovieWeb(MovieList[0].path, -500);
        }
        else
        {
            string path = MovieList[0].path.Replace("local@", string.Empty);
            web = PaidShop.PaidShopWebViewWindow.LoginWebShop(path, UGUI.CanvasManager.Layer.Dialog);
        }
        // Sends head icon state 1 when the window opens, sends it again every 100 seconds of
        // Time.deltaTime while the window reference is non-null, and sends 0 afterwards.
        NetManager.inst.SendPacket(new HeadIconSetRequestPacket(1), true);

        double timer = 100;
        while (web != null)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                timer = 100;
                NetManager.inst.SendPacket(new HeadIconSetRequestPacket(1), true);
            }

            yield return null;
        }

        NetManager.inst.SendPacket(new HeadIconSetRequestPacket(0), true);

        // Marks the queue head played, saves, removes it from the queue and restores gameplay and
        // UI, in that order.
        for (int i = 0; i < appMovieData.movieInfo.Count; i++)
        {
            if (appMovieData.movieInfo[i].id == MovieList[0].id)
            {
                MovieInfo linkData = appMovieData.movieInfo[i];
                linkData.isPlay = true;
                appMovieData.movieInfo[i] = linkData;
                break;
            }
        }
        CommonUtilBase.Seialize(serializeDataPath, appMovieData);

        MovieList.RemoveAt(0);

        SceneManager.invalidGamePlay = false;
        UIManager.MainUIVisible = true;
        isMoviePlaying = false;
    }

    /// <summary>
    /// The first entry with a matching id decides; an id that is not listed counts as not played.
    /// </summary>
    bool isPlayMovie(int id)
    {
        for (int i = 0; i < appMovieData.movieInfo.Count; i++)
        {
            if(appMovieData.movieInfo[i].id == id)
            {
                if(appMovieData.movieInfo[i].isPlay)
                {
                    return true;
                }
                break;
            }
        }
        return false;
    }

    /// <summary>
    /// An id that is not listed counts as not met.
    /// </summary>
    bool isMeetMovie(int id)
    {
        for (int i = 0; i < appMovieData.movieInfo.Count; i++)
        {
            if (appMovieData.movieInfo[i].id == id)
            {
                return appMovieData.movieInfo[i].isMeet;
            }
        }
        return false;
    }

    // 必要あるか不明だが、やった時点で開放できるように用意
    int SetMeet(int id)
    {
        // Returns the entry's index after setting isMeet and saving the file, or -1 when the id
        // has no entry.
        for (int i = 0; i < appMovieData.movieInfo.Count; i++)
        {
            if (appMovieData.movieInfo[i].id == id)
            {
                MovieInfo linkData = appMovieData.movieInfo[i];
                linkData.isMeet = true;
                appMovieData.movieInfo[i] = linkData;
                CommonUtilBase.Seialize(serializeDataPath, appMovieData);
                return i;
            }
        }               
        return -1;
    }

    ///////////////////////////////////////////── 現象実行処理 ──///////////////////////////////////////////
    /// <summary>
    /// 現象：無し 
    /// </summary>
    /// <param name="number"></param>
    void None(int number)
    {

    }

    /// <summary>
    /// 現象：称号報酬付与 
    /// </summary>
    /// <param name="number"></param>
    void Achievement(int number)
    {
        StartCoroutine(Conditional((result, index) =>
        {
            // Unlike the other handlers, this one checks result before looking up the returned
            // index.
            if (result)
            {
                AppTutorialMovieElement element = GlobalResources.instance.appTutorialMovieData.find(index);

                if (element != null)
                {
                    if (!isMeetMovie(element.id))
                    {
                        AddMovieSetting(element);
                    }
                }
            }
        },
        MovieSystem.Phenomenon.Achievement,
        number));
    }

    /// <summary>
    /// 現象：NPC会話終了 
    /// </summary>
    /// <param name="number"></param>
    void NpcTalk(int number)
    {
        // Also starts playback at once when the queue is not empty and nothing is playing, instead
        // of waiting for Update on the next frame.
        StartCoroutine(Conditional((result, index) =>
        {
            AppTutorialMovieElement element = GlobalResources.instance.appTutorialMovieData.find(index);

            if (element != null)
            {
                if (!isMeetMovie(element.id))
                {
                    AddMovieSetting(element);
                    if (MovieList.Count > 0 && !isMoviePlaying)
                        StartCoroutine(CompulsionMoviePlay());
                }
            }
        },
        MovieSystem.Phenomenon.NpcTalk,
        number));
    }

    /// <summary>
    /// 現象：レベル達成 
    /// </summary>
    /// <param name="number"></param>
    void LevelUp(int number)
    {
        // number is passed to Conditional as the value for the Growth conditions.
        StartCoroutine(Conditional((result, index) =>
        {
            AppTutorialMovieElement element = GlobalResources.instance.appTutorialMovieData.find(index);

            if (element != null)
            {
                if (!isMeetMovie(element.id))
                {
                    AddMovieSetting(element);
                }
            }
        },
        MovieSystem.Phenomenon.Growth,
        number));
    }

    /// <summary>
    /// 現象：マップの出入り 
    /// </summary>
    /// <param name="number"></param>
    void MapIn(int number)
    {
        // Uses the QuestStart conditions, so the cleared achievement list is fetched.
        StartCoroutine(Conditional((result, index) =>
        {
            AppTutorialMovieElement element = GlobalResources.instance.appTutorialMovieData.find(index);

            if (element != null)
            {
                if (!isMeetMovie(element.id))
                {
                    AddMovieSetting(element);
                }
            }
        },
        MovieSystem.Phenomenon.QuestStart,
        number));
    }

    /// <summary>
    /// 現象：クエスト終了後遷移画面の表示 
    /// </summary>
    /// <param name="number"></param>
    void QuestTransfer(int number)
    {
        StartCoroutine(Conditional((result, index) =>
        {
            AppTutorialMovieElement element = GlobalResources.instance.appTutorialMovieData.find(index);

            if (element != null)
            {
                if (!isMeetMovie(element.id))
                {
                    AddMovieSetting(element);
                }
            }
        },
        MovieSystem.Phenomenon.QuestClear,
        number));
    }

    /// <summary>
    /// 現象：バッグ誘発 
    /// </summary>
    /// <param name="number"></param>
    void BagFull(int number)
    {
        // Checks no conditions: every movie registered under BagFull that is neither met nor
        // played is queued.
        AppTutorialMovieData data = GlobalResources.instance.appTutorialMovieData;
        AppTutorialMovieElement element = null;
        for (int i = 0; i < phenomenonList[MovieSystem.Phenomenon.BagFull].Count; i++)
        {
            element = data.find(phenomenonList[MovieSystem.Phenomenon.BagFull][i]);
            if (element != null)
            {
                if (!isMeetMovie(element.id))
                {
                    AddMovieSetting(element);
                }
            }
        }
    }
}
