/*
 * Deactivates this GameObject and its children when the assigned panel raises OnPanelOpen, and
 * reactivates them on OnPanelClosed.
 */
using UnityEngine;

public class HideWhenPocketOpen : MonoBehaviour
{
	public ManualSlidePanel Panel;

    void Awake()
    {
        // Without a Panel, no handlers are attached and the object never hides.
        if (Panel != null)
        {
            Panel.OnPanelOpen += OnPanelOpen;
            Panel.OnPanelClosed += OnPanelClosed;
        }
    }

    void OnPanelOpen()
    {
        gameObject.SetActiveRecursively(false);
    }

    void OnPanelClosed()
    {
        gameObject.SetActiveRecursively(true);
    }
}
