/*
 * Loads one shop product by ID and fills the purchase window with its name, description, icon,
 * stack and price. Init stores the result callback and the ID, sets the situation code, then
 * starts InfoUpdate as a coroutine. InfoUpdate shows a connect dialog, checks shop maintenance and
 * reads the coin balance. It then finds the product either by paging through the general list or
 * from a situation-specific list. Request failures and a missing product or item go to FaildExec,
 * while maintenance, or too few coins on platforms that ignore the shop, ends with a message and a
 * CANCEL result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

namespace ModelRoom
{
	public class IndividualWebItemBuyWindow : IndividualWebItemBuyDialog{
		private int m_product_id;

		// 作成
		public static IndividualWebItemBuyWindow Create(
			)
		{
			GameObject prefab = CommonApi.CreateUi(
				GameSystem.UIRoot.gameObject,
				GameConstants.UI_ROOT_PATH,
				"ui/ModelRoom/IndividualWebItemBuyWindow",
				false
			);
			return prefab.GetComponent<IndividualWebItemBuyWindow>();
		}
		// 初期化
		public void Init(System.Action<GameConstants.WindowResult> result,
			int product_id,
			ProductSituationCodeType code)
		{
			m_Result = result;
			m_product_id = product_id;
			
			SetStuetion( code );

			StartCoroutine( InfoUpdate() );
		}

		//! 商品名を返す
		public string product_name{
			// This is the label text, so it holds the product name only after InfoUpdate has
			// filled it in.
			get {return m_BuyItemNameLabel.text;}
		}
		protected override IEnumerator InfoUpdate()
		{
			CommonUtil.CreateConnectDialog( );

			m_ProductItem	= null;

			// get_res is shared by every request callback below and is checked after each yield.
			bool get_res		= false;

			bool isMaintenance = false;
			yield return GetIsACShopMaintenance( (isMainte, errorMsg)=>{
				isMaintenance = isMainte;
				// Success here means no error message was returned, separate from the maintenance
				// flag.
				get_res = errorMsg == null;
			} );

			if(!get_res){
				FaildExec();
				yield break;
			}

			//	メンテナンス中だったら終了する
			if(isMaintenance){
				CommonUtilBase.DeleteConnectDialog( );
				OkWindowExec.Create(res=>{
					m_Result(GameConstants.WindowResult.CANCEL);
					Destroy( gameObject );
				}, StringTable.GetStringTable(StringTable.TableData.AC_SHOP_MAINTENANCE_TITLE),
				StringTable.GetStringTable(StringTable.TableData.AC_SHOP_MAINTENANCE_MESSAGE)
				);
				yield break;
			}

			yield return PaidShop.PaidShopUtil.GetCoinInfo( ( coin, freeCoin, gachaTicket, res ) =>{ 
																	num_coin = coin;
																	coin_text = System.String.Format(StringTable.GetStringTable(StringTable.TableData.ITEM_PURCHASE_WINDOW_HAVE_ROCK_NUM) , num_coin);
																	get_res = res;
															}, this);
			if(!get_res){ FaildExec(); yield break; }

			if( product_situation == ProductSituationCodeType.NOT_SITUATION)
            {
				//商品取得
				int pagenum = 0;
                yield return GetProductNum((arg1, arg2) => { pagenum = arg1; get_res = arg2; });
                if (!get_res) { FaildExec(); yield break; }

				//対象商品取得
				JSONObject obj = null;
				// Pages are numbered from 1, and the loop stops at the first page holding the
				// matching ID. For example, with pagenum 3 and the match on page 2, page 3 is
				// never requested.
				for(int i = 1; i <= pagenum && m_ProductItem == null;i++){
					yield return GetProduct(i, (arg1, arg2) => { obj = arg1; get_res = arg2; });
					if( obj == null || get_res == false){ FaildExec(); yield break; }

					//ターゲットIDを探す
					foreach( JSONObject v in obj.list ){
						CompactDictionary<string, string> product = v.ToDictionary();
						if(product == null){ continue; }
						// int.Parse throws on a non-numeric product_id.
						int id = int.Parse(product["product_id"]);
						if( m_product_id != id ) continue;
						m_ProductItem	= new ACShopProductData(product);
						m_ItemNo = m_ProductItem.game_id;
						// break leaves only the foreach loop. The for condition then ends paging
						// because m_ProductItem is set.
						break;
					}
				}
			}
            else
            {
				//スペシャル商品取得
				JSONObject obj = null;
				yield return GetSituationProduct(GetSituationCode(product_situation), (arg1, isOK) => { obj = arg1; get_res = isOK; });
				if (obj == null || get_res == false) { FaildExec(); yield break; }

                foreach (JSONObject v in obj.list)
                {
					CompactDictionary<string, string> product = v.ToDictionary();
                    if (product == null) { continue; }
					int id = int.Parse(product["product_id"]);
                    if (m_product_id != id) continue;
					m_ProductItem = new ACShopProductData(product);
					m_ItemNo = m_ProductItem.game_id;
					break;
                }
			}

			if(m_ProductItem == null){ FaildExec(); yield break; }
			ItemElement ele = GlobalResources.instance.itemData.find( m_ProductItem.game_id );
			if(ele == null){ FaildExec(); yield break; }
			// Coins are checked only on platforms flagged to ignore the shop. For example, 50
			// coins against a price of 80 stops here with CANCEL.
			if(AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop) {
				if (num_coin < m_ProductItem.price) {
					CommonUtil.DeleteConnectDialog();
					OkWindowExec.Create(res => {
						m_Result(GameConstants.WindowResult.CANCEL);
						Destroy(gameObject);
					}, StringTable.GetStringTable(StringTable.TableData.WEB_ITEM_BUY_WINDOW_ERROR_POINT_NOT_ENOUGH_TITLE),
						StringTable.GetStringTable(StringTable.TableData.WEB_ITEM_BUY_WINDOW_ERROR_POINT_NOT_ENOUGH_MESSAGE)
						);

					yield break;
				}
			}
			
			m_BuyItemNameLabel.text = m_ProductItem.name;
			m_BuyItemDetailLabel.text = m_ProductItem.explain1;
			item_weight					= ele.weight;

			itemIcon.SetItemInfo( ele );
			item_count_text = System.String.Format(StringTable.GetStringTable(StringTable.TableData.ITEM_PURCHASE_WINDOW_HAVE_ROCK_NUM), m_ProductItem.stack);

			item_cost_text = System.String.Format(StringTable.GetStringTable(StringTable.TableData.WEB_ITEM_BUY_WINDOW_PRICE) , m_ProductItem.price);

			// The connect dialog is removed only on this success path. Failure paths leave that to
			// FaildExec or remove it themselves.
			CommonUtil.DeleteConnectDialog( );
		}
	}
}
