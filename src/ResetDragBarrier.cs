/*
 * On Start, sets UIListItemContainer's static drag barriers to 0 on X and 10000 on Y.
 */
using UnityEngine;

public class ResetDragBarrier : MonoBehaviour
{
	void Start()
	{
        UIListItemContainer.XDragBarrier = 0.0f;
		UIListItemContainer.YDragBarrier = 10000;
	}
}
