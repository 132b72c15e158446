/*
 * A collectible that adds one coin when the player unit touches it. It hides its sprite, plays its
 * sound and destroys itself when the sound ends. It is also destroyed once it falls behind a
 * threshold that trails the camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Coin : MonoBehaviour {
    [HideInInspector]
    public float minX;
    
    public bool claimed;

	// Use this for initialization
	void Start () {
        StartCoroutine (CheckForEdge ());
    }

    void OnTriggerEnter2D(Collider2D other) {
        //if player touches, then apply coin effect
        if(other.GetComponent<UnitController>() != null && !claimed) {

            GameController.Instance.UpdateCoins (1);
            GetComponent<SpriteRenderer> ().enabled = false;
            // The claimed flag stops a second trigger from counting the coin again while its sound
            // is still playing.
            claimed = true;
            StartCoroutine (PlaySoundThenDestroy ());
        }
    }

    IEnumerator PlaySoundThenDestroy() {
        
        GetComponent<AudioSource> ().Play ();
        //wait until sound is finished
        while(GetComponent<AudioSource>().isPlaying) {
            yield return null;
        }

        Destroy (this.gameObject);
    }

    IEnumerator CheckForEdge() {
        while (true) {
            // Checked once a second. For example, with camera x 20 and GameController.minX 12, the
            // threshold is 8, so a coin at x 7 is destroyed.
            if(this.transform.position.x > minX) {
                
            } else {
                Debug.Log ("Destroy called");
                //destroy!
                Destroy (this.gameObject);
            }
            
            yield return new WaitForSeconds(1);
        }
    }
	
	// Update is called once per frame
	void Update () {
        // Recomputed every frame so the threshold moves with the camera.
        minX = Camera.main.transform.position.x - GameController.Instance.minX;
    }
}
