/*
 * Sets up the end-of-run dialog. An ad option and a stash option are each shown, or replaced by a
 * countdown, based on in-game time tracked in PersistentTimeKeeper against cooldowns given in
 * minutes. The bottom panel suggests an upgrade when stored coins cover the next level of any
 * skill. ShowVideoRewardText shows a reward message for five seconds and then runs the upgrade
 * check again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class EndGameDialog : MonoBehaviour {
    public GameObject adOption;
    public GameObject stashOption;
    public GameObject adWait;
    public GameObject stashWait;

    //how long until this is allowed without a cooldown
    public float minBetweenAd; //in minutes
    public float minBetweenStash; //in minutes

    public GameObject bottomPanel;
    public Text bottomPanelText;

    public GameObject adNotReadyPlaceholder;

    public static EndGameDialog Instance;

    void Awake () {
        Instance = this;
    }
    
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    /// <summary>
    /// The cost of the next level is the base cost times (current level + 1). For example, with
    /// strengthCost 10 and strength 2, 30 coins are needed. Skills are checked in order, and the
    /// first one that is affordable shows the notice.
    /// </summary>
    public void CheckEnoughMoneyForUpgrade() {
        //gotta do the skill thing
        if(PlayerPrefs.GetInt("coins") >= GameController.Instance.strengthCost * (PlayerPrefs.GetInt ("strength") + 1)) {
            StartCoroutine (NotifyPurchaseAvailable ());
        } else if(PlayerPrefs.GetInt("coins") >= GameController.Instance.staminaCost * (PlayerPrefs.GetInt ("stamina") + 1)) {
            StartCoroutine(NotifyPurchaseAvailable());
        } else if (PlayerPrefs.GetInt ("coins") >= GameController.Instance.speedCost * (PlayerPrefs.GetInt ("speed") + 1)) {
            StartCoroutine (NotifyPurchaseAvailable ());
        } else if (PlayerPrefs.GetInt ("coins") >= GameController.Instance.luckCost * (PlayerPrefs.GetInt ("luck") + 1)) {
            StartCoroutine (NotifyPurchaseAvailable ());
        } else {
            // The panel is hidden only when no skill is affordable.
            bottomPanel.SetActive (false);
        }
    }

    IEnumerator NotifyPurchaseAvailable () {
        bottomPanel.SetActive (true);
        bottomPanelText.text = "You have enough coins. Consider upgrading your player's skill to do better in future runs.";
        yield return null;
    }
    
    public void ShowVideoRewardText () {
        StartCoroutine (ShowRewardText ());
    }

    IEnumerator ShowRewardText() {
        bottomPanel.SetActive (true);
        bottomPanelText.text = "You've been rewarded with 20 coins!";
        // After five seconds the panel is hidden, then CheckEnoughMoneyForUpgrade may show it
        // again with the upgrade notice.
        yield return new WaitForSeconds (5);
        bottomPanel.SetActive (false);
        CheckEnoughMoneyForUpgrade ();
    }

    public void SetupDialog() {
        // The ad is offered if the cooldown has passed or no ad has been watched yet. It also
        // needs a rewardedVideo ad to be ready, otherwise the placeholder is shown.
        if(PersistentTimeKeeper.Instance.timeInGameAd > MinToSec(minBetweenAd) || !PersistentTimeKeeper.Instance.firstAdWatched) {
            if (Advertisement.IsReady ("rewardedVideo")) {
                adOption.SetActive (true);
            } else {
                adOption.SetActive (false);
                adNotReadyPlaceholder.SetActive (true);
            }
        } else {
            ShowAdWait ();
        }

        // The stash follows the same rule, but with no readiness check.
        if (PersistentTimeKeeper.Instance.timeInGameStash > MinToSec (minBetweenStash) || !PersistentTimeKeeper.Instance.firstStashTaken) {
            stashOption.SetActive (true);
        } else {
            ShowStashWait ();
        }

        CheckEnoughMoneyForUpgrade ();
    }

    public float MinToSec (float min) {
        return min * 60;
    }

    public void ShowAdWait () {
        adOption.SetActive (false);
        adWait.SetActive (true);

        // Remaining minutes are the cooldown in seconds minus the elapsed seconds, divided by 60.
        // For example, a 5-minute cooldown with 120 seconds elapsed gives 180 / 60, shown as
        // "3.0".
        adWait.GetComponentInChildren<Text>().text = "Time until next earn coin: " + SecToMin(MinToSec(minBetweenAd) - PersistentTimeKeeper.Instance.timeInGameAd).ToString("F1") + " minutes";
    }

    public void ShowStashWait () {
        stashOption.SetActive (false);
        stashWait.SetActive (true);

        stashWait.GetComponentInChildren<Text>().text = "Time until next stash: " + SecToMin(MinToSec(minBetweenStash) - PersistentTimeKeeper.Instance.timeInGameStash).ToString("F1") + " minutes";
    }

    float SecToMin(float v) {
        return v / 60;
    }
}
