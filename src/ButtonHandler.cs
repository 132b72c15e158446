/*
 * Turns UI pointer events into game actions, with each component's behaviour chosen by the
 * ButtonType set on it in the inspector. A click runs DecideAction, which checks that type against
 * every case and calls into scene singletons such as GameController, PlayerSkillsDialog,
 * PersistentTimeKeeper and UnitController. Direction buttons use press and release instead:
 * pointer down stores the direction in activeMoveButton and tells other players, Update forwards
 * it to UnitController every frame, and pointer up clears it. Skill and prisoner purchases read
 * and write coin and level values in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class ButtonHandler : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler {

	/// <summary>
	/// Only Up, Right, Down and Left act on press and release; the other types act on click.
	/// Default is the idle value of activeMoveButton.
	/// </summary>
	public enum ButtonType { Default, Play, PlaySolo, Shop, Collections, Up, Right, Down, Left, SignIn, Attack,
	Reset, WatchAd, GetStash, EditCharacter, UpgradeStrength, UpgradeStamina, UpgradeSpeed,
	UpgradeLuck, ChooseLowPrisoner, ChooseMedPrisoner, ChooseMaxPrisoner, SubmitPrisonerChoice,
	PurchaseMedPrisoner, PurchaseMaxPrisoner, ClosePlayerStats, ConfirmPurchaseButton };
	public ButtonType thisButtonType;
	/// <summary>
	/// Holds the direction being pressed, with Default meaning none. MovementDown sets it and
	/// MovementUp resets it.
	/// </summary>
	[HideInInspector] public ButtonType activeMoveButton;

	void Start () {
	}

	/// <summary>
	/// While a direction is held, this sends it to UnitController once per frame, so holding the
	/// button keeps the input going. The null check skips scenes that have no UnitController.
	/// </summary>
	void Update () {
		if (activeMoveButton != ButtonType.Default && UnitController.Instance != null) {
			UnitController.Instance.ReceivePlayerInput (activeMoveButton);
		}
	}

	public void OnPointerClick(PointerEventData eventData)	{
		DecideAction();
	}

	/// <summary>
	/// The checks are separate ifs rather than else-ifs, but a button has exactly one type, so at
	/// most one branch runs per click.
	/// </summary>
	public void DecideAction(){
		if (thisButtonType == ButtonType.Play){
			// TitleScroller also loads scene index 1 after its animation; Reset loads index 0.
			SceneManager.LoadScene (1);
		}
		if (thisButtonType == ButtonType.Attack) {
			UnitController.Instance.Attack ();
		}
		if (thisButtonType == ButtonType.Reset) {
			SceneManager.LoadScene (0);
		}
		if (thisButtonType == ButtonType.WatchAd) {
			// Marks the ad as used and restarts its in-game timer before the ad is shown, then
			// switches the end-game dialog to its waiting state.
			PersistentTimeKeeper.Instance.firstAdWatched = true;
			PersistentTimeKeeper.Instance.timeInGameAd = 0f;
			UnityAds.Instance.ShowRewardedAd ();
			EndGameDialog.Instance.ShowAdWait ();
		}
		if (thisButtonType == ButtonType.GetStash) {
			PersistentTimeKeeper.Instance.firstStashTaken = true;
			PersistentTimeKeeper.Instance.timeInGameStash = 0f;
			EndGameDialog.Instance.ShowStashWait ();
			// Raises the veil and hides the end-game dialogs while the stash plays. StashScript
			// lowers the veil and shows the dialogs again when the player clicks after the barrel
			// opens.
			GameController.Instance.veil.enabled = true;
			GameController.Instance.HideEndGameDialogs ();
			StashScript.Instance.ActivateStash ();
		}
		if (thisButtonType == ButtonType.EditCharacter){
			GameController.Instance.characterEditDialog.GetComponent<PlayerSkillsDialog> ().InitializeSkills ();
		}
		if (thisButtonType == ButtonType.UpgradeStrength) {
			PlayerSkillsDialog.Instance.explanationText.text = "Each level of strength allows your player to hit much harder, causing hits to stun opponents for 20% longer per rank.";
			// The price rises with each level: cost times (level + 1). With strengthCost 10 and
			// strength 2, the offer is level 3 for 30 gold. The level must also be below 4 for the
			// offer to appear.
			if (PlayerPrefs.GetInt ("coins") >= GameController.Instance.strengthCost * (PlayerPrefs.GetInt ("strength")+1) && PlayerPrefs.GetInt("strength") < 4) {
				PlayerSkillsDialog.Instance.confirmPromptText.gameObject.SetActive (true);
				PlayerSkillsDialog.Instance.confirmPromptText.text = "Increase strength to level " + (PlayerPrefs.GetInt ("strength") + 1).ToString() + " for " + (GameController.Instance.strengthCost * (PlayerPrefs.GetInt ("strength") + 1)).ToString() + " gold?";
				PlayerSkillsDialog.Instance.confirmButton.SetActive (true);
				// Records which upgrade is pending, so that the ConfirmPurchaseButton case,
				// through PlayerSkillsDialog.Purchase, acts on this button.
				PlayerSkillsDialog.Instance.buttonToBeConfirmed = thisButtonType;
				PlayerSkillsDialog.Instance.buttonToBeConfirmedGO = this.gameObject;
			} else {
				PlayerSkillsDialog.Instance.confirmPromptText.gameObject.SetActive (true);
				// This branch also covers a skill already at level 4, which it shows as maxed.
				PlayerSkillsDialog.Instance.confirmPromptText.text = PlayerPrefs.GetInt ("strength") >= 4 ? "Skill Maxed" : "Not enough gold. You have " + PlayerPrefs.GetInt ("coins").ToString() + "/" + (GameController.Instance.strengthCost * (PlayerPrefs.GetInt ("strength") + 1)).ToString () + ". Earn more in-game.";
				PlayerSkillsDialog.Instance.confirmButton.SetActive (false);
			}
			// Refreshes the skills dialog after the prompt text and the confirm button have
			// changed.
			PlayerSkillsDialog.Instance.InitializeSkills ();
		}
		if (thisButtonType == ButtonType.UpgradeStamina) {
			PlayerSkillsDialog.Instance.explanationText.text = "Each level of stamina allows your player to recover much faster, allowing you to regain movement after being hit 10% faster per rank.";
			// Applies the same rule as strength, using staminaCost and the "stamina" key.
			if (PlayerPrefs.GetInt ("coins") >= GameController.Instance.staminaCost * (PlayerPrefs.GetInt ("stamina")+1) && PlayerPrefs.GetInt("stamina") <4) {
				PlayerSkillsDialog.Instance.confirmPromptText.gameObject.SetActive (true);
				PlayerSkillsDialog.Instance.confirmPromptText.text = "Increase stamina to level " + (PlayerPrefs.GetInt ("stamina") + 1).ToString() + " for " + (GameController.Instance.staminaCost * (PlayerPrefs.GetInt("stamina") + 1)).ToString() + " gold?";
				PlayerSkillsDialog.Instance.confirmButton.SetActive (true);
				PlayerSkillsDialog.Instance.buttonToBeConfirmed = thisButtonType;
				PlayerSkillsDialog.Instance.buttonToBeConfirmedGO = this.gameObject;
			} else {
				PlayerSkillsDialog.Instance.confirmPromptText.gameObject.SetActive (true);
				PlayerSkillsDialog.Instance.confirmPromptText.text = PlayerPrefs.GetInt ("stamina") >= 4 ? "Skill Maxed" : "Not enough gold. You have " + PlayerPrefs.GetInt ("coins").ToString() + "/" + (GameController.Instance.staminaCost * (PlayerPrefs.GetInt ("stamina") + 1)).ToString () + ". Earn more in-game.";
				PlayerSkillsDialog.Instance.confirmButton.SetActive (false);
			}
			PlayerSkillsDialog.Instance.InitializeSkills ();
		}
		if (thisButtonType == ButtonType.UpgradeSpeed) {
			PlayerSkillsDialog.Instance.explanationText.text = "Each level of speed allows your player to move much faster, increasing movement by 12% per rank.";
			// Applies the same rule, using speedCost and the "speed" key.
			if (PlayerPrefs.GetInt ("coins") >= GameController.Instance.speedCost * (PlayerPrefs.GetInt ("speed")+1) && PlayerPrefs.GetInt("speed") < 4) {
				PlayerSkillsDialog.Instance.confirmPromptText.gameObject.SetActive (true);
				PlayerSkillsDialog.Instance.confirmPromptText.text = "Increase speed to level " + (PlayerPrefs.GetInt ("speed") + 1).ToString() + " for " + (GameController.Instance.speedCost * (PlayerPrefs.GetInt("speed") + 1)).ToString() + " gold?";
				PlayerSkillsDialog.Instance.confirmButton.SetActive (true);
				PlayerSkillsDialog.Instance.buttonToBeConfirmed = thisButtonType;
				PlayerSkillsDialog.Instance.buttonToBeConfirmedGO = this.gameObject;
			} else {
				PlayerSkillsDialog.Instance.confirmPromptText.gameObject.SetActive (true);
				PlayerSkillsDialog.Instance.confirmPromptText.text = PlayerPrefs.GetInt ("speed") >= 4 ? "Skill Maxed" : "Not enough gold. You have " + PlayerPrefs.GetInt ("coins").ToString() + "/" + (GameController.Instance.speedCost * (PlayerPrefs.GetInt ("speed") + 1)).ToString () + ". Earn more in-game.";
				PlayerSkillsDialog.Instance.confirmButton.SetActive (false);
			}
			PlayerSkillsDialog.Instance.InitializeSkills ();
		}
		if (thisButtonType == ButtonType.UpgradeLuck) {
			PlayerSkillsDialog.Instance.explanationText.text = "Each level of luck causes more coins to spawn, increasing coins spawned on the field during gameplay by 10% per rank.";
			// Applies the same rule, using luckCost and the "luck" key.
			if (PlayerPrefs.GetInt ("coins") >= GameController.Instance.luckCost * (PlayerPrefs.GetInt ("luck")+1) && PlayerPrefs.GetInt("luck") < 4) {
				PlayerSkillsDialog.Instance.confirmPromptText.gameObject.SetActive (true);
				PlayerSkillsDialog.Instance.confirmPromptText.text = "Increase luck to level " + (PlayerPrefs.GetInt ("luck") + 1).ToString() + " for " + (GameController.Instance.luckCost * (PlayerPrefs.GetInt("luck") + 1)).ToString() + " gold?";
				PlayerSkillsDialog.Instance.confirmButton.SetActive (true);
				PlayerSkillsDialog.Instance.buttonToBeConfirmed = thisButtonType;
				PlayerSkillsDialog.Instance.buttonToBeConfirmedGO = this.gameObject;
			} else {
				PlayerSkillsDialog.Instance.confirmPromptText.gameObject.SetActive (true);
				PlayerSkillsDialog.Instance.confirmPromptText.text = PlayerPrefs.GetInt ("luck") >= 4 ? "Skill Maxed" : "Not enough gold. You have " + PlayerPrefs.GetInt ("coins").ToString() + "/" + (GameController.Instance.luckCost * (PlayerPrefs.GetInt ("luck") + 1)).ToString () + ". Earn more in-game.";
				PlayerSkillsDialog.Instance.confirmButton.SetActive (false);
			}
			PlayerSkillsDialog.Instance.InitializeSkills ();
		}
		if (thisButtonType == ButtonType.ChooseLowPrisoner) {
			// Prisoner levels are 0, 1 and 2 for low, medium and max. The chosen panel turns
			// yellow and the other two turn white. SubmitPrisonerChoice later saves the level
			// highlighted here.
			PlayerSkillsDialog.Instance.currentHighlightedPrisonerLvl = 0;
			PlayerSkillsDialog.Instance.SetPrisonerButton (thisButtonType);
			PlayerSkillsDialog.Instance.lowPrisonerPanel.color = Color.yellow;
			PlayerSkillsDialog.Instance.medPrisonerPanel.color = Color.white;
			PlayerSkillsDialog.Instance.maxPrisonerPanel.color = Color.white;

		}
		if (thisButtonType == ButtonType.ChooseMedPrisoner) {
			PlayerSkillsDialog.Instance.currentHighlightedPrisonerLvl = 1;
			PlayerSkillsDialog.Instance.SetPrisonerButton (thisButtonType);
			PlayerSkillsDialog.Instance.lowPrisonerPanel.color = Color.white;
			PlayerSkillsDialog.Instance.medPrisonerPanel.color = Color.yellow;
			PlayerSkillsDialog.Instance.maxPrisonerPanel.color = Color.white;
		}
		if (thisButtonType == ButtonType.ChooseMaxPrisoner) {
			PlayerSkillsDialog.Instance.currentHighlightedPrisonerLvl = 2;
			PlayerSkillsDialog.Instance.SetPrisonerButton (thisButtonType);
			PlayerSkillsDialog.Instance.lowPrisonerPanel.color = Color.white;
			PlayerSkillsDialog.Instance.medPrisonerPanel.color = Color.white;
			PlayerSkillsDialog.Instance.maxPrisonerPanel.color = Color.yellow;
		}
		if (thisButtonType == ButtonType.PurchaseMedPrisoner) {
			if (PlayerPrefs.GetInt ("coins") >= GameController.Instance.medPrisonerCost) {
				// Both the saved PlayerPrefs total and GameController's count are lowered by the
				// cost; the second call passes the cost as a negative amount.
				PlayerPrefs.SetInt ("coins", PlayerPrefs.GetInt ("coins") - GameController.Instance.medPrisonerCost);
				GameController.Instance.UpdateCoins (-GameController.Instance.medPrisonerCost);
				// Buying unlocks the medium level and makes it current right away as level 1. It
				// then hides the choose button and plays the dialog's sound.
				PlayerPrefs.SetInt ("medPrisonerUnlocked", 1);
				PlayerPrefs.SetInt ("currentPrisonerLevel", 1);
				PlayerSkillsDialog.Instance.prisonerChooseButton.gameObject.SetActive (false);
				PlayerSkillsDialog.Instance.GetComponent<AudioSource> ().Play ();
			} else {
				PlayerSkillsDialog.Instance.explanationText.text = "Not enough coins to purchase medium prisoner level. You have " + PlayerPrefs.GetInt ("coins").ToString() + "/" + GameController.Instance.medPrisonerCost.ToString() + ".";
				// Clears the prompt so only the shortage message is shown.
				PlayerSkillsDialog.Instance.confirmPromptText.text = string.Empty;
			}
		}
		if (thisButtonType == ButtonType.PurchaseMaxPrisoner) {
			if (PlayerPrefs.GetInt ("coins") >= GameController.Instance.maxPrisonerCost) {
				PlayerPrefs.SetInt ("coins", PlayerPrefs.GetInt ("coins") - GameController.Instance.maxPrisonerCost);
				GameController.Instance.UpdateCoins (-GameController.Instance.maxPrisonerCost);
				// Works like the medium purchase, but unlocks and selects level 2.
				PlayerPrefs.SetInt ("maxPrisonerUnlocked", 1);
				PlayerPrefs.SetInt ("currentPrisonerLevel", 2);
				PlayerSkillsDialog.Instance.prisonerChooseButton.gameObject.SetActive (false);
				PlayerSkillsDialog.Instance.GetComponent<AudioSource> ().Play ();
			} else {
				PlayerSkillsDialog.Instance.explanationText.text = "Not enough coins to purchase max prisoner level. You have " + PlayerPrefs.GetInt ("coins").ToString() + "/" + GameController.Instance.maxPrisonerCost.ToString() + ".";
				PlayerSkillsDialog.Instance.confirmPromptText.text = string.Empty;
			}
		}
		if (thisButtonType == ButtonType.SubmitPrisonerChoice) {
			// Saves whichever level a Choose…Prisoner button last highlighted. If none was
			// clicked, it saves the dialog's existing currentHighlightedPrisonerLvl.
			PlayerPrefs.SetInt ("currentPrisonerLevel", PlayerSkillsDialog.Instance.currentHighlightedPrisonerLvl);
			PlayerSkillsDialog.Instance.prisonerChooseButton.gameObject.SetActive (false);
		}
		if (thisButtonType == ButtonType.ClosePlayerStats) {
			// Restores the default explanation and clears any pending prompt and confirm button
			// before hiding the dialog, so it reopens without a stale offer.
			PlayerSkillsDialog.Instance.explanationText.text = "Here you can upgrade skills, change the prisoner level of your player, etc. Click any button for a detailed explanation.";
			PlayerSkillsDialog.Instance.confirmPromptText.text = string.Empty;
			PlayerSkillsDialog.Instance.confirmButton.SetActive (false);
			PlayerSkillsDialog.Instance.explanationPanel.SetActive (false);
			GameController.Instance.characterEditDialog.SetActive (false);
			// Re-checks whether an upgrade is affordable after the dialog closes, since purchases
			// may have changed the coin count.
			EndGameDialog.Instance.CheckEnoughMoneyForUpgrade ();
		}
		if (thisButtonType == ButtonType.ConfirmPurchaseButton) {
			PlayerSkillsDialog.Instance.Purchase ();
		}
	}

	public void OnPointerDown(PointerEventData eventData){
		MovementDown ();
	}

	private void MovementDown(){
		// Only the four direction types respond to a press.
		if (thisButtonType == ButtonType.Up || thisButtonType == ButtonType.Right || thisButtonType == ButtonType.Down || thisButtonType == ButtonType.Left) {
			activeMoveButton = thisButtonType;
			// The press is sent to other players here; the release is sent at OnPointerUp.
			UnitController.Instance.SendInputToOtherPlayers (string.Empty, thisButtonType);
		}
	}

	public void OnPointerUp(PointerEventData eventData){
		MovementUp ();
	}

	private void MovementUp(){
		// The release is sent only for direction buttons, but activeMoveButton is reset for any
		// button type.
		if (thisButtonType == ButtonType.Up || thisButtonType == ButtonType.Right || thisButtonType == ButtonType.Down || thisButtonType == ButtonType.Left) {
			UnitController.Instance.SendInputToOtherPlayers ("N", thisButtonType);
		}
		activeMoveButton = ButtonType.Default;
	}
}
