using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Reflection;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// What the host sees of the game's steps, for its log: every HTTP request the game makes (settings XML, sign-in,
	/// web API, revision list, dat, language ...) with its answer, and the states the start reaches (signed in, boot done,
	/// the characters of the account, logged in to the field).
	/// </summary>
	public class BootLog : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
	{
		readonly AvabelSetting firstSetting = AvabelSetting.Instance;
		string garnorexId = string.Empty;
		bool settingsRead, bootDone, loggedIn;
		ChrListResponsePacket shownList;
		IDisposable subscription;
		readonly List<IDisposable> listening = new List<IDisposable>();

		// the HTTP requests are logged from Start to Stop
		public void Start()
		{
			subscription = DiagnosticListener.AllListeners.Subscribe(this);
		}

		// called after each frame
		public void Check()
		{
			if (!settingsRead && AvabelSetting.Instance != firstSetting)
			{
				settingsRead = true;
				Runner.Log("settings read (client version " + AvabelSetting.Instance.NewClientVersionOnPlatform + ")");
			}
			if (AccountInfo.default_garnorex_id != garnorexId)
			{
				garnorexId = AccountInfo.default_garnorex_id;
				Runner.Log("signed in: garnorex id " + garnorexId);
			}
			InitGameSystem init = bootDone ? null : CommonApi.GetInitGameSystemTask();
			if (init != null && init.IsDoneInit)
			{
				bootDone = true;
				Runner.Log("boot done: the account has " + (init.charaCount.HasValue ? init.charaCount.Value.ToString() : "?") + " characters");
			}
			ChrListResponsePacket list = CharacterSelectWindow.m_ChrListResPacket;
			if (list != null && list != shownList && UnityEngine.Object.FindObjectOfType<CharacterSelectWindowManager>() != null)
			{
				shownList = list;
				List<string> names = new List<string>();
				foreach (ChrListResponsePacket.LoginCharacterInfo info in list.inCharaInfo) names.Add(info.inCharaName);
				Runner.Log("character select lists: " + string.Join(", ", names));
			}
			NetManager net = NetManager.inst;
			bool inField = net != null && net.isLogin;
			if (inField != loggedIn)
			{
				loggedIn = inField;
				Runner.Log(inField ? "logged in to field " + net.channelFieldNo : "logged out of the field");
			}
		}

		public void Stop()
		{
			subscription.Dispose();
			subscription = null;
			foreach (IDisposable l in listening) l.Dispose();
			listening.Clear();
		}

		void IObserver<DiagnosticListener>.OnNext(DiagnosticListener listener)
		{
			if (listener.Name == "HttpHandlerDiagnosticListener") listening.Add(listener.Subscribe(this));
		}

		// the end of each request: its method, address and answer
		void IObserver<KeyValuePair<string, object>>.OnNext(KeyValuePair<string, object> e)
		{
			if (e.Key != "System.Net.Http.HttpRequestOut.Stop" || e.Value == null) return;
			HttpRequestMessage request = Property(e.Value, "Request") as HttpRequestMessage;
			HttpResponseMessage response = Property(e.Value, "Response") as HttpResponseMessage;
			// the asset bundles this server does not serve (the code falls back to Resources and says so itself)
			if (request == null || (request.RequestUri.AbsolutePath.EndsWith(".unity3d") && response != null && (int)response.StatusCode == 404)) return;
			Runner.Log("HTTP " + request.Method + " " + request.RequestUri + " -> " + (response != null ? ((int)response.StatusCode).ToString() : "no answer"));
		}

		static object Property(object o, string name)
		{
			PropertyInfo p = o.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
			return p != null ? p.GetValue(o) : null;
		}

		void IObserver<DiagnosticListener>.OnCompleted() { }
		void IObserver<DiagnosticListener>.OnError(Exception error) { }
		void IObserver<KeyValuePair<string, object>>.OnCompleted() { }
		void IObserver<KeyValuePair<string, object>>.OnError(Exception error) { }
	}
}
