/*
 * Lazily created singleton that wraps one static Java class on Android; it passes a seed to get a
 * cookie code back and hands a user id over only when running on Android.
 */
using UnityEngine;
public class XignCode
{
    private static XignCode instance = null;
    AndroidJavaClass xingClass = null;
    public XignCode()
    {
        // The class is bound here, so the first access to Instance is what loads it.
        xingClass = new AndroidJavaClass("com.garnorex.avabel.ExtendedUnityPlayerActivity");
    }

    public static XignCode Instance{
        get{
            if(null == instance)
            {
                instance = new XignCode();
            }
            return instance;
        }
    }

    public string GetCookieCode(string seed)
    {
        return xingClass.CallStatic<string>("GetCookieCode2", seed);
    }

    public void SetUserInfoToXigncode(string asoId) {
        if (Application.platform == RuntimePlatform.Android)
        {
            xingClass.CallStatic("SetUserInfoToXigncode", asoId);
        }
    }
}
