/*
 * Turns screen edges into world points at depth 5 from the main camera, and exposes this object's
 * position as the battle centre.
 */
using UnityEngine;

public class InGameCoordinate : SceneInstance<InGameCoordinate> {
    private void Awake()
    {
        instance = this;
    }

    public Vector3 GetCoordinate(Horizontal h, Vertical v)
    {
        // Screen (0,0) gives the bottom-left corner; right and top mirror it through zero, which
        // holds only for a camera centred on the origin, e.g. a corner of (-2.8, -5) gives
        // Right/Top (2.8, 5, 0).
        Vector3 edge = Camera.main.ScreenToWorldPoint(new Vector3(0,0,5));
        Vector3 point = new Vector3(0,0,0);

        switch(h)
        {
            case Horizontal.Left:
                point.x = edge.x;
                break;
            case Horizontal.Right:
                point.x = -edge.x;
                break;
            case Horizontal.Center:
                point.x = 0;
                break;
        }

        switch(v)
        {
            case Vertical.Top:
                point.y = -edge.y;
                break;
            case Vertical.Buttom:
                point.y = edge.y;
                break;
            case Vertical.Center:
                point.y = 0;
                break;
        }

        return point;
    }

    public Vector3 BattleCenter
    {
        get
        {
            return this.transform.position;
        }
    }
}
