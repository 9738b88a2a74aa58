/*
 * Each tap on this object's UIButton records gameMenuPanelName as the session's game menu return
 * panel; without a UIButton nothing is registered.
 */
using UnityEngine;

public class SpecificPanelButton : MonoBehaviour {
	public string gameMenuPanelName; 

	void Awake(){
		UIButton button = GetComponent<UIButton>();
		if(button != null){
			button.AddInputDelegate(ProcessButton);
		}
	}

	void ProcessButton(ref POINTER_INFO ptr){
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP){
			SessionManagerInterface.singleton.gameMenuReturnPanel = gameMenuPanelName;
		}
	}
}
