// Stand-in for Unity's AndroidJavaObject and AndroidJavaClass (UnityEngine): this is a Windows player with no Java bridge, so every call does nothing and answers the default value, except on the Java classes of the plug-ins that have a stand-in here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        // the plug-ins' Java classes with a stand-in (its methods of the Java method names take the calls)
        static readonly Dictionary<string, Type> s_StandIns = new Dictionary<string, Type>
        {
            { "com.garnorex.plugin.webview.WebViewPlugin", typeof(Garnorex.Plugin.WebView.WebViewPlugin) },
            { "com.garnorex.avabel.WebViewPlugin", typeof(Garnorex.Plugin.WebView.WebViewPlugin) },
        };

        readonly object m_StandIn;

        public AndroidJavaObject(string className, params object[] args)
        {
            Type type;
            if (className != null && s_StandIns.TryGetValue(className, out type)) m_StandIn = Activator.CreateInstance(type, args);
        }

        public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { object r = Invoke(methodName, args); return r is T ? (T)r : default(T); }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
        public T GetStatic<T>(string fieldName) { return default(T); }

        public void Dispose() { }

        object Invoke(string methodName, object[] args)
        {
            if (m_StandIn == null) return null;
            return m_StandIn.GetType().GetMethod(methodName).Invoke(m_StandIn, args);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
