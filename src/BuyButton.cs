/*
 * Opens a shared purchase panel when tapped, unless the game is over. While no panel exists, the
 * next button asked creates it from its own prefab, and later buttons reuse that instance.
 */
using UnityEngine;

public class BuyButton : MonoBehaviour {
	
	static IngameTransactionPanel s_TransactionPanel;
	public IngameTransactionPanel TransactionPanel;
	public IngameTransactionPanel.ETransaction TransactionType;

	public IngameTransactionPanel GetTransactionPanel {
		get {
			if (s_TransactionPanel == null) {
				s_TransactionPanel = Instantiate(TransactionPanel) as IngameTransactionPanel;
			}
			return s_TransactionPanel;
		}
	}
	
	public static void HideTransactionPanel()
	{
		if (s_TransactionPanel != null) {
			s_TransactionPanel.Hide();
		}
	}
	
	void OnTap()
	{
		if (GuiPowerupsManager.Instance.gameFinished)
			return;

		GetTransactionPanel.Show(TransactionType, true);		
	}
}
