/*
 * End-of-run screen tests. Each scenario sets saved prefs or timer fields on PersistentTimeKeeper,
 * ends a run, clicks through the dialog by object name and checks what is shown. The rewarded-ad
 * and stash offers are gated by two play-time timers on the keeper. Skill and prisoner purchases
 * are checked through their prompt texts and the saved PlayerPrefs values.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;

public class AfterRunTests : Play
{
	static PersistentTimeKeeper Keeper { get { return PersistentTimeKeeper.Instance; } }

	static bool Shown(string name) { return GameObject.Find(name) != null; }

	/// <summary>
	/// Writes the balance before the run starts and then ends the run at once, so each test begins
	/// on the end-of-run dialog with a known coin count.
	/// </summary>
	static void EndRun(int coins)
	{
		PlayerPrefs.SetInt("coins", coins);
		StartRun();
		GameController.Instance.GameOver();
	}

	/// <summary>
	/// Goes back to scene 0, lets a second pass, then presses Play and runs one frame so that the
	/// next run is under way.
	/// </summary>
	static void NextRun()
	{
		SceneManager.LoadScene(0);
		Run(1);
		Click("Play");
		Engine.Frame();
	}

	[Fact]
	public void EndOfRunOffersThenWaits()
	{
		// On a first run both offers are shown and neither wait label is, whatever the timers
		// hold.
		EndRun(0);
		Assert.True(Shown("EndGameDialog") && Shown("WatchAd") && Shown("GetStash"));
		Assert.False(Shown("AdWait") || Shown("StashWait") || Shown("BottomPanel"));
		Click("WatchAd");
		Click("GetStash");
		Run(1);
		// A second spent on the end screen does not move the ad timer, and the stash timer counts
		// only once the next run is playing.
		Assert.Equal(0f, Keeper.timeInGameAd);
		NextRun();
		Run(1);
		Assert.InRange(Keeper.timeInGameStash, 0.9f, 1.1f);
		Keeper.timeInGameAd = 240;
		Keeper.timeInGameStash = 300;
		GameController.Instance.GameOver();
		Assert.False(Shown("WatchAd") || Shown("GetStash"));
		// The wait texts show cooldowns of 300 s for the ad and 600 s for the stash: 300 − 240 =
		// 60 s gives 1.0 minutes, and 600 − 300 = 300 s gives 5.0 minutes.
		Assert.Equal("Time until next earn coin: 1.0 minutes", Text("AdWait"));
		Assert.Equal("Time until next stash: 5.0 minutes", Text("StashWait"));
	}

	[Theory]
	[InlineData(299, 599, false, false)]
	[InlineData(301, 601, true, true)]
	[InlineData(301, 301, true, false)]
	public void CooldownsGateOffers(float ad, float stash, bool adOffered, bool stashOffered)
	{
		// With both first offers marked as taken, only the timers decide: the ad needs more than
		// 300 s and the stash more than 600 s, so 301/301 offers the ad but not the stash.
		StartRun();
		Keeper.firstAdWatched = Keeper.firstStashTaken = true;
		Keeper.timeInGameAd = ad;
		Keeper.timeInGameStash = stash;
		GameController.Instance.GameOver();
		Assert.Equal(adOffered, Shown("WatchAd"));
		Assert.Equal(!adOffered, Shown("AdWait"));
		Assert.Equal(stashOffered, Shown("GetStash"));
		Assert.Equal(!stashOffered, Shown("StashWait"));
	}

	[Fact]
	public void AdNotReadyShowsPlaceholder()
	{
		Advertisement.ready = false;
		EndRun(0);
		Assert.True(Shown("AdNotReady"));
		Assert.False(Shown("WatchAd") || Shown("AdWait"));
	}

	[Theory]
	[InlineData(0, 0, 99, false)]
	[InlineData(0, 0, 100, true)]
	[InlineData(1, 1, 150, false)]
	[InlineData(1, 0, 100, true)]
	public void BottomPanelHintsAffordableUpgrade(int level, int luck, int coins, bool hint)
	{
		// The rows put the cheapest upgrade at 100 coins per level it would reach, so level 0 with
		// 100 coins hints. At level 1 every upgrade costs 200, which 150 does not reach, but luck
		// left at 0 costs 100 again.
		foreach (string skill in new[] { "strength", "stamina", "speed" })
		{
			PlayerPrefs.SetInt(skill, level);
		}
		PlayerPrefs.SetInt("luck", luck);
		EndRun(coins);
		Assert.Equal(hint, Shown("BottomPanel"));
		if (hint)
		{
			Assert.StartsWith("You have enough coins.", Text("BottomPanelText"));
		}
	}

	[Fact]
	public void RewardedAdPaysTwenty()
	{
		// A finished ad pays 20 coins straight into the saved balance and swaps the offer for its
		// wait label.
		EndRun(0);
		Click("WatchAd");
		Assert.Equal("20", Text("Coins"));
		Assert.Equal(20, PlayerPrefs.GetInt("coins"));
		Assert.Equal("You've been rewarded with 20 coins!", Text("BottomPanelText"));
		Assert.True(Shown("AdWait"));
		Assert.False(Shown("WatchAd"));
	}

	[Theory]
	[InlineData(ShowResult.Skipped, true)]
	[InlineData(ShowResult.Failed, true)]
	[InlineData(ShowResult.Finished, false)]
	public void UnfinishedAdPaysNothing(ShowResult outcome, bool ready)
	{
		// Only a Finished result with the ad ready pays; the last row shows that Finished alone is
		// not enough.
		EndRun(0);
		Advertisement.outcome = outcome;
		Advertisement.ready = ready;
		Click("WatchAd");
		Assert.Equal("0", Text("Coins"));
		Assert.Equal(0, PlayerPrefs.GetInt("coins"));
		Assert.False(Shown("BottomPanel"));
	}

	[Fact]
	public void StashOpensAndReturns()
	{
		// Opening the stash hides the end dialog behind the veil, and the barrel's tilt changes
		// from frame to frame.
		EndRun(0);
		Click("GetStash");
		StashScript barrel = StashScript.Instance;
		Assert.True(barrel.GetComponent<SpriteRenderer>().enabled);
		Assert.True(GameController.Instance.veil.enabled);
		Assert.False(Shown("EndGameDialog"));
		float tilt = barrel.transform.rotation.z;
		Run(0.1f);
		Assert.NotEqual(tilt, barrel.transform.rotation.z);
		// A click near the edge opens nothing, while the centre click opens the stash for 5 to 10
		// coins, which are saved and shown at once.
		Engine.MouseClick(new Vector2(300, 100));
		Run(0.1f);
		Assert.False(Shown("StashPanel"));
		Engine.MouseClick(new Vector2(960, 540));
		Run(0.1f);
		int found = PlayerPrefs.GetInt("coins");
		Assert.InRange(found, 5, 10);
		Assert.Equal("Found " + found + " coins!", Text("StashRewardText"));
		Assert.Equal(found.ToString(), Text("Coins"));
		// The click at the left closes the stash and brings the dialog back. After an ad, the same
		// click is needed again before the reward message shows.
		Engine.MouseClick(new Vector2(10, 400));
		Run(0.1f);
		Assert.False(GameController.Instance.veil.enabled);
		Assert.True(Shown("EndGameDialog"));
		Assert.False(Shown("StashPanel"));
		Assert.Equal(found, PlayerPrefs.GetInt("coins"));
		Click("WatchAd");
		Engine.MouseClick(new Vector2(10, 400));
		Run(0.1f);
		Assert.Equal("You've been rewarded with 20 coins!", Text("BottomPanelText"));
		Assert.True(Shown("BottomPanel"));
	}

	[Fact]
	public void SkillConfirmBuys()
	{
		// Skill prices are 100 times the level being bought, so buying level 1 with exactly 100
		// coins leaves 0 and the label moves to 200.
		EndRun(100);
		Click("EditCharacter");
		Assert.Equal("Upgrade  \r\n 100", Text("BuyStrengthText"));
		Click("BuyStrength");
		Assert.Equal("Increase strength to level 1 for 100 gold?", Text("ConfirmPromptText"));
		Click("Confirm");
		Assert.Equal("0", Text("Coins"));
		Assert.Equal(0, PlayerPrefs.GetInt("coins"));
		Assert.Equal(1, PlayerPrefs.GetInt("strength"));
		Assert.Equal("Upgrade  \r\n 200", Text("BuyStrengthText"));
	}

	[Theory]
	[InlineData("Stamina", 2, 300, "Increase stamina to level 3 for 300 gold?", "Upgrade  \r\n 300")]
	[InlineData("Luck", 1, 199, "Not enough gold. You have 199/200. Earn more in-game.", "Upgrade  \r\n 200")]
	[InlineData("Speed", 4, 1000, "Skill Maxed", "Skill Maxed")]
	public void SkillPriceCapAndShortfall(string skill, int level, int coins, string prompt, string label)
	{
		// The rows give stamina 2→3 for 300, luck 1→2 costing 200 against 199 coins, and speed at
		// level 4 showing Skill Maxed. Confirm appears only on a prompt that offers a purchase.
		PlayerPrefs.SetInt(skill.ToLower(), level);
		EndRun(coins);
		Click("EditCharacter");
		Click("Buy" + skill);
		Assert.Equal(prompt, Text("ConfirmPromptText"));
		Assert.Equal(prompt.StartsWith("Increase"), Shown("Confirm"));
		Assert.Equal(label, Text("Buy" + skill + "Text"));
	}

	[Fact]
	public void PrisonerLevelsBuyAndSet()
	{
		// The medium level costs 500 and the max level 1000; currentPrisonerLevel is 1 for medium
		// and 2 for max. Picking a level already owned shows Set Active and then hides the choose
		// button.
		EndRun(1500);
		Click("EditCharacter");
		Click("MedPrisoner");
		Assert.Equal("Purchase 500", Text("PrisonerChooseText"));
		Click("PrisonerChoose");
		Assert.Equal("1000", Text("Coins"));
		Assert.Equal(1000, PlayerPrefs.GetInt("coins"));
		Assert.Equal(1, PlayerPrefs.GetInt("medPrisonerUnlocked"));
		Assert.Equal(1, PlayerPrefs.GetInt("currentPrisonerLevel"));
		Click("MaxPrisoner");
		Assert.Equal("Purchase 1000", Text("PrisonerChooseText"));
		Click("PrisonerChoose");
		Assert.Equal(0, PlayerPrefs.GetInt("coins"));
		Assert.Equal(1, PlayerPrefs.GetInt("maxPrisonerUnlocked"));
		Assert.Equal(2, PlayerPrefs.GetInt("currentPrisonerLevel"));
		Click("MedPrisoner");
		Assert.Equal("Set Active", Text("PrisonerChooseText"));
		Click("PrisonerChoose");
		Assert.Equal(1, PlayerPrefs.GetInt("currentPrisonerLevel"));
		Assert.False(Shown("PrisonerChoose"));
	}

	[Theory]
	[InlineData(0, 2000, "MaxPrisoner", "Requires Medium Unlocked ", "Here you can")]
	[InlineData(0, 499, "MedPrisoner", "Purchase 500", "Not enough coins to purchase medium prisoner level. You have 499/500.")]
	[InlineData(1, 999, "MaxPrisoner", "Purchase 1000", "Not enough coins to purchase max prisoner level. You have 999/1000.")]
	public void PrisonerPurchaseRefused(int med, int coins, string panel, string choose, string explanation)
	{
		// A refusal spends nothing and leaves the max unlock and the current level at 0. Max needs
		// medium first, whatever the balance.
		PlayerPrefs.SetInt("medPrisonerUnlocked", med);
		EndRun(coins);
		Click("EditCharacter");
		Click(panel);
		Assert.Equal(choose, Text("PrisonerChooseText"));
		Click("PrisonerChoose");
		Assert.StartsWith(explanation, Text("ExplanationText"));
		Assert.Equal(coins, PlayerPrefs.GetInt("coins"));
		Assert.Equal(0, PlayerPrefs.GetInt("maxPrisonerUnlocked"));
		Assert.Equal(0, PlayerPrefs.GetInt("currentPrisonerLevel"));
	}
}
