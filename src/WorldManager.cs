using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The map of one-unit squares. The first mapSize squares fill masterSquareArray; while the camera
/// runs right, a chunk is added ahead of its right edge and filled by a PlatformRegenerator.
/// </summary>
public class WorldManager : MonoBehaviour
{
    public static WorldManager Instance;

    // Columns and rows.
    public Vector2 mapSize = new Vector2(16, 5);
    public int chunkWidth = 8;

    public SquareInfo[,] masterSquareArray;
    public Mesh flatSquareSharedMesh;
    public Vector2[] uv2;

    List<HexChunk> chunks = new List<HexChunk>();

    void Awake()
    {
        Instance = this;

        // A one-square quad on the x-z plane; uv2 is the other half of the texture.
        flatSquareSharedMesh = new Mesh();
        flatSquareSharedMesh.vertices = new Vector3[] { new Vector3(-0.5f, 0, -0.5f), new Vector3(-0.5f, 0, 0.5f), new Vector3(0.5f, 0, 0.5f), new Vector3(0.5f, 0, -0.5f) };
        flatSquareSharedMesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
        flatSquareSharedMesh.uv = new Vector2[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(0.5f, 1), new Vector2(0.5f, 0) };
        uv2 = new Vector2[] { new Vector2(0.5f, 0), new Vector2(0.5f, 1), new Vector2(1, 1), new Vector2(1, 0) };

        masterSquareArray = new SquareInfo[(int)mapSize.x, (int)mapSize.y];
        for (int x = 0; x * chunkWidth < mapSize.x; x++)
        {
            HexChunk chunk = AddChunk(x);
            for (int i = 0; i < chunkWidth && x * chunkWidth + i < mapSize.x; i++)
            {
                for (int j = 0; j < mapSize.y; j++)
                {
                    masterSquareArray[x * chunkWidth + i, j] = chunk.squares[i, j];
                }
            }
        }
    }

    void Update()
    {
        if (Camera.main == null || GameController.Instance == null)
        {
            return;
        }

        // A new chunk whenever the last one ends less than a chunk past the camera's right edge.
        HexChunk last = chunks[chunks.Count - 1];
        if ((last.xSector + 1) * chunkWidth < Camera.main.transform.position.x + GameController.Instance.maxX + chunkWidth)
        {
            AddChunk(last.xSector + 1).gameObject.AddComponent<PlatformRegenerator>();
        }
    }

    HexChunk AddChunk(int xSector)
    {
        GameObject go = new GameObject("Chunk " + xSector);
        go.transform.SetParent(transform);
        go.transform.position = new Vector3(xSector * chunkWidth, 0, 0);
        HexChunk chunk = go.AddComponent<HexChunk>();
        chunk.worldManager = this;
        chunk.xSector = xSector;
        chunk.ySector = 0;
        chunk.CreateSquares(chunkWidth, (int)mapSize.y);
        chunks.Add(chunk);
        return chunk;
    }
}
