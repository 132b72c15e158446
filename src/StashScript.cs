/*
 * Runs the stash reward. ActivateStash shows a jiggling barrel; the next click that hits an object
 * named "Barrel" bursts it and awards 5 to 10 coins; the click after that closes the reward and
 * restores the end-game dialogs. Two flags, checkingForOpen and then checkingForFinishClick, track
 * the phase, and Update acts on only one of them per frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StashScript : MonoBehaviour {

	public static StashScript Instance;
	public ParticleSystem ps;
	public ParticleSystem psBoom;
	public GameObject coins;
	public GameObject bottomPanel;
	public Text rewardText;
	public bool checkingForOpen = false;
	public bool checkingForFinishClick = false;

	void Awake(){
		// The static Instance points to the last StashScript to run Awake.
		Instance = this;
	}

	// Use this for initialization
	void Start () {
	}

	void Update () {
		if (checkingForOpen) {
			if (Input.GetMouseButtonDown (0)) {
				// The ray has zero direction, so it only hits a 2D collider lying under the
				// cursor.
				RaycastHit2D hit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (Input.mousePosition), Vector2.zero);
				if (hit && hit.transform.gameObject.name == "Barrel") {
					checkingForOpen = false;
					psBoom.gameObject.SetActive (true);
					StartCoroutine (DestroyBarrel ());
					bottomPanel.SetActive (true);
					// The integer overload of Random.Range excludes its upper bound, so the reward
					// is 5 to 10 coins.
					int coinAmount = Random.Range (5, 11);
					rewardText.text = "Found " + coinAmount.ToString () + " coins!";
					GameController.Instance.UpdateCoins (coinAmount);
					// The reward goes to both GameController's count and the saved PlayerPrefs
					// total.
					PlayerPrefs.SetInt ("coins", PlayerPrefs.GetInt ("coins") + coinAmount);
					checkingForFinishClick = true;
				}
			}
		} else if (checkingForFinishClick) {
			if (Input.GetMouseButtonDown (0)) {
				checkingForFinishClick = false;
				GameController.Instance.veil.enabled = false;
				GameController.Instance.ShowEndGameDialogs ();
				bottomPanel.SetActive (false);
				EndGameDialog.Instance.CheckEnoughMoneyForUpgrade ();
			}
		}
	}

	public void ActivateStash(){
		GetComponent<SpriteRenderer> ().enabled = true;
		StartCoroutine (Jiggle ());
		checkingForOpen = true;
		ps.gameObject.SetActive (true);
	}

	IEnumerator DestroyBarrel(){
		// The one-second wait lets the burst play before the coins appear and the barrel's sprite
		// and collider are turned off.
		yield return new WaitForSeconds (1f);
		coins.SetActive (true);
		GetComponent<SpriteRenderer> ().enabled = false;
		GetComponent<BoxCollider2D> ().enabled = false;
		ps.gameObject.SetActive (false);
	}

	IEnumerator Jiggle(){
		// Loops for the life of the object: it tilts to 15 degrees over 0.2 s, swings back over
		// 0.08 s, then rests for 0.5 s.
		while (true) {
			Quaternion startingRotation = Quaternion.Euler (new Vector3 (0f, 0f, 0f));
			Quaternion targetRotation = Quaternion.Euler (new Vector3 (0f, 0f, 15f));

			float elapsedTime = 0.0f;
			float time = 0.2f;
			while (elapsedTime < time) {
				elapsedTime += Time.deltaTime;
				transform.rotation = Quaternion.Slerp (startingRotation, targetRotation, (elapsedTime / time));
				yield return null;
			}

			elapsedTime = 0.0f;
			time = 0.08f;
			while (elapsedTime < time) {
				elapsedTime += Time.deltaTime;
				transform.rotation = Quaternion.Slerp (targetRotation, startingRotation, (elapsedTime / time));
				yield return null;
			}
			yield return new WaitForSeconds (0.5f);
		}
	}
}
