/*
 * Stops game time while this object is enabled and restarts it on disable, with slow motion when
 * slomoRestart is set.
 */
using UnityEngine;

public class TimeStopper : MonoBehaviour
{
    public bool slomoRestart = false;

	void OnEnable()
	{
		if(GuiTimeControlInterface.InterfaceInstance)
		{
			GuiTimeControlInterface.InterfaceInstance.StopTime();
		}
	}

    void OnDisable()
    {
        // Skips the restart during level loads and when no time-control instance exists.
        if (GuiTimeControlInterface.InterfaceInstance && !Application.isLoadingLevel)
        {
            if (slomoRestart)
            {
                GuiTimeControlInterface.InterfaceInstance.StartTimeWithSlomo();
            }
            else
            {
                GuiTimeControlInterface.InterfaceInstance.StartTime();
            }
        }
    }
}
