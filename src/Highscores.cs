/*
 * Draws a Highscores window that is refocused and brought to the front on every GUI pass. It
 * therefore stays above other windows for as long as this component exists.
 */
using UnityEngine;

public class Highscores : MonoBehaviour {
	public GUIStyle windowStyle;
	/// <summary>
	/// Sized at construction to leave a 20-pixel margin on every side of the screen.
	/// </summary>
	private Rect windowRect = new Rect(20, 20, Screen.width - 40, Screen.height - 40);
	private int windowId = 101;
	private Vector2 scrollPosition;
	private UnityScript.Lang.Array highscores;

	public void OnGUI() {
		GUI.depth = 0;
		windowRect = GUILayout.Window(windowId, windowRect, windowFunction, "Highscores");
		GUI.FocusWindow(windowId);
		GUI.BringWindowToFront(windowId);
	}

	private void windowFunction(int id) {
		scrollPosition = GUILayout.BeginScrollView(scrollPosition);
		compareAllies();
		GUILayout.EndScrollView();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		// Destroys only this component, not its GameObject, which stops the window from being
		// drawn.
		if (GUILayout.Button("Close")) Destroy(this);
		GUILayout.EndHorizontal();
	}

	private void compareAllies() {
	}
}
