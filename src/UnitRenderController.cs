/*
 * Builds and poses a unit's sprite parts. The Initialize methods load head, arm, leg and hat
 * prefabs from Resources and place them at the unit's anchor transforms; the caller parents them.
 * InitializeHead also fills the heads array from the loaded head's children. ChangeOrientation
 * shows the head and body sprite for one facing, and the knockdown and attack methods rotate the
 * whole unit around Z.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnitRenderController : MonoBehaviour
{
    public Transform headPosition;
    public Transform legPosition;
    public Transform armPosition;
    public Transform hatPosition;

    /// <summary>
    /// Indexed by Orientation: 0 Forward, 1 Right, 2 Back. Left has no own sprite and reuses index
    /// 1 mirrored.
    /// </summary>
    public SpriteRenderer[] heads;
    public SpriteRenderer[] bodies;

    public Transform shovelPos;
    public Transform ballAndChainPos;
    public Transform cashPos;

    public enum Orientation { Forward, Right, Back, Left}

    public Orientation currentOrientation;

    // Start is called before the first frame update
    void Start()
    {
        currentOrientation = Orientation.Forward;
    }

    /// <summary>
    /// Builds a path such as "Prefabs/Heads/" + "F" + color + "Hair" + "0". The loop overwrites
    /// heads with the new head's first heads.Length children, so the prefab needs at least as many
    /// children as the array already has.
    /// </summary>
    public GameObject InitializeHead(string gender, string color, string number)
    {
        GameObject unit = Instantiate(Resources.Load("Prefabs/Heads/" + gender + color + "Hair" + number, typeof(GameObject))) as GameObject;
        unit.transform.position = headPosition.position;

        for(int i = 0; i < heads.Length; i++)
        {
            heads[i] = unit.transform.GetChild(i).GetComponent<SpriteRenderer>();
        }

        return unit;
    }

    /// <summary>
    /// Advances the facing once per second and wraps from Left back to Forward.
    /// </summary>
    IEnumerator TestCycle()
    {
        while(true)
        {
            yield return new WaitForSeconds(1);
            if (currentOrientation != Orientation.Left)
            {
                currentOrientation++;
            }
            else
            {
                currentOrientation = Orientation.Forward;
            }

            ChangeOrientation(currentOrientation);
        }

    }

    public GameObject InitializeLegs()
    {
        GameObject unit = Instantiate(Resources.Load("Prefabs/Legs/Legs", typeof(GameObject))) as GameObject;
        unit.transform.position = legPosition.position;

        return unit;
    }

    public GameObject InitializeArms()
    {
        GameObject unit = Instantiate(Resources.Load("Prefabs/Arms/Arms", typeof(GameObject))) as GameObject;
        unit.transform.position = armPosition.position;

        return unit;
    }


    public GameObject InitializeHat()
    {
        GameObject unit = Instantiate(Resources.Load("Prefabs/Hats/PoliceHat", typeof(GameObject))) as GameObject;
        unit.transform.position = hatPosition.position;

        return unit;
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Enables only the sprite pair whose index equals the enum value and hides the rest. The loop
    /// runs over heads.Length, so bodies must be at least as long as heads.
    /// </summary>
    public void ChangeOrientation(Orientation o)
    {
        if (o != Orientation.Left)
        {
            for (int i = 0; i < heads.Length; i++)
            {
                if (i == (int)o)
                {
                    heads[i].enabled = true;
                    bodies[i].enabled = true;
                    heads[i].flipX = false;
                    bodies[i].flipX = false;

                }
                else
                {
                    heads[i].enabled = false;
                    bodies[i].enabled = false;

                }
            }
        }
        else
        {
            for(int i = 0; i < heads.Length; i++)
            {
                // Left shows the Right sprites with flipX set, mirroring them horizontally.
                if(i == 1)
                {
                    heads[i].enabled = true;
                    bodies[i].enabled = true;
                    heads[i].flipX = true;
                    bodies[i].flipX = true;
                }
                else
                {
                    heads[i].enabled = false;
                    bodies[i].enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Lays the unit on its side by rotating 90 degrees on Z, but only when the owner's knockedDown
    /// flag is still false; EnemyPrisonerController is checked before UnitController. Passing false
    /// always returns it upright.
    /// </summary>
    public void ToggleKnockDown(bool kd)
    {
        if (kd)
        {
            EnemyPrisonerController epc = GetComponent<EnemyPrisonerController>();

            UnitController uc = GetComponent<UnitController>();

            if (epc != null)
            {
                if (!epc.knockedDown)
                {
                    transform.rotation = Quaternion.Euler(0, 0, 90);
                }
            }
            else if(uc != null)
            {
                if(!uc.knockedDown)
                {
                    transform.rotation = Quaternion.Euler(0, 0, 90);
                }
            }
        }
        else
        {
            transform.rotation = Quaternion.Euler(0, 0, 0);
        }
    }

    public void ShowBasicAttackAnimation()
    {
        StartCoroutine(BasicAttackCoroutine());
    }
    /// <summary>
    /// Tilts the unit -20 degrees for 0.1 seconds as an attack swing, then returns it to zero
    /// rotation.
    /// </summary>
    IEnumerator BasicAttackCoroutine()
    {
        transform.rotation = Quaternion.Euler(0, 0, 0);
        transform.rotation = Quaternion.Euler(0, 0, -20);
        yield return new WaitForSeconds(0.1f);
        transform.rotation = Quaternion.Euler(0, 0, 0);
    }
}
