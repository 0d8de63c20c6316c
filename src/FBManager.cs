/*
 * Shares a screenshot with a text on Facebook. Either share method builds the message from
 * localized strings and starts a SharingManager coroutine that captures a PNG. The bytes are kept
 * in a field, the SDK is initialized if needed, and the user is asked for publish permission.
 * After a login that yields an access token, the image and message are posted to me/photos. A post
 * that is neither cancelled nor in error counts one toward matching "share" daily tasks. Since
 * screenshoot and message are single fields, a share started before the previous one finishes
 * replaces them.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

public class FBManager: MonoBehaviour {
	private string token;
	public SharingManager sharingManager;
	private byte[] screenshoot;
	private string message;
	private string shareHighScoreText;
	private string shareLink;
	private string shareBannerText;

	void Start() {
		shareHighScoreText = LanguageManager.getLocalizedStringByKey("sharing.screenshoot.text");
		shareLink = LanguageManager.getLocalizedStringByKey("sharing.url");
		shareBannerText = LanguageManager.getLocalizedStringByKey("sharing.banner.text");
	}

	public void shareResult() {
		message = shareHighScoreText + "\n" + shareLink;
		shareScreenshoot(new SharingManager.AfterScreenshootTook(afterScreenshotTook));
	}

	public void shareBanner() {
		message = shareBannerText + "\n" + shareLink;
		shareScreenshoot(new SharingManager.AfterScreenshootTook(afterScreenshotTook));
	}

	public void afterScreenshotTook() {
	}

	public void shareScreenshoot(SharingManager.AfterScreenshootTook onCompleted) {
		StartCoroutine(sharingManager.takeScreenshootPNG(new SharingManager.OnScreenshootTook(onScreenshootTook), onCompleted));
	}

	private void onScreenshootTook(byte[] data) {
		screenshoot = data;
		if(!FB.IsInitialized) {
			// Init calls checkLogin when done, so both branches end in the same login request.
			init(new InitDelegate(checkLogin));
		} else {
			checkLogin();
		}
	}

	private void init(InitDelegate callback) {
		Debug.Log("FB Init");
		FB.Init(callback, new HideUnityDelegate(onHideUnity), null);
	}

	private void checkLogin() {
		FB.LogInWithPublishPermissions(new List<string>() {"publish_actions"}, new FacebookDelegate<ILoginResult>(onLoggedIn));
	}

	private void onLoggedIn(IResult result) {
		Debug.Log("onLoggedIn()");
		if(result != null && !result.Cancelled && string.IsNullOrEmpty(result.Error)) {
			var dict = result.ResultDictionary;
			Debug.Log("GET TOKEN");
			if(dict.ContainsKey("access_token")) {
				token = (string)dict["access_token"];
				Debug.Log("TOKEN GOT");
			}
		} else {
			Debug.Log("EMPTY RESULT");
			Debug.Log(result.Error);
		}
		// Posting depends only on the token field, which also keeps the token from any earlier
		// successful login.
		if(!string.IsNullOrEmpty(token)) {
			sharePhoto(screenshoot, message, new FacebookDelegate<IGraphResult>(onPublishCompleted));
		}
	}

	private void sharePhoto(byte[] photoData, string text, FacebookDelegate<IGraphResult> callback) {
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("app_id", FB.AppId);
		wwwForm.AddField("access_token", token);
		// The PNG is sent as a form file part named image, with the file name Screenshot.png.
		wwwForm.AddBinaryData("image", photoData, "Screenshot.png");
		wwwForm.AddField("message", text);
		FB.API("me/photos", HttpMethod.POST, callback, wwwForm);
		Debug.Log("Request sent");
	}

	private void onPublishCompleted(IGraphResult result) {
		Debug.Log("Publish callback");
		Debug.Log(result.RawResult);
		if(!result.Cancelled && string.IsNullOrEmpty(result.Error)) {
			// Uses the static helper, so no DailyTasksManager reference is needed here.
			DailyTasksManager.incStatIfTaskAvailable("share", 1);
		}
	}

	private void onHideUnity(bool gameShown) {
	}
}
