/*
 * Drives an upgrade screen whose saved state is read from PlayerPrefs: four skill levels
 * (strength, stamina, speed, luck) running 0 to 4, the active prisoner tier, and the tier unlock
 * flags. Start and InitializeSkills read those keys to choose each skill's sprite, write the next
 * upgrade price onto each buy button, and then replace the label of any maxed skill.
 * SetPrisonerButton reconfigures one shared choose button for whichever tier the player selected.
 * Purchase charges coins, raises one skill level and redraws the screen. Other scripts reach the
 * dialog through the static Instance, and they must set buttonToBeConfirmed and its GameObject
 * before Purchase runs.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Using this with a new skillSystem
/// </summary>
public class PlayerSkillsDialog : MonoBehaviour
{
    public GameObject explanationPanel;
    /// <summary>
    /// Sprites for skill levels 0 through 4; InitializeSkills gives each skill the one that matches
    /// its stored level.
    /// </summary>
    public Sprite skill0, skill1, skill2, skill3, skill4;
    public Image strength, stamina, speed, luck;
    /// <summary>
    /// Buy buttons whose child Text shows either the next upgrade price or the maxed label.
    /// </summary>
    public Button buyStr, buyStam, buySp, buyLuck;

    /// <summary>
    /// Panels for tiers 0, 1 and 2 respectively; CheckPrisonerLevel tints the active one yellow.
    /// </summary>
    public Image lowPrisonerPanel, medPrisonerPanel, maxPrisonerPanel;
    /// <summary>
    /// One shared action button whose label and ButtonHandler type SetPrisonerButton rewrites for
    /// the selected tier.
    /// </summary>
    public Button prisonerChooseButton;
    /// <summary>
    /// Shown only when the choose button offers a purchase, and hidden when it offers Set Active or
    /// the requirement message.
    /// </summary>
    public Image prisonerChooseImg;
    public int currentHighlightedPrisonerLvl;

    public GameObject confirmButton;

    public Text explanationText;
    public Text confirmPromptText;

    /// <summary>
    /// Assigned in Awake, so each new dialog overwrites it and the last one awakened is the one
    /// other scripts reach.
    /// </summary>
    [HideInInspector] public static PlayerSkillsDialog Instance;
    /// <summary>
    /// Which upgrade Purchase applies. It must be set before Purchase is called, because it selects
    /// the branch there.
    /// </summary>
    [HideInInspector] public ButtonHandler.ButtonType buttonToBeConfirmed;
    /// <summary>
    /// Purchase calls this button's ButtonHandler.DecideAction after applying the upgrade, so it
    /// must not be null when Purchase runs.
    /// </summary>
    [HideInInspector] public GameObject buttonToBeConfirmedGO;

    private void Awake()
    {
        Instance = this;
    }
    private void Start()
    {
        // Prices are written before CheckSkills so that a maxed skill ends with the "Skill Maxed"
        // label rather than a price; InitializeSkills repeats both steps in the same order.
        SetPrices();
        CheckSkills();
        CheckPrisonerLevel();
        InitializeSkills();
    }
    /// <summary>
    /// Set the prices from the GameController file
    /// </summary>
    public void SetPrices()
    {

        // Price is the base cost times the next level. With strengthCost 10 and stored strength 2,
        // the label reads 30. A missing key reads as 0, so a new player sees the base cost.
        buyStr.GetComponentInChildren<Text>().text = "Upgrade  \r\n " + GameController.Instance.strengthCost * (PlayerPrefs.GetInt("strength") + 1);

        buyStam.GetComponentInChildren<Text>().text = "Upgrade  \r\n " + GameController.Instance.staminaCost * (PlayerPrefs.GetInt("stamina") + 1);

        buySp.GetComponentInChildren<Text>().text = "Upgrade  \r\n " + GameController.Instance.speedCost * (PlayerPrefs.GetInt("speed") + 1);

        buyLuck.GetComponentInChildren<Text>().text = "Upgrade  \r\n " + GameController.Instance.luckCost * (PlayerPrefs.GetInt("luck") + 1);

    }
    /// <summary>
    /// Highlight the prisoner panel that they player is on
    /// </summary>
    private void CheckPrisonerLevel()
    {
        // A missing key reads as 0, so the low panel is highlighted by default. Only one panel is
        // tinted and the others keep their current color. A value other than 0, 1 or 2 tints
        // nothing.
        if (PlayerPrefs.GetInt("currentPrisonerLevel") == 0)
        {
            lowPrisonerPanel.color = Color.yellow;
        }
        else if (PlayerPrefs.GetInt("currentPrisonerLevel") == 1)
        {
            medPrisonerPanel.color = Color.yellow;
        }
        else if (PlayerPrefs.GetInt("currentPrisonerLevel") == 2)
        {
            maxPrisonerPanel.color = Color.yellow;
        }
    }
    /// <summary>
    /// Checks if the player has maxed a skill, then modifies their button to show that its maxed
    /// </summary>
    private void CheckSkills()
    {
        // Level 4 is treated as the cap. This must run after SetPrices, or the maxed button would
        // be left showing a price.
        if (PlayerPrefs.GetInt("strength") == 4)
        {
            buyStr.GetComponentInChildren<Text>().text = "Skill Maxed";
        }
        if (PlayerPrefs.GetInt("stamina") == 4)
        {
            buyStam.GetComponentInChildren<Text>().text = "Skill Maxed";
        }
        if (PlayerPrefs.GetInt("speed") == 4)
        {
            buySp.GetComponentInChildren<Text>().text = "Skill Maxed";
        }
        if (PlayerPrefs.GetInt("luck") == 4)
        {
            buyLuck.GetComponentInChildren<Text>().text = "Skill Maxed";
        }
    }
    private void Update()
    {

    }
    /// <summary>
    /// Check the player skills and set their sprites and prices, should run at the beginning of every level.
    /// </summary>
    public void InitializeSkills()
    {
        // Both the dialog and the explanation panel are activated on every call, so calling this
        // method also reopens the screen.
        gameObject.SetActive(true);
        explanationPanel.SetActive(true);
        // Each skill is compared against levels 0 to 4 in turn. A stored level outside that range
        // leaves its sprite unchanged.
        if (PlayerPrefs.GetInt("strength") == 0)
        {
            strength.sprite = skill0;
        }
        if (PlayerPrefs.GetInt("stamina") == 0)
        {
            stamina.sprite = skill0;
        }
        if (PlayerPrefs.GetInt("speed") == 0)
        {
            speed.sprite = skill0;
        }
        if (PlayerPrefs.GetInt("luck") == 0)
        {
            luck.sprite = skill0;
        }
        if (PlayerPrefs.GetInt("strength") == 1)
        {
            strength.sprite = skill1;
        }
        if (PlayerPrefs.GetInt("stamina") == 1)
        {
            stamina.sprite = skill1;
        }
        if (PlayerPrefs.GetInt("speed") == 1)
        {
            speed.sprite = skill1;
        }
        if (PlayerPrefs.GetInt("luck") == 1)
        {
            luck.sprite = skill1;
        }
        if (PlayerPrefs.GetInt("strength") == 2)
        {
            strength.sprite = skill2;
        }
        if (PlayerPrefs.GetInt("stamina") == 2)
        {
            stamina.sprite = skill2;
        }
        if (PlayerPrefs.GetInt("speed") == 2)
        {
            speed.sprite = skill2;
        }
        if (PlayerPrefs.GetInt("luck") == 2)
        {
            luck.sprite = skill2;
        }
        if (PlayerPrefs.GetInt("strength") == 3)
        {
            strength.sprite = skill3;
        }
        if (PlayerPrefs.GetInt("stamina") == 3)
        {
            stamina.sprite = skill3;
        }
        if (PlayerPrefs.GetInt("speed") == 3)
        {
            speed.sprite = skill3;
        }
        if (PlayerPrefs.GetInt("luck") == 3)
        {
            luck.sprite = skill3;
        }
        if (PlayerPrefs.GetInt("strength") == 4)
        {
            strength.sprite = skill4;
        }
        if (PlayerPrefs.GetInt("stamina") == 4)
        {
            stamina.sprite = skill4;
        }
        if (PlayerPrefs.GetInt("speed") == 4)
        {
            speed.sprite = skill4;
        }
        if (PlayerPrefs.GetInt("luck") == 4)
        {
            luck.sprite = skill4;
        }
        // Prices and maxed labels are redrawn last, so after Purchase raises a level the buttons
        // show the price for the new level.
        SetPrices();

        CheckSkills();
    }
    /// <summary>
    /// OnClick handler for the prisoner unlocked buttons
    /// </summary>
    /// <param name="thisButtonType"></param>
    public void SetPrisonerButton(ButtonHandler.ButtonType thisButtonType)
    {
        // Each tier branch first hides the choose button if that tier is already active, so the
        // current choice is never offered again.
        if (thisButtonType == ButtonHandler.ButtonType.ChooseLowPrisoner)
        {
            if (PlayerPrefs.GetInt("currentPrisonerLevel") != 0)
            {
                prisonerChooseButton.GetComponentInChildren<Text>().text = "Set Active";
                // The low tier has no unlock check, so whenever it is not active it is offered as
                // Set Active.
                prisonerChooseButton.GetComponent<ButtonHandler>().thisButtonType = ButtonHandler.ButtonType.SubmitPrisonerChoice;
                prisonerChooseImg.gameObject.SetActive(false);
                Instance.prisonerChooseButton.gameObject.SetActive(true);
            }
            else
            {
                prisonerChooseButton.gameObject.SetActive(false);
            }
        }
        else if (thisButtonType == ButtonHandler.ButtonType.ChooseMedPrisoner)
        {
            if (PlayerPrefs.GetInt("currentPrisonerLevel") != 1)
            {
                // An unlock flag of 1 means the tier is owned. Any other value, including a
                // missing key, offers the purchase at medPrisonerCost and shows the image.
                if (PlayerPrefs.GetInt("medPrisonerUnlocked") == 1)
                {
                    prisonerChooseButton.GetComponent<ButtonHandler>().thisButtonType = ButtonHandler.ButtonType.SubmitPrisonerChoice;
                    prisonerChooseButton.GetComponentInChildren<Text>().text = "Set Active";
                    prisonerChooseImg.gameObject.SetActive(false);
                }
                else
                {
                    prisonerChooseButton.GetComponent<ButtonHandler>().thisButtonType = ButtonHandler.ButtonType.PurchaseMedPrisoner;
                    prisonerChooseButton.GetComponentInChildren<Text>().text = "Purchase " + GameController.Instance.medPrisonerCost;
                    prisonerChooseImg.gameObject.SetActive(true);
                }
                Instance.prisonerChooseButton.gameObject.SetActive(true);
            }
            else
            {
                prisonerChooseButton.gameObject.SetActive(false);
            }
        }
        else if (thisButtonType == ButtonHandler.ButtonType.ChooseMaxPrisoner)
        {
            if (PlayerPrefs.GetInt("currentPrisonerLevel") != 2)
            {
                // The max tier checks three cases in order. If it is already unlocked, the button
                // offers Set Active. If only the medium tier is unlocked, it offers the purchase.
                // Otherwise it shows a requirement message.
                if (PlayerPrefs.GetInt("maxPrisonerUnlocked") == 1)
                {
                    prisonerChooseButton.GetComponent<ButtonHandler>().thisButtonType = ButtonHandler.ButtonType.SubmitPrisonerChoice;
                    prisonerChooseButton.GetComponentInChildren<Text>().text = "Set Active";
                    prisonerChooseImg.gameObject.SetActive(false);
                    Instance.prisonerChooseButton.gameObject.SetActive(true);
                }
                else if (PlayerPrefs.GetInt("medPrisonerUnlocked") == 1)
                {
                    prisonerChooseButton.GetComponent<ButtonHandler>().thisButtonType = ButtonHandler.ButtonType.PurchaseMaxPrisoner;
                    prisonerChooseButton.GetComponentInChildren<Text>().text = "Purchase " + GameController.Instance.maxPrisonerCost;
                    prisonerChooseImg.gameObject.SetActive(true);
                    Instance.prisonerChooseButton.gameObject.SetActive(true);
                }
                else
                {
                    prisonerChooseButton.GetComponentInChildren<Text>().text = "Requires Medium Unlocked ";
                    // The button stays visible so the message can be read, but it carries the
                    // Default type instead of a purchase or submit type.
                    prisonerChooseButton.GetComponent<ButtonHandler>().thisButtonType = ButtonHandler.ButtonType.Default;
                    prisonerChooseImg.gameObject.SetActive(false);
                    Instance.prisonerChooseButton.gameObject.SetActive(true);
                }
            }
            else
            {
                prisonerChooseButton.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Handles the purchase of a skill, and re initializes
    /// </summary>
    public void Purchase()
    {
        // The sound plays before the branch, so it also plays when buttonToBeConfirmed matches
        // none of the four upgrades.
        GetComponent<AudioSource>().Play();
        if (buttonToBeConfirmed == ButtonHandler.ButtonType.UpgradeStrength)
        {
            // The charge uses the level before the increment below. With strengthCost 10 and level
            // 1, the charge is 20, the level becomes 2, and the refreshed label then shows 30.
            GameController.Instance.UpdateCoins(-GameController.Instance.strengthCost * (PlayerPrefs.GetInt("strength") + 1));
            PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins") - (GameController.Instance.strengthCost * (PlayerPrefs.GetInt("strength") + 1)));
            // The level is raised only after both coin updates, so both are priced at the current
            // level.
            PlayerPrefs.SetInt("strength", PlayerPrefs.GetInt("strength") + 1);
        }
        else if (buttonToBeConfirmed == ButtonHandler.ButtonType.UpgradeStamina)
        {
            GameController.Instance.UpdateCoins(-GameController.Instance.staminaCost * (PlayerPrefs.GetInt("stamina") + 1));
            PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins") - (GameController.Instance.staminaCost * (PlayerPrefs.GetInt("stamina") + 1)));
            PlayerPrefs.SetInt("stamina", PlayerPrefs.GetInt("stamina") + 1);
        }
        else if (buttonToBeConfirmed == ButtonHandler.ButtonType.UpgradeSpeed)
        {
            GameController.Instance.UpdateCoins(-GameController.Instance.speedCost * (PlayerPrefs.GetInt("speed") + 1));
            PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins") - (GameController.Instance.speedCost * (PlayerPrefs.GetInt("speed") + 1)));
            PlayerPrefs.SetInt("speed", PlayerPrefs.GetInt("speed") + 1);
        }
        else if (buttonToBeConfirmed == ButtonHandler.ButtonType.UpgradeLuck)
        {
            GameController.Instance.UpdateCoins(-GameController.Instance.luckCost * (PlayerPrefs.GetInt("luck") + 1));
            PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins") - (GameController.Instance.luckCost * (PlayerPrefs.GetInt("luck") + 1)));
            PlayerPrefs.SetInt("luck", PlayerPrefs.GetInt("luck") + 1);
        }

        // Sprites, prices and maxed labels are redrawn from the new level before control goes back
        // to the confirmed button's handler.
        InitializeSkills();
        buttonToBeConfirmedGO.GetComponent<ButtonHandler>().DecideAction();
    }
}
