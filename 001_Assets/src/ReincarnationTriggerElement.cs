/// <summary>
/// Holds one trigger row. ReincarnationTriggerData.Create reads all three fields, so the
/// constructor defaults such as lower_limit_lv 90 are replaced on every loaded row.
/// </summary>
public class ReincarnationTriggerElement
{
	public int reincarnation_count;		// 次の転生に必要な転生回数.
	public int lower_limit_lv;			// 初期化時の下限レベル.
	public int quest_no;				// 次回に受注できる任意クエストのナンバー [0=デフォルトの任意クエスト、-1=受注不可].
	
	public ReincarnationTriggerElement()
	{
		reincarnation_count = 0;
		lower_limit_lv = 90;
		quest_no = 0;
	}
	
    public override string ToString()
    {
        return "reincarnation_count:" + reincarnation_count + " lower_limit_lv:" + lower_limit_lv + " quest_no:" + quest_no;
    }
}
