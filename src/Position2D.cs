using UnityEngine;

/// <summary>
/// A point of the 2D map as the game server keeps it (players, bots, the dropped C4).
/// </summary>
public class Position2D
{
    public float x;
    public float y;

    public Position2D()
    {
    }

    public Position2D(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public Vector3 Vector3()
    {
        return new Vector3(x, y, 0f);
    }
}
