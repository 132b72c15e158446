using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LegSpriteController : MonoBehaviour
{
	public SpriteRenderer openLeg;
	public SpriteRenderer closedLeg;

	// Use this for initialization
	void Start()
	{
		StartCoroutine(AnimateLegs());
	}
	/// <summary>
	/// Toggles both sprites every 0.1 s. They alternate only if exactly one of them is enabled at
	/// the start.
	/// </summary>
	IEnumerator AnimateLegs()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.1f);

			openLeg.enabled = !openLeg.enabled;
			closedLeg.enabled = !closedLeg.enabled;
		}
	}

	// Update is called once per frame
	void Update()
	{

	}
}
