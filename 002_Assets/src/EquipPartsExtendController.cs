using UnityEngine;
using System.Collections.Generic;

/// <summary>
///  装備拡張アイテム使用のコントローラ.
/// </summary>
public class EquipPartsExtendController {

	//================================================================================
	// メソッド郡(公開系)
	//================================================================================

	/// <summary>
	///  装備パーツ拡張が可能か.
	/// </summary>
	/// <param name="result">結果とアイテムMst情報.</param>
	/// <param name="constName">利用するConstName.</param>
	public void CanExtendParts(System.Action<bool, ItemElement> result, string constName) {

		// 定数からアイテムNoを取得.
		int extendItemNo = 0;

		// 拡張用の定数を取得.
		ConstElement ele = GlobalResources.instance.constData.Find(constName);
		if (ele != null) {
			extendItemNo = int.Parse(ele.value[0]);
		}

		// 拡張用の定数に情報が無い場合.
		if (extendItemNo <= 0) {
			result.Invoke(false, null);
			return ;
		}

		// ItemElementを取得.
		ItemElement itemEle = GlobalResources.instance.itemData.find(extendItemNo);

		// 情報が無い場合.
		if (itemEle == null) {
			result.Invoke(false, null);
			return ;
		}

		// 結果を返す.
		result.Invoke(true, itemEle);
		return ;
	}

	/// <summary>
	///  拡張用アイテムを持っているかどうか.
	/// </summary>
	/// <param name="result">持っていれば、その要素を返す.</param>
	/// <param name="itemList">所持アイテム一覧.</param>
	/// <param name="extendItemNo">拡張用アイテムNo.</param>
	public void HaveExtendItem(System.Action<bool, InventoryListResponsePacket.Bag?> result, InventoryListResponsePacket.Bag[] itemList, int extendItemNo) {

		// 該当データ.
		InventoryListResponsePacket.Bag? data = null;

		// 全数探索.
		for (int i = 0; i < itemList.Length; ++i) {

			// アイテムNoが一致した場合.
			if (itemList[i].itemNo == extendItemNo) {

				// データ情報を取得.
				data = itemList[i];

				// ループ終了.
				break;
			}
		}

		// アイテムを持っていない場合は、falseで返す.
		if(data == null) {

			// 結果を返す.
			result.Invoke(false, data);
			return ;
		}

		// アイテムを持っている場合は、trueで返す.
		result.Invoke(true, data);
		return ;
	}

	/// <summary>
	///  拡張用アイテムを持っているかどうか.
	/// </summary>
	/// <param name="result">持っていれば、その要素を返す.</param>
	/// <param name="itemList">所持アイテム一覧.</param>
	/// <param name="extendItemNo">拡張用アイテムNo.</param>
	public void HaveExtendItem(System.Action<bool, InventoryListResponsePacket.Bag?> result, List<InventoryListResponsePacket.Bag> itemList, int extendItemNo) {

		// 該当データ.
		InventoryListResponsePacket.Bag? data = null;

		// 全数探索.
		for (int i = 0; i < itemList.Count; ++i) {

			// アイテムNoが一致した場合.
			if (itemList[i].itemNo == extendItemNo) {

				// データ情報を取得.
				data = itemList[i];

				// ループ終了.
				break;
			}
		}

		// アイテムを持っていない場合は、falseで返す.
		if(data == null) {

			// 結果を返す.
			result.Invoke(false, data);
			return ;
		}

		// アイテムを持っている場合は、trueで返す.
		result.Invoke(true, data);
		return ;
	}

	/// <summary>
	///  今ユーザーが持っている拡張用アイテムを使用.
	/// </summary>
	/// <param name="result">成功ならユーザー情報を返す.</param>
	/// <param name="extendItemNo">拡張用のユニークNo.</param>
	/// <returns>コルーチン.</returns>
	public Coroutine UsePartsExtensionItem(System.Action<InventoryUseResponsePacket> result, long extendItemNo) {
			
		// パケット送信.
		InventoryUseRequestPacket sendPacket = new InventoryUseRequestPacket(extendItemNo);

		// 送信.
		return NetManager.inst.ExchangePacket<InventoryUseResponsePacket>(
			delegate(InventoryUseResponsePacket dst) {

				// 結果を返す.
				result.Invoke(dst);

				// 終了.
				return ;
			},
			sendPacket
		);
	}
}
