/*
 * Keeps one release state per help number, persists across scene loads and exposes itself through
 * a static instance set in Awake. Awake fills the dictionary from PlayerPrefs key "HelpBook",
 * stored as "no:state," pairs. On first use it migrates per-index "HelpN" keys or takes defaults
 * from the help book data. HelpUpdateMessage queues a notice the first time a help number leaves
 * NON and saves it as NEW. Create opens the help book with the main UI hidden, and the close
 * callback restores it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// HelpBook管理クラス
/// </summary>
public class HelpBookManager : MonoBehaviour
{
	/// <summary>
	/// The values are help numbers and skip some integers, so they cannot be used as array indexes.
	/// </summary>
	public enum HelpUIReleaseCategory
	{
		Control = 1,	// 基本操作
		Equip = 2,			// 装備
		Status = 4,			// ステータス
		Skill = 5,			// スキル
		Shortcut = 6,			// 便利機能
		Party = 7,			// パーティー
		Friend = 8,			// フレンド
		Guild = 9,			// ギルド
		JobChange = 13,		// 転職システム
	}

    /// <summary>
    /// HelpBookRelease
    /// </summary>
    public enum ReleaseState : byte
    {
        /// <summary>非開放</summary>
        NON = 0,
        /// <summary>開放済み(New表示)</summary>
        NEW = 1,
        /// <summary>開放済み</summary>
        RELEASE = 2,
    }

	/// <summary>
	/// HelpBookフラグディクショナリ
	/// </summary>
	private CompactDictionary<byte, ReleaseState> m_HelpFlagDict;

    // HelpBookFrag取得
    public CompactDictionary<byte, ReleaseState> HelpFlagDict {
        get {
            // Returns the live dictionary. Changes made by callers are written out by the next
            // HelpFlagSave.
            return this.m_HelpFlagDict;
        }
    }

	/// <summary>
	/// インスタンス
	/// </summary>
	public static HelpBookManager m_inst;


	/// <summary>
	/// 初期化処理
	/// </summary>
	private void Awake()
	{
		// A later Awake overwrites this reference.
		m_inst =this;
		DontDestroyOnLoad(this.gameObject);

		// Must exist before HelpFlagLoad, which adds entries to it.
		m_HelpFlagDict = new CompactDictionary<byte, ReleaseState>();

		HelpFlagLoad();
	}

    public HelpBookExec Create()
    {
        // The close callback shows the main UI again and clears invalidGamePlay.
        HelpBookExec menu = HelpBookExec.Create((res) =>
        {
            UIManager.MainUIVisible = true;
            SceneManager.invalidGamePlay = false;
        });

        UIManager.MainUIVisible = false;

        return menu;
    }

	/// <summary>
	/// HelpBookメニュー開放処理
	/// </summary>
	/// <param name="no">対象ヘルプの番号</param>
	public void HelpUpdateMessage( byte no)
	{
        // An unknown help number produces neither a message nor a save.
        if (!this.m_HelpFlagDict.ContainsKey(no))
            return;

		// Only NON triggers the notice. After this call the state is NEW, so repeated calls notify
		// once.
		if ( m_HelpFlagDict[no] == ReleaseState.NON)
		{
			string rankupStr = StringTable.GetStringTable( StringTable.TableData.HELPRELEASE_MESSAGE_1) + "\n" + StringTable.GetStringTable( StringTable.TableData.HELPRELEASE_MESSAGE_2);

			ApplyMessage.Info addMessageInfo =new ApplyMessage.Info(rankupStr, ApplyMessage.TYPE.HELP);
			TweenMessageManager.Instance.AddMessageQueue(addMessageInfo);

			// セーブデータ作成
			HelpFlagSave( no, ReleaseState.NEW);

		}
	}

	/// <summary>
	/// リリース時メニュー開放情報を保存
	/// </summary>
	/// <param name="help_no">対象ヘルプの番号</param>
	/// <param name="state">リリースステータス</param>
	public void HelpFlagSave( byte help_no, ReleaseState state)
	{
        // A key missing from the dictionary is not added, but the stored string is still rewritten
        // from the whole dictionary.
        if ( m_HelpFlagDict.ContainsKey( help_no))
			m_HelpFlagDict[help_no] = state;

		string printStr = "";
		// For example, {3:NEW, 5:RELEASE} becomes "3:1,5:2,".
		foreach ( KeyValuePair<byte, ReleaseState> kvp in GenericDictionaryExtention.GetEnumerable( m_HelpFlagDict) )
		{
			printStr += kvp.Key + ":" + (int)kvp.Value + ",";
		}

        if (printStr.EndsWith(","))
        {
            printStr.Remove(printStr.Length - 1);
        }

		PlayerPrefs.SetString( "HelpBook", printStr);
	}

	/// <summary>
	/// リリースフラグ開放をロード（初回起動時）
	/// </summary>
	private void HelpFlagLoad()
	{
        // Without help data the dictionary stays empty, so every HelpUpdateMessage returns early.
        HelpBookElement[] elements = GlobalResources.instance.helpBookData.elements;
        if (elements == null || elements.Length <= 0) {
            return;
        }

		string printStr = PlayerPrefs.GetString( "HelpBook", string.Empty);
		if( printStr == string.Empty)
		{
			// 旧方式のチェック
			bool UsePrevCheckMethod = PlayerPrefs.HasKey( "Help" + 0);

			for ( int i = 0; i < elements.Length; ++i)
			{
				// 旧方式で既読をチェック
				// 旧方式の値を取得　デフォルトはFALSE(非表示)
				int value = UsePrevCheckMethod ? PlayerPrefs.GetInt( "Help" + i) : 0;

                // A released element with a 0 value starts as NEW. Any other old value is kept as
                // read.
                if( elements[i].released && value == 0) {
                    value =1;
                }
				printStr += elements[i].helpNo+":"+value+",";
				m_HelpFlagDict.Add( elements[i].helpNo, (ReleaseState) value);

				// 旧方式データの削除
				if ( UsePrevCheckMethod)
					PlayerPrefs.DeleteKey( "Help" + i);
			}

            if ( printStr.EndsWith(",")){
                printStr.Remove( printStr.Length - 1);
            }

			PlayerPrefs.SetString( "HelpBook", printStr);
		}
		else
		{
			// Splitting "3:1,5:2," yields a trailing empty piece, which the check below skips.
			string[] pairList = printStr.Split( new char[]{ ','});

			foreach( string pair in pairList)
			{
				if( pair == null || pair.Length <= 0)
					continue;

				string[] keyvalue = pair.Split( new char[]{ ':'});

				m_HelpFlagDict.Add( byte.Parse( keyvalue[0]), (ReleaseState) (byte) int.Parse( keyvalue[1]));
			}

            bool isDirty = false;
			// DiCT準拠　機能の追加などの場合の対策
			foreach ( HelpBookElement item in elements)
			{
                if ( !m_HelpFlagDict.ContainsKey( item.helpNo))
                {
                    ReleaseState state = item.released ? ReleaseState.NEW : ReleaseState.NON;
                    m_HelpFlagDict.Add( item.helpNo, state);
                    printStr += item.helpNo+":"+((int)state)+",";
                    isDirty = true;
                }
			}

            if ( isDirty)
            {
                PlayerPrefs.SetString( "HelpBook", printStr);
            }
		}
	}

    /// <summary>
    /// for Debug リリースフラグをすべてOFF
    /// </summary>
	public void HelpBookAllOff()
	{
        // Debug reset that discards saved progress. Released elements become RELEASE with no New
        // marker, and all others become NON.
        HelpBookElement[] elements = GlobalResources.instance.helpBookData.elements;

		string printStr = string.Empty;
        m_HelpFlagDict.Clear();
        foreach (HelpBookElement item in elements)
        {
            ReleaseState state = item.released ? ReleaseState.RELEASE : ReleaseState.NON;
            printStr += item.helpNo + ":" + ((int)state) + ",";
            m_HelpFlagDict.Add(item.helpNo, state);
		}

        PlayerPrefs.SetString("HelpBook", printStr);
	}

    /// <summary>
    /// Debug counterpart that marks every element RELEASE.
    /// </summary>
    public void HelpBookAllOn()
    {
        HelpBookElement[] elements = GlobalResources.instance.helpBookData.elements;

        string printStr = string.Empty;
        m_HelpFlagDict.Clear();
        foreach (HelpBookElement item in elements)
        {
            printStr += item.helpNo + ":" + ((int)ReleaseState.RELEASE) + ",";
            m_HelpFlagDict.Add(item.helpNo, ReleaseState.RELEASE);
        }

        PlayerPrefs.SetString("HelpBook", printStr);
    }
}
