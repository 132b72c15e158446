using UnityEngine;

/// <summary>
/// Holds the police audio clips; PoliceController plays index 2 on a capture.
/// </summary>
public class PoliceSounds : MonoBehaviour
{

    public AudioClip[] clipArray;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
