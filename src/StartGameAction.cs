using UnityEngine;

/// <summary>
/// Serializable so BinaryFormatter can send it.
/// </summary>
[System.Serializable]
public class StartGameAction
{
}
