/*
 * Builds an array of web view URL entries, each with a back-button flag, from a binary table.
 * Create(byte[]) wraps the bytes in a stream. The stream overload clears old contents, reads the
 * header and an element count, then reads each entry in turn. ElementCount and Elements expose the
 * result without copying it.
 */
using System;
using UnityEngine;

/// <summary>
/// ＷｅｂＶｉｅｗＵＲＬデータコンテナクラス
/// </summary>
public class WebViewUrlData : Avabel.ICreate
{
	/// <summary> 要素数 </summary>
    private int element_count;
	/// <summary> 要素 </summary>
    private WebViewUrlElement[] elements;
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public WebViewUrlData()
	{
		// 初期化
		element_count = 0;
		elements = null;
	}

    /// <summary>
    ///  要素数プロパティ
    /// </summary>
    public int ElementCount {
        get{ return element_count; }
    }

    /// <summary>
    ///  要素プロパティ
    /// </summary>
    public WebViewUrlElement[] Elements {
        get{ return elements; }
    }

    /// <summary>
	/// 生成(Avabel.ICreateの実装部)
	/// </summary>
	/// <param name="bytes">バイト配列</param>
	public bool Create(byte[] bytes)
	{
		// Passes the whole array length as the readable size.
		return create(bytes, bytes.Length);
	}
	/// <summary>
	/// 生成
	/// </summary>
	/// <param name="bytes">バイト配列</param>
	/// <param name="size">バイト配列のサイズ</param>
	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream bis = new ByteArrayInputStream(bytes, size);
		if (bis == null)
		{
			return false;
		}

 		bool s = create(bis);
		bis = null;
		return s;
	}
	/// <summary>
	/// 生成
	/// </summary>
	public bool create(InputStream ist)
	{
		//	クリアしておく
		dispose();

		// The header is read before the count; the version it yields is not used here.
		FileDataInputStream dis = new FileDataInputStream(ist);
		
		short version;
		
		dis.readHeader(out version);
		
		element_count = dis.readInt();

		// A zero or negative count leaves elements null and skips the loop, so Elements returns
		// null.
		if(element_count > 0) {
			elements = new WebViewUrlElement [element_count];
		}
		for(int i = 0; i < element_count; i ++)
		{
			// Moves to element i's record before its URL and flag are read.
			dis.seekElementAt(i);
			
			WebViewUrlElement element = elements[i] = new WebViewUrlElement ();
			element.url = dis.readUtf8Len1();
			element.back_btn_enable = dis.readByteAsBool();
		}

		return true;
	}
	/// <summary>
	/// 解放
	/// </summary>
	public void dispose()
	{
		// Only resets the count when an array exists, so an empty load keeps a count of zero or
		// below.
		if(elements != null)
		{
			for(int i = 0; i < element_count; i ++)
			{
				if(elements[i] != null)
				{
					elements[i] = null;
				}
			}
			elements = null;
			element_count = 0;
		}
	}
}

public class WebViewUrlElement
{
    public WebViewUrlElement ()
    {
        // A new entry starts with an empty URL and the back button disabled.
        url = String.Empty;
        back_btn_enable = false;
    }
    public string url;
    public bool back_btn_enable;
}
