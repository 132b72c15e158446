/*
 * Serializable holder for a single scene number, which its constructor sets.
 */
using UnityEngine;

[System.Serializable]
public class SceneAction
{
    public int sceneToSwitchTo;
  

    public SceneAction( int sceneToSwitchTo)
    {
       
        this.sceneToSwitchTo = sceneToSwitchTo;
    }
}
