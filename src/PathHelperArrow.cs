using UnityEngine;

/// <summary>
/// One arrow of a path helper chain: PathHelperGenerator links the arrows in path order, alternates
/// Offset along the chain and flags the arrows that stand before a turn.
/// </summary>
public class PathHelperArrow : MonoBehaviour
{
    public PathHelperArrow NextArrow;
    public bool Offset;
    public bool TurnLeft;
    public bool TurnRight;
}
