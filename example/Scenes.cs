// The host's part: registers the prefabs the scripts load (blank placeholder art and sound) and
// builds the scenes in code, the way the scene files would hold them.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// The position of each name is its build index, matching the RegisterScene calls below.
	/// Program's "scene" command looks names up here.
	/// </summary>
	public static readonly string[] Names = { "Menu", "Game", "Elementals", "Grid" };
	/// <summary>
	/// Shared by the head prefabs and spawner.hairColors, so every hair colour the spawner can pick
	/// has a matching Prefabs/Heads prefab.
	/// </summary>
	public static readonly string[] HairColors = { "Black", "Brown", "Blonde" };

	public static void Register()
	{
		// Assets are registered before the scenes, because scene builders such as Elementals load
		// prefabs while they build.
		RegisterAssets();
		Engine.RegisterScene(0, Names[0], Menu);
		Engine.RegisterScene(1, Names[1], Game);
		Engine.RegisterScene(2, Names[2], Elementals);
		Engine.RegisterScene(3, Names[3], Grid);
	}

	static void RegisterAssets()
	{
		// Each registration stores a factory rather than an object. The foreach variable is fresh
		// on each pass, so each lambda keeps its own name.
		foreach (string name in new[] { "PlayerMarker", "Notice", "Bounty" })
		{
			Engine.RegisterAsset("Prefabs/" + name, () => SpriteObject(name, null));
		}
		Engine.RegisterAsset("Prefabs/Arms/Arms", () => SpriteObject("Arms", null));
		Engine.RegisterAsset("Prefabs/Hats/PoliceHat", () => SpriteObject("PoliceHat", null));
		// One prefab per ItemType member, with the member's name as the last path part, for
		// example "Prefabs/Items/Shovel".
		foreach (EnemyPrisonerController.ItemType item in System.Enum.GetValues(typeof(EnemyPrisonerController.ItemType)))
		{
			Engine.RegisterAsset("Prefabs/Items/" + item, () => SpriteObject(item.ToString(), null));
		}
		Engine.RegisterAsset("Prefabs/USD", () =>
		{
			GameObject coin = SpriteObject("USD", null);
			coin.AddComponent<Coin>();
			coin.AddComponent<AudioSource>().clip = Clip("Coin");
			coin.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
			return coin;
		});
		// Gender "" or "F" times three hair colours gives six head prefabs, for example
		// "Prefabs/Heads/FBlondeHair0". Each head has four side sprites, and only Forward starts
		// enabled.
		foreach (string gender in new[] { "", "F" })
		{
			foreach (string hair in HairColors)
			{
				Engine.RegisterAsset("Prefabs/Heads/" + gender + hair + "Hair0", () =>
				{
					GameObject head = new GameObject(gender + hair + "Hair0");
					foreach (string side in new[] { "Forward", "Right", "Back", "Left" })
					{
						SpriteObject("Head" + side, head.transform).GetComponent<SpriteRenderer>().enabled = side == "Forward";
					}
					return head;
				});
			}
		}
		// The legs start with the open sprite shown and the closed one off, so exactly one is
		// visible.
		Engine.RegisterAsset("Prefabs/Legs/Legs", () =>
		{
			GameObject legs = new GameObject("Legs");
			LegSpriteController controller = legs.AddComponent<LegSpriteController>();
			controller.openLeg = SpriteObject("OpenLeg", legs.transform).GetComponent<SpriteRenderer>();
			controller.closedLeg = SpriteObject("ClosedLeg", legs.transform).GetComponent<SpriteRenderer>();
			controller.closedLeg.enabled = false;
			return legs;
		});
		Engine.RegisterAsset("Prefabs/Units/Police/PoliceRight", () => Unit("PoliceRight", true));
		foreach (string shirt in new[] { "Gray", "Orange", "Red" })
		{
			// One prisoner prefab per shirt. These names must match spawner.shirtColors in Game.
			Engine.RegisterAsset("Prefabs/Units/Prisoners/" + shirt, () => Unit(shirt, false));
		}
		// Eight categories with three effects each gives 24 effect prefabs. Their names are the
		// same ones that Effects loads.
		foreach (string category in new[] { "Fire", "Water", "Wind", "Earth", "Thunder", "Ice", "Light", "Darkness" })
		{
			for (int i = 1; i <= 3; i++)
			{
				string name = category + " Effect " + i;
				Engine.RegisterAsset("Effects/" + name, () => new GameObject(name).AddComponent<ParticleSystem>().gameObject);
			}
		}
	}

	/// <summary>A unit: render controller with its positions and sprites, sounds, a body collider,
	/// and for prisoners a child whose trigger collider is the attack's reach.</summary>
	static GameObject Unit(string name, bool police)
	{
		GameObject unit = new GameObject(name);
		UnitRenderController render = unit.AddComponent<UnitRenderController>();
		// Attachment points are children at fixed offsets from the unit's centre, for example the
		// head 0.35 above and the hat 0.6 above.
		render.headPosition = Make("HeadPosition", unit.transform, 0, 0.35f).transform;
		render.legPosition = Make("LegPosition", unit.transform, 0, -0.35f).transform;
		render.armPosition = Make("ArmPosition", unit.transform, 0, 0).transform;
		render.hatPosition = Make("HatPosition", unit.transform, 0, 0.6f).transform;
		render.shovelPos = Make("ShovelPosition", unit.transform, 0.3f, 0).transform;
		render.ballAndChainPos = Make("BallAndChainPosition", unit.transform, 0, -0.4f).transform;
		render.cashPos = Make("CashPosition", unit.transform, -0.3f, 0).transform;
		// Four head slots are created but left empty here.
		render.heads = new SpriteRenderer[4];
		// Body sprites are stored in the order Forward, Right, Back, Left, and only index 0,
		// Forward, stays enabled after the loop.
		render.bodies = new[] { "Forward", "Right", "Back", "Left" }.Select(side => SpriteObject("Body" + side, unit.transform).GetComponent<SpriteRenderer>()).ToArray();
		for (int i = 1; i < 4; i++)
		{
			render.bodies[i].enabled = false;
		}
		unit.AddComponent<AudioSource>();
		// Police and prisoners get the same three clips in the same order: Step, Swing, Hit.
		AudioClip[] clips = { Clip("Step"), Clip("Swing"), Clip("Hit") };
		if (police)
		{
			unit.AddComponent<PoliceSounds>().clipArray = clips;
		}
		else
		{
			unit.AddComponent<PrisonerSounds>().clips = clips;
			GameObject reach = Make("Reach", unit.transform, 0, 0);
			reach.AddComponent<AttackReach>();
			BoxCollider2D reachCollider = reach.AddComponent<BoxCollider2D>();
			reachCollider.isTrigger = true;
			// The trigger, at 2 by 0.8, is wider than the 0.6 by 0.8 body collider added below.
			reachCollider.size = new Vector2(2f, 0.8f);
		}
		unit.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.8f);
		return unit;
	}

	static void Menu()
	{
		// The camera sits at z -10, so objects at z 0 are in front of it.
		Make("Main Camera", null, 0, 0, -10).AddComponent<Camera>();
		Make("PersistentTimeKeeper", null, 0, 0).AddComponent<PersistentTimeKeeper>();
		GooglePlaySignIn signIn = Make("GooglePlaySignIn", null, 0, 0).AddComponent<GooglePlaySignIn>();
		signIn.minOpponents = 1;
		signIn.maxOpponents = 7;
		signIn.periods = new[] { ".", "..", "..." };
		signIn.signInButton = Make("SignIn", null, 0, -3);
		// The button calls SignIn directly on the component built above.
		signIn.signInButton.AddComponent<Button>().onClick.AddListener(signIn.SignIn);
		GameObject menu = Make("MainMenu", null, 0, 0);
		signIn.mainMenu = menu;
		Handler("Play", menu.transform, ButtonHandler.ButtonType.Play, 0, -1);
		Button quickGame = Make("QuickGame", menu.transform, 0, -2).AddComponent<Button>();
		// The listeners run in the order added: first the quick game is created, then the menu is
		// hidden.
		quickGame.onClick.AddListener(signIn.CreateQuickGame);
		quickGame.onClick.AddListener(() => menu.SetActive(false));
		// The title starts far left at x -12. The three transforms after it sit at x -2, 2 and 12
		// on the same row.
		TitleScroller title = Make("Title", menu.transform, -12, 3).AddComponent<TitleScroller>();
		title.middleLeftPosition = Make("TitleMiddleLeft", menu.transform, -2, 3).transform;
		title.middleRightPosition = Make("TitleMiddleRight", menu.transform, 2, 3).transform;
		title.rightPosition = Make("TitleRight", menu.transform, 12, 3).transform;
		signIn.waitingForPlayers = Make("Waiting", null, 0, 0);
		signIn.waitingText = Label("WaitingText", signIn.waitingForPlayers.transform, string.Empty);
		// The waiting panel is hidden only after its label is attached, so the label is hidden
		// along with it.
		signIn.waitingForPlayers.SetActive(false);
	}

	static void Game()
	{
		// The camera starts at (8, 3.5) and sits at z -10 like the menu camera.
		GameObject cameraObject = Make("Main Camera", null, 8, 3.5f, -10);
		Camera camera = cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<CameraAutoMove>();
		cameraObject.AddComponent<PinchZoom>().camera = camera;

		// The stash rides on the camera, centred on it.
		GameObject barrel = Make("Barrel", cameraObject.transform, 0, 0, 10);
		// Local z 10 cancels the camera's -10, which puts the barrel at world z 0.
		barrel.AddComponent<SpriteRenderer>().enabled = false;
		barrel.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
		StashScript stash = barrel.AddComponent<StashScript>();
		// Hidden returns the same object, so each effect child is deactivated and assigned in one
		// expression.
		stash.ps = Hidden(Make("BarrelSparkles", barrel.transform, 0, 0)).AddComponent<ParticleSystem>();
		stash.psBoom = Hidden(Make("BarrelBoom", barrel.transform, 0, 0)).AddComponent<ParticleSystem>();
		stash.coins = Hidden(SpriteObject("BarrelCoins", barrel.transform));
		stash.bottomPanel = Make("StashPanel", null, 0, 0);
		stash.rewardText = Label("StashRewardText", stash.bottomPanel.transform, string.Empty);
		stash.bottomPanel.SetActive(false);

		GameObject controllerObject = Make("GameController", null, 0, 0);
		GameController controller = controllerObject.AddComponent<GameController>();
		controllerObject.AddComponent<MultiplayerManagerHolder>();
		UnitSpawner spawner = Make("UnitSpawner", null, 0, 0).AddComponent<UnitSpawner>();
		// These must be the prisoner prefab names registered under Prefabs/Units/Prisoners.
		spawner.shirtColors = new[] { "Gray", "Orange", "Red" };
		spawner.hairColors = HairColors;
		spawner.spawningPoint = new Vector2(4, 2);
		spawner.policeSpawningPoint = new Vector2(0, 0);
		// 16 columns by 5 rows here. The Grid scene uses 16 by 16.
		Make("WorldManager", null, 0, 0).AddComponent<WorldManager>().mapSize = new Vector2(16, 5);
		Make("UnityAds", null, 0, 0).AddComponent<UnityAds>();

		controller.coinsText = Label("Coins", null, "0");
		controller.takedownsText = Label("Takedowns", null, "0");
		// The direction and attack handlers have no parent and all sit at the origin.
		Handler("Up", null, ButtonHandler.ButtonType.Up, 0, 0);
		Handler("Down", null, ButtonHandler.ButtonType.Down, 0, 0);
		Handler("Left", null, ButtonHandler.ButtonType.Left, 0, 0);
		Handler("Right", null, ButtonHandler.ButtonType.Right, 0, 0);
		Handler("Attack", null, ButtonHandler.ButtonType.Attack, 0, 0);
		controller.veil = Make("Veil", null, 0, 0).AddComponent<Image>();
		controller.veil.enabled = false;

		GameObject dialogObject = Make("EndGameDialog", null, 0, 0);
		EndGameDialog dialog = dialogObject.AddComponent<EndGameDialog>();
		dialogObject.AddComponent<AudioSource>().clip = Clip("Reward");
		// Values for the dialog's ad and stash spacing fields.
		dialog.minBetweenAd = 5;
		dialog.minBetweenStash = 10;
		dialog.adOption = Hidden(Handler("WatchAd", dialogObject.transform, ButtonHandler.ButtonType.WatchAd, -2, 0).gameObject);
		dialog.stashOption = Hidden(Handler("GetStash", dialogObject.transform, ButtonHandler.ButtonType.GetStash, 2, 0).gameObject);
		dialog.adWait = Hidden(Label("AdWait", dialogObject.transform, string.Empty).gameObject);
		dialog.stashWait = Hidden(Label("StashWait", dialogObject.transform, string.Empty).gameObject);
		dialog.bottomPanel = Make("BottomPanel", dialogObject.transform, 0, -3);
		dialog.bottomPanelText = Label("BottomPanelText", dialog.bottomPanel.transform, string.Empty);
		dialog.bottomPanel.SetActive(false);
		dialog.adNotReadyPlaceholder = Hidden(Make("AdNotReady", dialogObject.transform, -2, 0));
		Handler("EditCharacter", dialogObject.transform, ButtonHandler.ButtonType.EditCharacter, 0, -1);
		Handler("Reset", dialogObject.transform, ButtonHandler.ButtonType.Reset, 0, -2);
		// The dialog is deactivated last, after all its children have been wired, so the whole
		// tree starts hidden.
		controller.endGameDialog = Hidden(dialogObject);

		GameObject editObject = Make("CharacterEdit", null, 0, 0);
		PlayerSkillsDialog skills = editObject.AddComponent<PlayerSkillsDialog>();
		editObject.AddComponent<AudioSource>().clip = Clip("Purchase");
		// Five placeholder sprites, Skill0 to Skill4, one for each skill level from 0 to 4.
		Sprite[] levels = Enumerable.Range(0, 5).Select(i => new Sprite { name = "Skill" + i }).ToArray();
		skills.skill0 = levels[0];
		skills.skill1 = levels[1];
		skills.skill2 = levels[2];
		skills.skill3 = levels[3];
		skills.skill4 = levels[4];
		skills.strength = Make("Strength", editObject.transform, -3, 2).AddComponent<Image>();
		skills.stamina = Make("Stamina", editObject.transform, -1, 2).AddComponent<Image>();
		skills.speed = Make("Speed", editObject.transform, 1, 2).AddComponent<Image>();
		skills.luck = Make("Luck", editObject.transform, 3, 2).AddComponent<Image>();
		// TextButton puts each buy button at y 1 under its skill image, at the same x.
		skills.buyStr = TextButton("BuyStrength", editObject.transform, ButtonHandler.ButtonType.UpgradeStrength, -3);
		skills.buyStam = TextButton("BuyStamina", editObject.transform, ButtonHandler.ButtonType.UpgradeStamina, -1);
		skills.buySp = TextButton("BuySpeed", editObject.transform, ButtonHandler.ButtonType.UpgradeSpeed, 1);
		skills.buyLuck = TextButton("BuyLuck", editObject.transform, ButtonHandler.ButtonType.UpgradeLuck, 3);
		skills.confirmButton = Hidden(Handler("Confirm", editObject.transform, ButtonHandler.ButtonType.ConfirmPurchaseButton, 0, 0).gameObject);
		// The handler and the Image sit on the same object, so each panel is both clickable and
		// drawable.
		skills.lowPrisonerPanel = Handler("LowPrisoner", editObject.transform, ButtonHandler.ButtonType.ChooseLowPrisoner, -2, -1).gameObject.AddComponent<Image>();
		skills.medPrisonerPanel = Handler("MedPrisoner", editObject.transform, ButtonHandler.ButtonType.ChooseMedPrisoner, 0, -1).gameObject.AddComponent<Image>();
		skills.maxPrisonerPanel = Handler("MaxPrisoner", editObject.transform, ButtonHandler.ButtonType.ChooseMaxPrisoner, 2, -1).gameObject.AddComponent<Image>();
		skills.prisonerChooseButton = TextButton("PrisonerChoose", editObject.transform, ButtonHandler.ButtonType.Default, 0);
		// This overrides the y of 1 that TextButton set, moving the button to y -2.
		skills.prisonerChooseButton.transform.localPosition = new Vector3(0, -2, 0);
		skills.prisonerChooseImg = Make("PrisonerChooseCoin", skills.prisonerChooseButton.transform, 1, 0).AddComponent<Image>();
		// Hidden only after its coin image child is attached.
		Hidden(skills.prisonerChooseButton.gameObject);
		Handler("Close", editObject.transform, ButtonHandler.ButtonType.ClosePlayerStats, 4, 4);
		skills.explanationPanel = Make("ExplanationPanel", editObject.transform, 0, 3);
		skills.explanationText = Label("ExplanationText", skills.explanationPanel.transform, "Here you can upgrade skills, change the prisoner level of your player, etc. Click any button for a detailed explanation.");
		skills.confirmPromptText = Label("ConfirmPromptText", skills.explanationPanel.transform, string.Empty);
		// The whole character edit tree starts inactive.
		controller.characterEditDialog = Hidden(editObject);
	}

	static void Elementals()
	{
		GE_Elementals_Demo demo = Make("GE_Elementals_Demo", null, 0, 0).AddComponent<GE_Elementals_Demo>();
		// Each list holds the three prefabs registered for its category.
		demo.m_PrefabListFire = Effects("Fire");
		demo.m_PrefabListWater = Effects("Water");
		demo.m_PrefabListWind = Effects("Wind");
		demo.m_PrefabListEarth = Effects("Earth");
		demo.m_PrefabListThunder = Effects("Thunder");
		demo.m_PrefabListIce = Effects("Ice");
		demo.m_PrefabListLight = Effects("Light");
		demo.m_PrefabListDarkness = Effects("Darkness");
		// These two labels are only created, not assigned to anything here.
		Label("Text Category_Name", null, string.Empty);
		Label("Text Particle_Name", null, string.Empty);
	}

	static void Grid()
	{
		Make("WorldManager", null, 0, 0).AddComponent<WorldManager>().mapSize = new Vector2(16, 16);
		// The unit gets a placeholder sprite plus a movement controller.
		SpriteObject("Unit", null).AddComponent<UnitMovementController>();
	}

	static GameObject[] Effects(string category)
	{
		// The load path repeats the registered name "Effects/<category> Effect <i>", for i from 1
		// to 3.
		return Enumerable.Range(1, 3).Select(i => (GameObject)Resources.Load("Effects/" + category + " Effect " + i, typeof(GameObject))).ToArray();
	}

	static GameObject Make(string name, Transform parent, float x, float y, float z = 0)
	{
		GameObject go = new GameObject(name);
		// A null parent leaves the object at the top level. The position is set after parenting,
		// so it is relative to the parent when there is one.
		go.transform.SetParent(parent);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static GameObject Hidden(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	static GameObject SpriteObject(string name, Transform parent)
	{
		GameObject go = Make(name, parent, 0, 0);
		// The placeholder sprite takes the object's name, which identifies it in Show and in
		// lookups.
		go.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
		return go;
	}

	static AudioClip Clip(string name)
	{
		// A named silent clip 0.3 s long.
		return new AudioClip { name = name, length = 0.3f };
	}

	static Text Label(string name, Transform parent, string text)
	{
		// Labels always sit at their parent's origin.
		Text label = Make(name, parent, 0, 0).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static ButtonHandler Handler(string name, Transform parent, ButtonHandler.ButtonType type, float x, float y)
	{
		ButtonHandler handler = Make(name, parent, x, y).AddComponent<ButtonHandler>();
		handler.thisButtonType = type;
		return handler;
	}

	/// <summary>A Button with a ButtonHandler and a text child.</summary>
	static Button TextButton(string name, Transform parent, ButtonHandler.ButtonType type, float x)
	{
		// The button sits at local (x, 1) and gets a child label named after it plus "Text", which
		// starts empty.
		Button button = Handler(name, parent, type, x, 1).gameObject.AddComponent<Button>();
		Label(name + "Text", button.transform, string.Empty);
		return button;
	}
}
