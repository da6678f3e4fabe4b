/*
 * Downloads every grid texture listed in furnitureData.grid_paths and hands each one to
 * furnitureData. dst is called once after all downloads return, or immediately if there are none.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoomEdit
{
	public class GridLoader
	{
		public GridLoader()
		{
		}

		public void LoadGridStart(Action dst)
		{
			FurnitureData furnitureData = GlobalResources.instance.furnitureData;
			List<string> list = new List<string>(furnitureData.grid_paths.Keys);
			if (list.Count == 0)
			{
				dst.Invoke();
				return;
			}
			for (int i = 0; i < list.Count; i++)
			{
				string path = list[i];
				// Each path raises the count before any download can finish. Each callback lowers
				// it, and the callback that reads 1 before lowering it is the last, so dst fires
				// exactly once.
				furnitureData.grid_loading_count++;
				AssetBundleManager.inst.StartCoroutine(WWWUtil.LoadWWW(delegate (string error_message, byte[] bytes)
				{
					Texture2D texture2D = new Texture2D(1, 1);
					texture2D.LoadImage(bytes);
					furnitureData.SetGridFromTexture2D(path, texture2D);
					FurnitureData furnitureData2 = furnitureData;
					int grid_loading_count;
					int num = grid_loading_count = furnitureData2.grid_loading_count;
					furnitureData2.grid_loading_count = grid_loading_count - 1;
					if (num == 1)
					{
						dst.Invoke();
					}
				}, AssetBundleManager.inst.getBaseUrl() + path, null, null, 30f, 6));
			}
		}
	}
}
