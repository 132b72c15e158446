using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game scene's controller: run speed and bounds, coin and takedown counts, the tracked units,
/// and the start and end of a run.
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController Instance;

    // World units a second; the police run a little faster, so the left column slowly gains.
    public float speed = 2f;
    public float policeSpeed = 2.2f;

    // How far left and right of the camera units may go (half the screen's width), and the y of the
    // lowest and highest row.
    public float minX = 8.8f;
    public float maxX = 8.8f;
    public float minY = 0f;
    public float maxY = 4f;

    public float distance;
    public bool gameInProgress;

    public List<EnemyPrisonerController> enemyPrisoners = new List<EnemyPrisonerController>();
    public List<PoliceController> policeOnRight = new List<PoliceController>();
    public List<PoliceController> policeColumnOnLeft = new List<PoliceController>();

    public Image veil;
    public GameObject characterEditDialog;
    public GameObject endGameDialog;
    public Text coinsText;
    public Text takedownsText;

    // A skill costs its cost times its next level.
    public int strengthCost = 100;
    public int staminaCost = 100;
    public int speedCost = 100;
    public int luckCost = 100;
    public int medPrisonerCost = 500;
    public int maxPrisonerCost = 1000;

    int coins;
    int takedowns;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        UpdateCoins(PlayerPrefs.GetInt("coins"));
    }

    void Update()
    {
        if (gameInProgress)
        {
            distance += speed * Time.deltaTime;
        }
    }

    public void UpdateCoins(int n)
    {
        coins += n;
        coinsText.text = coins.ToString();
    }

    public void UpdateTakedowns()
    {
        takedowns++;
        takedownsText.text = takedowns.ToString();
    }

    public void StartGame()
    {
        gameInProgress = true;
        UnitSpawner.Instance.SpawnInitialPolice();
        UnitController.Instance.BeginSendingPlayerUpdates();
    }

    /// <summary>
    /// Stores the balance and shows the end-game dialog.
    /// </summary>
    public void GameOver()
    {
        gameInProgress = false;
        PlayerPrefs.SetInt("coins", coins);
        ShowEndGameDialogs();
        EndGameDialog.Instance.SetupDialog();
    }

    public void ShowEndGameDialogs()
    {
        endGameDialog.SetActive(true);
    }

    public void HideEndGameDialogs()
    {
        endGameDialog.SetActive(false);
    }

    public void ShowBountyCaptured()
    {
        StartCoroutine(ShowBounty());
    }

    IEnumerator ShowBounty()
    {
        GameObject bounty = UnitSpawner.Instance.SpawnBounty();
        bounty.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0);
        yield return new WaitForSeconds(1f);
        Destroy(bounty);
    }
}
