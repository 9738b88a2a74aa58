/// <summary>
/// On tap, opens the info dialog for this button's scene with campaign index level_index / 10 + 1;
/// for example, index 23 gives 3.
/// </summary>
[System.Serializable]
public class LevelSelectionButtonJs : UnityEngine.MonoBehaviour {

	public System.Boolean campaignLastLevel;

	public virtual void OnTap() {
		UIBtnLoadScene button = GetComponent<UIBtnLoadScene>();
		LevelInfoDialogJs.Instance.Show(button.scene_info, campaignLastLevel, button.level_index, button.level_index / 10 + 1);
	}

	public virtual void Main() {}
}
