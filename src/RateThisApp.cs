/*
 * Review-request panel whose answers are kept in PlayerPrefs. Prompt checks the saved answers,
 * delays, level and star scores, then clones itself when every check passes. Review, Later and
 * Never record the choice and dismiss the panel.
 */
using System;
using System.Collections;
using UnityScript.Lang;
using UnityEngine;

[System.Serializable]
public class RateThisApp : MonoBehaviour
{
	public string AppleId;
	public string reviewUrlTemplate;
	public string AndroidUrl;
	
	public RateThisApp ()
	{
		AppleId = "YOUR_APPLE_APP_ID";
		reviewUrlTemplate = "itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id={0}";
		AndroidUrl = "market://details?id=YOUR_ANDROID_PACKAGE_ID/";
	}
	
	public virtual void Review()
	{
		Application.OpenURL(AndroidUrl);
		PlayerPrefs.SetInt("GameReviewed", 1);
		SessionManager.instance.spendCredits(-5);
		GetComponent<UIPanel>().Dismiss();
	}
	
	public virtual void Later()
	{
		PlayerPrefs.SetString("ReviewPrompt", System.DateTime.Now.ToString());
		PlayerPrefs.SetInt("ReviewLaterCount", PlayerPrefs.GetInt("ReviewLaterCount")+1);
		GetComponent<UIPanel>().Dismiss();
	}
	
	public virtual void Never()
	{
		PlayerPrefs.SetInt("GameReviewed", 1);
		GetComponent<UIPanel>().Dismiss();
	}
	public virtual void Prompt()
	{
		 if(PlayerPrefs.GetInt("GameReviewed", 0) == 1)
		 	return;
		// After one Later the prompt waits a day; after more, it waits three days plus the count,
		// for example five days after two Laters.
		int reviewLaterCount = PlayerPrefs.GetInt("ReviewLaterCount");
		if(reviewLaterCount > 0)
		{
			// Later saves the time with DateTime.ToString, so it is parsed back here in the same
			// current-culture format.
			System.DateTime promptTime = System.DateTime.Parse(PlayerPrefs.GetString("ReviewPrompt", string.Empty));
			double timeDiff = (System.DateTime.Now - promptTime).TotalDays;
			if(reviewLaterCount == 1 && timeDiff < 1)
				return;
			if(reviewLaterCount > 1 && timeDiff < 3 + reviewLaterCount)
				return;
		}
		if(SessionManager.instance == null)
			return;
		
		Level level = SessionManager.instance.levelInfo.getLevel(Application.loadedLevelName);
		if(level.index < 4)
			return;
		
		int score = Player.instance.getStarsScore();
		SessionManager.retrieveData(new string[] { "Stars.*" }, (Hashtable response) => {
			int index = 0;
			// Compares the saved stars of earlier active levels, skipping the first, with the
			// current score; any higher value ends the callback without showing the panel.
			foreach(Level l in SessionManager.instance.levelInfo.ActiveLevels)
			{
				if(index >= level.index)
					break;
				if(index > 0 && Convert.ToInt32(response["Stars." + l.LevelName]) > score)
					return;
				index++;
			}
			Instantiate(this);
		});
	}
	
	public virtual void Main()
	{
	}
}
