/*
 * Fills the scroll list with one page per hint, each with a counter such as 2/5, shows the first
 * page, and steps one page forward or back from the snapped page.
 */
using UnityEngine;

public class TipsPageControl : MonoBehaviour {
	public UIScrollList ListBox;
	
	public Transform ListElement;
	
	public HintsList HintsList;
	
	private void Awake() {
		int cnt = 1;
		foreach(HintsList.Hint s in HintsList.hints) {
			Transform item = Instantiate(ListElement) as Transform;
			
			var text = item.Find("PageContent/Text").transform.GetComponent<SpriteText>();
			var cntext = item.Find("Counter").transform.GetComponent<SpriteText>();
			
			text.Text = s.hint;
			cntext.Text = cnt.ToString() + "/" + HintsList.hints.Length.ToString();
			
			ListBox.AddItem(item.gameObject);
			
			cnt++;
		}
	}
	
	private void Start() {
		ListBox.ScrollToItem(0, 0);
	}
	
	public void OnNext() {
		// The last page finds no match here, so Next does nothing on it; with nothing snapped, it
		// jumps to the second page.
		for (int i = 0; i < ListBox.Count - 1; ++i) {
			if (ListBox.GetItem(i) == ListBox.SnappedItem) {
				ListBox.ScrollToItem(i + 1, 0.5f);
				return;
			}
		}
		
		if (ListBox.SnappedItem == null) {
			ListBox.ScrollToItem(1, 0.5f);
		}
	}
	
	public void OnPrev() {
		for (int i = 1; i < ListBox.Count; ++i) {
			if (ListBox.GetItem(i) == ListBox.SnappedItem) {
				ListBox.ScrollToItem(i - 1, 0.5f);
				return;
			}
		}
	}
}
