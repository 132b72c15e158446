/*
 * Replays a remote player's unit from network messages. Each frame it scrolls the unit forward at
 * the shared game speed and adds motion for the last direction action received, until another
 * action replaces it. Periodic position updates from the owning player snap the transform to the
 * reported coordinates.
 */
using UnityEngine;

public class UnitControllerOpponent : MonoBehaviour
{
    public ParticipantData pd;

    /// <summary>
    /// Persists until the next ReceiveInput. N-variants and Default match no branch in Update, so
    /// they leave only the forward scroll.
    /// </summary>
    public InputAction.Action latestMoveAction;

    private void Awake()
    {
        
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(new Vector3(GameController.Instance.speed, 0, 0) * Time.deltaTime);

        if (latestMoveAction == InputAction.Action.Up)
        {
            transform.Translate(new Vector3(0, GameController.Instance.speed, 0) * Time.deltaTime);
        }
        else if (latestMoveAction == InputAction.Action.Down)
        {
            transform.Translate(new Vector3(0, -GameController.Instance.speed, 0) * Time.deltaTime);
        }
        else if (latestMoveAction == InputAction.Action.Right)
        {
            // Sideways motion uses a fixed 3 units per second on top of the forward scroll, not
            // the game speed.
            transform.Translate(new Vector3(3, 0, 0) * Time.deltaTime);
        }
        else if (latestMoveAction == InputAction.Action.Left)
        {
            transform.Translate(new Vector3(-3, 0, 0) * Time.deltaTime);
        }
    }

    public void ReceiveInput(InputAction ia)
    {
        latestMoveAction = ia.action;
    }

    public void CorrectPosition(PlayerUpdateAction pua)
    {
        // Snaps directly to the broadcast position, discarding any drift the local replay built up
        // since the last update.
        transform.position = new Vector3(pua.x, pua.y, pua.z);
    }
}
