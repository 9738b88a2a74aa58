/*
 * On tap, clones the quit prompt as a restart confirmation. Its Yes button reloads the current
 * level with no loading scene. m_Panel is hidden by disabling its EZScreenPlacement and pushing it
 * 1000 units along z.
 */
using UnityEngine;


public class RestartBtn : MonoBehaviour {
	
	public UIPanel m_QuitPrompt;
	public UIPanel m_Panel;
	private Vector3 pos;
	
	private void OnTap()
	{
		UIPanel quitPrompt = (UIPanel)Instantiate(m_QuitPrompt, m_QuitPrompt.transform.position, m_QuitPrompt.transform.rotation);
		
		Debug.Log("ontap");
		
		quitPrompt.transform.Find("Prompt").GetComponent<SpriteText>().Text = "Are you sure you want to restart?";
		
		UIBtnLoadScene yes = quitPrompt.transform.Find("Yes").GetComponent<UIBtnLoadScene>();
		yes.scene = Application.loadedLevelName;
		yes.loadingScene = string.Empty;
		
		quitPrompt.transform.Find("No").GetComponent<UIButton>().AddInputDelegate(delegate(ref POINTER_INFO noBtn)
		{
			// No reacts only to a tap, or to a release over the same object it was pressed on.
			if (noBtn.evt != POINTER_INFO.INPUT_EVENT.TAP && !(noBtn.evt == POINTER_INFO.INPUT_EVENT.RELEASE && noBtn.initialObj == noBtn.targetObj))
                return;
            
			Destroy(quitPrompt.gameObject);
			
			// Restores the saved position; EZScreenPlacement stays disabled.
			m_Panel.transform.position = pos;


		});
		
		// Recorded before the move, and read later by the No delegate.
		pos = m_Panel.transform.position;
		
		m_Panel.GetComponent<EZScreenPlacement>().enabled = false;
		
		m_Panel.transform.position = pos + new Vector3(0,0,1000);
	}

}
