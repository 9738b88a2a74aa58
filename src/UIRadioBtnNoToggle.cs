using UnityEngine;

/// <summary>
/// A radio-style button that does not change its own Value when tapped: the script that listens to
/// it decides, and Value only shows the checked state.
/// </summary>
public class UIRadioBtnNoToggle : UIButton
{
    private bool m_Value;

    public bool Value
    {
        get { return m_Value; }
        set
        {
            m_Value = value;
            SetState(value ? 1 : 0);
        }
    }
}
