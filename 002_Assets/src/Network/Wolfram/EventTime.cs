using System;
using UnityEngine;

namespace Network.Wolfram
{
	/// <summary>
	/// エフェクトに付けるイベントタイム（名前付きの時間）
	/// </summary>
	public class EventTime : MonoBehaviour
	{
		[Serializable]
		public class Element
		{
			public string name;
			public float time;
		}

		public Element[] eventElements = new Element[0];
	}
}
