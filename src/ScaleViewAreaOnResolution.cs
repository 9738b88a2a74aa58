/*
 * On screens under 1024 pixels wide, multiplies the width of this object's UIScrollList viewable
 * area by ScaleOnIphones (500 becomes 400 at 0.8), then removes this component.
 */
using UnityEngine;

public class ScaleViewAreaOnResolution : MonoBehaviour
{
    public float ScaleOnIphones = 0.8f;

	void Awake() {
		if(Screen.width < 1024) {
            UIScrollList scrollList = GetComponent<UIScrollList>();
            if(scrollList != null) {
                Vector2 viewableArea = scrollList.viewableArea;
                viewableArea.x *= ScaleOnIphones;
                scrollList.viewableArea = viewableArea;

                Destroy(this);
            }
        }
	}
}
