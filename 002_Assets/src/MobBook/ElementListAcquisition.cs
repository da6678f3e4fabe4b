/*
 * Rebuilds, on each Update call, a fresh array of bar metadata for seven element types in a fixed
 * order and exposes it through elements. That property stays null until Update has run once.
 */
using UnityEngine;

namespace MobBook
{
	//! 属性リストの取得
	public class ElementListAcquisition : IElementListAcquisition
	{
		private ElementBar.BarMetaData[] m_elements;

		public ElementBar.BarMetaData[] elements {
			get { return m_elements; }
		}

		//! 更新
		public void Update()
		{
			m_elements = new ElementBar.BarMetaData[] {
				new ElementBar.BarMetaData( ElementType.Fire1 ),
				new ElementBar.BarMetaData( ElementType.Water1 ),
				new ElementBar.BarMetaData( ElementType.Wind1 ),
				new ElementBar.BarMetaData( ElementType.Earth1 ),
				new ElementBar.BarMetaData( ElementType.Light1 ),
				new ElementBar.BarMetaData( ElementType.Dark1 ),
				new ElementBar.BarMetaData( ElementType.Unattributed1 ),
			};
		}
	}
}
