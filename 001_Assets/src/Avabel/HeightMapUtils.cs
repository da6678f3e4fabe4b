/*
 * Parses a big-endian height-map binary into a HeightMapData and can build one debug mesh per
 * layer from it. Create checks the three-byte "LHM" magic and a 24-bit version, then reads the
 * grid size, vertical bounds, XZ origin and cell spacing. After those come, for each layer, its Y
 * offset and quantization, one height byte per cell and, from version 66048 on, optional colors.
 * CreateMesh lays out a vertex grid from that spacing and asks GetHeight for each vertex's Y.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace Avabel
{
	/// <summary>
	/// 高さマップ位置情報読み込み
	/// </summary>
	public static class HeightMapUtils
	{
		/// <summary>
		/// The bytes are stored reversed, so on a little-endian host the first byte read becomes
		/// the high byte: 0x01 then 0x02 gives 258.
		/// </summary>
		private static short popShort(ref Stream stream)
		{
			byte[] ba = new byte[2];
			ba[1] = (byte)stream.ReadByte();
			ba[0] = (byte)stream.ReadByte();
			return BitConverter.ToInt16(ba, 0);
		}
		
		private static float popFloat(ref Stream stream)
		{
			byte[] ba = new byte[4];
			ba[3] = (byte) stream.ReadByte();
			ba[2] = (byte) stream.ReadByte();
			ba[1] = (byte) stream.ReadByte();
			ba[0] = (byte) stream.ReadByte();
			return BitConverter.ToSingle(ba, 0);
		}
		
		public static HeightMapData Create(Stream stream)
		{
			// ヘッダーチェック
			if(stream.ReadByte()!='L' || stream.ReadByte()!='H' || stream.ReadByte()!='M')
				return null;
			
			// The version is three bytes, high byte first, so 0, 1, 0 gives 256; a version above
			// the limit below makes Create return null.
			int v = (stream.ReadByte()<<16) + (stream.ReadByte()<<8) + (stream.ReadByte());
			
			if(v > 66048)
				return null;
			
			HeightMapData	tex = new HeightMapData();
			tex.version			= v;
			
			// テーブルサイズ取得
			tex.width			= popShort(ref stream);
			tex.height			= popShort(ref stream);
			
			tex.height_up		= popFloat(ref stream);
			tex.height_down		= popFloat(ref stream);		
			tex.offset_x		= popFloat(ref stream);
			tex.offset_z		= popFloat(ref stream);
			tex.quantumization_xz = popFloat(ref stream);

			
			tex.layers_count = stream.ReadByte();
			tex.layers = new HeightMapData.HeightMapPlayer[tex.layers_count];
			
			for (int i = 0; i < tex.layers_count; i++)
			{
				tex.layers[i].offset_y = popFloat(ref stream);			
				tex.layers[i].quantunization_y = popFloat(ref stream);
							

				// For an empty grid a layer holds only its offset and quantization, with no
				// heights and no color flag read.
				if(tex.width * tex.height > 0)
				{
					byte[] val = new byte[tex.width * tex.height];
					stream.Read(val, 0 , val.Length);
					tex.layers[i].heights = val;
					
				
					tex.layers[i].has_color = false;
					if(tex.version >= 66048)
					{
						// Colors follow the heights only when this flag byte is 1, and they take
						// three bytes per cell.
						tex.layers[i].has_color = (stream.ReadByte()==1);
					}

					if(tex.layers[i].has_color)
					{
						byte[] val2 = new byte[3 * tex.width * tex.height];
						stream.Read(val2, 0 , val2.Length);
						tex.layers[i].colors = val2;
					}
				}
			}
			return tex;
		}
		
		
		/// <summary>
		/// メッシュを作成する(デバッグ用)
		/// </summary>
		/// <param name="heightMapData"></param>
		public static void CreateMesh(HeightMapData heightMapData)
		{
			for (int layerNo = 0; layerNo < heightMapData.layers_count; layerNo++)
			{
				Vector3[] vertices = new Vector3[heightMapData.width * heightMapData.height];
				List<int> indecies = new List<int>();
				for (int i = 0; i < heightMapData.width; i++)
				{
					for (int j = 0; j < heightMapData.height; j++)
					{
						// j runs along Z and varies fastest within each X column i.
						int index = heightMapData.height * i + j;
						Vector3 pos = new Vector3(heightMapData.offset_x + i * heightMapData.quantumization_xz, heightMapData.height_up, heightMapData.offset_z + j * heightMapData.quantumization_xz);

						float? y = heightMapData.GetHeight(pos, layerNo);
						if (y.HasValue)
						{
							pos.y = y.Value;
						}
						
						vertices[index] = pos;

						// Each vertex with neighbours at i-1 and j-1 closes a quad of two
						// triangles; a 3 by 2 grid gives 6 vertices, 2 quads and 12 indices.
						if(0 < i && 0 < j)
						{
							indecies.Add(index);
							indecies.Add(heightMapData.height * i + j - 1);
							indecies.Add(heightMapData.height * (i - 1) + j - 1);
							indecies.Add(heightMapData.height * (i - 1) + j - 1);
							indecies.Add(heightMapData.height * (i - 1) + j);
							indecies.Add(index);
						}
					}
				}

				GameObject go = new GameObject("HeightMapMesh Layer" + layerNo);
				MeshFilter mf = go.AddComponent<MeshFilter>();
				MeshRenderer mr = go.AddComponent<MeshRenderer>();
				Mesh mesh = new Mesh();

				mesh.vertices = vertices;
				mesh.triangles = indecies.ToArray();
				mesh.RecalculateNormals();

				mf.mesh = mesh;

				Material mat = new Material(Shader.Find("Legacy Shaders/Transparent/Diffuse"));
				mat.color = new Color(0, 0, 1.0f, 0.7f);
				mr.material = mat;
			}
		}
	}
}
