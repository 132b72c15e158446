/*
 * Holds the data for one grid square: its cube grid coordinates, its positions, a per-square mesh,
 * and overlay objects that are placed on the square or moved off it. An overlay is shown by
 * placing it just above worldPosition and hidden by parking it at height yOffset, shifted by
 * zOffset along z. This is a plain class rather than a MonoBehaviour, so its owner must call
 * Start, and only after parentChunk is set, because MeshSetup reads the shared mesh through it.
 */
using UnityEngine;

public class SquareInfo {
	public enum Side {Top, Right, Bottom, Left, CWDiagonal, CCWDiagonal};
	private Vector3 gridPosition;

	/// <summary>
	/// These are the parking offsets for hidden overlays: height 500, and 500 back along z from the
	/// square.
	/// </summary>
	public int zOffset = -500;
	public int yOffset = 500;

	public Vector3 localPosition;
	public Vector3 worldPosition;

	public Vector3 hexExt;
	public Vector3 hexCenter;

	public HexChunk parentChunk;

	public Mesh localMesh;
	public Vector3[] vertices;
	public Vector2[] uv;
	public int[] triangles;

	GameObject selectedOverlay;
	GameObject roomOverlay;
	GameObject pathOverlay;
	GameObject invalidLocalRoomOverlay;
	GameObject deselectLocalRoomOverlay;

	public GameObject GameobjectInSquare;

	public GameObject activeFloor;

	public void MoveValidOverlayToSquare(){
		// The 0.1 lift puts the overlay above the square; the path overlay uses 0.15, so it sits
		// above these overlays.
		selectedOverlay.transform.position = new Vector3 (worldPosition.x, worldPosition.y + 0.1f, worldPosition.z);
		selectedOverlay.GetComponent<Renderer> ().material.mainTexture = BuildManager.Instance.validOverlayTexture;
	}

	public void MoveInvalidOverlayToSquare(){
		selectedOverlay.transform.position = new Vector3 (worldPosition.x, worldPosition.y + 0.1f, worldPosition.z);
		selectedOverlay.GetComponent<Renderer> ().material.mainTexture = BuildManager.Instance.invalidOverlayTexture;
	}

	public void MoveRoomOverlayToSquare(){
		roomOverlay.transform.position = new Vector3 (worldPosition.x, worldPosition.y + 0.1f, worldPosition.z);
	}
	public void MoveOverlayAway(){
		selectedOverlay.transform.position = new Vector3 (worldPosition.x, yOffset, worldPosition.z + zOffset);
	}

	public void MoveRoomOverlayAway(){
		roomOverlay.transform.position = new Vector3 (worldPosition.x, yOffset, worldPosition.z + zOffset);
	}

	public void MovePathOverlayToSquare(){
		pathOverlay.transform.position = new Vector3 (worldPosition.x, worldPosition.y + 0.15f, worldPosition.z);
	}

	public void MovePathOverlayAway(){
		pathOverlay.transform.position = new Vector3 (worldPosition.x, yOffset, worldPosition.z + zOffset);
	}

	public Vector2 AxialGridPosition {
		// The axial form keeps only the x and y of the cube coordinates.
		get { return new Vector2(CubeGridPosition.x, CubeGridPosition.y); }
	}

	public Vector3 CubeGridPosition {
		get { return gridPosition; }
		set { gridPosition = value; }
	}

	public void MarkSelect(bool select){
		if (select) {
		}
	}

	public void MarkSelectPending(bool selectPending){
		// Passing true places the overlay with the valid texture on the square; passing false
		// parks it.
		if (selectPending) {
			MoveValidOverlayToSquare ();
		} else {
			MoveOverlayAway ();
			if (selectedOverlay != null) {
			}
		}
	}

	public void MarkDeselect(bool select){
		if (select) {
		}
	}

	public void MarkDeselectPending(bool selectPending){
		if (selectPending) {
		}
	}

	public void Start () {
		MeshSetup ();
		// Moves z into y and fixes z at 0.2, so (3, 0, 7) becomes (3, 7, 0.2). It runs after
		// MeshSetup.
		worldPosition = new Vector3 (worldPosition.x, worldPosition.z, 0.2f);
	}

	void MeshSetup(){
		localMesh = new Mesh ();
		// Copies the vertices and triangles of the shared square mesh into a new Mesh for each
		// square. Only the chunk at sector (0, 0) uses the manager's uv2 set.
		localMesh.vertices = parentChunk.worldManager.flatSquareSharedMesh.vertices;
		localMesh.triangles = parentChunk.worldManager.flatSquareSharedMesh.triangles;
		if (parentChunk.xSector == 0 & parentChunk.ySector == 0) {
			localMesh.uv = parentChunk.worldManager.uv2;
		} else {
			localMesh.uv = parentChunk.worldManager.flatSquareSharedMesh.uv;
		}

		// Normals are recomputed because only the positions, triangles and UVs were copied.
		localMesh.RecalculateNormals ();
	}

	void Update () {
	}
}
