/*
 * Keeps a list of objects inside this trigger area, skipping the parent that owns it. KnockDown
 * acts on that list: it knocks down each listed enemy prisoner or unit that is still standing,
 * then plays a sound on the parent that depends on whether an enemy prisoner was hit, and finally
 * removes entries whose objects were destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttackReach : MonoBehaviour {

    /// <summary>
    /// Filled and emptied by the trigger callbacks; Start must create it before any trigger fires.
    /// </summary>
    List<GameObject> inAttackRangeList;
    /// <summary>
    /// Set only by enemy prisoner hits, not by unit hits, so it alone picks the sound clip.
    /// </summary>
    bool atLeastOneThingHit;

    // Use this for initialization
    void Start () {
        inAttackRangeList = new List<GameObject> ();
    }
    
    // Update is called once per frame
    void Update () {
        
    }

    private void OnTriggerEnter2D (Collider2D other) {
        // Skips the parent so the attacker never lands in its own range list.
        if (other.transform.gameObject != this.transform.parent.gameObject) {
            inAttackRangeList.Add (other.transform.gameObject);
        }
    }

    private void OnTriggerExit2D (Collider2D other) {
        // The Contains check means exits from objects never added, such as the parent, are
        // ignored.
        if (inAttackRangeList.Contains (other.transform.gameObject)) {
            inAttackRangeList.Remove (other.transform.gameObject);
        }
    }

    public void KnockDown() {

        atLeastOneThingHit = false;
        // Destroyed entries are gathered here and removed after the loop, because removing from
        // the list inside its own foreach would throw.
        List<GameObject> destroyedObjs = new List<GameObject> ();

        foreach (GameObject obj in inAttackRangeList) {
            // A destroyed Unity object compares equal to null, so this sorts out stale entries.
            if (obj != null) {
                EnemyPrisonerController epc = obj.GetComponent<EnemyPrisonerController>();
                UnitController uc = obj.GetComponent<UnitController>();

                // The knockedDown check stops an already downed prisoner from being hit or counted
                // again.
                if (epc != null && !epc.knockedDown) {
                    //knock them down
                    atLeastOneThingHit = true;

                    //only do this for unit controller
                    if(this.transform.parent.gameObject.GetComponent<UnitController>() != null) {
                        // A takedown is counted only when the attacker's parent carries a
                        // UnitController.
                        GameController.Instance.UpdateTakedowns();
                    }

                    epc.ReceiveKnockdown (this.transform.parent.gameObject);
                }

                // An object with both components is handled by both branches.
                if(uc != null && !uc.knockedDown) {
                    uc.ReceiveKnockdown (this.transform.parent.gameObject);
                }
            } else {
                destroyedObjs.Add (obj);
            }
        }

        int clipToPlayIndex = -1;

        //determine if it hit anyone
        if (atLeastOneThingHit) {
            // Index 2 is used when at least one enemy prisoner was knocked down, and index 1
            // otherwise.
            clipToPlayIndex = 2; //knock down note clip
        } else {
            clipToPlayIndex = 1;
        }

        //get the audio source of the parent and assign the clip ot play
        AudioSource myNoiseSource = this.transform.parent.GetComponent<AudioSource>();
        myNoiseSource.clip = this.transform.parent.GetComponent<PrisonerSounds>().clips[clipToPlayIndex];
        // A clip that is already playing is not restarted, even though its clip field was just
        // replaced.
        if (!myNoiseSource.isPlaying) {
            myNoiseSource.Play();
        }
            
        foreach (GameObject obj in destroyedObjs) {
            inAttackRangeList.Remove (obj);
        }
    }
}
