using UnityEngine;

/// <summary>
/// One chunk of the map: its squares, laid out on the x-z plane from the chunk's position.
/// </summary>
public class HexChunk : MonoBehaviour
{
    public WorldManager worldManager;
    public int xSector;
    public int ySector;
    public SquareInfo[,] squares;

    public void CreateSquares(int width, int height)
    {
        squares = new SquareInfo[width, height];
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                SquareInfo square = new SquareInfo();
                square.parentChunk = this;
                int column = xSector * width + i;
                int row = ySector * height + j;
                square.CubeGridPosition = new Vector3(column, row, -column - row);
                square.localPosition = new Vector3(i, 0, j);
                square.worldPosition = transform.position + square.localPosition;
                // Moves z into y.
                square.Start();
                squares[i, j] = square;
            }
        }
    }

    public SquareInfo GetRandomSquare()
    {
        return squares[Random.Range(0, squares.GetLength(0)), Random.Range(0, squares.GetLength(1))];
    }
}
