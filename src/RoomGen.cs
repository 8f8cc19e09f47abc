/*
 * In Start, lays out a gridSizeX by gridSizeZ hexagonal grid of randomly chosen, randomly rotated
 * prefabs around this object, then rebuilds the navigation mesh. The bake runs after every tile
 * has spawned, so the new geometry is included.
 */
using Unity.AI.Navigation;
using UnityEngine;

public class RoomGen : MonoBehaviour
{
    public int gridSizeX = 5;
    public int gridSizeZ = 5;
    public float hexRadius = 5f;
    public GameObject[] objectArray;
    public float yOffset;
    public NavMeshSurface NavSurface;

    void Start()
    {
        FillHexagonalGrid();
    }

    void FillHexagonalGrid()
    {
        // Columns are √3·hexRadius apart; with gridSizeX 5 and hexRadius 5 the first column starts
        // about 21.65 units before transform.position.x.
        float startX = -gridSizeX * Mathf.Sqrt(3f) * hexRadius / 2f + transform.position.x;
        // gridSizeZ * 3 is integer math before the float division; with gridSizeZ 5 and hexRadius
        // 5 the offset is 18.75 units.
        float startZ = -gridSizeZ * 3 / 2f * hexRadius / 2f + transform.position.z;

        for (int x = 0; x < gridSizeX; x++)
        {
            for (int z = 0; z < gridSizeZ; z++)
            {
                float xPos = startX + x * Mathf.Sqrt(3f) * hexRadius;
                // Rows are 1.5·hexRadius apart, 7.5 units for radius 5, which lets alternate rows
                // nest into the gaps.
                float zPos = startZ + z * 3 / 2f * hexRadius;

                // Odd rows are offset by half a column, √3·r / 2, so the hexes interlock.
                if (z % 2 != 0)
                {
                    xPos += Mathf.Sqrt(3f) * hexRadius / 2f;
                }
            
                Vector3 position = new Vector3(xPos, yOffset, zPos);
                Quaternion randomRotation = Quaternion.Euler(0, Random.Range(0f, 360f), 0);
                // objectArray must not be empty; int Range excludes its upper bound, so every
                // index it returns is valid.
                Instantiate(
                    objectArray[Random.Range(0, objectArray.Length)],
                    position,
                    randomRotation
                );
            }
        }
        
        NavSurface.BuildNavMesh();
    }
}
