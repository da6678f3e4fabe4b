/*
 * Loads camera shake settings from a byte array into a table keyed by camera id. It passes four
 * delegates to the base Create: ReadKey reads an int key, ReadElement reads one element, and
 * KeyGet returns that element's cameraId. find looks an element up by id through FindInternal, and
 * Dispose empties the table with Clear.
 */
using UnityEngine;
using Avabel;

/// <summary>
/// プロパティデータ
/// </summary>
public class CameraShakeData : DataDicAbstract<int, CameraShakeElement>
{
	/// 読み込み
	public override bool Create(byte[] bytes)
	{
		return Create(bytes, ReadKey, ReadElement, KeyGet);
	}

	private int KeyGet(CameraShakeElement element)
	{
		return element.cameraId;
	}

	// キーデータの読み込み
	private int ReadKey(BinaryStreamReader reader)
	{
		return reader.ReadInt();
	}

	// エレメントの読み込み
	private CameraShakeElement ReadElement(BinaryStreamReader reader)
	{
		// The reads must run in this order (one int, six floats, one int) to match the byte
		// layout, because reordering them would shift every later value into the wrong field.
		return new CameraShakeElement()
		{
			cameraId = reader.ReadInt(),
			startTime = reader.ReadFloat(),
			existTime = reader.ReadFloat(),
			verticalAmp = reader.ReadFloat(),
			verticalInterval = reader.ReadFloat(),
			horizontalAmp = reader.ReadFloat(),
			horizontalInterval = reader.ReadFloat(),
			linkedCameraShakeID = reader.ReadInt()
		};
	}
	
	/// <summary>破棄処理</summary>
	public void Dispose()
	{
		Clear();
	}

	public CameraShakeElement find(int cameraId)
	{
		return FindInternal(cameraId);
	}
}

/// <summary>
/// プロパティデータの各要素
/// </summary>
public class CameraShakeElement
{
	/// <summary>カメラID</summary>
	public int cameraId;
	/// <summary>シェイク開始時間</summary>
	public float startTime;
	/// <summary>シェイク持続時間</summary>
	public float existTime;
	/// <summary>上下の振れ幅</summary>
	public float verticalAmp;
	/// <summary>上下の振れ間隔</summary>
	public float verticalInterval;
	/// <summary>左右の振れ幅</summary>
	public float horizontalAmp;
	/// <summary>左右の振れ間隔</summary>
	public float horizontalInterval;
	/// <summary>次に飛ぶシェイクの情報</summary>
	public int linkedCameraShakeID;
}
