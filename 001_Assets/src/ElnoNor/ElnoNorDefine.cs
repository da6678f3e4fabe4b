using System;
using System.Collections.Generic;

using Newtonsoft.Json;

namespace ElnoNor
{
	public class AuthResult : HttpResponsePack
	{
		public int platform = 0;  
		public string result = String.Empty;
		public string msg = String.Empty;
		public string userid = String.Empty;
		public string deviceid = String.Empty;
		public string token = String.Empty;
	}

	public class PayResult : HttpResponsePack
	{
		public string result = String.Empty;
		public string msg = String.Empty;
		public string payType = String.Empty;
	}

	public class GarnorexTokenRequest : SDKRequestPack
	{
		public string userid = string.Empty;
		public string platform = "unknown";

		public override HttpRequest.RequestType METHOD { get { return HttpRequest.RequestType.GET; } }
		public override string REQUEST { get { return "http://auth.playersvc.example/getAuth"; } }

		protected override string Pack()
		{
			UnityEngine.Debug.DebugBreak();
			throw new MulticastNotSupportedException();
		}

		public override Dictionary<string, object> Parameters
		{
			get
			{
				Dictionary<string, object> ret = new Dictionary<string, object>();

				ret.Add("gid", this.platform + "_" + this.userid);
				ret.Add("hash", SHA1Coder.SHA1Encrypt(this.platform + "_" + this.userid, NorvelinSDK.getInstance().SHA1Key));

				return ret;
			}
		}
	}

	public class GarnorexTokenResult : SDKResponsePack
	{
		public string token = string.Empty;

		protected override void Unpack()
		{
			UnityEngine.Debug.Log("Unpack data type of " + this.GetType());

			var lines = this.data.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);

			this.token = lines[0];
		}
	}

// Copy of the class in NorvelinSDK.cs beside this file, which is the one built.
#if ELNONOR_DEFINE_COPIES
	public class ChangePasswordRequest : SDKRequestPack
	{
		public class Data
		{
			public long mobilephone;
			public string userpwd = String.Empty;
			public string verifycode = String.Empty;
		}

		public Data data = new Data();

		public override HttpRequest.RequestType METHOD { get { return HttpRequest.RequestType.POST; } }
		public override string REQUEST { get { return "https://account.playersvc.example:4000/game/changepassword"; } }

		protected override string Pack()
		{
			return JsonConvert.SerializeObject(this.data);
		}
	}

	public class ChangePasswordResult : SDKResponsePack
	{
		public int errcode;

		protected override void Unpack()
		{
			
		}
	}
#endif

	public class RegisterRequest : SDKRequestPack
	{
		public class Data
		{
			public long mobilephone;
			public string userpwd = String.Empty;
			public string deviceid = String.Empty;
			public string verifycode = String.Empty;
		}

		public Data data = new Data();

		public override HttpRequest.RequestType METHOD { get { return HttpRequest.RequestType.POST; } }
		public override string REQUEST { get { return "https://account.playersvc.example:4000/game/register"; } }

		protected override string Pack()
		{
			return JsonConvert.SerializeObject(this.data);
		}
	}

	public class RegisterResult : SDKResponsePack
	{
		public class Response
		{
			public int userid;
			public string token = String.Empty;
		}

		public int errcode;
		public Response response;

		protected override void Unpack()
		{
			if(this.errcode == 0)
			{
				string json = AESCoder.AESDecrypt(this.data, NorvelinSDK.getInstance().AESKey);
				UnityEngine.Debug.Log("Unpack json type of " + this.GetType());

				this.response = JsonConvert.DeserializeObject<RegisterResult.Response>(json);
			}
		}
	}

// Copy of the class in NorvelinSDK.cs beside this file, which is the one built.
#if ELNONOR_DEFINE_COPIES
	public class SignAliOrderResult : SDKResponsePack
	{
		public string sign = null;

		protected override void Unpack()
		{
		}
	}

	public class SignWxOrderRequest : SDKRequestPack
	{
		public class Data
		{
			public string out_trade_no = String.Empty;
			public string body = String.Empty;
			public string detail = String.Empty;
			public string total_fee = String.Empty;
		}

		public Data data = new Data();

		public override HttpRequest.RequestType METHOD { get { return HttpRequest.RequestType.POST; } }
		public override string REQUEST { get { return "https://account.playersvc.example:4000/game/wxpay/get"; } }

		protected override string Pack()
		{
			return JsonConvert.SerializeObject(this.data);
		}
	}

	public class SignWxOrderResult : SDKResponsePack
	{
		public string retmsg;
		public string appid;
		public string partnerid;
		public string prepayid;
		public string noncestr;
		public int timestamp;
		public string package;
		public string sign;

		protected override void Unpack()
		{
		}
	}
#endif

	public class VerificationRequest : SDKRequestPack
	{
		public class Data
		{
			public long mobilephone;
		}

		public Data data = new Data();

		public override HttpRequest.RequestType METHOD { get { return HttpRequest.RequestType.POST; } }
		public override string REQUEST { get { return "https://account.playersvc.example:4000/game/sendVerifyCode"; } }

		protected override string Pack()
		{
			return JsonConvert.SerializeObject(this.data);
		}
	}

	public class VerificationResult : SDKResponsePack
	{
		public string errcode = "isv.BUSINESS_OK";

		protected override void Unpack()
		{
			
		}
	}

	public class NorvelinLogonRequest : SDKRequestPack
	{
		public class Data
		{
			public long mobilephone;
			public string userpwd = String.Empty;
			public string deviceid = String.Empty;
		}

		public Data data = new Data();

		public override HttpRequest.RequestType METHOD { get { return HttpRequest.RequestType.POST; } }
		public override string REQUEST { get { return "https://account.playersvc.example:4000/game/login"; } }

		protected override string Pack()
		{
			return JsonConvert.SerializeObject(this.data);
		}
	}

	public class LogonResult : SDKResponsePack
	{
		public class Response
		{
			public string userid = string.Empty;
			public string token = string.Empty;
		}

		public int errcode;
		public Response response;

		protected override void Unpack()
		{
			if(this.errcode == 0)
			{
				string json = AESCoder.AESDecrypt(this.data, NorvelinSDK.getInstance().AESKey);
				UnityEngine.Debug.Log("Unpack json type of " + this.GetType());

				this.response = JsonConvert.DeserializeObject<Response>(json);
			}
		}
	}
}
