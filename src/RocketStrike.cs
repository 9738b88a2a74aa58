/*
 * Waits for one frame end, then starts the air-strike minigame with amount rockets and the
 * StoreItem damage. It launches the first rocket at its own position and then destroys itself.
 */
using UnityEngine;
using System.Collections;

class RocketStrike : MonoBehaviour {

    public int amount = 10;

	IEnumerator Start ()
	{
		yield return new WaitForEndOfFrame();
		
		GuiAirStrikeGameplay.Instance.StartMinigame(amount, GetComponent<StoreItem>().getDamage());
		GuiAirStrikeGameplay.Instance.LaunchNewRocketAt(transform.position);
		
		Destroy(gameObject);
		yield break;
	}
	
	/// <summary>
	/// AddRockets, ShowHud and HideHud matter only if called before Start destroys this object.
	/// </summary>
	void AddRockets(int additinal)
	{
		amount += additinal;
	}
	

	void ShowHud()
	{
		GuiAirStrikeGameplay.Instance.DisplayHud(amount);
	}
	
	void HideHud()
	{
		GuiAirStrikeGameplay.Instance.HideHud();
	}
}
