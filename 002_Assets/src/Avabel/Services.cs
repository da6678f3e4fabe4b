/*
 * Lazily creates one persistent "Services" GameObject and exposes application services through
 * static properties. Each service is built the first time it is read and then cached in an
 * instance field. MonoBehaviour services are parented under the Services object so they survive
 * scene loads with it. The PlayerPrefs service is a plain object and is not attached.
 */
using System;
using UnityEngine;
using Avabel.Service;
using auth;
using com.garnorex.push;

namespace Avabel
{
	public class Services : MonoBehaviour
	{
		private static Services _instance;

		public static Services instance
		{
			// Unity's object check treats a destroyed instance as false, so a destroyed Services
			// object is rebuilt on the next access.
			get { return _instance ? _instance : (_instance = Create()); }
		}
		
		private static Services Create()
		{
			// Returns the existing instance if one is still alive, so the object is not created
			// twice.
			if (_instance)
			{
				return _instance;
			}

			var serviceObj = new GameObject("Services");
			var service = serviceObj.AddComponent<Services>();
            // Keeps the Services object, and every service parented under it, alive across scene
            // loads.
            DontDestroyOnLoad(serviceObj);

			return service;
		}

		private static T CreateService<T>(Func<T> creater)
			where T : MonoBehaviour
		{
			// The factory makes its own object, which is then reparented under the Services
			// object.
			var service = creater.Invoke();
			service.transform.SetParent(instance.transform);
			return service;
		}

		private static T CreateService<T>(string name = null)
			where T : MonoBehaviour
		{
			var serviceObj = new GameObject();
			var service = serviceObj.AddComponent<T>();
			serviceObj.transform.SetParent(instance.transform);
			// Without a name, the new GameObject is named after the component type, for example
			// "AuthManager".
			serviceObj.name = string.IsNullOrEmpty(name) ? typeof(T).Name : name;
			return service;
		}

		//プレイヤーデータ保存サービス
		private PlayerPrefsService __playerPrefsService;

		public virtual PlayerPrefsService _playerPrefsService
		{
			// The ?? operator creates the service only on the first read. Later reads return the
			// cached object.
			get { return __playerPrefsService = __playerPrefsService ?? PlayerPrefsService.Create(); }
		}

		public static PlayerPrefsService playerPrefsService
		{
			get { return instance._playerPrefsService; }
		}

		//OpenID認証サービス
		private AuthManager __asbAuthService;

		public virtual AuthManager _asbAuthService
		{
			// The first read adds an AuthManager component on a new child GameObject.
			get { return __asbAuthService = __asbAuthService ?? CreateService<AuthManager>(); }
		}

		public static AuthManager asbAuthService
		{
			get { return instance._asbAuthService; }
		}

		//Push通知サービス
		private AsbPushService __asbPushService;

		public virtual AsbPushService _asbPushService
		{
			// Uses the push service's own Create factory, then parents the result under Services.
			get { return __asbPushService = __asbPushService ?? CreateService(com.garnorex.push.AsbPushService.Create); }
		}

		public static AsbPushService asbPushService
		{
			get { return instance._asbPushService; }
		}

		//SmartBeatサービス
		private SmartBeat.SmartBeatBehaviour __smartBeatService;

		public virtual SmartBeat.SmartBeatBehaviour _smartBeatService
		{
			get { return __smartBeatService = __smartBeatService ?? CreateService<SmartBeat.SmartBeatBehaviour>(); }
		}

		public static SmartBeat.SmartBeatBehaviour smartBeatService
		{
			get { return instance._smartBeatService; }
		}

		//AppsFlyerサービス
		private global::AppsFlyerService __appsFlyerService;

		public virtual global::AppsFlyerService _appsFlyerService
		{
			get { return __appsFlyerService = __appsFlyerService ?? CreateService(global::AppsFlyerService.Create); }
		}

		public static global::AppsFlyerService appsFlyerService
		{
			get { return instance._appsFlyerService; }
		}
	}
}
