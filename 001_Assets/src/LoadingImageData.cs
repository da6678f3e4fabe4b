/*
 * Keeps a local cache of loading-screen images and picks one at random for display. Create is a
 * coroutine: it drops entries without a URL, builds one element per remaining entry pointing at a
 * file in a LoadingImage folder under persistent data, downloads files that are not yet on disk,
 * and deletes any other files left in that folder. GetRandomLoadingImage then draws from those
 * elements, and LoadTexture turns the chosen file into a texture.
 */
using Avabel;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LoadingImageData
{
	List<LoadingImageElement> m_elements = new List<LoadingImageElement>();

	public LoadingImageData()
	{
	}

	/**ロードイメージ作成
	 * */
	public IEnumerator Create(ImageUrlData[] image_urls)
	{
		if (image_urls == null || image_urls.Length < 1)
		{
			yield break;
		}

		ImageUrlData[] datas = System.Array.FindAll(image_urls, image_url => !string.IsNullOrEmpty(image_url.ImgUrl));

		string save_directory = string.Format("{0}/{1}", Application.persistentDataPath, "LoadingImage");
		if (!Directory.Exists(save_directory))
		{
			Directory.CreateDirectory(save_directory);
		}

		// Elements are built from the last entry backwards, so m_elements[k] comes from
		// datas[datas.Length - 1 - k]; with three entries, element 0 comes from datas[2]. Entries
		// whose URLs end in the same file name share one path.
		m_elements = new List<LoadingImageElement>(datas.Length);
		for (int i = datas.Length - 1; i >= 0; i--)
		{
			ImageUrlData image_url_data = datas[i];
			LoadingImageElement element = new LoadingImageElement();
			element.sprite_name = "LoadingBackground";
			element.main_progress_y = image_url_data.mainProgressY;
			element.sub_progress_y = image_url_data.subProgressY;
			element.file_path = string.Format("{0}/{1}", save_directory, Path.GetFileName(image_url_data.ImgUrl));

			m_elements.Add(element);
		}

		// The folder listing is taken before any download, so new files are never in it; it ends
		// up holding only files that no element claims.
		List<string> delete_files = new List<string>(Directory.GetFiles(save_directory));
		for (int i = m_elements.Count - 1; i >= 0; i--)
		{
			ImageUrlData image_url_data = datas[datas.Length - 1 - i];
			if (!File.Exists(m_elements[i].file_path))
			{
				WWW web_request = new WWW(image_url_data.ImgUrl);
				yield return web_request;

				// A failed request writes nothing, and that element stays without a file until a
				// later Create.
				if (string.IsNullOrEmpty(web_request.error))
				{
					File.WriteAllBytes(m_elements[i].file_path, web_request.bytes);
				}
			}
			else
			{
				int index = delete_files.FindIndex(file_path => Path.GetFileName(file_path) == Path.GetFileName(m_elements[i].file_path));
				if (index >= 0)
				{
					delete_files.RemoveAt(index);
				}
			}
		}

		for (int i = delete_files.Count - 1; i >= 0; i--)
		{
			File.Delete(delete_files[i]);
		}
	}

	public void Dispose()
	{
		for (int i = m_elements.Count - 1; i >= 0; i--)
		{
			m_elements[i] = null;
		}

		m_elements.Clear();
	}

	/**
	 * ローディング画像取得
	 * */
	public LoadingImageElement GetRandomLoadingImage()
	{
		LoadingImageElement element = null;

		// At most as many draws as there were elements at the start; it returns null if every draw
		// hits a missing file.
		for (int i = m_elements.Count - 1; (i >= 0) && (element == null); i--)
		{

			int index = UnityEngine.Random.Range(0, int.MaxValue) % m_elements.Count;

			// ファイルが存在する
			if (m_elements[index].ExistsFile())
			{
				element = m_elements[index];
			}
			else
			{
				// ファイル存在しない
				m_elements.RemoveAt(index);
			}
		}

		return element;
	}


}

public class LoadingImageElement
{
	public string sprite_name;
	public float main_progress_y;
	public float sub_progress_y;
	public string file_path;

	public LoadingImageElement()
	{
	}

	public bool ExistsFile()
	{
		return File.Exists(file_path);
	}

	public Texture2D LoadTexture()
	{
		if (!ExistsFile())
		{
			return null;
		}

		byte[] bytes = File.ReadAllBytes(file_path);
		// The 2x2 size is only a starting size; LoadImage resizes the texture to the decoded
		// image.
		Texture2D texture = new Texture2D(2, 2);
		texture.LoadImage(bytes);
		// テクスチャ圧縮フラグ変更
		texture.Compress(false);
		// Mipmap更新、読み込み不可化
		texture.Apply(true, true);

		return texture;
	}
}
