/*
 * Builds a city grid out of this object's children. Init clones randomly chosen original children
 * until there are blocksCount.x * blocksCount.y of them, moves the originals to random slots, then
 * places the first blocksRequired children in cells centred on the origin with random turns. Spawn
 * points sit at the crossings between blocks, and the gizmo draws them. Arrange is an editor menu
 * command that only lays children out in rows.
 */
using UnityEngine;

public class CityController : MonoBehaviour
{
    [SerializeField]
    private Vector2Int blocksCount;
    [SerializeField]
    private Vector2 gridSize;
    
    private void Awake()
    {
    }

    public void Init()
    {
        // When the component is disabled, the children keep their authored layout.
        if (!enabled)
        {
            return;
        }
        
        var blocksContainer = transform;
        // Only the original children are templates, because clones are appended after index
        // blocksPool; with no children and blocks required, GetChild(0) throws.
        var blocksPool = blocksContainer.childCount;
        var blocksRequired = blocksCount.x * blocksCount.y; 
        while (blocksContainer.childCount < blocksRequired)
        {
            var blockIndex = Random.Range(0, blocksPool);
            Instantiate(blocksContainer.GetChild(blockIndex), transform);
        }
        for (int i = 0; i < blocksPool; i++)
        {
            // Each original gets a random sibling slot among the first blocksRequired, which mixes
            // the originals in among the clones.
            blocksContainer.GetChild(i).SetSiblingIndex(Random.Range(0, blocksRequired));
        }

        var currentBlock = 0;

        bool squareGrid = Mathf.Abs(gridSize.x - gridSize.y) < 1e-6f;
        // For a count of 4, cells run from -2 to 1 and the half-cell offset shifts them to
        // -1.5..1.5; for 3, -3/2 is -1, so cells run -1..1 with no offset.
        Vector2Int start = new Vector2Int(-blocksCount.x / 2, -blocksCount.y / 2);
        Vector2Int end = start + blocksCount;
        Vector3 centerOffset = new Vector3(blocksCount.x % 2 == 0 ? 0.5f * gridSize.x : 0, 0, blocksCount.y % 2 == 0 ? 0.5f * gridSize.y : 0);
        for (int x = start.x; x < end.x; x++)
        for (int y = start.y; y < end.y; y++)
        {
            // SetPositionAndRotation takes world space, so the cells are laid out around the world
            // origin, not around this transform.
            var position = new Vector3(x * gridSize.x, 0, y * gridSize.y) + centerOffset;
            // Square cells can take quarter turns; rectangular cells only flip by 180 degrees so
            // the footprint still fits the cell.
            var rotation = squareGrid ? Random.Range(0, 4) * 90 : Random.Range(0, 2) * 180;
            var blockRotation = Quaternion.Euler(0, rotation, 0);
            blocksContainer.GetChild(currentBlock++).SetPositionAndRotation(position, blockRotation);
        }
    }

    /// <summary>
    /// There is one point fewer than blocks on each axis, so 4x3 blocks give 3x2 = 6 points.
    /// </summary>
    public int SpawnPointsCount => (blocksCount.x - 1) * (blocksCount.y - 1);
    public Vector3 GetSpawnPoint(int index)
    {
        var pointsCount = blocksCount - Vector2Int.one;
        // Indices run row by row; with points (3,2), index 4 gives x = 1-1 = 0 and z = 1-1 = 0,
        // then the even row count adds half a cell in z.
        var x = index % pointsCount.x - pointsCount.x / 2;
        var z = index / pointsCount.x - pointsCount.y / 2;
        Vector3 centerOffset = new Vector3(pointsCount.x % 2 == 0 ? 0.5f * gridSize.x : 0, 0, pointsCount.y % 2 == 0 ? 0.5f * gridSize.y : 0);
        return transform.TransformPoint(new Vector3(x * gridSize.x, 0, z * gridSize.y) + centerOffset);
    }

    [ContextMenu("Arrange")]
    private void Arrange()
    {
        // Centres all children, in rows of blocksCount.x, by half the grid extent in local space;
        // rotations are left untouched.
        Vector3 centerOffset = new Vector3((blocksCount.x - 1) * gridSize.x, 0, (blocksCount.y - 1) * gridSize.y) * 0.5f;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).localPosition = new Vector3(i % blocksCount.x * gridSize.x, 0, i / blocksCount.x * gridSize.y) - centerOffset;
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.magenta;
        for (int i = 0; i < SpawnPointsCount; i++)
        {
            Gizmos.DrawCube(GetSpawnPoint(i), Vector3.one);
        }
    }
}
