/*
 * Purchase dialog for one shop item, opened with an item number and the amount needed. Init starts
 * InfoUpdate, which checks shop maintenance, reads the coin balance, fetches the product list,
 * picks the entry whose game_id equals the item number, works out how many packs to buy and fills
 * in the labels. ItemBuyTask later sends that pack count to the purchase API and passes the
 * returned obtain code to the base class. A failed step calls FaildExec and stops the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoomField
{
	public class ACShopDirectPurchaseWindow : IndividualWebItemBuyDialog
	{
		/// <summary>
		/// Instantiates the prefab, takes its component and initialises it; the prefab must carry
		/// this component.
		/// </summary>
		public static ACShopDirectPurchaseWindow Create( System.Action<GameConstants.WindowResult> callback, ProductSituationCodeType situation, int item_no, int need_amount ) {
			GameObject window = CommonApiBase.CreateUi( "ui/GuildRoomField/ACShopDirectPurchaseWindow" );
			ACShopDirectPurchaseWindow shop_buy = window.GetComponent<ACShopDirectPurchaseWindow>();
			shop_buy.Init( callback, situation, item_no, need_amount );
			return shop_buy;
		}

		int m_need_amount;
		int m_buy_amount = 1;
		/// <summary>
		/// Items per purchase pack; InfoUpdate resets this to 6 and may then override it from
		/// constant data.
		/// </summary>
		int m_stack = 6;

		public string product_name{
			get{ return m_ProductItem.name; }
		}

		public int product_stack {
			get { return m_stack; }
		}

		public int product_buy_amount {
			get { return m_buy_amount; }
		}

		public void Init( System.Action<GameConstants.WindowResult> callback, ProductSituationCodeType situation, int item_no, int need_amount ) {
			m_ItemNo = item_no;
			m_Result = callback;
			product_situation = situation;
			m_need_amount = need_amount;
			
			this.transform.localPosition = Vector3.zero;

			StartCoroutine( InfoUpdate() );
		}

		protected override IEnumerator InfoUpdate() {
			CommonUtilBase.CreateConnectDialog();
			m_ProductItem = null;

			bool get_res = false;

			// メンテチェック
			bool isMaintenance = false;
			// get_res is true only when no error message comes back. Maintenance ends the flow
			// with an OK dialog that reports CANCEL and destroys this window.
			yield return GetIsACShopMaintenance( ( bool isMainte, string errorMsg ) => {
				isMaintenance = isMainte;
				get_res = ( errorMsg == null );
			} );
			if ( !get_res ) {
				FaildExec();
				yield break;
			}
			if ( isMaintenance ) {
				CommonUtilBase.DeleteConnectDialog();
				OkWindowExec.Create(
					( bool ret ) => {
						m_Result( GameConstants.WindowResult.CANCEL );
						Destroy( this.gameObject );
					},
					StringTable.GetStringTable( StringTable.TableData.ACSHOP_MAINTENANCE_ERROR_TITLE ),
					StringTable.GetStringTable( StringTable.TableData.ACSHOP_MAINTENANCE_ERROR_MESSAGE ),
					true, false
				);
				yield break;
			}

			// コイン数取得
			yield return PaidShop.PaidShopUtil.GetCoinInfo(delegate(int coin, int freeCoin, int gachaTicket, bool res) {
				this.num_coin = coin;
				this.coin_text = string.Format (StringTable.GetStringTable (StringTable.TableData.ACSHOP_COIN_INFO), this.num_coin);
				get_res = res;
			}, this);

			if (!get_res) {
				FaildExec();
				yield break;
			}

			// 商品データ取得
			JSONObject json = null;
			
			// SHOP表示の場合は一括で来るので
			if ( product_situation == ProductSituationCodeType.NOT_SITUATION ) {
				int pagenum = 0;
				
				yield return GetProductNum( ( arg1, arg2 ) => {
					pagenum = arg1;
					get_res = arg2;
				} );
				
				if ( !get_res ) {
					FaildExec();
					yield break;
				}
				
				// Pages are numbered from 1, and the loop stops at the first page whose request
				// returns JSON, so only that page's list is searched below.
				for ( int i = 1; i <= pagenum && json == null; ++i ) {
					yield return GetProduct( i, ( arg1, arg2 ) => {
						json = arg1;
						get_res = arg2;
					} );
				}
			} else {
				yield return GetSituationProduct( GetSituationCode( product_situation ),
				                                  ( JSONObject arg1, bool isOK ) => {
					json = arg1;
					get_res = isOK;
				} );
			}
			
			if ( json == null || !get_res ) {
				FaildExec();
				yield break;
			}
			// Entries that give no dictionary are skipped; the first entry whose game_id equals
			// m_ItemNo becomes the product.
			foreach ( JSONObject obj in json.list ) {
				
				// Dickに変換
				CompactDictionary<string,string> productDict = obj.ToDictionary();
				if ( productDict == null ) {
					continue;
				}
				
				//商品情報の取得
				int id = int.Parse( productDict[ "game_id" ] );
				if ( m_ItemNo != id ) {
					continue;
				}
				
				m_ProductItem = new ACShopProductData( productDict );
				break;
			}

			if( m_ProductItem == null ) {
				FaildExec();
				yield break;
			}

			// 購入個数取得
			m_stack = 6;
			// If the constant is missing, the stack stays at 6; if it is present but not a number,
			// the dialog fails.
			ConstElement const_element = GlobalResources.instance.constData.Find( "GuildRoomShorteningItemBuyStack" );
			if( const_element != null ) {
				if ( !int.TryParse( const_element.value[0], out m_stack ) ) {
					FaildExec();
					yield break;
				}
			}
			// Rounds up to whole packs: a need of 13 with a stack of 6 gives 13/6 = 2, plus 1 for
			// the remainder, so 3 packs.
			m_buy_amount = m_need_amount / m_stack;
			if( ( m_need_amount % m_stack ) > 0 ) {
				m_buy_amount += 1;
			}

			ItemElement ele = GlobalResources.instance.itemData.find( m_ProductItem.game_id );
			if ( ele == null ) {
				FaildExec();
				yield break;
			}

			// The balance is checked here only on platforms flagged IgnoreACShop: with a price of
			// 100 and 3 packs, fewer than 300 coins shows a shortage dialog and reports CANCEL.
			if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop) {
				if (this.num_coin < this.m_ProductItem.price * m_buy_amount) {
					CommonUtilBase.DeleteConnectDialog();
					OkWindowExec.Create(
						(bool ret) => {
							m_Result( GameConstants.WindowResult.CANCEL );
							Destroy(this.gameObject);
						},
						StringTable.GetStringTable(StringTable.TableData.ACSHOP_COIN_SHORTAGE_TITLE),
						StringTable.GetStringTable(StringTable.TableData.ACSHOP_COIN_SHORTAGE_MESSAGE),
						true, false);
					yield break;
				}
			}
			m_BuyItemNameLabel.text = m_ProductItem.name;
			m_BuyItemDetailLabel.text = ele.jpDescription;
			this.item_weight = ele.weight;
			itemIcon.SetItemInfo( ele );
			item_count_text = string.Format(StringTable.GetStringTable(StringTable.TableData.GUILD_ROOM_SHORTENING_BUY_UNIT_LABEL), m_buy_amount);
			// The cost shown is the unit price times the number of packs.
			item_cost_text = string.Format(StringTable.GetStringTable(StringTable.TableData.ACSHOP_PRICE_FORMAT), m_ProductItem.price * m_buy_amount);
			
			CommonUtilBase.DeleteConnectDialog();
		}

		/// <summary>
		/// Sends product_id and the pack count. A missing body or any error counts as failure;
		/// otherwise product_obtain_code from the response goes to ItemBuyResult.
		/// </summary>
		protected override IEnumerator ItemBuyTask()
		{
			CommonUtilBase.CreateConnectDialog();
			
			string _webApiReqParam = WWWUtil.GetWebAPIRequestParamBase();
			
			_webApiReqParam += string.Format("&product_id={0}&purchase_number={1}",
			                 	m_ProductItem.product_id, m_buy_amount );
			
			string _wwwText = null;
			string _wwwError = null;
			yield return WWWUtil.WebAPIRequestTask(
			    (string text, string error, string status) => {
				_wwwText = text;
				_wwwError = error;
			}, GameConstants.WebAPIHttpHost, "/product/purchase/", _webApiReqParam, this);
			
			bool isFailed = ( _wwwText == null || _wwwError != null );
			
			// エラー
			if (isFailed) {
				FaildExec();
				yield break;
			}
			
			JSONObject obj = new JSONObject(_wwwText);
			{
				string code = obj.ToDictionary()["product_obtain_code"];
				CommonUtilBase.DeleteConnectDialog();
				base.ItemBuyResult(code);
			}
		}
	}

}
