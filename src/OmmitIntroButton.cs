/*
 * Tap handler that brings in DestinationPanel once SkipIntro has been stored and otherwise loads
 * the Intro scene. It looks up the expansion file paths first, and brings in DownloadContentMenu
 * instead when obbfound is false.
 */
using UnityEngine;

public class OmmitIntroButton : MonoBehaviour
{
    public UIPanelManager PanelManager;
    public string DestinationPanel = "CampaignSelectionMenu";
    public string IntroPanel = "IntroPresenter";

    public void OnTap()
    {

        bool obbfound = true;
        string expPath = GooglePlayDownloader.GetExpansionFilePath();
        string mainObbPath = GooglePlayDownloader.GetMainOBBPath(expPath);

        if (mainObbPath != null)
        {
            obbfound = true;
        }

        if (obbfound)
        {
            // IntroPresenter.Run stores SkipIntro when an intro runs.
            if (SessionManagerInterface.GetData("SkipIntro", null) != null)
            {
                PanelManager.BringIn(DestinationPanel);
            }
            else
            {
                Application.LoadLevel("Intro");
            }
        }
        else
        {
            PanelManager.BringIn("DownloadContentMenu");
        }
    }
}
