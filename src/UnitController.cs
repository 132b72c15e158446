/*
 * Drives the locally controlled prisoner. Each frame it carries the unit forward at the shared
 * game speed and recomputes horizontal limits from the camera. Button input moves it within those
 * limits and is sent to other players as actions, and a coroutine broadcasts its position while
 * the game is in progress. Attacks and knockdowns are gated by boolean flags that timed coroutines
 * clear, and the knockdown flag stops both automatic and player-driven movement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnitController : MonoBehaviour
{
    /// <summary>
    /// Grid square this unit occupies; nothing shown here assigns it.
    /// </summary>
    public SquareInfo currentSquare;

    /// <summary>
    /// Set in Awake, so the most recently awakened UnitController is the one other code reaches
    /// through this field.
    /// </summary>
    public static UnitController Instance;

    /// <summary>
    /// Resolved in Start from this object or its children; Attack calls KnockDown on it.
    /// </summary>
    public AttackReach attackReach;

    /// <summary>
    /// Left and right limits in world X, rebuilt every frame in Update as offsets from the main
    /// camera's X; ReceivePlayerInput compares against them.
    /// </summary>
    public float minX;
    public float maxX;

    private void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        attackReach = GetComponentInChildren<AttackReach>();

        // The marker is placed 1.5 units above the unit and parented to it, so it keeps that
        // offset as the unit moves.
        GameObject playerMarker = Instantiate(Resources.Load("Prefabs/PlayerMarker", typeof(GameObject))) as GameObject;
        playerMarker.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 1.5f, gameObject.transform.position.z);
        playerMarker.transform.SetParent(transform);
    }

    // Update is called once per frame
    void Update()
    {
       // With the camera at x = 10, GameController.minX = 4 and maxX = 6, the allowed band is 6 to
       // 16.
       minX = Camera.main.transform.position.x - GameController.Instance.minX;
       maxX = Camera.main.transform.position.x + GameController.Instance.maxX;

        //If this unit is to go forward
        if (!knockedDown)
        {
            // Automatic forward scroll at GameController.speed units per second, paused while
            // knocked down.
            transform.Translate(new Vector3(GameController.Instance.speed, 0, 0) * Time.deltaTime);
        }
    }
    public void BeginSendingPlayerUpdates()
    {
        StartCoroutine(SendPlayerPosition());
    }

    /// <summary>
    /// Sends this unit's position to every client about every 0.6 seconds over the unreliable
    /// channel. The flag is checked only before each send, so the loop ends at the first check
    /// after gameInProgress turns false.
    /// </summary>
    IEnumerator SendPlayerPosition()
    {
        while(GameController.Instance.gameInProgress)
        {
            PlayerUpdateAction pua = new PlayerUpdateAction(MultiplayerManagerHolder.Instance.pd, transform.position.x, transform.position.y, transform.position.z);
            MultiplayerManagerHolder.Instance.SendAllClientsUnreliable(pua);
            yield return new WaitForSeconds(0.6f);
        }
    }


    /// <summary>
    /// Moves the unit one frame's step for a held button. Step speed is GameController.speed plus
    /// 0.5 per point of the stored "speed" preference, e.g. speed 2 and preference 3 give 3.5 units
    /// per second. Each limit is tested against the position before the step, so a single step can
    /// pass the limit slightly. Knocked-down units ignore input.
    /// </summary>
    public void ReceivePlayerInput(ButtonHandler.ButtonType buttonType)
    {
            if (knockedDown)
            {
                return;
            }

            if (buttonType == ButtonHandler.ButtonType.Up)
            {
                if (transform.position.y < GameController.Instance.maxY)
                {
                transform.Translate(new Vector3(0, GameController.Instance.speed + 0.5f * PlayerPrefs.GetInt("speed"), 0) * Time.deltaTime);
                }

        
            }
            else if (buttonType == ButtonHandler.ButtonType.Down)
            {
                if (transform.position.y > GameController.Instance.minY)
                {
                transform.Translate(new Vector3(0, -GameController.Instance.speed - 0.5f * PlayerPrefs.GetInt("speed"), 0) * Time.deltaTime);
                }


            }
            else if (buttonType == ButtonHandler.ButtonType.Right)
            {
                if (transform.position.x < maxX)
                {
                    transform.Translate(new Vector3(GameController.Instance.speed + 0.5f * PlayerPrefs.GetInt("speed"), 0, 0) * Time.deltaTime);
                }


            }
            else if (buttonType == ButtonHandler.ButtonType.Left)
            {
                if (transform.position.x > minX)
                {
                    transform.Translate(new Vector3(-GameController.Instance.speed - 0.5f * PlayerPrefs.GetInt("speed"), 0, 0) * Time.deltaTime);
                }


            }
    }

    /// <summary>
    /// Maps a button to a network action; prefix "N" chooses the N-variant of the direction. A
    /// button type not matched here sends Action.Default.
    /// </summary>
    public void SendInputToOtherPlayers(string prefix, ButtonHandler.ButtonType buttonType)
    {
        InputAction.Action action = InputAction.Action.Default;
        if (buttonType == ButtonHandler.ButtonType.Up)
        {
            if (prefix == "N")
            {
                action = InputAction.Action.NUp;
            }
            else
            {
                action = InputAction.Action.Up;
            }
        }
        else if (buttonType == ButtonHandler.ButtonType.Down)
        {
            if (prefix == "N")
            {
                action = InputAction.Action.NDown;
            }
            else
            {
                action = InputAction.Action.Down;
            }
        }
        else if (buttonType == ButtonHandler.ButtonType.Right)
        {
            if (prefix == "N")
            {
                action = InputAction.Action.NRight;
            }
            else
            {
                action = InputAction.Action.Right;
            }
        }
        else if (buttonType == ButtonHandler.ButtonType.Left)
        {
            if (prefix == "N")
            {
                action = InputAction.Action.NLeft;
            }
            else
            {
                action = InputAction.Action.Left;
            }
        }

        InputAction ia = new InputAction(MultiplayerManagerHolder.Instance.pd, action);
        MultiplayerManagerHolder.Instance.SendAllClients(ia);
    }

    public bool inAttackCooldown;
    /// <summary>
    /// Only runs when no cooldown is active. It sets the flag before starting the one-second timer,
    /// plays the tilt animation, and knocks down whatever AttackReach holds.
    /// </summary>
    public void Attack()
    {
        if (!inAttackCooldown && Instance != null)
        {
            inAttackCooldown = true;
            StartCoroutine(AttackCooldown());
            GetComponent<UnitRenderController>().ShowBasicAttackAnimation();
            attackReach.KnockDown();
        }
    }

    IEnumerator AttackCooldown()
    {
        yield return new WaitForSeconds(1f);
        inAttackCooldown = false;
    }

    public bool knockedDown;

    /// <summary>
    /// Knockdown lasts 0.5 s, plus 0.15 s if the attacker wears an orange shirt or 0.3 s for red,
    /// minus 0.05 s per stamina point. A red attacker against stamina 4 gives 0.5 + 0.3 - 0.2 = 0.6
    /// s. A knocker without EnemyPrisonerController gets the base time.
    /// </summary>
    public void ReceiveKnockdown(GameObject knockerDowner)
    {
        EnemyPrisonerController epc_KnockerDowner = knockerDowner.GetComponent<EnemyPrisonerController>();

        
            float knockDownTime = 0.5f;
        if (epc_KnockerDowner != null)
        {
            if (epc_KnockerDowner.shirtType == EnemyPrisonerController.ShirtType.Orange)
            {
                knockDownTime += 0.15f;
            }
            else if (epc_KnockerDowner.shirtType == EnemyPrisonerController.ShirtType.Red)
            {
                knockDownTime += 0.3f;
            }
        }

        //Account for Stamina level
        knockDownTime -= (PlayerPrefs.GetInt("stamina") * 0.05f);


        // ToggleKnockDown rotates the unit only while knockedDown is still false, so it must run
        // before the flag is set. A repeat hit therefore starts a further timer without rotating
        // again.
        GetComponent<UnitRenderController>().ToggleKnockDown(true);
            knockedDown = true;
            StartCoroutine(KnockdownTimer(knockDownTime));
    }

    /// <summary>
    /// Stands the unit upright and clears the flag after the delay, which lets Update and
    /// ReceivePlayerInput move it again.
    /// </summary>
    IEnumerator KnockdownTimer(float time)
    {
        yield return new WaitForSeconds(time);
        GetComponent<UnitRenderController>().ToggleKnockDown(false);
        knockedDown = false;
    }
}
