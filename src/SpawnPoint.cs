/*
 * Randomizes this spawn point's x within a range and fits a waypoint path to it. The first
 * waypoint serves as the local start. The last is placed at a random height on the goal side
 * opposite the spawn, and the waypoints in between are spread by their Waypoint factors. The
 * direction field records which way the path runs.
 */
using UnityEngine;

[System.Serializable]
public class SpawnPoint : MonoBehaviour
{

    #region properties

    public Transform[] path;

    public float positionMin;
    public float positionMax;

    public float yMin;
    public float yMax;

    public string direction;
    public const string DIRECTION_LEFT = "dirLeft";
    public const string DIRECTION_RIGHT = "dirRight";

    public bool drawGizmos = true;

    #endregion


    #region methods

  
    public Transform[] calcPath(float goalXLeft, float goalXRight)
    {
        // With fewer than three waypoints, the path is returned unchanged after logging.
        if (path.Length < 3)
        {
            Debug.LogError("Path must have at least 3 Waypoints (start, control[], end)");
            return path;
        }

        // calc x position and direction
        this.transform.position = new Vector3( Random.Range(positionMin, positionMax), this.transform.position.y, this.transform.position.z );
        float xPos;
        // A spawn left of the origin heads right toward goalXRight; x = 0 counts as the right side
        // and heads left.
        if (this.transform.position.x < 0){
            this.direction = SpawnPoint.DIRECTION_RIGHT;
            xPos = goalXRight;
        } else { 
            this.direction = SpawnPoint.DIRECTION_LEFT;
            xPos = goalXLeft;
        }

        // fly height(normally Y pos)
        float y = Random.Range(yMin,yMax);

        // calculate local start
        Vector3 localOffset = path[0].transform.localPosition;
        // set localway target
        Vector3 vEnd = new Vector3( xPos, y );
        // The end is set in world space and read back in local space, so control points are
        // computed in the same frame as path[0].
        path[path.Length-1].transform.position = vEnd;
        vEnd = path[path.Length-1].transform.localPosition;

        // set control points
        for (int i = 1; i <= path.Length - 2; i++)
        {
            if (path[i].GetComponent<Waypoint>())
            {
                Waypoint waypoint = path[i].GetComponent<Waypoint>();
                // positionY blends start and end. With start (0,0), end (4,2) and positionY 0.5
                // this gives (2,1). x is then replaced by end.x * positionX, for example 1 for
                // positionX 0.25, which ignores the start's x.
                Vector3 position = (1 - waypoint.positionY) * localOffset + waypoint.positionY * vEnd;
                position.x = vEnd.x * waypoint.positionX;
                
                path[i].transform.localPosition = position;
            }
            else
            {
                // A waypoint without a Waypoint component is left where it is.
                Debug.LogError("Node(" + i + ") is missing Waypoint script.. skipping");
            }

        }
        return path;
    }

    #endregion

    #region gizmos
    void OnDrawGizmos()
    {
        if (this.drawGizmos)
        {
        }
    }
    #endregion
}
