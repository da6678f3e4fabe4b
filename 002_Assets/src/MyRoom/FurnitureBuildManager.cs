/*
 * Holds the state for shortening a furniture build with items: the bag and warehouse lists, the
 * chosen item and the slot's finish time. shorteningItemInfo and selectFinishTime must be set
 * before the counting methods run. Those methods read generalValue1 as minutes per item.
 */
using System.Collections.Generic;

namespace MyRoom {
	public class FurnitureBuildManager {
		List<InventoryListResponsePacket.Bag>		_bagList;
		List<InventoryListResponsePacket.Bag>		_warehouseList;
		System.DateTime								_selectFinishTime;
		System.DateTime								_usedRemainingTime;

		public List<InventoryListResponsePacket.Bag> bagList {
			get {
				// Created lazily, so both lists are never null when they are filled or summed.
				return _bagList ?? ( _bagList = new List<InventoryListResponsePacket.Bag>() );
			}
		}
		public List<InventoryListResponsePacket.Bag> warehouseList {
			get {
				return _warehouseList ?? ( _warehouseList = new List<InventoryListResponsePacket.Bag>() );
			}
		}

		public ItemElement shorteningItemInfo {
			get;
			set;
		}
		public int selectSlotIdx {
			get;
			set;
		}
		public System.DateTime selectFinishTime {
			set {
				_selectFinishTime = value;
			}
		}
		/// <summary>
		/// Turns negative once the finish time has passed.
		/// </summary>
		public System.TimeSpan remainingTime {
			get {
				return _selectFinishTime - System.DateTime.Now;
			}
		}
		public System.DateTime usedRemainingTime {
			get {
				return _usedRemainingTime;
			}
		}
		public int buyUseShorteningAmount {
			get;
			set;
		}

		public int GetPossessionShorteningItemNum() {
			int possessionNum = 0;
			possessionNum += GetShorteningItemNum( bagList );
			possessionNum += GetShorteningItemNum( warehouseList );
			return possessionNum;
		}

		int GetShorteningItemNum( List<InventoryListResponsePacket.Bag> list ) {
			int	sum = 0;
			for( int i = 0; i < list.Count; i++ ) {
				if( list[ i ].itemNo != shorteningItemInfo.itemNo ) {
					continue;
				}
				sum += list[ i ].itemCount;
			}
			return sum;
		}

		//　アイテムが使用可能な量を取得(最大まで短縮できるアイテム数)
		public int GetAvailableShorteningItemNum() {
			var	itemUseTimeData = new System.TimeSpan( 0, shorteningItemInfo.generalValue1, 0 );
			int	result = 0;
			var time = _selectFinishTime;
			while( time > System.DateTime.Now ) {
				time -= itemUseTimeData;
				result++;
			}
			return result;
		}

		public void SetUseShorteningNum( int num ) {
			// Only usedRemainingTime changes. For example, 2 items of 10 minutes move 12:30 to
			// 12:10.
			_usedRemainingTime = _selectFinishTime - new System.TimeSpan( 0, shorteningItemInfo.generalValue1 * num, 0 );
		}
	}
}
