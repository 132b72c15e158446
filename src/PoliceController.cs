/*
 * Moves a police unit horizontally relative to the main camera, and ends the game or removes the
 * units it touches. Each frame, Update recomputes the minX and maxX bounds from the camera
 * position and GameController offsets, then moves the unit according to its orientation. Units
 * spawned on the right start in Left orientation, and a once-per-second coroutine destroys them
 * when they reach minX. When a unit catches a prisoner or player unit, it destroys that unit and
 * then either stops the left column through ResetPoliceToLeft or stops itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoliceController : MonoBehaviour
{
    public Orientation orientation;

    public bool spawnedOnRight;

    public float minX, maxX;

    /// <summary>
    /// True for units spawned on the right. It blocks the drift in the Stop state, and it makes a
    /// catch stop this unit instead of resetting the left column.
    /// </summary>
    public bool destructionCalledFor;

    public enum Orientation
    {
        Stop,
        Right,
        Left
    }

    private AudioSource audioSource;
    private PoliceSounds policeSounds;

    private void Start()
    {

        // Right-spawned units never reset the left column; DestroyOnEdge removes them instead.
        if (spawnedOnRight)
        {
            orientation = Orientation.Left;
            destructionCalledFor = true;
            StartCoroutine(DestroyOnEdge());
        }

      

        audioSource = GetComponent<AudioSource>();
        policeSounds = GetComponent<PoliceSounds>();
    }
    /// <summary>
    /// Handles the events that should happen when the police run into something
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerEnter2D(Collider2D other)
    {

        // Touching any UnitController ends the game. The code below still runs and also destroys
        // that unit.
        if (other.transform.GetComponent<UnitController>() != null)
        {

            GameController.Instance.GameOver();
        }

         // Collisions between police units are ignored.
         if (other.transform.GetComponent<PoliceController>() == null)
        {

            EnemyPrisonerController epc = other.transform.gameObject.GetComponent<EnemyPrisonerController>();
            if (epc != null)
            {

                if (GameController.Instance.enemyPrisoners.Contains(epc))
                {

                    GameController.Instance.enemyPrisoners.Remove(epc);
                }
                // Only prisoners flagged as hit by the player pay the 5-coin bounty, but removal
                // from enemyPrisoners happens either way.
                if (epc.hitByPlayerCausedCapture)
                {
                    GameController.Instance.UpdateCoins(5);

                    GameController.Instance.ShowBountyCaptured();
                }
            }

            if (other.transform.GetComponent<UnitController>() != null || other.transform.GetComponent<EnemyPrisonerController>() != null)
            {

                if (!audioSource.isPlaying)
                {
                    // Plays clip index 2 from PoliceSounds. It is skipped while another sound is
                    // already playing.
                    audioSource.clip = policeSounds.clipArray[2];
                    audioSource.Play();
                }
                Destroy(other.transform.gameObject);


                if (!destructionCalledFor)
                {
                    ResetPoliceToLeft();
                }
                else
                {

                    orientation = Orientation.Stop;
                }

            }
        }
    }
    /// <summary>
    /// Handles police Movement
    /// </summary>
    private void Update()
    {

        minX = Camera.main.transform.position.x - GameController.Instance.minX;
        maxX = Camera.main.transform.position.x + GameController.Instance.maxX;

        {

            if (orientation == Orientation.Right)
            {
                transform.Translate(new Vector3(GameController.Instance.policeSpeed, 0f, 0f) * Time.deltaTime);
            }
            else if (orientation == Orientation.Left)
            {

                transform.Translate(new Vector3(GameController.Instance.policeSpeed * .5f, 0f, 0f) * Time.deltaTime);

            }
            else if (orientation == Orientation.Stop)
            {
                // A stopped left-column unit drifts back at half policeSpeed until it reaches
                // minX, then switches to Right and resumes.
                if (transform.position.x > minX)
                {
                    if (!destructionCalledFor)
                    {

                        transform.Translate(new Vector3(-GameController.Instance.policeSpeed * .5f, 0f, 0f) * Time.deltaTime);
                    }

                }
                else
                {
                    orientation = Orientation.Right;
                }
            }
        }

    }
    /// <summary>
    /// Reset the police to the left edge of the screen
    /// </summary>
    public void ResetPoliceToLeft()
    {


        // Every left-column unit is stopped, so each one drifts back to minX and restarts moving
        // Right from there.
        foreach (PoliceController pc in GameController.Instance.policeColumnOnLeft)
        {

            pc.orientation = Orientation.Stop;
        }
        if (orientation == Orientation.Left)
        {

            orientation = Orientation.Stop;
        }
    }

    public IEnumerator DestroyOnEdge()
    {
        while (true)
        {
            // The first check runs inside StartCoroutine, before Update has refreshed minX, so it
            // uses whatever value minX held at that moment.
            if (transform.position.x > minX)
            {

            }
            else
            {
                if (GameController.Instance.policeOnRight.Contains(this))
                {

                    GameController.Instance.policeOnRight.Remove(this);

                }
                Debug.Log("Destroy called");
                Destroy(gameObject);
            }




            yield return new WaitForSeconds(1);

        }
    }
    
}
