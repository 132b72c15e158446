using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Only the singleton and empty RegisterChunk have behaviour here; the other fields are unused by
/// this class.
/// </summary>
public class BuildManager : MonoBehaviour {
    //texs
    public Texture validOverlayTexture;
    public Texture invalidOverlayTexture;
    public Text testText;

    //in room build mode?
    public bool inRoomBuildMode;

    //singleton, no other manager class will need need this much though, maybe practice?
    public static BuildManager Instance;
    Vector3 _lastSelectDownPos;

    //our registered chunks
    public List<HexChunk> hexChunkList;
    public List<SquareInfo> selectedSquares;

    //prefabs
    public GameObject validBuildOverlay;
    public GameObject roomOverlay;
    public GameObject pathOverlay;
    public List<GameObject> tempBuildOverlays;

    //other
    RaycastHit hit;
    bool selecting;
    public SquareInfo hoveredOverSquare;
    SquareInfo startSquareSelection;
    int currentSelectionWidth;
    int currentSelectionLength;
    Room.RoomType currentRoomType;

    GameObject dimensionsTextWidth;
    GameObject dimensionsTextLength;

    int cachedWidth;
    int cachedLength;

	/// <summary>
	/// Registers nothing; hexChunkList is never filled by this method.
	/// </summary>
	public void RegisterChunk(HexChunk chunk) {
    }
    
    void Awake() {
        // Last Awake wins if more than one BuildManager exists.
        Instance = this;
    }
    
    // Use this for initialization
    void Start () {

    }
    
    // Update is called once per frame
    void Update () {
        
    }
}
