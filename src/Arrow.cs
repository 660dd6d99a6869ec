using UnityEngine;

/// <summary>
/// Arrow entity
/// </summary>
public class Arrow
{
    /// <summary>
    /// Arrow border percent
    /// </summary>
    public float Percent = 0;

    /// <summary>
    /// Arrow kick type
    /// </summary>
    public ArrowType Type;

    /// <summary>
    /// Check is arrow lossed
    /// </summary>
    public bool Lost = false;

    /// <summary>
    /// Arrow speed
    /// </summary>
    public float Speed = 50;

    /// <summary>
    /// Constructor with random type
    /// </summary>
    public Arrow()
    {
        // The integer overload of Random.Range excludes the upper bound, so this picks 0 to 3, one
        // for each direction.
        int random = Random.Range(0, 4);

        switch (random)
        {
            case 0:
                Type = ArrowType.Left;
                break;
            case 1:
                Type = ArrowType.Right;
                break;
            case 2:
                Type = ArrowType.Up;
                break;
            case 3:
                Type = ArrowType.Down;
                break;
        }        
    }
}
