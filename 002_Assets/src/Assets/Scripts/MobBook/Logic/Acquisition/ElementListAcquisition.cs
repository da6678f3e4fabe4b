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
				new ElementBar.BarMetaData( ElementType.HONOO ),
				new ElementBar.BarMetaData( ElementType.MIZU ),
				new ElementBar.BarMetaData( ElementType.KAZE ),
				new ElementBar.BarMetaData( ElementType.DOH ),
				new ElementBar.BarMetaData( ElementType.KOOTI ),
				new ElementBar.BarMetaData( ElementType.YAMI ),
				new ElementBar.BarMetaData( ElementType.MU ),
			};
		}
	}
}
