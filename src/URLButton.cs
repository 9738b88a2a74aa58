/*
 * Opens URL through Application.OpenURL on a tap or release of the UIButton on the same object.
 */
using UnityEngine;

public class URLButton : MonoBehaviour {
	public string URL;
	
	private void Start() {
		var btn = GetComponent<UIButton>();
		
		btn.AddInputDelegate(OnInput);
	}
	
	private void OnInput(ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE) {
			Application.OpenURL(URL);
		}
	} 
}
