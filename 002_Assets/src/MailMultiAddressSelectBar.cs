/*
 * Shows one candidate recipient in a mail address selection list: assigning MetaData stores the
 * entry and writes its name, level, job name and id into four labels.
 */
using UnityEngine;

/// <summary>
/// メールアドレス指定時の選択先のバー
/// </summary>
public class MailMultiAddressSelectBar : BarBase {

	public static readonly string kResourcePath
		= "ui/MailWindow/MailMultiAddressSelectBar";

	[SerializeField] UILabel m_name_label;
	[SerializeField] UILabel m_level_label;
	[SerializeField] UILabel m_job_name_label;
	[SerializeField] UILabel m_id_label;

	public class BarMetaData
	{
		public int id = 0;
		public string name;
		public int level = 0;
		public string job_name;
	}

	// データをセットする
	private BarMetaData m_meta_data = null;
	public override System.Object MetaData {
		get {
			return m_meta_data;
		}
		// Value must be a non-null BarMetaData; labels refresh only on assignment, so later edits
		// to the stored object are not shown.
		set {
			m_meta_data = (BarMetaData)value;
			m_name_label.text = m_meta_data.name;
			m_level_label.text
				= string.Format(StringTable.GetStringTable(StringTable.TableData.MAIL_LEVEL_FORMAT),m_meta_data.level);
            m_job_name_label.text = m_meta_data.job_name;
			m_id_label.text
				= string.Format(StringTable.GetStringTable(StringTable.TableData.MAIL_ID_FORMAT), m_meta_data.id);
		}
	}
}
