/*
 * Lays out guide arrows along the waypoint path that starts at each object tagged StartGround. On
 * enable, CreatePathHelpers walks each path in small steps and records the grid tiles it crosses
 * as a linked list of PathQuantum. PlaceArrows then puts an arrow on every other tile, facing the
 * direction of travel and marked when the path turns. The arrows of one path are chained through
 * NextArrow from their entry in m_PathStartingArrows, which OnDisable follows to destroy them.
 */
using UnityEngine;

public class PathHelperGenerator : MonoBehaviour
{
    [System.Serializable]
    public class PathQuantum
    {
        /// <summary>
        /// Grid tile coordinates; next links to the following tile on the path and is null at the
        /// end.
        /// </summary>
        public int x, z;
        public PathQuantum next = null;
    }

    public enum EDirection
    {
        N, S, W, E
    }

    public Transform HelperArrow;
    private PathQuantum[] m_PathStarts;
    private PathHelperArrow[] m_PathStartingArrows;
    private void OnEnable()
    {
        GameObject[] starts = GameObject.FindGameObjectsWithTag("StartGround");
        // One slot per start in each array; a slot stays null when its start has no WayPoint, and
        // the later loops then skip it.
        m_PathStarts = new PathQuantum[starts.Length];
        m_PathStartingArrows = new PathHelperArrow[starts.Length];
        int index = 0;
        foreach (GameObject st in starts)
        {
            CreatePathHelpers(st.GetComponent<WayPoint>(), index);
            PlaceArrows(index);
            index++;
        }
    }
    

    void OnDisable()
    {
        foreach (PathHelperArrow a in m_PathStartingArrows)
        {
            // Unity defers Destroy to the end of the frame, so NextArrow can still be read after
            // an arrow is scheduled for destruction.
            for(PathHelperArrow i = a; i!=null; i = i.NextArrow)
                Destroy( i.gameObject );                
        }
        m_PathStartingArrows = null;
        m_PathStarts = null;
    }

    static EDirection GetDirection(int x, int y, int nx, int ny)
    {
        int dx = nx - x;
        int dy = ny - y;
        if (dx > 0) return EDirection.E;
        if (dx < 0) return EDirection.W;
        if (dy > 0) return EDirection.N;
        return EDirection.S;
    }
    static Quaternion GetRotation(EDirection d)
    {
        switch (d)
        {
            case EDirection.N: return Quaternion.Euler(0, 180, 0);
            case EDirection.S: return Quaternion.Euler(0, 0, 0);
            case EDirection.W: return Quaternion.Euler(0, 90, 0);
            case EDirection.E: return Quaternion.Euler(0, -90, 0);
        }

        return Quaternion.identity;
    }

    void PlaceArrows(int index)
    {
        PathQuantum pq  = m_PathStarts[index];
        PathHelperArrow prev = null;
        bool offset = false;
        // Each pass uses two tile steps: the arrow goes on the middle tile, rotated by the
        // incoming direction d1, with turn flags from the outgoing d2. The loop increment then
        // skips a tile, so arrows land on tiles 1, 3, 5 and so on, with the start as tile 0.
        for( ; pq != null ; pq = pq.next)
        {
            PathQuantum next = pq.next;
            // Stops when too few tiles remain to get both directions, so the last tile or two get
            // no arrow.
            if (next == null) break;


            Vector3 curPos = Grid.instance.toWorldPos(next.x, next.z);

            EDirection d1 = GetDirection(pq.x, pq.z, next.x, next.z);
            pq = next;
            next = next.next;
            if (next == null) break;

            EDirection d2 = GetDirection(pq.x, pq.z, next.x, next.z);

            PathHelperArrow currentArrow = (Instantiate(HelperArrow) as Transform).GetComponent<PathHelperArrow>();
            currentArrow.Offset = offset;
            // Offset alternates from arrow to arrow, starting with false.
            offset = !offset;
            // The first arrow becomes the chain head for this path; later ones hang off the
            // previous arrow.
            if (prev != null)
                prev.NextArrow = currentArrow;
            else
                m_PathStartingArrows[index] = currentArrow;
            prev = currentArrow;


            currentArrow.transform.rotation = GetRotation(d1);
            currentArrow.transform.position = curPos;

            // A perpendicular change of heading sets TurnLeft or TurnRight, e.g. heading S then E
            // is a left turn; going straight or reversing sets neither.
            if (d1 == EDirection.S)
            {
                if (d2 == EDirection.E)
                {
                    currentArrow.TurnLeft = true;
                }
                else if (d2 == EDirection.W)
                {
                    currentArrow.TurnRight = true;
                }       
            }
            else if (d1 == EDirection.N)
            {
                if (d2 == EDirection.W)
                {
                    currentArrow.TurnLeft = true;
                }
                else if (d2 == EDirection.E)
                {
                    currentArrow.TurnRight = true;
                }
            }
            else if (d1 == EDirection.W)
            {
                if (d2 == EDirection.S)
                {
                    currentArrow.TurnLeft = true;
                }
                else if (d2 == EDirection.N)
                {
                    currentArrow.TurnRight = true;
                }
            }
            else if (d1 == EDirection.E)
            {
                if (d2 == EDirection.N)
                {
                    currentArrow.TurnLeft = true;
                }
                else if (d2 == EDirection.S)
                {
                    currentArrow.TurnRight = true;
                }
            }

        }
    }
    void CreatePathHelpers(WayPoint starting_wp, int index)
    {
        if (starting_wp == null) return;
        float step = 0.15f;

        int curGX,curGZ;
        int stepsUntilFlush = 0;
        curGX = Grid.instance.posXToGrid(starting_wp.transform.position.x);
        curGZ = Grid.instance.posZToGrid(starting_wp.transform.position.z);

        m_PathStarts[index] = new PathQuantum { x = curGX, z = curGZ };
        PathQuantum cur = m_PathStarts[index];

        WayPoint next_wp = starting_wp.getNext();
        Vector3 currentPos = starting_wp.transform.position;
        // The walk first heads toward the starting waypoint's successor.
        Vector3 dir = (next_wp.transform.position - starting_wp.transform.position).normalized;
        // Caps the walk at 1000 steps, i.e. 150 world units of path at 0.15 per step.
        int safeBreak = 1000;
        while (next_wp != null && safeBreak>0)
        {
            // Coming within half a waypoint's width counts as reaching it: the heading turns
            // toward the waypoint after it and the target advances. After the last waypoint the
            // target becomes null and the loop ends.
            if ((currentPos - next_wp.transform.position).magnitude < next_wp.width / 2.0f)
            {
                if (next_wp.getNext() != null)
                {
                    dir = (next_wp.getNext().transform.position - next_wp.transform.position).normalized;                  
                }

                next_wp = next_wp.getNext();
            }
            safeBreak--;
            int newx = Grid.instance.posXToGrid(currentPos.x);
            int newz = Grid.instance.posZToGrid(currentPos.z);
            // Only a tile change appends a quantum, so steps within one tile collapse into one
            // entry; re-entering an earlier tile appends it again.
            if (newx != curGX || newz != curGZ) //new tile
            {
                stepsUntilFlush++;
                if (stepsUntilFlush >= 1)
                {
                    PathQuantum nq = new PathQuantum { x = newx, z = newz };
                    cur.next = nq;
                    cur = nq;
                    stepsUntilFlush = 0;
                }
                curGX = newx;
                curGZ = newz;

               
            }
            // Moving after the check means the first pass still sees the start tile and appends
            // nothing.
            currentPos += dir * step;
        }
    }

}
