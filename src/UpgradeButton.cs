/*
 * Opens the shared upgrade panel for the key Upgrade plus the parent's name, passing this slot's
 * name, container, state and Cost child text.
 */
using UnityEngine;

public class UpgradeButton : MonoBehaviour {
	
	public virtual void Upgrade() {
		UIStateToggleBtn roundButton = this.GetComponent<UIStateToggleBtn>();
		var costButton = roundButton.transform.Find("Cost");
		UpgradeInfo.Instance.Show("Upgrade."+roundButton.transform.parent.name, this.name, roundButton.Container, roundButton.StateName, costButton.GetComponent<SpriteText>().Text);
	}
}
