using UnityEngine;

/// <summary>
/// Brings in showPanel when its button is tapped, unless showPanel was cleared.
/// </summary>
public class UISwitchPanel : MonoBehaviour
{
    public UIPanelBase showPanel;

    void Start()
    {
        UIButton button = GetComponent<UIButton>();
        if (button)
        {
            button.AddInputDelegate(OnInput);
        }
    }

    void OnInput(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && showPanel != null)
        {
            UIPanelManager.instance.BringIn(showPanel);
        }
    }
}
