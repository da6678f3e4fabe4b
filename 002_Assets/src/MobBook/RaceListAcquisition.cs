/*
 * Rebuilds one race bar per race that the race data marks for book display, keeping that data's
 * order. races returns the internal array itself.
 */
using UnityEngine;

namespace MobBook
{
	//! 種族リストの取得
	public class RaceListAcquisition : IRaceListAcquisition
	{
		private RaceBar.BarMetaData[] m_races = new RaceBar.BarMetaData[0];

		public RaceBar.BarMetaData[] races {
			get { return m_races; }
		}

		//! 更新
		public void Update()
		{
			MonsterRaceElement[] monsterRaceEles = GlobalResources.instance.monsterRaceData.GetDisplayMobBookElements();
			int raceNum = monsterRaceEles.Length;
			m_races = new RaceBar.BarMetaData[raceNum];
			for (int i=0; i<raceNum; ++i) {
				MonsterRaceElement raceEle = monsterRaceEles[i];
				m_races[i] = new RaceBar.BarMetaData( raceEle.id );
			}
		}
	}
}
