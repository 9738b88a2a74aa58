/*
 * Confirmation panel that flips the CloudProxy setting, logs the change through FlurryProxy and
 * then closes itself. EnableCloud disables each child button so the panel can't be pressed again.
 * It dismisses the panel when the session manager next reports a data read, at once if there is no
 * session manager, or after half a second in the editor. OnEnable turns the buttons back on for
 * the next showing.
 */
using UnityEngine;

public class CloudPanel : MonoBehaviour {
	
	void OnEnable ()
    {
        foreach (UIButton b in GetComponentsInChildren<UIButton>())
        {
            b.controlIsEnabled = true;
        }
	}

    void EnableCloud()
    {
        if (SessionManagerInterface.singleton != null)
            SessionManagerInterface.singleton.AddReadDataListener(Dismiss);
        else Dismiss();

        if (CloudProxy.IsEnabled())
        {
            CloudProxy.SetEnabled(false);
            FlurryProxy.LogEvent("disableCloud", null);
        }
        else 
        {
            CloudProxy.SetEnabled(true);
            FlurryProxy.LogEvent("enableCloud", null);
        }
        foreach (UIButton b in GetComponentsInChildren<UIButton>())
        {
            b.controlIsEnabled = false;
        }

        if(Application.isEditor)
        {
            Invoke("Dismiss", 0.5f);
        }
    }

    void Dismiss()
    {
        GetComponent<UIPanel>().Dismiss();
    }
    void OnDisable()
    {
        if (SessionManagerInterface.singleton != null)
            SessionManagerInterface.singleton.RemoveReadDataListener(Dismiss);
    }
}
