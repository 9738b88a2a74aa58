/*
 * Exposes one method that asks the application to quit.
 */
using UnityEngine;

public class QuitButton : MonoBehaviour {
	public virtual void Quit() {
		Application.Quit();
	}
}
