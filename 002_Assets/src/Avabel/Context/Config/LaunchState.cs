namespace Avabel.Context.Config
{
    /// <summary>
    /// 初回起動時のログイン状況(LonginStatusReporter_State に記録する)
    /// </summary>
    public enum LaunchState
    {
        FinishLoading,
        TitleDisp,
        BeginCharMake,
        ClickLogin,
        BeginLogin,
        Finish,
    }
}
