/*
 * Holds the game's localized UI text as public static string fields grouped by screen, plus lookup
 * dictionaries keyed by string and by TableData. Every text field starts as null and nothing in
 * this declaration assigns one, so readers see null until some code fills the fields. The class is
 * static and partial, so this state is shared process-wide and lasts for the whole run.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class StringTable
{
    /// <summary>
    /// Private and unassigned here, so it holds the default value of LanguageType until something
    /// in the class sets it.
    /// </summary>
    static LanguageType m_languageType;

    #region Global
    /// <summary>
    /// Like every text field here it is a mutable public static, so any code can overwrite the
    /// value that all readers then see.
    /// </summary>
    public static string CloseUI1 = null;
    #endregion

    #region SystemUI
    /// <summary>
    /// Numbering skips values such as 21, 22 and 26 to 30, so these names cannot be built by
    /// counting through a contiguous range.
    /// </summary>
    public static string SystemUI1 = null;
    public static string SystemUI2 = null;
    public static string SystemUI3 = null;
    public static string SystemUI4 = null;
    public static string SystemUI5 = null;
    public static string SystemUI6 = null;
    public static string SystemUI7 = null;
    public static string SystemUI8 = null;
    public static string SystemUI9 = null;
    public static string SystemUI10 = null;
    public static string SystemUI11 = null;
    public static string SystemUI12 = null;
    public static string SystemUI13 = null;
    public static string SystemUI14 = null;
    public static string SystemUI15 = null;
    public static string SystemUI16 = null;
    public static string SystemUI17 = null;
    public static string SystemUI18 = null;
    public static string SystemUI19 = null;
    public static string SystemUI20 = null;
    public static string SystemUI23 = null;
    public static string SystemUI24 = null;
    public static string SystemUI25 = null;
    public static string SystemUI31 = null;
    public static string SystemUI32 = null;
    public static string SystemUI33 = null;
    public static string SystemUI34 = null;
    public static string SystemUI35 = null;
    public static string SystemUI37 = null;
    public static string SystemUI38 = null;
    public static string SystemUI39 = null;
    public static string SystemUI42 = null;
    public static string SystemUI43 = null;
    public static string SystemUI44 = null;
    public static string SystemUI45 = null;
    public static string SystemUI46 = null;
    public static string SystemUI47 = null;
    public static string SystemUI48 = null;
    public static string SystemUI51 = null;
    public static string SystemUI52 = null;
    public static string SystemUI53 = null;
    public static string SystemUI54 = null;
    public static string SystemUI55 = null;
    public static string SystemUI56 = null;
    public static string SystemUI57 = null;
    public static string SystemUI58 = null;
    #endregion

    #region ErrorUI
    public static string ErrorUI1 = null;
    public static string ErrorUI2 = null;
    #endregion

    #region RetryUI
    public static string RetryUI1 = null;
    #endregion

    #region PauseUI
    public static string PauseUI1 = null;
    #endregion

    #region LoginUI
    public static string LoginUI1 = null;
    public static string LoginUI2 = null;
    public static string LoginUI3 = null;
    public static string LoginUI4 = null;
    public static string LoginUI5 = null;
    public static string LoginUI6 = null;
    public static string LoginUI7 = null;
    public static string LoginUI8 = null;
    public static string LoginUI9 = null;
    public static string LoginUI10 = null;
    public static string LoginUI_Error = null;
    #endregion

    #region Xls
    // Xls 데이터
    public static Dictionary<string, string> XlsDataDictionary = new Dictionary<string, string>();
    // xml로 내보낸 데이터 ID로 구별하기 위함
    public static Dictionary<TableData, string> WordingDataDictionary = new Dictionary<TableData, string>();
    /// <summary>
    /// Private, so only members of this class can read or fill it. It maps strings to TableData,
    /// the key type that WordingDataDictionary uses.
    /// </summary>
    static Dictionary<string, TableData> ConvertTable = new Dictionary<string, TableData>();
    #endregion
}
