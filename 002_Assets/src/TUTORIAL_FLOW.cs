/// <summary>
/// TutorialFlowManager.Call に渡すチュートリアル番号
/// </summary>
public static class TUTORIAL_FLOW
{
	public const int CLOSE_STATUS = 10;		// ステータスUP完了 (ステータス画面を閉じた)
}
