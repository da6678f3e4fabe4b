// Stand-in for Unity's AndroidJavaObject and AndroidJavaClass (UnityEngine): this is a Windows player with no Java bridge, so every call does nothing and answers the default value, except on the Java classes of the plug-ins that have a stand-in here (a call the stand-in has no method for answers the default value too).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        // the plug-ins' Java classes with a stand-in (its methods of the Java method names take the calls; a class of static
        // methods only is not made an object)
        static readonly Dictionary<string, Type> s_StandIns = new Dictionary<string, Type>
        {
            { "com.garnorex.plugin.webview.WebViewPlugin", typeof(Garnorex.Plugin.WebView.WebViewPlugin) },
            { "com.garnorex.avabel.WebViewPlugin", typeof(Garnorex.Plugin.WebView.WebViewPlugin) },
            { "com.norvelin.pokebel.unity.UnityPlugins", typeof(Norvelin.Pokebel.Unity.UnityPlugins) },
        };

        readonly object m_StandIn;
        readonly Type m_StandInType;

        public AndroidJavaObject(string className, params object[] args)
        {
            Type type;
            if (className == null || !s_StandIns.TryGetValue(className, out type)) return;
            m_StandInType = type;
            if (!(type.IsAbstract && type.IsSealed)) m_StandIn = Activator.CreateInstance(type, args);
        }

        public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { object r = Invoke(methodName, args); return r is T ? (T)r : default(T); }
        public void CallStatic(string methodName, params object[] args) { InvokeStatic(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { object r = InvokeStatic(methodName, args); return r is T ? (T)r : default(T); }
        public T GetStatic<T>(string fieldName) { return default(T); }

        public void Dispose() { }

        object Invoke(string methodName, object[] args)
        {
            if (m_StandIn == null) return null;
            return m_StandIn.GetType().GetMethod(methodName).Invoke(m_StandIn, args);
        }

        object InvokeStatic(string methodName, object[] args)
        {
            MethodInfo method = m_StandInType != null ? m_StandInType.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static) : null;
            return method != null ? method.Invoke(null, args) : null;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
