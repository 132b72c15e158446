/*
 * Shows a Unity Ads rewarded video and pays out on completion. The ad is shown only when the
 * "rewardedVideo" placement reports ready; otherwise the request does nothing. The result callback
 * grants 20 coins for a finished view and only logs skipped or failed views.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAds : MonoBehaviour
{
    public static UnityAds Instance;

    private void Awake()
    {
        Instance = this;
    }

    public void ShowRewardedAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            // HandleShowResult is registered as the callback that receives the outcome once
            // playback ends.
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");

                // The reward goes both to the running game and into the stored "coins" total, so
                // it persists between sessions.
                GameController.Instance.UpdateCoins(20);
                
                PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins") + 20);
                Debug.Log(PlayerPrefs.GetInt("coins") + "SDFDS");

                // Plays the end-game dialog's sound and reward text, so EndGameDialog.Instance
                // must exist when a finished ad returns.
                EndGameDialog.Instance.gameObject.GetComponent<AudioSource>().Play();
                EndGameDialog.Instance.ShowVideoRewardText();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
