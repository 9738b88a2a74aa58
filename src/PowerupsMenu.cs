/*
 * Hooks one button per EPowerupType, found by name under the BtnGroup child, to open InfoPanel for
 * that type in menu mode. Each button is labelled with the count stored in PlayerPrefs under the
 * type's name.
 */
using UnityEngine;

public class PowerupsMenu : MonoBehaviour {
	public PowerupInfoPanel InfoPanel;
	public static PowerupsMenu Instance;
	
	private Transform btn_group;
	
	public void UpdateButtons() {
		foreach(EPowerupType powerup in System.Enum.GetValues(typeof(EPowerupType))) {
			UIButton btn = btn_group.Find(powerup.ToString()).transform.GetComponent<UIButton>();
			
			int q = PlayerPrefs.GetInt(powerup.ToString());
			
			string t = "x" + q.ToString();
			// A count of zero or below gets the string form of Color.red placed in front of its x
			// label.
			if (q <= 0) {
				t = Color.red.ToString() + t;
			}
			
			btn.Text = t;
		}
	}
	
	private void Awake() {
		Instance = this;
		
		System.Array powerups = System.Enum.GetValues(typeof(EPowerupType));
		
		btn_group = transform.Find("BtnGroup");
		
		foreach(EPowerupType powerup in powerups) {
		
			UIButton btn = btn_group.Find(powerup.ToString()).transform.GetComponent<UIButton>();
		
			btn.AddInputDelegate(OnButton);
		}
	}
	
	private void OnDestroy() {
		Instance = null;
	}
	
	private void OnButton(ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE) {
			UIButton btn = ptr.targetObj as UIButton;
			if (btn != null) {
				// The button's object name must parse as an EPowerupType member, or Enum.Parse
				// throws.
				EPowerupType powerup = (EPowerupType)System.Enum.Parse(typeof(EPowerupType), btn.name);
				
				if (InfoPanel != null) {
					InfoPanel.Show(powerup, false);
				}
			}
		}
	}
	
	private bool started;
	
	/// <summary>
	/// The first OnEnable comes before Start and is skipped through the started flag; Start then
	/// does the first refresh, and each later enable refreshes again.
	/// </summary>
	private void Start() {
		started = true;
		OnEnable();
	}
	
	private void OnEnable() {
		if (started) {
			UpdateButtons();
		}
	}
}
