/*
 * Holds four edge offsets relative to this object's position and turns them into world coordinates
 * by adding that position. In the editor it draws the lower edge as a green line and the upper
 * edge as a red line, both at z = 0.
 */
using UnityEngine;

public class BubbleBoundaries : MonoBehaviour
{
    [Header("Локальные границы относительно объекта")]
    public float localLowerY = -5f; // нижняя граница
    public float localUpperY = 5f;  // верхняя граница
    public float localMinX = -3f;   // левая граница
    public float localMaxX = 3f;    // правая граница

    // Преобразование локальных координат в мировые
    public float WorldLowerY => transform.position.y + localLowerY;
    /// <summary>
    /// Only the position is added, so the transform's rotation and scale do not move the edges; at
    /// y = 2 with localUpperY = 5, WorldUpperY is 7.
    /// </summary>
    public float WorldUpperY => transform.position.y + localUpperY;
    public float WorldMinX => transform.position.x + localMinX;
    public float WorldMaxX => transform.position.x + localMaxX;

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Vector3 lowerBoundLeft = new Vector3(WorldMinX, WorldLowerY, 0);
        Vector3 lowerBoundRight = new Vector3(WorldMaxX, WorldLowerY, 0);
        Gizmos.DrawLine(lowerBoundLeft, lowerBoundRight);

        Gizmos.color = Color.red;
        Vector3 upperBoundLeft = new Vector3(WorldMinX, WorldUpperY, 0);
        Vector3 upperBoundRight = new Vector3(WorldMaxX, WorldUpperY, 0);
        Gizmos.DrawLine(upperBoundLeft, upperBoundRight);
    }
}
