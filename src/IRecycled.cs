using UnityEngine;

/// <summary>
/// Components of a pooled object that reset themselves when Recycling hands the object out again.
/// </summary>
public interface IRecycled
{
    void Rewake(GameObject prefab);
}
