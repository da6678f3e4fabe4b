/*
 * Loads camera zoom settings from a byte array into a table keyed by camera id. The base Create
 * drives the read using ReadKey, ReadElement and KeyGet, which returns cameraId. find looks an
 * element up by id, and Dispose clears the table.
 */
using UnityEngine;
using Avabel;

/// <summary>
/// プロパティデータ
/// </summary>
public class CameraZoomData : DataDicAbstract<int, CameraZoomElement>
{
	/// 読み込み
	public override bool Create(byte[] bytes)
	{
		return Create(bytes, ReadKey, ReadElement, KeyGet);
	}

	private int KeyGet(CameraZoomElement element)
	{
		return element.cameraId;
	}

	// キーデータの読み込み
	private int ReadKey(BinaryStreamReader reader)
	{
		return reader.ReadInt();
	}

	// エレメントの読み込み
	private CameraZoomElement ReadElement(BinaryStreamReader reader)
	{
		// The reads follow the byte layout of one int, three floats and one int, so the order of
		// these initializers must not change.
		return new CameraZoomElement()
		{
			cameraId = reader.ReadInt(),
			startTime = reader.ReadFloat(),
			existTime = reader.ReadFloat(),
			distance = reader.ReadFloat(),
			linkedCameraZoomID = reader.ReadInt()
		};
	}
	
	/// <summary>破棄処理</summary>
	public void Dispose()
	{
		Clear();
	}

	public CameraZoomElement find(int cameraId)
	{
		return FindInternal(cameraId);
	}
}

/// <summary>
/// プロパティデータの各要素
/// </summary>
public class CameraZoomElement
{
	/// <summary>カメラID</summary>
	public int cameraId;
	/// <summary>ズーム開始時間</summary>
	public float startTime;
	/// <summary>ズーム持続時間</summary>
	public float existTime;
	/// <summary>ズーム時の距離</summary>
	public float distance;
	/// <summary>次に飛ぶズームの情報</summary>
	public int linkedCameraZoomID;
}
