using UnityEngine;


/// <summary>
/// Room component with a type field that only offers Default.
/// </summary>
public class Room : MonoBehaviour
{

    public enum RoomType
    {

        Default
    }

    private RoomType roomType;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
