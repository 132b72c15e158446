/*
 * Slides the title in three timed legs, to middle left in 0.5 s, to middle right in 1 s and to the
 * right in 0.4 s, then loads scene 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class TitleScroller : MonoBehaviour {
	public Transform middleLeftPosition = null;
	public Transform middleRightPosition = null;
	public Transform rightPosition = null;

	// Use this for initialization
	void Start () {
		StartCoroutine (MoveToPosition (middleLeftPosition.position, 0.5f));
	}

	// Update is called once per frame
	void Update () {
	}

	public IEnumerator MoveToPosition(Vector3 newPosition, float time)
	{
		float elapsedTime = 0;
		Vector3 startingPos = transform.position;

		while (elapsedTime < time)
		{
			transform.position = Vector3.Lerp(startingPos, newPosition, (elapsedTime / time));
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		// The next leg is picked by the duration just finished, so the three durations must stay
		// distinct. Any duration other than 0.5 or 1 loads the scene.
		if (time == 0.5f) {
			StartCoroutine (MoveToPosition (middleRightPosition.position, 1f));
		}
		else if (time == 1f) {
			StartCoroutine (MoveToPosition (rightPosition.position, 0.4f));
		}
		else {
			SceneManager.LoadScene (1);
		}
	}
}
