/*
 * Forwards notification and screen-brightness requests from Unity to a static Java helper class,
 * which is looked up on first use and then cached in a static field. SetNoti, RemoveNoti and
 * SetBrightness post their Java call onto the Android UI thread through the activity's
 * runOnUiThread. GetBrightness instead calls Java directly on the calling thread and returns its
 * result.
 */
using UnityEngine;

public class DradevoAndroidNativeUtil : DradevoAndroidHelper
{
    private static AndroidJavaClass _nativeUtilHelper;
    private static AndroidJavaClass NativeUtil
    {
        get
        {
            // The Java class is created only on the first access and the same instance is reused
            // by every later call.
            if (_nativeUtilHelper == null)
            {
                _nativeUtilHelper = new AndroidJavaClass("com.welmeza.platform.unity.NativeUtil");

            }
            return _nativeUtilHelper;
        }
    }

    /// <summary>
    /// 2013.04.09
    /// 알림바에 공지 노티피 보내기
    /// </summary>
    public static void SetNoti(string title, string message, int alertTime, int alertIndex)
    {
        Debug.Log("call SetNoti : alertTime =" + alertTime + ", alertIndex =" + alertIndex);
        // The delegate captures the arguments and runs later on the UI thread, so SetNoti returns
        // before the Java method has run.
        UnityActivity.Call("runOnUiThread", new AndroidJavaRunnable(delegate()
        {
            NativeUtil.CallStatic("SetNoti", title, message, alertTime, alertIndex);
        }));
    }

    /// <summary>
    /// 2013.05.07
    /// 알림바에 공지 노티피 지우기
    /// </summary>
    public static void RemoveNoti(int alertIndex)
    {
        Debug.Log("call RemoveNoti : alertIndex =" + alertIndex);
        UnityActivity.Call("runOnUiThread", new AndroidJavaRunnable(delegate()
        {
            NativeUtil.CallStatic("RemoveNoti", alertIndex);
        }));
    }

    /// <summary>
    /// 2014.03.25
    /// 디바이스 화면 밝기 조절
    /// </summary>
    public static void SetBrightness(int value)
    {
        Debug.Log("call SetBrightness : brightness =" + value);
        UnityActivity.Call("runOnUiThread", new AndroidJavaRunnable(delegate()
        {
            NativeUtil.CallStatic("SetBrightness", value);
        }));
    }

    public static int GetBrightness()
    {
        int brightness = 255;
        // Unlike the setters, this call is not posted to the UI thread; it runs synchronously so
        // that its value can be returned, and the starting value of 255 is always replaced by what
        // Java returns.
        brightness = NativeUtil.CallStatic<int>("GetBrightness");
        return brightness;
    }
}
