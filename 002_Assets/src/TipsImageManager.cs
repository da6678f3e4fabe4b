/*
 * Fetches a tip image as a Texture2D for a callback, running as a coroutine. A copy cached under a
 * TipsImage folder in persistent data is used when present; otherwise the image is downloaded from
 * the resource server, resized when needed, saved there as JPG and passed on.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class TipsImageManager
{
	public IEnumerator LoadImage(System.Action<Texture2D> dst, string resource_path)
	{
		if (string.IsNullOrEmpty(resource_path))
		{
			// Each branch ends by handing dst a texture or null; here it is null.
			dst(null);
			yield break;
		}
		string save_directory = Application.persistentDataPath + "/TipsImage";
		// Only the file name part of the path is kept, so two paths ending in the same name share
		// one cached file.
		string file_path = save_directory + "/" + Path.GetFileName(resource_path) + SceneManager.inst.graphicConfig.LowImageSuffix;
		string download_path = ServerInfo.currentServerInfo.ResourceServerUrl + resource_path;
		if (!Directory.Exists(save_directory))
		{
			Directory.CreateDirectory(save_directory);
		}
		if (File.Exists(file_path))
		{
			byte[] data = File.ReadAllBytes(file_path);
			Texture2D texture = new Texture2D(2, 2);
			texture.LoadImage(data);
			texture.Compress(highQuality: false);
			texture.Apply(updateMipmaps: true, makeNoLongerReadable: true);
			dst(texture);
		}
		else
		{
			WWW www = new WWW(download_path);
			yield return www;
			if (string.IsNullOrEmpty(www.error))
			{
				Texture2D texture2 = www.texture;
				int preferredWidth = SceneManager.inst.graphicConfig.GetImageSize(texture2.width);
				int preferredHeight = SceneManager.inst.graphicConfig.GetImageSize(texture2.height);
				if (preferredWidth != texture2.width || preferredHeight != texture2.height)
				{
					UGUI.UIUtil.ResizeTexture(texture2, preferredWidth, preferredHeight);
				}
				File.WriteAllBytes(file_path, texture2.EncodeToJPG());
				dst(texture2);
			}
			else
			{
				dst(null);
			}
		}
	}
}
