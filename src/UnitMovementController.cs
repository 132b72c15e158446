/*
 * Moves a unit across the world grid held in WorldManager.masterSquareArray. A left mouse click
 * targets the square at index [15, 15]. MoveTo looks that square up in the grid by reference,
 * finds the index of the current and destination squares, and starts a coroutine that glides the
 * sprite toward the destination. FindSqIndex scans the same grid, with columns in the outer loop,
 * to turn a square into its indices.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnitMovementController : MonoBehaviour
{
    public SquareInfo currentSquare;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Assumes the grid is at least 16 by 16; a smaller array throws an index exception.
            MoveTo(WorldManager.Instance.masterSquareArray[15, 15]);
        }
    }

    public void MoveTo(SquareInfo destSquare)
    {
        for (int j = 0; j < WorldManager.Instance.masterSquareArray.GetLength(1); j++)
        {
            for (int i = 0; i < WorldManager.Instance.masterSquareArray.GetLength(0); i++)
            {
                // Matches by reference, so only a square object that is actually stored in the
                // grid starts a move.
                if (destSquare == WorldManager.Instance.masterSquareArray[i, j])
                {
                    destSquare = WorldManager.Instance.masterSquareArray[i, j];
                    Vector2 currentIndex = FindSqIndex(currentSquare);
                    Vector2 destIndex = FindSqIndex(destSquare);

                    List<Vector3> path = new List<Vector3>();
                    CalculatePath(ref path, currentIndex, destIndex);
                    StartCoroutine(Move(destSquare));
                }
            }
        }
    }

    void CalculatePath(ref List<Vector3> path, Vector2 currentIndex, Vector2 destIndex)
    {
        float shortestDistance = Mathf.Infinity;
        SquareInfo closestWalkableSquare = null;
    }

    IEnumerator Move(SquareInfo destSquare)
    {
        while(currentSquare != destSquare)
        {
            // Moves at 2 units per second toward the destination square's world X and Y, with Z at
            // 0.
            transform.position = Vector3.MoveTowards(transform.position, SpritePoint(destSquare), Time.deltaTime * 2);
            // The loop ends as soon as the unit is within 1 unit of the target, so it stops at
            // that distance instead of on the exact point.
            if (Vector3.Distance(transform.position, SpritePoint(destSquare)) < 1)
            {
                currentSquare = destSquare;
            }
            yield return null;
        }
    }

    public Vector3 SpritePoint(SquareInfo square)
    {
        return new Vector3(square.worldPosition.x, square.worldPosition.y, 0);
    }

    /// <summary>
    /// Returns the first (i, j) where the same object is stored. A square not in the grid also
    /// yields (0, 0), which matches the index of the corner square.
    /// </summary>
    public Vector2 FindSqIndex(SquareInfo sq)
    {
        for (int j = 0; j < WorldManager.Instance.masterSquareArray.GetLength(1); j++)
        {
            for (int i = 0; i < WorldManager.Instance.masterSquareArray.GetLength(0); i++)
            {
                if (sq == WorldManager.Instance.masterSquareArray[i, j])
                {
                    return new Vector2(i, j);
                }
            }
        }

        return Vector2.zero;
    }
}
