/*
 * Hosts the copper coin gasha windows and shows a one-time tutorial OK dialog the first time the
 * manager wakes. Create instantiates the prefab under the 2D UI root and stores the result
 * callback. ShowResultWindow hides the calling window and opens a result window. It then polls
 * each frame until that window's GameObject is destroyed, reactivates the caller and runs the
 * optional callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CopperCoinGashaManager : WindowManager
{
	private static readonly string RESOURCE_PATH = "ui/PetWindow/CopperCoinGashaWindow/CopperCoinGashaManager";

	private static readonly string FIRST_FLAG_DATA_NAME = "CopperCoinGashaFirstOpenFlag";

	[SerializeField]
	private GameObject m_gasha_window;

	public static CopperCoinGashaManager Create(System.Action<GameConstants.WindowResult> result)
	{
		var window = CommonApiBase.CreateUi("UI Root (2D)", RESOURCE_PATH).GetComponent<CopperCoinGashaManager>();
		window.m_result = result;
		window.transform.localPosition = Vector3.zero;
		return window;
	}

	public void ShowResultWindow(GameObject client_window, GameGachaDoResponse res)
	{
		StartCoroutine(CreateResultWindow(client_window, res, null));
	}

	public void ShowResultWindow(GameObject client_window, GameGachaDoResponse res, System.Action call_back)
	{
		StartCoroutine(CreateResultWindow(client_window, res, call_back));
	}

	private void Awake()
	{
		// The flag lives in PlayerPrefs and is set to 1 before the dialog opens, so the tutorial
		// appears only while the stored value is still 0.
		int first_open_check = PlayerPrefs.GetInt(FIRST_FLAG_DATA_NAME, 0);
		if (first_open_check == 0)
		{
			PlayerPrefs.SetInt(FIRST_FLAG_DATA_NAME, 1);
			ShowOKWindow(
				m_gasha_window,
				StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_COPPER_COIN_GASHA_TUTORIALE_TITLE),
				StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_COPPER_COIN_GASHA_TUTORIALE_TEXT)
			);
		}
	}

	private IEnumerator CreateResultWindow(GameObject client_window, GameGachaDoResponse res, System.Action call_back)
	{
		client_window.SetActive(false);
		var window = CopperCoinGashaResultWindow.Create(res, this).gameObject;
		// Unity's null check is true for a destroyed object, so this loop yields once per frame
		// until the result window is destroyed; only deactivating it would leave the caller
		// hidden.
		while (window != null)
			yield return 0;

		client_window.SetActive(true);
		if (call_back != null)
		{
			call_back();
		}
	}
}
