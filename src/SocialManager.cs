/*
 * Connects to the Google Play Games leaderboard through Unity's Social API. Start activates the
 * platform and signs in at once. The leaderboard button and score reports go through
 * doWithAuthCheck, which authenticates first if needed and runs the action only on success. A
 * score is sent only when it beats the highest one recorded in StateHolder, and that record is
 * updated after a successful report.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.Assertions;
using UnityEngine.SocialPlatforms;

public class SocialManager : MonoBehaviour
{
    public string androidLeaderboardId;
    public string iOSLeaderboardId;
    private string leaderboardId;
    private int scoreToReport;

    private delegate void SuccessAuthAction();

	// Use this for initialization
	void Start () {
        PlayGamesPlatform.Activate();
        leaderboardId = androidLeaderboardId;

        preAuth();

	}

    public void onLeaderboardButtonClick() {
        doWithAuthCheck(showLeaderboardAction);
    }

    void preAuth() {
        doWithAuthCheck(null);
    }

    void doWithAuthCheck(SuccessAuthAction action) {
        Debug.Log("START AUTH CHECK");
        if (!Social.localUser.authenticated) {
            Debug.Log("NOT AUTHENTICATED");
            // Authentication is asynchronous, so the action runs later inside the callback. A
            // failed sign-in only logs, and the action is dropped.
            Social.localUser.Authenticate((success) => {
                if (success) {
                    Debug.Log("AUTH OK");
                    if (action != null) {
                        action();
                    }
                } else {
                    Debug.Log("AUTH FAILED");
                }
            });
        } else {
            Debug.Log("ALREADY AUTHENTICATED");
            if (action != null) {
                action();
            }
        }
    }

    void reportScoreAction() {
        Social.ReportScore(scoreToReport, leaderboardId, (success) => {
            Debug.Log("Score reported: " + success);
            if (success) {
                Debug.Log("reported fixed: " + scoreToReport);
                StateHolder.setMaxReportedScore(scoreToReport);
            }
        });
    }

    void showLeaderboardAction() {
        Social.ShowLeaderboardUI();
    }

    public void tryReportScore(int score) {
        Debug.Log("tryReportScore: " + score);
        int prevScore = StateHolder.getMaxReportedScore();
        Debug.Log("prevScore: " + prevScore);
        bool reportNeeded = score > prevScore;
        Debug.Log("reportNeeded: " + reportNeeded);
        if (reportNeeded) {
            // The score is kept in a field because the action delegate takes no arguments. A
            // second call before the report finishes replaces the value that gets reported and
            // recorded.
            scoreToReport = score;
            doWithAuthCheck(reportScoreAction);
        }
    }
   
}
