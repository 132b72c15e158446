/*
 * Keeps a single persistent object that accumulates play time across scenes, and extra copies
 * destroy themselves in Awake. The three counters advance by the same frame time, but only while a
 * GameController exists and reports a game in progress.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PersistentTimeKeeper : MonoBehaviour
{
	public float totalTimeInGame;

	public float timeInGameAd;
	public float timeInGameStash;

	public bool firstAdWatched;
	public bool firstStashTaken;

	public static PersistentTimeKeeper Instance;

	void Awake()
	{
		if (PersistentTimeKeeper.Instance == null)
		{
			PersistentTimeKeeper.Instance = this;
		}
		else
		{
			Debug.Log("Already here");
			UnityEngine.Object.Destroy(gameObject);
		}
	}
	// Use this for initialization
	void Start()
	{
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}

	// Update is called once per frame
	void Update()
	{
		if(GameController.Instance != null)
		{
			if(GameController.Instance.gameInProgress)
			{
				totalTimeInGame += Time.deltaTime;
				timeInGameAd += Time.deltaTime;
				timeInGameStash += Time.deltaTime;
			}
		}
	}
}
