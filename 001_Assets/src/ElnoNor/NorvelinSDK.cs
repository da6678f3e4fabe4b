/*
 * Defines the request and response packs for the account, user-info, password-change,
 * Alipay-signing, WeChat-order and WeChat-openid calls to the game platform service. Each request
 * class names its HTTP method and endpoint, then supplies its payload either as JSON serialized
 * from a nested Data object or as a key/value Parameters map. Response classes hold the parsed
 * fields, and some of them decrypt the inherited data string with the AES key from the shared
 * NorvelinSDK instance. Several parameter maps also read the game id, account id or WeChat app id
 * from that same instance, so it must be set up before those requests are built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static HttpRequest;
using Newtonsoft.Json;


namespace ElnoNor
{
	/// <summary>
	/// The validate request sends the token and device id as the JSON body, with field names
	/// exactly as declared in Data.
	/// </summary>
	public class ValidateRequest : SDKRequestPack {
		public class Data {
			public string token = string.Empty; //CA put from target game
			public string deviceid = string.Empty; //unique system id
		}
		
		public Data data = new Data();

		public override RequestType METHOD { get { return RequestType.POST; } }
		public override string REQUEST { get { return "https://account.game-platform.example:4000/game/validate"; } }

        protected override string Pack()
        {
			return JsonConvert.SerializeObject(data);
		}
	}

	public class ValidateResult : SDKResponsePack {

		public class Response {
			//这个字段返回-1时说明校验失败，非-1则为真实的gameAccountId
			public string userid = string.Empty;//gameAccountId
			public string token = string.Empty;
		}

		//错误码
		//3FE3  10211  无法获取登录认证取消登录
		//3FE4  10212 教验参数缺失 取消登录
		//3FE5  10213 uuid为空  取消登录
		//3FEC  10220 认证失败 取消登录
		//3FFB 10235  账户不存在 重新登录auth
		//3FFC 10236 密码不正确 重制密码
		//3FFD 10237 账户有更改 重新登录auth
		//3FFE 10238 重复登录（踢号） 重新登录 auth
		//3FFF 10239 账号不存在 创建账号 auth
        public int errcode = 0;
		public Response response = null;
		
		/// <summary>
		/// Decryption and parsing happen only when errcode is 0, so on any error response stays
		/// null and callers must check errcode before reading it.
		/// </summary>
		protected override void Unpack() {
			if (errcode == 0)
            {
				// The payload is AES-encrypted with the SDK-wide key, so the key on NorvelinSDK
				// must match the server's before any result is unpacked.
				string str = AESCoder.AESDecrypt(data, NorvelinSDK.getInstance().AESKey);
				Debug.Log("Unpack json type of " + this.GetType());
				response = JsonConvert.DeserializeObject<Response>(str);
            }
        }
    }

	public class ChangePasswordRequest : SDKRequestPack {
		public class Data {
			public long mobilephone = 0;//手机号
			public string userpwd = string.Empty;//新密码， 格式如下：随机数+md5（mobilephone+userpwd+随机数）
			public string verifycode = string.Empty; //修改密码验证码
		}

		public Data data = new Data();

		public override RequestType METHOD { get { return RequestType.POST; } }
		public override string REQUEST { get { return "https://account.game-platform.example:4000/game/modifypwd"; } }

		/// <summary>
		/// Only mobilephone, userpwd and verifycode go into the JSON body.
		/// </summary>
		protected override string Pack() {
			return JsonConvert.SerializeObject(data);
		}
	}

	public class ChangePasswordResult : SDKResponsePack {
		//错误码
		//3FF1 10225 手机号为空
		//3FF2 10226 密码为空
		//3FF3 10227 验证码为空
		//3FF4 10228 RSA解密功能参数缺失
		//3FF5 10229 RSA解密异常 /没找到数据[可能是因为未创建账号]
		//3FF6 10230 账户验证失败
		//3FF7 10231 验证码不正确
		//3FF8 10232 验证码错误次数过多
		//3FF9 10233 验证码错误次数过多
        public int errcode = 0;

		/// <summary>
		/// Unlike the other results, this one decrypts whatever errcode holds and only logs the
		/// plaintext, without storing any parsed fields.
		/// </summary>
		protected override void Unpack() {
			string str = AESCoder.AESDecrypt(data, NorvelinSDK.getInstance().AESKey);
			Debug.Log("Unpack json type of " + this.GetType() + " " + str);
        }
    }

	public class UserInfoRequest : SDKRequestPack {
		public class Data {
			
			public string token = string.Empty; //CA put from target game
		}
		
		public Data data = new Data();

		public override RequestType METHOD { get { return RequestType.POST; } }
		public override string REQUEST { get { return "https://account.game-platform.example:4000/game/user"; } }

        protected override string Pack()
        {
			return JsonConvert.SerializeObject(data);
		}
	}

	public class UserInfoResult : SDKResponsePack {
		public class Response {
			public int money = 0;
			public long mobilephone = 0;
			public string email = string.Empty;
		}

		//3FB9 10201 缺少必要参数
		//3FBA 10202 gameid 不存在
		//3FBB 10203 校验失败
		//3FBC 10204 免登陆token不存在
		//3FBD 10205 获取用户信息失败
		//3FBE 10206 充值信息创建失败等 充值失败 
		//3FBF 10207 虚拟币与mysql同步报错 充值失败 直接上报错误 / 不要求必须出现
		public int errcode = 0;

		public Response response = null;
		
		/// <summary>
		/// As with ValidateResult, a nonzero errcode leaves response null, and money, phone and
		/// email come only from the decrypted JSON.
		/// </summary>
		protected override void Unpack() {
			if (errcode == 0)
            {
				string str = AESCoder.AESDecrypt(data, NorvelinSDK.getInstance().AESKey);
				Debug.Log("Unpack json type of " + this.GetType() + " " + str);
				response = JsonConvert.DeserializeObject<Response>(str);
            }
        }
	}

	public class SignAliOrderRequest : SDKRequestPack {
		public class Data {
			public string out_trade_no = string.Empty;
			public string subject = string.Empty; //产品名称
			public string body = string.Empty;
			public string total_fee = string.Empty; //原价格
		}
		
		public Data data = new Data();

		public override RequestType METHOD { get { return RequestType.POST; } }
		public override string REQUEST { get { return "https://account.game-platform.example:4000/game/getalisign"; } }
		
		/// <summary>
		/// Orders pairs by key with string.CompareTo, which the Alipay signing list relies on for a
		/// stable key order.
		/// </summary>
		public static Comparison<KeyValuePair<string, object>> ASCEND = delegate(KeyValuePair<string, object> v1, KeyValuePair<string, object> v2)
		{
			return v1.Key.CompareTo(v2.Key);
		};

		/// <summary>
		/// Builds a fresh dictionary on every read by adding the sorted pairs in order; the fixed
		/// keys in Sort are distinct, so Add never meets a duplicate.
		/// </summary>
		public override Dictionary<string, object> Parameters
        {
			get
            {
				List<KeyValuePair<string, object>> l = Sort();
				Dictionary<string, object> d = new Dictionary<string, object>();
				for (int i = 0; i < l.Count; ++i)
                {
					d.Add(l[i].Key, l[i].Value);
                }
				return d;
			}
        }

		/// <summary>
		/// Merges fixed merchant settings with the four order fields from data and returns them
		/// sorted by key, so every call yields the same order for the same data.
		/// </summary>
		private List<KeyValuePair<string, object>> Sort()
        {
			List<KeyValuePair<string, object>> list = new List<KeyValuePair<string, object>>();
            list.Add(new KeyValuePair<string, object>("partner", "YOUR_ALIPAY_PARTNER_ID"));
            list.Add(new KeyValuePair<string, object>("seller_id", "YOUR_ALIPAY_PARTNER_ID"));
            list.Add(new KeyValuePair<string, object>("out_trade_no", data.out_trade_no));
            list.Add(new KeyValuePair<string, object>("subject", data.subject));
            list.Add(new KeyValuePair<string, object>("body", data.body));
            list.Add(new KeyValuePair<string, object>("total_fee", data.total_fee));
            list.Add(new KeyValuePair<string, object>("notify_url", "http://account.game-platform.example:8000/game/aliOrderNotify"));
            list.Add(new KeyValuePair<string, object>("service", "mobile.securitypay.pay"));
            list.Add(new KeyValuePair<string, object>("payment_type", "1"));
            list.Add(new KeyValuePair<string, object>("_input_charset", "utf-8"));
            list.Add(new KeyValuePair<string, object>("it_b_pay", "30m"));

            list.Sort(ASCEND);
			return list;
		}

		/// <summary>
		/// Calling Pack here breaks into the debugger and then throws, so this request carries its
		/// fields through Parameters rather than a JSON body.
		/// </summary>
		protected override string Pack()
        {
			Debug.DebugBreak();
			throw new MulticastNotSupportedException();
        }

		/// <summary>
		/// Joins the sorted pairs as key="value" separated by &amp;, with no &amp; after the last
		/// pair. For example, two pairs a=1 and b=2 give a="1"&amp;b="2". Values are not escaped,
		/// and a null field in data makes ToString throw.
		/// </summary>
		public string urlEncode()
        {
			string s = string.Empty;
			List<KeyValuePair<string, object>> list = Sort();
			for (int i = 0; i < list.Count; ++i)
			{
				s += list[i].Key + "=\"" + list[i].Value.ToString() + (i < (list.Count - 1) ? "\"&" : "\"");
			}
			return s;
		}
		
	}

	public class SignAliOrderResult : SDKResponsePack {
		//3FC9 10217 缺少必要参数
		//3FCA 10218 gameid不存在
		//3FCB 10219 校验失败
		//3FCE 10222 进行支付系统的签名时，缺少必要的参数
		//3FCF 10223 进行支付系统的签名时，发生异常
		//3FD0 10224 进行支付系统的签名时，获取extenddata表数据出问题，这个表没有在 response 返回，直接上报错误
		public int errcode = 0;
		/// <summary>
		/// Unpack does nothing, so sign holds only whatever the base class fills in from the reply.
		/// </summary>
		public string sign = string.Empty;

		protected override void Unpack() {
        }

	}

	public class SignWxOrderRequest : SDKRequestPack {
		public class Data {
			public string out_trade_no = string.Empty; //订单号
			public string body = string.Empty; //产品id
			public string detail = string.Empty;
			public string total_fee = string.Empty;
		}
		
		public Data data = new Data();

		public override RequestType METHOD { get { return RequestType.POST; } }
		public override string REQUEST { get { return "https://account.game-platform.example:4000/game/wxUnifiedOrder"; } }

		/// <summary>
		/// Combines the WeChat app id from the SDK with the order fields. The attach entry packs
		/// game id, account id and product id into one string, e.g. game 7, account 42 and body p1
		/// give gameid:7|userid:42|pid:p1.
		/// </summary>
		public override Dictionary<string, object> Parameters
		{
			get
			{
				Dictionary<string, object> d = new Dictionary<string, object>();
				d.Add("appid", NorvelinSDK.getInstance().WxAppID);
				d.Add("out_trade_no", data.out_trade_no);
				d.Add("body", data.body);
				d.Add("detail", data.detail);
				d.Add("total_fee", data.total_fee);
				d.Add("attach", "gameid:" + NorvelinSDK.getInstance().GameID + "|userid:" + NorvelinSDK.getInstance().AccountID + "|pid:" + data.body);
				return d;
			}
		}

		/// <summary>
		/// As with the Alipay request, Pack always throws, so the payload has to come from
		/// Parameters.
		/// </summary>
		protected override string Pack()
		{
			Debug.DebugBreak();
			throw new MulticastNotSupportedException();
		}
	}

	public class SignWxOrderResult : SDKResponsePack {
		//3FCB 10219 校验失败
		//3FD1 10225 进行支付系统的统一下单时，缺少必要的参数
		//3FD2 10226 进行支付系统的统一下单时，发生异常
		//3FD3 10227 进行支付系统的签名时，获取extenddata表数据出问题，这个表没有在 response 返回，直接上报错误
		//3FD4 10228 进行支付系统的统一下单时，解析xml出错
		//3FD5 10229 进行支付系统的签名时，解析xml出错
		//3FD6 10230 进行支付系统的统一下单时，发生异常，接口报错
		//3FD7 10231 发送统一下单信息出现问题
		public int errcode = 0;
		public long timestamp = 0;
		public string retcode = string.Empty;
		public string retmsg = string.Empty;
		public string appid = string.Empty;
		public string noncestr = string.Empty;
		public string package = string.Empty;
		public string partnerid = string.Empty;
		public string prepayid = string.Empty;
		public string sign = string.Empty;
		/// <summary>
		/// Unpack is empty, so the prepay fields above are filled only by the base class reading
		/// the reply.
		/// </summary>
		protected override void Unpack() {
        }
	}

	public class WxAccessTokenRequest : SDKRequestPack {
		public string code = string.Empty;
		
		public override RequestType METHOD { get { return RequestType.POST; } }
		public override string REQUEST { get { return "https://account.game-platform.example:4000/game/wechatOpenid"; } }
		
		/// <summary>
		/// Sends the configured game id along with the code, so GameID must be set before this is
		/// read.
		/// </summary>
		public override Dictionary<string, object> Parameters
		{
			get
			{
				Dictionary<string, object> d = new Dictionary<string, object>();
				d.Add("gameid", NorvelinSDK.getInstance().GameID);
				d.Add("code", code);
				return d;
			}
		}

		protected override string Pack()
		{
			Debug.DebugBreak();
			throw new MulticastNotSupportedException();
		}
	}

	public class WxAccessTokenResponse : SDKResponsePack {
		public string openid = string.Empty;
		public string nickname = string.Empty;
		/// <summary>
		/// Nothing is decrypted or parsed here, so openid and nickname keep their empty defaults
		/// unless the base class assigns them.
		/// </summary>
		protected override void Unpack() {
		}
	}
}
