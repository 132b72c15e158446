using UnityEngine;

/// <summary>
/// Holds the prisoner audio clips, indexed by the scripts that play them.
/// </summary>
public class PrisonerSounds : MonoBehaviour
{

    public AudioClip[] clips;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

}
