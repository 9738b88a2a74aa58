/*
 * Draws a pause/play toggle, a hold-to-fast-forward button and a time-scale slider, each writing
 * Time.timeScale directly. Awake resets the scale to 1 when the component loads.
 */
using UnityEngine;

public class TimeControl : MonoBehaviour {
	public GUIContent pauseButton;
	public AudioClip pauseSfx;
	public GUIContent playButton;
	public AudioClip playSfx;
	public GUIContent fastForwardButton;
	public AudioClip fastForwardSfx;
	public float speedupFactor = 2;
	public GUISkin guiSkin;
	private bool ff;

	public void OnGUI() {
		GUI.depth = 3;
		GUI.skin = guiSkin;
		GUIContent play = new GUIContent(playButton);
		GUILayout.BeginArea(new Rect(138, 0, 120, 56));
		GUILayout.BeginHorizontal();
		// Only one of pause or play is drawn, depending on whether time is stopped, even when a
		// press changes it.
		if (Time.timeScale > 0 && GUILayout.Button(pauseButton, GUILayout.ExpandHeight(true))) {
			AudioManager.PlayClipAtPoint(pauseSfx, transform.position);
			Time.timeScale = 0;
		}
		else if (Time.timeScale == 0 && GUILayout.Button(play, GUILayout.ExpandHeight(true))) {
			AudioManager.PlayClipAtPoint(playSfx, transform.position);
			Time.timeScale = 1f;
		}
		// The button's state is read on every event but acted on only in Repaint, so each press
		// and each release takes effect once.
		bool pressed = GUILayout.RepeatButton(fastForwardButton, GUILayout.ExpandHeight(true));
		if (ff != pressed && Event.current.type == EventType.Repaint) {
			ff = pressed;
			if (ff) {
				AudioManager.PlayClipAtPoint(fastForwardSfx, transform.position);
				Time.timeScale = speedupFactor;
			} else if (Time.timeScale == speedupFactor) {
				Time.timeScale = 1f;
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		// The slider runs last, so its value is the one left in timeScale after each GUI event.
		Time.timeScale = GUI.HorizontalSlider(new Rect(138, 60, 120, 40), Time.timeScale, 0f, 2f);
	}

	public void fastForward() {
		// Sets the fast speed without the sound and without changing the held-button state.
		Time.timeScale = speedupFactor;
	}

	public void Awake() {
		Time.timeScale = 1f;
	}
}
