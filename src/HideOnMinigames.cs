/*
 * Pushes the object 1000 units along local z while any freeze, electrocute or air-strike HUD
 * minigame is active. It restores the saved local position when those minigames end.
 */
using UnityEngine;

public class HideOnMinigames : MonoBehaviour
{
	private Vector3	m_Position;
	private int		hideCount = 0;
	
	private void Start()
	{
		GuiFreezeZombieGameplay.Instance.OnMinigameStart += OnMinigameStart;
		GuiFreezeZombieGameplay.Instance.OnMinigameEnd += OnMinigameEnd;

		GuiElectrocuteGameplay.Instance.OnMinigameStart += OnMinigameStart;
		GuiElectrocuteGameplay.Instance.OnMinigameEnd += OnMinigameEnd;

		GuiAirStrikeGameplay.Instance.OnShowHud += OnMinigameStart;
		GuiAirStrikeGameplay.Instance.OnHideHud += OnMinigameEnd;

        m_Position = transform.localPosition;

	}
	
	private void OnMinigameStart()
	{
		hideCount++;

		transform.localPosition = m_Position + new Vector3(0.0f, 0.0f, 1000.0f);

	}
	
	private void OnMinigameEnd()
	{
		// Restores only when the count drops to zero; e.g. two starts followed by one end keep the
		// object hidden.
		if( (hideCount-=1) <= 0 )
		{
		    transform.localPosition = m_Position;
	    }

	}
}
