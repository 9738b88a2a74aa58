/*
 * Moves the indicator's local scale toward DestScale by at most Speed times
 * RealTimeKeeper.realTimeDelta per frame and stops once it arrives. OnAnimEnd reports the finished
 * hide to GuiTowerSelection when one exists, then deactivates the object and its children.
 */
using UnityEngine;

public class RangeIndicatorBehaviour : MonoBehaviour
{
    public Vector3 DestScale;
    public float Speed = 2.0f;

    public void OnAnimEnd()
    {
        if (GuiTowerSelection.Instance != null)
        {
            GuiTowerSelection.Instance.OnRangeHideEnd(transform);
        }
        gameObject.SetActiveRecursively(false);      
    }
    void Update()
    {
        if (DestScale != transform.localScale)
        {
            transform.localScale = Vector3.MoveTowards(transform.localScale, DestScale, Speed * RealTimeKeeper.realTimeDelta );
        }
    }

}
