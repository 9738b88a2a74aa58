/*
 * Maps a scene area onto a cols by rows grid whose corner is the transform's position and whose
 * cell size along x and z is the transform's lossy scale. The grid records, per cell, which cells
 * hold an obstacle or object and which lie on a waypoint path. Awake fills both tables once, from
 * physics overlaps and the scene's WayPoint objects, and creates one hidden placement marker per
 * cell. Placement checks, marker visibility and removals all read those same tables. A change made
 * through addObjectToGrid or blockPath leaves markers as they were until showPlaceIndicators or
 * updateGrid runs. Position helpers convert between world coordinates, cell indices and cell
 * centres.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class Grid : MonoBehaviour
{
    /// <summary>
    /// Grid size in cells along x and z. The per-cell arrays are sized from these in Awake, and
    /// changing them afterwards does not resize the arrays.
    /// </summary>
    public int cols;
    public int rows;
    public float altitude;
    public Transform PlaceTemplate;
    public float PlaceTemplateYOffset;
    /// <summary>
    /// Occupant per cell: the first collider found in Awake, or an object added later. Null means
    /// the cell is free.
    /// </summary>
    public Transform[,] gridObjects;
    /// <summary>
    /// WayPoint transform covering each cell, or null when the cell is off the path. blockPath
    /// clears entries.
    /// </summary>
    public Transform[,] gridPath;
    /// <summary>
    /// One marker per cell, instantiated from PlaceTemplate in Awake and left inactive until
    /// showPlaceIndicators or updateGrid turns it on.
    /// </summary>
    public Transform[,] gridPlaceIndicators;
    public Transform[] pathPlaceIndicators;
    /// <summary>
    /// WayPoint components found once in Awake. findPathObstackleFor skips entries that have been
    /// destroyed since.
    /// </summary>
    public object[] waypoints;
    /// <summary>
    /// Whether markers are currently meant to be shown; removals reuse it to refresh the freed
    /// cell's marker.
    /// </summary>
    private bool m_PlacesShown;
    [NonSerialized]
    public static Grid instance;
    public LayerMask collisionMask;
    public Color color;
    /// <summary>
    /// Placement rule last passed to showPlaceIndicators and reused by updateGrid for single-cell
    /// refreshes.
    /// </summary>
    private PlacementType m_PlacementType;

    public Grid()
    {
        // Default size is 12 columns by 10 rows.
        this.cols = 12;
        this.rows = 10;
        this.altitude = 0.1f;
        this.PlaceTemplateYOffset = 0.1f;
        this.color = Color.white;
    }

    public virtual bool addObjectToGrid(Transform obj, int x, int z)
    {
        bool added;
        // Indices outside the array return false without writing. A valid cell is overwritten even
        // if already occupied, and its marker is not updated.
        if ((x < this.gridObjects.GetLowerBound(0)) || (x > this.gridObjects.GetUpperBound(0)))
        {
            added = false;
        }
        else if ((z < this.gridObjects.GetLowerBound(1)) || (z > this.gridObjects.GetUpperBound(1)))
        {
            added = false;
        }
        else
        {
            this.gridObjects[x, z] = obj;
            added = true;
        }
        return added;
    }

    public virtual void Awake()
    {
        if (instance && (instance != this))
        {
            throw new Exception("Only one grid is supported");
        }
        instance = this;
        // The tables are built only when they don't exist yet; an Awake with arrays already
        // present just registers the instance.
        if (this.gridObjects == null)
        {
            this.gridObjects = (Transform[,]) Array.CreateInstance(typeof(Transform), this.cols, this.rows);
            this.gridPath = (Transform[,]) Array.CreateInstance(typeof(Transform), this.cols, this.rows);
            this.gridPlaceIndicators = (Transform[,]) Array.CreateInstance(typeof(Transform), this.cols, this.rows);
            // Path cells are computed only in this pass, so waypoints created after Awake never
            // mark any cell.
            this.waypoints = (WayPoint[]) UnityEngine.Object.FindObjectsOfType(typeof(WayPoint));
            int x = 0;
            while (x < this.cols)
            {
                int z = 0;
                while (z < this.rows)
                {
                    // Every test uses the cell centre at altitude height.
                    Vector3 point = this.toWorldPos(x, z);
                    this.gridObjects[x, z] = this.findObstackleFor(point);
                    this.gridPath[x, z] = this.findPathObstackleFor(point);
                    this.gridPlaceIndicators[x, z] = UnityEngine.Object.Instantiate(this.PlaceTemplate) as Transform;
                    this.gridPlaceIndicators[x, z].position = this.toWorldPos(x, z);
                    // The marker keeps the cell centre's x and z but sits at PlaceTemplateYOffset
                    // height instead of altitude.
                    Vector3 position = this.gridPlaceIndicators[x, z].position;
                    position.y = this.PlaceTemplateYOffset;
                    this.gridPlaceIndicators[x, z].position = position;
                    this.gridPlaceIndicators[x, z].gameObject.active = false;
                    z++;
                }
                x++;
            }
        }
    }

    /// <summary>
    /// No bounds check: indices outside 0..cols-1 or 0..rows-1 throw an IndexOutOfRangeException.
    /// </summary>
    public virtual bool canPlace(int x, int z, PlacementType placement_type)
    {
        if (placement_type == PlacementType.OnPath)
        {
            bool canPlaceOnPath = this.gridPath[x, z] != null;
            if (canPlaceOnPath)
            {
                // An occupant blocks path placement only if it carries a StoreItem; a plain
                // obstacle does not. When the cell is empty, the ternary yields that null object,
                // which also counts as no item.
                UnityEngine.Object item = this.gridObjects[x, z] ? this.gridObjects[x, z].GetComponent(typeof(StoreItem)) : this.gridObjects[x, z];
                canPlaceOnPath = !item;
            }
            return canPlaceOnPath;
        }
        // Any other placement type needs the cell to be both unoccupied and off the path.
        if (this.gridObjects[x, z] == null)
        {
            return (this.gridPath[x, z] == null);
        }
        return false;
    }

    public virtual Rect getBoundingRect()
    {
        // Spans the grid in the x-z plane. For example, a position of (2, 0, 3) with scale 1.5 on
        // the default 12 by 10 grid gives a Rect at (2, 3) sized 18 by 15.
        return new Rect(this.transform.position.x, this.transform.position.z, this.cols * this.transform.lossyScale.x, this.rows * this.transform.lossyScale.z);
    }

    public virtual Transform getObjectFromGrid(int x, int z)
    {
        return this.gridObjects[x, z];
    }

    public virtual Transform findObstackleFor(Vector3 point)
    {
        Transform result;
        // The radius is 0.4 of a cell's x size, so along x the sphere stays inside the cell, whose
        // edge is 0.5 away. Only colliders on collisionMask layers count, and the first one
        // returned is taken.
        Collider[] colliderArray = Physics.OverlapSphere(point, (this.transform.lossyScale.x * 0.4f), (int) this.collisionMask);
        if (colliderArray.Length > 0)
        {
            result = colliderArray[0].transform;
        }
        else
        {
            result = null;
        }
        return result;
    }

    public virtual Transform findPathObstackleFor(Vector3 point)
    {
        object[] waypoints = this.waypoints;
        int length = waypoints.Length;
        for (int index = 0; index < length; index++)
        {
            object entry = waypoints[index];
            WayPoint waypoint = entry as WayPoint;
            // Skips null slots and WayPoints that Unity reports as destroyed.
            if (!RuntimeServices.ToBool(entry) || !waypoint)
            {
                continue;
            }
            // The first waypoint whose own path test accepts the point wins.
            if (waypoint.onPath(point))
            {
                return waypoint.transform;
            }
            Vector3 vector = point - waypoint.transform.position;
            // A waypoint with positive width also claims cells whose centre lies within 0.6 cell
            // widths of it. With scale 1, a centre 0.5 away matches and one 1.0 away does not.
            if ((waypoint.width > 0) && (vector.magnitude < (this.transform.lossyScale.x * 0.6f)))
            {
                return waypoint.transform;
            }
        }
        return null;
    }

    public virtual void OnDestroy()
    {
        // The marker objects are destroyed with the grid and their references cleared.
        for (int x = 0; x < this.cols; x++)
        {
            for (int z = 0; z < this.rows; z++)
            {
                if (this.gridPlaceIndicators[x, z]) UnityEngine.Object.Destroy(this.gridPlaceIndicators[x, z].gameObject);
                this.gridPlaceIndicators[x, z] = null;
            }
        }
        instance = null;
    }

    public virtual void OnDrawGizmos()
    {
        Gizmos.color = this.color;
        Gizmos.DrawSphere(this.transform.position, 0.1f);
        // Draws cols + 1 lines along z and rows + 1 lines along x. The default grid gets 13 and 11
        // lines, including the outer border.
        Vector3 rightEdge = this.transform.position + ((Vector3.right * this.cols) * this.transform.lossyScale.x);
        Vector3 farEdge = this.transform.position + ((Vector3.forward * this.rows) * this.transform.lossyScale.z);
        Vector2 cellSize = new Vector2(this.transform.lossyScale.x, this.transform.lossyScale.z);
        for (int index = 0; index <= this.cols; index++)
        {
            Vector3 offset = (index * Vector3.right) * cellSize.x;
            Gizmos.DrawLine(this.transform.position + offset, farEdge + offset);
        }
        for (int i = 0; i <= this.rows; i++)
        {
            Vector3 offset = (i * Vector3.forward) * cellSize.y;
            Gizmos.DrawLine(this.transform.position + offset, rightEdge + offset);
        }
    }

    public virtual int posXToGrid(float x)
    {
        float offset = x - this.transform.position.x;
        // Floors rather than truncates, so points left of the origin give negative indices. With
        // scale 1, an offset of -0.2 gives -1. The result is not clamped to the grid.
        return Mathf.FloorToInt(offset / this.transform.lossyScale.x);
    }

    public virtual int posZToGrid(float z)
    {
        float offset = z - this.transform.position.z;
        return Mathf.FloorToInt(offset / this.transform.lossyScale.z);
    }

    public virtual void removeObjectFromGrid(Transform obj, int x, int z)
    {
        // Clears the cell only when obj is its current occupant, so a call for a replaced object
        // changes nothing. The marker is first set to the shown flag, and updateGrid then applies
        // the placement rule to it.
        if (this.gridObjects[x, z] == obj)
        {
            this.gridObjects[x, z] = null;
            if (this.gridPlaceIndicators[x, z] != null)
            {
                this.gridPlaceIndicators[x, z].gameObject.SetActiveRecursively(this.m_PlacesShown);
            }
            this.updateGrid(this.m_PlacesShown, x, z);
        }
    }

    public virtual void removeObjectFromGrid(Transform obj)
    {
        // Scans every cell and clears each one holding obj, since the same object may have been
        // added to several cells.
        for (int x = 0; x < this.cols; x++)
        {
            for (int z = 0; z < this.rows; z++)
            {
                if (this.gridObjects[x, z] == obj)
                {
                    this.gridObjects[x, z] = null;
                    if (this.gridPlaceIndicators[x, z] != null)
                    {
                        this.gridPlaceIndicators[x, z].gameObject.SetActiveRecursively(this.m_PlacesShown);
                    }
                    this.updateGrid(this.m_PlacesShown, x, z);
                }
            }
        }
    }

    public virtual Vector3 snap(Vector3 point)
    {
        // By default the point snaps to the centre of its cell, clamped into the grid.
        return this.snap(point, true, true);
    }

    public virtual Vector3 snap(Vector3 point, bool constraintPosition, bool snapToCenter)
    {
        point -= this.transform.position;
        Vector3 vector = new Vector3((this.transform.lossyScale.x / 2f), 0f, (this.transform.lossyScale.z / 2f));
        if (!snapToCenter)
        {
            // Without centring, the point is shifted half a cell before flooring and nothing is
            // added back, which rounds it to the nearest grid line instead of a cell centre.
            point += vector;
            vector = Vector3.zero;
        }
        // Indexed by axis number. Only axes 0 (x) and 2 (z) are visited, so the middle entry is
        // never read.
        int[] maxIndex = new int[] { this.cols - 1, 0, this.rows - 1 };
        foreach (int axis in new int[] { 0, 2 })
        {
            // With origin 0 and scale 2, x = 5.3 centred gives 5.3 / 2 = 2.65, floored to 2,
            // scaled to 4, plus 1 equals 5. Uncentred, it gives 6.3 / 2 = 3.15, floored to 3,
            // scaled to 6, plus 0 equals 6.
            point[axis] = (float) Mathf.FloorToInt(point[axis] / this.transform.lossyScale[axis]);
            if (constraintPosition)
            {
                point[axis] = Mathf.Clamp(point[axis], 0f, (float) maxIndex[axis]);
            }
            point[axis] *= this.transform.lossyScale[axis];
        }
        point += this.transform.position + vector;
        // Height is always forced to altitude, whatever the input y.
        point.y = this.altitude;
        return point;
    }

    public virtual UnityEngine.Vector2 PosToGrid(UnityEngine.Vector3 pos)
    {
        // x holds the column and y the row, as floats and unclamped.
        return new UnityEngine.Vector2(this.posXToGrid(pos.x), this.posZToGrid(pos.z));
    }

    public virtual void showPlaceIndicators(bool show, PlacementType placement_type)
    {
        // When show equals the current state, nothing happens, and the new placement type is not
        // stored either.
        if (show != this.m_PlacesShown)
        {
            this.m_PlacesShown = show;
            this.m_PlacementType = placement_type;
            if (placement_type == PlacementType.OnPath)
            {
                int x = 0;
                while (x < this.cols)
                {
                    int z = 0;
                    while (z < this.rows)
                    {
                        if (this.gridPlaceIndicators[x, z] != null)
                        {
                            // Hiding turns off every marker. Showing applies the same path rule as
                            // canPlace for OnPath.
                            bool active = show;
                            if (active)
                            {
                                active = this.gridPath[x, z] != null;
                            }
                            if (active)
                            {
                                UnityEngine.Object item = this.gridObjects[x, z] ? this.gridObjects[x, z].GetComponent(typeof(StoreItem)) : this.gridObjects[x, z];
                                active = !item;
                            }
                            this.gridPlaceIndicators[x, z].gameObject.SetActiveRecursively(active);
                        }
                        z++;
                    }
                    x++;
                }
            }
            else
            {
                int x = 0;
                while (x < this.cols)
                {
                    int z = 0;
                    while (z < this.rows)
                    {
                        if (this.gridPlaceIndicators[x, z] != null)
                        {
                            // Other placement types light markers only on cells that are
                            // unoccupied and off the path, matching canPlace.
                            bool active = show;
                            if (active)
                            {
                                active = this.gridObjects[x, z] == null;
                            }
                            if (active)
                            {
                                active = this.gridPath[x, z] == null;
                            }
                            this.gridPlaceIndicators[x, z].gameObject.SetActiveRecursively(active);
                        }
                        z++;
                    }
                    x++;
                }
            }
        }
    }

    public virtual Vector3 toWorldPos(int x, int z)
    {
        float scaleX = this.transform.lossyScale.x;
        float scaleZ = this.transform.lossyScale.z;
        float originX = this.transform.position.x + (scaleX / 2f);
        float originZ = this.transform.position.z + (scaleZ / 2f);
        // Returns the cell centre. With the origin at 0 and scale 2, cell (3, 1) maps to (7,
        // altitude, 3).
        return new Vector3((x * scaleX) + originX, this.altitude, (z * scaleZ) + originZ);
    }

    public virtual void updateGrid(bool show, int x, int z)
    {
        // Uses the type stored by the last showPlaceIndicators, so the refreshed cell follows the
        // same rule as the rest of the markers.
        if (this.m_PlacementType == PlacementType.OnPath)
        {
            if (this.gridPlaceIndicators[x, z] != null)
            {
                if (show)
                {
                    show = this.gridPath[x, z] != null;
                }
                if (show)
                {
                    UnityEngine.Object item = this.gridObjects[x, z] ? this.gridObjects[x, z].GetComponent(typeof(StoreItem)) : this.gridObjects[x, z];
                    show = !item;
                }
                this.gridPlaceIndicators[x, z].gameObject.SetActiveRecursively(show);
            }
        }
        else if (this.gridPlaceIndicators[x, z] != null)
        {
            if (show)
            {
                show = this.gridObjects[x, z] == null;
            }
            if (show)
            {
                show = this.gridPath[x, z] == null;
            }
            this.gridPlaceIndicators[x, z].gameObject.SetActiveRecursively(show);
        }
    }

    public virtual void blockPath(int x, int z)
    {
        // Out-of-range indices are ignored. Clearing the entry makes the cell fail OnPath
        // placement but allows other placements once it is unoccupied.
        if (((x < this.gridPath.GetLength(0)) && (z < this.gridPath.GetLength(1))) && ((x >= 0) && (z >= 0)))
        {
            this.gridPath[x, z] = null;
        }
    }

    public virtual void Main()
    {
    }
}
