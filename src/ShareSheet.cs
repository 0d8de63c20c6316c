/*
 * Forwards share requests to a native Android Java object created once, when the class is first
 * used.
 */
using UnityEngine;

public class ShareSheet {

    static AndroidJavaObject sharing = new AndroidJavaObject("net.prilenix.android.natlib.Sharing");

    public static void share(string text, string url)
    {
        sharing.Call("share", text,url);
    }

    public static void shareImage(string url, string text)
    {
        share(text, url);
    }

}
