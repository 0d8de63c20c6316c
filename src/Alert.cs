/*
 * Shows a native alert by calling a static Java method, so it works only on Android.
 */
using UnityEngine;

public class Alert {

    public static void alert(string title, string message)
    {
        AndroidJavaClass alertDisplas = new AndroidJavaClass("net.prilenix.android.natlib.AlertDisplay");
        alertDisplas.CallStatic("alert", title, message);
    }

}
