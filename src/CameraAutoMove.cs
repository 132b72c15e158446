/*
 * Moves this object to the right at the game speed while the player unit is standing. When the
 * object is the main camera, its height tracks the unit's y, offset from its starting height by
 * minus 3.5.
 */
using UnityEngine;

public class CameraAutoMove : MonoBehaviour {

    public float baseCameraHeight;
    
	// Use this for initialization
	void Start () {
        // The starting height, read once here, is the base for every later height offset.
        baseCameraHeight = this.transform.position.y;
    }
	
	// Update is called once per frame
	void Update () {
        if (UnitController.Instance != null) {
            if (!UnitController.Instance.knockedDown) {
                this.transform.Translate (new Vector3 (GameController.Instance.speed, 0, 0) * Time.deltaTime);
            }
            
            if(this.gameObject == Camera.main.gameObject) {
                this.transform.position = new Vector3(this.transform.position.x, baseCameraHeight - 3.5f + UnitController.Instance.transform.position.y, this.transform.position.z);
            }
        }
    }
}
