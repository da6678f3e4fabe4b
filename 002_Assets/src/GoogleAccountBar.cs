/*
 * Stores an account name and copies it into the UILabel on the child object named Label.
 */
using UnityEngine;

/// <summary>
/// GoogleAccountのBarクラス
/// </summary>
public class GoogleAccountBar : MonoBehaviour {
	/// <summary>
	/// アカウント名
	/// </summary>
	string accountName;
	public string AccountName{
		get{ return accountName; }
		set
		{
			accountName = value;
			transform.Find ("Label").GetComponent<UILabel> ().text = value;
		}
	}
}
