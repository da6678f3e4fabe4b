/*
 * Tracks the remaining free gacha spins and raises onSpinChanged only when spinning becomes
 * possible or impossible.
 */
using UnityEngine;
using UnityEngine.Events;

namespace PaidShop
{
	/** 無料ガチャ回数 */
	public class FreeGachaRemainData
	{
		public class SpinChangeEvent : UnityEvent<bool>{}

		int _remainCount;
		SpinChangeEvent _onSpinChanged = new SpinChangeEvent();

		public FreeGachaRemainData( int remain )
		{
			_remainCount = remain;
		}

		/** ガチャ可能な状態が変更された際に呼ばれるイベント */
		public virtual SpinChangeEvent onSpinChanged
		{
			get{ return _onSpinChanged; }
		}
		
		/** 残り回数 */
		public int remainCount
		{
			get
			{
				return _remainCount;
			}
			
			set
			{
				// Zero and negative counts both mean no spin is available.
				var before = _remainCount > 0;
				var after = value > 0;

				_remainCount = value;
				
				// Fires only when the count crosses zero: 1 to 0 raises false, 0 to 3 raises true,
				// and 2 to 1 raises nothing.
				if ( before != after )
				{
					onSpinChanged.Invoke(_remainCount>0);
				}
			}
		}

		/** ガチャが回せるかどうか */
		public bool isRemaining
		{
			get{ return remainCount > 0; }
		}
	}
}
