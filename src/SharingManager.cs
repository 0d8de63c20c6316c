/*
 * Shares a screenshot through the native share sheet. shareScreenshootNative starts a coroutine
 * that renders the main camera into a texture at end of frame and encodes it as PNG. It hands the
 * bytes to onScreenshootTook, which writes the file under persistentDataPath, waits until the file
 * is visible, and calls ShareSheet.shareImage with the localized text loaded in Start.
 */
using System.Collections;
using UnityEngine;

public class SharingManager : MonoBehaviour {
    private string shareHighScoreText;
    private string shareLink;
    public delegate void OnScreenshootTook(byte[] data);
    public delegate void AfterScreenshootTook();

    void Start() {
        shareHighScoreText = LanguageManager.getLocalizedStringByKey("sharing.screenshoot.text");
        shareLink = LanguageManager.getLocalizedStringByKey("sharing.url");
    }

    public void shareScreenshootNative() {
        StartCoroutine(takeScreenshootPNG(onScreenshootTook, onSharingCompleted));
    }

    void onScreenshootTook(byte[] data) {
        string filePath = string.Format("{0}/screen.png", Application.persistentDataPath);
        System.IO.File.WriteAllBytes(filePath, data);
        Debug.Log(string.Format("Took screenshot to: {0}", filePath));
        // Polls every 500 ms with Thread.Sleep, blocking the calling thread until FileInfo reports
        // that the file exists.
        while (true) {
            var info = new System.IO.FileInfo(filePath);
            if (info == null || !info.Exists) {
                Debug.Log("NOT EXISTS!!!");
                System.Threading.Thread.Sleep(500);
            } else {
                Debug.Log("EXISTS");
                break;
            }

        }
        ShareSheet.shareImage(filePath, shareHighScoreText);
        
    }

    public IEnumerator takeScreenshootPNG(OnScreenshootTook callback, AfterScreenshootTook onCompleted) {
        // Waiting for the end of the frame lets the current frame finish before the camera is
        // rendered again into rt.
        yield return new WaitForEndOfFrame();
        Debug.Log("takeScreenshootPNG");
        int width = Screen.width;
        int height = Screen.height;

        RenderTexture rt = new RenderTexture(width, height, 24);
        Camera camera = Camera.main;
        camera.targetTexture = rt;
        Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
        camera.Render();
        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        // The camera target and the active render texture are both reset before rt is destroyed,
        // so later rendering goes back to the screen.
        camera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);

        Debug.Log("Call delegate");
        callback(screenShot.EncodeToPNG());
        Destroy(screenShot);
        
        Debug.Log("Completed");
        onCompleted();
    }

    public void onSharingCompleted() {
    }
}
