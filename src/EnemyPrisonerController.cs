using System.Collections;
using UnityEngine;

/// <summary>
/// Computer-run prisoner: runs right slower than the scroll, so it falls back toward the police,
/// attacks the player when in reach, and stays down for a while when knocked down.
/// </summary>
public class EnemyPrisonerController : MonoBehaviour
{
    public enum ShirtType { Gray, Orange, Red }

    // One member per item prefab, Prefabs/Items/<name>.
    public enum ItemType { Shovel, BallAndChain, Cash }

    public ShirtType shirtType;
    public bool knockedDown;

    /// <summary>
    /// Holds while the prisoner is down from the player's hit, so a police catch then pays the
    /// bounty.
    /// </summary>
    public bool hitByPlayerCausedCapture;

    // A share of the game speed, and the reach and cooldown of its attack.
    public float runSpeedFactor = 0.5f;
    public float attackReach = 1f;
    public float attackCooldown = 2f;
    public float knockDownTime = 3f;

    bool inAttackCooldown;

    void Update()
    {
        if (knockedDown)
        {
            return;
        }

        transform.Translate(new Vector3(GameController.Instance.speed * runSpeedFactor, 0, 0) * Time.deltaTime);

        if (!inAttackCooldown && UnitController.Instance != null && !UnitController.Instance.knockedDown
            && Vector3.Distance(transform.position, UnitController.Instance.transform.position) < attackReach)
        {
            inAttackCooldown = true;
            StartCoroutine(AttackCooldown());
            GetComponent<UnitRenderController>().ShowBasicAttackAnimation();
            GetComponentInChildren<AttackReach>().KnockDown();
        }
    }

    IEnumerator AttackCooldown()
    {
        yield return new WaitForSeconds(attackCooldown);
        inAttackCooldown = false;
    }

    /// <summary>
    /// Down for knockDownTime, 20% longer per strength level when the player knocked it down.
    /// </summary>
    public void ReceiveKnockdown(GameObject knocker)
    {
        float time = knockDownTime;
        bool byPlayer = knocker.GetComponent<UnitController>() != null;
        if (byPlayer)
        {
            time *= 1f + 0.2f * PlayerPrefs.GetInt("strength");
        }

        GetComponent<UnitRenderController>().ToggleKnockDown(true);
        knockedDown = true;
        hitByPlayerCausedCapture = byPlayer;
        StartCoroutine(KnockdownTimer(time));
    }

    IEnumerator KnockdownTimer(float time)
    {
        yield return new WaitForSeconds(time);
        GetComponent<UnitRenderController>().ToggleKnockDown(false);
        knockedDown = false;
        hitByPlayerCausedCapture = false;
    }
}
