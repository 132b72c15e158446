/*
 * Creates game objects from Resources prefabs. Prisoners and police are assembled from a body
 * prefab with a head, arms, legs and, for police, a hat, then placed on squares of WorldManager's
 * grid. SpawnInitialStudents makes five prisoners, of which the first gets the local
 * UnitController and the rest become enemies registered with GameController. SpawnInitialPolice
 * fills one grid column with police facing right. The simpler methods just instantiate a pickup or
 * notice prefab and return it.
 */
using UnityEngine;

public class UnitSpawner : MonoBehaviour
{
    /// <summary>
    /// Grid indices (not world coordinates) of the square where prisoners appear; the X and Y parts
    /// are truncated to int.
    /// </summary>
    public Vector2 spawningPoint;
    public Vector2 policeSpawningPoint;

    /// <summary>
    /// SpawnPolice and SpawnInitialStudents pick hair colors from hairColors at random; shirt
    /// colors come from the enum name instead.
    /// </summary>
    public string[] shirtColors;
    public string[] hairColors;

    public static UnitSpawner Instance;

    private void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    public GameObject SpawnPoliceNotice()
    {
        GameObject notice = Instantiate(Resources.Load("Prefabs/Notice", typeof(GameObject))) as GameObject;
        return notice;
    }

    public GameObject SpawnCoin()
    {
        GameObject coin = Instantiate(Resources.Load("Prefabs/USD", typeof(GameObject))) as GameObject;
        return coin;
    }

    public GameObject SpawnBounty()
    {
        GameObject bounty = Instantiate(Resources.Load("Prefabs/Bounty", typeof(GameObject))) as GameObject;
        return bounty;
    }

    /// <summary>
    /// The stored "currentPrisonerLevel" picks the prefab: 1 gives Orange, 2 gives Red, anything
    /// else Gray. Every prisoner loads from spawningPoint, so all five start on the same square.
    /// </summary>
    public void SpawnInitialStudents()
    {
        for(int i = 0; i < 5; i++)
        {
            EnemyPrisonerController.ShirtType shirtType = EnemyPrisonerController.ShirtType.Gray;
            if (i == 0)
            {

                if (PlayerPrefs.GetInt("currentPrisonerLevel") == 1)
                {
                    shirtType = EnemyPrisonerController.ShirtType.Orange;

                }
                else if(PlayerPrefs.GetInt("currentPrisonerLevel") == 2)
                {
                    shirtType = EnemyPrisonerController.ShirtType.Red;
                }

            }

            else
            {
                if (PlayerPrefs.GetInt("currentPrisonerLevel") == 1)
                {
                    shirtType = EnemyPrisonerController.ShirtType.Orange;
                }
                else if (PlayerPrefs.GetInt("currentPrisonerLevel") == 2)
                {
                    shirtType = EnemyPrisonerController.ShirtType.Red;
                }
            }

            string gender = string.Empty;
            string hairColor = hairColors[Random.Range(0, hairColors.Length)];
            string styleNumber = "0";

            GameObject p = SpawnPrisoner(shirtType.ToString(), gender, hairColor, styleNumber);

            if(i == 0)
            {
                // Index 0 becomes the local player; its Awake sets UnitController.Instance.
                p.AddComponent<UnitController>();
                
            }
            else
            {
                EnemyPrisonerController epc = p.AddComponent<EnemyPrisonerController>();
                // Enemies are tagged Gray whatever prefab was loaded, and ReceiveKnockdown reads
                // this tag for knockdown length.
                epc.shirtType = EnemyPrisonerController.ShirtType.Gray;
                GameController.Instance.enemyPrisoners.Add(epc);
            }
        }
    }

    /// <summary>
    /// Spawns mapSize.y police, passing each its row offset so they stack one per row up the
    /// column.
    /// </summary>
    public void SpawnInitialPolice()
    {
        //Spawn a police for every tile in the column
        for(int i = 0; i < WorldManager.Instance.mapSize.y; i++)
        {
            GameObject p = SpawnPolice(i);

            p.AddComponent<PoliceController>().orientation = PoliceController.Orientation.Right;
            GameController.Instance.policeColumnOnLeft.Add(p.GetComponent<PoliceController>());
        }
    }

    public GameObject SpawnPolice(int i)
    {
        GameObject unit = Instantiate(Resources.Load("Prefabs/Units/Police/PoliceRight", typeof(GameObject))) as GameObject;

        // Half the time the head path gains the "F" prefix.
        string gender = Random.Range(0, 2) == 0 ? string.Empty : "F";
        string hairColor = hairColors[Random.Range(0, hairColors.Length)];
        string styleNumber = "0";

        GameObject head = unit.GetComponent<UnitRenderController>().InitializeHead(gender, hairColor, styleNumber);
        GameObject arms = unit.GetComponent<UnitRenderController>().InitializeArms();
        GameObject legs = unit.GetComponent<UnitRenderController>().InitializeLegs();
        GameObject hat = unit.GetComponent<UnitRenderController>().InitializeHat();

        legs.transform.SetParent(unit.transform);
        arms.transform.SetParent(unit.transform);
        head.transform.SetParent(unit.transform);
        hat.transform.SetParent(unit.transform);

        // The hat is scaled up after parenting, so the factor of 4 applies in the unit's local
        // space.
        hat.transform.localScale = new Vector3(4, 4, 4);

        head.transform.Translate(new Vector3(0, 0.15f, 0));

        // X comes from the police spawn square, while Y comes from the square i rows above it;
        // with spawn point (0, 2) and i = 3, Y is that of square [0, 5].
        unit.transform.position = new Vector3(WorldManager.Instance.masterSquareArray[(int)policeSpawningPoint.x, (int)policeSpawningPoint.y].worldPosition.x, WorldManager.Instance.masterSquareArray[(int)policeSpawningPoint.x, (int)policeSpawningPoint.y + i].worldPosition.y, 0);
        unit.SetActive(true);

        return unit;
    }

    /// <summary>
    /// Loads the body by the shirt color name, e.g. "Gray", builds the head from the given strings,
    /// and sets the unit on the prisoner spawn square.
    /// </summary>
    public GameObject SpawnPrisoner(string shirtColor, string gender, string hairColor, string styleNumber)
    {
        GameObject unit = Instantiate(Resources.Load("Prefabs/Units/Prisoners/" + shirtColor, typeof(GameObject))) as GameObject;

        GameObject head = unit.GetComponent<UnitRenderController>().InitializeHead(gender, hairColor, styleNumber);
        GameObject arms = unit.GetComponent<UnitRenderController>().InitializeArms();
        GameObject legs = unit.GetComponent<UnitRenderController>().InitializeLegs();


        legs.transform.SetParent(unit.transform);
        arms.transform.SetParent(unit.transform);
        head.transform.SetParent(unit.transform);

        head.transform.Translate(new Vector3(0, 0.15f, 0));

        unit.transform.position = new Vector3(WorldManager.Instance.masterSquareArray[(int)spawningPoint.x, (int)spawningPoint.y].worldPosition.x, WorldManager.Instance.masterSquareArray[(int)spawningPoint.x, (int)spawningPoint.y].worldPosition.y, 0);
        unit.SetActive(true);

        return unit;
    }

    /// <summary>
    /// Does the same as SpawnPrisoner but takes all appearance values from a CharacterData.
    /// </summary>
    public GameObject SpawnUnit(CharacterData cd)
    {
        GameObject unit = Instantiate(Resources.Load("Prefabs/Units/Prisoners/" + cd.shirtColor, typeof(GameObject))) as GameObject;

        GameObject head = unit.GetComponent<UnitRenderController>().InitializeHead(cd.gender, cd.hairColor, cd.styleNumber);
        GameObject arms = unit.GetComponent<UnitRenderController>().InitializeArms();
        GameObject legs = unit.GetComponent<UnitRenderController>().InitializeLegs();


        legs.transform.SetParent(unit.transform);
        arms.transform.SetParent(unit.transform);
        head.transform.SetParent(unit.transform);

        head.transform.Translate(new Vector3(0, 0.15f, 0));

        unit.transform.position = new Vector3(WorldManager.Instance.masterSquareArray[(int)spawningPoint.x, (int)spawningPoint.y].worldPosition.x, WorldManager.Instance.masterSquareArray[(int)spawningPoint.x, (int)spawningPoint.y].worldPosition.y, 0);
        unit.SetActive(true);

        return unit;
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Loads the item prefab whose file name equals the enum value's name.
    /// </summary>
    public GameObject SpawnItem(EnemyPrisonerController.ItemType type)
    {
        Debug.Log("Called");
        GameObject item = Instantiate(Resources.Load("Prefabs/Items/" + type.ToString(), typeof(GameObject))) as GameObject;

        return item;
    }
}
