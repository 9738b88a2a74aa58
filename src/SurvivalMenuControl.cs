/*
 * Holds inspector-set references and settings for a survival menu: star display, campaign buttons,
 * level name pattern and map scroll list.
 */
using UnityEngine;

public class SurvivalMenuControl : MonoBehaviour {
	public SpriteText starCounter; 
	public Animation starAnimation;
	public int playableScenesStart = 3;
	public CampaignContentControl[] campaignButtons;
	public string survivalLevelPattern;
	public UIScrollList mapScroll;
}
