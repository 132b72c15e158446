using UnityEngine;

/// <summary>
/// Serializable so Unity can store instances in the Inspector.
/// </summary>
[System.Serializable]
public class StartGameAction
{
}
