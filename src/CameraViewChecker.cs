/*
 * Polls every half second until this object's position falls inside the camera's horizontal view.
 * On entry, it enables its enemy prisoner or police controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraViewChecker : MonoBehaviour {

    private bool inView;

    public EnemyPrisonerController epc;
    public PoliceController pc;
    GameObject spawnNotice;
    bool noticeAlreadySpawned;
    
	// Use this for initialization
	void Start () {
        StartCoroutine (CheckInView ());
    }

    IEnumerator CheckInView () {
        while (!inView) {
            yield return new WaitForSeconds (.5f);
            Vector3 viewPortPoint = Camera.main.WorldToViewportPoint(this.transform.position);
            // For police only, once the viewport x drops below 1.5 (up to half a screen past the
            // right edge), a notice is placed 7 units ahead of the camera at this object's height.
            // CameraAutoMove then carries the notice along with the camera.
            if(pc != null && !noticeAlreadySpawned && viewPortPoint.x < 1.5f) {
                
                GameObject go = UnitSpawner.Instance.SpawnPoliceNotice();
                go.transform.position = new Vector3 (Camera.main.transform.position.x + 7, this.gameObject.transform.position.y, 0);
                go.AddComponent<CameraAutoMove> ();
                spawnNotice = go;

                noticeAlreadySpawned = true;
            }

            // Viewport x between 0 and 1 means the object is on screen. The while condition then
            // ends the coroutine after this pass.
            if (viewPortPoint.x > 0 && viewPortPoint.x < 1) {
                inView = true;
                if(spawnNotice != null) {
                    Destroy (spawnNotice);
                }

                if (epc != null) {
                    epc.enabled = true;
                } else if (pc != null) {
                    AudioSource policeNoiseSource = this.gameObject.GetComponent<AudioSource>();
                    // Clip index 1 from PoliceSounds is played as the police appear, unless a
                    // sound is already playing.
                    policeNoiseSource.clip = GetComponent<PoliceSounds>().clipArray[1];
                    if (!policeNoiseSource.isPlaying) {
                        policeNoiseSource.Play();
                    }

                    pc.enabled = true;
                }
            }
        }
    }
    
	// Update is called once per frame
	void Update () {
		
	}
}
