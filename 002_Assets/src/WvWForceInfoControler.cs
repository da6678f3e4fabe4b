using System.Collections;

/// <summary>
/// 陣営情報
/// </summary>
public class WvWForceInfoControler
{
	/// <summary> 陣営情報 </summary>
	private CompactDictionary<int, WvWForceInfo> m_ForceInfos;

	// ===========================================================

	/// <summary> 陣営情報 </summary>
	public CompactDictionary<int, WvWForceInfo> ForceInfos { get { return m_ForceInfos; } }

	/// <summary> 赤陣営の情報 </summary>
	public WvWForceInfo RedForce { get { return GetForceInfo(WvWPrepareWindow.eGroupKind.Red); } }

	/// <summary> 青陣営の情報 </summary>
	public WvWForceInfo BlueForce { get { return GetForceInfo(WvWPrepareWindow.eGroupKind.Blue); } }

	/// <summary> 緑陣営の情報 </summary>
	public WvWForceInfo GreenForce { get { return GetForceInfo(WvWPrepareWindow.eGroupKind.Green); } }

	public static string RedName { get { return GetForceName(WvWPrepareWindow.eGroupKind.Red); } }
	public static string BlueName { get { return GetForceName(WvWPrepareWindow.eGroupKind.Blue); } }
	public static string GreenName { get { return GetForceName(WvWPrepareWindow.eGroupKind.Green); } }

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public WvWForceInfoControler()
	{
		m_ForceInfos = new CompactDictionary<int, WvWForceInfo>();
	}

	/// <summary>
	/// 陣営情報を取得
	/// </summary>
	/// <param name="forceNo"> 陣営の番号 </param>
	/// <returns> 取得結果 </returns>
	public WvWForceInfo GetForceInfo(int forceNo)
	{
		return m_ForceInfos[forceNo];
	}

	/// <summary>
	/// 陣営情報を取得
	/// </summary>
	/// <param name="forceNo"> 陣営の番号 </param>
	/// <returns> 取得結果 </returns>
	public WvWForceInfo GetForceInfo(WvWPrepareWindow.eGroupKind forceNo)
	{
		return GetForceInfo((int)forceNo);
	}

	/// <summary>
	/// 陣営情報リストを取得
	/// </summary>
	public IEnumerator UpdateForceInfo()
	{
		yield return CommonApi.WvWGetforceInfo((WvWForceInfo[] dst) =>
		{
			m_ForceInfos.Clear();
			if (dst != null)
			{
				foreach (var info in dst)
				{
					m_ForceInfos.Add(info.force_no, info);
				}
			}
		});
	}

	/// <summary>
	/// 陣営番号から正しい陣営名を取得
	/// </summary>
	/// <param name="forceNo"> 陣営番号 </param>
	/// <returns> 陣営名（不正な値の場合は空白） </returns>
	public static string GetForceName(int forceNo)
	{
		switch (forceNo)
		{
			case 1:
				return StringTable.GetStringTable(StringTable.TableData.WvWCircumstancesWindow_RedForce);
			case 2:
				return StringTable.GetStringTable(StringTable.TableData.WvWCircumstancesWindow_BlueForce);
			case 3:
				return StringTable.GetStringTable(StringTable.TableData.WvWCircumstancesWindow_GreenForce);
		}
		return string.Empty;
	}

	/// <summary>
	/// 陣営番号から正しい陣営名を取得
	/// </summary>
	/// <param name="forceNo"> 陣営番号 </param>
	/// <returns> 陣営名（不正な値の場合は空白） </returns>
	public static string GetForceName(WvWPrepareWindow.eGroupKind forceNo)
	{
		return GetForceName((int)forceNo);
	}

	/// <summary>
	/// 陣営タイプからConstDataTableに登録してあるIconの名前を取得
	/// </summary>
	/// <param name="forceNo"> 陣営番号</param>
	/// <param name="rank_id"> ランクID </param>
	/// <returns> アイコン名（不正な値の場合は空白）</returns>
	public static string GetForceIconName(int forceNo, int rank_id = 0)
	{
		if (System.Enum.IsDefined(typeof(WvWPrepareWindow.eGroupKind), forceNo))
		{
			return GetForceIconName((WvWPrepareWindow.eGroupKind)forceNo, rank_id);
		}
		else
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// 陣営タイプからConstDataTableに登録してあるIconの名前を取得
	/// </summary>
	/// <param name="forceType"> 陣営番号 </param>
	/// <returns> アイコン名 </returns>
	public static string GetForceIconName(WvWPrepareWindow.eGroupKind forceType, int rank_id = 0)
	{
		string iconname = string.Empty;
		var rankData = GlobalResources.instance.wvwRankData;
		if (rankData.IsExist(rank_id) && !rankData.IsDefault(rank_id))
		{
			//	rank_id がデータとして存在し default でなければランクのアイコンファイル名を返す
			iconname += "wvw_rank" + (rank_id - 1);
		}
		else
		{
			//	rank_id が存在しない又は default であれば陣営タイプのアイコンファイル名を返す
			iconname += "wvw_flag";
		}
		switch (forceType)
		{
			case WvWPrepareWindow.eGroupKind.Red:
				iconname += "_red";
				break;
			case WvWPrepareWindow.eGroupKind.Blue:
				iconname += "_blue";
				break;
			case WvWPrepareWindow.eGroupKind.Green:
				iconname += "_green";
				break;
		}

		return iconname;
	}

	/// <summary>
	/// 陣営タイプからConstDataTableに登録してあるIconの名前を取得
	/// </summary>
	/// <param name="forceNo"> 陣営番号 </param>
	/// <returns> アイコン名（不正な値の場合は空白） </returns>
	public static string GetForceIconName(WvWPrepareWindow.eGroupKind forceNo)
	{
		return GetForceIconName((int)forceNo);
	}
}
