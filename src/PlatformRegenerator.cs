/*
 * Populates a newly created map chunk once. In Start it spawns prisoners, police on the right side
 * and coins on random squares of the chunk's HexChunk, then removes only this component. Spawned
 * prisoners and police start disabled and are registered with GameController, and each is paired
 * with a CameraViewChecker that holds its controller. Prisoner colours grow harder with
 * GameController.distance and the stored prisoner level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlatformRegenerator : MonoBehaviour
{
	private HexChunk hexChunk;
	public float xPosModifier;

	// Use this for initialization
	void Start()
	{
		hexChunk = GetComponent<HexChunk>();

		GenerateNewPrisoners();

		GenerateRightPolice();

		GenerateCoins();

		// Destroy(this) removes this component, not the chunk, so generation happens once per
		// chunk.
		UnityEngine.Object.Destroy(this);
	}

	private void GenerateCoins()
	{
		for (int i = 0; i < 2; i++)
		{
			// Each of the two tries is independent, and the integer Range excludes its upper
			// bound. With luck 0 a try succeeds 2 in 20 times, with luck 10 it succeeds 2 in 10
			// times, and at luck 18 it always succeeds.
			int chance = UnityEngine.Random.Range(0, 20 - PlayerPrefs.GetInt("luck"));

			if (chance < 2)
			{
				GameObject coin = UnitSpawner.Instance.SpawnCoin();
				SquareInfo squareInfo = hexChunk.GetRandomSquare();
				coin.transform.position = new Vector3(squareInfo.worldPosition.x, squareInfo.worldPosition.y, 0);
			}
		}
	}

	private void GenerateRightPolice()
	{
		int min = -1;
		int max = 1;

		if (GameController.Instance.distance < 300f)
		{
			min = 2;
			max = 1;
		}
		else if (GameController.Instance.distance < 700f)
		{
			min = UnityEngine.Random.Range(2, 3);
		}
		else
		{
			min = UnityEngine.Random.Range(2, 4);
		}

		// Range(max, min) uses max as the lower bound. Below distance 300 this is Range(1, 2),
		// giving one officer. Below 700 min is always 2, again giving one. Beyond that min is 2 or
		// 3, giving one or two officers.
		int numberToGenerate = UnityEngine.Random.Range(max, min);
		for (int i = 0; i < numberToGenerate; i++)
		{
			GameObject police = UnitSpawner.Instance.SpawnPolice(i);
			police.transform.rotation = Quaternion.Euler(0, 180, 0);

			SquareInfo squareInfo = hexChunk.GetRandomSquare();
			police.transform.position = new Vector3(squareInfo.worldPosition.x, squareInfo.worldPosition.y, 0);

			// The controller is added disabled and listed in policeOnRight, and the
			// CameraViewChecker below is given it.
			police.AddComponent<PoliceController>().spawnedOnRight = true;
			police.GetComponent<PoliceController>().enabled = false;
			GameController.Instance.policeOnRight.Add(police.GetComponent<PoliceController>());

			police.AddComponent<CameraViewChecker>().pc = police.GetComponent<PoliceController>();

		}


	}

	void GenerateNewPrisoners()
	{
		// The cap is checked once before the loop, which adds 0 to 2 prisoners, so five existing
		// prisoners can become seven.
		if (GameController.Instance.enemyPrisoners.Count < 6)
		{
			int prisonerChance = UnityEngine.Random.Range(0, 3);

			for (int i = 0; i < prisonerChance; i++)
			{
				EnemyPrisonerController.ShirtType shirttype = EnemyPrisonerController.ShirtType.Gray;

				// Each band starts from the level's own colour (0 Gray, 1 Orange, 2 Red) and
				// shifts the odds toward the next colour up and then toward Red. Any other level
				// keeps the Gray default unless a branch sets a colour outright.
				if(GameController.Instance.distance < 100f)
				{
					if(PlayerPrefs.GetInt("currentPrisonerLevel") == 0)
					{
						shirttype = EnemyPrisonerController.ShirtType.Gray;
					}
					if (PlayerPrefs.GetInt("currentPrisonerLevel") == 1)
					{
						shirttype = EnemyPrisonerController.ShirtType.Orange;
					}
					if (PlayerPrefs.GetInt("currentPrisonerLevel") == 2)
					{
						shirttype = EnemyPrisonerController.ShirtType.Red;
					}
				}
				else if(GameController.Instance.distance < 300f)
				{
					// Three in four keep the level colour; one in four moves one step up.
					int chance = UnityEngine.Random.Range(0, 4);
					if(chance < 3)
					{
						if (PlayerPrefs.GetInt("currentPrisonerLevel") == 0)
						{
							shirttype = EnemyPrisonerController.ShirtType.Gray;
						}
						else if (PlayerPrefs.GetInt("currentPrisonerLevel") == 1)
						{
							shirttype = EnemyPrisonerController.ShirtType.Orange;
						}
						else if (PlayerPrefs.GetInt("currentPrisonerLevel") == 2)
						{
							shirttype = EnemyPrisonerController.ShirtType.Red;
						}
					}
					else
					{
						if (PlayerPrefs.GetInt("currentPrisonerLevel") == 0)
						{
							shirttype = EnemyPrisonerController.ShirtType.Orange;
						}
						else if (PlayerPrefs.GetInt("currentPrisonerLevel") == 1 || PlayerPrefs.GetInt("currentPrisonerLevel") == 2)
						{
							shirttype = EnemyPrisonerController.ShirtType.Red;
						}
					}
				}
				else if (GameController.Instance.distance < 400f)
				{
					// The level colour and one step up have even odds.
					int chance = UnityEngine.Random.Range(0, 2);
					if (chance < 1)
					{
						if (PlayerPrefs.GetInt("currentPrisonerLevel") == 0)
						{
							shirttype = EnemyPrisonerController.ShirtType.Gray;
						}
						else if (PlayerPrefs.GetInt("currentPrisonerLevel") == 1)
						{
							shirttype = EnemyPrisonerController.ShirtType.Orange;
						}
						else if (PlayerPrefs.GetInt("currentPrisonerLevel") == 2)
						{
							shirttype = EnemyPrisonerController.ShirtType.Red;
						}
					}
					else
					{
						if (PlayerPrefs.GetInt("currentPrisonerLevel") == 0)
						{
							shirttype = EnemyPrisonerController.ShirtType.Orange;
						}
						else if (PlayerPrefs.GetInt("currentPrisonerLevel") == 1 || PlayerPrefs.GetInt("currentPrisonerLevel") == 2)
						{
							shirttype = EnemyPrisonerController.ShirtType.Red;
						}
					}
				}
				else if(GameController.Instance.distance < 700f)
				{
					// A roll of 0 keeps the level colour, 1 or 2 moves one step up, and 3 forces
					// Red.
					int chance = UnityEngine.Random.Range(0, 4);
				
					if (chance < 1)
					{
						if (PlayerPrefs.GetInt("currentPrisonerLevel") == 0)
						{
							shirttype = EnemyPrisonerController.ShirtType.Gray;
						}
						else if (PlayerPrefs.GetInt("currentPrisonerLevel") == 1)
						{
							shirttype = EnemyPrisonerController.ShirtType.Orange;
						}
						else if (PlayerPrefs.GetInt("currentPrisonerLevel") == 2)
						{
							shirttype = EnemyPrisonerController.ShirtType.Red;
						}
					}
					else if(chance < 3)
					{
						if (PlayerPrefs.GetInt("currentPrisonerLevel") == 0)
						{
							shirttype = EnemyPrisonerController.ShirtType.Orange;
						}
						else if (PlayerPrefs.GetInt("currentPrisonerLevel") == 1 || PlayerPrefs.GetInt("currentPrisonerLevel") == 2)
						{
							shirttype = EnemyPrisonerController.ShirtType.Red;
						}
					}
					else
					{
						shirttype = EnemyPrisonerController.ShirtType.Red;
					}
				}
				else if(GameController.Instance.distance < 900f)
				{
					int chance = UnityEngine.Random.Range(0, 2);
					if(chance < 1)
					{
						// In this band any level other than 0 steps up to Red.
						if (PlayerPrefs.GetInt("currentPrisonerLevel") == 0)
						{
							shirttype = EnemyPrisonerController.ShirtType.Orange;
						}
						else
						{
							shirttype = EnemyPrisonerController.ShirtType.Red;
						}
					}
					else
					{
						shirttype = EnemyPrisonerController.ShirtType.Red;
					}
				}
				else
				{
					shirttype = EnemyPrisonerController.ShirtType.Red;
				}

				string gender = string.Empty;
				string hairColor = UnitSpawner.Instance.hairColors[UnityEngine.Random.Range(0, UnitSpawner.Instance.hairColors.Length)];
				string styleNumber = "0";

				// The shirt type name goes in as the first argument, with an empty gender.
				GameObject enemy = UnitSpawner.Instance.SpawnPrisoner(shirttype.ToString(), gender, hairColor, styleNumber);
				SquareInfo squareInfo = hexChunk.GetRandomSquare();
				enemy.transform.position = new Vector3(squareInfo.worldPosition.x, squareInfo.worldPosition.y, 0);
				EnemyPrisonerController epc = enemy.AddComponent<EnemyPrisonerController>();
				// The controller is disabled and registered like the police, and the
				// CameraViewChecker holds it.
				epc.enabled = false;
				epc.shirtType = shirttype;

				GameController.Instance.enemyPrisoners.Add(epc);

				enemy.AddComponent<CameraViewChecker>().epc = epc;

			}
		}
	}

	// Update is called once per frame
	void Update()
	{

	}
}
