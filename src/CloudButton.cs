/*
 * Drives a toggle button that shows whether cloud sync is on or off, with an off icon and a
 * dimmed, disabled look when CloudProxy reports it can't be used. Awake caches the button, its
 * base text and the CloudPrompt panel. OnEnable and resuming from pause refresh the look. Toggle
 * fills in the prompt text, brings in the panel and registers UpdateState with the session manager
 * so the label is refreshed at the next data read. UpdateState then unregisters itself, so it acts
 * as a one-shot callback.
 */
using UnityEngine;

public class CloudButton : MonoBehaviour {

    public Renderer offIcon;

    private string label;
    UIButton button;
    UIPanel cloudPanel;

    void Awake()
    {
        button = GetComponent<UIButton>();
        // Base text captured before any suffix is added; each refresh rebuilds the text from it,
        // so suffixes don't pile up.
        label = button.Text;
        cloudPanel = GameObject.Find("CloudPrompt").GetComponent<UIPanel>();
    }

	void OnEnable () {
        UpdateState();

        button.controlIsEnabled = CloudProxy.CanBeUsed();
        float Alpha = 1.0f;
        if (!button.controlIsEnabled)
        {
            Alpha = 0.7f;
            // Overwrites the On/Off suffix that UpdateState set at the top of OnEnable.
            button.Text = label + " not available";
        }
        button.spriteText.Color = SetAlpha(button.spriteText.Color, Alpha);
        button.Color = SetAlpha(button.Color, Alpha);
        SpriteBase nocloudIcon = offIcon.GetComponent<SpriteBase>();
        nocloudIcon.Color = SetAlpha(nocloudIcon.Color, Alpha);
	}

    void OnDisable()
    {
        if (SessionManagerInterface.singleton != null)            
            SessionManagerInterface.singleton.RemoveReadDataListener(UpdateState);
    }

    UnityEngine.Color SetAlpha(UnityEngine.Color clr, float alpha)
    {
        clr.a = alpha;
        return clr;
    }

    void OnApplicationPause(bool paused)
    {
        if(!paused)
            OnEnable();
    }

    void UpdateState()
    {
        offIcon.enabled = !CloudProxy.IsEnabled();
        button.Text = label;
        if (offIcon.enabled)
        {
            button.Text += " Off";
        }
        else
        {
            button.Text += " On";
        }

        if (SessionManagerInterface.singleton != null)
            SessionManagerInterface.singleton.RemoveReadDataListener(UpdateState);
    }

    void Toggle()
    {
        SpriteText prompt = cloudPanel.transform.Find("Text").GetComponent<SpriteText>();
        if (CloudProxy.IsEnabled())
        { 
            prompt.Text = "When iCloud is turned off your content won't be wirelessly pushed to all your devices. Do you want to turn iCloud off? (not recommended)";
        }
        else
        {
            prompt.Text = "iCloud stores your content and wirelessly pushes it to all your devices. Do you want to turn iCloud on? (recommended)";
        }
        cloudPanel.BringIn();
        SessionManagerInterface.singleton.AddReadDataListener(UpdateState);
    }
}
